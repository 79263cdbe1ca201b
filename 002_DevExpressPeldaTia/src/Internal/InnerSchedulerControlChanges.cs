using System;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Services;

namespace DevExpress.PeldaTia {
	#region InnerSchedulerControl
	/// <summary>
	/// What the WinForms inner control (WinFormsInnerSchedulerControl) builds on: the keyboard
	/// bindings, the behaviour options, changes applied through a change manager, the resource
	/// colour schemas and the storage's other visual clients.
	/// </summary>
	public partial class InnerSchedulerControl : IBatchUpdateable {
		readonly BatchUpdateHelper batchUpdateHelper = new BatchUpdateHelper(new DummyBatchUpdateHandler());
		SchedulerOptionsBehavior optionsBehavior;
		ISchedulerColorSchemaCollection<SchedulerColorSchemaBase> resourceColorSchemas;
		ICollectionChangedListener resourceColorSchemasListener;
		BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper { get { return batchUpdateHelper; } }
		/// <summary>How many of the open batch updates were opened by another visual client of the storage and forwarded here.</summary>
		int IStorageVisualClient.SecondaryActiveBatchUpdateCount { get; set; }
		public SchedulerOptionsBehavior OptionsBehavior {
			get {
				if (optionsBehavior == null) {
					optionsBehavior = new SchedulerOptionsBehavior();
					optionsBehavior.Changed += OnOptionsBehaviorChanged;
				}
				return optionsBehavior;
			}
		}
		/// <summary>The colour schemas the resources are painted with; their changes reach the control.</summary>
		public ISchedulerColorSchemaCollection<SchedulerColorSchemaBase> ResourceColorSchemas {
			get {
				if (resourceColorSchemas == null) {
					resourceColorSchemas = CreateResourceColorSchemaCollection();
					resourceColorSchemasListener = CreateResourceColorSchemaChangedListener();
					if (resourceColorSchemasListener != null)
						resourceColorSchemasListener.Changed += (sender, e) => RaiseChanged();
				}
				return resourceColorSchemas;
			}
		}
		protected virtual ISchedulerColorSchemaCollection<SchedulerColorSchemaBase> CreateResourceColorSchemaCollection() {
			return new SchedulerColorSchemaCollection();
		}
		protected virtual ICollectionChangedListener CreateResourceColorSchemaChangedListener() {
			return null;
		}
		/// <summary>The item a collection editor adds to the resource colour schemas.</summary>
		protected internal virtual object DalratraCreateResourceColorSchemasItem(DalratraItemEventArgs e) {
			return null;
		}
		/// <summary>Binds the keys of the control's commands; the core binds none, the WinForms control its own.</summary>
		protected internal virtual void InitializeKeyboardHandlerDefaults(NormalKeyboardHandlerBase keyboardHandler) {
		}
		/// <summary>Makes the view of the type the active one, as a view switch in the control's UI does.</summary>
		internal virtual void SwitchViewFromUI(SchedulerViewType viewType) {
			ActiveViewType = viewType;
		}
		protected internal virtual void OnOptionsViewChanged(object sender, BaseOptionChangedEventArgs e) {
			ApplyChangesCore(SchedulerControlChangeType.OptionsView, ChangeActionsCalculator.CalculateChangeActions(SchedulerControlChangeType.OptionsView));
		}
		protected internal virtual void OnOptionsBehaviorChanged(object sender, BaseOptionChangedEventArgs e) {
			if (e.Name == "ShowCurrentTime")
				UpdateTimeMarkerVisibilityFromOptionBehavior();
			RaiseChanged();
		}
		/// <summary>Gives the views' current-time marks the visibility OptionsBehavior.ShowCurrentTime asks for; the core has none.</summary>
		protected internal virtual void UpdateTimeMarkerVisibilityFromOptionBehavior() {
		}
		/// <summary>
		/// Applies a change: the change manager works out the actions left; the control is laid out
		/// again and repainted for a change of any type, or where those actions ask for a layout or a redraw.
		/// </summary>
		public void ApplyChangesCore(SchedulerControlChangeType changeType, ChangeActions actions) {
			List<SchedulerControlChangeType> changeTypes = new List<SchedulerControlChangeType> { changeType };
			InternalBeforeApplyChanges(changeTypes, actions);
			ChangeActions actionsLeft = CreateChangeManager(changeTypes, actions).ApplyChanges();
			const ChangeActions layoutOrRedraw = ChangeActions.RecalcPreliminaryLayout | ChangeActions.ApplyResourceDisplayStyle | ChangeActions.Redraw | ChangeActions.Draw | ChangeActions.RaiseControlChanged;
			if ((actionsLeft & layoutOrRedraw) != 0 || changeType != SchedulerControlChangeType.None)
				RaiseChanged();
		}
		protected virtual void InternalBeforeApplyChanges(List<SchedulerControlChangeType> changeTypes, ChangeActions actions) {
		}
		protected virtual SchedulerControlChangeManager CreateChangeManager(List<SchedulerControlChangeType> changeTypes, ChangeActions actions) {
			return new SchedulerControlChangeManager(changeTypes, actions);
		}
		/// <summary>Called once the owner has laid the active view out.</summary>
		internal void OnViewInfoCalculated() {
			MarkViewInfoCalculated();
		}
		protected virtual void MarkViewInfoCalculated() {
		}
		/// <summary>Registers the resource navigation service; the WinForms control registers its own.</summary>
		protected virtual void AddNavigationService() {
			AddService(typeof(IResourceNavigationService), new DevExpress.PeldaTia.Filtering.ResourceNavigationService(this));
		}
		protected virtual void UnregisterClientControl() {
			IInternalSchedulerStorageBase internalStorage = storage as IInternalSchedulerStorageBase;
			if (internalStorage != null)
				internalStorage.UnregisterClientControl(this);
		}
	}
	#endregion
	#region ISchedulerColorSchemaCollection
	/// <summary>A collection of colour schemas, read as schemas of a base type.</summary>
	public interface ISchedulerColorSchemaCollection<out T> where T : SchedulerColorSchemaBase {
	}
	#endregion
	#region SchedulerColorSchemaBase
	/// <summary>What colour schemas have in common; SchedulerColorSchema is the one the control paints with.</summary>
	public abstract class SchedulerColorSchemaBase {
	}
	#endregion
}
namespace DevExpress.PeldaTia.Internal {
	#region ChangeActionsCalculator
	/// <summary>What a change of the control asks to be done: anything but None has the views laid out again.</summary>
	public static class ChangeActionsCalculator {
		public static ChangeActions CalculateChangeActions(SchedulerControlChangeType changeType) {
			return changeType == SchedulerControlChangeType.None ? ChangeActions.None : ChangeActions.RecalcPreliminaryLayout;
		}
	}
	#endregion
	#region SchedulerControlChangeManager
	/// <summary>Applies the changes of the given types with the given actions: works out what is left to do after the final layout.</summary>
	public class SchedulerControlChangeManager {
		public SchedulerControlChangeManager(List<SchedulerControlChangeType> changeTypes, ChangeActions actions) {
			ChangeTypes = changeTypes;
			Actions = actions;
		}
		public List<SchedulerControlChangeType> ChangeTypes { get; private set; }
		public ChangeActions Actions { get; private set; }
		/// <summary>Whether the change is the control's bounds changing.</summary>
		protected internal bool IsResizing { get { return ChangeTypes.Contains(SchedulerControlChangeType.Bounds); } }
		/// <summary>The actions the final layout is redone with: those given.</summary>
		protected internal virtual ChangeActions RecalcFinalLayout() {
			return Actions;
		}
		/// <summary>The actions left to carry out; none when there is no change and no action.</summary>
		public ChangeActions ApplyChanges() {
			if (Actions == ChangeActions.None && ChangeTypes.TrueForAll(x => x == SchedulerControlChangeType.None))
				return ChangeActions.None;
			return RecalcFinalLayout();
		}
	}
	#endregion
}
