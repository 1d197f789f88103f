/*
 * ES2 serializer for BanditBuilding that only delegates to the building serializer; the
 * parameterless Read gets or creates the instance first.
 */
using UnityEngine;

public class ES2UserType_BanditBuilding : ES2UserType_Building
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
        BanditBuilding banditBuilding = ES2Type.GetOrCreate<BanditBuilding>();
        Read(reader, banditBuilding);
        return banditBuilding;
    }

}
