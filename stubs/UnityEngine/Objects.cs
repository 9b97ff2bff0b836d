// Stand-in for Unity's objects: game objects, components, behaviours and transforms, as the game
// uses them. Scenes, frames and messages are run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		/// <summary>Done at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (obj != null) Engine.destroys.Add(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? ((Component)target).gameObject;
			g.keep = true;
		}

		/// <summary>
		/// Returns only the name; Unity's Object.ToString adds the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }
		internal List<Component> components = new List<Component>();
		internal bool active = true, keep, inScene, destroyed;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.Created(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (!inScene) return;
			if (was && !activeInHierarchy) Engine.Disable(this);
			else if (!was && activeInHierarchy) Engine.Wake(this, true);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			if (inScene && activeInHierarchy && c is MonoBehaviour b) Engine.Wake(b);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (c is T t) return t;
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		/// <summary>Calls the method, public or not, on each behaviour of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		/// <summary>
		/// Matches whole names only; Unity also takes a path with "/" and walks the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.objects) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		/// <summary>
		/// A tag that matches nothing gives an empty array here; Unity throws when the tag is not
		/// defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		static int count;
		internal int id = ++count;
		internal bool destroyed;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

		/// <summary>
		/// Includes inactive children; Unity's overload without includeInactive skips components on
		/// inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> list = new List<T>(gameObject.GetComponents<T>());
			foreach (Transform child in transform.children) list.AddRange(child.GetComponentsInChildren<T>());
			return list.ToArray();
		}

		internal Component Copy()
		{
			Component c = (Component)MemberwiseClone();
			c.id = ++count;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { Engine.jobs.Add(new Engine.Job { owner = this, method = methodName, at = Time.time + time }); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Engine.Job job = new Engine.Job { owner = this, routine = routine };
			if (job.Step()) Engine.jobs.Add(job);
			return new Coroutine();
		}
	}

	public class Transform : Component
	{
		Transform mParent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			// The parent's scale is left out of the world position; Unity applies it.
			get { return mParent == null ? localPosition : mParent.position + mParent.rotation * localPosition; }
			set { localPosition = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * (value - mParent.position); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		internal Vector3 lossyScale { get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); } }

		/// <summary>Keeps the world position and rotation, as Unity does.</summary>
		public Transform parent
		{
			get { return mParent; }
			// Keeps world position and rotation but not scale; Unity keeps the world scale too by
			// changing localScale.
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParent(Transform value)
		{
			if (mParent != null) mParent.children.Remove(this);
			mParent = value;
			if (value != null) value.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A child by name, or by a path such as "car/Mesh1".</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum KeyCode { Escape }
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { English = 10, Japanese = 22 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
