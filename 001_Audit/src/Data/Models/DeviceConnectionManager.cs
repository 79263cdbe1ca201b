/*
 * Keeps a master list of devices and splits it into three lists by device type: speed, energy and
 * pressure. SetDeviceList swaps in a new master list and sorts it at once. ParseDevices empties
 * and refills the three lists in place, so the collections handed out by the getters stay the same
 * objects and their observers see the changes. The lists are public fields, so callers can also
 * change them without a re-sort.
 */
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using Audit.Classes;
using Audit.UserControls;
using Audit.CustomDialogs;
using Audit.UserControls.MainWindowUserControls;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Xml.Serialization;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Exceptions;
using CalvoMex.EZAnything.Streaming;

namespace Audit.Data.Models
{
    public class DeviceConnectionManager : BindableBase
    {
        public ObservableCollection<EZSimpleDevice> Devices = new ObservableCollection<EZSimpleDevice>();

        public ObservableCollection<EZSimpleDevice> SpeedList = new ObservableCollection<EZSimpleDevice>();

        public ObservableCollection<EZSimpleDevice> EnergyList = new ObservableCollection<EZSimpleDevice>();

        public ObservableCollection<EZSimpleDevice> PressureList = new ObservableCollection<EZSimpleDevice>();

        public DeviceConnectionManager()
        {

        }

        public void SetDeviceList(ObservableCollection<EZSimpleDevice> devices)
        {
            // An empty list is ignored, keeping the previous devices and sorted lists; devices
            // must not be null, since Count is read first.
            if (devices.Count != 0)
            {
                // The caller's collection is kept by reference, so items added to it later are
                // only sorted after another ParseDevices call.
                Devices = devices;
                this.ParseDevices();
            }
        }

        /// <summary>
        /// Clears and refills the sorted lists from Devices on each call;
        /// devices of any other type go to no list.
        /// </summary>
        public void ParseDevices()
        {
            SpeedList.Clear();
            EnergyList.Clear();
            PressureList.Clear();
            foreach (EZSimpleDevice d in Devices)
            {
                if (d.Type == DeviceType.EZSpeed)
                {
                    SpeedList.Add(d);
                }
                else if (d.Type == DeviceType.EZEnergy)
                {
                    EnergyList.Add(d);
                }
                else if (d.Type == DeviceType.EZPressure)
                {
                    PressureList.Add(d);
                }
            }
        }

        public ObservableCollection<EZSimpleDevice> GetSpeedCollection()
        { return SpeedList; }

        public ObservableCollection<EZSimpleDevice> GetEnergyCollection()
        { return EnergyList; }

        public ObservableCollection<EZSimpleDevice> GetPressureList()
        { return PressureList; }

    }
}
