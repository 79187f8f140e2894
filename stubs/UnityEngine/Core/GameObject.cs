// Stand-in for Unity's GameObject (UnityEngine.CoreModule): components, activation, tags, layers, messages.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isAsset;
        internal SceneData sceneData;

        public GameObject(string name, params Type[] components)
        {
            objectName = name;
            isAsset = EngineLoop.assetDepth > 0;
            if (!isAsset) sceneData = SceneManager.Target;
            EngineLoop.objects.Add(this);
            Attach(new Transform());
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get; internal set; }
        public Scene scene => new Scene { data = sceneData };
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws when the tag is not defined
        /// in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer in this stub, whereas Unity logs an error and keeps the
        /// old layer for values outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.go.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) EngineLoop.ActiveChanged(this);
        }

        internal void SetScene(SceneData s)
        {
            if (isAsset) return;
            sceneData = s;
            foreach (Transform c in transform.children) c.go.SetScene(s);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            if (c is Transform t)
            {
                transform = t;
                components.Insert(0, t);
                return c;
            }
            components.Add(c);
            if (EngineLoop.deferDepth > 0 && !isAsset)
            {
                c.deferred = true;
                EngineLoop.deferred.Add(c);
            }
            else if (activeInHierarchy)
            {
                EngineLoop.Wake(c);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (transform is RectTransform) return transform;
                var rt = new RectTransform();
                transform.MoveTo(rt);
                components.Remove(transform);
                return Attach(rt);
            }
            // Only the first type named by each RequireComponent is added in this stub; Unity's
            // attribute can name up to three types and adds every one that is missing.
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            }
            var component = (Component)Serial.New(componentType);
            if (isAsset || EngineLoop.deferDepth > 0) Serial.FillDefaults(component);
            return Attach(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive, true);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive, false);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            Collect(result, includeInactive, false);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform p = transform; p != null; p = p.parentT)
            {
                if (p.go.activeInHierarchy && p.go.GetComponent<T>() is T t) return t;
            }
            return default;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform p = transform; p != null; p = p.parentT)
            {
                if (!includeInactive && !p.go.activeInHierarchy) continue;
                foreach (Component c in p.go.components)
                {
                    if (c is T t) list.Add(t);
                }
            }
            return list.ToArray();
        }

        private bool Collect<T>(List<T> list, bool includeInactive, bool first)
        {
            if (!includeInactive && !activeInHierarchy) return false;
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    list.Add(t);
                    if (first) return true;
                }
            }
            foreach (Transform child in transform.children)
            {
                if (child.go.Collect(list, includeInactive, first) && first) return true;
            }
            return false;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed) received |= EngineLoop.Send(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
