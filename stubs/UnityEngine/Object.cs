// Unity engine stand-in: Object (lifetime, null semantics, Destroy, Instantiate with reference remapping, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) Player.s_Destroys.Add(obj);
		}
		internal static void Kill(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject go) go.Kill();
			else if (obj is Component c && !(c is Transform)) c.gameObject.RemoveComponent(c);
			else obj.m_Destroyed = true;
		}
		/// <summary>
		/// This marks the root of the object's hierarchy, while Unity applies DontDestroyOnLoad
		/// only to root objects and only warns when given a child.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.m_Keep = true;
		}

		/// <summary>
		/// Only components on active objects are searched, so asking for GameObject gives an empty
		/// array, where Unity returns the active GameObjects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var r = new List<T>();
			foreach (GameObject go in GameObject.s_All.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_Components)
						if (c is T t && !c.m_Destroyed) r.Add(t);
			return r.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return Clone(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Clone(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return Clone(original, parent, worldPositionStays, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Clone(original, null, false, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Clone(original, parent, false, position, rotation); }

		static T Clone<T>(T original, Transform parent, bool world, Vector3? pos, Quaternion? rot) where T : Object
		{
			if (IsNull(original)) throw new ArgumentException("Instantiate was given no object (null or destroyed).");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// Only a GameObject or a component can be cloned here, while Unity's Instantiate also
			// copies other objects such as a ScriptableObject or a Material.
			if (src == null) throw new ArgumentException("Cannot instantiate " + original.GetType().Name);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Player.s_Loading++;
			GameObject dst;
			try
			{
				dst = CloneTree(src.transform, map);
				dst.name = src.name + "(Clone)";
				foreach (var kv in map)
					if (kv.Key is Component a && !(a is Transform))
					{
						CopyFields(a, kv.Value, a.GetType(), map);
						if (a is Behaviour ab) ((Behaviour)kv.Value).m_Enabled = ab.m_Enabled;
					}
				Transform t = dst.transform;
				if (parent != null)
				{
					t.SetParent(parent, false);
					if (world) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
				}
				else
				{
					t.position = src.transform.position;
					t.rotation = src.transform.rotation;
				}
				if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
			}
			finally { Player.s_Loading--; }
			GameObject.Sync(dst);
			return (T)map[original];
		}

		static GameObject CloneTree(Transform src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.gameObject.name, src is RectTransform);
			go.m_ActiveSelf = src.gameObject.m_ActiveSelf;
			go.tag = src.gameObject.tag;
			go.transform.CopyFrom(src);
			map[src.gameObject] = go;
			map[src] = go.transform;
			foreach (Component c in src.gameObject.m_Components)
				if (!(c is Transform))
					map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform ch in src.m_Children)
				CloneTree(ch, map).transform.SetParent(go.transform, false);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] Fields(Type t)
		{
			if (s_Fields.TryGetValue(t, out var f)) return f;
			var l = new List<FieldInfo>();
			for (Type b = t; b != typeof(Behaviour) && b != typeof(Component); b = b.BaseType)
				l.AddRange(b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return s_Fields[t] = l.ToArray();
		}

		/// <summary>
		/// Every instance field is copied, including private, non-serialized and delegate fields,
		/// while Unity's Instantiate carries over only serialized fields.
		/// </summary>
		static void CopyFields(object a, object b, Type t, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(t))
			{
				object v = f.GetValue(a);
				if (v != null && !Copyable(v.GetType()) && f.GetValue(b) != null) continue;
				f.SetValue(b, CopyValue(v, map));
			}
		}

		static bool Copyable(Type t)
		{
			return t.IsValueType || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)
				|| t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || typeof(IDictionary).IsAssignableFrom(t) || Ser(t);
		}

		static bool Ser(Type t) { return (t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System") || typeof(Events.UnityEventBase).IsAssignableFrom(t); }

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (v is Delegate d)
			{
				Delegate r = null;
				foreach (Delegate x in d.GetInvocationList())
					r = Delegate.Combine(r, x.Target != null && map.TryGetValue(x.Target, out object nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
				return r;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum) return v;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) n.Add(CopyValue(x, map));
				return n;
			}
			if (v is IDictionary dv)
			{
				var n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry x in dv) n[x.Key] = CopyValue(x.Value, map);
				return n;
			}
			if (!Ser(t)) return v;
			object c = t.IsValueType ? System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(v) : Activator.CreateInstance(t, true);
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(c, CopyValue(f.GetValue(v), map));
			return c;
		}
	}
}
