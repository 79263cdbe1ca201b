/*
 * Sorts a device list into separate collections by device type and hands those collections out.
 * SetDeviceList stores the list and calls ParseDevices. ParseDevices appends each device to the
 * collection for its type, and the getters return those same collections. The type lists are never
 * cleared, so repeated parsing adds the same devices again.
 */
using Audit.Data.ViewModels;
using DevExpress.Mvvm;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Audit.Data.Models
{
    public class DeviceConnectionManager : BindableBase
    {
        /// <summary>
        /// Holds the whole collection last passed to SetDeviceList; the five lists below hold
        /// subsets of it.
        /// </summary>
        public ObservableCollection<EZSimpleDevice> Devices = new ObservableCollection<EZSimpleDevice>();
        public ObservableCollection<EZSimpleDevice> SpeedList = new ObservableCollection<EZSimpleDevice>();
        public ObservableCollection<EZSimpleDevice> EnergyList = new ObservableCollection<EZSimpleDevice>();
        public ObservableCollection<EZSimpleDevice> PressureList = new ObservableCollection<EZSimpleDevice>();
        public ObservableCollection<EZSimpleDevice> NextGenList = new ObservableCollection<EZSimpleDevice>();
        public ObservableCollection<EZSimpleDevice> PinchList = new ObservableCollection<EZSimpleDevice>();

        public DeviceConnectionManager()
        {
        }
        public void SetDeviceList(ObservableCollection<EZSimpleDevice> devices)
        {
            // An empty collection is ignored, so the earlier Devices and type lists stay as they
            // were.
            if (devices.Count > 0)
            {
                // The caller's collection object itself becomes Devices, so later changes the
                // caller makes to it show up here.
                Devices = devices;
                ParseDevices();
            }
        }
        /// <summary>
        /// Each device goes into at most one list, the first whose type matches; a device of any
        /// other type stays only in Devices.
        /// </summary>
        public void ParseDevices()
        {
            foreach (EZSimpleDevice d in Devices)
            {
                if (d.Type == DeviceType.EZSpeed)
                {
                    SpeedList.Add(d);
                    continue;
                }
                if (d.Type == DeviceType.EZEnergy)
                {
                    EnergyList.Add(d);
                    continue;
                }
                if (d.Type == DeviceType.EZPressure)
                {
                    PressureList.Add(d);
                    continue;
                }
                if (d.Type == DeviceType.NextGen)
                {
                    NextGenList.Add(d);
                    continue;
                }
                // ForcePod devices are collected in PinchList.
                if (d.Type == DeviceType.ForcePod)
                {
                    PinchList.Add(d);
                    continue;
                }
            }
        }
        /// <summary>
        /// The getters return the live collections, so devices added by a later ParseDevices call
        /// appear in collections that callers already hold.
        /// </summary>
        public ObservableCollection<EZSimpleDevice> GetSpeedCollection()
        {
            return SpeedList;
        }
        public ObservableCollection<EZSimpleDevice> GetEnergyCollection()
        {
            return EnergyList;
        }
        public ObservableCollection<EZSimpleDevice> GetPressureList()
        {
            return PressureList;
        }
        public ObservableCollection<EZSimpleDevice> GetPinchList()
        {
            return PinchList;
        }
        public ObservableCollection<EZSimpleDevice> GetNextGenList()
        {
            return NextGenList;
        }
    }
}
