/*
 * Adds no fields of its own: an Indian is saved and loaded as Human data only. The one-argument
 * Read creates the instance through ES2Type.GetOrCreate.
 */
using UnityEngine;

public class ES2UserType_Indian : ES2UserType_Human
{
    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);
        Indian indian = (Indian)obj;
    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);
        Indian indian = (Indian)data;
    }
    public override object Read(ES2Reader reader)
    {
        Indian indian = ES2Type.GetOrCreate<Indian>();
        Read(reader, indian);
        return indian;
    }
}
