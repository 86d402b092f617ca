// Stand-in for the Unity engine's object model (UnityEngine): objects, components, the hierarchy and
// what the game's scripts call of them. A plain replacement that lets the scripts run outside Unity; the
// host (example/) builds the objects, sends the messages (Awake, Start, Update) and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>A clone of the object and its children; references inside the cloned hierarchy point at the clones.</summary>
		public static T Instantiate<T>(T original) where T : Object {
			// Only a GameObject can be cloned here: for a component original the cast gives null
			// and Clone throws, whereas Unity clones that component's whole object and returns the
			// copied component.
			var map = new Dictionary<Object, Object>();
			GameObject clone = (original as GameObject).Clone(map);
			foreach (Component component in map.Values.OfType<Component>()) {
				for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType) {
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (field.GetValue(component) is Object value && map.TryGetValue(value, out Object copy)) {
							field.SetValue(component, copy);
						}
					}
				}
			}
			return clone as T;
		}

		internal static Component Copy(Component component) {
			return (Component)component.MemberwiseClone();
		}

		/// <summary>
		/// The object is removed at once and its reference stays non-null; Unity destroys at the
		/// end of the current frame and makes a destroyed object compare equal to null.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj is GameObject gameObject) {
				gameObject.transform.SetParent(null);
				GameObject.s_roots.Remove(gameObject);
			}
			else if (obj is Component component) {
				component.gameObject.m_components.Remove(component);
			}
		}

		public static void DontDestroyOnLoad(Object target) {
			(target as GameObject).m_scene = -1;
		}

		/// <summary>The components of type T on every active object.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object {
			return GameObject.s_roots.ToArray().SelectMany(root => root.GetComponentsInChildren<T>(false)).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
	}

	public class MonoBehaviour : Component {
		public static void print(object message) => Debug.Log(message);
	}

	public sealed class GameObject : Object {
		internal static List<GameObject> s_roots = new List<GameObject>();
		internal List<Component> m_components = new List<Component>();
		internal int m_scene;

		/// <summary>A new object is a root of the active scene; every object has a RectTransform.</summary>
		public GameObject(string name) {
			this.name = name;
			transform = new RectTransform { gameObject = this };
			m_components.Add(transform);
			m_scene = SceneManager.GetActiveScene().buildIndex;
			s_roots.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (null == transform.parent || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only the flag is set here: Unity would also send OnEnable or OnDisable, which this stub
		/// never sends.
		/// </summary>
		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			m_components.Add(component);
			return component;
		}

		public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => m_components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		/// <summary>Depth first, in hierarchy order, this object's own components first.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found, bool includeInactive) {
			if (includeInactive || activeSelf) {
				found.AddRange(m_components.OfType<T>());
				foreach (Transform child in transform.m_children) {
					child.gameObject.Collect(found, includeInactive);
				}
			}
		}

		internal GameObject Clone(Dictionary<Object, Object> map) {
			var clone = new GameObject(name) { activeSelf = activeSelf };
			map[this] = clone;
			map[transform] = clone.transform;
			var rect = (RectTransform)clone.transform;
			rect.anchoredPosition = ((RectTransform)transform).anchoredPosition;
			rect.sizeDelta = ((RectTransform)transform).sizeDelta;
			rect.localScale = transform.localScale;
			foreach (Component component in m_components.Skip(1)) {
				Component copy = Copy(component);
				copy.gameObject = clone;
				clone.m_components.Add(copy);
				map[component] = copy;
			}
			foreach (Transform child in transform.m_children) {
				child.gameObject.Clone(map).transform.SetParent(clone.transform, false);
			}
			return clone;
		}
	}

	public class Transform : Component {
		internal List<Transform> m_children = new List<Transform>();

		public Transform parent { get; private set; }
		public Vector3 localScale = Vector3.one;
		public int childCount => m_children.Count;
		public Transform GetChild(int index) => m_children[index];

		/// <summary>The stand-in lays nothing out, so worldPositionStays changes nothing.</summary>
		public void SetParent(Transform newParent, bool worldPositionStays = true) {
			if (null != parent) {
				parent.m_children.Remove(this);
			}
			else {
				GameObject.s_roots.Remove(gameObject);
			}
			parent = newParent;
			if (null != parent) {
				parent.m_children.Add(this);
			}
			else {
				GameObject.s_roots.Add(gameObject);
			}
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}
}
