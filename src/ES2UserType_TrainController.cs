/*
 * Saves and loads a TrainController for ES2 as a fixed field sequence: station id, two flags,
 * target position, then a cargo count followed by that many GameResource entries. Read must
 * consume the fields in exactly the order Write emits them.
 */
using UnityEngine;

public class ES2UserType_TrainController : ES2Type
{
	public ES2UserType_TrainController() : base(typeof(TrainController)) { }

	public override void Write(object obj, ES2Writer writer)
	{
		TrainController data = (TrainController)obj;
		writer.Write<int>(data.currentTrainstationId);
		writer.Write<bool>(data.reverse);
		writer.Write<bool>(data.destinationReached);
		writer.Write<Vector3>(data.target.position);
		writer.Write(data.Cargo.Count);
		foreach (GameResource cargo in data.Cargo)
		{
			writer.Write<GameResource>(cargo);
		}
	}

	public override void Read(ES2Reader reader, object data)
	{
		TrainController tc = (TrainController)data;
		tc.currentTrainstationId = reader.Read<int>();
		tc.reverse = reader.Read<bool>();
		tc.destinationReached = reader.Read<bool>();
		tc.target.position = reader.Read<Vector3>();
		// The count read here says how many cargo entries follow. The entries are appended to any
		// cargo already on the controller rather than replacing it.
		int count = reader.Read<int>();
		for(int i=0;i<count;i++){
			tc.Cargo.Add(reader.Read<GameResource>());
		}
	}

	public override object Read(ES2Reader reader)
	{
		TrainController instance = ES2Type.GetOrCreate<TrainController>();
		Read(reader, instance);
		return instance;
	}
}
