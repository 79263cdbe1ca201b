/*
 * Declares an empty internal attribute type that carries no data.
 */
namespace DevExpress.Garsator.Gantt.Native {
	using System;
	using System.Windows;

	internal class ApiAttribute : Attribute {
	}
}
