/*
 * Exposes the designer server contract, forwarding most calls to one of several backing services,
 * each created on first use and then reused for the life of this object. Each forwarding method
 * packs its arguments into an object array and hands it to ExecuteMethod. ExecuteMethod takes the
 * caller's own member name, finds and invokes a public method with that name on the service's
 * runtime type, and returns the result as an already completed task. Failures are logged,
 * unwrapped from reflection, turned into an exception carrying JSON text, and rethrown. The type,
 * typed-list, wizard and collection-name providers share one assembly provider, which is built
 * from VSReportDesigner and filled by SetProjectDepsJsonFilesAsync.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Threading.Tasks;
using DevExpress.DalratraReports.Design;
using DevExpress.DalratraReports.Design.Communication;
using DevExpress.DalratraReports.Design.Tool.Services;
using DevExpress.DalratraReports.Design.VSCore;
using DevExpress.DalratraReports.Design.VSCore.DataContracts;
using DevExpress.DalratraReports.Design.VSCore.TypeInfoDiscovery;
using DevExpress.DalratraReports.Service.Native;
using Newtonsoft.Json;
using DevExpress.DataAccess.Sql;
using DevExpress.Xpo.DB;
using DevExpress.DataAccess.Native;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.DocumentServices.ServiceModel.DataContracts;
using DevExpress.DocumentServices.ServiceModel.DataContracts.Native;
using ReportDesignExternalTool.ReportService;
using DevExpress.Xpo;
using DevExpress.DalratraReports.Design.VSCore.WizardServices;
using PropertyAttributes = System.Reflection.PropertyAttributes;

namespace ReportDesignExternalTool.Communication {
    /// <summary>
    /// Interface members reach service methods only by name. Renaming a method here or on a target
    /// service changes which target is looked up, and the mismatch shows up at run time, not at
    /// compile time.
    /// </summary>
    class DesignerServerImplementation : IDesignerServer {
        /// <summary>
        /// Backing fields for the lazily created services below; each stays null until its property
        /// is first read.
        /// </summary>
        DesignerReportService reportService;
        DepsAssemblyProvider assemblyProvider;
        TypeInfoProvider typeInfoProvider;
        TypedListProvider typedListProvider;
        ReportWizardService reportWizardService;
        ICollectionDataSourceTypeNamesProvider collectionDataSourceTypeNamesProvider;
        RemoteDbConnectionsService dbConnectionsService;
        RemoteMongoDBService mongoDbService;
        static readonly ILog log = LogManager.GetLogger(typeof(DesignerServerImplementation));
        /// <summary>
        /// Names of callers whose arguments or results carry connection strings, passwords or other
        /// credentials. ExecuteMethod checks the caller name against this set and skips
        /// LogParameters and LogResult for matches. It still logs the elapsed time and any
        /// exception. nameof keeps the entries in step with renames of these members.
        /// </summary>
        static readonly HashSet<string> methodsWithSecrets = new HashSet<string> {
            nameof(GetDatabases), nameof(CreateConnection), nameof(CreateConnectionByParameters),
            nameof(GetConnectionString), nameof(SetConnectionString), nameof(MongoDBGetConnectionString),
            nameof(ValidateMongoDBConnectionString), nameof(CreateMongoDBClient), nameof(CreateMongoDBClientByParameters)
        };

        /// <summary>
        /// The string array is wrapped as one element of the argument array, so the target receives
        /// it as a single parameter rather than spread over several.
        /// </summary>
        public Task<DesignerTypeInfo[]> GetReportTypeInfos(string[] solutionTypes) {
            return ExecuteMethod<DesignerTypeInfo[]>(ReportWizardService, new object[] { solutionTypes });
        }

        /// <summary>
        /// Read only when AssemblyProvider is first created, so it has to be set before the first
        /// type, typed-list, wizard or collection-name call. Assigning it later does not reach the
        /// provider already built.
        /// </summary>
        public IDesignerClient VSReportDesigner { get; set; }

        /// <summary>
        /// Answers without touching any service or the reflection path, so it succeeds even before
        /// any setup call.
        /// </summary>
        public Task<bool> PingAsync() {
            return Task.FromResult(true);
        }

        #region Report
        /// <summary>
        /// Has no dependencies on the other services and is created on the first report, build,
        /// print or export call.
        /// </summary>
        DesignerReportService ReportService =>
            reportService ?? (reportService = new DesignerReportService());

        public Task<ReportParameterContainer> GetReportParametersByReportLayout(ReportLayoutIdentity identity) {
            return ExecuteMethod<ReportParameterContainer>(ReportService, new object[] { identity });
        }

        /// <summary>
        /// The returned DocumentId is what GetBuildStatus, GetPage, StartPrint, StartExport and
        /// ClearDocument later take. This class only passes it through, so any mapping from id to
        /// document lives in the report service.
        /// </summary>
        public Task<DocumentId> StartBuildByReportLayout(ReportLayoutIdentity identity, ReportBuildArgs buildArgs) {
            return ExecuteMethod<DocumentId>(ReportService, new object[] { identity, buildArgs });
        }

        public Task StopBuild(DocumentId documentId) {
            return ExecuteMethod(ReportService, new object[] { documentId });
        }

        public Task<BuildStatus> GetBuildStatus(DocumentId documentId) {
            return ExecuteMethod<BuildStatus>(ReportService, new object[] { documentId });
        }

        public Task<string> GetPage(DocumentId documentId, int pageIndex, PageCompatibility compatibility) {
            return ExecuteMethod<string>(ReportService, new object[] { documentId, pageIndex, compatibility });
        }

        /// <summary>
        /// The index array travels as one argument. Only its type name reaches the log, because an
        /// array's ToString does not list its elements.
        /// </summary>
        public Task<byte[]> GetPages(DocumentId documentId, int[] pageIndexes, PageCompatibility compatibility) {
            return ExecuteMethod<byte[]>(ReportService, new object[] { documentId, pageIndexes, compatibility });
        }

        public Task<DocumentData> GetDocumentData(DocumentId documentId) {
            return ExecuteMethod<DocumentData>(ReportService, new object[] { documentId });
        }

        /// <summary>
        /// The returned PrintId is passed unchanged to StopPrint, GetPrintStatus and
        /// GetPrintDocument.
        /// </summary>
        public Task<PrintId> StartPrint(DocumentId documentId, PageCompatibility compatibility) {
            return ExecuteMethod<PrintId>(ReportService, new object[] { documentId, compatibility });
        }

        public Task StopPrint(PrintId printId) {
            return ExecuteMethod(ReportService, new object[] { printId });
        }

        public Task<PrintStatus> GetPrintStatus(PrintId printId) {
            return ExecuteMethod<PrintStatus>(ReportService, new object[] { printId });
        }

        /// <summary>
        /// The stream is returned as is and is not disposed here, so the caller owns it. Only its
        /// ToString text is logged.
        /// </summary>
        public Task<Stream> GetPrintDocument(PrintId printId) {
            return ExecuteMethod<Stream>(ReportService, new object[] { printId });
        }

        public Task<ParameterLookUpValues[]> GetLookUpValuesByReportLayout(ReportLayoutIdentity identity, ReportParameter[] parameterValues, string[] requiredParameterPaths) {
            return ExecuteMethod<ParameterLookUpValues[]>(ReportService, new object[] { identity, parameterValues, requiredParameterPaths });
        }

        /// <summary>
        /// Uses the non-generic ExecuteMethod, so whatever the target returns is discarded and not
        /// logged.
        /// </summary>
        public Task ClearDocument(DocumentId documentId) {
            return ExecuteMethod(ReportService, new object[] { documentId });
        }

        #endregion
        #region DevExpress.DalratraReports.Native.Services
        /// <summary>
        /// The ExportId result feeds GetExportStatus and the two GetExportedDocument members below.
        /// </summary>
        public Task<ExportId> StartExport(DocumentId documentId, DocumentExportArgs exportArgs) {
            return ExecuteMethod<ExportId>(ReportService, new object[] { documentId, exportArgs });
        }
        public Task<ExportStatus> GetExportStatus(ExportId exportId) {
            return ExecuteMethod<ExportStatus>(ReportService, new object[] { exportId });
        }
        public Task<Stream> GetExportedDocument(ExportId exportId) {
            return ExecuteMethod<Stream>(ReportService, new object[] { exportId });
        }
        /// <summary>
        /// Same ExportId as GetExportedDocument, but the content comes back as a byte array instead
        /// of a stream.
        /// </summary>
        public Task<byte[]> GetExportedDocumentAsBytes(ExportId exportId) {
            return ExecuteMethod<byte[]>(ReportService, new object[] { exportId });
        }

        #endregion
        #region CommonTypeInfoDiscovery
        /// <summary>
        /// Built once with whatever VSReportDesigner holds at that moment and with the class-wide
        /// logger. It is shared by TypeInfoProvider, TypedListProvider, ReportWizardService and
        /// CollectionDataSourceTypeNamesProvider.
        /// </summary>
        private DepsAssemblyProvider AssemblyProvider =>
            assemblyProvider ?? (assemblyProvider = new DepsAssemblyProvider(VSReportDesigner, log));

        /// <summary>
        /// Gets its own logger named after TypeInfoProvider instead of the class-wide one.
        /// </summary>
        private TypeInfoProvider TypeInfoProvider =>
            typeInfoProvider ?? (typeInfoProvider = new TypeInfoProvider(AssemblyProvider, LogManager.GetLogger(typeof(TypeInfoProvider))));

        /// <summary>
        /// Does not go through ExecuteMethod, so exceptions reach the caller as thrown, with no
        /// JSON wrapping and no parameter logging. It is the only member here that actually awaits,
        /// and the logged time covers the whole initialization.
        /// </summary>
        public async Task SetProjectDepsJsonFilesAsync(List<String> projectDepsFilePaths) {
            var sw = Stopwatch.StartNew();

            await AssemblyProvider.InitializeAsync(projectDepsFilePaths);

            LogElapsed(sw.Elapsed);
        }

        public Task SetDataDirectoryAsync(string dataDirectory) {
            var sw = Stopwatch.StartNew();

            // Sets the AppDomain data slot that ADO.NET substitutes for |DataDirectory| in
            // connection strings. The path is also written to the log as plain text.
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
            LogElapsed(sw.Elapsed, $"DataDirectory = '{dataDirectory}'. ");

            return Task.CompletedTask;
        }

        public Task SetBaseDirectoryAsync(string baseDirectory) {
            var sw = Stopwatch.StartNew();

            // Stores the path under the DXResourceDirectory AppDomain key, although the member and
            // the log message call it BaseDirectory.
            AppDomain.CurrentDomain.SetData("DXResourceDirectory", baseDirectory);
            LogElapsed(sw.Elapsed, $"BaseDirectory = '{baseDirectory}'. ");

            return Task.CompletedTask;
        }


        /// <summary>
        /// methodName is filled in by the compiler with the calling member's name. Calling this
        /// from anywhere but a method whose name matches the target's method therefore looks up the
        /// wrong name. The body runs synchronously on the caller's thread, and the returned task is
        /// already complete.
        /// </summary>
        Task<T> ExecuteMethod<T>(object obj, object[] parameters, [CallerMemberName]string methodName = null) {
            var sw = Stopwatch.StartNew();
            try {
                // GetMethod(string) sees only public methods. If the target has two overloads with
                // that name it throws AmbiguousMatchException. If it has none it returns null, and
                // Invoke then throws NullReferenceException. The catch below handles both cases.
                var mi = obj.GetType().GetMethod(methodName);
                // The argument array must match the target's parameter count, order and types, or
                // Invoke throws. Exceptions thrown inside the target arrive wrapped in
                // TargetInvocationException.
                var result = mi.Invoke(obj, parameters);

                // A null result, from a void target or a null reference, becomes default(T). For
                // example, T = int yields 0 and T = bool yields false.
                if(result != null) {
                    if(!methodsWithSecrets.Contains(methodName))
                        LogResult(result);
                    // The cast unboxes value types and throws InvalidCastException if the runtime
                    // type differs from T. The catch below turns that into a remote exception.
                    return Task.FromResult((T)result);
                }
                return Task.FromResult(default(T));
            } catch(Exception ex) {
                // Because the method is not async, the rethrown exception leaves the call itself
                // rather than coming back as a faulted task. Callers that await still observe it
                // the same way.
                log.Error($"ExecuteMethod<T>.{methodName}: Exception: {ex}");
                throw GetRemoteException(ex);
            } finally {
                // Runs after both success and failure, so the arguments are logged even when the
                // call threw. The elapsed time includes result logging.
                if(!methodsWithSecrets.Contains(methodName))
                    LogParameters(parameters);
                log.Info($"ExecuteMethod<T>_{obj.GetType().Name}.{methodName}. Elapsed = '{sw.Elapsed}'");
            }
        }

        /// <summary>
        /// Same lookup, error handling and timing as the generic version, but the target's return
        /// value is dropped and never logged.
        /// </summary>
        Task ExecuteMethod(object obj, object[] parameters, [CallerMemberName]string methodName = null) {
            var sw = Stopwatch.StartNew();
            try {
                var mi = obj.GetType().GetMethod(methodName);
                mi.Invoke(obj, parameters);

                return Task.CompletedTask;
            } catch(Exception ex) {
                log.Error($"ExecuteMethod.{methodName}: Exception: {ex}");
                throw GetRemoteException(ex);
            } finally {
                if(!methodsWithSecrets.Contains(methodName))
                    LogParameters(parameters);
                
                log.Info($"ExecuteMethod_{obj.GetType().Name}.{methodName}. Elapsed = '{sw.Elapsed}'");
            }
        }

        /// <summary>
        /// Builds the single exception type that leaves this server. The original exception is not
        /// attached as an inner exception; its details survive only in the message text.
        /// </summary>
        Exception GetRemoteException(Exception originalException) {
            // Strips the one wrapping layer that MethodInfo.Invoke adds, so the message describes
            // the target's own failure. Other exceptions, such as a failed cast, are kept as they
            // are.
            Exception ex = (originalException is TargetInvocationException)
                ? originalException.InnerException
                : originalException;

            string exceptionString;
            try {
                // If building or serializing ExceptionData throws, the plain ToString text is sent
                // instead, so a message is still produced.
                var data = new ExceptionData(ex);
                exceptionString = JsonConvert.SerializeObject(data);
            } catch {
                exceptionString = ex.ToString();
            }

            return new Exception(exceptionString);
        }

        /// <summary>
        /// Concatenates the entries with no separator between them. For example, arguments {5,
        /// null} log as parameters[0]='5'parameters[1]=''.
        /// </summary>
        void LogParameters(object[] parameters) {
            string prms = string.Empty;
            for(int i = 0; i < parameters.Length; i++) {
                // A null argument shows as empty quotes. Arrays and other types without their own
                // ToString show only their type name.
                prms += $"parameters[{i}]='{ parameters[i]?.ToString()}'";
            }
            // A call with no arguments, such as CheckMongoDBDependency, writes no parameter line
            // at all.
            if(!string.IsNullOrWhiteSpace(prms)) {
                log.Info(prms);
            }
        }

        void LogResult(object obj) {
            log.Info($"Result='{obj}'");
        }

        /// <summary>
        /// Static, so it can serve the Set* methods directly. The caller name comes from
        /// CallerMemberName, giving lines such as "SetDataDirectoryAsync: DataDirectory = 'x'.
        /// Elapsed = '...'".
        /// </summary>
        static void LogElapsed(TimeSpan elapsed, string additionalData = "", [CallerMemberName]string methodName = null) {
            log.Info(methodName + $": {additionalData}Elapsed = '{elapsed}'.");
        }

        #endregion
        #region TypedListProvider
        /// <summary>
        /// Built on the shared assembly provider and the class-wide logger.
        /// </summary>
        TypedListProvider TypedListProvider =>
            typedListProvider ?? (typedListProvider = new TypedListProvider(AssemblyProvider, log));

        /// <summary>
        /// Reading this property may also create TypedListProvider and AssemblyProvider if neither
        /// exists yet, so the same VSReportDesigner precondition applies.
        /// </summary>
        ReportWizardService ReportWizardService =>
            reportWizardService ?? (reportWizardService = new ReportWizardService(TypedListProvider, AssemblyProvider));

        /// <summary>
        /// Declared as the interface, but reflection looks up GetObjectTypeNames on the concrete
        /// CollectionDataSourceTypeNamesProvider, so the method must be public there.
        /// </summary>
        ICollectionDataSourceTypeNamesProvider CollectionDataSourceTypeNamesProvider =>
            collectionDataSourceTypeNamesProvider ?? (collectionDataSourceTypeNamesProvider = new CollectionDataSourceTypeNamesProvider(AssemblyProvider, TypedListProvider));

        public Task<string[]> GetObjectTypeNames(string options) {
            return ExecuteMethod<string[]>(CollectionDataSourceTypeNamesProvider, new object[] { options });
        }

        /// <summary>
        /// The int result is the typeListId that GetItemProperties and GetListName take later. This
        /// class forwards it untouched.
        /// </summary>
        public Task<int> CreateTypedList(ObjectOptions options) {
            return ExecuteMethod<int>(TypedListProvider, new object[] { options });
        }

        public Task<int> CreateEFTypedList(EFOptions options) {
            return ExecuteMethod<int>(TypedListProvider, new object[] { options });
        }

        public Task<int> CreateXPObjectTypedList(XPObjectOptions options) {
            return ExecuteMethod<int>(TypedListProvider, new object[] { options });
        }

        /// <summary>
        /// Each of the four Create*TypedList members carries a distinct name. That lets GetMethod
        /// resolve each one to a single target method, whatever the option type.
        /// </summary>
        public Task<int> CreateCommonTypedList(string options) {
            return ExecuteMethod<int>(TypedListProvider, new object[] { options });
        }

        /// <summary>
        /// Goes to TypedListProvider; the TypeId-based variant below goes to TypeInfoProvider
        /// instead.
        /// </summary>
        public Task<string> GetAssemblyQualifiedName(string typeName) {
            return ExecuteMethod<string>(TypedListProvider, new object[] { typeName });
        }

        public Task<string> GetShortTypeName(string typeName) {
            return ExecuteMethod<string>(TypedListProvider, new object[] { typeName });
        }

        /// <summary>
        /// propertyPath is forwarded as one int array argument together with the list id.
        /// </summary>
        public Task<RemotePropertyData[]> GetItemProperties(int typeListId, int[] propertyPath) {
            return ExecuteMethod<RemotePropertyData[]>(TypedListProvider, new object[] { typeListId, propertyPath });
        }

        public Task<string> GetListName(int typeListId, int[] propertyPath) {
            return ExecuteMethod<string>(TypedListProvider, new object[] { typeListId, propertyPath });
        }
        #endregion

        #region TypeInfoProvider
        /// <summary>
        /// Listed under TypeInfoProvider but served by TypedListProvider.
        /// </summary>
        public Task<DesignerTypeInfo> GetTypedListTypeInfo(string typeName) {
            return ExecuteMethod<DesignerTypeInfo>(TypedListProvider, new object[] { typeName });
        }

        /// <summary>
        /// The returned TypeId is the handle every TypeId-taking member below passes back to the
        /// same provider.
        /// </summary>
        public Task<TypeId> GetTypeId(string typeName) {
            return ExecuteMethod<TypeId>(TypeInfoProvider, new object[] { typeName });
        }

        /// <summary>
        /// The trailing underscore is part of the looked-up name, so TypeInfoProvider must declare
        /// a public method named exactly GetAssemblyQualifiedName_.
        /// </summary>
        public Task<string> GetAssemblyQualifiedName_(TypeId id) {
            return ExecuteMethod<string>(TypeInfoProvider, new object[] { id });
        }

        public Task<CoreType> GetCoreType(TypeId id) {
            return ExecuteMethod<CoreType>(TypeInfoProvider, new object[] { id });
        }

        public Task<TypeId> GetGenericTypeDefinition(TypeId id) {
            return ExecuteMethod<TypeId>(TypeInfoProvider, new object[] { id });
        }

        public Task<TypeId> GetBaseType(TypeId id) {
            return ExecuteMethod<TypeId>(TypeInfoProvider, new object[] { id });
        }

        public Task<TypeId[]> GetGenericArguments(TypeId id) {
            return ExecuteMethod<TypeId[]>(TypeInfoProvider, new object[] { id });
        }

        public Task<string> GetTypeName(TypeId id) {
            return ExecuteMethod<string>(TypeInfoProvider, new object[] { id });
        }

        public Task<TypeAttributes> GetTypeAttributes(TypeId id) {
            return ExecuteMethod<TypeAttributes>(TypeInfoProvider, new object[] { id });
        }

        /// <summary>
        /// The provider's return value must be exactly this nested tuple-array type for the cast in
        /// ExecuteMethod to succeed.
        /// </summary>
        public Task<Tuple<MethodAttributes, CallingConventions, Tuple<TypeId, string, object, ParameterAttributes>[]>[]> GetCtors(TypeId id) {
            return ExecuteMethod<Tuple<MethodAttributes, CallingConventions, Tuple<TypeId, string, object, ParameterAttributes>[]>[]>(TypeInfoProvider, new object[] { id });
        }

        public Task<Tuple<string, MethodAttributes, TypeId, Tuple<TypeId, string, object, ParameterAttributes>[]>[]> GetMethods(TypeId id) {
            return ExecuteMethod<Tuple<string, MethodAttributes, TypeId, Tuple<TypeId, string, object, ParameterAttributes>[]>[]>(TypeInfoProvider, new object[] { id });
        }

        /// <summary>
        /// PropertyAttributes resolves to System.Reflection.PropertyAttributes through the alias at
        /// the top.
        /// </summary>
        public Task<Tuple<string, PropertyAttributes, TypeId, int, AttributeInfo[]>[]> GetProperties(TypeId id) {
            return ExecuteMethod<Tuple<string, PropertyAttributes, TypeId, int, AttributeInfo[]>[]>(TypeInfoProvider, new object[] { id });
        }

        public Task<TypeId[]> GetInterfaces(TypeId id) {
            return ExecuteMethod<TypeId[]>(TypeInfoProvider, new object[] { id });
        }

        /// <summary>
        /// A null result from the provider comes back as a null tuple.
        /// </summary>
        public Task<Tuple<TypeId, int>> GetArrayTypeDefinition(TypeId arrayTypeId) {
            return ExecuteMethod<Tuple<TypeId, int>>(TypeInfoProvider, new object[] { arrayTypeId });
        }

        public Task<DesignerTypeInfo> GetTypeInfo(string typeName) {
            return ExecuteMethod<DesignerTypeInfo>(TypeInfoProvider, new object[] { typeName });
        }

        /// <summary>
        /// No value is returned. The log directory path is written to the log with the type name,
        /// because this member is not in the secrets set.
        /// </summary>
        public Task CollectDebugTypeInfo(string typeName, string logDir) {
            return ExecuteMethod(TypeInfoProvider, new object[] { typeName, logDir });
        }

        /// <summary>
        /// Returns the provider's list as is; a null result stays null.
        /// </summary>
        public Task<List<Tuple<int, string>>> GetEnumValues(TypeId id) {
            return ExecuteMethod<List<Tuple<int, string>>>(TypeInfoProvider, new object[] { id });
        }
        #endregion

        #region ReportWizardService
        /// <summary>
        /// A null result maps to false through default(bool).
        /// </summary>
        public Task<bool> TypeHasBindableMembers(string typeName) {
            return ExecuteMethod<bool>(ReportWizardService, new object[] { typeName });
        }

        public Task<RemotePropertyInfo[]> GetTypeProperties(string typeName) {
            return ExecuteMethod<RemotePropertyInfo[]>(ReportWizardService, new object[] { typeName });
        }

        public Task<RemoteMethodInfo[]> GetTypeMethods(string typeName) {
            return ExecuteMethod<RemoteMethodInfo[]>(ReportWizardService, new object[] { typeName });
        }

        /// <summary>
        /// A null result, meaning no constructor was returned, passes through as null.
        /// </summary>
        public Task<RemoteCtorInfo> GetTypeDefaultCtor(string typeName) {
            return ExecuteMethod<RemoteCtorInfo>(ReportWizardService, new object[] { typeName });
        }

        public Task<RemoteCtorInfo[]> GetTypeCtors(string typeName) {
            return ExecuteMethod<RemoteCtorInfo[]>(ReportWizardService, new object[] { typeName });
        }

        public Task<RemoteMethodInfo[]> GetEFStoredProcedures(string typeName) {
            return ExecuteMethod<RemoteMethodInfo[]>(ReportWizardService, new object[] { typeName });
        }

        /// <summary>
        /// Only the byte array's type name is logged, not its contents.
        /// </summary>
        public Task<byte[]> GetEFDBSchema(EFConnectionParametersInfo parametersInfo) {
            return ExecuteMethod<byte[]>(ReportWizardService, new object[] { parametersInfo });
        }

        public Task<bool> OpenEFConnection(EFConnectionParametersInfo parametersInfo) {
            return ExecuteMethod<bool>(ReportWizardService, new object[] { parametersInfo });
        }

        public Task<DesignerTypeInfo[]> GetTypeInfos(string[] forcedTypeNames) {
            return ExecuteMethod<DesignerTypeInfo[]>(ReportWizardService, new object[] { forcedTypeNames });
        }

        #endregion

        #region DBConnection
        /// <summary>
        /// Has no dependencies on the other services and is created on the first database call.
        /// </summary>
        RemoteDbConnectionsService DbConnectionsService => dbConnectionsService ?? (dbConnectionsService = new RemoteDbConnectionsService());

        /// <summary>
        /// Inserts a default CancellationToken as the second argument, so the target's parameters
        /// must be in the order id, token, query, columns, options.
        /// </summary>
        public Task<ColumnarData> SelectData(int connectionId, Query query, ColumnDescription[] columns, ConnectionOptions connectionOptions) {
            return ExecuteMethod<ColumnarData>(DbConnectionsService, new object[] { connectionId, default(System.Threading.CancellationToken), query, columns, connectionOptions });
        }

        /// <summary>
        /// Unlike SelectData, no token is inserted here, so the argument list matches this member's
        /// own parameters one for one.
        /// </summary>
        public Task<ColumnDescription[]> SelectSchema(int connectionId, Query query, string[] columns, ConnectionOptions connectionOptions) {
            return ExecuteMethod<ColumnDescription[]>(DbConnectionsService, new object[] { connectionId, query, columns, connectionOptions });
        }

        /// <summary>
        /// The params array is passed as a single argument after the inserted token. A caller that
        /// supplies no parameters sends an empty array, not nothing.
        /// </summary>
        public Task<ColumnarData> ExecuteStoredProcedure(int connectionId, string sprocName, ConnectionOptions connectionOptions, params OperandParameter[] parameters) {
            return ExecuteMethod<ColumnarData>(DbConnectionsService, new object[] { connectionId, default(System.Threading.CancellationToken), sprocName, connectionOptions, parameters });
        }

        public Task<List<List<string>>> ColumnarDataLoaderReadColumn(int connectionId, Query query, ConnectionOptions connectionOptions, int columnCount) {
            return ExecuteMethod<List<List<string>>>(DbConnectionsService, new object[] { connectionId, query, connectionOptions, columnCount });
        }

        /// <summary>
        /// In the secrets set, so neither the connection string nor the returned id is logged.
        /// Members that take connectionId forward it untouched, so the id-to-connection mapping
        /// lives in RemoteDbConnectionsService.
        /// </summary>
        public Task<int> CreateConnection(string providerKey, string connectionString, AutoCreateOption autoCreateOption) {
            return ExecuteMethod<int>(DbConnectionsService, new object[] { providerKey, connectionString, autoCreateOption });
        }

        public Task<int> CreateConnectionByParameters(string providerKey, Dictionary<string, string> parameters, AutoCreateOption autoCreateOption) {
            return ExecuteMethod<int>(DbConnectionsService, new object[] { providerKey, parameters, autoCreateOption });
        }

        public Task<string> GetConnectionString(int connectionId) {
            return ExecuteMethod<string>(DbConnectionsService, new object[] { connectionId });
        }

        /// <summary>
        /// Secret as well, and non-generic, so nothing is logged except the elapsed time and any
        /// error.
        /// </summary>
        public Task SetConnectionString(int connectionId, string connectionString) {
            return ExecuteMethod(DbConnectionsService, new object[] { connectionId, connectionString });
        }

        /// <summary>
        /// A null result becomes default(ConnectionState), which is ConnectionState.Closed.
        /// </summary>
        public Task<ConnectionState> GetConnectionState(int connectionId) {
            return ExecuteMethod<ConnectionState>(DbConnectionsService, new object[] { connectionId });
        }

        public Task OpenConnection(int connectionId) {
            return ExecuteMethod(DbConnectionsService, new object[] { connectionId });
        }

        public Task CloseConnection(int connectionId) {
            return ExecuteMethod(DbConnectionsService, new object[] { connectionId });
        }

        public Task<string> DbConnectionGetDatabase(int connectionId) {
            return ExecuteMethod<string>(DbConnectionsService, new object[] { connectionId });
        }

        /// <summary>
        /// The user id and password are among the arguments. Membership in the secrets set keeps
        /// the argument line, and the returned database names, out of the log.
        /// </summary>
        public Task<string[]> GetDatabases(string providerKey, string server, int port, string userId, string password, string[] additionalArgs) {
            return ExecuteMethod<string[]>(DbConnectionsService, new object[] { providerKey, server, port, userId, password, additionalArgs });
        }

        /// <summary>
        /// Each name list is forwarded as one array argument. Its meaning, such as whether an empty
        /// list means all objects, is decided by the service.
        /// </summary>
        public Task<DBTable[]> GetTables(int connectionId, string[] tableList) {
            return ExecuteMethod<DBTable[]>(DbConnectionsService, new object[] { connectionId, tableList });
        }
        public Task<DBTable[]> GetViews(int connectionId, string[] viewList) {
            return ExecuteMethod<DBTable[]>(DbConnectionsService, new object[] { connectionId, viewList });
        }

        public Task<DBStoredProcedure[]> GetProcedures(int connectionId, string[] procedureList) {
            return ExecuteMethod<DBStoredProcedure[]>(DbConnectionsService, new object[] { connectionId, procedureList });
        }

        public Task<DBTable[]> LoadColumns(int connectionId, DBTable[] tables) {
            return ExecuteMethod<DBTable[]>(DbConnectionsService, new object[] { connectionId, tables });
        }

        /// <summary>
        /// schemaLoadingMode is boxed as an enum and matched against the target's parameter type by
        /// Invoke.
        /// </summary>
        public Task<DBSchema> GetSchema(int connectionId, SchemaLoadingMode schemaLoadingMode) {
            return ExecuteMethod<DBSchema>(DbConnectionsService, new object[] { connectionId, schemaLoadingMode });
        }

        /// <summary>
        /// No token is inserted; the four arguments pass straight through.
        /// </summary>
        public Task<DBStoredProcedureResultSet> GetStoredProcedureTableSchema(int connectionId, string procedureName, QueryParameter[] parameters, ConnectionOptions connectionOptions) {
            return ExecuteMethod<DBStoredProcedureResultSet>(DbConnectionsService, new object[] { connectionId, procedureName, parameters, connectionOptions });
        }

        public Task<string> OracleConnectionProviderGetCurrentUser(int connectionId) {
            return ExecuteMethod<string>(DbConnectionsService, new object[] { connectionId });
        }

        public Task<bool> OracleConnectionProviderCheckSysUsers(int connectionId) {
            return ExecuteMethod<bool>(DbConnectionsService, new object[] { connectionId });
        }

        /// <summary>
        /// The connection options travel with the id; the answer is computed by the service.
        /// </summary>
        public Task<bool> MySqlConnectionIsCaseSensitive(int connectionId, ConnectionOptions connectionOptions) {
            return ExecuteMethod<bool>(DbConnectionsService, new object[] { connectionId, connectionOptions });
        }

        #endregion

        #region RemoteMongoDB
        /// <summary>
        /// Has no dependencies and is created on the first MongoDB call.
        /// </summary>
        RemoteMongoDBService MongoDBService => mongoDbService ?? (mongoDbService = new RemoteMongoDBService());

        /// <summary>
        /// An empty argument array means the target must take no parameters, and LogParameters
        /// writes nothing.
        /// </summary>
        public Task<bool> CheckMongoDBDependency() {
            return ExecuteMethod<bool>(MongoDBService, new object[] { });
        }

        /// <summary>
        /// Kept out of the log whatever blackoutCredentials is set to, since the name is in the
        /// secrets set.
        /// </summary>
        public Task<string> MongoDBGetConnectionString(string xmlParameters, bool blackoutCredentials) {
            return ExecuteMethod<string>(MongoDBService, new object[] { xmlParameters, blackoutCredentials });
        }

        public Task<string> ValidateMongoDBConnectionString(string connectionString) {
            return ExecuteMethod<string>(MongoDBService, new object[] { connectionString });
        }

        /// <summary>
        /// The int returned is the connectionId that CloseMongoDBClient, CheckMongoDBConnection,
        /// MongoDBListDatabaseNames and CreateMongoDBDatabase take. This class forwards it
        /// untouched.
        /// </summary>
        public Task<int> CreateMongoDBClient(string connectionString) {
            return ExecuteMethod<int>(MongoDBService, new object[] { connectionString });
        }

        public Task<int> CreateMongoDBClientByParameters(string xmlParameters) {
            return ExecuteMethod<int>(MongoDBService, new object[] { xmlParameters });
        }

        public Task CloseMongoDBClient(int connectionId) {
            return ExecuteMethod(MongoDBService, new object[] { connectionId });
        }

        public Task CheckMongoDBConnection(int connectionId) {
            return ExecuteMethod(MongoDBService, new object[] { connectionId });
        }

        public Task<List<string>> MongoDBListDatabaseNames(int connectionId) {
            return ExecuteMethod<List<string>>(MongoDBService, new object[] { connectionId });
        }

        /// <summary>
        /// The returned int is the kind of id that MongoDBListCollectionNames and
        /// MongoDBDatabaseGetCollectionElementType take as databaseID.
        /// </summary>
        public Task<int> CreateMongoDBDatabase(int connectionId, string databaseName) {
            return ExecuteMethod<int>(MongoDBService, new object[] { connectionId, databaseName });
        }

        public Task<List<string>> MongoDBListCollectionNames(int databaseID) {
            return ExecuteMethod<List<string>>(MongoDBService, new object[] { databaseID });
        }

        /// <summary>
        /// Both the id and the name are forwarded. How they combine is decided by
        /// RemoteMongoDBService.
        /// </summary>
        public Task<string> MongoDBDatabaseGetCollectionElementType(int databaseId, string databaseName) {
            return ExecuteMethod<string>(MongoDBService, new object[] { databaseId, databaseName });
        }

        #endregion
    }
}
