// Stand-in for DevExpress.DataAccess' type discovery, object binding and Entity Framework helpers
// (outside code, not served): plain reflection over the types a caller hands in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using DevExpress.Data.Entity;
using DevExpress.DataAccess.Sql;
using DevExpress.Entity.Model;
using DevExpress.Entity.ProjectModel;
using DevExpress.Xpo.DB;

namespace DevExpress.Entity.ProjectModel {
    public interface IDXTypeInfo {
        string FullName { get; }
        string NamespaceName { get; }
        bool IsSolutionType { get; }
        Type ResolveType();
    }
    public interface IDXAssemblyInfo {
        string Name { get; }
        string AssemblyFullName { get; }
        bool IsProjectAssembly { get; }
        bool IsSolutionAssembly { get; }
        IEnumerable<IDXTypeInfo> TypesInfo { get; }
    }
    public interface ISolutionTypesProvider {
        IEnumerable<IDXAssemblyInfo> ActiveProjectTypes { get; }
    }
}

namespace DevExpress.Entity.Model {
    public interface IContainerInfo {
        string FullName { get; }
        IDXAssemblyInfo Assembly { get; }
    }
}

namespace DevExpress.DataAccess.Native {
    /// <summary>Solution types given by a selector, grouped by assembly; the active project's assembly is marked.</summary>
    public class RuntimeSolutionTypesProvider : ISolutionTypesProvider {
        readonly Func<IEnumerable<Type>> typesSelector;
        public RuntimeSolutionTypesProvider(Func<IEnumerable<Type>> typesSelector) { this.typesSelector = typesSelector; }

        protected virtual string GetActiveProjectAssemblyFullName() => Assembly.GetEntryAssembly()?.FullName;

        public IEnumerable<IDXAssemblyInfo> ActiveProjectTypes {
            get {
                string active = GetActiveProjectAssemblyFullName();
                return typesSelector().GroupBy(t => t.Assembly)
                    .Select(g => new DXAssemblyInfo(g.Key, g.Key.FullName == active, g.ToList())).ToList();
            }
        }
    }

    class DXAssemblyInfo : IDXAssemblyInfo {
        public DXAssemblyInfo(Assembly assembly, bool isProject, List<Type> types) {
            Name = assembly.GetName().Name;
            AssemblyFullName = assembly.FullName;
            IsProjectAssembly = isProject;
            TypesInfo = types.Select(t => (IDXTypeInfo)new DXTypeInfo(t)).ToList();
        }
        public string Name { get; }
        public string AssemblyFullName { get; }
        public bool IsProjectAssembly { get; }
        public bool IsSolutionAssembly => true;
        public IEnumerable<IDXTypeInfo> TypesInfo { get; }
    }

    class DXTypeInfo : IDXTypeInfo {
        readonly Type type;
        public DXTypeInfo(Type type) { this.type = type; }
        public string FullName => type.FullName;
        public string NamespaceName => type.Namespace;
        public bool IsSolutionType => true;
        public Type ResolveType() => type;
    }

    public static class EntityServiceHelper {
        /// <summary>The loadable types of an assembly that pass the filter.</summary>
        public static IEnumerable<Type> GetTypes(Assembly assembly, Predicate<Type> filter) {
            Type[] types;
            try {
                types = assembly.GetTypes();
            } catch(ReflectionTypeLoadException e) {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types.Where(t => filter == null || filter(t));
        }
    }
}

namespace DevExpress.DataAccess.Native.EntityFramework {
    /// <summary>Finds Entity Framework contexts among solution types: classes deriving from DbContext or ObjectContext.</summary>
    public class DataAccessEntityFrameworkModel {
        readonly ISolutionTypesProvider solutionTypesProvider;
        public DataAccessEntityFrameworkModel(ISolutionTypesProvider solutionTypesProvider) { this.solutionTypesProvider = solutionTypesProvider; }

        public static bool IsContext(Type type) {
            for(var t = type?.BaseType; t != null; t = t.BaseType)
                if(t.Name == "DbContext" || t.Name == "ObjectContext")
                    return true;
            return false;
        }

        public IEnumerable<IContainerInfo> GetContainersInfo() =>
            solutionTypesProvider.ActiveProjectTypes
                .SelectMany(a => a.TypesInfo.Where(t => !t.ResolveType().IsAbstract && IsContext(t.ResolveType())).Select(t => new ContainerInfo(t.FullName, a)))
                .ToList();

