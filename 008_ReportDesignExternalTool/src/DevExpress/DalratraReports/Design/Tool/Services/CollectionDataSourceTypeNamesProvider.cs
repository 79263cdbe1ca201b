/*
 * Supplies the object type names offered for collection data sources by scanning from the root
 * assembly of the assembly provider, with each type name resolved through the typed-list provider.
 */
using System;
using DevExpress.DalratraReports.Design.Communication;
using DevExpress.DalratraReports.Design.VSCore.Helpers;
using DevExpress.DalratraReports.Design.VSCore.TypeInfoDiscovery;

namespace DevExpress.DalratraReports.Design.Tool.Services {
	class CollectionDataSourceTypeNamesProvider : ICollectionDataSourceTypeNamesProvider {

		readonly IAssemblyProvider assemblyProvider;
		readonly TypedListProvider typedListProvider;

		public CollectionDataSourceTypeNamesProvider(IAssemblyProvider assemblyProvider, TypedListProvider typedListProvider) {
			this.assemblyProvider = assemblyProvider;
			this.typedListProvider = typedListProvider;
		}

		public string[] GetObjectTypeNames(string options) {
			// The options string goes to the helper unchanged, and every type name the helper
			// needs resolved goes through GetType below, which defers to the typed-list provider.
			return XafReflectionHelper.GetTypeNames(t => GetType(t), assemblyProvider.RootAssembly, options);
		}

		Type GetType(string typeName) {
			return typedListProvider.ResolveType(typeName);
		}
	}
}
