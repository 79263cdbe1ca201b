/*
 * Checks that the Settings store writes through to a file under the app path and that a fresh
 * Settings over the same name reads the values back. It covers plain values and their defaults, a
 * double list under a comma-decimal culture, and an xml store in a subfolder the store must
 * create. Each test uses a GUID-based name or folder so runs do not collide, and it deletes what
 * it made in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using CalvoMex.Data;
using Xunit;

namespace Tests.CalvoMex
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsAreSavedToTheAppFileAndReadBack()
        {
            // The "N" format gives 32 hex digits without hyphens, so the name is a plain file name
            // that is unique to this run.
            var name = "Settings" + Guid.NewGuid().ToString("N");
            var path = Path.Combine(Settings.AppFullPath, name + ".data");
            try
            {
                var settings = new Settings(new List<string>(), name);
                settings.SetSetting("DoorCount", 4);
                // A missing key returns the given default and also stores it, which is why
                // Tolerance=7.5 shows up in the file.
                Assert.Equal(7.5, settings.GetSetting("Tolerance", 7.5));
                settings.SetSetting("Mode", "Lab=2");

                // Lines appear in the order of first write. ParentWindow=none comes first because
                // no parent was given. "Lab=2" is kept whole, so only the first '=' separates the
                // key from its value.
                Assert.Equal(new[] { "ParentWindow=none", "DoorCount=4", "Tolerance=7.5", "Mode=Lab=2" }, File.ReadAllLines(path));

                var reread = new Settings(new List<string>(), name);
                Assert.Equal(4, reread.GetSetting("DoorCount", 0));
                Assert.Equal("Lab=2", reread.GetSetting("Mode", ""));
                // Reading the text "Lab=2" as a bool must give false, not throw.
                Assert.False(reread.GetSetting("Mode", false));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ADoubleListIsSavedAndReadBackInACommaDecimalLocale()
        {
            var name = "Settings" + Guid.NewGuid().ToString("N");
            var path = Path.Combine(Settings.AppFullPath, name + ".data");
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // In de-DE, 1.5 is written "1,5", which could clash with a comma-separated list.
                // The test checks that both values come back exactly under that culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var settings = new Settings(new List<string>(), name);
                settings.SetSettingList("Offsets", new List<double> { 1.5, -2.25 });

                var reread = new Settings(new List<string>(), name);
                Assert.Equal(new List<double> { 1.5, -2.25 }, reread.GetSettingList("Offsets", new List<double>()));
            }
            finally
            {
                // The culture is restored because the thread is shared with other tests.
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(path);
            }
        }

        [Fact]
        public void XmlSettingsInANewSubfolderAreSavedAndReadBack()
        {
            var folder = "Sub" + Guid.NewGuid().ToString("N");
            try
            {
                // The third argument names the parent window, which is read back as ParentWindow,
                // and the fourth selects the xml format.
                var settings = new Settings(new List<string> { folder }, "Layout", "Main", "xml");
                settings.SetSetting("DoorCount", 4);

                var reread = new Settings(new List<string> { folder }, "Layout", "Main", "xml");
                Assert.Equal(4, reread.GetSetting("DoorCount", 0));
                Assert.Equal("Main", reread.GetSetting("ParentWindow", ""));
            }
            finally
            {
                // Deleted recursively, since the store created the folder and its file.
                Directory.Delete(Path.Combine(Settings.AppFullPath, folder), true);
            }
        }
    }
}
