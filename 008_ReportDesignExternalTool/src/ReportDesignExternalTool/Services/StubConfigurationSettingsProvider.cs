/*
 * Gives the report service one StubConfigurationSettings instance, created in the constructor and
 * returned on every read. ServerToolService registers this type as shared.
 */
using DevExpress.DalratraReports.Service.Native;
using DevExpress.DalratraReports.Service.Native.Services;

namespace ReportDesignExternalTool.Services {
    public class StubConfigurationSettingsProvider : IConfigurationSettingsProvider {
        readonly IConfigurationSettings configurationSettings;
        public StubConfigurationSettingsProvider() {
            configurationSettings = new StubConfigurationSettings();
        }
        public IConfigurationSettings ConfigurationSettings => configurationSettings;
    }
}
