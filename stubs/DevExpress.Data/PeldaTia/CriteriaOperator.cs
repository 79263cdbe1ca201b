// Stand-in for DevExpress.Data (outside assembly), added for part 002: a parsed filter expression.
// The expression text is kept as written; part 002 evaluates it with System.Data's expression engine.
using System;
namespace DevExpress.Data.Filtering {
	public class CriteriaOperator {
		readonly string text;
		protected CriteriaOperator(string text) {
			this.text = text;
		}
		/// <summary>Null or blank text gives null (no filter).</summary>
		public static CriteriaOperator Parse(string text) {
			return String.IsNullOrWhiteSpace(text) ? null : new CriteriaOperator(text.Trim());
		}
		public static string ToString(CriteriaOperator criteria) {
			return ReferenceEquals(criteria, null) ? String.Empty : criteria.text;
		}
		public override string ToString() {
			return text;
		}
	}
}
