// Stand-in for Easy Save 2: a stream of tagged values written and read in order, and the registry of the game's ES2UserType_* classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class ES2Settings
{
    public enum SaveLocation
    {
        Memory
    }

    public ES2Settings(SaveLocation location)
    {
    }
}

/// <summary>
/// The bytes a writer has produced.
/// </summary>
public class ES2Stream
{
    internal MemoryStream memory = new MemoryStream();

    public byte[] ReadAllBytes()
    {
        return memory.ToArray();
    }
}

/// <summary>
/// Saves and loads one kind of object. The game's ES2UserType_* classes derive from it.
/// </summary>
public abstract class ES2Type
{
    /// <summary>
    /// The type this class saves; the registry sets the final one.
    /// </summary>
    internal Type type;

    protected ES2Type(Type type)
    {
        this.type = type;
    }

    public abstract void Write(object data, ES2Writer writer);

    public abstract object Read(ES2Reader reader);

    public virtual void Read(ES2Reader reader, object c)
    {
        throw new NotSupportedException(GetType().Name + " can't read into an existing object");
    }

    /// <summary>
    /// A new instance: components get a GameObject of their own.
    /// </summary>
    public static T GetOrCreate<T>()
    {
        if (typeof(Component).IsAssignableFrom(typeof(T)))
        {
            return (T)(object)new GameObject(typeof(T).Name).AddComponent(typeof(T));
        }
        return Activator.CreateInstance<T>();
    }
}

/// <summary>
/// Finds the ES2Type classes of the assembly once and answers which one saves a type.
/// </summary>
public static class ES2TypeManager
{
    /// <summary>
    /// The classes whose name is not ES2UserType_ and the name of the type they save.
    /// </summary>
    private static readonly Dictionary<string, Type> renamed = new Dictionary<string, Type>
    {
        { "ES2UserType_CountryHouse", typeof(Cottage) },
        { "ES2UserType_LargeWarehouse", typeof(WarehouseBig) },
        { "ES2UserType_TradingPost", typeof(Tradingpost) },
    };
    private static readonly Dictionary<Type, ES2Type> types = Registered();
    private static readonly Dictionary<string, ES2Type> byName = types.Values.ToDictionary(x => x.type.FullName);

    /// <summary>
    /// The ES2Type of the type or of its nearest base type that has one; null if none has.
    /// </summary>
    public static ES2Type GetES2Type(Type t)
    {
        for (Type b = t; b != null; b = b.BaseType)
        {
            ES2Type es2;
            if (types.TryGetValue(b, out es2))
            {
                if (b != t)
                {
                    types[t] = es2;
                }
                return es2;
            }
        }
        return null;
    }

    internal static ES2Type GetByName(string name)
    {
        ES2Type es2;
        if (!byName.TryGetValue(name, out es2))
        {
            throw new FormatException("Save stream names an unknown type " + name);
        }
        return es2;
    }

    /// <summary>
    /// Each class ES2UserType_X saves the type named X, or the one listed for it in renamed;
    /// failing both, the type its constructor names.
    /// </summary>
    private static Dictionary<Type, ES2Type> Registered()
    {
        Type[] all = typeof(ES2Type).Assembly.GetTypes();
        ILookup<string, Type> named = all.ToLookup(x => x.Name);
        Dictionary<Type, ES2Type> found = new Dictionary<Type, ES2Type>();
        foreach (Type c in all)
        {
            if (!typeof(ES2Type).IsAssignableFrom(c) || c.IsAbstract || c.GetConstructor(Type.EmptyTypes) == null)
            {
                continue;
            }
            ES2Type es2 = (ES2Type)Activator.CreateInstance(c);
            Type target;
            if (!renamed.TryGetValue(c.Name, out target))
            {
                string suffix = c.Name.StartsWith("ES2UserType_") ? c.Name.Substring(12) : c.Name;
                target = named[suffix].SingleOrDefault() ?? es2.type;
            }
            es2.type = target;
            found.Add(target, es2);
        }
        return found;
    }
}

