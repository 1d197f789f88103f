/*
 * ES2 serializer for Bridge: only the building data is written and read, into an instance obtained
 * through ES2Type.GetOrCreate.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
public class ES2UserType_Bridge : ES2UserType_Building
{
    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);
    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);
    }

    public override object Read(ES2Reader reader)
    {
        Bridge bridge = ES2Type.GetOrCreate<Bridge>();
        Read(reader, bridge);
        return bridge;
    }
}
