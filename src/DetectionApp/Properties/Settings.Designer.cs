using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;

namespace DetectionApp.Properties
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool UsePassword
        {
            get { return (bool)this["UsePassword"]; }
            set { this["UsePassword"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool showWaveForm
        {
            get { return (bool)this["showWaveForm"]; }
            set { this["showWaveForm"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool showChart
        {
            get { return (bool)this["showChart"]; }
            set { this["showChart"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool usingVoice
        {
            get { return (bool)this["usingVoice"]; }
            set { this["usingVoice"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool usingCamera
        {
            get { return (bool)this["usingCamera"]; }
            set { this["usingCamera"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Red")]
        public Color maxColor
        {
            get { return (Color)this["maxColor"]; }
            set { this["maxColor"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Lime")]
        public Color stdColor
        {
            get { return (Color)this["stdColor"]; }
            set { this["stdColor"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("1250")]
        public int defaultSetpoint
        {
            get { return (int)this["defaultSetpoint"]; }
            set { this["defaultSetpoint"] = value; }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }
    }
}