        class ContainerInfo : IContainerInfo {
            public ContainerInfo(string fullName, IDXAssemblyInfo assembly) { FullName = fullName; Assembly = assembly; }
            public string FullName { get; }
            public IDXAssemblyInfo Assembly { get; }
        }
    }
}

namespace DevExpress.DataAccess.Wizard.Native {
    public static class XPObjectFilterHelper {
        /// <summary>True for persistent XPO classes: those deriving from PersistentBase.</summary>
        public static bool TypeFilter(IDXTypeInfo info) {
            for(var t = info.ResolveType()?.BaseType; t != null; t = t.BaseType)
                if(t.Name == "PersistentBase")
                    return true;
            return false;
        }
    }
}

namespace DevExpress.DataAccess.ObjectBinding {
    [AttributeUsage(AttributeTargets.Assembly)]
    public class HighlightedAssemblyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class HighlightedClassAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Interface)]
    public class HighlightedInterfaceAttribute : Attribute { }

    /// <summary>A bindable property or method of an object.</summary>
    public class ObjectMember {
        public ObjectMember(MemberInfo memberInfo) { MemberInfo = memberInfo; }
        public MemberInfo MemberInfo { get; }
        public string Name => MemberInfo.Name;
        public MemberTypes MemberType => MemberInfo.MemberType;
    }
}

namespace DevExpress.DataAccess.Native.ObjectBinding {
    public static class ObjectDataSourceFillHelper {
        /// <summary>An instance to read members from: built by the default constructor, or left uninitialized.</summary>
        public static object CreateInstanceForSchema(Type type) {
            if(type.IsAbstract || type.IsInterface)
                return null;
            return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : FormatterServices.GetUninitializedObject(type);
        }
        public static IEnumerable<DevExpress.DataAccess.ObjectBinding.ObjectMember> GetItemMembers(object item) {
            if(item == null)
                return Enumerable.Empty<DevExpress.DataAccess.ObjectBinding.ObjectMember>();
            var type = item.GetType();
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0).Cast<MemberInfo>();
            var methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(m => !m.IsSpecialName).Cast<MemberInfo>();
            return properties.Concat(methods).Select(m => new DevExpress.DataAccess.ObjectBinding.ObjectMember(m)).ToList();
        }
    }
}

namespace DevExpress.DataAccess.EntityFramework {
    public class EFConnectionParameters {
        public string ConnectionString { get; set; }
        public string ConnectionStringName { get; set; }
        public string CustomAssemblyPath { get; set; }
        public string CustomContextName { get; set; }
        public Type Source { get; set; }
    }

    /// <summary>A connection to an Entity Framework context; its schema is the context's entity sets.</summary>
    public class EFDataConnection {
        public EFDataConnection(string name, EFConnectionParameters parameters) {
            Name = name;
            ConnectionParameters = parameters;
        }
        public string Name { get; }
        public EFConnectionParameters ConnectionParameters { get; }
        public ISolutionTypesProvider SolutionTypesProvider { get; set; }
        public IConnectionStringsProvider ConnectionStringsProvider { get; set; }
        public bool IsConnected { get; private set; }

        Type ContextType => ConnectionParameters.Source
            ?? SolutionTypesProvider?.ActiveProjectTypes.SelectMany(a => a.TypesInfo).Select(t => t.ResolveType()).FirstOrDefault(t => t.Name == ConnectionParameters.CustomContextName);

        /// <summary>Finds the context type and, for a named connection, its connection string from the provider.</summary>
        public void Open() {
            // Open only finds the context type and fills in a named connection string. No context
            // object is created and no database is reached here, whereas the library's Open
            // creates the context and opens its connection.
            var context = ContextType;
            if(context == null || !DevExpress.DataAccess.Native.EntityFramework.DataAccessEntityFrameworkModel.IsContext(context))
                throw new InvalidOperationException("The Entity Framework context type is not found.");
            string name = ConnectionParameters.ConnectionStringName;
            if(string.IsNullOrEmpty(ConnectionParameters.ConnectionString) && !string.IsNullOrEmpty(name))
                ConnectionParameters.ConnectionString = ConnectionStringsProvider?.GetConnectionString(name)
                    ?? throw new InvalidOperationException("The connection string '" + name + "' is not found.");
            IsConnected = true;
        }
        public void Close() { IsConnected = false; }

        public DBSchema GetDBSchema() {
            if(!IsConnected)
                throw new InvalidOperationException("The connection is not open.");
            var tables = ContextType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.PropertyType.IsGenericType && typeof(IEnumerable).IsAssignableFrom(p.PropertyType))
                .Select(p => new DBTable(p.Name) {
                    Columns = p.PropertyType.GetGenericArguments()[0].GetProperties().Select(c => new DBColumn { Name = c.Name, ColumnType = c.PropertyType.Name }).ToList()
                }).ToArray();
            return new DBSchema(tables, new DBTable[0], new DBStoredProcedure[0]);
        }
    }
}
