/*
 * ES2 serializer for Bakery adding no fields of its own; the parameterless Read gets or creates a
 * Bakery and fills it through the building serializer.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;
public class ES2UserType_Bakery : ES2UserType_Building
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
        Bakery bakeriesbase = ES2Type.GetOrCreate<Bakery>();
        Read(reader, bakeriesbase);
        return bakeriesbase;
    }


}
