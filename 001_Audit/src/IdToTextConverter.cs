/*
 * Chooses the text for a chart axis label from the label item in the first binding value and a
 * parameter naming the chart. The parameter selects a per-chart axis option from the session
 * settings, where 0 means vehicle and 1 means location. If the label has content, that content is
 * parsed as a Guid and looked up in the database. Otherwise the name comes from the main window's
 * selected location. When neither path returns a name, the label's own content text, or an empty
 * string, is used.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace Audit
{
    [ValueConversion(typeof(object), typeof(object))]
    public class IdToTextConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A label carries an id only if value[0] is an axis label item whose content has
            // non-empty text. A null item or null content goes to the else branch.
            bool isTypeLabel = !String.IsNullOrEmpty(((DevExpress.Garsator.Charts.AxisLabelItem)value[0])?.Content?.ToString());


            if (isTypeLabel)
            {
                //
                // to ensure that you don't clash with anyone else's property name overrides, and that you don't
                // say something in your label that's different than what's actually in the header that it overrides
                // you want to access it DIRECTLY from the database
                try
                {
                    using (Audit.Data.AuditDataContext DB = new Data.AuditDataContext(System.IO.Path.Combine(CalvoMex.Data.Settings.AppFullPath, "data.mdf")))
                    {
                        // If the content isn't a Guid, Guid.Parse throws; the catch below logs it
                        // and the raw content is returned at the end.
                        Guid id = Guid.Parse(((DevExpress.Garsator.Charts.AxisLabelItem)value[0])?.Content.ToString());
                        int selectedTypeLabel = 0;
                        // A parameter that matches no case leaves selectedTypeLabel at 0, so the
                        // label is treated as a vehicle.
                        switch (parameter.ToString())
                        {
                            case "Speed":
                                selectedTypeLabel = App.SessionSettings.EzSpeedAxisOption;
                                break;
                            case "Energy":
                                selectedTypeLabel = App.SessionSettings.EzEnergyEnergyAxisOption;
                                break;
                            case "Kinetic":
                                selectedTypeLabel = App.SessionSettings.EzKineticAxisOption;
                                break;
                            case "EnergySpeed":
                                selectedTypeLabel = App.SessionSettings.EZEnergySpeedAxisOption;
                                break;
                            case "EnergyForce":
                                selectedTypeLabel = App.SessionSettings.EZEnergyForceAxisOption;
                                break;
                            case "Pinch":
                                selectedTypeLabel = App.SessionSettings.EZPinchPinchAxisOption;
                                break;
                        }

                        switch (selectedTypeLabel)
                        {
                            case 0: //Vehicle
                                var vehicle = DB.Vehicles.FirstOrDefault(v => v.Id == id);
                                
                                if (vehicle != null)
                                {
                                    return vehicle.Name;
                                }
                                // When no vehicle has the id, this break leads past the catch to
                                // the final return of the raw content text.
                                break;

                            case 1: //Location
                                var location = DB.Locations.FirstOrDefault(v => v.Id == id);

                                if (location != null)
                                {
                                    // Example: a location named Gate A on vehicle Truck 1 shows as
                                    // Gate A(Truck 1), with no space before the parenthesis.
                                    return location.Name + "(" + location.Vehicle.Name + ")";
                                }
                                break;

                            default:
                                // Any option other than 0 or 1 throws here; the catch logs it and
                                // the raw content is returned.
                                throw new NotSupportedException();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    // Errors are logged at Fatal level but not rethrown, so the binding still gets
                    // the fallback text.
                    Data.Logger.Log("db labels", Data.LogType.Fatal, ex);
                }
            }
            else
            {
                // Same parameter-to-option mapping as in the database branch; here the name comes
                // from the selected location rather than from an id.
                int selectedTypeLabel = 0;
                switch (parameter.ToString())
                {
                    case "Speed":
                        selectedTypeLabel = App.SessionSettings.EzSpeedAxisOption;
                        break;
                    case "Energy":
                        selectedTypeLabel = App.SessionSettings.EzEnergyEnergyAxisOption;
                        break;
                    case "Kinetic":
                        selectedTypeLabel = App.SessionSettings.EzKineticAxisOption;
                        break;
                    case "EnergySpeed":
                        selectedTypeLabel = App.SessionSettings.EZEnergySpeedAxisOption;
                        break;
                    case "EnergyForce":
                        selectedTypeLabel = App.SessionSettings.EZEnergyForceAxisOption;
                        break;
                    case "Pinch":
                        selectedTypeLabel = App.SessionSettings.EZPinchPinchAxisOption;
                        break;
                }

                //override returning the text and returning the default selection
                // this prevents a crash when setting default values, but undesireable outputs when not committed.
                if (((MainWindow)System.Windows.Application.Current.MainWindow).MVMCopy.LocationViewModel.SelectedLocation == null)
                {
                    
                }
                else
                {
                    // Options other than 0 and 1 match no case and fall through to the final
                    // return. That return gives an empty string, because the content was null or
                    // empty.
                    switch (selectedTypeLabel)
                    {
                        case 0: //Vehicle
                            return ((MainWindow)System.Windows.Application.Current.MainWindow).MVMCopy.LocationViewModel.SelectedLocation.Vehicle.Name.ToString();

                        case 1: //Location
                            return ((MainWindow)System.Windows.Application.Current.MainWindow).MVMCopy.LocationViewModel.SelectedLocation.Name.ToString();
                    }
                }
            }

            // Fallback for every path that didn't return a name: the label content's text, or an
            // empty string when the item or its content is null.
            return ((DevExpress.Garsator.Charts.AxisLabelItem)value[0])?.Content != null ? ((DevExpress.Garsator.Charts.AxisLabelItem)value[0])?.Content.ToString() : string.Empty;

        }

        /// <summary>
        /// Returns null; label text is never converted back into values.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }


        #endregion
    }
}
