/*
 * Declares, inside GanttView, a flags enumeration that names task mappings as single bits, so
 * several changed mappings combine into one value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Gantt;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Core.Native;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Grid.Native;
using DependencyObject = System.Windows.DependencyObject;
using MouseButton = System.Windows.Input.MouseButton;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Editors;
using EditorsLocalizationDescriptor = DevExpress.Garsator.Editors.Localization.EditorsLocalizationDescriptor;
namespace DevExpress.Garsator.Gantt {
	public partial class GanttView : TreeListView {
		/// <summary>
		/// Each named member is a distinct power of two, so values combine with | and are tested
		/// with &amp;. For example, StartDate | Duration is 5.
		/// </summary>
		[Flags]
		internal enum TaskMappingsChange {
			None = 0,
			StartDate = 1,
			FinishDate = 2,
			Duration = 4,
			Progress = 8,
			Name = 16,
			ChildNodes = 32,
			Key = 64,
			Parent = 128,
			PredecessorLinks = 256,
			BaselineStartDate = 512,
			BaselineFinishDate = 1024,
			BaselineDuration = 2048,
			ResourceLinks = 4096,

			/// <summary>
			/// All is the union of the thirteen named flags, 8191. None is zero and means no
			/// mapping is set.
			/// </summary>
			All = 
				StartDate | 
				FinishDate | 
				Duration | 
				Progress | 
				Name | 
				ChildNodes | 
				Key | 
				Parent | 
				PredecessorLinks |
				BaselineStartDate |
				BaselineFinishDate |
				BaselineDuration |
				ResourceLinks,
		}
	}
}
