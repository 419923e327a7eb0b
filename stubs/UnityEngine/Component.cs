// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject attachedTo;
		internal bool awoken;
		public GameObject gameObject { get { return attachedTo; } internal set { attachedTo = value; } }
		public Transform transform => gameObject.transform;
		public override string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) => gameObject.tag == t;
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public Component[] GetComponents(Type type) => gameObject.GetComponents(type);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => transform.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
		public void SendMessage(string method) { gameObject.SendMessage(method); }
		public void SendMessage(string method, object value) { gameObject.SendMessage(method, value); }
		public void SendMessage(string method, SendMessageOptions options) { gameObject.SendMessage(method, options); }
		public void SendMessage(string method, object value, SendMessageOptions options) { gameObject.SendMessage(method, value, options); }
		public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessageUpwards(method, value, options); }
		public void BroadcastMessage(string method) { gameObject.BroadcastMessage(method); }
		public void BroadcastMessage(string method, object value) { gameObject.BroadcastMessage(method, value); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options) { gameObject.BroadcastMessage(method, value, options); }
	}

	public partial class Behaviour : Component
	{
		bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (gameObject != null && gameObject.activeInHierarchy && awoken) Host.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal object waitingOn;
		internal float waitUntil;
		internal bool done;
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Host.Invocation> invocations = new List<Host.Invocation>();
		internal bool started;
		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		/// <summary>
		/// This starts the coroutine even when the object is inactive; Unity logs an error in that
		/// case and does not start it.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = this };
			co.stack.Push(routine);
			coroutines.Add(co);
			Host.Step(co);
			return co;
		}
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Host.FindMethod(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			Coroutine co = StartCoroutine(e);
			co.name = methodName;
			return co;
		}
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.Where(c => c.stack.Contains(routine)).ToList()) StopCoroutine(c); }
		public void StopCoroutine(Coroutine routine) { if (routine == null) return; routine.done = true; coroutines.Remove(routine); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.Where(c => c.name == methodName).ToList()) StopCoroutine(c); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToList()) StopCoroutine(c); }

		public void Invoke(string methodName, float time) { invocations.Add(new Host.Invocation { method = methodName, at = Time.time + time, repeat = -1f }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { invocations.Add(new Host.Invocation { method = methodName, at = Time.time + time, repeat = repeatRate }); }
		public void CancelInvoke() { invocations.Clear(); }
		public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.method == methodName); }
		public bool IsInvoking(string methodName) => invocations.Any(i => i.method == methodName);
		public bool IsInvoking() => invocations.Count > 0;
	}
}
