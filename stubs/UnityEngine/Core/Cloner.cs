// Stand-in for the Unity engine (UnityEngine): Instantiate, cloning a hierarchy with its components, or an asset, by their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Placement placement)
		{
			if ((object)original == null || original.m_Destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Component comp = original as Component;
			GameObject go = comp != null ? comp.m_GameObject : original as GameObject;
			if (go == null)
			{
				Object asset = (Object)NewInstance(original.GetType());
				map[original] = asset;
				CopyFields(original, asset, map, 0);
				asset.name = original.name + "(Clone)";
				if (asset is ScriptableObject)
				{
					Engine.SendToAsset(asset, "Awake");
					Engine.SendToAsset(asset, "OnEnable");
				}
				return asset;
			}
			GameObject clone = CloneTree(go, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			clone.name = go.name + "(Clone)";
			Transform src = go.m_Transform, t = clone.m_Transform;
			t.AttachTo(parent);
			if (placement != null)
			{
				t.position = placement.position;
				t.rotation = placement.rotation;
			}
			else if (parent == null || worldStays)
			{
				t.position = src.position;
				t.rotation = src.rotation;
				if (parent != null)
				{
					t.localScale = Transform.Divide(src.lossyScale, parent.lossyScale);
				}
			}
			Engine.RegisterClone(clone);
			return comp != null ? (Object)map[comp] : clone;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			Transform st = src.m_Transform;
			Transform t = (Transform)NewInstance(st.GetType());
			GameObject go = new GameObject(src.name, t);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			t.SetLocal(st.localPosition, st.localRotation, st.localScale);
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c != st && !c.m_Destroyed)
				{
					Component n = (Component)NewInstance(c.GetType());
					go.Attach(n);
					map[c] = n;
				}
			}
			foreach (Transform child in st.m_Children)
			{
				if (!child.m_GameObject.m_Destroyed)
				{
					CloneTree(child.m_GameObject, map).m_Transform.AttachTo(t);
				}
			}
			return go;
		}

		static object NewInstance(Type type)
		{
			object o;
			try
			{
				o = Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				o = RuntimeHelpers.GetUninitializedObject(type);
				if (o is Object)
				{
					((Object)o).m_InstanceID = Object.NewId();
				}
			}
			return o;
		}

		// The engine's own bookkeeping (names, ids, hierarchy, life cycle) is not copied field by field.
		static bool IsEngineCore(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(GameObject) || t == typeof(ScriptableObject) || t == typeof(object);
		}

		static FieldInfo[] FieldsOf(Type t)
		{
			FieldInfo[] fields;
			if (!s_Fields.TryGetValue(t, out fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Delegates (events) and [NonSerialized] fields keep what the clone's constructor gave them.
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						list.Add(f);
					}
				}
				s_Fields[t] = fields = list.ToArray();
			}
			return fields;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			Behaviour b = src as Behaviour;
			if (b != null)
			{
				((Behaviour)dst).m_Enabled = b.m_Enabled;
			}
			for (Type t = src.GetType(); t != null && !IsEngineCore(t); t = t.BaseType)
			{
				foreach (FieldInfo f in FieldsOf(t))
				{
					object v = f.GetValue(src);
					object copy = CloneValue(v, map, depth);
					// A reference that can't be copied (a set, a queue, a plain object) is shared only
					// when the clone's constructor left the field empty, as Unity leaves such fields alone.
					bool shared = copy != null && copy == v && !(v is Object) && !(v is string) && !v.GetType().IsValueType;
					if (!shared || f.GetValue(dst) == null)
					{
						f.SetValue(dst, copy);
					}
				}
			}
		}

		// References into the cloned hierarchy point at the clones; arrays, lists and [Serializable] game classes are copied.
		static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null)
			{
				return null;
			}
			Type type = v.GetType();
			object done;
			if (type.IsValueType || v is string)
			{
				return v;
			}
			if (map.TryGetValue(v, out done))
			{
				return done;
			}
			if (v is Object || depth > 32)
			{
				return v;
			}
			Array array = v as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				map[v] = copy;
				if (array.Rank == 1 && !type.GetElementType().IsPrimitive)
				{
					for (int i = 0; i < array.Length; i++)
					{
						copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
					}
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				map[v] = list;
				foreach (object item in (IList)v)
				{
					list.Add(CloneValue(item, map, depth + 1));
				}
				return list;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary dict = (IDictionary)Activator.CreateInstance(type, type.GetProperty("Comparer").GetValue(v));
				map[v] = dict;
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					dict[CloneValue(e.Key, map, depth + 1)] = CloneValue(e.Value, map, depth + 1);
				}
				return dict;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly == typeof(Object).Assembly && !(v is Delegate))
			{
				object copy = NewInstance(type);
				map[v] = copy;
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return v;
		}
	}
}
