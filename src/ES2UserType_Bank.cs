/*
 * ES2 serializer for Bank with no extra fields, delegating writing and reading to the building
 * serializer.
 */
using UnityEngine;

public class ES2UserType_Bank : ES2UserType_Building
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
        Bank bank = ES2Type.GetOrCreate<Bank>();
        Read(reader, bank);
        return bank;
    }
}
