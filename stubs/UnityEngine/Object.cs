// Stand-in for the Unity engine (not the engine's code): objects, components, transforms and
// behaviours, with only the members the game's scripts call and what the example needs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		// A destroyed object counts as null, as the scripts rely on.
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a ? b && ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		/// <summary>Clones a GameObject with its children and component fields; Awake runs on the clone at once.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			// Only GameObjects can be cloned here, and a Component throws on the cast. Unity
			// instead clones the component's object and returns the copied component.
			GameObject clone = Clone((GameObject)(Object)original, null);
			clone.name += "(Clone)";
			foreach (MonoBehaviour b in Engine.Behaviours(clone))
				Engine.Awake(b);
			return (T)(Object)clone;
		}

		static GameObject Clone(GameObject original, Transform parent)
		{
			GameObject clone = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			clone.SetActive(original.activeSelf);
			clone.transform.SetParent(parent, false);
			clone.transform.localPosition = original.transform.localPosition;
			clone.transform.localScale = original.transform.localScale;
			clone.transform.rotation = original.transform.rotation;
			foreach (Component c in original.components.Where(c => !(c is Transform)))
			{
				// The copy is shallow, so references to objects in the cloned hierarchy still
				// point at the originals. Unity remaps such references to the clones.
				Component copy = (Component)((Object)c).MemberwiseClone();
				copy.gameObject = clone;
				if (copy is MonoBehaviour b)
					b.awoken = b.started = false;
				clone.components.Add(copy);
			}
			foreach (Transform child in original.transform.children)
				Clone(child.gameObject, clone.transform);
			return clone;
		}

		/// <summary>Carried out at the end of the frame.</summary>
		public static void Destroy(Object o) => Engine.destroyQueue.Add(o);

		public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool kept;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);

		public void SetActive(bool value) => activeSelf = value;

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			// Awake is not called here but waits for the next frame, unlike Unity, which runs
			// Awake inside AddComponent on active objects.
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		/// <summary>Runs to the first yield now, then once a frame from the engine's loop.</summary>
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>World position is the parent's position plus the local position.</summary>
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.AngleAxis(0, Vector3.forward);

		public Transform parent => parentTransform;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);

		public Vector3 position
		{
			// World position only adds up the parents' positions and ignores their rotation and
			// scale, which Unity applies.
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 world = position;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
				position = world;
		}
	}
}
