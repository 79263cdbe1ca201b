namespace Audit.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.1.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4000")]
        public double NumberOfPressureSamples {
            get {
                return ((double)(this["NumberOfPressureSamples"]));
            }
            set {
                this["NumberOfPressureSamples"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public double PressureRecordingTime {
            get {
                return ((double)(this["PressureRecordingTime"]));
            }
            set {
                this["PressureRecordingTime"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1200")]
        public double NumberOfEnergySamples {
            get {
                return ((double)(this["NumberOfEnergySamples"]));
            }
            set {
                this["NumberOfEnergySamples"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public double EnergyRecordingTime {
            get {
                return ((double)(this["EnergyRecordingTime"]));
            }
            set {
                this["EnergyRecordingTime"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double ReducePressureValuesBy {
            get {
                return ((double)(this["ReducePressureValuesBy"]));
            }
            set {
                this["ReducePressureValuesBy"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double ReduceEnergyValuesBy {
            get {
                return ((double)(this["ReduceEnergyValuesBy"]));
            }
            set {
                this["ReduceEnergyValuesBy"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::CalvoMex.EZAnything.Data.DeviceMode EZSpeedMode {
            get {
                return ((global::CalvoMex.EZAnything.Data.DeviceMode)(this["EZSpeedMode"]));
            }
            set {
                this["EZSpeedMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::CalvoMex.EZAnything.Data.DeviceMode EZPressureMode {
            get {
                return ((global::CalvoMex.EZAnything.Data.DeviceMode)(this["EZPressureMode"]));
            }
            set {
                this["EZPressureMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::CalvoMex.EZAnything.Data.DeviceMode EZEnergyMode {
            get {
                return ((global::CalvoMex.EZAnything.Data.DeviceMode)(this["EZEnergyMode"]));
            }
            set {
                this["EZEnergyMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int MovingAverageForceSpeed {
            get {
                return ((int)(this["MovingAverageForceSpeed"]));
            }
            set {
                this["MovingAverageForceSpeed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HideDeviceSettings {
            get {
                return ((bool)(this["HideDeviceSettings"]));
            }
            set {
                this["HideDeviceSettings"] = value;
            }
        }
    }
}
