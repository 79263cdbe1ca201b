/*
 * A button that runs a scheduler command when clicked and can take its Enabled state from that
 * command's UI state. Its best size is cached and reset by any change to text, image options, look
 * and feel, style or DPI. Under a skin it paints with the scheduler skin's command-button element
 * and, for one legacy skin, widens its minimum bounds to that element's image width. A plain label
 * subclass with cached text follows.
 */
using System;
using System.Drawing;
using System.ComponentModel.Design;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Services;
using DevExpress.Utils.Commands;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.DalratraEditors.ViewInfo;
using DevExpress.LookAndFeel;
using DevExpress.DalratraEditors.Drawing;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Commands;
using DevExpress.DalratraEditors.Controls;
using DevExpress.Utils.Text;
namespace DevExpress.PeldaTia.Design {
	#region SchedulerSimpleCommandButton
	[System.ComponentModel.DXToolboxItem(false)]
	public class SchedulerSimpleCommandButton : SimpleButton {
		#region Fields
		SchedulerControl scheduler;
		SchedulerCommandId commandId;
		/// <summary>
		/// Size.Empty marks the cache as not yet computed; SetDirty puts it back to that state.
		/// </summary>
		Size cachedSize = Size.Empty;
		#endregion
		public SchedulerSimpleCommandButton() {
			this.SetStyle(ControlStyles.CacheText, true);
		}
		#region Properties
		public SchedulerControl Scheduler {
			get { return scheduler; }
			set {
				if (scheduler == value)
					return;
				scheduler = value;
			}
		}
		internal SchedulerCommandId CommandId {
			get { return commandId; }
			set {
				if (commandId == value)
					return;
				commandId = value;
			}
		}
		#endregion
		/// <summary>
		/// Asks the scheduler's factory service for a new command, lets it fill a default UI state,
		/// and copies only Enabled; if there is no service or no command, Enabled keeps its current
		/// value.
		/// </summary>
		internal void UpdateUIState() {
			ISchedulerCommandFactoryService service = Scheduler.GetService<ISchedulerCommandFactoryService> ();
			SchedulerCommand command = service != null ? service.CreateCommand (CommandId) : null;
			if (command == null)
				return;
			ICommandUIState state = command.CreateDefaultCommandUIState();
			command.UpdateUIState(state);
			Enabled = state.Enabled;
		}
		#region Events
		protected override void OnClick(EventArgs e) {
			// Without a scheduler or with the None id the click is swallowed, so Click handlers
			// are not raised.
			if (Scheduler == null || CommandId == SchedulerCommandId.None)
				return;
			ISchedulerCommandFactoryService service = Scheduler.GetService<ISchedulerCommandFactoryService>();
			SchedulerCommand command = service.CreateCommand (CommandId);
			if (command == null)
				return;
			// The command runs before base.OnClick, so Click handlers see its effects.
			command.Execute();
			base.OnClick(e);
		}
		protected override void OnTextChanged(EventArgs e) {
			base.OnTextChanged (e);
			SetDirty();
		}
		protected override void OnImageOptionsChanged(object sender, ImageOptionsChangedEventArgs args) {
			base.OnImageOptionsChanged (sender, args);
			SetDirty();
		}
		protected override void OnLookAndFeelChanged(object sender, EventArgs e) {
			base.OnLookAndFeelChanged (sender, e);
			SetDirty();
		}
		protected override void OnStyleChanged(EventArgs e) {
			base.OnStyleChanged (e);
			SetDirty();
		}
		protected override void OnScaleDpiChanged() {
			base.OnScaleDpiChanged();
			SetDirty();
		}
		internal void SetDirty() {
			this.cachedSize = Size.Empty;
		}
		#endregion
		/// <summary>
		/// The first call stores base.CalcBestSize(); later calls return that stored size until
		/// SetDirty empties it.
		/// </summary>
		public override Size CalcBestSize() {
			if (cachedSize.IsEmpty)
				cachedSize = base.CalcBestSize();
			return cachedSize;
		}
		protected override BaseStyleControlViewInfo CreateViewInfo() {
			return new SchedulerCommandButtonViewInfo(this);
		}
		class SchedulerCommandButtonViewInfo : SimpleButtonViewInfo {
			public SchedulerCommandButtonViewInfo(SimpleButton owner) : base(owner) { }
			protected override EditorButtonPainter GetButtonPainter() {
				// Falls back to the default look and feel when the owner has none.
				UserLookAndFeel lookAndFeel = OwnerControl.LookAndFeel == null ? UserLookAndFeel.Default : OwnerControl.LookAndFeel;
				if (lookAndFeel.ActiveStyle == ActiveLookAndFeelStyle.Skin)
					return new SchedulerSkinEditorButtonPainter(lookAndFeel);
				else
					return base.GetButtonPainter ();
			}
		}
		class SchedulerSkinEditorButtonPainter : SkinEditorButtonPainter {
			public SchedulerSkinEditorButtonPainter (UserLookAndFeel lookAndFeel) : base (lookAndFeel) { }
			/// <summary>
			/// Prefers the command-button element from the scheduler skin of the current provider,
			/// and uses the standard editor button element when the skin or element is missing.
			/// </summary>
			protected override SkinElement GetSkinElement(EditorButtonObjectInfoArgs e, ButtonPredefines kind) {
				Skin skin = SchedulerSkins.GetSkin(Provider);
				if (skin != null) {
					SkinElement element = skin[SchedulerSkins.SkinCommandButton];
					if (element != null)
						return element;
				}
				return base.GetSkinElement (e, kind);
			}
			const string LegacyValentineSkinName = "Valentine";
			/// <summary>
			/// Only for the legacy skin named by the constant, makes the width at least the element
			/// image's width: a base width of 20 with a 30-pixel image gives 30, keeping X, Y and
			/// Height.
			/// </summary>
			public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
				Rectangle result = base.CalcObjectMinBounds(e);
				ISkinProvider skinProvider = GetSkinProvider();
				if (skinProvider == null || !IsLegacySkinWithWrongImage(skinProvider.SkinName)) return result;
				if (info.Element == null || info.Element.Image == null || info.Element.Image.Image == null) return result;
				int width = info.Element.Image.Image.Width;
				if (result.Width < width) return new Rectangle(result.X, result.Y, width, result.Height);
				return result;
			}
			bool IsLegacySkinWithWrongImage(string skinName) { 
				return skinName == LegacyValentineSkinName;
			}
		}
	}
	#endregion
	[System.ComponentModel.DXToolboxItem(false)]
	public class SchedulerLabelControl : LabelControl {
		/// <summary>
		/// Caching the text lets the control reuse it instead of querying it again each time.
		/// </summary>
		public SchedulerLabelControl() {
			this.SetStyle(ControlStyles.CacheText, true);
		}
	}
}