/// <summary>
/// The tag written before each value, so that a reader out of step with the writer throws.
/// </summary>
internal static class ES2Tag
{
    public const byte Null = 0, Int = 1, Float = 2, Bool = 3, String = 4, Byte = 5, Enum = 6, Vector2 = 7, Vector3 = 8,
        Quaternion = 9, Color = 10, Transform = 11, Array = 12, Bytes = 13, Object = 14;

    public static byte Of(Type t)
    {
        if (t == typeof(int)) return Int;
        if (t == typeof(float)) return Float;
        if (t == typeof(bool)) return Bool;
        if (t == typeof(string)) return String;
        if (t == typeof(byte)) return Byte;
        if (t.IsEnum) return Enum;
        if (t == typeof(UnityEngine.Vector2)) return Vector2;
        if (t == typeof(UnityEngine.Vector3)) return Vector3;
        if (t == typeof(UnityEngine.Quaternion)) return Quaternion;
        if (t == typeof(UnityEngine.Color)) return Color;
        if (typeof(UnityEngine.Transform).IsAssignableFrom(t)) return Transform;
        if (t == typeof(byte[])) return Bytes;
        if (t.IsArray) return Array;
        return Object;
    }
}

public class ES2Writer : IDisposable
{
    public ES2Stream stream = new ES2Stream();
    private BinaryWriter w;

    private ES2Writer()
    {
        w = new BinaryWriter(stream.memory);
    }

    public static ES2Writer Create(ES2Settings settings)
    {
        return new ES2Writer();
    }

    public void Write<T>(T param)
    {
        WriteValue(param);
    }

    public void Write<T>(T[] param)
    {
        WriteValue(param);
    }

    /// <summary>
    /// Settles the bytes in the stream; the Memory location writes no file.
    /// </summary>
    public void Save()
    {
        w.Flush();
    }

    public void Dispose()
    {
        w.Flush();
    }

    private void WriteValue(object v)
    {
        if (v == null)
        {
            w.Write(ES2Tag.Null);
            return;
        }
        Type t = v.GetType();
        byte tag = ES2Tag.Of(t);
        w.Write(tag);
        switch (tag)
        {
            case ES2Tag.Int: w.Write((int)v); break;
            case ES2Tag.Float: w.Write((float)v); break;
            case ES2Tag.Bool: w.Write((bool)v); break;
            case ES2Tag.String: w.Write((string)v); break;
            case ES2Tag.Byte: w.Write((byte)v); break;
            case ES2Tag.Enum: w.Write(Convert.ToInt64(v)); break;
            case ES2Tag.Vector2: Vector2 v2 = (Vector2)v; w.Write(v2.x); w.Write(v2.y); break;
            case ES2Tag.Vector3: WriteVector3((Vector3)v); break;
            case ES2Tag.Quaternion: WriteQuaternion((Quaternion)v); break;
            case ES2Tag.Color: Color c = (Color)v; w.Write(c.r); w.Write(c.g); w.Write(c.b); w.Write(c.a); break;
            case ES2Tag.Transform:
                Transform tr = (Transform)v;
                WriteVector3(tr.position);
                WriteQuaternion(tr.rotation);
                WriteVector3(tr.localScale);
                break;
            case ES2Tag.Bytes: byte[] bytes = (byte[])v; w.Write(bytes.Length); w.Write(bytes); break;
            case ES2Tag.Array:
                Array a = (Array)v;
                w.Write(a.Length);
                foreach (object e in a)
                {
                    WriteValue(e);
                }
                break;
            default:
                ES2Type es2 = ES2TypeManager.GetES2Type(t);
                if (es2 == null)
                {
                    throw new NotSupportedException("Easy Save has no type to write " + t.FullName);
                }
                w.Write(es2.type.FullName);
                es2.Write(v, this);
                break;
        }
    }

    private void WriteVector3(Vector3 v)
    {
        w.Write(v.x);
        w.Write(v.y);
        w.Write(v.z);
    }

