// Stand-in for the DevExpress.Garsator.Core.v14.2 editors Audit uses (DevExpress.Garsator.Editors): plain WPF
// controls with the editor members Audit calls; EditValue is the control's value and EditValueChanged reports it.
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Garsator.Editors
{
    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class CustomDisplayTextEventArgs : RoutedEventArgs
    {
        public object Value { get; set; }
        public object EditValue { get => Value; set => Value = value; }
        public string DisplayText { get; set; }
    }

    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class SpinEventArgs : RoutedEventArgs
    {
        public SpinEventArgs(bool isSpinUp) { IsSpinUp = isSpinUp; }
        public bool IsSpinUp { get; }
    }

    public delegate void SpinEventHandler(object sender, SpinEventArgs e);

    public enum PopupCloseMode { Normal, Cancel }

    public class ClosePopupEventArgs : RoutedEventArgs
    {
        public ClosePopupEventArgs(object editValue, PopupCloseMode closeMode) { EditValue = editValue; CloseMode = closeMode; }
        public object EditValue { get; set; }
        public PopupCloseMode CloseMode { get; }
    }

    public delegate void ClosePopupEventHandler(object sender, ClosePopupEventArgs e);

    /// <summary>A drop-down list editor: a WPF ComboBox whose EditValue is the selected item.</summary>
    public class ComboBoxEdit : ComboBox
    {
        public event EditValueChangedEventHandler EditValueChanged;
        public event RoutedEventHandler SelectedIndexChanged;
        public event ClosePopupEventHandler PopupClosed;
        /// <summary>
        /// CustomDisplayText is never raised by this stub. In DevExpress, handlers of this event
        /// can replace the text the editor shows.
        /// </summary>
        public event CustomDisplayTextEventHandler CustomDisplayText;

        public bool IsTextEditable { get => IsEditable; set => IsEditable = value; }
        public string DisplayMember { get => DisplayMemberPath; set => DisplayMemberPath = value; }
        public string ValueMember { get => SelectedValuePath; set => SelectedValuePath = value; }
        /// <summary>
        /// EditValue is always the selected item here, even when ValueMember is set. DevExpress
        /// then gives the item's ValueMember value instead.
        /// </summary>
        public object EditValue { get => SelectedItem; set => SelectedItem = value; }
        public object SelectedItemValue => SelectedValue ?? SelectedItem;
        public void ShowPopup() => IsDropDownOpen = true;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedIndexChanged?.Invoke(this, new RoutedEventArgs());
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null, SelectedItem));
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            PopupClosed?.Invoke(this, new ClosePopupEventArgs(EditValue, PopupCloseMode.Normal));
        }
    }

    /// <summary>A numeric editor: a WPF TextBox holding Value.</summary>
    public class SpinEdit : TextBox
    {
        private decimal value;

        public event EditValueChangedEventHandler EditValueChanged;
        public event CustomDisplayTextEventHandler CustomDisplayText;
        public event SpinEventHandler Spin;

        public decimal? MinValue { get; set; }
        public decimal? MaxValue { get; set; }
        public decimal Increment { get; set; } = 1;
        public string Mask { get; set; }
        public bool IsFloatValue { get; set; } = true;

        public decimal Value
        {
            get => value;
            set
            {
                var old = this.value;
                this.value = Math.Min(MaxValue ?? value, Math.Max(MinValue ?? value, value));
                var display = new CustomDisplayTextEventArgs { Value = this.value, DisplayText = this.value.ToString() };
                CustomDisplayText?.Invoke(this, display);
                Text = display.DisplayText;
                if (old != this.value) EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(old, this.value));
            }
        }

        public object EditValue { get => Value; set => Value = Convert.ToDecimal(value); }

        /// <summary>Steps Value by Increment, as the editor's spin buttons do, unless a handler took the step.</summary>
        public void SpinUp() => OnSpin(true);
        public void SpinDown() => OnSpin(false);

        private void OnSpin(bool up)
        {
            var e = new SpinEventArgs(up);
            Spin?.Invoke(this, e);
            if (!e.Handled) Value += up ? Increment : -Increment;
        }
    }

    /// <summary>A check editor: a WPF CheckBox.</summary>
    public class CheckEdit : CheckBox
    {
        public event EditValueChangedEventHandler EditValueChanged;

        public object EditValue { get => IsChecked; set => IsChecked = value as bool?; }

        protected override void OnChecked(RoutedEventArgs e) { base.OnChecked(e); EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(false, true)); }
        protected override void OnUnchecked(RoutedEventArgs e) { base.OnUnchecked(e); EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(true, false)); }
    }

    /// <summary>A text editor: a WPF TextBox.</summary>
    public class TextEdit : TextBox
    {
        public object EditValue { get => Text; set => Text = value?.ToString(); }
    }
}

namespace DevExpress.Garsator.Editors.Settings
{
    using System.Collections.ObjectModel;

    public class BaseEditSettings : DependencyObject { }

    /// <summary>Cell editor settings with buttons, as a grid column's EditSettings.</summary>
    public class ButtonEditSettings : BaseEditSettings
    {
        public ObservableCollection<ButtonInfo> Buttons { get; } = new ObservableCollection<ButtonInfo>();
        public bool AllowDefaultButton { get; set; } = true;
        public TextEditStyleSettings TextEditStyle { get; set; }
    }

    public enum TextEditStyleSettings { Standard, HideTextEditor, DisableTextEditor }
}

namespace DevExpress.Garsator.Editors
{
    public enum ButtonKind { Simple, Regular, Repeat }
    public enum GlyphKind { None, User, Apply, Cancel, Edit, Plus, Minus, Undo, Redo, Search, Refresh, Up, Down, Left, Right }

    /// <summary>A button of a button editor; Click is raised by Command-free callers through PerformClick.</summary>
    public class ButtonInfo : DependencyObject
    {
        public event RoutedEventHandler Click;
        public object Content { get; set; }
        public ButtonKind ButtonKind { get; set; }
        public GlyphKind GlyphKind { get; set; }
        public bool IsLeft { get; set; }
        public System.Windows.Input.ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public void PerformClick() => Click?.Invoke(this, new RoutedEventArgs());
    }
}
