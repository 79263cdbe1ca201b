/*
 * Answers the report wizard's queries about types and data connections. It resolves type names
 * through the typed-list provider and reflects over the resolved types to report bindable members,
 * properties, methods, constructors and the methods that qualify as EF stored procedures. It opens
 * EF connections to test them or to export their schema as XML bytes. It collects designer type
 * infos through a TypeInfoCollector taken from the default service container. The lookups for a
 * single named type throw when the name cannot be resolved, while type info collection uses the
 * non-throwing resolver.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Entity;
using DevExpress.DataAccess.Native.MongoDB;
using DevExpress.Entity.ProjectModel;
using DevExpress.DalratraPrinting.Native;
using DevExpress.DalratraReports.Design.VSCore.DataContracts;
using DevExpress.DalratraReports.Design.VSCore.Helpers;
using DevExpress.DalratraReports.Design.VSCore.TypeInfoDiscovery;
using DevExpress.DalratraReports.Design.VSCore.WizardServices;
using DevExpress.Utils;
using DevExpress.DalratraReports.Service.Native;
using DevExpress.DalratraReports.Service.Native.ServiceContainer;
using DevExpress.DataAccess;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Native.ObjectBinding;
using DevExpress.DataAccess.Native.Sql;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.DataAccess.EntityFramework;
using DevExpress.DataAccess.MongoDB;
using DevExpress.DataAccess.Sql;
using DevExpress.DalratraReports.Design.Tool.Services.LoggerProviders;
using ReportDesignExternalTool.Services;

using IDataSourceWizardService = DevExpress.DalratraReports.Design.VSCore.WizardServices.IDataSourceWizardService;
using ServiceContainer = DevExpress.DalratraReports.Service.Native.ServiceContainer;

namespace DevExpress.DalratraReports.Design.Tool.Services {
	public class ReportWizardService : IDataSourceWizardService, IRemoteReportWizardService {
		readonly TypedListProvider typedListProvider;
		readonly IAssemblyProvider assemblyProvider;
		static readonly ILog log = LogManager.GetLogger(typeof(ReportWizardService));

		public ReportWizardService(TypedListProvider typedListProvider, DepsAssemblyProvider assemblyProvider) {
			this.typedListProvider = typedListProvider;
			this.assemblyProvider = assemblyProvider;
		}

		/// <summary>
		/// Builds a schema instance of the type and returns true when the instance exposes at least
		/// one member.
		/// </summary>
		public bool TypeHasBindableMembers(string typeName) {
			var type = GetType(typeName, throwOnError: true);
			object item = ObjectDataSourceFillHelper.CreateInstanceForSchema(type);
			var members = ObjectDataSourceFillHelper.GetItemMembers(item);
			return members.Any();
		}

		public RemotePropertyInfo[] GetTypeProperties(string typeName) {
			var members = GetTypeMembers(typeName);
			// Only members whose MemberType is Property are kept. Cast throws if the conversion of
			// one of them yields a type other than RemotePropertyInfo.
			return members.Where(x => x.MemberType == MemberTypes.Property)
			       .Select(RemoteMemberInfoBase.ToRemoteMemberInfo)
			       .Cast<RemotePropertyInfo>()
			       .ToArray();
		}

		public RemoteMethodInfo[] GetTypeMethods(string typeName) {
			var members = GetTypeMembers(typeName);
			return members.Where(x => x.MemberType == MemberTypes.Method)
			       .Select(RemoteMemberInfoBase.ToRemoteMemberInfo)
			       .Cast<RemoteMethodInfo>()
			       .ToArray();
		}
		public RemoteCtorInfo GetTypeDefaultCtor(string typeName) {
			var ctors = GetTypeCtors(typeName);
			// The highlighted constructor is preferred. Otherwise the first in parameter-count
			// order, meaning the one with the fewest parameters, is returned, and null is returned
			// when the type has no public constructors.
			return ctors.FirstOrDefault(x => x.Highlighted) ?? ctors.FirstOrDefault();
		}
		public RemoteCtorInfo[] GetTypeCtors(string typeName) {
			var type = GetType(typeName, throwOnError: true);
			// OrderBy is stable, so constructors with equal parameter counts keep the order
			// reflection gives them.
			var ctors = type.GetConstructors().OrderBy(i => i.GetParameters().Length);
			return ctors.Select(RemoteCtorInfo.ToRemoteCtorInfo).ToArray();
		}
		ObjectMember[] GetTypeMembers(string typeName) {
			var type = GetType(typeName, throwOnError: true);
			object item = ObjectDataSourceFillHelper.CreateInstanceForSchema(type);
			var members = ObjectDataSourceFillHelper.GetItemMembers(item);
			return members.ToArray();
		}

		/// <summary>
		/// The connection is closed in the finally block even when Open throws. The result is
		/// IsConnected as read before closing.
		/// </summary>
		public bool OpenEFConnection(EFConnectionParametersInfo parametersInfo) {
			var connection = CreateEFConnection(parametersInfo);
			try {
				connection.Open();
				return connection.IsConnected;
			} finally {
				connection.Close();
			}
		}

		/// <summary>
		/// Opens the connection, saves the database schema to a memory stream and returns the
		/// stream's bytes. The connection is closed even when a step fails.
		/// </summary>
		public byte[] GetEFDBSChema(EFConnectionParametersInfo parametersInfo) {
			var connection = CreateEFConnection(parametersInfo);
			try {
				connection.Open();
				var schema = connection.GetDBSchema();
				using(var ms = new MemoryStream()) {
					schema.SaveToXml(ms);
					return ms.ToArray();
				}
			} finally {
				connection.Close();
			}
		}

		public RemoteMethodInfo[] GetEFStoredProcedures(string typeName) {
			var type = GetType(typeName, throwOnError: true);
			// Only public instance methods declared on the type itself are considered.
			// Special-name methods such as property accessors are dropped, and a method is kept
			// when its return type implements IEnumerable. For example, methods returning List<T>
			// or string qualify, while a method declared to return IEnumerable itself does not,
			// because GetInterfaces does not list the type itself.
			var methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			return methods
				.Where(m => !m.IsSpecialName && m.ReturnType.GetInterfaces().Any(i => i == typeof(System.Collections.IEnumerable)))
				.Select(RemoteMethodInfo.ToRemoteMethodInfo)
				.ToArray();
		}

		public byte[] GetEFDBSchema(EFConnectionParametersInfo parametersInfo) {
			var connection = CreateEFConnection(parametersInfo);
			try {
				connection.Open();
				var schema = connection.GetDBSchema();
				using(var ms = new MemoryStream()) {
					schema.SaveToXml(ms);
					return ms.ToArray();
				}
			} finally {
				connection.Close();
			}
		}
		
		public DesignerTypeInfo[] GetTypeInfos(string[] solutionTypes) {
			// The collector is resolved from the default container on every call. The non-throwing
			// GetType is passed as its resolver, so unresolved names produce warnings in the log
			// and no exception.
			var reportTypeInfoCollector = ServiceContainer.DefaultContainer.Current.Resolve<TypeInfoCollector>();
			return reportTypeInfoCollector.Collect(solutionTypes, assemblyProvider, GetType).ToArray();
		}

		public DesignerTypeInfo[] GetReportTypeInfos(string[] solutionTypes) {
			var reportTypeInfoCollector = ServiceContainer.DefaultContainer.Current.Resolve<TypeInfoCollector>();
			var allReportTypes = reportTypeInfoCollector.Collect(solutionTypes, assemblyProvider, GetType);
			// Keeps only the type infos that are flagged as report base classes.
			return allReportTypes.Where(x => x.IsDalratraReportBaseClass).ToArray();
		}

		Type GetType(string typeName) {
			return this.GetType(typeName, throwOnError: false);
		}

		/// <summary>
		/// A null resolution is always logged as a warning. An exception is thrown only when
		/// throwOnError is set, and otherwise null is returned.
		/// </summary>
		Type GetType(string typeName, bool throwOnError) {
			var res = typedListProvider.ResolveType(typeName);
			if(res == null) {
				log.Warn("DataSourceWizardService: GetType('" + typeName + "') return NULL");
				if(throwOnError) {
					throw new Exception("Could not resolve type '" + typeName + "'.");
				}
			}
			return res;
		}
		static EFDataConnection CreateEFConnection(EFConnectionParametersInfo parametersInfo) {
			var connectionParameters = new EFConnectionParameters() {
				ConnectionString = parametersInfo.ConnectionString,
				ConnectionStringName = parametersInfo.ConnectionStringName,
				CustomAssemblyPath = parametersInfo.CustomAssemblyPath,
				CustomContextName = parametersInfo.CustomContextName,
				Source = Type.GetType(parametersInfo.SourceTypeName, false),
			};
			// When the source type name does not resolve, Source is null and the solution types
			// provider yields no types.
			var assemblyTypes = connectionParameters.Source?.Assembly?.GetTypes() ?? Enumerable.Empty<Type>();
			var solutionTypesProvider = new RuntimeSolutionTypesProvider(() => assemblyTypes);
			// The connection strings provider comes from the default container and is attached to
			// the new connection.
			var connectionStringsProvider = ServiceContainer.DefaultContainer.Current.GetService<IConnectionStringsProvider>();
			return new EFDataConnection("connection", connectionParameters) {
				SolutionTypesProvider = solutionTypesProvider,
				ConnectionStringsProvider = connectionStringsProvider
			};
		}
	}
}
