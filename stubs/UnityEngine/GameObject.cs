// Stand-in for UnityEngine.GameObject: components, activity, tags and layers, messages, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		internal bool isPrefab;
		internal bool awakened;
		/// <summary>
		/// This accepts any string as a tag, while Unity throws when the tag is not defined in the
		/// tag manager.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// This accepts any number, while Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			isPrefab = Host.buildingPrefab;
			components.Add(new Transform { gameObject = this });
			Host.Register(this);
			if (types != null) foreach (Type t in types) AddComponent(t);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => !destroyed && !isPrefab && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get { return activeSelf; } set { SetActive(value); } }
		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			bool now = activeInHierarchy;
			if (was && !now) Host.Deactivated(this);
			else if (!was && now) Host.Activated(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.type) == null) AddComponent(rc.type);
			Host.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
		public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => transform.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			if (!Host.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		/// <summary>
		/// The options argument is ignored here, so no error is logged when no object up the chain
		/// has a receiver, unlike Unity under RequireReceiver.
		/// </summary>
		public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = transform; t != null; t = t.parent) Host.Send(t.gameObject, method, value);
		}
		public void BroadcastMessage(string method) { BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value) { BroadcastMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }
		/// <summary>
		/// The options argument is only passed down to the children, so a broadcast that reaches no
		/// receiver logs nothing, unlike Unity under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			Host.Send(this, method, value);
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) child.gameObject.BroadcastMessage(method, value, options);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject root in Host.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
				{
					Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1) return root;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Host.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		/// <summary>
		/// An undefined tag gives null in this stub; Unity throws instead.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Host.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		/// <summary>
		/// An undefined tag gives an empty array here; Unity throws instead.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}
}
