/*
 * ES2 serializer for Bandittent that writes and reads nothing beyond the bandit building
 * serializer, creating or reusing the instance in Read.
 */
using UnityEngine;

public class ES2UserType_Bandittent : ES2UserType_BanditBuilding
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
        Bandittent banditTent = ES2Type.GetOrCreate<Bandittent>();
        Read(reader, banditTent);
        return banditTent;
    }
}
