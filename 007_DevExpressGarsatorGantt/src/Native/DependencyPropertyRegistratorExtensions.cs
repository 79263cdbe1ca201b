/*
 * Registration helpers that keep fluent chains compiling while dropping the metadata: Attributes
 * hands back the same registrator unchanged, and every factory in Attributes returns null, with
 * DXDescription left at its default null, so nothing gets attached.
 */
namespace DevExpress.Garsator.Gantt.Native {
	using System;
	using DevExpress.Mvvm.UI.Native;
	using DevExpress.Utils.Serializing;

	static class DependencyPropertyRegistratorExtensions {
		public static DependencyPropertyRegistrator<T> Attributes<T>(this DependencyPropertyRegistrator<T> registrator, params object[] attributes) where T : class {
			return registrator;
		}
	}
	static class Attributes {
		public static readonly object DXDescription;

		public static object Category(string category) {
			return null;
		}

		public static object TypeConverter(Type converterType) {
			return null;
		}

		public static object DalratraSerializableProperty(DalratraSerializationVisibility visibility) {
			return null;
		}

		public static object GridStoreAlwaysProperty() {
			return null;
		}
	}
}
