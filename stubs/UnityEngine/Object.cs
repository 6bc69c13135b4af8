// Stand-in for Unity's UnityEngine (the engine is not rebuilt): Object (null rules, Instantiate, Destroy), GameObject, Component, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal string _name = "";
		internal bool destroyed;
		internal virtual bool alive => !destroyed;
		public string name
		{
			get { return this is Component c ? c.go._name : _name; }
			set { if (this is Component c) c.go._name = value; else _name = value; }
		}
		public static implicit operator bool(Object o) => (object)o != null && o.alive;
		public static bool operator ==(Object a, Object b) => a ? (b && ReferenceEquals(a, b)) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && !this;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Only a GameObject can be cloned here, since the cast in Clone throws otherwise. Unity
		/// also takes a component, copies its whole object and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original) => EngineLoop.Clone(original);
		/// <summary>
		/// The rotation is ignored and the position becomes the clone's local position; Unity also
		/// applies the rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineLoop.Clone(original, position);
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) => EngineLoop.destroys.Add((obj, Time.now + t));
		/// <summary>
		/// Only a GameObject is accepted here, whereas Unity also takes a component and keeps its
		/// object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> comps = new List<Component>();
		internal bool self = true, keep, template;
		public string tag = "Untagged";
		public Transform transform { get; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			_name = name;
			transform = new Transform();
			Attach(transform);
			all.Add(this);
		}
		internal void Attach(Component c) { c.go = this; comps.Add(c); }
		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy
		{
			get
			{
				if (!self || destroyed) return false;
				Transform p = transform._parent;
				return (object)p == null ? !template : p.go.activeInHierarchy;
			}
		}
		public void SetActive(bool value) { if (self == value) return; self = value; EngineLoop.Refresh(this); }
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(EngineLoop.FindType(className));
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour b) EngineLoop.Life(b);
			return c;
		}
		public T GetComponent<T>() { foreach (Component c in comps) if (c is T t) return t; return default(T); }
		public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
		public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type);
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options are ignored. Unity logs an error when RequireReceiver finds no method;
			// here nothing happens.
			foreach (Component c in comps.ToArray()) if (c is MonoBehaviour b && b) EngineLoop.Call(b, methodName, out _, value);
		}
		public static GameObject Find(string name) => all.FirstOrDefault(g => g._name == name && g.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal GameObject go;
		internal override bool alive => !destroyed && (object)go != null;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public Collider collider => go.collider;
		public Renderer renderer => go.renderer;
		public Camera camera => go.GetComponent<Camera>();
		public T GetComponent<T>() => go.GetComponent<T>();
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> kids = new List<Transform>();
		public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;
		static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(a.x / s.x, a.y / s.y, a.z / s.z);
		public Vector3 lossyScale => (object)_parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
		public Vector3 position
		{
			get { return (object)_parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
			set { localPosition = (object)_parent == null ? value : Div(value - _parent.position, _parent.lossyScale); }
		}
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 wp = position, ws = lossyScale;
				_parent?.kids.Remove(this);
				_parent = value;
				value?.kids.Add(this);
				localScale = (object)value == null ? ws : Div(ws, value.lossyScale);
				position = wp;
				EngineLoop.Refresh(go);
			}
		}
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string p in name.Split('/')) if ((t = t.kids.Find(k => k.go._name == p)) is null) return null;
			return t;
		}
		public Transform FindChild(string name) => Find(name);
		public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();
	}
}
