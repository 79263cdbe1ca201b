/*
 * Sorts incoming measurements into four per-door observable collections.
 * MeasurementAddedFromDevice has the CollectionChanged handler signature, so it can be subscribed
 * to a source collection's change event. On an Add it maps each new Measurement's location name
 * through Utility.DoorLocationToDoorReturnByte and appends the measurement to the collection for
 * that door. Every other change action leaves the four collections untouched.
 */
using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;

namespace Audit.Data.ViewModels
{
    public class PlsViewModel
    {
        #region -----Fields-----
        #endregion


        #region -----Properties-----
        public ObservableCollection<Measurement> LeftFrontMeasurements { get; private set; }

        public ObservableCollection<Measurement> RightFrontMeasurements { get; private set; }

        public ObservableCollection<Measurement> LeftRearFMeasurements { get; private set; }

        public ObservableCollection<Measurement> RightRearMeasurements { get; private set; }
        #endregion

        public PlsViewModel()
        {
            // The collections are created once here, and their setters are private, so views bound
            // to these instances keep working for the object's lifetime.
            LeftFrontMeasurements = new ObservableCollection<Measurement>();
            RightFrontMeasurements = new ObservableCollection<Measurement>();
            LeftRearFMeasurements = new ObservableCollection<Measurement>();
            RightRearMeasurements = new ObservableCollection<Measurement>();
        }

        #region functions
        public void MeasurementAddedFromDevice(object sender, NotifyCollectionChangedEventArgs e)
        {

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    // NewItems may carry several items from one event, and each is cast to
                    // Measurement, so an item of another type throws InvalidCastException.
                    foreach (Measurement measurement in e.NewItems)
                    {
                        // The location name is the only input that decides which door collection
                        // receives the measurement.
                        DoorReturnLocation loc = Utility.DoorLocationToDoorReturnByte(measurement.Location.Name);
                        switch (loc)
                        {
                            case DoorReturnLocation.LeftFront:
                                {
                                    LeftFrontMeasurements.Add(measurement);
                                    break;
                                }
                            case DoorReturnLocation.LeftRear:
                                {
                                    LeftRearFMeasurements.Add(measurement);
                                    break;
                                }
                            case DoorReturnLocation.RightFront:
                                {
                                    RightFrontMeasurements.Add(measurement);
                                    break;
                                }
                            case DoorReturnLocation.RightRear:
                                {
                                    RightRearMeasurements.Add(measurement);
                                    break;
                                }
                            // A name that maps to none of the four doors throws here and stops the
                            // loop, so measurements earlier in NewItems stay added while later
                            // ones are not sorted.
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                    break;
                }
                // Removals, replacements, moves and resets from the source are accepted without
                // changing the per-door collections.
                case NotifyCollectionChangedAction.Remove:
                {
                    break;
                }
                case NotifyCollectionChangedAction.Replace:
                {
                    break;
                }
                case NotifyCollectionChangedAction.Move:
                {
                    break;
                }
                case NotifyCollectionChangedAction.Reset:
                {
                    break;
                }
                // Only an action value outside the five named enum members reaches this branch.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        #endregion
    }
}
