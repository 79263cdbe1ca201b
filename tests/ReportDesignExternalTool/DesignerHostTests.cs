/*
 * These tests run the report design tool as a child process under Mono and drive it from the
 * server end of a named pipe. Each test opens a single-instance pipe with a fresh name and starts
 * the tool with that name after -p and a log path after -l. It then waits for the tool to connect
 * and wraps the pipe in a PipeChannel, which routes the tool's callbacks to Host. Call sends one
 * remote method and blocks for up to 30 seconds for its result. Disposing the channel is expected
 * to make the tool exit on its own.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DevExpress.DalratraReports.Design.VSCore;
using DevExpress.DalratraReports.Design.VSCore.Communication;
using DevExpress.DalratraReports.Design.VSCore.DataContracts;
using DevExpress.DalratraReports.Design.VSCore.TypeInfoDiscovery;
using DevExpress.DalratraReports.Design.VSCore.WizardServices;
using DevExpress.DataAccess.Sql;
using DevExpress.DocumentServices.ServiceModel.DataContracts;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using Newtonsoft.Json;
using Xunit;

namespace Tests.ReportDesignExternalTool {
    /// <summary>
    /// Plays the designer host: starts the real tool under Mono with -p and -l, serves its callbacks on
    /// a named pipe and calls its services there.
    /// </summary>
    public class DesignerHostTests {
        /// <summary>
        /// Compiled into DemoProject.dll by the first test. Level has the values 1 and 5, so the
        /// enum check sees real values rather than positions. Customer has a parameterless
        /// constructor next to a one-argument one. ShopContext derives from a class named
        /// DbContext, and the test expects it, and not Customer, to be reported as an EF context.
        /// </summary>
        const string DemoSource = @"
using System.Collections.Generic;
namespace DemoProject {
    public enum Level { Low = 1, High = 5 }
    public class Order { public int Id { get; set; } public decimal Total { get; set; } }
    public class Customer {
        public Customer() { }
        public Customer(string name) { Name = name; }
        public string Name { get; set; }
        public Level Level { get; set; }
        public List<Order> Orders { get; set; }
    }
    public class DbContext { }
    public class ShopContext : DbContext { public List<Customer> Customers { get; set; } }
}";
        /// <summary>
        /// A minimal deps.json that lists DemoProject as a project library with DemoProject.dll as
        /// its runtime asset; the test expects Customer's assembly to be reported as a project
        /// assembly.
        /// </summary>
        const string DemoDeps = @"{""targets"":{"".NETCoreApp,Version=v6.0"":{""DemoProject/1.0.0"":{""runtime"":{""DemoProject.dll"":{}}}}},""libraries"":{""DemoProject/1.0.0"":{""type"":""project""}}}";
        /// <summary>
        /// The Title label refers to the Customer parameter, so the rendered page should read
        /// "Invoice for ACME". The Broken label refers to [Missing], which has no parameter, and
        /// the test expects that label to come back as a preview error.
        /// </summary>
        const string Layout = @"<Report Name=""Invoice""><Parameter Name=""Customer"" Value=""ACME""/><Label Name=""Title"" Text=""Invoice for [Customer]""/><Label Name=""Broken"" Text=""[Missing]""/></Report>";

        /// <summary>
        /// Answers the tool's callbacks over the pipe; the MariaDB tests use it with
        /// OutputDirectory left null.
        /// </summary>
        class Host : IDesignerClient {
            public string OutputDirectory;
            /// <summary>
            /// Completed by the first preview error only; TrySetResult returns false instead of
            /// throwing for any later error.
            /// </summary>
            public readonly TaskCompletionSource<ErrorDataInfo> PreviewError = new TaskCompletionSource<ErrorDataInfo>();
            public Task<bool> PingAsync() => Task.FromResult(true);
            public Task<string> GetProjectOutputDirectoryAsync() => Task.FromResult(OutputDirectory);
            /// <summary>
            /// Only the name "ShopDb" resolves, to a SQL Server connection string; any other name
            /// yields a null result.
            /// </summary>
            public Task<ConnectionStringInformation> GetConnectionStringInfoAsync(string connectionName) => Task.FromResult(connectionName != "ShopDb" ? null
                : new ConnectionStringInformation { Name = connectionName, ProviderName = "System.Data.SqlClient", ConnectionString = "Data Source=localhost;Initial Catalog=Shop" });
            public Task<ConnectionStringInformation[]> GetConfigFileConnectionsAsync() => Task.FromResult(new ConnectionStringInformation[0]);
            public Task AddPreviewErrorAsync(ErrorDataInfo error) => Task.FromResult(PreviewError.TrySetResult(error));
            public Task ClearPreviewErrorsAsync() => Task.CompletedTask;
            public Task AddExportErrorAsync(ErrorDataInfo error) => Task.CompletedTask;
            public Task ClearExportErrorsAsync() => Task.CompletedTask;
        }

        /// <summary>
        /// Each call makes a new folder under the temp path, named "rdt-" plus a 32-digit guid; the
        /// caller deletes it.
        /// </summary>
        static string NewFolder() {
            var folder = Path.Combine(Path.GetTempPath(), "rdt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The tool's path comes from its assembly's CodeBase URI, turned into a local path.
        /// File.Copy throws if the target already exists, so each work folder can start the tool
        /// only once. The exe path is quoted so that paths with spaces survive as one argument.
        /// </summary>
        static Process StartTool(string workFolder, string args) {
            var exe = new Uri(typeof(global::ReportDesignExternalTool.Program).Assembly.CodeBase).LocalPath;
            File.Copy(Path.Combine(Path.GetDirectoryName(exe), "log4net.config"), Path.Combine(workFolder, "log4net.config"));
            return Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { WorkingDirectory = workFolder, UseShellExecute = false });
        }

        /// <summary>
        /// If the remote call faults, Wait throws an AggregateException, and the tests unwrap its
        /// InnerException. A call that is still running after 30 seconds fails the assert instead.
        /// </summary>
        static T Call<T>(PipeChannel channel, string method, params object[] args) {
            var call = channel.CallAsync<T>(method, args);
            Assert.True(call.Wait(30000), method + " timed out");
            return call.Result;
        }

        [Fact]
        public void ToolServesTheHostOverItsPipeAndEndsWhenTheHostIsGone() {
            var work = NewFolder();
            var project = Path.Combine(work, "project");
            Directory.CreateDirectory(project);
            // Builds the demo project in memory and writes DemoProject.dll into the project
            // folder, next to the deps.json written below.
            var compiled = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { OutputAssembly = Path.Combine(project, "DemoProject.dll") }, DemoSource);
            Assert.Empty(compiled.Errors);
            File.WriteAllText(Path.Combine(project, "DemoProject.deps.json"), DemoDeps);

            // A unique name, so that concurrent runs never open the same pipe.
            var pipeName = "rdt-" + Guid.NewGuid().ToString("N");
            var log = Path.Combine(work, "tool.log");
            var host = new Host { OutputDirectory = project };
            // The server pipe is created before the tool starts (using statements run in order),
            // so it already exists when the tool tries to connect.
            using(var pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
            using(var tool = StartTool(work, "-p " + pipeName + " -l \"" + log + "\"")) {
                Assert.True(pipe.WaitForConnectionAsync().Wait(30000), "the tool did not connect");
                var channel = new PipeChannel(pipe, host, typeof(IDesignerClient));
                Assert.True(Call<bool>(channel, "PingAsync"));

                // Type discovery over the project folder.
                Call<object>(channel, "SetProjectDepsJsonFilesAsync", new List<string> { Path.Combine(project, "DemoProject.deps.json") });
                // The string[] is wrapped in an object[]. Otherwise array covariance would make it
                // the params array itself and send "DemoProject.Customer" as a single string
                // argument.
                var types = Call<DesignerTypeInfo[]>(channel, "GetTypeInfos", new object[] { new[] { "DemoProject.Customer" } });
                var customer = types.Single(t => t.FullName == "DemoProject.Customer");
                Assert.True(customer.AssemblyInfo.IsProjectAssembly);
                Assert.False(customer.IsEFContext);
                Assert.True(types.Single(t => t.FullName == "DemoProject.ShopContext").IsEFContext);
                Assert.Empty(Call<RemoteCtorInfo>(channel, "GetTypeDefaultCtor", "DemoProject.Customer").Parameters);
                var level = Call<TypeId>(channel, "GetTypeId", "DemoProject.Level");
                // Each pair is printed as "value name", so the declared values 1 and 5 must come
                // back next to their names, in that order.
                Assert.Equal(new[] { "1 Low", "5 High" }, Call<List<Tuple<int, string>>>(channel, "GetEnumValues", level).Select(v => v.Item1 + " " + v.Item2));

                // An Entity Framework context whose named connection string the tool asks the host for.
                var ef = new EFConnectionParametersInfo { SourceTypeName = "DemoProject.ShopContext, DemoProject", ConnectionStringName = "ShopDb" };
                Assert.True(Call<bool>(channel, "OpenEFConnection", ef));
                // The schema comes back as bytes; it is decoded as UTF-8 and only checked for the
                // Customers member.
                Assert.Contains("Customers", Encoding.UTF8.GetString(Call<byte[]>(channel, "GetEFDBSchema", ef)));

                // A typed list through a member, and a property path into it.
                int list = Call<int>(channel, "CreateTypedList", new ObjectOptions { TypeName = "DemoProject.ShopContext", DataMember = "Customers" });
                // An empty index path asks for the list's own item properties, in declaration
                // order: Name, Level, Orders.
                var properties = Call<RemotePropertyData[]>(channel, "GetItemProperties", list, new int[0]).Select(p => p.Name).ToList();
                Assert.Equal(new[] { "Name", "Level", "Orders" }, properties);
                // Paths are property indexes: Orders is at index 2, so the path [2] names the
                // Orders list, and its items have Id and Total.
                int orders = properties.IndexOf("Orders");
                Assert.Equal("Orders", Call<string>(channel, "GetListName", list, new[] { orders }));
                Assert.Equal(new[] { "Id", "Total" }, Call<RemotePropertyData[]>(channel, "GetItemProperties", list, new[] { orders }).Select(p => p.Name));

                // An unknown type comes back as the exception data the tool serializes.
                var failure = Assert.Throws<AggregateException>(() => Call<RemoteCtorInfo[]>(channel, "GetTypeCtors", "DemoProject.Nope")).InnerException;
                Assert.IsType<RemoteCallException>(failure);
                Assert.Equal("Could not resolve type 'DemoProject.Nope'.", JsonConvert.DeserializeObject<ExceptionData>(failure.Message).Message);

                // Connections are kept by id.
                Assert.Equal(0, Call<int>(channel, "CreateConnection", "MSSqlServer", "Data Source=localhost;Initial Catalog=Designs", AutoCreateOption.SchemaAlreadyExists));
                Assert.Equal(1, Call<int>(channel, "CreateConnection", "MSSqlServer", "Data Source=localhost;Initial Catalog=Archive", AutoCreateOption.SchemaAlreadyExists));
                Assert.Equal("Archive", Call<string>(channel, "DbConnectionGetDatabase", 1));
                Assert.Equal("Designs", Call<string>(channel, "DbConnectionGetDatabase", 0));
                // Creating a connection does not open it.
                Assert.Equal(ConnectionState.Closed, Call<ConnectionState>(channel, "GetConnectionState", 0));

                // A preview of a layout: its page, and the control error pushed back to the host.
                var identity = new ReportLayoutIdentity { TypeName = "Demo.Invoice", ReportLayout = Encoding.UTF8.GetBytes(Layout) };
                // The build runs on the tool's side. The loop polls every 100 ms while the status
                // is InProgress, for at most 30 seconds, and then asks for page 0 as HTML.
                var document = Call<DocumentId>(channel, "StartBuildByReportLayout", identity, new ReportBuildArgs());
                var watch = Stopwatch.StartNew();
                while(Call<BuildStatus>(channel, "GetBuildStatus", document).Status == DevExpress.DocumentServices.ServiceModel.DataContracts.TaskStatus.InProgress && watch.Elapsed.TotalSeconds < 30)
                    System.Threading.Thread.Sleep(100);
                Assert.Contains("Invoice for ACME", Call<string>(channel, "GetPage", document, 0, PageCompatibility.HTML));
                // The error arrives through the host callback, independently of the polling above.
                Assert.True(host.PreviewError.Task.Wait(30000));
                Assert.Equal("Broken", Assert.IsType<ControlErrorDataInfo>(host.PreviewError.Task.Result).ControlName);

                // The host goes away: the next ping fails and the tool ends itself.
                channel.Dispose();
                // The tool must exit by itself; the using block would only dispose the Process
                // object, not kill the tool.
                Assert.True(tool.WaitForExit(30000), "the tool did not end");
            }
            // The log is read after the process has exited, so it is complete.
            Assert.Contains("Terminate!", File.ReadAllText(log));
            // Reached only when every assert has passed; a failing test leaves its folder behind.
            Directory.Delete(work, true);
        }

        /// <summary>A MariaDB server of the test's own: a temporary data folder, a free loopback port, and a socket for the root user's setup; killed on Dispose.</summary>
        sealed class MariaDb : IDisposable {
            /// <summary>
            /// Holds the data directory, the socket, the server log and, in the tests, the tool's
            /// work files.
            /// </summary>
            public readonly string Folder = NewFolder();
            public readonly int Port;
            readonly Process server;
            string Socket => Path.Combine(Folder, "mariadb.sock");

            public MariaDb() {
                // Binding port 0 makes the OS pick a free loopback port. The listener is stopped
                // right away so that mariadbd can bind that port.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                // --no-defaults keeps any option files on the machine out of this server's setup.
                var data = "--no-defaults --user=root --datadir=\"" + Path.Combine(Folder, "data") + "\"";
                Run("mariadb-install-db", data + " --auth-root-authentication-method=normal --skip-test-db", null);
                server = Process.Start(new ProcessStartInfo("mariadbd", data + " --socket=\"" + Socket + "\" --port=" + Port
                    + " --bind-address=127.0.0.1 --log-error=\"" + Path.Combine(Folder, "server.log") + "\"") { UseShellExecute = false });
                var watch = Stopwatch.StartNew();
                // The socket file is the readiness signal. Waiting stops early if the server has
                // already exited, and gives up after 60 seconds.
                while(!File.Exists(Socket) && !server.HasExited && watch.Elapsed.TotalSeconds < 60)
                    System.Threading.Thread.Sleep(100);
                if(!File.Exists(Socket)) {
                    // A constructor that throws never reaches a using block's Dispose, so the
                    // server is killed and the folder removed here before throwing.
                    Dispose();
                    throw new TimeoutException("MariaDB did not start");
                }
            }
            /// <summary>
            /// Runs SQL as root through the mariadb client over the socket; Run fails the test on
            /// any non-zero exit code.
            /// </summary>
            public void Sql(string sql) => Run("mariadb", "--no-defaults -u root --socket=\"" + Socket + "\"", sql);
            /// <summary>
            /// Standard input is closed after the input is written, so the client sees the end of
            /// input; with null input nothing is written. Both output streams are read
            /// asynchronously before waiting, so a full pipe buffer cannot stall the child process.
            /// </summary>
            static void Run(string program, string args, string input) {
                using(var process = Process.Start(new ProcessStartInfo(program, args) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true })) {
                    process.StandardInput.Write(input);
                    process.StandardInput.Close();
                    var output = process.StandardOutput.ReadToEndAsync();
                    var errors = process.StandardError.ReadToEndAsync();
                    Assert.True(process.WaitForExit(60000), program + " timed out");
                    Assert.True(process.ExitCode == 0, program + ": " + errors.Result + output.Result);
                }
            }
            /// <summary>
            /// The wait after Kill lets the server release its files before the folder is deleted.
            /// </summary>
            public void Dispose() {
                if(!server.HasExited) {
                    server.Kill();
                    server.WaitForExit(30000);
                }
                Directory.Delete(Folder, true);
            }
        }

        [Fact]
        public void ToolReadsAMySqlDatabaseForTheWizard() {
            using(var db = new MariaDb()) {
                db.Sql("CREATE DATABASE Shop; CREATE TABLE Shop.Customers (Id INT PRIMARY KEY, Name VARCHAR(40)); INSERT INTO Shop.Customers VALUES (1, 'Ada'), (2, 'Bo');"
                    + " CREATE USER designer@'%' IDENTIFIED BY 'Pw-22'; GRANT ALL ON Shop.* TO designer@'%';");
                var pipeName = "rdt-" + Guid.NewGuid().ToString("N");
                using(var pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                using(var tool = StartTool(db.Folder, "-p " + pipeName + " -l \"" + Path.Combine(db.Folder, "tool.log") + "\"")) {
                    Assert.True(pipe.WaitForConnectionAsync().Wait(30000), "the tool did not connect");
                    using(var channel = new PipeChannel(pipe, new Host(), typeof(IDesignerClient))) {
                        // The password is left off, so the same string serves both the right and
                        // the wrong password below.
                        var connection = "Server=127.0.0.1;Port=" + db.Port + ";Database=Shop;User ID=designer;Password=";
                        int id = Call<int>(channel, "CreateConnection", "MySql", connection + "Pw-22", AutoCreateOption.SchemaAlreadyExists);
                        // Lists databases straight from host, port, user and password, without a
                        // connection id.
                        Assert.Contains("Shop", Call<string[]>(channel, "GetDatabases", "MySql", "127.0.0.1", db.Port, "designer", "Pw-22", new[] { "None" }));
                        var tables = Call<DBTable[]>(channel, "GetTables", id, new string[0]);
                        Assert.Equal(new[] { "Customers" }, tables.Select(t => t.Name));
                        // LoadColumns takes the tables from GetTables and returns them with their
                        // columns.
                        Assert.Equal(new[] { "Id", "Name" }, Call<DBTable[]>(channel, "LoadColumns", id, tables).Single().Columns.Select(c => c.Name));
                        // With @id = 1 only the row with Id 2 matches. One column and one row make
                        // Values.Single().Single() equal "Bo".
                        var query = new Query("SELECT Name FROM Customers WHERE Id > @id") { ParametersNames = { "@id" }, Parameters = { 1 } };
                        Assert.Equal("Bo", Call<ColumnarData>(channel, "SelectData", id, query, null, null).Values.Single().Single());
                        Assert.True(Call<bool>(channel, "MySqlConnectionIsCaseSensitive", id, new ConnectionOptions()));

                        // Creating a connection with the wrong password still succeeds, since
                        // nothing is opened; the server refuses it only at OpenConnection.
                        int wrong = Call<int>(channel, "CreateConnection", "MySql", connection + "wrong", AutoCreateOption.SchemaAlreadyExists);
                        var failure = Assert.Throws<AggregateException>(() => Call<object>(channel, "OpenConnection", wrong)).InnerException;
                        Assert.Contains("Access denied for user 'designer'", JsonConvert.DeserializeObject<ExceptionData>(failure.Message).Message);
                    }
                    // Reached after the channel's using block has disposed it.
                    Assert.True(tool.WaitForExit(30000), "the tool did not end");
                }
            }
        }

        [Fact]
        public void ToolKeepsOneServerConnectionForRepeatedWizardCalls() {
            using(var db = new MariaDb()) {
                db.Sql("CREATE DATABASE Shop; CREATE USER designer@'%' IDENTIFIED BY 'Pw-22'; GRANT ALL ON Shop.* TO designer@'%';");
                var pipeName = "rdt-" + Guid.NewGuid().ToString("N");
                using(var pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                using(var tool = StartTool(db.Folder, "-p " + pipeName + " -l \"" + Path.Combine(db.Folder, "tool.log") + "\"")) {
                    Assert.True(pipe.WaitForConnectionAsync().Wait(30000), "the tool did not connect");
                    using(var channel = new PipeChannel(pipe, new Host(), typeof(IDesignerClient))) {
                        int id = Call<int>(channel, "CreateConnection", "MySql", "Server=127.0.0.1;Port=" + db.Port + ";Database=Shop;User ID=designer;Password=Pw-22", AutoCreateOption.SchemaAlreadyExists);
                        // Three schema reads over the same connection id.
                        for(int i = 0; i < 3; i++)
                            Call<DBTable[]>(channel, "GetTables", id, new string[0]);
                        // PROCESSLIST lists the server's sessions. This query runs over the same
                        // id, so a count of 1 means the three reads above left no extra sessions
                        // for the user.
                        var query = new Query("SELECT COUNT(*) FROM information_schema.PROCESSLIST WHERE USER = 'designer'");
                        Assert.Equal(1, Convert.ToInt32(Call<ColumnarData>(channel, "SelectData", id, query, null, null).Values.Single().Single()));
                    }
                    Assert.True(tool.WaitForExit(30000), "the tool did not end");
                }
            }
        }

        [Fact]
        public void ToolWithoutPipeArgumentLogsTheErrorAndEnds() {
            // Without -p the tool has no pipe to connect to. It is expected to exit with code 0
            // and to log the missing argument.
            var work = NewFolder();
            var log = Path.Combine(work, "tool.log");
            using(var tool = StartTool(work, "-l \"" + log + "\"")) {
                Assert.True(tool.WaitForExit(30000));
                Assert.Equal(0, tool.ExitCode);
            }
            Assert.Contains("NO ARG '-p'!!!", File.ReadAllText(log));
            Directory.Delete(work, true);
        }
    }
}
