// Stand-in for the engine's object model (Object, GameObject, components, Transform): not the engine,
// only what the mod calls and the host example needs. Objects live in one world; prefabs stay outside it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal static readonly List<GameObject> s_world = new List<GameObject>();
		internal bool m_destroyed;
		public virtual string name { get; set; }

		// A destroyed object compares equal to null and is false, as in the engine.
		public static bool operator ==(Object a, Object b) {
			return IsDead(a) ? IsDead(b) : !IsDead(b) && ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}
		public static implicit operator bool(Object o) {
			return !IsDead(o);
		}
		private static bool IsDead(Object o) {
			return ReferenceEquals(o, null) || o.m_destroyed;
		}
		public override bool Equals(object o) {
			return o is Object other && this == other;
		}
		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static T Instantiate<T>(T original) where T : Object {
			return Instantiate(original, (Transform)null);
		}
		/// <summary>
		/// The copy keeps the original's local pose under the new parent.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			GameObject copy = Copy((GameObject)(Object)original, parent);
			copy.name = original.name + "(Clone)";
			return (T)(Object)copy;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			GameObject gameObject = (GameObject)(Object)copy;
			gameObject.transform.position = position;
			gameObject.transform.rotation = rotation;
			return copy;
		}
		private static GameObject Copy(GameObject original, Transform parent) {
			GameObject copy = new GameObject(original.name);
			copy.transform.m_localPosition = original.transform.m_localPosition;
			copy.transform.m_localRotation = original.transform.m_localRotation;
			copy.transform.Attach(parent);
			foreach (Component component in original.m_components) {
				if (!(component is Transform)) {
					Component clone = component.Copy();
					clone.gameObject = copy;
					copy.m_components.Add(clone);
				}
			}
			foreach (Transform child in original.transform.m_children.ToList()) {
				Copy(child.gameObject, copy.transform);
			}
			return copy;
		}

		/// <summary>
		/// Destroys at once: a GameObject leaves the world with its children; a component leaves its GameObject.
		/// </summary>
		public static void Destroy(Object obj) {
			if (!obj) {
				return;
			}
			obj.m_destroyed = true;
			if (obj is Component component) {
				component.gameObject.m_components.Remove(component);
			} else if (obj is GameObject gameObject) {
				foreach (Transform child in gameObject.transform.m_children.ToList()) {
					Destroy(child.gameObject);
				}
				gameObject.transform.Attach(null);
				foreach (Component part in gameObject.m_components) {
					part.m_destroyed = true;
				}
				s_world.Remove(gameObject);
			}
		}
		public static void DontDestroyOnLoad(Object target) {
			// There is one scene and it is never unloaded.
		}
		public static T FindObjectOfType<T>() where T : Object {
			return FindObjectsOfType<T>().FirstOrDefault();
		}
		public static T[] FindObjectsOfType<T>() where T : Object {
			return s_world.ToList().SelectMany(o => o.m_components.Cast<Object>().Prepend(o)).OfType<T>().ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> m_components = new List<Component>();
		public Transform transform { get; }

		public GameObject() : this("New Game Object") {
		}
		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			m_components.Add(transform);
			s_world.Add(this);
		}
		/// <summary>
		/// Stand-in only: the host's way to load a prefab asset, which is not in the world.
		/// </summary>
		public static GameObject CreatePrefab(string name) {
			GameObject prefab = new GameObject(name);
			s_world.Remove(prefab);
			return prefab;
		}
		public T AddComponent<T>() where T : Component {
			T component = Activator.CreateInstance<T>();
			component.gameObject = this;
			m_components.Add(component);
			return component;
		}
		public T GetComponent<T>() {
			return m_components.OfType<T>().FirstOrDefault();
		}
		public T GetComponentInChildren<T>() {
			return GetComponentsInChildren<T>().FirstOrDefault();
		}
		public T[] GetComponentsInChildren<T>() {
			return m_components.OfType<T>().Concat(transform.m_children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name {
			get => gameObject.name;
			set => gameObject.name = value;
		}
		public T[] GetComponentsInChildren<T>() {
			return gameObject.GetComponentsInChildren<T>();
		}
		/// <summary>
		/// Instantiate copies each component with its fields.
		/// </summary>
		internal virtual Component Copy() {
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
	}

	/// <summary>
	/// World position and rotation over a parent chain; scale is not stood in.
	/// </summary>
	public class Transform : Component {
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal readonly List<Transform> m_children = new List<Transform>();
		public Transform parent { get; private set; }

		public Vector3 position {
			get => parent == null ? m_localPosition : parent.position + parent.rotation * m_localPosition;
			set => m_localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}
		public Quaternion rotation {
			get => parent == null ? m_localRotation : parent.rotation * m_localRotation;
			set => m_localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}
		public Vector3 eulerAngles {
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value);
		}
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;

		/// <summary>
		/// Keeps the world position and rotation.
		/// </summary>
		public void SetParent(Transform newParent) {
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Attach(newParent);
			position = worldPosition;
			rotation = worldRotation;
		}
		internal void Attach(Transform newParent) {
			parent?.m_children.Remove(this);
			parent = newParent;
			newParent?.m_children.Add(this);
		}
	}
}
