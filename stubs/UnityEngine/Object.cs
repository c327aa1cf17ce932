// Stand-in for the engine's scene objects (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform): plain objects run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Destroyed makes == and the bool conversion treat a live reference as null, while Equals
        /// below compares references only; Unity's Equals also counts a destroyed object as null.
        /// </summary>
        internal bool Destroyed;
        private string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !(o == null);
        }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = ReferenceEquals(a, null) || a.Destroyed;
            var bNull = ReferenceEquals(b, null) || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            Engine.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        /// <summary>
        /// Empty in this stub, so nothing is marked; Unity keeps the target alive through a scene
        /// load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Engine.Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // The copy is always made active here; in Unity a clone keeps the original's active
            // state, so an inactive original gives an inactive clone.
            copy.SetActive(true);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.ActiveComponents().OfType<T>().Where(c => c).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        public int layer;
        private bool _activeSelf = true;

        /// <summary>
        /// Unity names a GameObject made without a name "New Game Object"; this stub uses
        /// "GameObject".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Components.Add(transform);
            Engine.Objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && !Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            var wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                Engine.ActivationChanged(this, !wasActive);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!Components.Any(c => require.Type.IsInstanceOfType(c)))
                {
                    AddComponent(require.Type);
                }
            }

            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            foreach (var field in Engine.SerializedFields(type).Where(f => f.GetValue(component) == null))
            {
                if (field.FieldType == typeof(string))
                {
                    field.SetValue(component, string.Empty);
                }
                else if (field.FieldType.IsClass && field.FieldType.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(field.FieldType)
                         && field.FieldType.GetConstructor(Type.EmptyTypes) != null)
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }

            Components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour)
            {
                Engine.Wake((MonoBehaviour)component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return Components.Where(c => !c.Destroyed).OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject gameObject, List<T> found)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            found.AddRange(gameObject.Components.Where(c => !c.Destroyed).OfType<T>());
            foreach (var child in gameObject.transform.Children.ToArray())
            {
                Collect(child.gameObject, found);
            }
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in Components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Send(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }

                _enabled = value;
                var behaviour = this as MonoBehaviour;
                if (behaviour != null && behaviour.Awoken && gameObject.activeInHierarchy)
                {
                    Engine.Send(behaviour, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Started;
        internal readonly List<IEnumerator> Coroutines = new List<IEnumerator>();

        /// <summary>
        /// Unity refuses to start a coroutine on an inactive GameObject and returns a Coroutine
        /// handle; this stub starts it anyway and returns nothing.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Coroutines.Add(routine);
            }
        }

        public void StopAllCoroutines()
        {
            Coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invokes.Add(new Engine.Invocation { Target = this, Method = methodName, Time = Time.time + time });
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            // Parent rotation is ignored here: world position is the parent's position plus the
            // local offset scaled by lossyScale, while Unity also rotates that offset, and
            // rotation is a plain field not combined with the parent's.
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }

                var scale = _parent.lossyScale;
                var offset = value - _parent.position;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public void SetParent(Transform newParent)
        {
            var wasActive = gameObject.activeInHierarchy;
            var worldPosition = position;
            if (_parent != null)
            {
                _parent.Children.Remove(this);
            }

            _parent = newParent;
            if (_parent != null)
            {
                _parent.Children.Add(this);
            }

            position = worldPosition;
            if (wasActive != gameObject.activeInHierarchy)
            {
                Engine.ActivationChanged(gameObject, !wasActive);
            }
        }
    }
}
