// Stand-in for the engine's GameObject, Component and Behaviour; not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true;
        internal bool isAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool withTransform)
        {
            _name = name;
            Engine.Objects.Add(this);
            if (withTransform)
            {
                tr = new Transform { go = this };
                components.Add(tr);
            }
        }

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tr.p is null || tr.p.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(GetComponents<T>());
                foreach (var child in tr.children)
                {
                    found.AddRange(child.go.GetComponentsInChildren<T>(includeInactive));
                }
            }
            return found.ToArray();
        }

        // Depth first over this object and its children; the object itself is always searched, as
        // the engine does, and inactive children only when asked.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (var child in tr.children)
            {
                if (!includeInactive && !child.go.activeInHierarchy)
                {
                    continue;
                }
                var found = child.go.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // Only the first type named by each RequireComponent attribute is added here. Unity
            // adds every type the attribute names, up to three.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type == typeof(RectTransform) && !(tr is RectTransform) ? ReplaceTransform() : null;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            c.Attached();
            if (Engine.Started && !isAsset && activeInHierarchy)
            {
                Engine.Wake(c);
            }
            return c;
        }

        // Adding a RectTransform replaces the plain Transform, keeping its place in the hierarchy.
        RectTransform ReplaceTransform()
        {
            var rt = new RectTransform { go = this, lp = tr.lp, lr = tr.lr, ls = tr.ls, p = tr.p };
            rt.children.AddRange(tr.children);
            foreach (var child in rt.children)
            {
                child.p = rt;
            }
            if (!(tr.p is null))
            {
                tr.p.children[tr.p.children.IndexOf(tr)] = rt;
            }
            components[components.IndexOf(tr)] = rt;
            tr.destroyed = true;
            tr = rt;
            return rt;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, on, pendingStart;

        public GameObject gameObject => go;
        public Transform transform => go.tr;

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        // Called when the component joins an object (AddComponent or a copy by Instantiate).
        internal virtual void Attached()
        {
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        // Toggling runs OnEnable/OnDisable while the object is active.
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
                if (!Engine.Started || destroyed || go.isAsset)
                {
                    return;
                }
                if (value && awoken && !on && go.activeInHierarchy)
                {
                    Engine.Enable(this);
                }
                else if (!value && on)
                {
                    Engine.Disable(this);
                }
            }
        }

    }
}
