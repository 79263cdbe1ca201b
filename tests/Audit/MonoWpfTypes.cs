using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Tests.Audit
{
    /// <summary>
    /// Mono has no WPF, so the window and converter classes of Audit.dll do not load there, and EF6, which reads
    /// every type of the assembly that holds the context and the migrations, fails. Before the tests touch EF,
    /// this makes empty in-memory stand-ins (same names, same kind: class, interface, struct or enum) for the WPF
    /// types that Audit's types derive from, implement or hold, read from the WPF reference assemblies the build uses.
    /// No WPF type is ever created.
    /// </summary>
    internal static class MonoWpfTypes
    {
        private static readonly string[] WpfAssemblies = { "PresentationFramework", "PresentationCore", "System.Xaml", "ReachFramework", "UIAutomationTypes", "UIAutomationProvider", "System.Printing", "PresentationFramework.Aero", "PresentationFramework.Aero2" };
        private static readonly Dictionary<string, ModuleBuilder> modules = new Dictionary<string, ModuleBuilder>();
        /// <summary>
        /// Keyed by the reflection-only type's assembly-qualified name, so a type resolved twice
        /// maps to the same builder.
        /// </summary>
        private static readonly Dictionary<string, TypeBuilder> defined = new Dictionary<string, TypeBuilder>();
        /// <summary>
        /// Set before the work starts, so any later call returns at once, even if the first call
        /// threw.
        /// </summary>
        private static bool installed;

        public static void Install(Assembly user)
        {
            // Mono.Runtime exists only on Mono; on .NET Framework the real WPF assemblies load and
            // nothing is done.
            if (installed || Type.GetType("Mono.Runtime") == null) return;
            installed = true;
            var referenceDir = Path.Combine(Environment.GetEnvironmentVariable("NUGET_PACKAGES") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages"),
                                            "microsoft.netframework.referenceassemblies.net48", "1.0.3", "build", ".NETFramework", "v4.8");
            var binDir = Path.GetDirectoryName(user.Location);
            // Reflection-only loads do not resolve their dependencies, so each one is looked up
            // here: first beside Audit, then among the reference assemblies, then by name.
            ResolveEventHandler reflectionOnly = (s, e) =>
            {
                var name = new AssemblyName(e.Name).Name;
                foreach (var dir in new[] { binDir, referenceDir })
                    if (File.Exists(Path.Combine(dir, name + ".dll"))) return Assembly.ReflectionOnlyLoadFrom(Path.Combine(dir, name + ".dll"));
                return Assembly.ReflectionOnlyLoad(e.Name);
            };
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += reflectionOnly;
            var needed = new List<Type>();
            var seen = new HashSet<Type>();
            // Recursive collector: arrays, by-refs and pointers go to their element type, and
            // constructed generics go to their definition and arguments. The seen set stops
            // cycles, such as a type with a field of its own type.
            void Need(Type t)
            {
                if (t == null) return;
                if (t.HasElementType) { Need(t.GetElementType()); return; }
                if (t.IsGenericType && !t.IsGenericTypeDefinition) { Need(t.GetGenericTypeDefinition()); foreach (var a in t.GetGenericArguments()) Need(a); return; }
                if (t.IsGenericParameter || !seen.Add(t)) return;
                if (WpfAssemblies.Contains(t.Assembly.GetName().Name)) { if (t.IsNested) Need(t.DeclaringType); needed.Add(t); return; }
                Need(t.BaseType);
                foreach (var i in t.GetInterfaces()) Need(i);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) Need(f.FieldType);
            }
            var reflectionOnlyUser = Assembly.ReflectionOnlyLoadFrom(user.Location);
            Type[] types;
            // When some types fail to load, the ones that did load are still walked.
            try { types = reflectionOnlyUser.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var t in types) Need(t);
            // The WPF members Audit's code calls (resolved when a method is compiled): same signatures, bodies that throw.
            var members = new List<MemberInfo>();
            // Each row of table 0x0A (MemberRef in ECMA-335) is a member that Audit's IL refers
            // to. Past the last row ResolveMember throws ArgumentOutOfRangeException, which ends
            // the loop; a row that fails for any other reason is skipped.
            for (int row = 1; ; row++)
            {
                MemberInfo member;
                try { member = reflectionOnlyUser.ManifestModule.ResolveMember(0x0A000000 | row); }
                catch (ArgumentOutOfRangeException) { break; }
                catch (Exception) { continue; }
                var owner = member?.DeclaringType;
                if (owner == null || owner.IsGenericType || owner.IsInterface || !WpfAssemblies.Contains(owner.Assembly.GetName().Name)) continue;
                if (member is MethodBase method && method.IsGenericMethodDefinition) continue;
                members.Add(member);
                Need(owner);
                if (member is FieldInfo field) Need(field.FieldType);
                if (member is MethodInfo info) Need(info.ReturnType);
                if (member is MethodBase call) foreach (var p in call.GetParameters()) Need(p.ParameterType);
            }
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= reflectionOnly;

            // When the runtime asks for a WPF assembly by simple name, the matching dynamic
            // assembly answers; null leaves any other request to other handlers.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => modules.TryGetValue(new AssemblyName(e.Name).Name, out var m) ? m.Assembly : null;
            var builders = new List<TypeBuilder>();
            foreach (var t in needed.OrderBy(t => t.IsNested ? 1 : 0)) Define(t, builders);
            var signatures = new HashSet<string>();
            // The set's Add keeps only the first member with a given owner and ToString signature,
            // so a member referenced by several rows is defined once.
            foreach (var member in members.Where(m => signatures.Add(m.DeclaringType.AssemblyQualifiedName + m)))
                DefineMember(defined[member.DeclaringType.AssemblyQualifiedName], member);
            // Define adds a declaring type's builder before any of its nested ones, so outer types
            // are created first.
            foreach (var b in builders) b.CreateType();
        }

        private static Type Runtime(Type t)
        {
            if (t.IsByRef) return Runtime(t.GetElementType()).MakeByRefType();
            if (t.IsArray) return t.GetArrayRank() == 1 ? Runtime(t.GetElementType()).MakeArrayType() : Runtime(t.GetElementType()).MakeArrayType(t.GetArrayRank());
            if (t.IsGenericType && !t.IsGenericTypeDefinition) return Runtime(t.GetGenericTypeDefinition()).MakeGenericType(t.GetGenericArguments().Select(Runtime).ToArray());
            return defined.TryGetValue(t.AssemblyQualifiedName, out var builder) ? builder : Type.GetType(t.AssemblyQualifiedName, true);
        }

        /// <summary>
        /// Only signatures matter, because a call site binds by name and signature. Fields become
        /// public, and methods get a body that throws NotSupportedException.
        /// </summary>
        private static void DefineMember(TypeBuilder type, MemberInfo member)
        {
            if (member is FieldInfo field)
            {
                type.DefineField(field.Name, Runtime(field.FieldType), FieldAttributes.Public | (field.IsStatic ? FieldAttributes.Static : 0));
                return;
            }
            var method = (MethodBase)member;
            var parameters = method.GetParameters().Select(p => Runtime(p.ParameterType)).ToArray();
            ILGenerator il;
            if (method is ConstructorInfo)
            {
                var ctor = type.DefineConstructor(MethodAttributes.Public | (method.IsStatic ? MethodAttributes.Static : 0), CallingConventions.Standard, parameters);
                il = ctor.GetILGenerator();
                // An instance constructor of a class chains to object's constructor; a struct
                // constructor has no base call.
                if (!method.IsStatic && !type.IsValueType) { il.Emit(OpCodes.Ldarg_0); il.Emit(OpCodes.Call, typeof(object).GetConstructor(Type.EmptyTypes)); }
                il.Emit(OpCodes.Ret);
                return;
            }
            var attributes = MethodAttributes.Public | MethodAttributes.HideBySig | (method.IsStatic ? MethodAttributes.Static : MethodAttributes.Virtual);
            il = type.DefineMethod(method.Name, attributes, Runtime(((MethodInfo)method).ReturnType), parameters).GetILGenerator();
            il.Emit(OpCodes.Newobj, typeof(NotSupportedException).GetConstructor(Type.EmptyTypes));
            il.Emit(OpCodes.Throw);
        }

        private static TypeBuilder Define(Type t, List<TypeBuilder> builders)
        {
            if (defined.TryGetValue(t.AssemblyQualifiedName, out var done)) return done;
            var assemblyName = t.Assembly.GetName();
            if (!modules.TryGetValue(assemblyName.Name, out var module))
                modules[assemblyName.Name] = module = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(assemblyName.FullName), AssemblyBuilderAccess.Run)
                                                                           .DefineDynamicModule(assemblyName.Name);
            var attributes = t.IsNested ? TypeAttributes.NestedPublic : TypeAttributes.Public;
            var parent = t.IsInterface ? null : t.IsEnum ? typeof(Enum) : t.IsValueType ? typeof(ValueType) : typeof(object);
            if (t.IsInterface) attributes |= TypeAttributes.Interface | TypeAttributes.Abstract;
            else if (t.IsValueType) attributes |= TypeAttributes.Sealed;
            var builder = t.IsNested ? Define(t.DeclaringType, builders).DefineNestedType(t.Name, attributes, parent) : module.DefineType(t.FullName, attributes, parent);
            if (t.IsGenericTypeDefinition) builder.DefineGenericParameters(t.GetGenericArguments().Select(a => a.Name).ToArray());
            // An enum needs its value__ field. The underlying type is fetched by name, since the
            // one from GetUnderlyingType is reflection-only.
            if (t.IsEnum) builder.DefineField("value__", Type.GetType(Enum.GetUnderlyingType(t).FullName), FieldAttributes.Public | FieldAttributes.SpecialName | FieldAttributes.RTSpecialName);
            defined[t.AssemblyQualifiedName] = builder;
            builders.Add(builder);
            return builder;
        }
    }
}
