// Stand-in for Unity's UnityEngine: objects, components and transforms, only as far as the game's scripts use them.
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
		internal bool destroyed;

		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj.destroyed;
		}

		/// <summary>
		/// Every instance field below Component, public or private, is copied, with references into
		/// the copied hierarchy redirected to their clones; Unity copies only serialized fields and
		/// sends Awake to the clones.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<object, object> clones = new Dictionary<object, object>();
			GameObject clone = Clone(original.transform, null, clones).gameObject;
			foreach (KeyValuePair<object, object> pair in clones) {
				for (Type type = pair.Key.GetType(); type != typeof(Component) && type != typeof(Transform) && type != typeof(GameObject); type = type.BaseType) {
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						field.SetValue(pair.Value, CloneValue(field.GetValue(pair.Key), clones));
					}
				}
			}
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		static Transform Clone(Transform original, Transform parent, Dictionary<object, object> clones)
		{
			GameObject clone = new GameObject(original.gameObject.name);
			clone.tag = original.gameObject.tag;
			clone.SetActive(original.gameObject.activeSelf);
			clone.transform.parent = parent;
			clone.transform.localPosition = original.localPosition;
			clone.transform.localScale = original.localScale;
			clone.transform.localEulerAngles = original.localEulerAngles;
			clones[original.gameObject] = clone;
			clones[original] = clone.transform;
			foreach (Component component in original.gameObject.components) {
				if (!(component is Transform)) {
					clones[component] = clone.AddComponent(component.GetType());
				}
			}
			foreach (Transform child in original) {
				Clone(child, clone.transform, clones);
			}
			return clone.transform;
		}

		static object CloneValue(object value, Dictionary<object, object> clones)
		{
			if (value is Material) {
				return new Material((Material)value);
			}
			Object[] array = value as Object[];
			if (array != null) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue(CloneValue(array[i], clones), i);
				}
				return copy;
			}
			object clone;
			return value != null && clones.TryGetValue(value, out clone) ? clone : value;
		}

		/// <summary>
		/// Destruction takes effect at once, whereas Unity delays it until after the current Update
		/// loop; a component destroyed on its own gets no OnDestroy here, unlike Unity.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) {
					Destroy(child.gameObject);
				}
				go.transform.parent = null;
				Engine.objects.Remove(go);
				go.destroyed = true;
				foreach (Component component in go.components) {
					Engine.Send(component, "OnDestroy");
					component.destroyed = true;
				}
			} else {
				Component component = (Component)obj;
				component.gameObject.components.Remove(component);
				component.destroyed = true;
			}
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		bool active = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only the flag changes; Unity also sends OnEnable or OnDisable to the behaviours.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Components on inactive children are included, whereas Unity's parameterless
		/// GetComponentsInChildren skips inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.GetComponentsInChildren<T>())).ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T GetComponentInParent<T>()
		{
			T component = GetComponent<T>();
			return component != null || transform.parent == null ? component : transform.parent.GetComponentInParent<T>();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public string tag
		{
			get { return gameObject.tag; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>();
		}

		public T GetComponentInParent<T>()
		{
			return gameObject.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(coroutine);
			Engine.Step(coroutine);
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			Engine.coroutines.RemoveAll(coroutine => coroutine.owner == this && coroutine.invoke == null);
		}

		public void Invoke(string methodName, float time)
		{
			StartCoroutine(Invoked(methodName, time)).invoke = methodName;
		}

		IEnumerator Invoked(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Engine.Send(this, methodName);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.coroutines.RemoveAll(coroutine => coroutine.owner == this && coroutine.invoke == methodName);
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;

		/// <summary>
		/// Only the world position is kept on reparenting; Unity keeps world rotation and scale as
		/// well.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
				position = world;
			}
		}

		public Transform root
		{
			get { return parent == null ? this : parent.root; }
		}

		public Vector3 lossyScale
		{
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}

		/// <summary>
		/// Parent rotation is ignored: the scaled local offset is added without turning it, unlike
		/// Unity.
		/// </summary>
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
			set {
				Vector3 scale = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
				Vector3 local = parent == null ? value : value - parent.position;
				localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
			}
		}

		public Vector3 eulerAngles
		{
			get { return localEulerAngles; }
			set { localEulerAngles = value; }
		}

		public Quaternion rotation
		{
			get { return new Quaternion { eulerAngles = localEulerAngles }; }
			set { localEulerAngles = value.eulerAngles; }
		}

		public Vector3 forward
		{
			get {
				float x = localEulerAngles.x * Mathf.PI / 180, y = localEulerAngles.y * Mathf.PI / 180;
				return new Vector3(Mathf.Sin(y) * Mathf.Cos(x), -Mathf.Sin(x), Mathf.Cos(y) * Mathf.Cos(x));
			}
		}

		public void Rotate(Vector3 eulers)
		{
			localEulerAngles += eulers;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			localEulerAngles = new Vector3(-Mathf.Asin(direction.y / direction.magnitude) * 180 / Mathf.PI, Mathf.Atan2(direction.x, direction.z) * 180 / Mathf.PI, 0);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}
}
