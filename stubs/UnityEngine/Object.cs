// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objname;

        public virtual string name { get { return objname; } set { objname = value; } }

        public static void Destroy(Object o) { Engine.Destroy(o); }

        public static void DontDestroyOnLoad(Object o)
        {
            var go = o as GameObject ?? (o as Component)?.gameObject;
            // A child object here carries its whole hierarchy along from its root, whereas Unity
            // only accepts root objects, or components on them, and warns for others.
            if (go != null) SceneData.Move(go.transform.root.gameObject, SceneData.Persistent);
        }

        /// <summary>The first live component of type T on an active object of the loaded scenes.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in SceneData.AllRoots())
            {
                var found = go.GetComponentInChildren<T>(false);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Every live T of the loaded scenes and of those kept across loads.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var list = new List<T>();
            foreach (var go in SceneData.AllRoots()) list.AddRange(go.GetComponentsInChildren<T>(includeInactive));
            return list.ToArray();
        }

        /// <summary>A copy of the object with its children and components; references inside the copied tree point into the copy.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            var outer = SceneData.Building;
            SceneData.Building = parent != null ? parent.root.gameObject.owner : SceneData.Active;
            GameObject copy;
            try
            {
                copy = Clone(original, parent, map);
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            finally { SceneData.Building = outer; }
            if (outer == null && copy.activeInHierarchy) Engine.WakeAll(new[] { copy });
            return copy;
        }

        private static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, whereas Unity's Instantiate appends "(Clone)" to
            // the name of the copied top object.
            var copy = new GameObject(original.name);
            if (parent != null) copy.transform.SetParent(parent);
            copy.SetActive(original.activeSelf);
            copy.layer = original.layer;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components)
                if (!(c is Transform)) map[c] = copy.AddComponent(c.GetType());
            foreach (var child in original.transform.children.ToArray()) Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Copies every instance field, private and non-serialized ones too, where Unity copies
            // only serialized fields. The walk stops at MonoBehaviour, so a disabled script's copy
            // starts enabled, unlike in Unity.
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) v = mapped;
                    else if (v is System.Collections.IList list && f.FieldType.IsGenericType)
                    {
                        var copy = (System.Collections.IList)Activator.CreateInstance(f.FieldType);
                        foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var em) ? em : e);
                        v = copy;
                    }
                    f.SetValue(to, v);
                }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool anull = a is null || a.destroyed, bnull = b is null || b.destroyed;
            if (anull || bnull) return anull && bnull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Returns only the name, whereas Unity's ToString adds the type in parentheses after it.
        /// </summary>
        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData owner;
        private bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            var t = new Transform();
            t.go = this;
            components.Add(t);
            owner = SceneData.Building ?? SceneData.Active;
            owner?.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public int layer { get; set; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (var go in Walk(includeInactive))
            {
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var go in Walk(includeInactive))
                foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        /// <summary>This object and its children, depth first in child order.</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (destroyed || (!includeInactive && !activeInHierarchy)) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var go in child.gameObject.Walk(includeInactive)) yield return go;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, before);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        private bool isenabled = true;

        public bool enabled
        {
            get { return isenabled; }
            set
            {
                if (isenabled == value) return;
                isenabled = value;
                Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return isenabled && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onenabled, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { routine?.Finish(); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// worldPositionStays is ignored and the local position, rotation and scale are kept.
        /// Unity's default of true keeps the world pose instead, and so does its parent setter,
        /// which here also keeps local values.
        /// </summary>
        public void SetParent(Transform newparent, bool worldPositionStays = false)
        {
            if (parentTransform == newparent) return;
            bool before = go.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else go.owner?.roots.Remove(go);
            parentTransform = newparent;
            // Unparenting adds the object to the active scene's roots, whereas Unity leaves it in
            // the scene it already belonged to.
            if (newparent != null) newparent.children.Add(this);
            else { go.owner = SceneData.Active; go.owner?.roots.Add(go); }
            Engine.ActiveChanged(go, before);
        }

        /// <summary>A child by name, or by a path of names joined with '/'.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 position
        {
            // Parent positions are simply added, ignoring the parent's rotation and scale, which
            // Unity applies.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            // Euler angles are added here where Unity multiplies quaternions, so the result
            // matches Unity only when no ancestor is rotated.
            get { return parentTransform == null ? localRotation : Quaternion.Euler(parentTransform.eulerAngles + localRotation.eulerAngles); }
            set { localRotation = parentTransform == null ? value : Quaternion.Euler(value.eulerAngles - parentTransform.eulerAngles); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        /// <summary>Turns the object so that its forward axis points at the position (nothing is drawn here).</summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            // worldUp is ignored and the roll is always zero, whereas Unity's LookAt uses worldUp
            // to set the turn about the forward axis.
            var d = worldPosition - position;
            float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
            float pitch = -Mathf.Atan2(d.y, (float)Math.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
            rotation = Quaternion.Euler(pitch, yaw, 0f);
        }
    }
}
