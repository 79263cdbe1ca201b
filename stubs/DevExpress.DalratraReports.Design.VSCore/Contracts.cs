// Stand-in for DevExpress.DalratraReports.Design.VSCore's contracts (outside code, not served): the
// designer host's callbacks, the tool's launch settings and the data contracts that cross the pipe
// between the host and part 008 (ReportDesignExternalTool).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DevExpress.DalratraReports.Design.VSCore.DataContracts;
using DevExpress.DocumentServices.ServiceModel.DataContracts;

namespace DevExpress.DalratraReports.Design {
    public static class ExternalDesignerToolLauncher {
        /// <summary>Milliseconds the tool waits to reach the host's pipe.</summary>
        public static int OpenConnectionTimeout { get; set; } = 30000;
    }

    public static class ExternalDesignerToolHelper {
        public static string GetLogRootDirectory() =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DevExpress", "ReportDesignExternalTool", "Logs");
    }
}

namespace DevExpress.DalratraReports.Design.VSCore {
    public static class SystemHelper {
        /// <summary>The DevExpress install folder: DX_ROOT, else its default place under Program Files.</summary>
        public static string GetDevExpressRootDirectory() =>
            Environment.GetEnvironmentVariable("DX_ROOT") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "DevExpress 22.1", "Components");
    }

    /// <summary>A report given by its layout bytes and the name of its class.</summary>
    public class ReportLayoutIdentity : InstanceIdentity {
        public string TypeName { get; set; }
        public byte[] ReportLayout { get; set; }
    }

    /// <summary>What the designer host answers to the tool.</summary>
    public interface IDesignerClient {
        Task<bool> PingAsync();
        Task<string> GetProjectOutputDirectoryAsync();
        Task<ConnectionStringInformation> GetConnectionStringInfoAsync(string connectionName);
        Task<ConnectionStringInformation[]> GetConfigFileConnectionsAsync();
        Task AddPreviewErrorAsync(ErrorDataInfo error);
        Task ClearPreviewErrorsAsync();
        Task AddExportErrorAsync(ErrorDataInfo error);
        Task ClearExportErrorsAsync();
    }
}

namespace DevExpress.DalratraReports.Design.VSCore.DataContracts {
    public class ErrorDataInfo {
        public int Code { get; set; }
        public string Message { get; set; }
        public string Description { get; set; }
        public string ErrorSource { get; set; }
        public string ErrorType { get; set; }
    }
    public class ControlErrorDataInfo : ErrorDataInfo {
        public string ControlName { get; set; }
    }
    public class ScriptErrorDataInfo : ErrorDataInfo {
        public int Line { get; set; }
        public int Column { get; set; }
        public string Error { get; set; }
    }

    public class ConnectionStringInformation {
        public string Name { get; set; }
        public string ProviderName { get; set; }
        public string ConnectionString { get; set; }
    }

    public class EFConnectionParametersInfo {
        public string ConnectionString { get; set; }
        public string ConnectionStringName { get; set; }
        public string CustomAssemblyPath { get; set; }
        public string CustomContextName { get; set; }
        public string SourceTypeName { get; set; }
    }

    public class DesignerAssemblyInfo {
        public string Name { get; set; }
        public string AssemblyFullName { get; set; }
        public string Version { get; set; }
        public bool IsProjectAssembly { get; set; }
        public bool IsSolutionAssembly { get; set; }
        public bool IsHighlighted { get; set; }
    }

    public class DesignerTypeInfo {
        public DesignerAssemblyInfo AssemblyInfo { get; set; }
        public string FullName { get; set; }
        public string Name { get; set; }
        public string Namespace { get; set; }
        public string DeclaringTypeFullName { get; set; }
        public bool IsSolutionType { get; set; }
        public bool IsAbstract { get; set; }
        public bool IsEnum { get; set; }
        public bool IsGenericTypeDefinition { get; set; }
        public bool IsInterface { get; set; }
        public bool IsNested { get; set; }
        public bool IsSealed { get; set; }
        public bool IsHighlighted { get; set; }
        public bool IsVisible { get; set; }
        public bool IsXPObject { get; set; }
        public bool IsDalratraReportBaseClass { get; set; }
        public bool IsEFContext { get; set; }
    }

    /// <summary>An exception as data: its type, message, stack and inner exception.</summary>
    public class ExceptionData {
        public ExceptionData() { }
        public ExceptionData(Exception exception) {
            TypeName = exception.GetType().FullName;
            Message = exception.Message;
            StackTrace = exception.StackTrace;
            if(exception.InnerException != null)
                InnerException = new ExceptionData(exception.InnerException);
        }
        public string TypeName { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }
        public ExceptionData InnerException { get; set; }
    }
}

namespace DevExpress.DalratraReports.Design.VSCore.TypeInfoDiscovery {
    public interface IAssemblyProvider {
        Assembly RootAssembly { get; }
    }

    /// <summary>A type as the tool numbers it for the host.</summary>
    public class TypeId {
        public int Id { get; set; }
        public override bool Equals(object obj) => obj is TypeId other && other.Id == Id;
        public override int GetHashCode() => Id;
        public override string ToString() => "TypeId(" + Id + ")";
    }

