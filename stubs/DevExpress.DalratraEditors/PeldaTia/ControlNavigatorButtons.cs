// Stand-in for DevExpress.DalratraEditors (outside assembly): the buttons of a navigator control
// (first, previous page, previous, next, next page, last and the edit buttons), made by a
// collection its owner chooses, with the view info that lays them out.
using System.Collections.ObjectModel;
using DevExpress.DalratraEditors.ViewInfo;
namespace DevExpress.DalratraEditors {
	/// <summary>One button of a navigator.</summary>
	public class NavigatorButton {
		public NavigatorButton(NavigatorButtonType buttonType) {
			ButtonType = buttonType;
			Visible = true;
			Enabled = true;
		}
		public NavigatorButtonType ButtonType { get; private set; }
		public bool Visible { get; set; }
		public bool Enabled { get; set; }
		public string Hint { get; set; }
	}
	/// <summary>The buttons a navigator shows, made by CreateButtons.</summary>
	public abstract class NavigatorButtonCollectionBase : Collection<NavigatorButton> {
		protected NavigatorButtonCollectionBase(ControlNavigatorButtons buttons) {
			Buttons = buttons;
			CreateButtons();
		}
		public ControlNavigatorButtons Buttons { get; private set; }
		protected abstract void CreateButtons();
		/// <summary>The button of the type (null when there is none).</summary>
		public NavigatorButton this[NavigatorButtonType buttonType] {
			get {
				foreach (NavigatorButton button in this)
					if (button.ButtonType == buttonType)
						return button;
				return null;
			}
		}
	}
	/// <summary>The buttons of a navigator control, by kind.</summary>
	public class ControlNavigatorButtons {
		NavigatorButtonCollectionBase buttonCollection;
		NavigatorButtonsViewInfo viewInfo;
		public ControlNavigatorButtons(ControlNavigator navigator) {
			Navigator = navigator;
		}
		public ControlNavigator Navigator { get; private set; }
		public NavigatorButtonCollectionBase ButtonCollection { get { return buttonCollection ?? (buttonCollection = CreateNavigatorButtonCollection()); } }
		public NavigatorButtonsViewInfo ViewInfo { get { return viewInfo ?? (viewInfo = CreateViewInfo()); } }
		protected virtual NavigatorButtonCollectionBase CreateNavigatorButtonCollection() {
			return null;
		}
		protected virtual NavigatorButtonsViewInfo CreateViewInfo() {
			return new NavigatorButtonsViewInfo(this);
		}
		public virtual NavigatorButton Edit { get { return ButtonCollection[NavigatorButtonType.Edit]; } }
		public virtual NavigatorButton EndEdit { get { return ButtonCollection[NavigatorButtonType.EndEdit]; } }
		public virtual NavigatorButton CancelEdit { get { return ButtonCollection[NavigatorButtonType.CancelEdit]; } }
		protected virtual bool ShouldSerializeEdit() { return true; }
		protected virtual bool ShouldSerializeEndEdit() { return true; }
		protected virtual bool ShouldSerializeCancelEdit() { return true; }
	}
}
namespace DevExpress.DalratraEditors.ViewInfo {
	/// <summary>The layout of a navigator's buttons.</summary>
	public class NavigatorButtonsViewInfo {
		public NavigatorButtonsViewInfo(ControlNavigatorButtons buttons) {
			Buttons = buttons;
		}
		public ControlNavigatorButtons Buttons { get; private set; }
	}
}
