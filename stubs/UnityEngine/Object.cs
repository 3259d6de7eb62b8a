// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform). Plain: objects live in memory, draw
// nothing, and get their Unity messages from PlayerLoop (PlayerLoop.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public partial class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        internal bool Destroyed;

        public string name { get; set; }

        public override string ToString() => name + " (" + GetType().Name + ")";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => _id;

        /// <summary>
        /// A destroyed component is taken off its GameObject but not marked destroyed, so it still
        /// compares unequal to null; in Unity it compares equal to null.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj))
                return;
            // With no delay the object goes at once here, while Unity waits until the end of the
            // current frame.
            if (t > 0f)
                PlayerLoop.After(t, () => Destroy(obj));
            else if (obj is GameObject go)
                go.DestroyTree();
            else if (obj is Component c)
                c.gameObject?.RemoveComponent(c);
            else
                obj.Destroyed = true;
        }

        /// <summary>
        /// For a child, its whole root hierarchy is moved, whereas Unity only accepts root objects
        /// and warns for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.MoveToScene(SceneManager.DontDestroyOnLoadScene);
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = Instantiate(original, parent, false);
            var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
                return (T)(Object)go.Clone(parent);
            if (original is Component c)
            {
                var clone = c.gameObject.Clone(parent);
                return (T)(Object)clone.Components[c.gameObject.Components.IndexOf(c)];
            }
            // Other objects get a shallow copy that shares reference fields with the original,
            // while Unity copies their serialized data.
            var copy = (T)original.MemberwiseClone();
            copy.Destroyed = false;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// For T = GameObject only scene roots come back, active or not, while Unity returns every
        /// active GameObject.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            SceneManager.AllRoots().SelectMany(r => r.GetComponentsInChildren<Component>(true)).Where(c => c.gameObject.activeInHierarchy)
                .Cast<Object>().Concat(SceneManager.AllRoots()).OfType<T>().Distinct().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal SceneData Scene;
        private bool _activeSelf = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            MoveToScene(SceneManager.SceneForNewObjects);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
        }

        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !Destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(transform.root.gameObject.Scene);

        public bool CompareTag(string t) => tag == t;

        /// <summary>
        /// The name is matched whole; Unity reads a name containing '/' as a path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            SceneManager.AllRoots().SelectMany(r => r.transform.Descendants()).Select(t => t.gameObject)
                .FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type) && Components.Count > 0)
                return type.IsInstanceOfType(Components[0]) ? Components[0] : ReplaceTransform((Transform)Activator.CreateInstance(type, true));
            // The components a type requires are added with it, as the engine does.
            foreach (var required in type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>().SelectMany(r => r.Types))
                if (GetComponent(required) == null)
                    AddComponent(required);
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            component.name = name;
            Components.Add(component);
            PlayerLoop.Register(component);
            return component;
        }

        private Transform ReplaceTransform(Transform replacement)
        {
            var old = transform;
            replacement.gameObject = this;
            replacement.name = name;
            replacement.CopyFrom(old);
            Components[0] = replacement;
            var parent = old.parent;
            old.parent?.Children.Remove(old);
            if (parent != null)
                parent.Children.Add(replacement);
            replacement.SetParentRaw(parent);
            foreach (var child in old.Children.ToList())
                child.SetParentRaw(replacement);
            replacement.Children.AddRange(old.Children);
            return replacement;
        }

        internal void RemoveComponent(Component c)
        {
            PlayerLoop.Deactivate(c);
            PlayerLoop.Destroyed(c);
            Components.Remove(c);
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => Components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.Descendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.Components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        /// <summary>
        /// includeInactive is ignored, so inactive objects on the way up are searched too; Unity
        /// skips them unless it is true.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                list.AddRange(t.gameObject.Components.OfType<T>());
            return list.ToArray();
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
                return;
            var before = transform.Descendants().Where(t => t.gameObject.activeInHierarchy).ToList();
            _activeSelf = value;
            if (value)
                PlayerLoop.Activate(transform);
            else
                foreach (var t in before)
                    foreach (var c in t.gameObject.Components.ToList())
                        PlayerLoop.Deactivate(c);
        }

        internal void MoveToScene(SceneData scene)
        {
            Scene?.Roots.Remove(this);
            Scene = scene;
            if (scene != null && transform.parent == null)
                scene.Roots.Add(this);
        }

        internal void DestroyTree()
        {
            foreach (var t in transform.Children.ToList())
                t.gameObject.DestroyTree();
            foreach (var c in Components.ToList())
                PlayerLoop.Deactivate(c);
            foreach (var c in Components.ToList())
            {
                PlayerLoop.Destroyed(c);
                c.Destroyed = true;
            }
            transform.SetParent(null);
            Scene?.Roots.Remove(this);
            Destroyed = true;
        }

        internal GameObject Clone(Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(map, parent);
            foreach (var c in map.Values.OfType<Component>())
                foreach (var field in PlayerLoop.Fields(c.GetType()))
                    field.SetValue(c, Remap(field.GetValue(c), map));
            if (clone.activeInHierarchy)
                PlayerLoop.Activate(clone.transform);
            return clone;
        }

        /// <summary>
        /// A reference into the copied tree points at the copy; arrays and lists of objects are
        /// copied, their references mapped the same way.
        /// </summary>
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (var i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        private GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            // The top copy gets "(Clone)" unless its name already ends with it, so cloning
            // "Enemy(Clone)" gives "Enemy(Clone)" here but "Enemy(Clone)(Clone)" in Unity.
            var clone = new GameObject(name.EndsWith("(Clone)") || parent != null && map.Count > 0 ? name : name + "(Clone)", transform.GetType()) { tag = tag, layer = layer };
            clone._activeSelf = false;
            clone.transform.SetParent(parent, false);
            map[this] = clone;
            clone.transform.CopyFrom(transform);
            map[transform] = clone.transform;
            foreach (var c in Components.Skip(1))
            {
                var copy = c.CloneInto(clone);
                map[c] = copy;
            }
            foreach (var child in transform.Children)
                child.gameObject.CloneTree(map, clone.transform);
            clone._activeSelf = _activeSelf;
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;

        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject != null ? gameObject.GetComponent<T>() : default;
        public Component GetComponent(Type type) => gameObject?.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal virtual Component CloneInto(GameObject target)
        {
            var copy = (Component)MemberwiseClone();
            // Runtime state the engine does not serialize (collections, event handlers, other
            // objects a field made) starts afresh, as in a newly made component.
            var fresh = Activator.CreateInstance(GetType(), true);
            foreach (var field in PlayerLoop.Fields(GetType()).Where(f => !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)
                && !f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType)))
                field.SetValue(copy, field.GetValue(fresh));
            copy.gameObject = target;
            copy.Destroyed = false;
            copy.ResetLife();
            target.Components.Add(copy);
            PlayerLoop.Register(copy);
            return copy;
        }

        internal virtual void ResetLife() { }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (value)
                    PlayerLoop.Activate(this);
                else
                    PlayerLoop.Deactivate(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && (gameObject == null || gameObject.activeInHierarchy);
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started, OnEnableCalled;

        internal override void ResetLife()
        {
            Awoken = Started = OnEnableCalled = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        /// <summary>
        /// The world and local position, rotation and Euler angle fields are independent here:
        /// setting one changes neither the others nor the children, whereas Unity derives them from
        /// one another and moves children with their parent.
        /// </summary>
        public Vector3 position;
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        internal void SetParentRaw(Transform p) => _parent = p;

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => Children.Count;

        public Transform GetChild(int index) => Children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>
        /// worldPositionStays changes nothing here because no position is recomputed; Unity adjusts
        /// the local values to keep the world pose.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (_parent == newParent)
                return;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?.Children.Remove(this);
            _parent = newParent;
            if (newParent != null)
            {
                newParent.Children.Add(this);
                gameObject.Scene?.Roots.Remove(gameObject);
                gameObject.Scene = null;
            }
            else
                gameObject.MoveToScene(SceneManager.SceneForNewObjects);
            if (!wasActive && gameObject.activeInHierarchy)
                PlayerLoop.Activate(this);
            else if (wasActive && !gameObject.activeInHierarchy)
                foreach (var c in Descendants().SelectMany(t => t.gameObject.Components).ToList())
                    PlayerLoop.Deactivate(c);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.Children.FirstOrDefault(c => c.name == part || c.gameObject.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public void SetSiblingIndex(int index)
        {
            // On a root this does nothing, while Unity reorders the scene's root objects.
            if (_parent == null)
                return;
            _parent.Children.Remove(this);
            _parent.Children.Insert(Mathf.Clamp(index, 0, _parent.Children.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void Rotate(Vector3 axis, float angle) => rotation *= Quaternion.AngleAxis(angle, axis);
        /// <summary>
        /// Only the position is subtracted; Unity also undoes rotation and scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 p) => p - position;
        /// <summary>
        /// Returned unchanged, while Unity applies the inverse rotation and scale.
        /// </summary>
        public Vector3 InverseTransformVector(Vector3 v) => v;

        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();

        internal IEnumerable<Transform> Descendants()
        {
            yield return this;
            foreach (var child in Children.ToList())
                foreach (var t in child.Descendants())
                    yield return t;
        }

        internal virtual void CopyFrom(Transform other)
        {
            position = other.position;
            localPosition = other.localPosition;
            rotation = other.rotation;
            localRotation = other.localRotation;
            localScale = other.localScale;
            eulerAngles = other.eulerAngles;
            localEulerAngles = other.localEulerAngles;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        /// <summary>
        /// Only sizeDelta gives the size; Unity also adds the parent's size times the anchor span,
        /// so stretched elements differ.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);

        /// <summary>
        /// Corners are offset from position alone, without the rotation and scale Unity applies.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = position + new Vector3(r.xMin, r.yMin, 0);
            corners[1] = position + new Vector3(r.xMin, r.yMax, 0);
            corners[2] = position + new Vector3(r.xMax, r.yMax, 0);
            corners[3] = position + new Vector3(r.xMax, r.yMin, 0);
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
                anchoredPosition = r.anchoredPosition;
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
                offsetMin = r.offsetMin;
                offsetMax = r.offsetMax;
            }
        }
    }
}
