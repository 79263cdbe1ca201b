/*
 * Holds the scheduler settings for resource categories: whether resources appear as tabs or
 * headers, whether a category shows appointments for the selected resource or for all of them,
 * whether the close, add and more buttons are shown, and auto-ungrouping. Each setter returns
 * early on an unchanged value; otherwise it stores the value and calls OnChanged with the property
 * name and the old and new values. Two internal button collections created in the constructor also
 * report their changes through OnChanged. ResetCore restores the constant defaults.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Serializing;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.PeldaTia.Localization;

#endregion

namespace DevExpress.PeldaTia {
	public class ResourceCategoryOptions : SchedulerNotificationOptions {
		/// <summary>
		/// Defaults shared by the field initializers, the DefaultValue attributes and ResetCore, so
		/// these three places agree for these four options.
		/// </summary>
		const bool ShowAddButtonDefault = true;
		const bool ShowCloseButtonDefault = true;
		const bool ShowMoreButtonDefault = true;
		const bool AutoUngroupDefault = false;
		ResourceDisplayStyle resourceDisplayStyle;
		AppointmentDisplayMode appointmentDisplayMode;
		bool autoUngroup;
		bool showCloseButton = ShowCloseButtonDefault;
		bool showAddButton = ShowAddButtonDefault;
		bool showMoreButton = ShowMoreButtonDefault;
		public ResourceCategoryOptions() {
			// Each collection is created with a null argument, and its CollectionChanged event is
			// wired to a handler that turns any change into an OnChanged notification for this
			// options object.
			this.TabHeaderButtons = new BaseButtonCollection(null);
			this.TabAreaButtons = new BaseButtonCollection(null);
			this.TabHeaderButtons.CollectionChanged += new CollectionChangeEventHandler(OnTabHeaderButtonsChanged);
			this.TabAreaButtons.CollectionChanged += new CollectionChangeEventHandler(OnTabAreaButtonsChanged);
		}
		[ DefaultValue(ResourceDisplayStyle.Headers)]
		[ DalratraSerializableProperty()]
		[ NotifyParentProperty(true)]
		[ Description("Gets or sets whether to display resources as resource tabs or category headers.")]
		public ResourceDisplayStyle ResourceDisplayStyle { 
			get { return resourceDisplayStyle; }
			set {
				if(resourceDisplayStyle == value)
					return;
				ResourceDisplayStyle oldValue = resourceDisplayStyle;
				resourceDisplayStyle = value; 
				OnChanged(new BaseOptionChangedEventArgs("ResourceDisplayStyle", oldValue, value));
			}
		}
		[ DefaultValue(AppointmentDisplayMode.AllResources)]
		[ DalratraSerializableProperty()]
		[ NotifyParentProperty(true)]
		[ Description("Gets or sets whether a category displays appointments for the selected resource only or for all resources, regardless of the selected resource.")]
		public AppointmentDisplayMode AppointmentDisplayMode {
			get { return appointmentDisplayMode; }
			set {
				if(appointmentDisplayMode == value)
					return;
				AppointmentDisplayMode oldValue = appointmentDisplayMode;
				appointmentDisplayMode = value; 
				OnChanged(new BaseOptionChangedEventArgs("AppointmentDisplayMode", oldValue, value));
			}
		}
		/// <summary>
		/// Unlike the other options, this property carries no DalratraSerializableProperty
		/// attribute and is hidden from the property grid, IntelliSense and designer code
		/// generation.
		/// </summary>
		[ Editor("DevExpress.DalratraEditors.Design.GroupBoxButtonCollectionEditor, DevExpress.Design.v22.1, Version=22.1.8.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(System.Drawing.Design.UITypeEditor)) ]
		[ Browsable(false)]
		[ EditorBrowsable(EditorBrowsableState.Never)]
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		internal BaseButtonCollection TabHeaderButtons { get; set; }
		[ Editor("DevExpress.DalratraEditors.Design.GroupBoxButtonCollectionEditor, DevExpress.Design.v22.1, Version=22.1.8.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(System.Drawing.Design.UITypeEditor)) ]
		[ Browsable(false)]
		[ EditorBrowsable(EditorBrowsableState.Never)]
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		internal BaseButtonCollection TabAreaButtons { get; set; }
		[ DefaultValue(ShowCloseButtonDefault)]
		[ DalratraSerializableProperty()]
		[ NotifyParentProperty(true)]
		[ Description("Gets or sets whether the button that closes a resource is displayed in resource headers.")]
		public bool ShowCloseButton { 
			get { return showCloseButton; }
			set {
				if(showCloseButton == value)
					return;
				showCloseButton = value;
				// Because a bool change can only flip the value, !value is the old value; for
				// example, setting false reports old true and new false. The add, more and
				// auto-ungroup setters follow the same pattern.
				OnChanged(new BaseOptionChangedEventArgs("ShowCloseButton", !value, value));
			}
		}
		[ DefaultValue(ShowAddButtonDefault)]
		[ DalratraSerializableProperty()]
		[ NotifyParentProperty(true)]
		[ Description("Gets or sets whether the button that allows the user to show a hidden resource is displayed in the resource header area.")]
		public bool ShowAddButton { 
			get { return showAddButton; }
			set {
				if(showAddButton == value)
					return;
				showAddButton = value;
				OnChanged(new BaseOptionChangedEventArgs("ShowAddButton", !value, value));
			}
		}
		[ DefaultValue(ShowMoreButtonDefault)]
		[ DalratraSerializableProperty()]
		[ NotifyParentProperty(true)]
		[ SRDescription("DescriptionResourceCategoryOptionsShowMoreButton")]
		public bool ShowMoreButton { 
			get { return showMoreButton; }
			set {
				if(showMoreButton == value)
					return;
				showMoreButton = value;
				OnChanged(new BaseOptionChangedEventArgs("ShowMoreButton", !value, value));
			}
		}
		[ DefaultValue(AutoUngroupDefault)]
		[ DalratraSerializableProperty()]
		[ NotifyParentProperty(true)]
		[ SRDescription("DescriptionResourceCategoryOptionsAutoUngroup")]
		public bool AutoUngroup { 
			get { return autoUngroup; }
			set {
				if(autoUngroup == value)
					return;
				autoUngroup = value;
				OnChanged(new BaseOptionChangedEventArgs("AutoUngroup", !value, value));
			}
		}
		/// <summary>
		/// Restores the six notifying properties to their defaults through their setters, so only
		/// properties that actually differ raise a change event; the two button collections are
		/// neither cleared nor replaced.
		/// </summary>
		protected internal override void ResetCore() {
			this.ResourceDisplayStyle = ResourceDisplayStyle.Headers;
			this.AppointmentDisplayMode = AppointmentDisplayMode.AllResources;
			ShowAddButton = ShowAddButtonDefault;
			ShowCloseButton = ShowCloseButtonDefault;
			ShowMoreButton = ShowMoreButtonDefault;
			AutoUngroup = AutoUngroupDefault;
		}
		void OnTabHeaderButtonsChanged(object sender, CollectionChangeEventArgs e) {
			// Reports the collection itself as the new value and null as the old one, since no
			// earlier state of the collection is kept; the CollectionChangeEventArgs is not passed
			// on.
			OnChanged(new BaseOptionChangedEventArgs("TabHeaderButtons", null, sender));
		}
		void OnTabAreaButtonsChanged(object sender, CollectionChangeEventArgs e) {
			// Same as the header handler, but named TabAreaButtons so listeners can tell which
			// collection changed.
			OnChanged(new BaseOptionChangedEventArgs("TabAreaButtons", null, sender));
		}
	}
}
