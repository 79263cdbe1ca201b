/*
 * Lists a fixed set of theme names in a combo box and turns the user's pick into a DevExpress
 * theme object on the shared view model. The constructor fills the box, and
 * cmbThemes_SelectionChanged later maps the chosen text to a theme and assigns it to
 * ViewModel.SelectedUserTheme. The item strings and the switch labels must match exactly for a
 * pick to have any effect. A name with no matching case leaves the current theme as it is.
 */
using Audit.Data.ViewModels;
using DevExpress.Garsator.Core;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Audit.CustomDialogs
{
    /// <summary>
    /// Interaction logic for ChangeTheme.xaml
    /// </summary>
    public partial class ChangeTheme : UserControl
    {
        /// <summary>
        /// Set once in the constructor and written by the selection handler, so the control needs a
        /// view model before any selection can happen.
        /// </summary>
        MainViewModel ViewModel;
        public ChangeTheme(MainViewModel viewmodel)
        {
            // Must run before the items are added, because cmbThemes is only created here.
            InitializeComponent();
            ViewModel = viewmodel;
            // Each string added here must equal a case label in cmbThemes_SelectionChanged,
            // including letter case.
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
            ComboBox c = (ComboBox)sender;
            String theme = c.SelectedItem.ToString();
            switch (theme)
            {
                case "DRADAVO":
                    // This theme has no predefined Theme member, so one is built from a name, an
                    // assembly name string and a category label.
                    ViewModel.SelectedUserTheme = new DevExpress.Garsator.Core.Theme("DRADAVODark", "DevExpress.Garsator.Themes.DRADAVODark.v21.1", "Custom Themes");
                    break;
                case "DeepBlue":
                    ViewModel.SelectedUserTheme = Theme.DeepBlue;
                    break;
                case "DXStyle":
                    ViewModel.SelectedUserTheme = Theme.DXStyle;
                    break;
                case "LightGray":
                    ViewModel.SelectedUserTheme = Theme.LightGray;
                    break;
                case "MetropolisDark":
                    ViewModel.SelectedUserTheme = Theme.MetropolisDark;
                    break;
                case "MetropolisLight":
                    ViewModel.SelectedUserTheme = Theme.MetropolisLight;
                    break;
                case "Office2010Black":
                    ViewModel.SelectedUserTheme = Theme.Office2010Black;
                    break;
                case "Office2010Blue":
                    ViewModel.SelectedUserTheme = Theme.Office2010Blue;
                    break;
                case "Office2010Silver":
                    ViewModel.SelectedUserTheme = Theme.Office2010Silver;
                    break;
                case "Office2013":
                    ViewModel.SelectedUserTheme = Theme.Office2013;
                    break;
                case "Office2013DarkGray":
                    ViewModel.SelectedUserTheme = Theme.Office2013DarkGray;
                    break;
                case "Office2013LightGray":
                    ViewModel.SelectedUserTheme = Theme.Office2013LightGray;
                    break;
                case "Seven":
                    ViewModel.SelectedUserTheme = Theme.Seven;
                    break;
                case "TouchlineDark":
                    ViewModel.SelectedUserTheme = Theme.TouchlineDark;
                    break;
                // The item text "vs2010" differs from the member name VS2010 only in letter case.
                case "vs2010":
                    ViewModel.SelectedUserTheme = Theme.VS2010;
                    break;

            }
        }
    }
}
