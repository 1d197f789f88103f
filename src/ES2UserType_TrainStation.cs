/*
 * Saves and loads a TrainStation. After the base building fields, it stores each of its two tracks
 * as an index into TrainTrackGenerator.trackList, each followed by its distance, then the
 * trainHalted and trainUnloaded flags. Read resolves the indexes against that same shared list.
 */
using System;
using UnityEngine;

public class ES2UserType_TrainStation : ES2UserType_Building
{
	public ES2UserType_TrainStation() {}
	public override void Write(System.Object obj, ES2Writer writer)
    {
		base.Write (obj, writer);
		TrainStation item = (TrainStation)obj;
		// The track is saved as its position in trackList, not as the object, so the list must
		// hold the same tracks in the same order when loading.
		writer.Write( TrainTrackGenerator.trackList.IndexOf( item.firstTrack ) );
		writer.Write(item.firstTrackDistance);
		writer.Write(TrainTrackGenerator.trackList.IndexOf(item.secondTrack));
		writer.Write(item.secondTrackDistance);
		writer.Write(item.trainHalted);
		writer.Write(item.trainUnloaded);
	}

	public override void Read(ES2Reader reader, System.Object data)
	{
		base.Read (reader, data);
		TrainStation item = (TrainStation)data;
		int trackIndex = reader.Read<int>();
		// If the index is -1, the saved track was not in trackList, so the station falls back to
		// TrainTrackGenerator.FirstTrack.
		if (trackIndex != -1)
		{
			item.firstTrack = TrainTrackGenerator.trackList[trackIndex];
		}
		else
		{
			item.firstTrack = TrainTrackGenerator.FirstTrack;
		}
		item.firstTrackDistance = reader.Read<float>();
		int trackIndexSecond = reader.Read<int>();
		// Same fallback for the second track. For example, an index of 4 picks trackList[4], and
		// -1 picks FirstTrack.
		if (trackIndexSecond != -1)
		{
			item.secondTrack = TrainTrackGenerator.trackList[trackIndexSecond];
		}
		else
		{
			item.secondTrack = TrainTrackGenerator.FirstTrack;
		}
		item.secondTrackDistance = reader.Read<float>();
		item.trainHalted = reader.Read<bool>();
		item.trainUnloaded = reader.Read<bool>();
	}

	public override System.Object Read(ES2Reader reader)
	{
		TrainStation instance = ES2Type.GetOrCreate<TrainStation>();
		Read(reader, instance);
		return instance;
	}
}
