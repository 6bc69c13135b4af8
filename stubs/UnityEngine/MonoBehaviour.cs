// Stand-in for Unity's UnityEngine (the engine is not rebuilt): Behaviour, MonoBehaviour, coroutines, Invoke, and the frame loop
// that calls the scripts' messages (Awake, OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy) as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour b && (object)go != null) EngineLoop.Life(b); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, on;
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			// A name that matches no method leaves r null, and the first Step then throws on it;
			// Unity instead reports that the coroutine could not be started.
			EngineLoop.Call(this, methodName, out object r, value);
			Coroutine c = new Coroutine { owner = this, name = methodName, e = (IEnumerator)r };
			EngineLoop.routines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(string methodName) => EngineLoop.routines.RemoveAll(r => r.owner == (object)this && r.name == methodName);
		public void StopAllCoroutines() => EngineLoop.routines.RemoveAll(r => r.owner == (object)this);
		public void Invoke(string methodName, float time) => EngineLoop.invokes.Add((this, methodName, Time.now + time));
		public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.b == (object)this && i.m == methodName);
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
	/// <summary>
	/// isDone is always true here. Unity's turns true only once the operation has finished. So a
	/// coroutine that yields one resumes on the next frame.
	/// </summary>
	public class AsyncOperation : YieldInstruction { public bool isDone => true; public int priority; }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator e;
		internal int frame;
		internal double until;
		internal bool Ready => Time.frameCount > frame && Time.now >= until - 1e-5;
		internal void Step()
		{
			if (!e.MoveNext()) { EngineLoop.routines.Remove(this); return; }
			frame = Time.frameCount;
			until = e.Current is WaitForSeconds w ? Time.now + w.s : 0;
		}
	}

	internal static class EngineLoop
	{
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<(MonoBehaviour b, string m, double t)> invokes = new List<(MonoBehaviour, string, double)>();
		internal static List<(Object o, double t)> destroys = new List<(Object, double)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();

		// The method the most derived class declares under that name (private too), as Unity finds its messages.
		static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
			}
			return m;
		}

		/// <summary>
		/// A missing method is skipped without a message, whereas Unity logs an error when Invoke
		/// names a method it cannot call.
		/// </summary>
		internal static void Call(MonoBehaviour b, string name, out object result, object arg = null)
		{
			result = null;
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return;
			try { result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException t) { Exception e = t.InnerException; Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
		}
		internal static void Call(MonoBehaviour b, string name) => Call(b, name, out _);

		internal static Type FindType(string name)
		{
			if (!types.TryGetValue(name, out Type t))
				types[name] = t = typeof(Component).Assembly.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
			return t;
		}

		// Awake / OnEnable / OnDisable of one behaviour after its object's or its own state changed.
		internal static void Life(MonoBehaviour b)
		{
			GameObject g = b.go;
			if (g.activeInHierarchy && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
			bool en = b._enabled && g.activeInHierarchy && !b.destroyed;
			if (en != b.on) { b.on = en; Call(b, en ? "OnEnable" : "OnDisable"); }
		}

		internal static void Refresh(GameObject g)
		{
			foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour b) Life(b);
			if (!g.activeInHierarchy) routines.RemoveAll(r => r.owner.go == (object)g);
			foreach (Transform k in g.transform.kids.ToArray()) Refresh(k.go);
		}

		internal static void Frame()
		{
			Time.frameCount++;
			Time.now += Time.deltaTime;
			Input.now = Input.pending;
			Input.pending = new HashSet<KeyCode>();
			MonoBehaviour[] bs = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour b in bs)
				if (b.on && !b.destroyed && !b.started)
				{
					b.started = true;
					Call(b, "Start");
				}
			foreach (MonoBehaviour b in bs) if (b.on && !b.destroyed) Call(b, "Update");
			foreach (Coroutine c in routines.ToArray()) if (routines.Contains(c) && c.Ready) c.Step();
			foreach (var i in invokes.ToArray())
				if (Time.now >= i.t - 1e-5 && invokes.Remove(i) && !i.b.destroyed) Call(i.b, i.m);
			// Unity's OnGUI also gets a Layout event before each other event. Here each pressed
			// key gives one KeyDown pass, then one Repaint pass follows, and there is no Layout.
			foreach (KeyCode k in Input.now) Gui(bs, new Event { type = EventType.KeyDown, keyCode = k });
			Gui(bs, new Event { type = EventType.Repaint });
			Event.current = null;
			foreach (var d in destroys.ToArray()) if (Time.now >= d.t - 1e-5 && destroys.Remove(d)) DestroyNow(d.o);
			Input.now = new HashSet<KeyCode>();
		}

		static void Gui(MonoBehaviour[] bs, Event e)
		{
			Event.current = e;
			foreach (MonoBehaviour b in bs) if (b.on && !b.destroyed) Call(b, "OnGUI");
		}

		internal static void DestroyNow(Object o)
		{
			if (!o || o is Transform) return;
			if (o is GameObject g)
			{
				// As Unity: every behaviour of the object is disabled before any of its components goes.
				foreach (MonoBehaviour b in g.comps.OfType<MonoBehaviour>().ToArray()) if (b.on) { b.on = false; Call(b, "OnDisable"); }
				foreach (Component c in g.comps.ToArray()) DestroyNow(c);
				foreach (Transform k in g.transform.kids.ToArray()) DestroyNow(k.go);
				g.transform._parent?.kids.Remove(g.transform);
				g.destroyed = g.transform.destroyed = true;
				GameObject.all.Remove(g);
				routines.RemoveAll(r => r.owner.go == (object)g);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.on) { b.on = false; Call(b, "OnDisable"); }
					if (b.awoken) Call(b, "OnDestroy");
					routines.RemoveAll(r => r.owner == (object)b);
					invokes.RemoveAll(i => i.b == (object)b);
				}
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		internal static void Clear(bool everything)
		{
			foreach (GameObject g in GameObject.all.ToArray())
				if ((object)g.transform._parent == null && (everything || !(g.keep || g.template))) DestroyNow(g);
		}

		// Instantiate: copies the tree with its components, then points references into the original tree at the copies.
		internal static Object Clone(Object o, Vector3? position = null)
		{
			GameObject src = (GameObject)o;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, null, map);
			root._name = src._name + "(Clone)";
			if (position != null) root.transform.localPosition = position.Value;
			foreach (Object c in map.Values) if (c is Component && !(c is Transform)) Repoint(c, map);
			Refresh(root);
			return root;
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s._name) { self = s.self, tag = s.tag };
			Transform t = g.transform, st = s.transform;
			map[s] = g;
			map[st] = t;
			t.localPosition = st.localPosition; t.localScale = st.localScale; t.localEulerAngles = st.localEulerAngles;
			if ((object)parent != null) { t._parent = parent; parent.kids.Add(t); }
			foreach (Component c in s.comps)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
				foreach (FieldInfo f in Fields(c.GetType()))
				{
					object v = f.GetValue(c);
					if (v is Array a) v = a.Clone();
					else if (v is IList && f.FieldType.IsGenericType) v = Activator.CreateInstance(f.FieldType, v);
					f.SetValue(n, v);
				}
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform k in st.kids) CopyTree(k.go, t, map);
			return g;
		}

		static void Repoint(Object c, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				object v = f.GetValue(c);
				if (v is Object r && map.TryGetValue(r, out Object n)) f.SetValue(c, n);
				else if (v is IList l && !(v is string))
					for (int i = 0; i < l.Count; i++) if (l[i] is Object e && map.TryGetValue(e, out Object m)) l[i] = m;
			}
		}

		// The fields Unity would serialize (values, strings, structs, Object references, arrays and List<> of these), private ones too.
		// Others (Hashtable, Dictionary, delegates/events, classes) keep the new instance's initial value.
		static Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			if (!fields.TryGetValue(type, out FieldInfo[] fs))
			{
				var l = new List<FieldInfo>();
				for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					l.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Serialized(f.FieldType)));
				fields[type] = fs = l.ToArray();
			}
			return fs;
		}
		static bool Serialized(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			// Any value type passes, so every struct field is copied, whereas Unity serializes a
			// custom struct only when it is marked Serializable.
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
		}
	}
}
