using System;
using System.Collections.Generic;
using DevExpress.Utils.Commands;
using DevExpress.Utils.KeyboardHandler;
using DevExpress.Portable.Input;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Services;
namespace DevExpress.PeldaTia.Native {
	#region SchedulerKeyHashProvider
	/// <summary>Keys a binding to a view type and a group type: a key bound through it works only in such a view, grouped so.</summary>
	public class SchedulerKeyHashProvider {
		public SchedulerKeyHashProvider(SchedulerViewType viewType, SchedulerGroupType groupType) {
			ViewType = viewType;
			GroupType = groupType;
		}
		public SchedulerViewType ViewType { get; private set; }
		public SchedulerGroupType GroupType { get; private set; }
		/// <summary>What a key with its modifiers is bound under in this view and grouping.</summary>
		public Tuple<SchedulerViewType, SchedulerGroupType, PortableKeys> CreateHash(PortableKeys keyData) {
			return Tuple.Create(ViewType, GroupType, keyData);
		}
	}
	#endregion
	#region NormalKeyboardHandlerBase
	/// <summary>
	/// The scheduler's keyboard handler: keys are bound to command ids per view type and group
	/// type; a key pressed in the view InnerView gives the command that the control's command
	/// factory makes for the id bound to it there.
	/// </summary>
	public abstract class NormalKeyboardHandlerBase : KeyboardHandler {
		readonly Dictionary<Tuple<SchedulerViewType, SchedulerGroupType, PortableKeys>, SchedulerCommandId> commandIds = new Dictionary<Tuple<SchedulerViewType, SchedulerGroupType, PortableKeys>, SchedulerCommandId>();
		/// <summary>The view keys are pressed in; the control sets its active one.</summary>
		public InnerSchedulerViewBase InnerView { get; set; }
		protected internal abstract InnerSchedulerControl InnerControl { get; }
		/// <summary>What the commands run against.</summary>
		protected internal abstract ISchedulerCommandTarget ISchedulerCommandTarget { get; }
		/// <summary>Binds the key with the modifiers to the command in the provider's view type and group type.</summary>
		public void RegisterKeyHandler(SchedulerKeyHashProvider provider, PortableKeys key, PortableKeys modifier, SchedulerCommandId commandId) {
			commandIds[provider.CreateHash(key | modifier)] = commandId;
		}
		/// <summary>Binds the key with the modifiers to the command in each of the views, in every group type.</summary>
		public void RegisterKeyHandlerForAllViewsAndGroupTypes(IEnumerable<InnerSchedulerViewBase> views, PortableKeys key, PortableKeys modifier, SchedulerCommandId commandId) {
			foreach (InnerSchedulerViewBase view in views)
				foreach (SchedulerGroupType groupType in Enum.GetValues(typeof(SchedulerGroupType)))
					RegisterKeyHandler(new SchedulerKeyHashProvider(view.Type, groupType), key, modifier, commandId);
		}
		public override Command GetKeyHandler(PortableKeys keyData) {
			SchedulerCommandId commandId;
			if (InnerView == null || !commandIds.TryGetValue(new SchedulerKeyHashProvider(InnerView.Type, InnerControl.GroupType).CreateHash(keyData), out commandId))
				return null;
			ISchedulerCommandFactoryService factory = ISchedulerCommandTarget.InnerControl.GetService<ISchedulerCommandFactoryService>();
			return factory == null ? null : factory.CreateCommand(commandId);
		}
	}
	#endregion
}
