// Stands in for Unity's Android interop (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy and
// UnityPlayer.UnitySendMessage). There is no JVM: a Java class name is found as the C# class marked
// [JavaClass("that.name")] (stubs/Android), and calls go to it by reflection, by method name and
// argument count.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>Stand-in extra: names the Java class a C# stand-in class plays.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class JavaClassAttribute : Attribute
    {
        public JavaClassAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>Reflection helpers shared by the Java-side classes (not Unity API).</summary>
    internal static class JavaBridge
    {
        static readonly object gate = new object();
        static Dictionary<string, Type> classes;
        static int scannedAssemblies;

        /// <summary>The stand-in type for a Java class name, scanning loaded assemblies (again when new ones came).</summary>
        internal static Type FindClass(string className)
        {
            if (string.IsNullOrEmpty(className)) return null;
            string name = className.Replace('/', '.');
            lock (gate)
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (classes == null || (!classes.ContainsKey(name) && assemblies.Length != scannedAssemblies))
                {
                    classes = new Dictionary<string, Type>();
                    scannedAssemblies = assemblies.Length;
                    foreach (var asm in assemblies)
                    {
                        if (asm.IsDynamic) continue;
                        Type[] types;
                        try { types = asm.GetTypes(); }
                        catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                        catch (Exception) { continue; }
                        foreach (var t in types)
                        {
                            var attr = t.GetCustomAttribute<JavaClassAttribute>(false);
                            if (attr != null && !classes.ContainsKey(attr.Name)) classes[attr.Name] = t;
                        }
                    }
                }
                return classes.TryGetValue(name, out var found) ? found : null;
            }
        }

        /// <summary>How well a value fits a parameter type: 3 exact, 2 assignable, 1 convertible, -1 not.</summary>
        static int Fit(object arg, Type p)
        {
            if (arg == null) return !p.IsValueType || Nullable.GetUnderlyingType(p) != null ? 2 : -1;
            var at = arg.GetType();
            if (at == p) return 3;
            if (p.IsInstanceOfType(arg)) return 2;
            if (arg is AndroidJavaObject ajo)
            {
                if (ajo.Target == null) return p.IsValueType ? -1 : 1;
                if (ajo.Target.GetType() == p) return 3;
                return p.IsInstanceOfType(ajo.Target) ? 2 : -1;
            }
            if (p == typeof(AndroidJavaObject)) return 1; // wrapped on the way in
            if (p == typeof(string)) return 0;
            if (arg is IConvertible && (p.IsPrimitive || p == typeof(decimal) || p.IsEnum)) return 1;
            return -1;
        }

        /// <summary>The value for a parameter: AndroidJavaObjects unwrapped unless the parameter wants one, numbers converted.</summary>
        static object Convert(object arg, Type p)
        {
            if (arg == null) return p.IsValueType && Nullable.GetUnderlyingType(p) == null ? Activator.CreateInstance(p) : null;
            if (p.IsInstanceOfType(arg)) return arg;
            if (arg is AndroidJavaObject ajo) return ajo.Target;
            if (p == typeof(AndroidJavaObject)) return AndroidJavaObject.Wrap(arg);
            if (p == typeof(string)) return arg.ToString();
            if (p.IsEnum) return Enum.ToObject(p, System.Convert.ChangeType(arg, Enum.GetUnderlyingType(p)));
            return System.Convert.ChangeType(arg, p, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static MethodBase Pick(IEnumerable<MethodBase> candidates, object[] args, out object[] converted)
        {
            MethodBase best = null;
            int bestScore = int.MinValue;
            foreach (var m in candidates)
            {
                var ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                int score = 0;
                for (int i = 0; i < ps.Length && score >= 0; i++)
                {
                    int f = Fit(args[i], ps[i].ParameterType);
                    score = f < 0 ? -1 : score + f;
                }
                if (score > bestScore) { bestScore = score; best = m; }
            }
            converted = null;
            if (best == null) return null;
            var pars = best.GetParameters();
            converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++) converted[i] = Convert(args[i], pars[i].ParameterType);
            return best;
        }

        /// <summary>Calls and gives back the real exception (not the reflection wrapper).</summary>
        internal static object Invoke(MethodBase m, object target, object[] args)
        {
            try
            {
                return m is ConstructorInfo c ? c.Invoke(args) : m.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>A result as the caller asked for it: AndroidJavaObject wrapped, numbers converted.</summary>
        internal static T Result<T>(object value)
        {
            if (value == null) return default;
            var t = typeof(T);
            if (t == typeof(AndroidJavaObject))
                return (T)(object)(value as AndroidJavaObject ?? AndroidJavaObject.Wrap(value));
            if (value is AndroidJavaObject ajo && !(value is T)) value = ajo.Target;
            if (value is T ok) return ok;
            try
            {
                if (t == typeof(string)) return (T)(object)value.ToString();
                var u = Nullable.GetUnderlyingType(t) ?? t;
                if (u.IsEnum) return (T)Enum.ToObject(u, value);
                return (T)System.Convert.ChangeType(value, u, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                Debug.LogWarning("[android] cannot give " + value.GetType().Name + " as " + t.Name);
                return default;
            }
        }

        internal const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
    }

    /// <summary>An object (or, for AndroidJavaClass, a class) on the "Java" side: a stand-in instance in Target.</summary>
    public class AndroidJavaObject : IDisposable
    {
        internal Type javaType;
        internal string javaClassName;

        /// <summary>Stand-in extra: the C# object this wraps (null for a class).</summary>
        public object Target { get; internal set; }

        internal AndroidJavaObject() { }

        /// <summary>Constructs the stand-in of className with a constructor taking args.</summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            javaClassName = className;
            javaType = JavaBridge.FindClass(className);
            if (javaType == null)
            {
                Debug.LogWarning("[android] no stand-in for Java class " + className);
                return;
            }
            args ??= new object[0];
            var ctor = JavaBridge.Pick(javaType.GetConstructors(BindingFlags.Instance | JavaBridge.Any), args, out var converted);
            if (ctor == null)
            {
                Debug.LogWarning("[android] " + className + " has no constructor taking " + args.Length + " argument(s)");
                return;
            }
            Target = JavaBridge.Invoke(ctor, null, converted);
        }

        /// <summary>Stand-in extra: wraps a C# object as a Java object (null stays null).</summary>
        public static AndroidJavaObject Wrap(object target)
        {
            if (target == null) return null;
            if (target is AndroidJavaObject already) return already;
            var t = target.GetType();
            return new AndroidJavaObject
            {
                Target = target,
                javaType = t,
                javaClassName = t.GetCustomAttribute<JavaClassAttribute>(false)?.Name ?? t.FullName,
            };
        }

        object CallMethod(string methodName, object[] args, bool isStatic)
        {
            args ??= new object[0];
            if (javaType == null)
            {
                Debug.LogWarning("[android] " + methodName + " on the unknown class " + javaClassName + " does nothing");
                return null;
            }
            var flags = JavaBridge.Any | BindingFlags.Static | (isStatic || Target == null ? 0 : BindingFlags.Instance);
            var candidates = javaType.GetMethods(flags | BindingFlags.FlattenHierarchy).Where(m => m.Name == methodName).Cast<MethodBase>().ToList();
            var method = JavaBridge.Pick(candidates, args, out var converted);
            // When no method matches, this logs and gives null, or the default value through
            // Result. Unity throws when no Java method matches the name and arguments.
            if (method == null)
            {
                Debug.LogWarning("[android] " + javaClassName + "." + methodName + " with " + args.Length + " argument(s) not found");
                return null;
            }
            return JavaBridge.Invoke(method, method.IsStatic ? null : Target, converted);
        }

        public void Call(string methodName, params object[] args) => CallMethod(methodName, args, false);
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => JavaBridge.Result<ReturnType>(CallMethod(methodName, args, false));
        public void CallStatic(string methodName, params object[] args) => CallMethod(methodName, args, true);
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => JavaBridge.Result<ReturnType>(CallMethod(methodName, args, true));

        object GetMember(string fieldName, bool isStatic)
        {
            if (javaType == null)
            {
                Debug.LogWarning("[android] field " + fieldName + " of the unknown class " + javaClassName);
                return null;
            }
            var flags = JavaBridge.Any | BindingFlags.Static | BindingFlags.FlattenHierarchy | (isStatic || Target == null ? 0 : BindingFlags.Instance);
            var f = javaType.GetField(fieldName, flags);
            if (f != null) return f.GetValue(f.IsStatic ? null : Target);
            var p = javaType.GetProperty(fieldName, flags);
            if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(p.GetGetMethod(true).IsStatic ? null : Target);
            // A missing field or property logs and gives null here, where Unity throws.
            Debug.LogWarning("[android] " + javaClassName + "." + fieldName + " not found");
            return null;
        }

        void SetMember(string fieldName, object value, bool isStatic)
        {
            if (javaType == null) return;
            var flags = JavaBridge.Any | BindingFlags.Static | BindingFlags.FlattenHierarchy | (isStatic || Target == null ? 0 : BindingFlags.Instance);
            if (value is AndroidJavaObject ajo) value = ajo.Target;
            var f = javaType.GetField(fieldName, flags);
            if (f != null) { f.SetValue(f.IsStatic ? null : Target, value); return; }
            var p = javaType.GetProperty(fieldName, flags);
            if (p != null && p.CanWrite) { p.SetValue(p.GetSetMethod(true).IsStatic ? null : Target, value); return; }
            Debug.LogWarning("[android] " + javaClassName + "." + fieldName + " not found");
        }

        public FieldType Get<FieldType>(string fieldName) => JavaBridge.Result<FieldType>(GetMember(fieldName, false));
        public FieldType GetStatic<FieldType>(string fieldName) => JavaBridge.Result<FieldType>(GetMember(fieldName, true));
        public void Set<FieldType>(string fieldName, FieldType val) => SetMember(fieldName, val, false);
        public void SetStatic<FieldType>(string fieldName, FieldType val) => SetMember(fieldName, val, true);

        /// <summary>
        /// The body is empty because nothing is held. Unity's Dispose releases the Java reference
        /// the object keeps.
        /// </summary>
        public void Dispose() { }

        public override string ToString() => Target != null ? Target.ToString() : javaClassName;
    }

    /// <summary>The static side of a Java class.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            javaClassName = className;
            javaType = JavaBridge.FindClass(className);
            if (javaType == null) Debug.LogWarning("[android] no stand-in for Java class " + className);
        }
    }

    /// <summary>A C# object implementing a Java interface: the Java side calls Invoke(method name, args).</summary>
    public class AndroidJavaProxy
    {
        readonly string javaInterfaceName;

        public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }

        /// <summary>Calls this object's method by name (private ones too) with args; logs and returns null when there is none.</summary>
        public virtual object Invoke(string methodName, object[] args)
        {
            args ??= new object[0];
            var candidates = new List<MethodBase>();
            for (var t = GetType(); t != null && t != typeof(AndroidJavaProxy); t = t.BaseType)
                candidates.AddRange(t.GetMethods(BindingFlags.Instance | JavaBridge.Any | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == methodName && !m.IsAbstract));
            var method = JavaBridge.Pick(candidates, args, out var converted);
            if (method == null)
            {
                Debug.LogWarning("[android] " + javaInterfaceName + " proxy " + GetType().Name + " has no method " + methodName + " taking " + args.Length + " argument(s)");
                return null;
            }
            return JavaBridge.Invoke(method, this, converted);
        }

        public override string ToString() => "<c# proxy " + javaInterfaceName + ">";
    }

    /// <summary>The app's way back into the scripts (UnityPlayer.UnitySendMessage), on the next frame.</summary>
    public static class AndroidUnity
    {
        public static void UnitySendMessage(string obj, string method, string text) =>
            EngineLoop.Post(() => GameObject.Find(obj)?.SendMessage(method, text));
    }
}
