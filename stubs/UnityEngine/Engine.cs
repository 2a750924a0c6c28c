// Stand-in for the Unity engine (not the engine's code): the frame loop that the host drives, message
// methods found by name, coroutines, simple 2D physics, mouse input, scene loading and logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's side of the engine: the example builds scenes and calls Frame.</summary>
	public static class Engine
	{
		class Routine { public MonoBehaviour owner; public IEnumerator routine; public double until; public long frame; }

		public static List<GameObject> objects = new List<GameObject>();
		public static double time;
		public static bool quit;
		internal static List<Object> destroyQueue = new List<Object>();
		static long frameCount;
		static List<Routine> routines = new List<Routine>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Print(string text) => Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0:0.00}] {1}", time, text));

		/// <summary>Takes an object and its children out of the running scene, to be used as a prefab.</summary>
		public static GameObject Prefab(GameObject g)
		{
			foreach (Transform child in g.transform.children)
				Prefab(child.gameObject);
			objects.Remove(g);
			return g;
		}

		/// <summary>Destroys every object, kept ones too, and clears the loop's state.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList())
				Kill(g);
			routines.Clear();
			contacts.Clear();
			destroyQueue.Clear();
			time = 0;
			quit = false;
		}

		internal static IEnumerable<MonoBehaviour> Behaviours(GameObject g) => !g.activeInHierarchy ? Enumerable.Empty<MonoBehaviour>() :
			g.components.OfType<MonoBehaviour>().Concat(g.transform.children.SelectMany(c => Behaviours(c.gameObject))).ToList();

		/// <summary>The components of type T on objects active in their hierarchy.</summary>
		public static List<T> Active<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

		internal static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			Send(b, "Awake", null);
		}

		public static void Frame()
		{
			frameCount++;
			time += Time.deltaTime;
			Input.NewFrame();
			foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => !b.awoken))
				Awake(b);
			foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => !b.started))
			{
				b.started = true;
				Send(b, "Start", null);
			}
			foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => b.started))
				Send(b, "Update", null);
			foreach (Routine r in routines.ToList())
			{
				if (!r.owner || !r.owner.gameObject.activeInHierarchy)
					routines.Remove(r);
				else if (frameCount >= r.frame && time + 1e-6 >= r.until && !Step(r))
					routines.Remove(r);
			}
			Physics();
			foreach (Object o in destroyQueue.ToList())
			{
				if (o is GameObject g)
					Kill(g);
				else if (o is Component c)
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
			destroyQueue.Clear();
			SceneManagement.SceneManager.EndOfFrame();
		}

		internal static void Kill(GameObject g)
		{
			foreach (Transform child in g.transform.children.ToList())
				Kill(child.gameObject);
			g.transform.SetParent(null, false);
			g.destroyed = true;
			g.components.ForEach(c => c.destroyed = true);
			objects.Remove(g);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine { owner = owner, routine = routine };
			if (Step(r))
				routines.Add(r);
		}

		// `yield return 0` waits one frame, WaitForSeconds waits game time.
		static bool Step(Routine r)
		{
			if (!r.routine.MoveNext())
				return false;
			r.frame = frameCount + 1;
			r.until = time + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
			return true;
		}

		static void Send(Component c, string message, object argument)
		{
			(Type, string) key = (c.GetType(), message);
			if (!methods.TryGetValue(key, out MethodInfo m))
				methods[key] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { argument }, null);
		}

		static void Message(GameObject g, string message, object argument)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
				Send(b, message, argument);
		}

		// Rigidbodies move by their velocity; overlapping boxes, one with a rigidbody, get trigger or
		// collision messages when the overlap begins and collision-stay messages while it lasts.
		static void Physics()
		{
			foreach (Rigidbody2D body in Active<Rigidbody2D>())
			{
				Vector3 p = body.transform.position;
				body.transform.position = new Vector3(p.x + body.velocity.x * Time.deltaTime, p.y + body.velocity.y * Time.deltaTime, p.z);
			}
			List<Collider2D> colliders = Active<Collider2D>();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) || !a.Overlaps(b))
						continue;
					now.Add((a, b));
					bool trigger = a.isTrigger || b.isTrigger;
					bool began = !contacts.Contains((a, b));
					if (trigger && began)
					{
						Message(a.gameObject, "OnTriggerEnter2D", b);
						Message(b.gameObject, "OnTriggerEnter2D", a);
					}
					else if (!trigger)
					{
						string message = began ? "OnCollisionEnter2D" : "OnCollisionStay2D";
						Message(a.gameObject, message, new Collision2D { gameObject = b.gameObject });
						Message(b.gameObject, message, new Collision2D { gameObject = a.gameObject });
					}
				}
			}
			contacts = now;
		}
	}

	public static class Time
	{
		public static float deltaTime = 1f / 60f;
	}

	/// <summary>The host sets the mouse position and presses a button for the next frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static int next = -1, pressed = -1;

		public static void Press(int button) => next = button;
		internal static void NewFrame()
		{
			pressed = next;
			next = -1;
		}
		public static bool GetMouseButtonDown(int button) => pressed == button;
	}

	/// <summary>Sits at the origin: one screen unit is one world unit.</summary>
	public class Camera : Component
	{
		public static Camera main => Engine.Active<Camera>().FirstOrDefault();
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	/// <summary>A box of the given size around the object's position.</summary>
	public class Collider2D : Component
	{
		public Vector2 size = new Vector2(1, 1);
		public bool isTrigger;

		internal bool Overlaps(Collider2D o) =>
			Mathf.Abs(transform.position.x - o.transform.position.x) < (size.x + o.size.x) / 2 &&
			Mathf.Abs(transform.position.y - o.transform.position.y) < (size.y + o.size.y) / 2;

		internal bool Contains(Vector2 p) =>
			Mathf.Abs(transform.position.x - p.x) <= size.x / 2 && Mathf.Abs(transform.position.y - p.y) <= size.y / 2;
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform => collider ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider;
	}

	public static class Physics2D
	{
		/// <summary>With a zero direction: the collider under the point, the one nearest the camera first.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
			new RaycastHit2D { collider = Engine.Active<Collider2D>().Where(c => c.Contains(origin)).OrderBy(c => c.transform.position.z).FirstOrDefault() };
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Print("log: " + message);
		public static void LogError(object message) => Engine.Print("error: " + message);
	}

	public static class Application
	{
		public static void Quit()
		{
			Engine.Print("quit");
			Engine.quit = true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
	}

	public static class SceneManager
	{
		/// <summary>The host's builders, one a build index.</summary>
		public static List<Action> builders = new List<Action>();
		static int active, pending = -1;

		public static Scene GetActiveScene() => new Scene { buildIndex = active };

		/// <summary>Carried out at the end of the frame.</summary>
		public static void LoadScene(int buildIndex) => pending = buildIndex;

		internal static void EndOfFrame()
		{
			if (pending >= 0)
				Load(pending);
		}

		/// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the scene.</summary>
		public static void Load(int buildIndex)
		{
			pending = -1;
			foreach (GameObject g in Engine.objects.Where(g => g.transform.parent == null && !g.kept).ToList())
				Engine.Kill(g);
			active = buildIndex;
			builders[buildIndex]();
			Engine.Print("scene " + buildIndex + " loaded");
		}
	}
}
