// Stand-in for the Unity engine: objects, components and behaviours.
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
        /// Any non-null reference counts as true, even after Destroy, unlike Unity, where a
        /// destroyed object also tests false.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;

        // Clones a prefab into the scene. As in Unity, public fields are copied, and a field that
        // points into the original points into the clone.
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be cloned here, whereas Unity also clones a component together
            // with its object.
            GameObject source = original as GameObject;
            GameObject clone = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer };
            foreach (Component c in source.components.Skip(1))
                clone.Add((Component)Activator.CreateInstance(c.GetType()));
            for (int i = 0; i < source.components.Count; i++)
            {
                foreach (FieldInfo field in source.components[i].GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(source.components[i]);
                    if (value is Component c && c.gameObject == source)
                        value = clone.components[source.components.IndexOf(c)];
                    else if (value == source)
                        value = clone;
                    else if (value is ICollection && !(value is Array))
                        value = Activator.CreateInstance(value.GetType(), value);
                    field.SetValue(clone.components[i], value);
                }
            }
            return clone as T;
        }

        // An asset such as a mesh has nothing in the scene to remove.
        public static void Destroy(Object obj, float t = 0)
        {
            // A component passed here stays on its object, unlike Unity, which removes it.
            if (obj is GameObject o) Host.doomed.TryAdd(o, Time.time + t);
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Host.objects.SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public int layer;
        public string tag = "Untagged";

        // A new object joins the scene; the host takes a prefab out of it again.
        public GameObject(string name)
        {
            this.name = name;
            Add(new Transform());
            Host.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;
        internal readonly List<(IEnumerator routine, float at, string name)> routines = new List<(IEnumerator, float, string)>();

        // Runs the named IEnumerator method up to its first yield.
        public void StartCoroutine(string methodName, object value) => Resume((IEnumerator)Host.Send(this, methodName, value), methodName);

        // Stops every coroutine started under that name.
        public void StopCoroutine(string methodName) => routines.RemoveAll(r => r.name == methodName);

        internal void Resume(IEnumerator routine, string name)
        {
            if (routine.MoveNext())
                routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), name));
        }

        public static void print(object message) => Host.log(message?.ToString());
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HideInInspector : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored, so AddComponent does not add it as Unity does.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}
