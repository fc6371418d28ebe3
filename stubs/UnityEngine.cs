// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio, UnityEngine.SceneManagement,
// UnityEngine.Events): objects, components and their lifecycle, a frame loop driven by the host
// (EngineLoop), transforms and math, input, contacts, PlayerPrefs kept in a file, scenes and
// Resources. No renderer, no audio device, no physics integration.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Example")]

namespace UnityEngine
{
    public class Object
    {
        internal string m_name = "";
        internal bool destroyed;
        public virtual string name { get => m_name; set => m_name = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override string ToString() => name;

        public static void Destroy(Object obj)
        {
            // Unity refuses to destroy a Transform and logs an error; this stub queues a Transform
            // like any other component, and the flush at the end of the step removes it from its
            // GameObject.
            if (obj) EngineLoop.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t && (!(c is Behaviour b) || b.enabled)) return t;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => Copy(original, null, true);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Copy(original, parent, true);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = CopyAt(original, position, rotation);
            SourceObject(copy).SetActive(SourceObject(original).activeSelf);
            return copy;
        }

        /// <summary>An inactive copy placed at the position and rotation.</summary>
        internal static T CopyAt<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Copy(original, null, false);
            SourceObject(copy).transform.position = position;
            SourceObject(copy).transform.rotation = rotation;
            return copy;
        }

        static GameObject SourceObject(Object o) => o as GameObject ?? (o as Component).gameObject;

