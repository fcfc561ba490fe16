// Stand-in for the Unity engine, which is not rebuilt here: the scene tree, scripts run through
// OnEnable, Start, Update and coroutines, and the frame loop that a host drives level by level.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		/// <summary>
		/// Unity makes a destroyed object compare equal to null; this stub does not override ==, so
		/// a destroyed object stays non-null.
		/// </summary>
		internal bool destroyed;

		internal Object Copy() => (Object)MemberwiseClone();

		/// <summary>Copies a GameObject with its children and components; the copy's scripts start as new ones do.</summary>
		public static GameObject Instantiate(GameObject original)
		{
			bool building = Engine.building;
			Engine.building = true;
			GameObject copy = Clone(original, null);
			Engine.building = building;
			Engine.Refresh(copy);
			return copy;
		}

		static GameObject Clone(GameObject original, Transform parent)
		{
			var copy = new GameObject(original.name);
			if (parent != null) copy.transform.parent = parent;
			copy.SetActive(original.activeSelf);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			((RectTransform)copy.transform).offsetMax = ((RectTransform)original.transform).offsetMax;
			foreach (Component c in original.components.Skip(1))
			{
				Component cc;
				if (c is MonoBehaviour)
				{
					cc = (Component)Activator.CreateInstance(c.GetType());
					// Only public fields are copied. References to objects inside the copied tree
					// still point at the originals, whereas Unity also copies serialized private
					// fields and redirects such references to the copies.
					foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
						f.SetValue(cc, f.GetValue(c));
				}
				else
					cc = (Component)c.Copy();
				copy.Attach(cc);
			}
			foreach (Transform child in original.transform.children)
				Clone(child.gameObject, copy.transform);
			return copy;
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			Engine.destroyQueue.Add(obj);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public GameObject gameObject => this;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new RectTransform();
			Attach(transform);
			Engine.roots.Add(this);
		}

		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			Attach(c);
			Engine.Refresh(this);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>The components of the active objects of this subtree, parent first.</summary>
		public T[] GetComponentsInChildren<T>() => Engine.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

		public static GameObject Find(string name) => Engine.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				else Engine.roots.Remove(gameObject);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				else if (!gameObject.destroyed) Engine.roots.Add(gameObject);
				Engine.Refresh(gameObject);
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
	}

	public class RectTransform : Transform
	{
		public Vector2 offsetMax;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started, wasEnabled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine };
			if (c.Step()) Engine.coroutines.Add(c);
			return c;
		}

		public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);

		internal void Call(string method)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;

		internal bool Step()
		{
			if (!routine.MoveNext()) return false;
			resumeAt = Engine.now + (routine.Current is WaitForSeconds w ? w.seconds : 0.000001);
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>The host's side of the engine: levels, the frame loop and the objects of the loaded level.</summary>
	public static class Engine
	{
		public static readonly Dictionary<int, Action> Levels = new Dictionary<int, Action>();
		public static int LoadedLevel { get; private set; }
		public static bool QuitRequested { get; internal set; }
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Action> nextFrame = new List<Action>();
		internal static bool building;
		internal static double now;
		internal static int pendingLevel = -1;

		public static IReadOnlyList<GameObject> Roots => roots;

		/// <summary>Replaces the level by level n, then enables and starts its scripts once the whole level is built.</summary>
		public static void Load(int n)
		{
			roots.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			pendingLevel = -1;
			LoadedLevel = n;
			building = true;
			try { Levels[n](); }
			finally { building = false; }
			foreach (GameObject root in roots.ToArray()) Refresh(root);
			foreach (MonoBehaviour mb in Scripts(All()).Where(Running)) Begin(mb);
		}

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			now += deltaTime;
			Action[] later = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (Action a in later) a();
			foreach (MonoBehaviour mb in Scripts(All()))
			{
				if (!Running(mb)) continue;
				Begin(mb);
				if (Running(mb)) mb.Call("Update");
			}
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!Running(c.owner)) coroutines.Remove(c);
				else if (now + 0.000001 >= c.resumeAt && !c.Step()) coroutines.Remove(c);
			}
			foreach (Object o in destroyQueue.ToArray())
			{
				o.destroyed = true;
				if (o is GameObject g) g.transform.parent = null;
			}
			destroyQueue.Clear();
			Input.down.Clear();
			if (pendingLevel >= 0) Load(pendingLevel);
		}

		static void Begin(MonoBehaviour mb)
		{
			if (mb.started) return;
			mb.started = true;
			mb.Call("Start");
		}

		static bool Running(MonoBehaviour mb) => mb.enabled && mb.gameObject.activeInHierarchy;

		internal static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

		static MonoBehaviour[] Scripts(IEnumerable<GameObject> objects) => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

		internal static IEnumerable<GameObject> All() => roots.ToArray().SelectMany(Tree);

		/// <summary>Calls OnEnable on each script of the subtree that has just become active in the hierarchy.</summary>
		internal static void Refresh(GameObject g)
		{
			if (building) return;
			foreach (MonoBehaviour mb in Scripts(Tree(g)))
			{
				bool on = Running(mb);
				if (on && !mb.wasEnabled)
				{
					mb.wasEnabled = true;
					mb.Call("OnEnable");
				}
				else if (!on) mb.wasEnabled = false;
			}
		}
	}
}