    private void WriteQuaternion(Quaternion q)
    {
        w.Write(q.x);
        w.Write(q.y);
        w.Write(q.z);
        w.Write(q.w);
    }
}

/// <summary>
/// Reads values in the order they were written; a value of another kind than asked, or the end of
/// the data, throws.
/// </summary>
public class ES2Reader : IDisposable
{
    private BinaryReader r;

    private ES2Reader(byte[] bytes)
    {
        r = new BinaryReader(new MemoryStream(bytes));
    }

    public static ES2Reader Create(byte[] bytes, ES2Settings settings)
    {
        return new ES2Reader(bytes);
    }

    public T Read<T>()
    {
        return (T)ReadValue(typeof(T));
    }

    public T[] ReadArray<T>()
    {
        return (T[])ReadValue(typeof(T[]));
    }

    /// <summary>
    /// Reads an object written with the given type into the existing obj.
    /// </summary>
    public void Read<T>(ES2Type type, T obj)
    {
        if (type == null)
        {
            throw new ArgumentNullException("type", "Easy Save has no type to read " + obj.GetType().FullName);
        }
        Expect(ES2Tag.Object, obj.GetType());
        string name = r.ReadString();
        if (name != type.type.FullName)
        {
            throw new FormatException("Save stream holds a " + name + " where a " + type.type.FullName + " is read");
        }
        type.Read(this, obj);
    }

    /// <summary>
    /// Reads a Transform or a saved object into the existing obj.
    /// </summary>
    public void Read<T>(T obj) where T : class
    {
        Transform tr = obj as Transform;
        if (tr == null)
        {
            Read(ES2TypeManager.GetES2Type(obj.GetType()), obj);
            return;
        }
        Expect(ES2Tag.Transform, typeof(Transform));
        tr.position = ReadVector3();
        tr.rotation = ReadQuaternion();
        tr.localScale = ReadVector3();
    }

    public void Dispose()
    {
        r.Dispose();
    }

    private byte Expect(byte expected, Type t)
    {
        byte tag = r.ReadByte();
        if (tag != expected && !(tag == ES2Tag.Null && !t.IsValueType))
        {
            throw new FormatException("Save stream holds a value of tag " + tag + " where a " + t.Name + " is read");
        }
        return tag;
    }

    private object ReadValue(Type t)
    {
        byte tag = ES2Tag.Of(t);
        if (Expect(tag, t) == ES2Tag.Null)
        {
            return null;
        }
        switch (tag)
        {
            case ES2Tag.Int: return r.ReadInt32();
            case ES2Tag.Float: return r.ReadSingle();
            case ES2Tag.Bool: return r.ReadBoolean();
            case ES2Tag.String: return r.ReadString();
            case ES2Tag.Byte: return r.ReadByte();
            case ES2Tag.Enum: return Enum.ToObject(t, r.ReadInt64());
            case ES2Tag.Vector2: return new Vector2(r.ReadSingle(), r.ReadSingle());
            case ES2Tag.Vector3: return ReadVector3();
            case ES2Tag.Quaternion: return ReadQuaternion();
            case ES2Tag.Color: return new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            case ES2Tag.Bytes:
                int n = r.ReadInt32();
                byte[] bytes = r.ReadBytes(n);
                if (bytes.Length != n)
                {
                    throw new EndOfStreamException();
                }
                return bytes;
            case ES2Tag.Array:
                Array a = Array.CreateInstance(t.GetElementType(), r.ReadInt32());
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(ReadValue(t.GetElementType()), i);
                }
                return a;
            case ES2Tag.Object:
                ES2Type es2 = ES2TypeManager.GetByName(r.ReadString());
                if (!t.IsAssignableFrom(es2.type))
                {
                    throw new FormatException("Save stream holds a " + es2.type.FullName + " where a " + t.FullName + " is read");
                }
                return es2.Read(this);
            default:
                throw new NotSupportedException("Easy Save can't read a " + t.FullName + " on its own");
        }
    }

    private Vector3 ReadVector3()
    {
        return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
    }

    private Quaternion ReadQuaternion()
    {
        return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
    }
}