        /// <summary>Copies the original's GameObject tree; the copy's root is left inactive unless activate.</summary>
        internal static T Copy<T>(T original, Transform parent, bool activate) where T : Object
        {
            GameObject source = SourceObject(original);
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, map);
            root.m_name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            if (parent != null) root.transform.SetParent(parent, false);
            if (activate) root.SetActive(source.activeSelf);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.m_activeSelf = false;
            go.tag = source.tag;
            go.layer = source.layer;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
                childCopy.m_activeSelf = child.gameObject.activeSelf;
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).m_enabled = b.m_enabled;
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // As in Unity, only public or SerializeField fields are copied, but a public
                    // field marked NonSerialized is copied too, and a List or an array of
                    // non-Object elements ends up as the same instance in both, where Unity gives
                    // the copy its own.
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool m_activeSelf = true, keep, isAsset;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.m_gameObject = this;
            this.components.Add(transform);
            all.Add(this);
            foreach (Type t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => !destroyed && !isAsset && m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Refresh();
        }

        /// <summary>Brings every component of the subtree in line with its active state: Awake, OnEnable, OnDisable.</summary>
        internal void Refresh()
        {
            foreach (Component c in components.ToArray()) c.Refresh();
            foreach (Transform child in transform) child.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            components.Add(c);
            c.Refresh();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            // Unity returns a component only if it sits on an active GameObject; this stub returns
            // one from this GameObject even when it is inactive, and checks activity only for
            // children.
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform)
                if (child.gameObject.activeInHierarchy && (found = child.gameObject.GetComponentInChildren<T>()) != null) return found;
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// A name containing '/' is compared whole against single names here, whereas Unity treats
        /// it as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool awoken, started, live;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();

        internal void Refresh()
        {
            if (destroyed) return;
            bool active = m_gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                EngineLoop.Call(this, "Awake");
            }
            bool on = active && (!(this is Behaviour b) || b.m_enabled);
            if (on == live) return;
            live = on;
            if (!active) EngineLoop.coroutines.RemoveAll(r => r.owner == this);
            EngineLoop.Call(this, on ? "OnEnable" : "OnDisable");
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set { m_enabled = value; Refresh(); }
        }
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var run = new EngineLoop.Routine { owner = this, body = routine };
            // Unity refuses to start a coroutine on an inactive GameObject and logs an error; this
            // stub runs its first step at once and drops it only when the frame loop finds the
            // owner inactive.
            if (EngineLoop.Advance(run)) EngineLoop.coroutines.Add(run);
            return new Coroutine();
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, 1);
            return StartCoroutine((IEnumerator)m.Invoke(this, new[] { value }));
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Host side: the frame loop that Unity runs.</summary>
    public static class EngineLoop
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public double resumeAt; public int resumeFrame; }

        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<Routine> coroutines = new List<Routine>();
        internal static List<Action> updaters = new List<Action>();
        internal static double now;
        internal static int frame;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return methods[(type, name, args)] = found;
        }

        /// <summary>Calls a lifecycle or message method by name if the component has one; an exception is logged, as Unity does.</summary>
        internal static void Call(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static bool Advance(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); return false; }
            if (!more) return false;
            r.resumeFrame = frame + 1;
            // Any yielded value other than WaitForSeconds waits one frame, so yielding a nested
            // coroutine or IEnumerator does not wait for it to finish as it does in Unity.
            r.resumeAt = r.body.Current is WaitForSeconds w ? now + w.seconds - 1e-6 : 0;
            return true;
        }

        static IEnumerable<MonoBehaviour> Live() =>
            GameObject.all.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>().Where(b => b.live);

        static void Each(string method)
        {
            foreach (MonoBehaviour b in Live().ToArray())
                if (b.live && b.started) Call(b, method);
        }

        public static void Step(float dt = 0.02f)
        {
            Time.deltaTime = dt;
            now += dt;
            frame++;
            Time.time = (float)now;
            SceneManager.LoadPending();
            foreach (MonoBehaviour b in Live().Where(b => !b.started).ToArray())
                if (b.live && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // FixedUpdate runs exactly once per step whatever dt is, where Unity runs it zero or
            // more times per frame to keep a fixed timestep.
            Each("FixedUpdate");
            Physics.Stay();
            foreach (Action a in updaters.ToArray()) a();
            Each("Update");
            foreach (Routine r in coroutines.ToArray())
            {
                if (!coroutines.Contains(r) || r.resumeFrame > frame || r.resumeAt > now) continue;
                if (!r.owner.gameObject.activeInHierarchy || !Advance(r)) coroutines.Remove(r);
            }
            Each("LateUpdate");
            FlushDestroys();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Step();
        }

        internal static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c && !c.destroyed) Kill(c);
            }
        }

        static void Kill(Component c)
        {
            if (c.live) { c.live = false; Call(c, "OnDisable"); }
            if (c.awoken) Call(c, "OnDestroy");
            coroutines.RemoveAll(r => r.owner == c);
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.Cast<Transform>().ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray())
                if (!(c is Transform)) Kill(c);
            go.transform.SetParent(null);
            go.destroyed = go.transform.destroyed = true;
            GameObject.all.Remove(go);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => m_parent; set => SetParent(value); }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            m_parent?.children.Remove(this);
            m_parent = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.position + m_parent.rotation * localPosition;
            set => localPosition = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }
    }

    public class RectTransform : Transform { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        /// <summary>Turns the direction along the arc and interpolates the length.</summary>
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            float la = a.magnitude, lb = b.magnitude;
            if (la < 1e-5f || lb < 1e-5f) return a + (b - a) * t;
            Vector3 na = a / la, nb = b / lb;
            double angle = Math.Acos(Math.Clamp(Dot(na, nb), -1f, 1f));
            if (angle < 1e-4) return a + (b - a) * t;
            if (Math.PI - angle < 1e-4)
            {
                Vector3 axis = Math.Abs(na.y) < 0.99f ? Cross(na, up).normalized : Cross(na, right).normalized;
                return Quaternion.AngleAxis((float)(angle * t * Mathf.Rad2Deg), axis) * na * (la + (lb - la) * t);
            }
            double s = Math.Sin(angle);
            Vector3 dir = na * (float)(Math.Sin((1 - t) * angle) / s) + nb * (float)(Math.Sin(t * angle) / s);
            return dir * (la + (lb - la) * t);
        }

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            axis = axis.normalized;
            double h = angle * Mathf.Deg2Rad / 2;
            float s = (float)Math.Sin(h);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
        }

        /// <summary>Rotates about Z, then X, then Y, as Unity does.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            Vector3 r = Vector3.Cross(upwards, f).normalized;
            if (r == Vector3.zero) r = Vector3.Cross(Vector3.forward, f).normalized;
            Vector3 u = Vector3.Cross(f, r);
            float m00 = r.x, m11 = u.y, m22 = f.z, trace = m00 + m11 + m22;
            Quaternion q;
            if (trace > 0)
            {
                float s = (float)Math.Sqrt(trace + 1) * 2;
                q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
                q = new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            else if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
                q = new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
                q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
            }
            return q;
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        public Vector3 eulerAngles
        {
            get
            {
                float m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
                float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
                float ex = (float)Math.Asin(Math.Clamp(-m12, -1f, 1f)) * Mathf.Rad2Deg;
                float ey = Mathf.Atan2(m02, m22) * Mathf.Rad2Deg;
                float ez = Mathf.Atan2(m10, m11) * Mathf.Rad2Deg;
                return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
            }
        }

        static float Wrap(float a) => ((a % 360) + 360) % 360;
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public const float Deg2Rad = (float)(Math.PI / 180);
        public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);

        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            // Unity's DeltaAngle puts an exact half turn at +180, while this formula gives -180
            // for both +180 and -180: a difference of 180 gives (180 + 540) % 360 - 180 = -180.
            float delta = ((target - current) % 360 + 540) % 360 - 180;
            return SmoothDamp(current, current + delta, ref currentVelocity, smoothTime, Time.deltaTime);
        }

        /// <summary>A critically damped spring toward the target.</summary>
        static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float dt)
        {
            smoothTime = Math.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime, x = omega * dt;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (velocity + omega * change) * dt;
            velocity = (velocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (target - current > 0 == output > target)
            {
                output = target;
                velocity = 0;
            }
            return output;
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            // Unity also accepts the short #RGB and #RGBA forms and named colors such as "red";
            // here anything but '#' with six or eight hex digits fails.
            if (htmlString == null || !htmlString.StartsWith("#") || (htmlString.Length != 7 && htmlString.Length != 9)) return false;
            if (!uint.TryParse(htmlString.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out uint v)) return false;
            if (htmlString.Length == 7) v = (v << 8) | 0xFF;
            color = new Color((v >> 24 & 0xFF) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static float time;
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1080, whereas Unity reports the current screen or window height in pixels.
        /// </summary>
        public static int height => 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Unity raises quitting and then closes the player; this stub only raises the event and
        /// the process keeps running.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public enum KeyCode { None, Space, Escape, Tab, F, LeftShift }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<int> buttons = new HashSet<int>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// An axis never set reads as 0 here, where Unity throws an ArgumentException for an axis
        /// not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        /// <summary>
        /// Unity's raw value is the unsmoothed input, for mouse axes the actual movement; this stub
        /// keeps only the sign, so a set value of 0.3 reads as 1.
        /// </summary>
        public static float GetAxisRaw(string axisName) => Math.Sign(GetAxis(axisName));
        /// <summary>
        /// Only "Jump" is mapped, to Space, and any other name gives false, while Unity looks
        /// buttons up in the Input Manager and throws for unknown ones.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Jump" && GetKeyDown(KeyCode.Space);
        public static bool GetMouseButton(int button) => buttons.Contains(button);

        // Host side.
        public static void Press(KeyCode key) { held.Add(key); down.Add(key); }
        public static void Release(KeyCode key) => held.Remove(key);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetMouseButton(int button, bool isHeld) { if (isHeld) buttons.Add(button); else buttons.Remove(button); }
        internal static void EndFrame() => down.Clear();
    }

    public static class PlayerPrefs
    {
        static string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");
        static Dictionary<string, string> values;

        /// <summary>Host side: the file the values are kept in.</summary>
        public static string Path { get => path; set { path = value; values = null; } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return values;
            }
        }

        static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));

        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        /// <summary>
        /// The stored text is parsed whichever setter wrote it, so SetString("k", "1.5") reads back
        /// here as 1.5, whereas Unity keeps types apart and returns the default.
        /// </summary>
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        public static string GetString(string key) => Values.TryGetValue(key, out string v) ? v : "";
        public static bool HasKey(string key) => Values.ContainsKey(key);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1, pitch = 1;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays and isPlaying never returns to false, even with no clip or after a
        /// non-looping clip would have ended in Unity.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.all.Where(go => go.activeInHierarchy && go.tag == "MainCamera")
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Keeps the parameters it is given; the state is the last trigger set.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "";
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => state = name;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Only Impulse changes velocity; the other modes are ignored, and nothing moves the
            // Transform by velocity or applies gravity as Unity's physics would.
            if (mode == ForceMode.Impulse) velocity += force / mass;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class CharacterController : Collider
    {
        public float height = 2;
        /// <summary>
        /// The position jumps by the full motion with no collision, sliding or grounding, where
        /// Unity's Move stops at colliders.
        /// </summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public ContactPoint[] contacts;
        public Collider collider;
        public GameObject gameObject;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        static readonly List<(GameObject a, GameObject b)> touching = new List<(GameObject, GameObject)>();

        /// <summary>
        /// A hit means a GameObject with a Collider on the mask whose position lies within the
        /// radius; Unity tests whether the collider's volume overlaps the sphere.
        /// </summary>
        public static bool CheckSphere(Vector3 position, float radius, int layerMask) =>
            GameObject.all.Any(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0 && go.GetComponent<Collider>() != null
                && Vector3.Distance(go.transform.position, position) <= radius);

        static bool IsTrigger(GameObject a, GameObject b) => (a.GetComponent<Collider>()?.isTrigger ?? false) || (b.GetComponent<Collider>()?.isTrigger ?? false);

        static void Send(GameObject to, GameObject other, string phase)
        {
            if (!to.activeInHierarchy) return;
            object arg;
            string message;
            if (IsTrigger(to, other))
            {
                message = "OnTrigger" + phase;
                arg = other.GetComponent<Collider>();
            }
            else
            {
                message = "OnCollision" + phase;
                arg = new Collision
                {
                    gameObject = other,
                    collider = other.GetComponent<Collider>(),
                    contacts = new[] { new ContactPoint { normal = (to.transform.position - other.transform.position).normalized } }
                };
            }
            // Unity sends collision and trigger messages only when one side has a Rigidbody; here
            // every touching pair the host reports gets them.
            foreach (MonoBehaviour m in to.components.OfType<MonoBehaviour>().ToArray()) EngineLoop.Call(m, message, arg);
        }

        // Host side: contacts between two objects.
        public static void Touch(GameObject a, GameObject b)
        {
            touching.Add((a, b));
            Send(a, b, "Enter");
            Send(b, a, "Enter");
        }

        public static void Untouch(GameObject a, GameObject b)
        {
            touching.RemoveAll(p => (p.a == a && p.b == b) || (p.a == b && p.b == a));
            Send(a, b, "Exit");
            Send(b, a, "Exit");
        }

        internal static void Stay()
        {
            touching.RemoveAll(p => !p.a || !p.b);
            foreach (var (a, b) in touching.ToArray())
                if (a.activeInHierarchy && b.activeInHierarchy)
                {
                    Send(a, b, "Stay");
                    Send(b, a, "Stay");
                }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Host side: registers a prefab; it leaves the scene and is kept across loads.</summary>
        public static void Add(string path, GameObject prefab)
        {
            prefab.isAsset = prefab.keep = true;
            GameObject.all.Remove(prefab);
            prefabs[path] = prefab;
        }

        public static T Load<T>(string path) where T : Object =>
            prefabs.TryGetValue(path, out GameObject go) ? go as T ?? go.GetComponent<T>() : null;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly List<(Scene scene, Action build)> scenes = new List<(Scene, Action)>();
        static Scene? pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host side: a scene and the builder that creates its objects.</summary>
        public static void Add(int buildIndex, string name, Action build)
        {
            scenes.RemoveAll(s => s.scene.buildIndex == buildIndex);
            scenes.Add((new Scene { buildIndex = buildIndex, name = name }, build));
        }

        /// <summary>
        /// An unknown build index or name throws InvalidOperationException from First, where Unity
        /// logs an error that the scene is not in the build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => pending = scenes.First(s => s.scene.buildIndex == sceneBuildIndex).scene;
        public static void LoadScene(string sceneName) => pending = scenes.First(s => s.scene.name == sceneName).scene;

        internal static void LoadPending()
        {
            if (pending == null) return;
            Scene scene = pending.Value;
            pending = null;
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.transform.parent == null && !go.keep) EngineLoop.DestroyNow(go);
            scenes.First(s => s.scene.buildIndex == scene.buildIndex).build();
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }
    }
}
