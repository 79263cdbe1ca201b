using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Ribbon;
using CalvoMex.DRM;
using CalvoMex.UI_CS;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Audit.Data;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        private List<AuditFeature> listLicTypes;
        private List<EZAnythingFeature> ezaLicTypes;

        /// <summary>
        /// Alert info for modal operation
        /// </summary>
        public class AlertInfo
        {
            public string Title;
            public string Caption;
            public MessageBoxButton ButtonOptions;
            public Action<MessageBoxResult> CallBack;
        }

        private void SetupRibbon()
        {
            var SoftwareLicenseIcon = new BarStaticItem();
            string MessageStatus = "";
            RibbonControl.RightItems.Clear();
            Dispatcher.Invoke(new Action(() =>
            {
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Off.ico", UriKind.Absolute));
                MessageStatus = "No License Found";
            }));

            var status = EzKey.EzKeyStatus.Empty_Key;
            
            if (App.MyProductChecker != null)
                status = App.MyProductChecker.CheckProductLicense();
            switch (status)
            {
                default:
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                        SoftwareLicenseIcon.Content = "License is being checked...";
                    }));

                    if (status == EzKey.EzKeyStatus.Ok)
                    {
                        Logger.Log("License Ok", LogType.Info);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Green.ico", UriKind.Absolute));
                            MessageStatus = "Licensed Audit Modules: ";
                        }));
                        string strLicLimits = "";
                        
                        foreach (AuditFeature ft in listLicTypes)
                        {
                            strLicLimits += " " + ft.ToString() + ",";
                        }

                        foreach (EZAnythingFeature eza in ezaLicTypes)
                        {
                            strLicLimits += " " + eza.ToString() + ",";
                        }

                        if (strLicLimits.Length > 0)
                        {
                            int i = strLicLimits.Length;
                            strLicLimits = strLicLimits.Remove(i - 1, 1);
                        }

                        SoftwareLicenseIcon.Content = MessageStatus + strLicLimits;
                    }


                    if (status == EzKey.EzKeyStatus.Near_Expire_Time)
                    {
                        Logger.Log("Time Near Expire", LogType.Warning);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                            MessageStatus = "License Date is about to expire!";
                        }));
                    }
                    else if (status == EzKey.EzKeyStatus.Near_Expire_Use)
                    {
                        Logger.Log("Use Near Expired", LogType.Warning);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                            MessageStatus = "License Usage Count near limit!";
                        }));
                    }
                    else if (App.MyProductChecker?.InstancesNumberStatus == EzKey.InstancesNumberVerificationStatus.Undefined)
                    {
                        Logger.Log("InstancesNumberStatus = Undefined", LogType.Warning);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                            SoftwareLicenseIcon.Content = "License is being checked...";
                        }));
                    }
                    break;

                case EzKey.EzKeyStatus.Invalid:
                    Logger.Log("Invalid License", LogType.Fatal);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SoftwareLicenseIcon.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                        MessageStatus = "Invalid License!";

                        DXMessageBox.Show("Invalid License. (EZS0001)", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);

                    }));
                    App.MyProductChecker.StopContinuousCheck();
                    App.MyProductChecker.RemoveRecordFromKey("");
                    Environment.Exit(0);
                    break;
                case EzKey.EzKeyStatus.Empty_Key:
                    Logger.Log("Empty Key", LogType.Warning);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Off.ico", UriKind.Absolute));
                        MessageStatus = "Unregistered Base License.";

                    }));
                    break;
                case EzKey.EzKeyStatus.Accepted:
                    Logger.Log("The key was changed or removed and the app will be closed. Please start the EZSlam-X again.", LogType.Fatal);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                        MessageStatus = "Invalid License!";
                    }));
                    break;
                case EzKey.EzKeyStatus.Too_Many_Instances:
                    Dispatcher.Invoke(() => DXMessageBox.Show("License limit exceeded. Please check if there are any other instances of this software running. For further assistance, contact support@vendor.example.", "Too many instances", MessageBoxButton.OK, MessageBoxImage.Hand));
                    if (App.MyProductChecker != null)
                        App.MyProductChecker.StopContinuousCheck();
                    Environment.Exit(0);
                    break;
                case EzKey.EzKeyStatus.Expired_Time:
                    Logger.Log("Time Expired", LogType.Error);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                        MessageStatus = "Expired license date.";
                    }));

                    break;
                case EzKey.EzKeyStatus.Expired_Use:
                    Logger.Log("Use Expired", LogType.Error);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                        MessageStatus = "Exceeded usage count.";
                    }));
                    break;
            }

            RibbonControl.RightItems.Add(SoftwareLicenseIcon);

            SetStatusChangeLocationsButton();
        }

        internal ComboBoxItem Time;
        internal DevExpress.Garsator.Ribbon.RibbonStatusBarControl RibbonControl;

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 2:
                    System.Windows.EventSetter eventSetter = new System.Windows.EventSetter();
                    eventSetter.Event = System.Windows.Controls.Control.MouseDoubleClickEvent;
                    eventSetter.Handler = new System.Windows.Input.MouseButtonEventHandler(this.DoubleClickEzDevice);
                    ((System.Windows.Style)(target)).Setters.Add(eventSetter);
                    break;
                case 314:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ShowData_Click);
                    break;
                case 320:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ActiveVehicle_Selected);
                    break;
                case 321:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.IsViewed_Clicked);
                    break;
            }
        }
    }
}
