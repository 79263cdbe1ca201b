// Stand-in for the DevExpress.Garsator.Core.v14.2 themes Audit uses: named themes and the theme helpers; the
// stand-in's windows keep the plain WPF look, so a theme is only a name.
using System.Windows;

namespace DevExpress.Garsator.Core
{
    /// <summary>
    /// Theme keeps a name plus FullName and Category, and the glyph URIs passed in are dropped.
    /// ThemeManager stores theme names in an attached property and a static property, and
    /// ApplicationThemeHelper forwards to that static property.
    /// </summary>
    public class Theme
    {
        public Theme(string name) { Name = name; }

        public Theme(string name, string fullName = null, string category = null, System.Uri smallGlyph = null, System.Uri largeGlyph = null) : this(name)
        {
            FullName = fullName;
            Category = category;
        }

        public string Name { get; }
        public string FullName { get; }
        public string Category { get; }
        public string AssemblyName { get; set; }

        public static readonly Theme DeepBlue = new Theme("DeepBlue");
        public static readonly Theme DXStyle = new Theme("DXStyle");
        public static readonly Theme LightGray = new Theme("LightGray");
        public static readonly Theme MetropolisDark = new Theme("MetropolisDark");
        public static readonly Theme MetropolisLight = new Theme("MetropolisLight");
        public static readonly Theme Office2010Black = new Theme("Office2010Black");
        public static readonly Theme Office2010Blue = new Theme("Office2010Blue");
        public static readonly Theme Office2010Silver = new Theme("Office2010Silver");
        public static readonly Theme Office2013 = new Theme("Office2013");
        public static readonly Theme Office2013DarkGray = new Theme("Office2013DarkGray");
        public static readonly Theme Office2013LightGray = new Theme("Office2013LightGray");
        public static readonly Theme Seven = new Theme("Seven");
        public static readonly Theme TouchlineDark = new Theme("TouchlineDark");
        public static readonly Theme VS2010 = new Theme("VS2010");

        public override string ToString() => Name;
    }

    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager), new PropertyMetadata(null));

        public static string GetThemeName(DependencyObject element) => (string)element.GetValue(ThemeNameProperty);
        public static void SetThemeName(DependencyObject element, string themeName) => element.SetValue(ThemeNameProperty, themeName);
        public static void SetTheme(DependencyObject element, Theme theme) => SetThemeName(element, theme?.Name);
        public static string ApplicationThemeName { get; set; }
    }

    public static class ApplicationThemeHelper
    {
        public static string ApplicationThemeName { get => ThemeManager.ApplicationThemeName; set => ThemeManager.ApplicationThemeName = value; }

        /// <summary>Takes the application theme name from the saved settings; there is none to take here.</summary>
        public static void UpdateApplicationThemeName() { }
    }
}
