/*
 * A user control that lists theme names in the cmbThemes combo box and, whenever the selection
 * changes, turns the chosen name into a theme object and assigns it to SelectedUserTheme on the
 * view model passed to the constructor. The constructor fills the list, and the selection handler
 * reads back the same strings and matches them against its case labels. Each name added must
 * therefore appear as a label spelled identically, or picking it changes nothing. One entry is
 * built from a name and an assembly name; the rest are read from static members of Theme.
 */
using DevExpress.Garsator.Core;
using System.Windows;
using System.Windows.Controls;
using Audit.Data.ViewModels;

namespace Audit.CustomDialogs
{
    /// <summary>
    /// Interaction logic for ChangeTheme.xaml
    /// </summary>
    public partial class ChangeTheme : UserControl
    {
        /// <summary>
        /// View model received in the constructor; the selection handler writes the chosen theme
        /// into it, so it must be set before any selection can occur.
        /// </summary>
        Audit.Data.ViewModels.MainViewModel ViewModel;
        public ChangeTheme(MainViewModel viewmodel)
        {
            // Creates the controls declared in the XAML, including cmbThemes, so it has to run
            // before the items are added below.
            InitializeComponent();
            ViewModel = viewmodel;
            // These strings are both what the user sees and the keys the switch below compares
            // against, letter case included.
            cmbThemes.Items.Add("DRADAVO");
            cmbThemes.Items.Add("DeepBlue");
            cmbThemes.Items.Add("DXStyle");
            cmbThemes.Items.Add("LightGray");
            cmbThemes.Items.Add("MetropolisDark");
            cmbThemes.Items.Add("MetropolisLight");
            cmbThemes.Items.Add("Office2010Black");
            cmbThemes.Items.Add("Office2010Blue");
            cmbThemes.Items.Add("Office2010Silver");
            cmbThemes.Items.Add("Office2013");
            cmbThemes.Items.Add("Office2013DarkGray");
            cmbThemes.Items.Add("Office2013LightGray");
            cmbThemes.Items.Add("Seven");
            cmbThemes.Items.Add("TouchlineDark");
            cmbThemes.Items.Add("vs2010");
            
        }

        private void cmbThemes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            // SelectedItem is read without a null check, so the handler relies on an item being
            // selected whenever the event fires.
            string selectedtheme = cmb.SelectedItem.ToString();

            // Matching is exact and case-sensitive; a name with no matching label leaves
            // SelectedUserTheme as it was.
            switch (selectedtheme)
            {
                case "DRADAVO":
                    // DRADAVO is not a built-in Theme field, so it is built from its name and theme
                    // assembly name. That assembly must ship with the app under exactly this name.
                    // A new Theme object is created on every selection.
                    DevExpress.Garsator.Core.Theme theme = new Theme("DRADAVO", "DevExpress.Garsator.Themes.DRADAVO.v14.2", "Custom Themes");

                    ViewModel.SelectedUserTheme = theme;
                    break;

                case "DeepBlue":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.DeepBlue;
                    break;
                case "DXStyle":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.DXStyle;
                    break;
                case "LightGray":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.LightGray;
                    break;
                case "MetropolisDark":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.MetropolisDark;
                    break;
                case "MetropolisLight":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.MetropolisLight;
                    break;
                case "Office2010Black":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.Office2010Black;
                    break;
                case "Office2010Blue":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.Office2010Blue;
                    break;
                case "Office2010Silver":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.Office2010Silver;
                    break;
                case "Office2013":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.Office2013;
                    break;
                case "Office2013DarkGray":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.Office2013DarkGray;
                    break;
                case "Office2013LightGray":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.Office2013LightGray;
                    break;
                case "Seven":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.Seven;
                    break;
                case "TouchlineDark":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.TouchlineDark;
                    break;
                // The lower-case list entry maps to the VS2010 member, so here the display text
                // and the member name differ.
                case "vs2010":
                    ViewModel.SelectedUserTheme = DevExpress.Garsator.Core.Theme.VS2010;
                    break;
            }

        }
    }
}
