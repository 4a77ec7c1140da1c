// A stand-in for Unity's engine, written from what this project calls: the frame loop that a Unity player runs.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> pending = new List<Object>();
		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		// One frame of 0.02 s: a fixed step with physics, then Update, OnAnimatorMove, LateUpdate and the frame's destructions
		public static void Frame()
		{
			// Each frame runs exactly one fixed step, skipped only when the time scale is zero or
			// below; Unity runs as many fixed steps, none included, as the elapsed time calls for.
			if (Time.timeScale > 0)
			{
				Time.inFixedStep = true;
				SendAll("FixedUpdate", false);
				Physics.Step();
				Time.inFixedStep = false;
			}
			SendAll("Update", false);
			SendAll("OnAnimatorMove", true);
			SendAll("LateUpdate", false);
			while (pending.Count > 0)
			{
				Object o = pending[0];
				pending.RemoveAt(0);
				if (o is GameObject) DestroyNow((GameObject)o);
				else DestroyNow((Component)o);
			}
			Input.NextFrame();
		}

		// Destroys every object, without messages, and resets time, input and screen
		public static void Clear()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component component in go.components) component.destroyed = true;
			}
			objects.Clear();
			pending.Clear();
			Physics.Reset();
			Time.timeScale = 1;
			Input.Reset();
			Screen.Reset();
		}

		static List<MonoBehaviour> Behaviours(bool withAnimator)
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy || (withAnimator && go.GetComponent<Animator>() == null)) continue;
				foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
				{
					if (behaviour.enabled && behaviour.awoken) found.Add(behaviour);
				}
			}
			return found;
		}

		static bool IsLive(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		static void SendAll(string message, bool withAnimator)
		{
			// Start once, before the first update of an enabled behaviour
			foreach (MonoBehaviour behaviour in Behaviours(false))
			{
				if (behaviour.started || !IsLive(behaviour)) continue;
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in Behaviours(withAnimator))
			{
				if (IsLive(behaviour)) Send(behaviour, message);
			}
		}

		internal static void Wake(MonoBehaviour behaviour)
		{
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Send(behaviour, "Awake");
			}
			if (behaviour.enabled && !behaviour.destroyed) Send(behaviour, "OnEnable");
		}

		// An object became active or inactive in the hierarchy
		internal static void Activate(GameObject go, bool active)
		{
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
			{
				if (active) Wake(behaviour);
				else if (behaviour.awoken && behaviour.enabled) Send(behaviour, "OnDisable");
			}
			for (int i = 0; i < go.transform.childCount; i++)
			{
				GameObject child = go.transform.GetChild(i).gameObject;
				if (child.activeSelf) Activate(child, active);
			}
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			for (int i = go.transform.childCount - 1; i >= 0; i--)
			{
				DestroyNow(go.transform.GetChild(i).gameObject);
			}
			foreach (Component component in go.components.ToArray())
			{
				DestroyNow(component);
			}
			go.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			objects.Remove(go);
		}

		static void DestroyNow(Component component)
		{
			if (component.destroyed) return;
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && behaviour.awoken)
			{
				if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) Send(behaviour, "OnDisable");
				Send(behaviour, "OnDestroy");
			}
			component.destroyed = true;
			if (!(component is Transform)) component.gameObject.components.Remove(component);
		}

		// Messages are found by name, private or not, walking base classes
		internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			Type type = behaviour.GetType();
			string key = type.FullName + "." + message;
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == message && m.GetParameters().Length == args.Length) method = m;
					}
				}
				messages[key] = method;
			}
			if (method == null) return;
			// An exception thrown in a message is rethrown and ends the frame there; Unity logs it
			// and goes on with the other behaviours and messages.
			try
			{
				method.Invoke(behaviour, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
