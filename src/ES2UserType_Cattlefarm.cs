using UnityEngine;

// This is used internally by ES2 to manage Cattlefarm objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Cattlefarm properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Cattlefarm : ES2UserType_AnimalFarm
{
    public ES2UserType_Cattlefarm() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
    }
	
    /// <summary>
    /// Creates or fetches a Cattlefarm and fills it via the AnimalFarm reader; no extra fields, so
    /// its layout equals AnimalFarm's.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
		Cattlefarm instance = ES2Type.GetOrCreate<Cattlefarm>();
		Read(reader, instance);
        return instance;
    }
}
