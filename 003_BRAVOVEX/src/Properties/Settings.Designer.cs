namespace BRAVOVEX.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("82.12")]
        public double D0_arm {
            get {
                return ((double)(this["D0_arm"]));
            }
            set {
                this["D0_arm"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public double D1_arm {
            get {
                return ((double)(this["D1_arm"]));
            }
            set {
                this["D1_arm"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("250.05")]
        public double D2_arm {
            get {
                return ((double)(this["D2_arm"]));
            }
            set {
                this["D2_arm"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2.46")]
        public double DL1_arm {
            get {
                return ((double)(this["DL1_arm"]));
            }
            set {
                this["DL1_arm"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("79.12")]
        public double DL2_arm {
            get {
                return ((double)(this["DL2_arm"]));
            }
            set {
                this["DL2_arm"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-2.62")]
        public double DT1_arm {
            get {
                return ((double)(this["DT1_arm"]));
            }
            set {
                this["DT1_arm"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("82.12")]
        public double DT2_arm {
            get {
                return ((double)(this["DT2_arm"]));
            }
            set {
                this["DT2_arm"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double O1Rad_arm {
            get {
                return ((double)(this["O1Rad_arm"]));
            }
            set {
                this["O1Rad_arm"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double O2Rad_arm {
            get {
                return ((double)(this["O2Rad_arm"]));
            }
            set {
                this["O2Rad_arm"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double O3Rad_arm {
            get {
                return ((double)(this["O3Rad_arm"]));
            }
            set {
                this["O3Rad_arm"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double O3Rad_T_arm {
            get {
                return ((double)(this["O3Rad_T_arm"]));
            }
            set {
                this["O3Rad_T_arm"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("82.12")]
        public double D0init {
            get {
                return ((double)(this["D0init"]));
            }
            set {
                this["D0init"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public double D1init {
            get {
                return ((double)(this["D1init"]));
            }
            set {
                this["D1init"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("250.05")]
        public double D2init {
            get {
                return ((double)(this["D2init"]));
            }
            set {
                this["D2init"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2.46")]
        public double DL1init {
            get {
                return ((double)(this["DL1init"]));
            }
            set {
                this["DL1init"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("79.12")]
        public double DL2init {
            get {
                return ((double)(this["DL2init"]));
            }
            set {
                this["DL2init"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-2.62")]
        public double DT1init {
            get {
                return ((double)(this["DT1init"]));
            }
            set {
                this["DT1init"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("82.12")]
        public double DT2init {
            get {
                return ((double)(this["DT2init"]));
            }
            set {
                this["DT2init"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double O1Deginit {
            get {
                return ((double)(this["O1Deginit"]));
            }
            set {
                this["O1Deginit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double O2Deginit {
            get {
                return ((double)(this["O2Deginit"]));
            }
            set {
                this["O2Deginit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double O3Deginit {
            get {
                return ((double)(this["O3Deginit"]));
            }
            set {
                this["O3Deginit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double O3Deg_T_init {
            get {
                return ((double)(this["O3Deg_T_init"]));
            }
            set {
                this["O3Deg_T_init"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Base_Prim2Sec_X {
            get {
                return ((double)(this["Base_Prim2Sec_X"]));
            }
            set {
                this["Base_Prim2Sec_X"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Base_Prim2Sec_Y {
            get {
                return ((double)(this["Base_Prim2Sec_Y"]));
            }
            set {
                this["Base_Prim2Sec_Y"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Base_Prim2Sec_A_Rad {
            get {
                return ((double)(this["Base_Prim2Sec_A_Rad"]));
            }
            set {
                this["Base_Prim2Sec_A_Rad"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Base_Prim2Sec_A_Deg {
            get {
                return ((double)(this["Base_Prim2Sec_A_Deg"]));
            }
            set {
                this["Base_Prim2Sec_A_Deg"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public double ID_PrimaryBase {
            get {
                return ((double)(this["ID_PrimaryBase"]));
            }
            set {
                this["ID_PrimaryBase"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public double ID_SecondaryBase {
            get {
                return ((double)(this["ID_SecondaryBase"]));
            }
            set {
                this["ID_SecondaryBase"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("480")]
        public double BaseTriangleX {
            get {
                return ((double)(this["BaseTriangleX"]));
            }
            set {
                this["BaseTriangleX"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double BaseTriangleY {
            get {
                return ((double)(this["BaseTriangleY"]));
            }
            set {
                this["BaseTriangleY"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Triangle_X {
            get {
                return ((double)(this["Triangle_X"]));
            }
            set {
                this["Triangle_X"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Triangle_Y {
            get {
                return ((double)(this["Triangle_Y"]));
            }
            set {
                this["Triangle_Y"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Triangle_A_Rad {
            get {
                return ((double)(this["Triangle_A_Rad"]));
            }
            set {
                this["Triangle_A_Rad"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Triangle_A_Deg {
            get {
                return ((double)(this["Triangle_A_Deg"]));
            }
            set {
                this["Triangle_A_Deg"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ReferenceDate {
            get {
                return ((string)(this["ReferenceDate"]));
            }
            set {
                this["ReferenceDate"] = value;
            }
        }
    }
}
