// Unity engine stand-in: AndroidJavaClass/AndroidJavaObject, dispatched by Java class name to the C# stand-in of the same full name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal Type m_Type;
		internal object m_Obj;
		internal AndroidJavaObject(Type type, object obj) { m_Type = type; m_Obj = obj; }

		static readonly System.Collections.Generic.Dictionary<string, Type> s_Types = new System.Collections.Generic.Dictionary<string, Type>();
		static Type Find(string className)
		{
			if (!s_Types.TryGetValue(className, out Type t))
				s_Types[className] = t = Player.Assemblies().Select(a => a.GetType(className)).FirstOrDefault(x => x != null);
			return t ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
		}
		protected void SetClass(string className) { m_Type = Find(className); }

		object Invoke(string name, object[] args, bool isStatic)
		{
			args = args ?? new object[0];
			BindingFlags f = BindingFlags.Public | BindingFlags.Static | (isStatic ? 0 : BindingFlags.Instance);
			// A method is picked by name and argument count only, the first one found; Unity
			// instead matches the Java method by the signature built from the argument types.
			MethodInfo m = m_Type.GetMethods(f).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
			if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + m_Type.FullName + "." + name);
			ParameterInfo[] p = m.GetParameters();
			var a = new object[args.Length];
			for (int i = 0; i < a.Length; i++)
				a[i] = args[i] is AndroidJavaObject j ? j.m_Obj : args[i] == null || p[i].ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], p[i].ParameterType);
			try { return m.Invoke(m.IsStatic ? null : m_Obj, a); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		static T As<T>(object v)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(v == null ? null : new AndroidJavaObject(v.GetType(), v));
			return v == null ? default(T) : v is T t ? t : (T)Convert.ChangeType(v, typeof(T));
		}

		object Field(string name)
		{
			const BindingFlags f = BindingFlags.Public | BindingFlags.Static;
			PropertyInfo p = m_Type.GetProperty(name, f);
			return p != null ? p.GetValue(null) : m_Type.GetField(name, f)?.GetValue(null);
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, args, m_Obj == null); }
		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args, true); }
		public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Invoke(methodName, args, true)); }
		public T GetStatic<T>(string fieldName) { return As<T>(Field(fieldName)); }
		/// <summary>
		/// Dispose does nothing here, unlike Unity, which releases its reference to the Java
		/// object.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base((Type)null, null) { SetClass(className); }
	}
}
