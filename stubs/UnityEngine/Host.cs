// Host API of the engine stand-in (not Unity surface): scene builders, the frame loop, input,
// and the object bookkeeping that the engine does for the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Host
	{
		internal class Invocation { public string method; public float at; public float repeat; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
		internal static bool buildingPrefab;
		static int building;
		static readonly List<GameObject> pendingAwake = new List<GameObject>();
		internal static string pendingScene;
		internal static AsyncOperation pendingAsync;
		static float fixedAccumulator;

		/// <summary>Log lines written by Debug.Log and friends, oldest first.</summary>
		public static readonly List<string> Logs = new List<string>();
		public static bool EchoLogs = true;

		// ---- scenes ----
		public static void RegisterScene(string name, Action builder) { builders[name] = builder; }
		public static bool HasScene(string name) => builders.ContainsKey(name);

		/// <summary>Builds a prefab: objects made inside never wake and stay out of the scene.</summary>
		public static GameObject Prefab(string name, Action<GameObject> fill = null)
		{
			bool was = buildingPrefab; buildingPrefab = true;
			try { GameObject go = new GameObject(name); fill?.Invoke(go); return go; }
			finally { buildingPrefab = was; }
		}

		/// <summary>Destroys the scene's objects but those kept on load, then builds the named scene.</summary>
		public static void LoadScene(string name)
		{
			if (!builders.TryGetValue(name, out Action builder)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
			pendingScene = null;
			foreach (GameObject go in objects.ToList())
				if (!go.destroyed && !go.isPrefab && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			Application.loadedLevelName = name;
			Time.LevelLoaded();
			Build(builder);
		}

		/// <summary>Runs code that makes objects; they wake (Awake, OnEnable) together when it ends.</summary>
		public static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally
			{
				if (--building == 0)
				{
					List<GameObject> woken = pendingAwake.ToList(); pendingAwake.Clear();
					foreach (GameObject go in woken) if (go.activeInHierarchy) Wake(go);
				}
			}
		}

		// ---- reset ----
		/// <summary>Clears every object, scene, input and timer, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); builders.Clear(); toDestroy.Clear(); pendingAwake.Clear(); Logs.Clear();
			pendingScene = null; pendingAsync = null; building = 0; fixedAccumulator = 0f; buildingPrefab = false;
			Time.Reset(); Input.Reset(); Application.loadedLevelName = string.Empty;
			ResetExtras?.Invoke();
		}
		/// <summary>Other stand-ins clear their own state here.</summary>
		public static event Action ResetExtras;

		// ---- frames ----
		public static void RunFrames(int count, float dt = 1f / 30f) { for (int i = 0; i < count; i++) Frame(dt); }
		public static void RunSeconds(float seconds, float dt = 1f / 30f) { for (float t = 0; t < seconds; t += dt) Frame(dt); }

		public static void Frame(float dt)
		{
			Time.BeginFrame(dt);
			foreach (MonoBehaviour b in Live()) StartIfNeeded(b);
			if (Time.timeScale > 0f)
			{
				fixedAccumulator += Time.deltaTime;
				float frameDelta = Time.deltaTime;
				while (fixedAccumulator >= Time.fixedDeltaTime)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					foreach (MonoBehaviour b in Live()) StartIfNeeded(b);   // objects made in the last step start before this one
					foreach (MonoBehaviour b in Live()) Call(b, "FixedUpdate");
					PhysicsStep?.Invoke();
					Time.deltaTime = frameDelta;
				}
			}
			foreach (MonoBehaviour b in Live()) StartIfNeeded(b);
			foreach (MonoBehaviour b in Live()) Call(b, "Update");
			foreach (MonoBehaviour b in LiveAll()) RunInvokes(b);
			foreach (MonoBehaviour b in LiveAll()) foreach (Coroutine co in b.coroutines.ToList()) Step(co);
			FrameStep?.Invoke();
			foreach (MonoBehaviour b in Live()) Call(b, "LateUpdate");
			GuiFrame?.Invoke();
			EndOfFrame();
			Input.EndFrame();
		}
		/// <summary>Engine systems (NavMeshAgent, Animation) step here, after Update and coroutines.</summary>
		public static event Action FrameStep;
		/// <summary>Physics stand-ins step here, once per fixed step.</summary>
		public static event Action PhysicsStep;
		/// <summary>The IMGUI stand-in runs OnGUI here.</summary>
		public static event Action GuiFrame;

		static void EndOfFrame()
		{
			foreach (var d in toDestroy.Where(d => d.at <= Time.time).ToList()) { toDestroy.Remove(d); DestroyNow(d.obj); }
			if (pendingAsync != null) pendingAsync.Advance();
			if (pendingScene != null) LoadScene(pendingScene);
		}

		internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.isPrefab).ToList();
		internal static IEnumerable<MonoBehaviour> LiveAll() => SceneObjects().Where(g => g.activeInHierarchy && g.awakened)
			.SelectMany(g => g.components.OfType<MonoBehaviour>().Where(c => !c.destroyed)).ToList();
		internal static IEnumerable<MonoBehaviour> Live() => LiveAll().Where(b => b.enabled).ToList();

		static void StartIfNeeded(MonoBehaviour b)
		{
			if (b.started || b.destroyed) return;
			b.started = true;
			Call(b, "Start");
		}

		// ---- object bookkeeping ----
		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void ComponentAdded(Component c)
		{
			GameObject go = c.gameObject;
			if (go.isPrefab) return;
			if (building > 0 || !go.activeInHierarchy) { if (!go.awakened && !pendingAwake.Contains(go)) pendingAwake.Add(go); return; }
			pendingAwake.Remove(go);
			Wake(go);
		}

		/// <summary>Awake, then OnEnable, for each component of the object not yet woken.</summary>
		static void Wake(GameObject go)
		{
			if (go.destroyed) return;
			go.awakened = true;
			foreach (Component c in go.components.ToList()) if (!c.awoken) WakeComponent(c);
		}
		static void WakeComponent(Component c)
		{
			if (c.destroyed || c.gameObject.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable");
		}

		internal static void Activated(GameObject go)
		{
			foreach (Transform t in Hierarchy(go.transform).ToList())
			{
				if (!t.gameObject.activeInHierarchy) continue;
				if (!t.gameObject.awakened) { pendingAwake.Remove(t.gameObject); if (building > 0) { pendingAwake.Add(t.gameObject); continue; } }
				t.gameObject.awakened = true;
				foreach (Component c in t.gameObject.components.ToList()) WakeComponent(c);
			}
		}
		internal static void Deactivated(GameObject go)
		{
			foreach (Transform t in Hierarchy(go.transform).ToList())
			{
				if (!t.gameObject.awakened) continue;
				foreach (Component c in t.gameObject.components.ToList())
				{
					if (c is MonoBehaviour mb) mb.StopAllCoroutines();
					if (c is Behaviour b && b.enabled && c.awoken) Call(c, "OnDisable");
				}
			}
		}
		static IEnumerable<Transform> Hierarchy(Transform t) { yield return t; foreach (Transform c in t.children.ToList()) foreach (Transform d in Hierarchy(c)) yield return d; }

		internal static void Destroy(Object obj, float t) { toDestroy.Add((obj, Time.time + t)); }
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			// A Transform is swapped for its object, so destroying a Transform here destroys the
			// whole object; Unity refuses to destroy a Transform and logs an error.
			if (obj is Transform tr) obj = tr.gameObject;
			if (obj is GameObject go)
			{
				go.transform.parent?.children.Remove(go.transform);
				foreach (Transform t in Hierarchy(go.transform).Reverse().ToList())
				{
					foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.invocations.Clear(); }
			if (c.awoken)
			{
				if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
				Call(c, "OnDestroy");
			}
			c.destroyed = true;
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>The most-derived declarations of a method name (private ones of base classes included).</summary>
		static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo[] here = t.GetMethods(All).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod).ToArray();
				if (here.Length > 0) { found = here; break; }
			}
			methodCache[(type, name)] = found;
			return found;
		}
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			MethodInfo[] ms = Methods(type, name);
			return ms.FirstOrDefault(m => m.GetParameters().Length == 1 && value != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
				?? ms.FirstOrDefault(m => m.GetParameters().Length == 0)
				?? ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : false));
		}
		/// <summary>Calls a message on one component; true when it has a receiver.</summary>
		internal static bool Call(Component c, string name, object value = null)
		{
			if (!(c is MonoBehaviour)) return false;
			MethodInfo m = FindMethod(c.GetType(), name, value);
			if (m == null) return false;
			object result;
			try { result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			return true;
		}
		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (Component c in go.components.ToList()) if (!c.destroyed && Call(c, name, value)) any = true;
			return any;
		}

		// ---- coroutines and Invoke ----
		internal static void Step(Coroutine co)
		{
			if (co.done) return;
			if (co.waitingOn != null && !Ready(co)) return;
			co.waitingOn = null;
			while (co.stack.Count > 0)
			{
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); more = false; co.stack.Clear(); break; }
				if (co.done) return;
				if (!more) { co.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				if (y is WaitForSecondsRealtime wr) co.waitUntil = Time.realtimeSinceStartup + wr.seconds;
				co.waitingOn = y ?? Host.nextFrame;
				if (y is Coroutine || y is AsyncOperation) { if (Ready(co)) { co.waitingOn = null; continue; } }
				return;
			}
			co.done = true;
			co.owner.coroutines.Remove(co);
		}
		static readonly object nextFrame = new object();
		static bool Ready(Coroutine co)
		{
			switch (co.waitingOn)
			{
				case WaitForSeconds _: return Time.time >= co.waitUntil;
				case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= co.waitUntil;
				case Coroutine c: return c.done;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}
		static void RunInvokes(MonoBehaviour b)
		{
			foreach (Invocation i in b.invocations.Where(i => i.at <= Time.time).ToList())
			{
				if (i.repeat > 0f) i.at += i.repeat; else b.invocations.Remove(i);
				// A method name with no receiver is skipped silently here; Unity logs that the
				// invoked method couldn't be called.
				Call(b, i.method);
			}
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// Any other Object, such as a Material, is returned as it is rather than copied;
			// Unity's Instantiate makes a new copy of it.
			if (source == null) return original;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool prefabWas = buildingPrefab; buildingPrefab = false;
			building++;
			GameObject copy;
			try
			{
				copy = CopyHierarchy(source, map);
				foreach (var pair in map.ToList()) if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
				copy.transform.SetParent(parent, false);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
				if (!position.HasValue && parent == null) { copy.transform.localPosition = source.transform.position; copy.transform.localRotation = source.transform.rotation; }
				copy.activeSelfFlag = source.activeSelfFlag;
			}
			finally { buildingPrefab = prefabWas; building--; }
			if (building == 0)
			{
				List<GameObject> woken = pendingAwake.Where(g => map.ContainsKey(g) || map.Values.Contains(g)).ToList();
				foreach (GameObject g in woken) pendingAwake.Remove(g);
				foreach (GameObject g in woken) if (g.activeInHierarchy) Wake(g);
			}
			return original is GameObject ? copy : (Object)map[original];
		}
		static GameObject CopyHierarchy(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(map.Count == 0 ? src.name + "(Clone)" : src.name);
			go.tag = src.tag; go.layer = src.layer; go.activeSelfFlag = src.activeSelfFlag;
			map[src] = go; map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition; go.transform.localRotation = src.transform.localRotation; go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components.Skip(1))
			{
				if (c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go; go.components.Add(n); map[c] = n;
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
			}
			if (!pendingAwake.Contains(go)) pendingAwake.Add(go);
			foreach (Transform child in src.transform.children.ToList())
			{
				GameObject cc = CopyHierarchy(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
				{
					if (f.IsStatic || f.IsInitOnly || f.IsLiteral) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && !CopyEngineField(t)) continue;
					if (f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
		}
		/// <summary>The stand-in's own components keep their state in private fields; those are copied too.</summary>
		static bool CopyEngineField(Type t) => t.Assembly == typeof(Host).Assembly;
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map));
				return n;
			}
			if (type.IsValueType) return v;
			if (type.GetCustomAttribute<SerializableAttribute>() != null && !(v is Delegate))
			{
				// A serializable object reached twice is copied once, so clone fields that shared
				// it still share it; Unity's serializer copies such plain classes separately for
				// each field, which breaks the link.
				if (map.TryGetValue(v, out object done)) return done;
				object n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				map[v] = n;
				CopyFields(v, n, map);
				return n;
			}
			// Any other reference, such as a Dictionary or a class not marked Serializable, ends
			// up shared by the original and the clone. Unity does not serialize such fields, so
			// its clone keeps whatever the field initializer set.
			return v;
		}
	}
}
