/*
 * Holds the per-vehicle setup for six measured locations (left and right front and rear doors,
 * hood and trunk) and a window at each: images, display names, enable flags, radii, door modes,
 * speed pod profile names, pass and fail strings, and tolerance and warning tables keyed by age.
 * Setting an image string stores it and then tries to decode it into the matching BitmapImage.
 * Most public methods are switches over DoorLocation that route a read or write to one of the six
 * per-location properties, so callers can treat locations the same way. Tolerance and warning
 * lookups take the entry with the largest key not above the given age. MatchesMask checks a VIN
 * against VinMask, where each dash-separated group lists the characters allowed at one position.
 */
using CalvoMex.MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// Model is a vehicle with information.
    /// </summary>
    public class Model : BindableBase
    {
        /// <summary>
        /// The unique identifier for a particular loaded model
        /// </summary>
        [Key]
        public string Id { get; set; }

        /// <summary>
        /// Was : MeasurementSessionCount
        /// </summary>
        public int MeasurementCount { get; set; }

        /// <summary>
        /// Stored units with no logic attached here; the GetXXUnit methods below never read them
        /// and choose among units the caller passes in instead.
        /// </summary>
        public UnitsOfMeasurement_Legacy SpeedUnit { get; set; }
        public UnitsOfMeasurement_Legacy ForceUnit { get; set; }
        /// <summary>
        /// The getter always returns joules_EnergyUnits and the setter throws away whatever is
        /// assigned, so this reads the same on every instance whatever was stored or bound.
        /// </summary>
        public UnitsOfMeasurement_Legacy EnergyUnit { get => UnitsOfMeasurement_Legacy.joules_EnergyUnits; set { } }

        /// <summary>
        /// Raw location string for the vehicle picture; the decoded picture is kept separately in
        /// vehicleImage and rebuilt each time this is set.
        /// </summary>
        private string vehicleImageString;
        public string VehicleImageString { get => vehicleImageString; set
            {
                // The string is stored before decoding starts, so the property keeps the new text
                // even when no image can be built from it.
                SetValue(ref vehicleImageString, value);
                try
                {
                    // new Uri throws for a null or relative string, and a throw from either the
                    // Uri or the BitmapImage constructor sends control to the fallback below.
                    VehicleImage = new BitmapImage(new Uri(value));
                }
                catch (Exception)
                {
                    // The fallback is a resource inside the running assembly, addressed by a pack
                    // URI built from that assembly's name, so an unusable string replaces the
                    // picture with this resource rather than keeping the previous one.
                    VehicleImage = new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Resources/BuickImage.png"));
                }
            } }

        private BitmapImage vehicleImage;

        /// <summary>
        /// This setter is public, unlike the location and window image setters, so code can assign
        /// a picture directly without going through VehicleImageString, and the two can then
        /// differ.
        /// </summary>
        public BitmapImage VehicleImage
        {
            get { return vehicleImage; }
            set { SetValue(ref vehicleImage, value); }
        }


        private string custom1;

        /// <summary>
        /// Free-form text slot, like Custom2 and Custom3; the setter assigns and calls
        /// OnPropertyChanged on every set instead of going through SetValue.
        /// </summary>
        public string Custom1
        {
            get { return custom1; }
            set { custom1 = value; OnPropertyChanged(); }
        }

        private string custom2;

        public string Custom2
        {
            get { return custom2; }
            set { custom2 = value; OnPropertyChanged(); }
        }

        private string custom3;

        public string Custom3
        {
            get { return custom3; }
            set { custom3 = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The four side-door strings and the trunk string follow the VehicleImageString pattern:
        /// store the string, try to decode it, and on failure load an embedded image for that
        /// location.
        /// </summary>
        private string lhfrImageString;
        public string LHFRImageString
        {
            get => lhfrImageString;
            set
            {
                SetValue(ref lhfrImageString, value);
                try
                {
                    // Any exception is caught by the bare catch below, including one from a null
                    // string.
                    LHFRImage = new BitmapImage(new Uri(value));
                }
                catch
                {
                    // UriKind.Absolute is given explicitly; pack URIs are absolute, so this
                    // constructor accepts the built string.
                    LHFRImage = new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Resources/FrontLeftDoor.png", UriKind.Absolute));

                }
            }
        }
        private BitmapImage lhfrImage;

        public BitmapImage LHFRImage
        {
            get { return lhfrImage; }
            // Protected setter: outside code changes this image only by assigning LHFRImageString,
            // which keeps the string and the decoded image paired.
            protected set { SetValue(ref lhfrImage, value); }
        }

        private string lhrrImageString;
        public string LHRRImageString
        {
            get => lhrrImageString;
            set
            {
                SetValue(ref lhrrImageString, value);
                try
                {
                    LHRRImage = new BitmapImage(new Uri(value));
                }
                catch
                {
                    // Same fallback scheme as the left front door, using this location's own
                    // embedded picture.
                    LHRRImage = new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Resources/RearLeftDoor.png", UriKind.Absolute));

                }
            }
        }
        private BitmapImage lhrrImage;

        public BitmapImage LHRRImage
        {
            get { return lhrrImage; }
            // Only the LHRRImageString setter, or a subclass, can replace this image.
            protected set { SetValue(ref lhrrImage, value); }
        }

        private string rhfrImageString;
        public string RHFRImageString
        {
            get => rhfrImageString;
            set
            {
                SetValue(ref rhfrImageString, value);
                try
                {
                    RHFRImage = new BitmapImage(new Uri(value));
                }
                catch
                {
                    // Right front fallback, loaded whenever the string cannot be turned into a URI
                    // or an image.
                    RHFRImage = new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Resources/FrontRightDoor.png", UriKind.Absolute));

                }
            }
        }
        private BitmapImage rhfrImage;

        public BitmapImage RHFRImage
        {
            get { return rhfrImage; }
            protected set { SetValue(ref rhfrImage, value); }
        }

        private string rhrrImageString;
        public string RHRRImageString
        {
            get => rhrrImageString;
            set
            {
                SetValue(ref rhrrImageString, value);
                try
                {
                    RHRRImage = new BitmapImage(new Uri(value));
                }
                catch
                {
                    // Right rear fallback; a null or relative RHRRImageString lands here.
                    RHRRImage = new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Resources/RearRightDoor.png", UriKind.Absolute));

                }
            }
        }
        private BitmapImage rhrrImage;

        public BitmapImage RHRRImage
        {
            get { return rhrrImage; }
            protected set { SetValue(ref rhrrImage, value); }
        }

        private string trunkImageString;
        public string TrunkImageString
        {
            get => trunkImageString;
            set
            {
                SetValue(ref trunkImageString, value);
                try
                {
                    TrunkImage = new BitmapImage(new Uri(value));
                }
                catch
                {
                    // Trunk fallback; the hood setter below has no fallback of this kind.
                    TrunkImage = new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Resources/Trunk.png", UriKind.Absolute));

                }
            }
        }
        private BitmapImage trunkImage;

        public BitmapImage TrunkImage
        {
            get { return trunkImage; }
            protected set { SetValue(ref trunkImage, value); }
        }
        private string hoodImageString;
        public string HoodImageString
        {
            get => hoodImageString;
            set
            {
                SetValue(ref hoodImageString, value);
                try
                {
                    // A failure here is swallowed with nothing assigned, so HoodImage keeps the
                    // image it already had, or stays null if none was ever decoded.
                    HoodImage = new BitmapImage(new Uri(value));
                }
                catch (Exception)
                {

                }
            }
        }
        private BitmapImage hoodImage;

        public BitmapImage HoodImage
        {
            get { return hoodImage; }
            protected set { SetValue(ref hoodImage, value); }
        }
        
        /// <summary>
        /// Window image strings: each setter stores the string and tries to decode it into the
        /// matching window image; a failure leaves that window image as it was.
        /// </summary>
        private string _lhfrWindowImageString;

        public string LHFRWindowImageString
        {
            get => _lhfrWindowImageString;
            set
            {
                SetValue(ref _lhfrWindowImageString, value);
                try
                {
                    // A null or relative string throws inside new Uri, so LHFRWindowImage is not
                    // replaced.
                    LHFRWindowImage = new BitmapImage(new Uri(value));
                }
                catch (Exception)
                {

                }
            }
        }

        private string _lhrrWindowImageString;

        public string LHRRWindowImageString
        {
            get => _lhrrWindowImageString;
            set
            {
                SetValue(ref _lhrrWindowImageString, value);
                try
                {
                    // Same pattern for the left rear window; the string is stored even if decoding
                    // fails.
                    LHRRWindowImage = new BitmapImage(new Uri(value));
                }
                catch (Exception)
                {

                }
            }
        }

        private string _rhfrWindowImageString;

        public string RHFRWindowImageString
        {
            get => _rhfrWindowImageString;
            set
            {
                SetValue(ref _rhfrWindowImageString, value);
                try
                {
                    // Right front window: decoded image replaced only on success.
                    RHFRWindowImage = new BitmapImage(new Uri(value));
                }
                catch (Exception)
                {

                }
            }
        }


        private string _rhrrWindowImageString;

        public string RHRRWindowImageString
        {
            get => _rhrrWindowImageString;
            set
            {
                SetValue(ref _rhrrWindowImageString, value);
                try
                {
                    // Right rear window: on failure the previous image, or null, remains.
                    RHRRWindowImage = new BitmapImage(new Uri(value));
                }
                catch (Exception)
                {

                }
            }
        }

        private string _trunkWindowImageString;

        public string TrunkWindowImageString
        {
            get => _trunkWindowImageString;
            set
            {
                SetValue(ref _trunkWindowImageString, value);
                try
                {
                    // Trunk window: on failure the previous image, or null, remains.
                    TrunkWindowImage = new BitmapImage(new Uri(value));
                }
                catch (Exception)
                {

                }
            }
        }


        private string _hoodWindowImageString;

        public string HoodWindowImageString
        {
            get => _hoodWindowImageString;
            set
            {
                SetValue(ref _hoodWindowImageString, value);
                try
                {
                    // Hood window: on failure the previous image, or null, remains.
                    HoodWindowImage = new BitmapImage(new Uri(value));
                }
                catch (Exception)
                {

                }
            }
        }



        private BitmapImage _lhfrWindowImage;

        public BitmapImage LHFRWindowImage
        {
            get { return _lhfrWindowImage; }
            // Window images can be set only through the matching window string setter or from a
            // subclass, because the setters are protected.
            protected set { SetValue(ref _lhfrWindowImage, value); }
        }

        private BitmapImage _lhrrWindowImage;

        public BitmapImage LHRRWindowImage
        {
            get { return _lhrrWindowImage; }
            protected set { SetValue(ref _lhrrWindowImage, value); }
        }


        private BitmapImage _rhfrWindowImage;

        public BitmapImage RHFRWindowImage
        {
            get { return _rhfrWindowImage; }
            protected set { SetValue(ref _rhfrWindowImage, value); }
        }


        private BitmapImage _rhrrWindowImage;

        public BitmapImage RHRRWindowImage
        {
            get { return _rhrrWindowImage; }
            protected set { SetValue(ref _rhrrWindowImage, value); }
        }


        private BitmapImage _hoodWindowImage;

        public BitmapImage HoodWindowImage
        {
            get { return _hoodWindowImage; }
            protected set { SetValue(ref _hoodWindowImage, value); }
        }


        private BitmapImage _trunkWindowImage;

        public BitmapImage TrunkWindowImage
        {
            get { return _trunkWindowImage; }
            protected set { SetValue(ref _trunkWindowImage, value); }
        }
        
        /// <summary>
        /// Tolerance group for the model as a whole; the per-location lookups and overwrites below
        /// use the six location groups and never fall back to this one.
        /// </summary>
        private ToleranceGroup toleranceGroup;

        public ToleranceGroup ToleranceGroup
        {
            get { return toleranceGroup; }
            set { SetValue(ref toleranceGroup, value); }
        }

        private string lhfrDisplayName;

        public string LHFRDisplayName
        {
            get {
                // The getter rewrites one particular stored name to "Left Front" and writes it
                // back into the field directly, bypassing SetValue, so no change call is made for
                // that rewrite.
                if (lhfrDisplayName == "Left Front Door of Awesomeness") lhfrDisplayName = "Left Front";
                return lhfrDisplayName; 
                }
            // All six display name setters pass a third argument, true, to SetValue while the
            // other properties do not; its effect lies in SetValue.
            set { SetValue(ref lhfrDisplayName, value, true); }
        }

        /// <summary>
        /// Per-location tolerance group; UpperTolerance, LowerTolerance, UpperWarning, LowerWarning
        /// and the Overwrite methods read it without a null check, so it must be set before they
        /// are used for this location.
        /// </summary>
        private ToleranceGroup lhfrToleranceGroup;

        public ToleranceGroup LHFRToleranceGroup
        {
            get { return lhfrToleranceGroup; }
            set { SetValue(ref lhfrToleranceGroup, value); }
        }

        private string rhfrDisplayName;

        public string RHFRDisplayName
        {
            get { return rhfrDisplayName; }
            // Right front label, returned by DoorDisplayName for RightFront; unlike the left front
            // getter it has no rewrite.
            set { SetValue(ref rhfrDisplayName, value, true); }
        }

        private ToleranceGroup rhfrToleranceGroup;

        /// <summary>
        /// Right front tables; the default branch of the per-door lookups never reads this group.
        /// </summary>
        public ToleranceGroup RHFRToleranceGroup
        {
            get { return rhfrToleranceGroup; }
            set { SetValue(ref rhfrToleranceGroup, value); }
        }

        private string lhrrDisplayName;

        public string LHRRDisplayName
        {
            get { return lhrrDisplayName; }
            set { SetValue(ref lhrrDisplayName, value, true); }
        }

        private ToleranceGroup lhrrToleranceGroup;

        public ToleranceGroup LHRRToleranceGroup
        {
            get { return lhrrToleranceGroup; }
            set { SetValue(ref lhrrToleranceGroup, value); }
        }

        private string rhrrDisplayName;

        public string RHRRDisplayName
        {
            get { return rhrrDisplayName; }
            set { SetValue(ref rhrrDisplayName, value, true); }
        }

        private ToleranceGroup rhrrToleranceGroup;

        public ToleranceGroup RHRRToleranceGroup
        {
            get { return rhrrToleranceGroup; }
            set { SetValue(ref rhrrToleranceGroup, value); }
        }

        private string trunkDisplayName;

        public string TrunkDisplayName
        {
            get { return trunkDisplayName; }
            set { SetValue(ref trunkDisplayName, value, true); }
        }

        private ToleranceGroup trunkToleranceGroup;

        public ToleranceGroup TrunkToleranceGroup
        {
            get { return trunkToleranceGroup; }
            set { SetValue(ref trunkToleranceGroup, value); }
        }

        private string hoodDisplayName;

        public string HoodDisplayName
        {
            get { return hoodDisplayName; }
            set { SetValue(ref hoodDisplayName, value, true); }
        }

        private ToleranceGroup hoodToleranceGroup;

        public ToleranceGroup HoodToleranceGroup
        {
            get { return hoodToleranceGroup; }
            set { SetValue(ref hoodToleranceGroup, value); }
        }


        /// <summary>
        /// Enable flags for the six locations; DoorLocationsByte packs them into one value and
        /// HasLocationEnabled reads them one at a time.
        /// </summary>
        private bool isTrunkEnabled;

        public bool IsTrunkEnabled
        {
            get { return isTrunkEnabled; }
            set { SetValue(ref isTrunkEnabled, value); }
        }

        private bool isRHRREnabled;

        public bool IsRHRREnabled
        {
            get { return isRHRREnabled; }
            set { SetValue(ref isRHRREnabled, value); }
        }

        private bool isRHFREnabled;

        public bool IsRHFREnabled
        {
            get { return isRHFREnabled; }
            set { SetValue(ref isRHFREnabled, value); }
        }

        private bool isLHRREnabled;

        public bool IsLHRREnabled
        {
            get { return isLHRREnabled; }
            set { SetValue(ref isLHRREnabled, value); }
        }

        private bool isLHFREnabled;

        public bool IsLHFREnabled
        {
            get { return isLHFREnabled; }
            set { SetValue(ref isLHFREnabled, value); }
        }

        private bool isHoodEnabled;

        public bool IsHoodEnabled
        {
            get { return isHoodEnabled; }
            set { SetValue(ref isHoodEnabled, value); }
        }

        /// <summary>
        /// Window enable flags, read by HaasWindowEnabled and written by OverwriteWindowEnabled;
        /// they are kept apart from the location flags above and are not part of DoorLocationsByte.
        /// </summary>
        private bool _isLHFRWindowEnabled;

        public bool IsLHFRWindowEnabled
        {
            get { return _isLHFRWindowEnabled; }
            set { SetValue(ref _isLHFRWindowEnabled, value); }
        }

        private bool _isLHRRWindowEnabled;

        public bool IsLHRRWindowEnabled
        {
            get { return _isLHRRWindowEnabled; }
            set { SetValue(ref _isLHRRWindowEnabled, value); }
        }

        private bool _isRHFRWindowEnabled;

        public bool IsRHFRWindowEnabled
        {
            get { return _isRHFRWindowEnabled; }
            set { SetValue(ref _isRHFRWindowEnabled, value); }
        }

        private bool _isRHRRWindowEnabled;

        public bool IsRHRRWindowEnabled
        {
            get { return _isRHRRWindowEnabled; }
            set { SetValue(ref _isRHRRWindowEnabled, value); }
        }

        private bool _isHoodWindowEnabled;

        public bool IsHoodWindowEnabled
        {
            get { return _isHoodWindowEnabled; }
            set { SetValue(ref _isHoodWindowEnabled, value); }
        }

        private bool _isTrunkWindowEnabled;

        public bool IsTrunkWindowEnabled
        {
            get { return _isTrunkWindowEnabled; }
            set { SetValue(ref _isTrunkWindowEnabled, value); }
        }

        /// <summary>
        /// Radius for the left front location, read by GetDoorRadiusByDoorLocation and written by
        /// SetRadius; the setter calls OnPropertyChanged on every assignment, even an unchanged
        /// value.
        /// </summary>
        private double lhfrradius;

        public double LHFRRadius
        {
            get { return lhfrradius; }
            set { lhfrradius = value; OnPropertyChanged(); }
        }

        private double lhrrradius;

        public double LHRRRadius
        {
            get { return lhrrradius; }
            set { lhrrradius = value; OnPropertyChanged(); }
        }

        private double rhfrradius;

        public double RHFRRadius
        {
            get { return rhfrradius; }
            set { rhfrradius = value; OnPropertyChanged(); }
        }

        private double rhrrradius;

        public double RHRRRadius
        {
            get { return rhrrradius; }
            set { rhrrradius = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Hood radius; a stored 0 is returned as is by the radius lookup, not replaced by the
        /// caller's default.
        /// </summary>
        private double hoodradius;

        public double HoodRadius
        {
            get { return hoodradius; }
            set { hoodradius = value; OnPropertyChanged(); }
        }

        private double trunkradius;

        public double TrunkRadius
        {
            get { return trunkradius; }
            set { trunkradius = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Window radii, written through SetWindowRadius; no method in this class reads them back
        /// by location.
        /// </summary>
        private double _lhfrWindowRadius;

        public double LHFRWindowRadius
        {
            get { return _lhfrWindowRadius; }
            set { _lhfrWindowRadius = value; OnPropertyChanged(); }
        }

        private double _lhrrWindowRadius;

        public double LHRRWindowRadius
        {
            get { return _lhrrWindowRadius; }
            set { _lhrrWindowRadius = value; OnPropertyChanged(); }
        }

        private double _rhfrWindowRadius;

        public double RHFRWindowRadius
        {
            get { return _rhfrWindowRadius; }
            set { _rhfrWindowRadius = value; OnPropertyChanged(); }
        }

        private double _rhrrWindowRadius;

        public double RHRRWindowRadius
        {
            get { return _rhrrWindowRadius; }
            set { _rhrrWindowRadius = value; OnPropertyChanged(); }
        }

        private double _trunkWindowRadius;

        public double TrunkWindowRadius
        {
            get { return _trunkWindowRadius; }
            set { _trunkWindowRadius = value; OnPropertyChanged(); }
        }

        private double _hoodWindowRadius;

        public double HoodWindowRadius
        {
            get { return _hoodWindowRadius; }
            set { _hoodWindowRadius = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Chooses which caller-supplied unit applies at the left front location. Only an EZEnergy
        /// device looks at the mode: Force picks defaultforce, LinearSpeed or AngularSpeed picks
        /// defaultspeed, and any other mode picks defaultenergy. With LHFRMode set to Force,
        /// EZEnergy returns defaultforce while a SpeedPod returns defaultspeed.
        /// </summary>
        public UnitsOfMeasurement_Legacy GetLHFRUnit(DeviceType type, UnitsOfMeasurement_Legacy defaultspeed, UnitsOfMeasurement_Legacy defaultenergy, UnitsOfMeasurement_Legacy defaultforce)
        {
            UnitsOfMeasurement_Legacy units;

            if (type == DeviceType.EZEnergy)
            {
                if (LHFRMode == DoorMode.Force)
                    units = defaultforce;
                else if (LHFRMode == DoorMode.LinearSpeed || LHFRMode == DoorMode.AngularSpeed)
                    units = defaultspeed;
                else
                    units = defaultenergy;
            }
            else
            {
                // For every device type other than EZEnergy the stored mode has no effect, and
                // speed units are returned.
                units = defaultspeed;
            }

            return units;
        }

        /// <summary>
        /// Same selection as GetLHFRUnit, driven by LHRRMode; listing AngularSpeed first does not
        /// change the outcome.
        /// </summary>
        public UnitsOfMeasurement_Legacy GetLHRRUnit(DeviceType type, UnitsOfMeasurement_Legacy defaultspeed, UnitsOfMeasurement_Legacy defaultenergy, UnitsOfMeasurement_Legacy defaultforce)
        {
            UnitsOfMeasurement_Legacy units;

            if (type == DeviceType.EZEnergy)
            {
                if (this.LHRRMode == DoorMode.Force)
                    units = defaultforce;
                else if (this.LHRRMode == DoorMode.AngularSpeed || this.LHRRMode == DoorMode.LinearSpeed)
                    units = defaultspeed;
                else
                    units = defaultenergy;
            }
            else
            {
                units = defaultspeed;
            }

            return units;
        }

        /// <summary>
        /// Same selection for the right front location, driven by RHFRMode.
        /// </summary>
        public UnitsOfMeasurement_Legacy GetRHFRUnit(DeviceType type, UnitsOfMeasurement_Legacy defaultspeed, UnitsOfMeasurement_Legacy defaultenergy, UnitsOfMeasurement_Legacy defaultforce)
        {
            UnitsOfMeasurement_Legacy units;

            if (type == DeviceType.EZEnergy)
            {
                if (this.RHFRMode == DoorMode.Force)
                    units = defaultforce;
                else if (this.RHFRMode == DoorMode.LinearSpeed || this.RHFRMode == DoorMode.AngularSpeed)
                    units = defaultspeed;
                else
                    units = defaultenergy;
            }
            else
            {
                units = defaultspeed;
            }

            return units;
        }

        /// <summary>
        /// Same selection for the right rear location, driven by RHRRMode.
        /// </summary>
        public UnitsOfMeasurement_Legacy GetRHRRUnit(DeviceType type, UnitsOfMeasurement_Legacy defaultspeed, UnitsOfMeasurement_Legacy defaultenergy, UnitsOfMeasurement_Legacy defaultforce)
        {
            UnitsOfMeasurement_Legacy units;

            if (type == DeviceType.EZEnergy)
            {
                if (this.RHRRMode == DoorMode.Force)
                    units = defaultforce;
                else if (this.RHRRMode == DoorMode.LinearSpeed || this.RHRRMode == DoorMode.AngularSpeed)
                    units = defaultspeed;
                else
                    units = defaultenergy;
            }
            else
            {
                units = defaultspeed;
            }

            return units;
        }

        /// <summary>
        /// Same selection for the hood, driven by HoodMode.
        /// </summary>
        public UnitsOfMeasurement_Legacy GetHoodUnit(DeviceType type, UnitsOfMeasurement_Legacy defaultspeed, UnitsOfMeasurement_Legacy defaultenergy, UnitsOfMeasurement_Legacy defaultforce)
        {
            UnitsOfMeasurement_Legacy units;

            if (type == DeviceType.EZEnergy)
            {
                if (this.HoodMode == DoorMode.Force)
                    units = defaultforce;
                else if (this.HoodMode == DoorMode.LinearSpeed || this.HoodMode == DoorMode.AngularSpeed)
                    units = defaultspeed;
                else
                    units = defaultenergy;
            }
            else
            {
                units = defaultspeed;
            }

            return units;
        }

        /// <summary>
        /// Same selection for the trunk, driven by TrunkMode; the window locations have no unit
        /// method of their own.
        /// </summary>
        public UnitsOfMeasurement_Legacy GetTrunkUnit(DeviceType type, UnitsOfMeasurement_Legacy defaultspeed, UnitsOfMeasurement_Legacy defaultenergy, UnitsOfMeasurement_Legacy defaultforce)
        {
            UnitsOfMeasurement_Legacy units;

            if (type == DeviceType.EZEnergy)
            {
                if (this.TrunkMode == DoorMode.Force)
                    units = defaultforce;
                else if (this.TrunkMode == DoorMode.LinearSpeed || this.TrunkMode == DoorMode.AngularSpeed)
                    units = defaultspeed;
                else
                    units = defaultenergy;
            }
            else
            {
                units = defaultspeed;
            }

            return units;
        }

        /// <summary>
        /// Window pass and fail strings: a null or empty stored value reads back as a fixed
        /// default, so these getters never return null or empty.
        /// </summary>
        private string _lfWAisPass;

        public string LFWAisPass
        {
            get
            {
                if (string.IsNullOrEmpty(_lfWAisPass))
                    return "WVPass";

                return _lfWAisPass;
            }

            // Assigning null or empty stores it, but the next read still gives "WVPass", so a
            // value read after a write can differ from the value written.
            set { SetValue(ref _lfWAisPass, value); }
        }


        private string _lrWAisPass;

        public string LRWAisPass
        {
            get
            {
                // The same null-or-empty test as the left front window, with the same default.
                if (string.IsNullOrEmpty(_lrWAisPass))
                    return "WVPass";

                return _lrWAisPass;
            }
            set { SetValue(ref _lrWAisPass, value); }
        }


        private string _rfWAisPass;

        public string RFWAisPass
        {
            get
            {
                if (string.IsNullOrEmpty(_rfWAisPass))
                    return "WVPass";

                return _rfWAisPass;
            }
            set { SetValue(ref _rfWAisPass, value); }
        }


        private string _rrWAisPass;

        public string RRWAisPass
        {
            get
            {
                if (string.IsNullOrEmpty(_rrWAisPass))
                    return "WVPass";

                return _rrWAisPass;
            }
            set { SetValue(ref _rrWAisPass, value); }
        }


        private string _hoodWAisPass;

        public string HoodWAisPass
        {
            get
            {
                if (string.IsNullOrEmpty(_hoodWAisPass))
                    return "WVPass";

                return _hoodWAisPass;
            }
            set { SetValue(ref _hoodWAisPass, value); }
        }


        private string _trunkWAisPass;

        public string TrunkWAisPass
        {
            get
            {
                if (string.IsNullOrEmpty(_trunkWAisPass))
                    return "WVPass";

                return _trunkWAisPass;
            }
            set { SetValue(ref _trunkWAisPass, value); }
        }

        /// <summary>
        /// Fail counterparts of the window pass strings, reading back as "WVFail" when the stored
        /// value is null or empty.
        /// </summary>
        private string _lfWAisFail;

        public string LFWAisFail
        {
            get
            {
                if (string.IsNullOrEmpty(_lfWAisFail))
                    return "WVFail";

                return _lfWAisFail;
            }

            // As with the pass strings, storing an empty value only brings back the default on
            // read.
            set { SetValue(ref _lfWAisFail, value); }
        }


        private string _lrWAisFail;

        public string LRWAisFail
        {
            get
            {
                if (string.IsNullOrEmpty(_lrWAisFail))
                    return "WVFail";

                return _lrWAisFail;
            }
            set { SetValue(ref _lrWAisFail, value); }
        }


        private string _rfWAisFail;

        public string RFWAisFail
        {
            get
            {
                if (string.IsNullOrEmpty(_rfWAisFail))
                    return "WVFail";

                return _rfWAisFail;
            }
            set { SetValue(ref _rfWAisFail, value); }
        }


        private string _rrWAisFail;

        public string RRWAisFail
        {
            get
            {
                if (string.IsNullOrEmpty(_rrWAisFail))
                    return "WVFail";

                return _rrWAisFail;
            }
            set { SetValue(ref _rrWAisFail, value); }
        }


        private string _hoodWAisFail;

        public string HoodWAisFail
        {
            get
            {
                if (string.IsNullOrEmpty(_hoodWAisFail))
                    return "WVFail";

                return _hoodWAisFail;
            }
            set { SetValue(ref _hoodWAisFail, value); }
        }


        private string _trunkWAisFail;

        public string TrunkWAisFail
        {
            get
            {
                if (string.IsNullOrEmpty(_trunkWAisFail))
                    return "WVFail";

                return _trunkWAisFail;
            }
            set { SetValue(ref _trunkWAisFail, value); }
        }


        /// <summary>
        /// Starts as the empty string so the getter returns its default. Only an exact empty string
        /// brings the default; assigning null makes the getter return null.
        /// </summary>
        private string lfaispass = "";

        public string LFAisPass
        {
            get
            {
                if (lfaispass == "")
                {
                    return "dfpass";
                }
                return lfaispass;
            }
            // Assigns and calls OnPropertyChanged unconditionally; assigning "" brings back
            // "dfpass" on the next read.
            set { lfaispass = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Each location has its own pair of default pass and fail strings, returned whenever the
        /// stored value is exactly empty.
        /// </summary>
        private string lfaisfail = "";

        public string LFAisFail
        {
            get
			{
				if (lfaisfail == "")
				{
                    return "dffail";
                }
				return lfaisfail;
            }
            set { lfaisfail = value; OnPropertyChanged(); }
        }

        private string rfaispass = "";

        public string RFAisPass
        {
            get
            {
                // Same exact-empty test as LFAisPass, with this location's own default.
                if (rfaispass == "")
                {
                    return "pfpass";
                }
                return rfaispass;
            }
            set { rfaispass = value; OnPropertyChanged(); }
        }

        private string rfaisfail = "";

        public string RFAisFail
        {
            get
            {
                if (rfaisfail == "")
                {
                    return "pffail";
                }
                return rfaisfail;
            }
            set { rfaisfail = value; OnPropertyChanged(); }
        }

        private string lraispass = "";

        public string LRAisPass
        {
            get
            {
                if (lraispass == "")
                {
                    return "drpass";
                }
                return lraispass;
            }
            set { lraispass = value; OnPropertyChanged(); }
        }

        private string lraisfail = "";

        public string LRAisFail
        {
            get
            {
                if (lraisfail == "")
                {
                    return "drfail";
                }
                return lraisfail;
            }
            set { lraisfail = value; OnPropertyChanged(); }
        }

        private string rraispass = "";

        public string RRAisPass
        {
            get
            {
                if (rraispass == "")
                {
                    return "prpass";
                }
                return rraispass;
            }
            set { rraispass = value; OnPropertyChanged(); }
        }

        private string rraisfail = "";

        public string RRAisFail
        {
            get
            {
                // Exact-empty test again; null set here is returned as null, not as "prfail".
                if (rraisfail == "")
                {
                    return "prfail";
                }
                return rraisfail;
            }
            set { rraisfail = value; OnPropertyChanged(); }
        }

        private string hoodaispass = "";

        public string HoodAisPass
        {
            get
            {
                if (hoodaispass == "")
                {
                    return "hdpass";
                }
                return hoodaispass;
            }
            set { hoodaispass = value; OnPropertyChanged(); }
        }

        private string hoodaisfail = "";

        public string HoodAisFail
        {
            get
            {
                if (hoodaisfail == "")
                {
                    return "hdfail";
                }
                return hoodaisfail;
            }
            set { hoodaisfail = value; OnPropertyChanged(); }
        }

        private string trunkaispass = "";

        public string TrunkAisPass
        {
            get
            {
                if (trunkaispass == "")
                {
                    return "tkpass";
                }
                return trunkaispass;
            }
            // Assigning null here makes TrunkAisPass return null, because the getter only replaces
            // the empty string.
            set { trunkaispass = value; OnPropertyChanged(); }
        }

        private string trunkaisfail = "";

        public string TrunkAisFail
        {
            get
			{
				if (trunkaisfail == "")
				{
					return "tkfail";
				}
				return trunkaisfail;
            }
            set { trunkaisfail = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Per-location door mode, read by the matching GetXXUnit method only when the device type
        /// is EZEnergy.
        /// </summary>
        private DoorMode lhfrmode;

        public DoorMode LHFRMode
        {
            get { return lhfrmode; }
            // Plain assignment plus OnPropertyChanged, without SetValue, so every set produces the
            // call even when the mode is unchanged.
            set { lhfrmode = value; OnPropertyChanged(); }
        }


        private DoorMode lhrrmode;

        public DoorMode LHRRMode
        {
            get { return lhrrmode; }
            set { lhrrmode = value; OnPropertyChanged(); }
        }


        private DoorMode rhfrmode;

        public DoorMode RHFRMode
        {
            get { return rhfrmode; }
            set { rhfrmode = value; OnPropertyChanged(); }
        }


        private DoorMode rhrrmode;

        public DoorMode RHRRMode
        {
            get { return rhrrmode; }
            set { rhrrmode = value; OnPropertyChanged(); }
        }


        private DoorMode trunkmode;

        public DoorMode TrunkMode
        {
            get { return trunkmode; }
            set { trunkmode = value; OnPropertyChanged(); }
        }


        private DoorMode hoodmode;

        public DoorMode HoodMode
        {
            get { return hoodmode; }
            set { hoodmode = value; OnPropertyChanged(); }
        }


        /// <summary>
        /// Name of the speed pod profile stored for this location; UsesProfileAtLocation,
        /// GetLocationOfProfileByName and GetProfileNameByLocationAndType compare or return it.
        /// </summary>
        private string _lhfrSpeedPodProfile;
        public string LHFRSpeedPodProfile { get => _lhfrSpeedPodProfile; set { _lhfrSpeedPodProfile = value; OnPropertyChanged(); } }

        private string _lhrrSpeedPodProfile;
        public string LHRRSpeedPodProfile { get => _lhrrSpeedPodProfile; set { _lhrrSpeedPodProfile = value; OnPropertyChanged(); } }

        private string _rhfrSpeedPodProfile;
        public string RHFRSpeedPodProfile { get => _rhfrSpeedPodProfile; set { _rhfrSpeedPodProfile = value; OnPropertyChanged(); } }

        private string _rhrrSpeedPodProfile;
        public string RHRRSpeedPodProfile { get => _rhrrSpeedPodProfile; set { _rhrrSpeedPodProfile = value; OnPropertyChanged(); } }

        private string _hoodSpeedPodProfile;
        public string HoodSpeedPodProfile { get => _hoodSpeedPodProfile; set { _hoodSpeedPodProfile = value; OnPropertyChanged(); } }

        private string _trunkSpeedPodProfile;
        public string TrunkSpeedPodProfile { get => _trunkSpeedPodProfile; set { _trunkSpeedPodProfile = value; OnPropertyChanged(); } }



        /// <summary>
        /// Pattern used by MatchesMask; while it is null, every VIN fails the match.
        /// </summary>
        private string vinMask;

        public string VinMask
        {
            get { return vinMask; }
            set { SetValue(ref vinMask, value); }
        }

        /// <summary>
        /// Resolves a radius for an optional Location: a null location yields the caller's settings
        /// radius, otherwise the lookup goes by loc.Door.
        /// </summary>
        public double GetDoorRadius(Location loc, double settingsradius)
        {
            if (loc is null)
            {
                return settingsradius;
            }

            // A location whose stored radius is 0 still gives 0; settingsradius is used only when
            // loc is null or its door matches none of the six cases.
            return this.GetDoorRadiusByDoorLocation(loc.Door, settingsradius);
        }

        public double GetDoorRadiusByDoorLocation(DoorLocation location, double defaultValue)
        {
            switch (location)
            {
                case DoorLocation.Hood:
                    return HoodRadius;
                case DoorLocation.LeftFront:
                    return LHFRRadius;
                case DoorLocation.LeftRear:
                    return LHRRRadius;
                case DoorLocation.RightFront:
                    return RHFRRadius;
                case DoorLocation.RightRear:
                    return RHRRRadius;
                case DoorLocation.Trunk:
                    return TrunkRadius;
                // Any value outside the six single locations, including None, falls through to the
                // caller's default.
                default:
                    return defaultValue;
            }
        }

        /// <summary>
        /// Checks a VIN against VinMask, one position per dash-separated group. Mask "ab-?-c-"
        /// splits into "ab", "?", "c" and "", four parts, so the VIN must be 3 characters; "B7C"
        /// lowers to "b7c", b is in "ab", the '?' group accepts 7, and c is in "c", so the result
        /// is true.
        /// </summary>
        public bool MatchesMask(string testVin)
        {
            // A null VIN is treated as empty, so it matches only a non-null mask with no dash,
            // which splits into one part and so needs length 0.
            if (testVin is null)
                testVin = "";

            // The VIN and each mask group are both lowercased with the current culture, so letters
            // match regardless of case.
            testVin = testVin.ToLower();

            // The length test expects the mask to end in a dash: N groups before the final dash
            // require exactly N characters, and the part after the last dash is never compared.
            if (VinMask != null && testVin.Length == VinMask.Split('-').Count() - 1)
            {
                var maskGroups = VinMask.Split('-').ToList();

                // Stops before the last split part, matching the length test above, so position i
                // of the VIN is always in range.
                for(int i = 0; i< maskGroups.Count - 1; i++)
                {
                    // A position passes when any character of its group equals the VIN character,
                    // or when the group contains '?' anywhere, as in "a?" accepting any character.
                    bool pass = false;
                    var maskCharacters = maskGroups[i].ToLower();

                    for(int x = 0; x < maskCharacters.Length; x++)
                    {
                        var c = maskCharacters[x];

                        if (testVin[i] == c || c == '?')
                            pass = true;
                    }

                    // An empty group, as from two dashes in a row, has no characters, so pass
                    // stays false and the match fails at that position.
                    if (!pass)
                        return false;
                }

                // Reached only when every position found an allowed character.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches for a value that matches or exceeds a given age provided.
        /// </summary>
        /// <param name="measurementData">The series of measurments to be searched.</param>
        /// <param name="propertyName">The name of the property that should be checked for.</param>
        /// <param name="age">The number of sessions since the vehicle was created.</param>
        /// <returns>The tolerance or warning value that fits the given age.</returns>
        public double GetToleranceOrWarningValue(Measurement measurementData, string propertyName, int age)
        {
            // Missing input returns 0 here, while the per-door lookups below return -1.0 for an
            // empty table.
            if ((measurementData is null) || string.IsNullOrEmpty(propertyName))
                return 0;

            List<KeyValuePair<int, double>> list = null;
            // propertyName is matched against Measurement member names through nameof, so callers
            // pass nameof(Measurement.UpperTolerance) and so on; any other string returns 0.
            switch (propertyName)
            {
                case nameof(Measurement.UpperTolerance):
                    // Null-conditional access turns a missing tolerance group or table into a null
                    // list, which becomes 0 below. Sorting by key, largest first, lets First find
                    // the largest key not above age.
                    list = measurementData.ToleranceGroup?.UpperTolerances?.OrderByDescending(t => t.Key).ToList();
                    break;

                case nameof(Measurement.UpperWarning):
                    list = measurementData.ToleranceGroup?.UpperWarnings?.OrderByDescending(t => t.Key).ToList();
                    break;

                case nameof(Measurement.LowerTolerance):
                    list = measurementData.ToleranceGroup?.LowerTolerances?.OrderByDescending(t => t.Key).ToList();
                    break;

                case nameof(Measurement.LowerWarning):
                    list = measurementData.ToleranceGroup?.LowerWarnings?.OrderByDescending(t => t.Key).ToList();
                    break;

                default:
                    return 0;
            }

            // An empty table has nothing to pick from, so 0 is returned as well.
            if (list is null || !list.Any())
                return 0;

            try
            {
                // Takes the entry with the largest key not above age. With keys 0, 3 and 10 mapped
                // to 5.0, 6.0 and 7.0, the order is 10, 3, 0; age 4 skips 10 and returns 6.0, and
                // age 12 returns 7.0.
                return list.First(t => t.Key <= age).Value;
            }
            catch (Exception ex)
            {
                // First throws when every key is above age, such as age -1 with keys 0, 3 and 10;
                // the exception text is written to debug output.
                Debug.Print(ex.ToString());
                // The last element of a largest-first list has the smallest key, so an age below
                // every key gets the earliest entry, 5.0 in the example above.
                return list.Last().Value;
            }
        }

        /// <summary>
        /// Gets upper tolerance for indicated door
        /// </summary>
        /// <param name="age">Equal to the number of past measurements, used for multi-session launch</param>
        public double UpperTolerance(DoorLocation door, int age = 0)
        {
            List<KeyValuePair<int, double>> list;

            // Picks this location's upper tolerance table sorted largest key first; there is no
            // null check, so a missing group or table throws here.
            switch (door)
            {
                case DoorLocation.Trunk:
                    list = this.TrunkToleranceGroup.UpperTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.RightRear:
                    list = this.RHRRToleranceGroup.UpperTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.RightFront:
                    list = this.RHFRToleranceGroup.UpperTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.LeftRear:
                    list = this.LHRRToleranceGroup.UpperTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.LeftFront:
                    list = this.LHFRToleranceGroup.UpperTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.Hood:
                    list = this.HoodToleranceGroup.UpperTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
                // Unlisted values, including None, read the left front table instead of failing.
                default:
                    list = this.LHFRToleranceGroup.UpperTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
            }

            // An empty table yields -1.0, a different marker from the 0 used by
            // GetToleranceOrWarningValue.
            if (list.Any())
            {
                try
                {
                    // With the default age 0, the entry at key 0 is chosen if present; if the
                    // smallest key is above 0, the catch returns that smallest key's value.
                    return list.First(t => t.Key <= age).Value;
                }
                catch (Exception ex)
                {
                    Debug.Print(ex.ToString());
                    // Below-range ages fall back to the entry with the smallest key, as in
                    // GetToleranceOrWarningValue.
                    return list.Last().Value;
                }
            }
            else
                return -1.0;
        }

        /// <summary>
        /// Gets upper warning for indicated door
        /// </summary>
        /// <param name="age">Equal to the number of past measurements, used for multi seesion launch</param>
        public double UpperWarning(DoorLocation door, int age = 0)
        {
            List<KeyValuePair<int, double>> list;

            // Same routing as UpperTolerance over the upper warning tables, with the left front
            // table for unlisted values.
            switch (door)
            {
                case DoorLocation.Trunk:
                    list = this.TrunkToleranceGroup.UpperWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.RightRear:
                    list = this.RHRRToleranceGroup.UpperWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.RightFront:
                    list = this.RHFRToleranceGroup.UpperWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.LeftRear:
                    list = this.LHRRToleranceGroup.UpperWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.LeftFront:
                    list = this.LHFRToleranceGroup.UpperWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.Hood:
                    list = this.HoodToleranceGroup.UpperWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
                default:
                    list = this.LHFRToleranceGroup.UpperWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
            }

            // Empty table gives -1.0; otherwise the largest-key-not-above-age rule applies.
            if (list.Any())
            {
                try
                {
                    return list.First(t => t.Key <= age).Value;
                }
                catch(Exception ex)
                {
                    Debug.Print(ex.ToString());
                    return list.Last().Value;
                }
            }
            else
                return -1.0;
        }

        /// <summary>
        /// Gets lower warning for indcated door
        /// </summary>
        /// <param name="age">Equal to the number of past measurements, used for multi seesion launch</param>
        public double LowerWarning(DoorLocation door, int age = 0)
        {
            List<KeyValuePair<int, double>> list;

            // Lower warning tables, same routing and left front default as the other per-door
            // lookups.
            switch (door)
            {
                case DoorLocation.Trunk:
                    list = this.TrunkToleranceGroup.LowerWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.RightRear:
                    list = this.RHRRToleranceGroup.LowerWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.RightFront:
                    list = this.RHFRToleranceGroup.LowerWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.LeftRear:
                    list = this.LHRRToleranceGroup.LowerWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.LeftFront:
                    list = this.LHFRToleranceGroup.LowerWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.Hood:
                    list = this.HoodToleranceGroup.LowerWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
                default:
                    list = this.LHFRToleranceGroup.LowerWarnings.OrderByDescending(t => t.Key).ToList();
                    break;
            }

            if (list.Any())
            {
                try
                {
                    // Same age rule: largest key not above age, else the smallest key's value.
                    return list.First(t => t.Key <= age).Value;
                }
                catch (Exception ex)
                {
                    Debug.Print(ex.ToString());
                    return list.Last().Value;
                }
            }
            else
                return -1.0;
        }

        /// <summary>
        /// Gets lower tolerance for indicated door
        /// </summary>
        /// <param name="age">Equal to the number of past measurements, used for multi seesion launch</param>
        public double LowerTolerance(DoorLocation door, int age = 0)
        {
            List<KeyValuePair<int, double>> list;

            // Lower tolerance tables, same routing; a null group for the chosen location throws.
            switch (door)
            {
                case DoorLocation.Trunk:
                    list = this.TrunkToleranceGroup.LowerTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.RightRear:
                    list = this.RHRRToleranceGroup.LowerTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.RightFront:
                    list = this.RHFRToleranceGroup.LowerTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.LeftRear:
                    list = this.LHRRToleranceGroup.LowerTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.LeftFront:
                    list = this.LHFRToleranceGroup.LowerTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
                case DoorLocation.Hood:
                    list = this.HoodToleranceGroup.LowerTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
                default:
                    list = this.LHFRToleranceGroup.LowerTolerances.OrderByDescending(t => t.Key).ToList();
                    break;
            }

            // Empty table gives -1.0, so callers must tell that marker apart from a real limit.
            if (list.Any())
            {
                try
                {
                    return list.First(t => t.Key <= age).Value;
                }
                catch (Exception ex)
                {
                    Debug.Print(ex.ToString());
                    return list.Last().Value;
                }
            }
            else
                return -1.0;
        }

        /// <summary>
        /// Returns the decoded image for one location; the vehicle and window images are not
        /// reachable here, and any other value returns null.
        /// </summary>
        public BitmapImage DoorImage(DoorLocation door)
        {
            switch (door)
            {
                case DoorLocation.Trunk:
                    return TrunkImage;
                case DoorLocation.RightRear:
                    return RHRRImage;
                case DoorLocation.RightFront:
                    return RHFRImage;
                case DoorLocation.LeftRear:
                    return LHRRImage;
                case DoorLocation.LeftFront:
                    return LHFRImage;
                case DoorLocation.Hood:
                    return HoodImage;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unrecognised locations get the generic label "Door"; the left front case goes through
        /// the LHFRDisplayName getter and so picks up its rewrite.
        /// </summary>
        public string DoorDisplayName(DoorLocation door)
        {
            switch (door)
            {
                case DoorLocation.Trunk:
                    return TrunkDisplayName;
                case DoorLocation.RightRear:
                    return RHRRDisplayName;
                case DoorLocation.RightFront:
                    return RHFRDisplayName;
                case DoorLocation.LeftRear:
                    return LHRRDisplayName;
                case DoorLocation.LeftFront:
                    return LHFRDisplayName;
                case DoorLocation.Hood:
                    return HoodDisplayName;
                default:
                    return "Door";
            }
        }

        /// <summary>
        /// Each enabled location ORs in its own bit, so the order of the checks does not matter;
        /// with only trunk and hood enabled the byte is 1 | 32 = 33 before the cast.
        /// </summary>
        public DoorLocation DoorLocationsByte()
        {
            byte doorsonvehicle = 0;

            if (IsTrunkEnabled == true) { doorsonvehicle |= 1; }  //trunk  -- 0000 0001
            if (IsRHRREnabled == true) { doorsonvehicle |= 2; }  //RHRR   -- 0000 0010
            if (IsRHFREnabled == true) { doorsonvehicle |= 4; }  //RHFR   -- 0000 0100
            if (IsLHRREnabled == true) { doorsonvehicle |= 8; }  //LHRR   -- 0000 1000
            if (IsLHFREnabled == true) { doorsonvehicle |= 16; }  //LHFR   -- 0001 0000
            if (IsHoodEnabled == true) { doorsonvehicle |= 32; }  //hood   -- 0010 0000

            // The cast does no checking, so the result is meaningful only where DoorLocation uses
            // these same bit values.
            return (DoorLocation)doorsonvehicle;
        }

        /// <summary>
        /// Text form of the model, held as its own settable value; nothing in this class derives it
        /// from the other properties.
        /// </summary>
        private string asString;

        public string AsString
        {
            get { return asString; }
            set { SetValue(ref asString, value); }
        }

        /// <summary>
        /// Name shown for the model; ToString returns it unchanged.
        /// </summary>
        private string displayName;

        public string DisplayName
        {
            get { return displayName; }
            set { SetValue(ref displayName, value); }
        }

		/// <summary>
		/// Compares profileName with the location's stored profile using ordinal string equality;
		/// when both are null the result is true, so a null name matches any location with no
		/// profile set.
		/// </summary>
		public bool UsesProfileAtLocation(string profileName, DoorLocation location)
		{
			switch (location)
			{
				case DoorLocation.Trunk:
					return profileName == TrunkSpeedPodProfile;
                case DoorLocation.RightRear:
                    return profileName == RHRRSpeedPodProfile;
                case DoorLocation.RightFront:
                    return profileName == RHFRSpeedPodProfile;
                case DoorLocation.LeftRear:
                    return profileName == LHRRSpeedPodProfile;
                case DoorLocation.LeftFront:
                    return profileName == LHFRSpeedPodProfile;
                case DoorLocation.Hood:
                    return profileName == HoodSpeedPodProfile;
                case DoorLocation.None:
				default:
                    return false;
            }
		}

        /// <summary>
        /// Searches the six profile slots in a fixed order, left front first and hood last, and
        /// returns the first location whose profile equals name; if one profile is stored at
        /// several locations, only the earliest in this order is reported.
        /// </summary>
        public DoorLocation GetLocationOfProfileByName(string name)
        {
            var ret = DoorLocation.None;

            // A null name matches the first slot whose profile is also null.
            if (name == LHFRSpeedPodProfile)
                return DoorLocation.LeftFront;

            if (name == LHRRSpeedPodProfile)
                return DoorLocation.LeftRear;

            if (name == RHFRSpeedPodProfile)
                return DoorLocation.RightFront;

            if (name == RHRRSpeedPodProfile)
                return DoorLocation.RightRear;

            if (name == TrunkSpeedPodProfile)
                return DoorLocation.Trunk;

            if (name == HoodSpeedPodProfile)
                return DoorLocation.Hood;

            // None means no slot held an equal name.
            return ret;
        }

        /// <summary>
        /// Only a SpeedPod device has per-location profiles here; other device types, and locations
        /// outside the six, get the empty string, though a slot that was never set returns null.
        /// </summary>
        public string GetProfileNameByLocationAndType(DoorLocation location, DeviceType type)
        {
            if (type == DeviceType.SpeedPod)
            {
                switch (location)
                {
                    case DoorLocation.LeftFront:
                        return LHFRSpeedPodProfile;

                    case DoorLocation.LeftRear:
                        return LHRRSpeedPodProfile;

                    case DoorLocation.RightFront:
                        return RHFRSpeedPodProfile;

                    case DoorLocation.RightRear:
                        return RHRRSpeedPodProfile;

                    case DoorLocation.Trunk:
                        return TrunkSpeedPodProfile;

                    case DoorLocation.Hood:
                        return HoodSpeedPodProfile;

                    case DoorLocation.None:
                    default:
                        return "";
                }
            }
            else
            {
                return "";
            }
		}

        /// <summary>
        /// Sends a radius to the property for a single location; None and any other value are
        /// ignored without error.
        /// </summary>
        public void SetRadius(DoorLocation location, double value)
        {
            switch (location)
            {
                case DoorLocation.LeftFront:
                    LHFRRadius = value;
                    break;

                case DoorLocation.LeftRear:
                    LHRRRadius = value;
                    break;

                case DoorLocation.RightFront:
                    RHFRRadius = value;
                    break;

                case DoorLocation.RightRear:
                    RHRRRadius = value;
                    break;

                case DoorLocation.Hood:
                    HoodRadius = value;
                    break;

                case DoorLocation.Trunk:
                    TrunkRadius = value;
                    break;

                case DoorLocation.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Window counterpart of SetRadius; unmatched locations are ignored the same way.
        /// </summary>
        public void SetWindowRadius(DoorLocation location, double value)
        {
            switch (location)
            {
                case DoorLocation.LeftFront:
                    LHFRWindowRadius = value;
                    break;

                case DoorLocation.LeftRear:
                    LHRRWindowRadius = value;
                    break;

                case DoorLocation.RightFront:
                    RHFRWindowRadius = value;
                    break;

                case DoorLocation.RightRear:
                    RHRRWindowRadius = value;
                    break;

                case DoorLocation.Hood:
                    HoodWindowRadius = value;
                    break;

                case DoorLocation.Trunk:
                    TrunkWindowRadius = value;
                    break;

                case DoorLocation.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Gets value depending on wether given location (DoorLocation) is enabled
        /// </summary>
        public bool HasLocationEnabled(DoorLocation location)
        {
            // Reads the single flag for the location; None and any value outside the six cases
            // give false.
            switch (location)
            {
                case DoorLocation.Trunk:
                    return IsTrunkEnabled;

                case DoorLocation.RightRear:
                    return IsRHRREnabled;

                case DoorLocation.RightFront:
                    return IsRHFREnabled;

                case DoorLocation.LeftRear:
                    return IsLHRREnabled;

                case DoorLocation.LeftFront:
                    return IsLHFREnabled;

                case DoorLocation.Hood:
                    return IsHoodEnabled;

                case DoorLocation.None:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Window counterpart of HasLocationEnabled: the same location mapping, reading the window
        /// enable flags.
        /// </summary>
        public bool HaasWindowEnabled(DoorLocation location)
        {
            switch (location)
            {
                case DoorLocation.Trunk:
                    return IsTrunkWindowEnabled;

                case DoorLocation.RightRear:
                    return IsRHRRWindowEnabled;

                case DoorLocation.RightFront:
                    return IsRHFRWindowEnabled;

                case DoorLocation.LeftRear:
                    return IsLHRRWindowEnabled;

                case DoorLocation.LeftFront:
                    return IsLHFRWindowEnabled;

                case DoorLocation.Hood:
                    return IsHoodWindowEnabled;

                case DoorLocation.None:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sets the value of specified tolerance depending on DoorLocation
        /// </summary>
        /// <param name="age">Equal to number of previous measurments, used for multi session launch</param>
        public void OverwriteUpperTolerance(DoorLocation location, double value, int age = 0)
        {
            // Writes value under key age in this location's upper tolerance table. There is no
            // default case, so None and any other value do nothing, and the group must already
            // exist for the chosen location.
            switch (location)
            {
                case DoorLocation.LeftFront:
                    // Because lookups take the largest key not above age, writing at age 5 changes
                    // every later lookup with age 5 or more until a higher key exists.
                    this.LHFRToleranceGroup.UpperTolerances[age] = value;
                    break;
                case DoorLocation.LeftRear:
                    this.LHRRToleranceGroup.UpperTolerances[age] = value;
                    break;
                case DoorLocation.RightFront:
                    this.RHFRToleranceGroup.UpperTolerances[age] = value;
                    break;
                case DoorLocation.RightRear:
                    this.RHRRToleranceGroup.UpperTolerances[age] = value;
                    break;
                case DoorLocation.Hood:
                    this.HoodToleranceGroup.UpperTolerances[age] = value;
                    break;
                case DoorLocation.Trunk:
                    this.TrunkToleranceGroup.UpperTolerances[age] = value;
                    break;
            }
        }

        /// <summary>
        /// Sets the value of the specified tolerance depending on DoorLocation
        /// </summary>
        /// <param name="age">Equal to the number of previous measurements, used for multi session launch</param>
        public void OverwriteLowerTolerance(DoorLocation location, double value, int age = 0)
        {
            // Lower tolerance counterpart: writes under key age, with unmatched locations ignored.
            switch (location)
            {
                case DoorLocation.LeftFront:
                    this.LHFRToleranceGroup.LowerTolerances[age] = value;
                    break;
                case DoorLocation.LeftRear:
                    this.LHRRToleranceGroup.LowerTolerances[age] = value;
                    break;
                case DoorLocation.RightFront:
                    this.RHFRToleranceGroup.LowerTolerances[age] = value;
                    break;
                case DoorLocation.RightRear:
                    this.RHRRToleranceGroup.LowerTolerances[age] = value;
                    break;
                case DoorLocation.Hood:
                    this.HoodToleranceGroup.LowerTolerances[age] = value;
                    break;
                case DoorLocation.Trunk:
                    this.TrunkToleranceGroup.LowerTolerances[age] = value;
                    break;
            }
        }

        /// <summary>
        /// Sets the value of the specified warning depending on DoorLocation
        /// </summary>
        /// <param name="age">Equal to the number measurements, used for mutli session launch</param>
        public void OverwriteUpperWarning(DoorLocation location, double value, int age = 0)
        {
            // Upper warning counterpart: writes under key age, with unmatched locations ignored.
            switch (location)
            {
                case DoorLocation.LeftFront:
                    this.LHFRToleranceGroup.UpperWarnings[age] = value;
                    break;
                case DoorLocation.LeftRear:
                    this.LHRRToleranceGroup.UpperWarnings[age] = value;
                    break;
                case DoorLocation.RightFront:
                    this.RHFRToleranceGroup.UpperWarnings[age] = value;
                    break;
                case DoorLocation.RightRear:
                    this.RHRRToleranceGroup.UpperWarnings[age] = value;
                    break;
                case DoorLocation.Hood:
                    this.HoodToleranceGroup.UpperWarnings[age] = value;
                    break;
                case DoorLocation.Trunk:
                    this.TrunkToleranceGroup.UpperWarnings[age] = value;
                    break;
            }
        }

        /// <summary>
        /// Sets the value of the specifed warning depending on DoorLocation
        /// </summary>
        /// <param name="age">Equal to the number of past measurements, used for multi session launch</param>
        public void OverwriteLowerWarning(DoorLocation location, double value, int age = 0)
        {
            // Lower warning counterpart: writes under key age, with unmatched locations ignored.
            switch (location)
            {
                case DoorLocation.LeftFront:
                    this.LHFRToleranceGroup.LowerWarnings[age] = value;
                    break;
                case DoorLocation.LeftRear:
                    this.LHRRToleranceGroup.LowerWarnings[age] = value;
                    break;
                case DoorLocation.RightFront:
                    this.RHFRToleranceGroup.LowerWarnings[age] = value;
                    break;
                case DoorLocation.RightRear:
                    this.RHRRToleranceGroup.LowerWarnings[age] = value;
                    break;
                case DoorLocation.Hood:
                    this.HoodToleranceGroup.LowerWarnings[age] = value;
                    break;
                case DoorLocation.Trunk:
                    this.TrunkToleranceGroup.LowerWarnings[age] = value;
                    break;
            }
        }

        /// <summary>
        /// Sets the value of the specified window enabled boolean depending on DoorLocation
        /// </summary>
        public void OverwriteWindowEnabled(DoorLocation location, bool enabled)
        {
            // Sets only the window flag; the location's own enable flag is left alone, and
            // unmatched locations are ignored.
            switch (location)
            {
                case DoorLocation.LeftFront:
                    this.IsLHFRWindowEnabled = enabled;
                    break;
                case DoorLocation.LeftRear:
                    this.IsLHRRWindowEnabled = enabled;
                    break;
                case DoorLocation.RightFront:
                    this.IsRHFRWindowEnabled = enabled;
                    break;
                case DoorLocation.RightRear:
                    this.IsRHRRWindowEnabled = enabled;
                    break;
                case DoorLocation.Hood:
                    this.IsHoodWindowEnabled = enabled;
                    break;
                case DoorLocation.Trunk:
                    this.IsTrunkWindowEnabled = enabled;
                    break;
            }
        }

        /// <summary>
        /// Returns DisplayName, which is null until it has been set.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
