using UnityEngine;
using System.Collections.Generic;

// This is used internally by ES2 to manage CropField objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more CropField properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_CropField : ES2UserType_Building
{
    public ES2UserType_CropField() : base() { }

    /// <summary>
    /// Unlike the other building types, CropField writes its own fields before the base data, and
    /// Read must follow the same order.
    /// </summary>
    public override void Write(object obj, ES2Writer writer)
    {
		CropField instance = (CropField)obj;
		writer.Write(instance.cropType);
		writer.Write(instance.fieldWidth);
		writer.Write(instance.fieldHeight);
		// One crop type is written per tile in dictionary enumeration order; Read relies on the
		// same count and order after SetupTiles.
		foreach(KeyValuePair<Transform, CropFieldTile> _cropTiles in instance.cropTiles)
		{
		    writer.Write(_cropTiles.Value.cropType);
		}
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
        CropField instance = (CropField)data;
		instance.cropType = reader.Read<CropType>();
		instance.fieldWidth = reader.Read<int>();
		instance.fieldHeight = reader.Read<int>();
		// Tiles must exist before their types can be read into them.
		instance.SetupTiles();
		foreach(KeyValuePair<Transform, CropFieldTile> _cropTiles in instance.cropTiles)
		{
		    _cropTiles.Value.cropType = reader.Read<CropType>();
		}
		base.Read(reader, data);
		// Runs after the base data is restored, so the tiles are refreshed on a fully loaded
		// field.
		instance.UpdateCropTiles();
    }
	
    public override object Read(ES2Reader reader)
    {
		CropField instance = ES2Type.GetOrCreate<CropField>();
		Read(reader, instance);
        return instance;
    }
}
