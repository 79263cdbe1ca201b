/*
 * Extends the runtime solution types provider so that the active project's assembly name comes
 * from a given entry assembly. The list of types still comes from the selector passed to the base.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.DataAccess.Native;

namespace DevExpress.DalratraReports.Design.Tool.Services {
	class ExternalSolutionTypesProvider : RuntimeSolutionTypesProvider {
		readonly Assembly entryAssembly;

		public ExternalSolutionTypesProvider(Assembly entryAssembly, Func<IEnumerable<Type>> typesSelector)
			: base(typesSelector) {
			this.entryAssembly = entryAssembly;
		}

		protected override string GetActiveProjectAssemblyFullName() {
			// When no entry assembly was given, the base class supplies the name.
			return entryAssembly != null ? entryAssembly.FullName : base.GetActiveProjectAssemblyFullName();
		}
	}
}