    /// <summary>The runtime's basic type codes, plus the few value types they lack.</summary>
    public enum CoreType {
        Empty = TypeCode.Empty, Object = TypeCode.Object, DBNull = TypeCode.DBNull, Boolean = TypeCode.Boolean, Char = TypeCode.Char,
        SByte = TypeCode.SByte, Byte = TypeCode.Byte, Int16 = TypeCode.Int16, UInt16 = TypeCode.UInt16, Int32 = TypeCode.Int32,
        UInt32 = TypeCode.UInt32, Int64 = TypeCode.Int64, UInt64 = TypeCode.UInt64, Single = TypeCode.Single, Double = TypeCode.Double,
        Decimal = TypeCode.Decimal, DateTime = TypeCode.DateTime, String = TypeCode.String, Guid = 100, TimeSpan, DateTimeOffset
    }

    public class AttributeInfo {
        public string AttributeTypeName { get; set; }
        public object[] Arguments { get; set; }
    }

    public class RemotePropertyData {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string TypeName { get; set; }
        public bool IsList { get; set; }
        public bool IsComplex { get; set; }
    }

    /// <summary>A list of objects of a type, optionally through one of its members.</summary>
    public class ObjectOptions {
        public string TypeName { get; set; }
        public string DataMember { get; set; }
    }
    /// <summary>An Entity Framework context's entity set.</summary>
    public class EFOptions {
        public string ContextTypeName { get; set; }
        public string DataMember { get; set; }
    }
    public class XPObjectOptions {
        public string TypeName { get; set; }
    }
}

namespace DevExpress.DalratraReports.Design.VSCore.Helpers {
    public static class XafReflectionHelper {
        /// <summary>Full names of the root assembly's public classes assignable to the type named by options (all of them when options is empty).</summary>
        public static string[] GetTypeNames(Func<string, Type> resolveType, Assembly rootAssembly, string options) {
            if(rootAssembly == null)
                return new string[0];
            var baseType = string.IsNullOrWhiteSpace(options) ? typeof(object) : resolveType(options);
            if(baseType == null)
                return new string[0];
            return rootAssembly.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract && baseType.IsAssignableFrom(t)).Select(t => t.FullName).ToArray();
        }
    }
}

namespace DevExpress.DalratraReports.Design.VSCore.WizardServices {
    public interface IDataSourceWizardService { }
    public interface IRemoteReportWizardService { }

    public class RemoteParameterInfo {
        public string Name { get; set; }
        public string TypeName { get; set; }
    }

    public class RemoteMemberInfoBase {
        public string Name { get; set; }
        public bool Highlighted { get; set; }

        public static RemoteMemberInfoBase ToRemoteMemberInfo(DevExpress.DataAccess.ObjectBinding.ObjectMember member) {
            switch(member.MemberInfo) {
                case PropertyInfo property:
                    return new RemotePropertyInfo { Name = property.Name, TypeName = property.PropertyType.FullName, Highlighted = IsHighlighted(property) };
                case MethodInfo method:
                    return RemoteMethodInfo.ToRemoteMethodInfo(method);
                default:
                    throw new ArgumentException("Only properties and methods are bindable members.", nameof(member));
            }
        }
        protected static bool IsHighlighted(MemberInfo member) =>
            member.GetCustomAttributes(typeof(System.ComponentModel.DataObjectMethodAttribute), false).Length != 0;
        protected static RemoteParameterInfo[] ToParameters(ParameterInfo[] parameters) =>
            parameters.Select(p => new RemoteParameterInfo { Name = p.Name, TypeName = p.ParameterType.FullName }).ToArray();
    }
    public class RemotePropertyInfo : RemoteMemberInfoBase {
        public string TypeName { get; set; }
    }
    public class RemoteMethodInfo : RemoteMemberInfoBase {
        public string ReturnTypeName { get; set; }
        public RemoteParameterInfo[] Parameters { get; set; }
        public static RemoteMethodInfo ToRemoteMethodInfo(MethodInfo method) =>
            new RemoteMethodInfo { Name = method.Name, ReturnTypeName = method.ReturnType.FullName, Parameters = ToParameters(method.GetParameters()), Highlighted = IsHighlighted(method) };
    }
    public class RemoteCtorInfo : RemoteMemberInfoBase {
        public RemoteParameterInfo[] Parameters { get; set; }
        public static RemoteCtorInfo ToRemoteCtorInfo(ConstructorInfo ctor) =>
            new RemoteCtorInfo { Name = ctor.DeclaringType.Name, Parameters = ToParameters(ctor.GetParameters()), Highlighted = IsHighlighted(ctor) };
    }
}

namespace DevExpress.DalratraReports.Design.VSCore.WizardServices.RemoteConnection {
    public interface IRemoteMongoDBService { }
    public interface IRemoteDbConnectionsService { }
    public interface IRemoteDBSchemaProvider { }
    public interface IRemoteColumnarDataLoader { }
}

namespace DevExpress.DalratraReports.Design.Communication {
    public interface ICollectionDataSourceTypeNamesProvider {
        string[] GetObjectTypeNames(string options);
    }
}
