// A stand-in for Unity's engine, written from what this project calls: objects, components and their messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed = false;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object counts as null, as in Unity
		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			return this == (other as Object);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		// Goes at the end of the frame
		public static void Destroy(Object o)
		{
			if (IsNull(o) || Engine.pending.Contains(o)) return;
			Engine.pending.Add(o);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy) continue;
				T found = go.GetComponent<T>();
				if (found != null) return found;
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		Transform ownTransform;
		bool active = true;

		/// <summary>
		/// Any string is taken as a tag here, and CompareTag just compares strings; Unity throws
		/// when a tag that is not defined in its tag manager is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer = 0;

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.gameObject = this;
			components.Add(ownTransform);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.Activate(this, value);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!require.requiredType.IsAbstract && GetComponent(require.requiredType) == null) AddComponent(require.requiredType);
			}

			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			if (component is RectTransform)
			{
				ReplaceTransform((RectTransform)component);
			}
			else
			{
				components.Add(component);
			}

			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && activeInHierarchy) Engine.Wake(behaviour);
			return component;
		}

		// A RectTransform takes the place of the Transform, as in Unity
		void ReplaceTransform(RectTransform rect)
		{
			Transform old = ownTransform;
			rect.localPosition = old.localPosition;
			rect.localRotation = old.localRotation;
			rect.localScale = old.localScale;
			rect.parentTransform = old.parentTransform;
			if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rect;
			rect.children = old.children;
			foreach (Transform child in rect.children) child.parentTransform = rect;
			components[components.IndexOf(old)] = rect;
			ownTransform = rect;
		}

		Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (!component.destroyed && type.IsInstanceOfType(component)) return component;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		internal T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component component in components.ToArray())
			{
				if (!component.destroyed && component is T) found.Add((T)(object)component);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		// Itself first, then children depth first, active objects only
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found)
		{
			if (!go.activeInHierarchy) return;
			found.AddRange(go.GetComponents<T>());
			for (int i = 0; i < go.transform.childCount; i++)
			{
				Collect(go.transform.GetChild(i).gameObject, found);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public bool CompareTag(string tag)
		{
			return owner.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour != null && behaviour.awoken && gameObject.activeInHierarchy) Engine.Send(behaviour, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken = false;
		internal bool started = false;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		public Type requiredType;

		public RequireComponent(Type requiredType)
		{
			this.requiredType = requiredType;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public float min;
		public float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TextAreaAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}
}
