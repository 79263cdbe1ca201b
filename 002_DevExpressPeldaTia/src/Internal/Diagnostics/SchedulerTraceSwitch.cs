using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

namespace DevExpress.PeldaTia.Internal.Diagnostics {
	#region SchedulerTraceLevel
	/// <summary>The scheduler's trace levels: bit flags kept as int constants, which derived classes add to.</summary>
	public class SchedulerTraceLevel {
	}
	#endregion
	#region SchedulerTraceSwitch
	/// <summary>The switch (named "SchedulerTrace" in a config file) whose setting holds the scheduler trace levels turned on.</summary>
	public class SchedulerTraceSwitch : Switch {
		public SchedulerTraceSwitch()
			: base("SchedulerTrace", "Scheduler trace levels") {
		}
	}
	#endregion
	#region ConstMemberConverter
	/// <summary>Reads a value given as a number or as names of the int constants of T (and of its bases), joined by ',' or '|'.</summary>
	public static class ConstMemberConverter {
		public static int Parse<T>(string value) {
			if (String.IsNullOrWhiteSpace(value))
				return 0;
			int number;
			if (Int32.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return number;
			int result = 0;
			foreach (string part in value.Split(',', '|')) {
				string name = part.Trim();
				if (name.Length == 0)
					continue;
				FieldInfo field = typeof(T).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy | BindingFlags.IgnoreCase);
				if (field == null || !field.IsLiteral || field.FieldType != typeof(int))
					throw new ArgumentException("'" + name + "' is no level of " + typeof(T).Name + ".", "value");
				result |= (int)field.GetRawConstantValue();
			}
			return result;
		}
	}
	#endregion
}
