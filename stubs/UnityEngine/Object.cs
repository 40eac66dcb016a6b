// Stand-in for Unity's UnityEngine.Object (the engine does not run here): the base of every engine
// object. A destroyed object compares equal to null and converts to false, as in Unity; Instantiate
// deep-copies, Destroy runs at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;

        [NonSerialized] internal string m_name = "";
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal int instanceId = ++nextId;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public HideFlags hideFlags { get; set; }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other)
        {
            if (other == null)
                return destroyed;
            return other is Object o && this == o;
        }

        public override int GetHashCode() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Copy of a plain asset object (sprite, material, ...): its own fields copied.
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextId;
            copy.destroyed = false;
            return copy;
        }

        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, null);

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored here, while Unity refuses to destroy an asset, with an
        /// error, unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjects(type))
                return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).ConvertAll(o => (T)o).ToArray();
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideAndDontSave = 61
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class ScriptableObject : Object
    {
    }

    public class YieldInstruction
    {
    }

    // Attributes read by the engine (SerializeField) or only carried (the rest).
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped here, while Unity's RangeAttribute keeps them in its public min
        /// and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
