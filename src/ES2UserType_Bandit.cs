/*
 * Saves and loads a bandit with only its human fields. The overrides pass through to the base, and
 * the reader overload gets or creates a Bandit to fill.
 */
using UnityEngine;

public class ES2UserType_Bandit : ES2UserType_Human
{
    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);

        Bandit bandit = (Bandit)obj;

    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);

        Bandit bandit = (Bandit)data;

    }

    public override object Read(ES2Reader reader)
    {
        Bandit bandit = ES2Type.GetOrCreate<Bandit>();
        Read(reader, bandit);
        return bandit;
    }
}
