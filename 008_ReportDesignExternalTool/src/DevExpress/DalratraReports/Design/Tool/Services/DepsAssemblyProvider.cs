using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DevExpress.DalratraReports.Design.VSCore;
using DevExpress.DalratraReports.Design.VSCore.TypeInfoDiscovery;
using Newtonsoft.Json.Linq;

namespace DevExpress.DalratraReports.Design.Tool.Services {
	/// <summary>
	/// The project's assemblies, read from the deps.json files of its build: every runtime assembly a
	/// file lists is loaded from the project output directory the host names. The assembly named like
	/// the first file (X.deps.json, X.dll) is the root assembly.
	/// </summary>
	public class DepsAssemblyProvider : IAssemblyProvider {
		readonly IDesignerClient client;
		readonly ILog log;
		readonly List<Assembly> assemblies = new List<Assembly>();

		public DepsAssemblyProvider(IDesignerClient client, ILog log) {
			this.client = client;
			this.log = log;
		}

		public Assembly RootAssembly { get; private set; }

		public async Task InitializeAsync(List<string> projectDepsFilePaths) {
			var outputDirectory = await client.GetProjectOutputDirectoryAsync();
			assemblies.Clear();
			RootAssembly = null;
			foreach(var depsFilePath in projectDepsFilePaths ?? new List<string>()) {
				var deps = JObject.Parse(File.ReadAllText(depsFilePath));
				var directory = string.IsNullOrWhiteSpace(outputDirectory) ? Path.GetDirectoryName(depsFilePath) : outputDirectory;
				var projectName = Path.GetFileName(depsFilePath);
				projectName = projectName.Substring(0, projectName.Length - ".deps.json".Length);
				var fileNames = (deps["targets"] as JObject)?.Properties()
					.SelectMany(target => ((JObject)target.Value).Properties())
					.SelectMany(library => (library.Value["runtime"] as JObject)?.Properties().Select(x => Path.GetFileName(x.Name)) ?? Enumerable.Empty<string>())
					.Distinct(StringComparer.OrdinalIgnoreCase) ?? Enumerable.Empty<string>();
				foreach(var fileName in fileNames) {
					var path = Path.Combine(directory, fileName);
					if(!File.Exists(path)) {
						log.Warn("DepsAssemblyProvider: not found: '" + path + "'");
						continue;
					}
					var assembly = Assembly.LoadFrom(path);
					if(!assemblies.Contains(assembly))
						assemblies.Add(assembly);
					if(RootAssembly == null && string.Equals(Path.GetFileNameWithoutExtension(fileName), projectName, StringComparison.OrdinalIgnoreCase))
						RootAssembly = assembly;
				}
			}
			log.Info($"DepsAssemblyProvider: {assemblies.Count} assemblies, root = '{RootAssembly?.FullName}'");
		}

		/// <summary>A type by its full or assembly-qualified name, looked up in the project's assemblies after the loaded ones.</summary>
		public Type ResolveType(string typeName) {
			if(string.IsNullOrWhiteSpace(typeName))
				return null;
			return Type.GetType(typeName, false) ?? assemblies.Select(a => a.GetType(typeName, false)).FirstOrDefault(t => t != null);
		}
	}
}
