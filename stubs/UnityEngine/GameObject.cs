// Unity engine stand-in: GameObject (components, activation and life cycle, messages, Find by name/path/tag).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed partial class GameObject : Object
	{
		internal static readonly List<GameObject> s_All = new List<GameObject>();
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_Keep, m_Dying;
		Transform m_Transform;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
		{
			foreach (Type t in components)
				AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			m_Name = name;
			m_Transform = rect ? new RectTransform() : new Transform();
			Attach(m_Transform);
			s_All.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return !m_Destroyed && !m_Dying && m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Sync(this);
		}

		internal static void Sync(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				(c as Behaviour)?.SyncState();
			foreach (Transform ch in go.m_Transform.m_Children.ToArray())
				Sync(ch.gameObject);
		}

		internal Component Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is Behaviour b) Player.s_Behaviours.Add(b);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			if (t == typeof(RectTransform) && !(m_Transform is RectTransform))
			{
				var r = new RectTransform();
				r.CopyFrom(m_Transform);
				r.m_GameObject = this;
				r.m_Parent = m_Transform.m_Parent;
				if (r.m_Parent != null) r.m_Parent.m_Children[r.m_Parent.m_Children.IndexOf(m_Transform)] = r;
				r.m_Children.AddRange(m_Transform.m_Children);
				foreach (Transform ch in r.m_Children) ch.m_Parent = r;
				m_Transform.m_Destroyed = true;
				m_Components[0] = m_Transform = r;
			}
			// Asking for any Transform type hands back the object's own transform; Unity refuses
			// to add a second Transform and returns null.
			if (typeof(Transform).IsAssignableFrom(t)) return m_Transform;
			foreach (RequireComponent q in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type n in new[] { q.m_Type0, q.m_Type1 })
					if (n != null && GetComponent(n) == null) AddComponent(n);
			Component c = Attach((Component)Activator.CreateInstance(t, true));
			(c as Behaviour)?.SyncState();
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			c.Die();
			m_Components.Remove(c);
		}

		internal void Kill()
		{
			if (m_Destroyed) return;
			m_Dying = true;
			Sync(this);
			foreach (Transform ch in m_Transform.m_Children.ToArray())
				ch.gameObject.Kill();
			foreach (Component c in m_Components.ToArray())
				c.Die();
			m_Transform.m_Parent?.m_Children.Remove(m_Transform);
			m_Transform.m_Parent = null;
			m_Destroyed = true;
			s_All.Remove(this);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Collect<T>(false, true, false).ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			List<T> l = Collect<T>(includeInactive, false, true);
			return l.Count > 0 ? l[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect<T>(includeInactive, false, false).ToArray(); }

		List<T> Collect<T>(bool inactive, bool self, bool first, List<T> r = null)
		{
			r = r ?? new List<T>();
			if (!inactive && !self && !activeInHierarchy) return r;
			foreach (Component c in m_Components)
				if (c is T t) { r.Add(t); if (first) return r; }
			if (!self)
				foreach (Transform ch in m_Transform.m_Children)
					if (ch.gameObject.Collect(inactive, false, first, r).Count > 0 && first) return r;
			return r;
		}

		public void SendMessage(string methodName) { Send(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, options); }
		void Send(string m, object v, SendMessageOptions options)
		{
			bool got = false;
			foreach (Component c in m_Components.ToArray())
				if (!c.m_Destroyed) got |= Player.Message(c, m, v);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("No component of '" + name + "' takes the message " + m + ".");
		}

		public static GameObject Find(string name)
		{
			bool root = name.StartsWith("/");
			string[] p = name.TrimStart('/').Split('/', 2);
			foreach (GameObject go in s_All)
				if (go.name == p[0] && !go.m_Destroyed && (!root || go.m_Transform.m_Parent == null))
				{
					Transform t = p.Length == 1 ? go.m_Transform : go.m_Transform.Find(p[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			return null;
		}

		/// <summary>
		/// A tag that is not defined just gives an empty array in this stub, unlike Unity, which
		/// throws a UnityException for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return s_All.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
