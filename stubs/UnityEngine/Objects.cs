// Stand-in for the Unity engine: its objects, GameObject and components, without a scene or a
// frame loop. Whoever plays the engine calls SendMessage("Awake"), then SendMessage("Update").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        public string name;

        /// <summary>
        /// Immediate here: a component leaves its GameObject and its OnDestroy runs; a GameObject
        /// does so for each of its components.
        /// </summary>
        public static void Destroy(Object aObject) {
            GameObject tmpGameObject = aObject as GameObject;
            if (tmpGameObject != null) {
                foreach (Component tmpComponent in tmpGameObject.GetComponents<Component>()) {
                    Destroy(tmpComponent);
                }
            }
            else if (aObject is Component tmpComponent) {
                tmpComponent.gameObject.m_Components.Remove(tmpComponent);
                tmpComponent.Invoke("OnDestroy");
            }
        }

        // No scene is ever loaded here, so there is nothing to keep the object across.
        public static void DontDestroyOnLoad(Object aTarget) { }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> m_Components = new List<Component>();

        public GameObject(string aName) {
            name = aName;
            AddComponent<Transform>();
        }

        public bool activeSelf { get; private set; } = true;

        public Transform transform {
            get { return GetComponent<Transform>(); }
        }

        public void SetActive(bool aValue) {
            activeSelf = aValue;
        }

        /// <summary>
        /// As the engine's serializer does, each public field of a [Serializable] class type or of
        /// a List type still null gets a fresh instance. Awake is not called.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            T tmpComponent = new T();
            // A RectTransform takes the place of the plain Transform, as on a UI object.
            if (tmpComponent is Transform) m_Components.Remove(transform);
            tmpComponent.gameObject = this;
            foreach (FieldInfo tmpField in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                Type tmpType = tmpField.FieldType;
                bool tmpIsSerialized = tmpType.IsDefined(typeof(SerializableAttribute), false) && tmpType != typeof(string);
                bool tmpIsList = tmpType.IsGenericType && tmpType.GetGenericTypeDefinition() == typeof(List<>);
                if (tmpField.GetValue(tmpComponent) == null && (tmpIsSerialized || tmpIsList)) {
                    tmpField.SetValue(tmpComponent, Activator.CreateInstance(tmpType));
                }
            }
            m_Components.Add(tmpComponent);
            return tmpComponent;
        }

        public T GetComponent<T>() {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() {
            return m_Components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Calls the method of that name, public or not and with no arguments, on each component
        /// that has it.
        /// </summary>
        public void SendMessage(string aMethodName) {
            foreach (Component tmpComponent in m_Components.ToArray()) {
                tmpComponent.Invoke(aMethodName);
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>() {
            return gameObject.GetComponents<T>();
        }

        internal void Invoke(string aMethodName) {
            MethodInfo tmpMethod = GetType().GetMethod(aMethodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (tmpMethod != null) tmpMethod.Invoke(this, null);
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component {
        private readonly List<Transform> m_Children = new List<Transform>();
        private Transform m_Parent;

        public void SetParent(Transform aParent) {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = aParent;
            if (m_Parent != null) m_Parent.m_Children.Add(this);
        }

        public Transform GetChild(int aIndex) {
            return m_Children[aIndex];
        }
    }

    public class RectTransform : Transform {
        public Vector2 pivot { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get; set; }
    }
}
