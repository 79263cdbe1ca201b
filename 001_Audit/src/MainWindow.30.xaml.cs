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
