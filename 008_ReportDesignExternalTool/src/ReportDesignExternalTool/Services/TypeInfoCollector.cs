/*
 * Builds the list of type descriptions the report designer shows for a solution. Collect resolves
 * the given type names and builds a solution types provider over their assemblies plus the root
 * assembly. Types whose assembly has the DalratraReport assembly's public key token are filtered
 * out. Every type of every active project assembly becomes a DesignerTypeInfo, and the Entity
 * Framework containers are then marked. Static helpers compute each type's flags by reflection.
 */
using DevExpress.DataAccess;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Native.EntityFramework;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.DataAccess.Wizard.Native;
using DevExpress.Entity.Model;
using DevExpress.Entity.ProjectModel;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraReports.Design.Tool.Services;
using DevExpress.DalratraReports.Design.VSCore;
using DevExpress.DalratraReports.Design.VSCore.DataContracts;
using DevExpress.DalratraReports.Design.VSCore.TypeInfoDiscovery;
using DevExpress.DalratraReports.Service;
using DevExpress.DalratraReports.Service.Native.Services;
using DevExpress.DalratraReports.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ReportDesignExternalTool.Services {
    public class TypeInfoCollector {
        readonly IServiceProvider serviceProvider;
        readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public TypeInfoCollector(IServiceProvider serviceProvider) {
            this.serviceProvider = serviceProvider;
        }

        public List<DesignerTypeInfo> Collect(string[] solutionTypeNames, IAssemblyProvider assemblyProvider, Func<string, Type> resolveType) {
            log.Info("On Collect");
            // Without a root assembly there is nothing to scan, so an empty list is returned
            // before any type name is resolved.
            if(assemblyProvider.RootAssembly == null) {
                return new List<DesignerTypeInfo>();
            }
            var solutionTypes = ResolveTypes(solutionTypeNames, resolveType);
            try {
                var solutionTypesProvider = GetSolutionTypesProvider(assemblyProvider.RootAssembly, solutionTypes);

                var result = CollectTypeInfos(solutionTypesProvider);

                var model = new DataAccessEntityFrameworkModel(solutionTypesProvider);
                var containers = model.GetContainersInfo();
                foreach(IContainerInfo info in containers) {
                    // Each Entity Framework container must match exactly one collected entry by
                    // full name and assembly full name. Single throws when none or several match,
                    // and the catch below logs that error and rethrows it.
                    var typeInfo = result.Single(x => x.FullName == info.FullName && x.AssemblyInfo.AssemblyFullName == info.Assembly.AssemblyFullName);
                    typeInfo.IsEFContext = true;
                }

                return result;
            }
            catch(Exception ex) {
                log.Error($"GetTypeInfosAsync: {ex}");
                throw;
            }
        }
        List<DesignerTypeInfo> CollectTypeInfos(ISolutionTypesProvider solutionTypesProvider) {
            // Produces one DesignerTypeInfo per type in each active project assembly. ToList runs
            // the lazy per-assembly selections once, here.
            return solutionTypesProvider.ActiveProjectTypes.SelectMany(CollectTypeInfos).ToList();
        }

        IEnumerable<DesignerTypeInfo> CollectTypeInfos(IDXAssemblyInfo info) {
            // The version comes from the already loaded assembly with the same full name, and
            // stays null when none is loaded. All types of the assembly share this one
            // DesignerAssemblyInfo object.
            var assembly = AppDomain.CurrentDomain.GetAssemblies().SingleOrDefault(x => x.FullName == info.AssemblyFullName);
            var assemblyInfo = new DesignerAssemblyInfo {
                AssemblyFullName = info.AssemblyFullName,
                IsProjectAssembly = info.IsProjectAssembly,
                IsSolutionAssembly = info.IsSolutionAssembly,
                IsHighlighted = IsHighlightedAssembly(info),
                Version = assembly?.GetName().Version.ToString(),
                Name = info.Name
            };
            return info.TypesInfo.Select(x => CreateTypeInfo(x, assemblyInfo));
        }

        /// <summary>
        /// Any name for which resolveType returns null or throws is skipped. The returned list can
        /// therefore be shorter than the input, and it holds no nulls.
        /// </summary>
        private static IEnumerable<Type> ResolveTypes(string[] typeNames, Func<string, Type> resolveType) {
            var result = new List<Type>();
            foreach(var typeName in typeNames) {
                try {
                    Type type = resolveType(typeName);
                    if(type != null) {
                        result.Add(type);
                    }
                }
                catch {
                    // we can't resolve such type
                }
            }
            return result;
        }

        private Assembly ResolveAssembly(string assemblyName) {
            Assembly assembly = Assembly.Load(new AssemblyName(assemblyName));
            if(assembly != null) return assembly;
            var assemblyResolveService = serviceProvider.GetService(typeof(AssemblyResolveService)) as AssemblyResolveService;
            return assemblyResolveService.ResolveAssembly(assemblyName);
        }

        private static DesignerTypeInfo CreateTypeInfo(IDXTypeInfo info, DesignerAssemblyInfo assemblyInfo) {
            // The type must resolve, because its reflection flags are read directly from it.
            // IsVisible depends on whether its assembly is a project assembly.
            Type type = info.ResolveType();
            return new DesignerTypeInfo {
                AssemblyInfo = assemblyInfo,
                FullName = info.FullName,
                Name = type.Name,
                IsSolutionType = info.IsSolutionType,
                Namespace = info.NamespaceName,
                DeclaringTypeFullName = type.DeclaringType?.FullName,
                IsAbstract = type.IsAbstract,
                IsEnum = type.IsEnum,
                IsGenericTypeDefinition = type.IsGenericTypeDefinition,
                IsInterface = type.IsInterface,
                IsNested = type.IsNested,
                IsSealed = type.IsSealed,
                IsHighlighted = IsHighlightedType(type),
                IsVisible = IsVisibleType(type, assemblyInfo.IsProjectAssembly),
                IsXPObject = XPObjectFilterHelper.TypeFilter(info),
                IsDalratraReportBaseClass = IsDalratraReportBaseClass(type)
            };
        }

        private static ISolutionTypesProvider GetSolutionTypesProvider(Assembly entryAssembly, IEnumerable<Type> solutionTypes) {
            // The assembly list is lazy. It is built from the resolved types plus the entry
            // assembly, with duplicates removed. It is enumerated only when the provider calls the
            // factory, and again on each call.
            var assemblies = solutionTypes.Select(x => x.Assembly).Concat(new Assembly[] { entryAssembly }).Distinct();
            var filter = GetFilterPredicate();
            return new ExternalSolutionTypesProvider(entryAssembly, () => assemblies.SelectMany(a => EntityServiceHelper.GetTypes(a, filter)));
        }

        private static bool IsHighlightedAssembly(IDXAssemblyInfo info) {
            // Reads the attribute from the assembly of the first listed type, so the assembly must
            // list at least one type, or First throws. A failure while reading attributes counts
            // as not highlighted.
            var type = info.TypesInfo.First().ResolveType();
            Assembly assembly = type.Assembly;
            try {
                return assembly.GetCustomAttributesData().Any(data => data.Constructor.DeclaringType == typeof(HighlightedAssemblyAttribute));
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Interfaces are checked for HighlightedInterfaceAttribute and all other types for
        /// HighlightedClassAttribute, ignoring inherited attributes.
        /// </summary>
        private static bool IsHighlightedType(Type type) {
            return type.IsInterface ? IsHighlightedType<HighlightedInterfaceAttribute>(type) : IsHighlightedType<HighlightedClassAttribute>(type);
        }

        private static bool IsHighlightedType<TAttibuteType>(Type type) {
            try {
                return type.GetCustomAttributes(typeof(TAttibuteType), false).Length != 0;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Public types are always visible, and nested public types take their container's
        /// visibility. Non-public types count only in project assemblies, where compiler-generated
        /// types are hidden. Example: in a project assembly, an internal class is visible and so is
        /// an internal class nested in it, but a private nested class fails the last check.
        /// </summary>
        private static bool IsVisibleType(Type type, bool projectAssembly) {
            if(type.IsPublic)
                return true;
            if(type.IsNestedPublic)
                return IsVisibleType(type.DeclaringType, projectAssembly);
            if(!projectAssembly)
                return false;
            if(IsCompilerGenerated(type))
                return false;
            if(!type.IsNested)
                return true;

            return (type.IsNestedAssembly || type.IsNestedFamORAssem) && IsVisibleType(type.DeclaringType, true);
        }
        /// <summary>
        /// A failure while reading attributes counts as not compiler generated.
        /// </summary>
        private static bool IsCompilerGenerated(Type type) {
            try {
                return type.GetCustomAttributes(typeof(CompilerGeneratedAttribute), false).Length != 0;
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Only concrete, unsealed, closed types deriving from DalratraReport can serve as a report
        /// base class.
        /// </summary>
        private static bool IsDalratraReportBaseClass(Type type) {
            return
                typeof(DalratraReport).IsAssignableFrom(type)
                && !type.IsAbstract
                && !type.IsSealed
                && !type.ContainsGenericParameters;
        }

        /// <summary>
        /// Excludes every type whose assembly shares the public key token of the DalratraReports
        /// assembly, so library types stay out of the list.
        /// </summary>
        static Predicate<Type> GetFilterPredicate() {
            byte[] designDxPublicKey = typeof(DalratraReport).Assembly.GetName().GetPublicKeyToken();
            return type => {
                byte[] publicKeyToken = type.Assembly.GetName().GetPublicKeyToken();

                return !designDxPublicKey.SequenceEqual(publicKeyToken);
            };
        }
    }
}
