/*
 * Models a planar three-joint arm with a laser distance sensor: ForwardKinematics turns three
 * encoder readings plus a laser reading into joint, laser and object points, using lengths B0 to
 * DT2 and offsets O1 to O3. OnMeasurement sends each sample either into recording a reference pose
 * or into FindXY_Single, which buffers accepted points and raises events. Calibrate repeats
 * DoRunO, DoRunD and DoRunT, which are least-squares passes that refit offsets and lengths against
 * nominal circle and line scans, until the errors stop falling or 100 rounds pass. TakeInitValues,
 * TakeArmValues and UseCalibratedValues copy values between the persisted *_init and *_arm sets
 * and the in-memory working set. FilterPoints traces a contour through a point cloud.
 */
using DevExpress.Garsator.Core;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Data;
using CalvoMex.Extensions;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Factorization;
using MathNet.Numerics.Statistics;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using ErrorEventArgs = CalvoMex.EZAnything.ErrorEventArgs;

namespace BRAVOVEX
{
    /// <summary>
    /// Bound properties raise change notifications through OnPropertyChanged from CommonBase. Many
    /// setters also write Properties.Settings.Default and call Save at once, so those values
    /// survive a restart. The working set (B0, D0, O1Rad and the rest) lives only in memory, and it
    /// is the set that ForwardKinematics and the solvers read.
    /// </summary>
    public class ArmCalculations : CommonBase
    {
        #region Enums

        /// <summary>
        /// Says which reference pose a recorded or loaded encoder triple belongs to. Base drives
        /// the secondary-base setup, Triangle the fine offsets and Folded the initial offsets. It
        /// also picks the folder and file-name prefix in SaveEncoderAngles and LoadEncoderAngles.
        /// </summary>
        public enum ArmPosition { Base, Triangle, Folded }
        /// <summary>
        /// Smooth traces every section twice, Up and then Down. On the first steps of a section,
        /// GetSlope turns the Down heading round by π.
        /// </summary>
        public enum FilterDirection { Up, Down }

        #endregion

        #region Constructor
        public ArmCalculations() { }
        #endregion

        #region Construction Constants
        /// <summary>
        /// This is π/180. Dividing radians by it gives degrees, for example (π/2) / RadPerDegree =
        /// 90, and every radian setter uses it to refresh its degree mirror.
        /// </summary>
        private static readonly double RadPerDegree = 0.017453292519943295;
        #endregion

        #region Public Variables

        private string _serialNo = "";
        /// <summary>
        /// Backs ObjectPoint. The kinematics never write here; computed object positions go to
        /// _objectPos through ObjectPos.
        /// </summary>
        private Point _laserPoint = new Point(0, 0);

        #region Variables - Before Calibration

        //before calibration
        private double triangleDistance = 425;
        /// <summary>
        /// Unlike the other arm and initial distances, these two B0 values are held only in memory
        /// and start at 0 on each run. B0_init can be filled from a calibration file.
        /// </summary>
        private double _bo_arm = 0;
        private double _bo_init = 0;

        /// <summary>
        /// The initial offsets are read from settings in degrees when the object is built. The
        /// O*Rad_init setters later write degrees back to the same settings, so the saved copy is
        /// always in degrees.
        /// </summary>
        private double o1Deg_init = Properties.Settings.Default.O1Deginit;
        private double o2Deg_init = Properties.Settings.Default.O2Deginit;
        private double o3Deg_init = Properties.Settings.Default.O3Deginit;
        private double o3Deg_T_init = Properties.Settings.Default.O3Deg_T_init;

        /// <summary>
        /// These are derived from the settings directly, not from the degree fields above, so both
        /// start from the same saved value.
        /// </summary>
        private double o1Rad_init = Properties.Settings.Default.O1Deginit * RadPerDegree;
        private double o2Rad_init = Properties.Settings.Default.O2Deginit * RadPerDegree;
        private double o3Rad_init = Properties.Settings.Default.O3Deginit * RadPerDegree;
        private double o3Rad_T_init = Properties.Settings.Default.O3Deg_T_init * RadPerDegree;

        #endregion

        #region Variables - After Calibration

        //after calibration
        private double _bo = 0;
        /// <summary>
        /// The working parameters that ForwardKinematics and the three solver passes read and
        /// overwrite. They are filled by TakeInitValues, TakeArmValues, LoadCalibration or
        /// calibration, and are never saved by their setters.
        /// </summary>
        private double d0 = 0;
        private double d1 = 0;
        private double d2 = 0;
        private double dl1 = 0;
        private double dl2 = 0;
        private double dt1 = 0;
        private double dt2 = 0;

        private double o1Deg = 0;
        private double o2Deg = 0;
        private double o3Deg = 0;
        private double o3Deg_T = 0;

        /// <summary>
        /// The radian offsets are what the kinematics add to raw encoder readings. Assigning
        /// through O1Rad and the others keeps the O*Deg mirrors, which are the ones that notify
        /// bindings, up to date.
        /// </summary>
        private double o1Rad = 0;
        private double o2Rad = 0;
        private double o3Rad = 0;
        private double o3Rad_T = 0;

        //positions
        private Point _enc1Pos = new Point(0, 0);
        /// <summary>
        /// Positions left by the latest ForwardKinematics call, possibly mapped by
        /// TransformToActiveBase. ObjectPos holds (-9999, -9999) whenever the laser reading lies
        /// outside 0 to 24.
        /// </summary>
        private Point _enc2Pos = new Point(0, 0);
        private Point _enc3Pos = new Point(0, 0);
        private Point _lasOffsetPos = new Point(0, 0);
        private Point _lasEndPos = new Point(0, 0);
        private Point _objectPos = new Point(0, 0);

        /// <summary>
        /// When true, FindXY_Single appends each accepted object point to ObjectPosition for
        /// plotting.
        /// </summary>
        private bool _graphEnabled = false;

        private string _circleName = "";
        private string _lineName = "";

        private double _deltaXA = 0, _deltaYA = 0, _alphaA = 0;
        /// <summary>
        /// Set once a base reference file that carries base IDs has been loaded. FindXY_Single then
        /// picks the active base by comparing each sample's BaseID with ID_PrimaryBase instead of
        /// assuming the primary base.
        /// </summary>
        private bool hasBaseReferenceInfomation = false;
        #endregion

        #region Bindings
        #region Serial Number
        /// <summary>
        /// The serial number is written into every saved file's header and file name, and
        /// ReadyToSave rejects an empty value.
        /// </summary>
        public string SerialNo
        {
            get { return _serialNo; }
            set
            {
                _serialNo = value;
                OnPropertyChanged("SerialNo");
            }
        }
        #endregion

        #region CalibrationDate
        private string _calibDate;
        /// <summary>
        /// Besides notifying bindings, the setter raises the CalibDate event, so loading or saving
        /// a calibration also tells listeners the date text.
        /// </summary>
        public string CalibrationDate
        {
            get { return _calibDate; }
            set
            {
                _calibDate = value;
                OnPropertyChanged("CalibrationDate");
                OnCalibDate(CalibrationDate);
            }
        }
        public Point ObjectPoint
        {
            get { return _laserPoint; }
            set
            {
                _laserPoint = value;
                OnPropertyChanged("ObjectPoint");
            }
        }
        #endregion

        #region E1, E2, E3 folded
        /// <summary>
        /// Raw encoder readings in radians taken in the folded pose, from OnMeasurement or from a
        /// loaded Folded file. Calculate_InitialEncoderOffsets_FromFoldedPosition subtracts them
        /// from the nominal folded angles.
        /// </summary>
        private double _e1Deg_Folded;
        private double _e2Deg_Folded;
        private double _e3Deg_Folded;

        private double _e1Rad_Folded;
        private double _e2Rad_Folded;
        private double _e3Rad_Folded;

        public double E1Deg_Folded
        {
            get { return _e1Deg_Folded; }
            set
            {
                _e1Deg_Folded = value;
                OnPropertyChanged("E1Deg_Folded");
            }
        }

        public double E2Deg_Folded
        {
            get { return _e2Deg_Folded; }
            set
            {
                _e2Deg_Folded = value;
                OnPropertyChanged("E2Deg_Folded");
            }
        }

        public double E3Deg_Folded
        {
            get { return _e3Deg_Folded; }
            set
            {
                _e3Deg_Folded = value;
                OnPropertyChanged("E3Deg_Folded");
            }
        }

        /// <summary>
        /// Setting a radian value goes through the degree property, so one assignment updates both
        /// values but raises only the degree notification.
        /// </summary>
        public double E1Rad_Folded { get { return _e1Rad_Folded; } set { _e1Rad_Folded = value; E1Deg_Folded = _e1Rad_Folded / RadPerDegree; } }
        public double E2Rad_Folded { get { return _e2Rad_Folded; } set { _e2Rad_Folded = value; E2Deg_Folded = _e2Rad_Folded / RadPerDegree; } }
        public double E3Rad_Folded { get { return _e3Rad_Folded; } set { _e3Rad_Folded = value; E3Deg_Folded = _e3Rad_Folded / RadPerDegree; } }
        #endregion

        #region Folded A1, A2, A3
        /// <summary>
        /// The joint angles the folded pose is assumed to have. They are rebuilt from the Nom*
        /// constants every time the initial offsets are computed.
        /// </summary>
        private double folded_A1Deg;
        private double folded_A2Deg;
        private double folded_A3Deg;

        private double folded_A1Rad;
        private double folded_A2Rad;
        private double folded_A3Rad;

        public double Folded_A1Deg
        {
            get { return folded_A1Deg; }
            set
            {
                folded_A1Deg = value;
                OnPropertyChanged("Folded_A1Deg");
            }
        }

        public double Folded_A2Deg
        {
            get { return folded_A2Deg; }
            set
            {
                folded_A2Deg = value;
                OnPropertyChanged("Folded_A2Deg");
            }
        }

        public double Folded_A3Deg
        {
            get { return folded_A3Deg; }
            set
            {
                folded_A3Deg = value;
                OnPropertyChanged("Folded_A3Deg");
            }
        }

        /// <summary>
        /// The fixed folded-pose joint angles in degrees. NomFoldedA1Deg is also added as a 90°
        /// shift to joint 1 in the display angle, in the triangle angle sums and in DoRunT.
        /// </summary>
        private const double NomFoldedA1Deg = 90;
        private const double NomFoldedA2Deg = 6.15;
        private const double NomFoldedA3Deg = 17.91;
        /// <summary>
        /// Each radian setter converts to degrees through the degree property, as in the other
        /// angle groups.
        /// </summary>
        public double Folded_A1Rad { get { return folded_A1Rad; } set { folded_A1Rad = value; Folded_A1Deg = folded_A1Rad / RadPerDegree; } }
        public double Folded_A2Rad { get { return folded_A2Rad; } set { folded_A2Rad = value; Folded_A2Deg = folded_A2Rad / RadPerDegree; } }
        public double Folded_A3Rad { get { return folded_A3Rad; } set { folded_A3Rad = value; Folded_A3Deg = folded_A3Rad / RadPerDegree; } }
        #endregion

        #region E1, E2, E3 triangle
        /// <summary>
        /// Raw encoder readings in radians from the triangle pose. TrianglePositionReady treats any
        /// of them still equal to 0 as not recorded, and DoRunT and VerifyAngles reuse them on
        /// every calibration round.
        /// </summary>
        private double _e1Deg_triangle;
        private double _e2Deg_triangle;
        private double _e3Deg_triangle;

        private double _e1Rad_triangle;
        private double _e2Rad_triangle;
        private double _e3Rad_triangle;

        public double E1Deg_Triangle
        {
            get { return _e1Deg_triangle; }
            set
            {
                _e1Deg_triangle = value;
                OnPropertyChanged("E1Deg_Triangle");
            }
        }

        public double E2Deg_Triangle
        {
            get { return _e2Deg_triangle; }
            set
            {
                _e2Deg_triangle = value;
                OnPropertyChanged("E2Deg_Triangle");
            }
        }

        public double E3Deg_Triangle
        {
            get { return _e3Deg_triangle; }
            set
            {
                _e3Deg_triangle = value;
                OnPropertyChanged("E3Deg_Triangle");
            }
        }

        public double E1Rad_Triangle { get { return _e1Rad_triangle; } set { _e1Rad_triangle = value; E1Deg_Triangle = _e1Rad_triangle / RadPerDegree; } }
        public double E2Rad_Triangle { get { return _e2Rad_triangle; } set { _e2Rad_triangle = value; E2Deg_Triangle = _e2Rad_triangle / RadPerDegree; } }
        public double E3Rad_Triangle { get { return _e3Rad_triangle; } set { _e3Rad_triangle = value; E3Deg_Triangle = _e3Rad_triangle / RadPerDegree; } }
        #endregion

        #region Deltas O1, O2, O3
        /// <summary>
        /// The gap, in degrees, between the triangle-derived joint angles and the triangle readings
        /// plus the current initial offsets. Calculate_FineEncoderOffsets_FromTriangularPosition
        /// fills these for display only.
        /// </summary>
        private double delta_O1Deg;
        private double delta_O2Deg;
        private double delta_O3Deg;

        public double Delta_O1Deg
        {
            get { return delta_O1Deg; }
            set
            {
                delta_O1Deg = value;
                OnPropertyChanged("Delta_O1Deg");
            }
        }

        public double Delta_O2Deg
        {
            get { return delta_O2Deg; }
            set
            {
                delta_O2Deg = value;
                OnPropertyChanged("Delta_O2Deg");
            }
        }

        public double Delta_O3Deg
        {
            get { return delta_O3Deg; }
            set
            {
                delta_O3Deg = value;
                OnPropertyChanged("Delta_O3Deg");
            }
        }
        #endregion

        #region Triangle Distance
        public double TriangleDistance
        {
            get { return triangleDistance; }
            set
            {
                triangleDistance = value;
                OnPropertyChanged("TriangleDistance");
            }
        }
        #endregion

        #region Triangle A1, A2, A3
        /// <summary>
        /// The joint angles the triangle geometry requires, worked out by the law of cosines in
        /// Calculate_FineEncoderOffsets_FromTriangularPosition.
        /// </summary>
        private double _triangle_a1Deg;
        private double _triangle_a2Deg;
        private double _triangle_a3Deg;

        private double triangle_A1Rad;
        private double triangle_A2Rad;
        private double triangle_A3Rad;

        public double Triangle_A1Deg
        {
            get { return _triangle_a1Deg; }
            set
            {
                _triangle_a1Deg = value;
                OnPropertyChanged("Triangle_A1Deg");
            }
        }

        public double Triangle_A2Deg
        {
            get { return _triangle_a2Deg; }
            set
            {
                _triangle_a2Deg = value;
                OnPropertyChanged("Triangle_A2Deg");
            }
        }

        public double Triangle_A3Deg
        {
            get { return _triangle_a3Deg; }
            set
            {
                _triangle_a3Deg = value;
                OnPropertyChanged("Triangle_A3Deg");
            }
        }
        public double Triangle_A1Rad { get { return triangle_A1Rad; } set { triangle_A1Rad = value; Triangle_A1Deg = triangle_A1Rad / RadPerDegree; } }
        public double Triangle_A2Rad { get { return triangle_A2Rad; } set { triangle_A2Rad = value; Triangle_A2Deg = triangle_A2Rad / RadPerDegree; } }
        public double Triangle_A3Rad { get { return triangle_A3Rad; } set { triangle_A3Rad = value; Triangle_A3Deg = triangle_A3Rad / RadPerDegree; } }
        #endregion

        #region ARM use
        #region ARM - B0
        public double B0_arm
        {
            get { return _bo_arm; }
            set
            {
                _bo_arm = value;
                OnPropertyChanged("B0_arm");
            }
        }
        #endregion

        #region ARM - D 
        /// <summary>
        /// Each arm distance is stored straight in application settings. Every assignment calls
        /// Save, so setting all seven values writes the settings seven times.
        /// </summary>
        public double D0_arm
        {
            get { return Properties.Settings.Default.D0_arm; }
            set
            {
                Properties.Settings.Default.D0_arm = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("D0_arm");
            }
        }

        public double D1_arm
        {
            get { return Properties.Settings.Default.D1_arm; }
            set
            {
                Properties.Settings.Default.D1_arm = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("D1_arm");
            }
        }

        public double D2_arm
        {
            get { return Properties.Settings.Default.D2_arm; }
            set
            {
                Properties.Settings.Default.D2_arm = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("D2_arm");
            }
        }

        public double DT1_arm
        {
            get { return Properties.Settings.Default.DT1_arm; }
            set
            {
                Properties.Settings.Default.DT1_arm = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("DT1_arm");
            }
        }

        public double DT2_arm
        {
            get { return Properties.Settings.Default.DT2_arm; }
            set
            {
                Properties.Settings.Default.DT2_arm = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("DT2_arm");
            }
        }

        public double DL1_arm
        {
            get { return Properties.Settings.Default.DL1_arm; }
            set
            {
                Properties.Settings.Default.DL1_arm = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("DL1_arm");
            }
        }

        public double DL2_arm
        {
            get { return Properties.Settings.Default.DL2_arm; }
            set
            {
                Properties.Settings.Default.DL2_arm = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("DL2_arm");
            }
        }
        #endregion

        #region ARM - O
        /// <summary>
        /// The degree mirrors are not loaded at start-up. They stay 0 until the matching O*Rad_arm
        /// setter runs, even when the setting already holds a value.
        /// </summary>
        private double o1Deg_arm;
        private double o2Deg_arm;
        private double o3Deg_arm;
        private double o3Deg_T_arm;

        public double O1Deg_arm
        {
            get { return o1Deg_arm; }
            set
            {
                o1Deg_arm = value;
                OnPropertyChanged("O1Deg_arm");
            }
        }

        public double O2Deg_arm
        {
            get { return o2Deg_arm; }
            set
            {
                o2Deg_arm = value;
                OnPropertyChanged("O2Deg_arm");
            }
        }

        public double O3Deg_arm
        {
            get { return o3Deg_arm; }
            set
            {
                o3Deg_arm = value;
                OnPropertyChanged("O3Deg_arm");
            }
        }

        public double O3Deg_T_arm
        {
            get { return o3Deg_T_arm; }
            set
            {
                o3Deg_T_arm = value;
                OnPropertyChanged("O3Deg_T_arm");
            }
        }

        /// <summary>
        /// Reads and writes the saved radian value directly; TakeArmValues copies it into O1Rad.
        /// </summary>
        public double O1Rad_arm
        {
            get { return Properties.Settings.Default.O1Rad_arm; }
            set
            {
                Properties.Settings.Default.O1Rad_arm = value;
                O1Deg_arm = O1Rad_arm / RadPerDegree;
                Properties.Settings.Default.Save();
                OnPropertyChanged("O1Rad_arm");
            }
        }

        public double O2Rad_arm
        {
            get { return Properties.Settings.Default.O2Rad_arm; }
            set
            {
                Properties.Settings.Default.O2Rad_arm = value;
                O2Deg_arm = O2Rad_arm / RadPerDegree;
                Properties.Settings.Default.Save();
                OnPropertyChanged("O2Rad_arm");
            }
        }

        public double O3Rad_arm
        {
            get { return Properties.Settings.Default.O3Rad_arm; }
            set
            {
                Properties.Settings.Default.O3Rad_arm = value;
                O3Deg_arm = O3Rad_arm / RadPerDegree;
                Properties.Settings.Default.Save();
                OnPropertyChanged("O3Rad_arm");
            }
        }

        public double O3Rad_T_arm
        {
            get { return Properties.Settings.Default.O3Rad_T_arm; }
            set
            {
                Properties.Settings.Default.O3Rad_T_arm = value;
                O3Deg_T_arm = O3Rad_T_arm / RadPerDegree;
                Properties.Settings.Default.Save();
                OnPropertyChanged("O3Rad_T_arm");
            }
        }
        #endregion
        #endregion

        #region ARM - Init
        #region ARM - B0
        public double B0_init
        {
            get { return _bo_init; }
            set
            {
                _bo_init = value;
                OnPropertyChanged("B0_init");
            }
        }
        #endregion

        #region ARM - D 
        /// <summary>
        /// The saved distances used before calibration. They feed the triangle calculation and are
        /// overwritten by ResetInitialValues, UseCalibratedValues and the calibration loaders.
        /// </summary>
        public double D0_init
        {
            get { return Properties.Settings.Default.D0init; }
            set
            {
                Properties.Settings.Default.D0init = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("D0_init");
            }
        }

        public double D1_init
        {
            get { return Properties.Settings.Default.D1init; }
            set
            {
                Properties.Settings.Default.D1init = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("D1_init");
            }
        }

        public double D2_init
        {
            get { return Properties.Settings.Default.D2init; }
            set
            {
                Properties.Settings.Default.D2init = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("D2_init");
            }
        }

        public double DT1_init
        {
            get { return Properties.Settings.Default.DT1init; }
            set
            {
                Properties.Settings.Default.DT1init = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("DT1_init");
            }
        }

        public double DT2_init
        {
            get { return Properties.Settings.Default.DT2init; }
            set
            {
                Properties.Settings.Default.DT2init = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("DT2_init");
            }
        }

        public double DL1_init
        {
            get { return Properties.Settings.Default.DL1init; }
            set
            {
                Properties.Settings.Default.DL1init = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("DL1_init");
            }
        }

        public double DL2_init
        {
            get { return Properties.Settings.Default.DL2init; }
            set
            {
                Properties.Settings.Default.DL2init = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("DL2_init");
            }
        }
        #endregion

        #region ARM - O
        public double O1Deg_init
        {
            get { return o1Deg_init; }
            set
            {
                o1Deg_init = value;
                OnPropertyChanged("O1Deg_init");
            }
        }

        public double O2Deg_init
        {
            get { return o2Deg_init; }
            set
            {
                o2Deg_init = value;
                OnPropertyChanged("O2Deg_init");
            }
        }

        public double O3Deg_init
        {
            get { return o3Deg_init; }
            set
            {
                o3Deg_init = value;
                OnPropertyChanged("O3Deg_init");
            }
        }

        public double O3Deg_T_init
        {
            get { return o3Deg_T_init; }
            set
            {
                o3Deg_T_init = value;
                OnPropertyChanged("O3Deg_T_init");
            }
        }

        /// <summary>
        /// The setter saves the value in degrees (O1Deginit), not radians. That is why the radian
        /// fields are rebuilt from the degree settings at construction.
        /// </summary>
        public double O1Rad_init
        {
            get { return o1Rad_init; }
            set
            {
                o1Rad_init = value;
                O1Deg_init = o1Rad_init / RadPerDegree;
                Properties.Settings.Default.O1Deginit = O1Deg_init;
                Properties.Settings.Default.Save();
                OnPropertyChanged("O1Rad_init");
            }
        }

        public double O2Rad_init
        {
            get { return o2Rad_init; }
            set
            {
                o2Rad_init = value;
                O2Deg_init = o2Rad_init / RadPerDegree;
                Properties.Settings.Default.O2Deginit = O2Deg_init;
                Properties.Settings.Default.Save();
                OnPropertyChanged("O2Rad_init");
            }
        }

        public double O3Rad_init
        {
            get { return o3Rad_init; }
            set
            {
                o3Rad_init = value;
                O3Deg_init = o3Rad_init / RadPerDegree;
                Properties.Settings.Default.O3Deginit = O3Deg_init;
                Properties.Settings.Default.Save();
                OnPropertyChanged("O3Rad_init");
            }
        }

        /// <summary>
        /// A zero T offset means no separate value; TakeInitValues and TakeArmValues then fall back
        /// to O3Rad.
        /// </summary>
        public double O3Rad_T_init
        {
            get { return o3Rad_T_init; }
            set
            {
                o3Rad_T_init = value;
                O3Deg_T_init = o3Rad_T_init / RadPerDegree;
                Properties.Settings.Default.O3Deg_T_init = O3Deg_T_init;
                Properties.Settings.Default.Save();
                OnPropertyChanged("O3Rad_T_init");
            }
        }
        #endregion
        #endregion

        #region ARM after calibration
        #region ARM - B0
        /// <summary>
        /// The x coordinate where the arm chain starts; ForwardKinematics begins at (B0, 0). DoRunD
        /// can re-solve it, and the active-base logic uses it as the drawing origin on the primary
        /// base.
        /// </summary>
        public double B0
        {
            get { return _bo; }
            set
            {
                _bo = value;
                OnPropertyChanged("B0");
            }
        }

        #endregion ARM - B0
        #region ARM - D 
        /// <summary>
        /// As ForwardKinematics uses them: D0 is the rise from (B0, 0) to encoder 1, D1 and D2 are
        /// the two link lengths, DL1/DL2 give the laser head offset across and along the last link,
        /// and DT1/DT2 give the same for the secondary-base point.
        /// </summary>
        public double D0
        {
            get { return d0; }
            set
            {
                d0 = value;
                OnPropertyChanged("D0");
            }
        }

        public double D1
        {
            get { return d1; }
            set
            {
                d1 = value;
                OnPropertyChanged("D1");
            }
        }

        public double D2
        {
            get { return d2; }
            set
            {
                d2 = value;
                OnPropertyChanged("D2");
            }
        }

        public double DL1
        {
            get { return dl1; }
            set
            {
                dl1 = value;
                OnPropertyChanged("DL1");
            }
        }

        public double DL2
        {
            get { return dl2; }
            set
            {
                dl2 = value;
                OnPropertyChanged("DL2");
            }
        }

        public double DT1
        {
            get { return dt1; }
            set
            {
                dt1 = value;
                OnPropertyChanged("DT1");
            }
        }

        public double DT2
        {
            get { return dt2; }
            set
            {
                dt2 = value;
                OnPropertyChanged("DT2");
            }
        }

        #endregion ARM - D
        #region ARM - O
        public double O1Deg
        {
            get { return o1Deg; }
            set
            {
                o1Deg = value;
                OnPropertyChanged("O1Deg");
            }
        }

        public double O2Deg
        {
            get { return o2Deg; }
            set
            {
                o2Deg = value;
                OnPropertyChanged("O2Deg");
            }
        }

        public double O3Deg
        {
            get { return o3Deg; }
            set
            {
                o3Deg = value;
                OnPropertyChanged("O3Deg");
            }
        }

        public double O3Deg_T
        {
            get { return o3Deg_T; }
            set
            {
                o3Deg_T = value;
                OnPropertyChanged("O3Deg_T");
            }
        }

        /// <summary>
        /// Assigning a radian offset also sets the degree mirror, which is what the bindings and
        /// the console log show.
        /// </summary>
        public double O1Rad { get { return o1Rad; } set { o1Rad = value; O1Deg = O1Rad / RadPerDegree; } }
        public double O2Rad { get { return o2Rad; } set { o2Rad = value; O2Deg = O2Rad / RadPerDegree; } }
        public double O3Rad { get { return o3Rad; } set { o3Rad = value; O3Deg = O3Rad / RadPerDegree; } }
        /// <summary>
        /// A separate third-joint offset used only for the secondary-base point (angleE3_t in
        /// ForwardKinematics) and in the triangle angle sums. DoRunT re-derives it on each
        /// calibration round.
        /// </summary>
        public double O3Rad_T { get { return o3Rad_T; } set { o3Rad_T = value; O3Deg_T =O3Rad_T / RadPerDegree; } }
        #endregion ARM - O

        #region VerificationAngle
        private double _verificationAngle;
        /// <summary>
        /// Holds the smaller of the two wrapped triangle angle sums that VerifyAngles compares.
        /// </summary>
        public double VerificationAngle
        {
            get { return _verificationAngle; }
            set
            {
                _verificationAngle = value;
                OnPropertyChanged("VerificationAngle");
            }
        }
        #endregion ArmVerificationAngle

        #endregion ARM after calibration

        #region GPS Coordinates

        #region Positions X,Y
        /// <summary>
        /// The setter copies X and Y, rounded to three decimals (12.34567 shows as 12.346), into
        /// the bound fields only while DisplayUpdate is true. FindXY_List can therefore replay
        /// thousands of samples without flooding bindings.
        /// </summary>
        public Point Enc1Pos
        {
            get { return _enc1Pos; }
            set
            {
                _enc1Pos = value;
                if (DisplayUpdate)
                {
                    Enc1PosX = Math.Round(_enc1Pos.X, 3);
                    Enc1PosY = Math.Round(_enc1Pos.Y, 3);
                }
            }
        }

        public Point Enc2Pos
        {
            get
            {
                return _enc2Pos;
            }
            set
            {
                _enc2Pos = value;
                if (DisplayUpdate)
                {
                    Enc2PosX = Math.Round(_enc2Pos.X, 3);
                    Enc2PosY = Math.Round(_enc2Pos.Y, 3);
                }
            }
        }

        public Point Enc3Pos
        {
            get { return _enc3Pos; }
            set
            {
                _enc3Pos = value;
                if (DisplayUpdate)
                {
                    Enc3PosX = Math.Round(_enc3Pos.X, 3);
                    Enc3PosY = Math.Round(_enc3Pos.Y, 3);
                }
            }
        }

        public Point LasOffsetPos
        {
            get
            {
                return _lasOffsetPos;
            }
            set
            {
                _lasOffsetPos = value;
                if (DisplayUpdate)
                {
                    LasBeginPosX = Math.Round(_lasOffsetPos.X, 3);
                    LasBeginPosY = Math.Round(_lasOffsetPos.Y, 3);
                }
            }
        }

        public Point LasEndPos
        {
            get { return _lasEndPos; }
            set
            {
                _lasEndPos = value;
                if (DisplayUpdate)
                {
                    LasEndPosX = Math.Round(_lasEndPos.X, 3);
                    LasEndPosY = Math.Round(_lasEndPos.Y, 3);
                }
            }
        }

        public Point ObjectPos
        {
            get { return _objectPos; }
            set
            {
                _objectPos = value;
                if (DisplayUpdate)
                {
                    ObjectPosX = Math.Round(_objectPos.X, 3);
                    ObjectPosY = Math.Round(_objectPos.Y, 3);
                }
            }
        }

        /// <summary>
        /// Rounded display copies of the Point properties, written only through their setters while
        /// DisplayUpdate is true.
        /// </summary>
        private double _enc1PosX;
        private double _enc1PosY;
        private double _enc2PosX;
        private double _enc2PosY;
        private double _enc3PosX;
        private double _enc3PosY;
        private double _laserPosX;
        private double _laserPosY;
        private double _lasBeginPosX;
        private double _lasBeginPosY;
        private double _lasEndPosX;
        private double _lasEndPosY;
        private double _objectPosX;
        private double _objectPosY;
        public double Enc1PosX
        {
            get { return _enc1PosX; }
            set
            {
                _enc1PosX = value;
                OnPropertyChanged("Enc1PosX");
            }
        }

        public double Enc1PosY
        {
            get { return _enc1PosY; }
            set
            {
                _enc1PosY = value;
                OnPropertyChanged("Enc1PosY");
            }
        }

        public double Enc2PosX
        {
            get { return _enc2PosX; }
            set
            {
                _enc2PosX = value;
                OnPropertyChanged("Enc2PosX");
            }
        }

        public double Enc2PosY
        {
            get { return _enc2PosY; }
            set
            {
                _enc2PosY = value;
                OnPropertyChanged("Enc2PosY");
            }
        }


        public double Enc3PosX
        {
            get { return _enc3PosX; }
            set
            {
                _enc3PosX = value;
                OnPropertyChanged("Enc3PosX");
            }
        }

        public double Enc3PosY
        {
            get { return _enc3PosY; }
            set
            {
                _enc3PosY = value;
                OnPropertyChanged("Enc3PosY");
            }
        }



        public double LaserPosX
        {
            get { return _laserPosX; }
            set
            {
                _laserPosX = value;
                OnPropertyChanged("LaserPosX");
            }
        }

        public double LaserPosY
        {
            get { return _laserPosY; }
            set
            {
                _laserPosY = value;
                OnPropertyChanged("LaserPosY");
            }
        }

        public double LasBeginPosX
        {
            get { return _lasBeginPosX; }
            set
            {
                _lasBeginPosX = value;
                OnPropertyChanged("LasBeginPosX");
            }
        }

        public double LasBeginPosY
        {
            get { return _lasBeginPosY; }
            set
            {
                _lasBeginPosY = value;
                OnPropertyChanged("LasBeginPosY");
            }
        }



        public double LasEndPosX
        {
            get { return _lasEndPosX; }
            set
            {
                _lasEndPosX = value;
                OnPropertyChanged("LasEndPosX");
            }
        }

        public double LasEndPosY
        {
            get { return _lasEndPosY; }
            set
            {
                _lasEndPosY = value;
                OnPropertyChanged("LasEndPosY");
            }
        }



        public double ObjectPosX
        {
            get { return _objectPosX; }
            set
            {
                _objectPosX = value;
                OnPropertyChanged("ObjectPosX");
            }
        }

        public double ObjectPosY
        {
            get { return _objectPosY; }
            set
            {
                _objectPosY = value;
                OnPropertyChanged("ObjectPosY");
            }
        }


        /// <summary>
        /// Display joint angles in degrees, set by OnMeasurement before the kinematics run and
        /// passed to the DrawArm event.
        /// </summary>
        private double _enc1Angle;
        private double _enc2Angle;
        private double _enc3Angle;
        public double Enc1Angle
        {
            get { return _enc1Angle; }
            set
            {
                _enc1Angle = value;
                OnPropertyChanged("Enc1Angle");
            }
        }

        public double Enc2Angle
        {
            get { return _enc2Angle; }
            set
            {
                _enc2Angle = value;
                OnPropertyChanged("Enc2Angle");
            }
        }

        public double Enc3Angle
        {
            get { return _enc3Angle; }
            set
            {
                _enc3Angle = value;
                OnPropertyChanged("Enc3Angle");
            }
        }
        #endregion

        #region Base Reference Position   
        private double _base_Prim2Sec_X;
        private double _base_Prim2Sec_Y;

        /// <summary>
        /// The saved position of the secondary base in primary-base coordinates, set by
        /// SetupSecondaryBase. TransformPointstoBase uses it together with Base_Prim2Sec_A_Rad.
        /// </summary>
        public double Base_Prim2Sec_X
        {
            get { return Properties.Settings.Default.Base_Prim2Sec_X; }
            set
            {
                Properties.Settings.Default.Base_Prim2Sec_X = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("Base_Prim2Sec_X");
            }
        }

        public double Base_Prim2Sec_Y
        {
            get { return Properties.Settings.Default.Base_Prim2Sec_Y; }
            set
            {
                Properties.Settings.Default.Base_Prim2Sec_Y = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("Base_Prim2Sec_Y");
            }
        }

        /// <summary>
        /// The setter saves the radian value and then assigns the degree property, which saves
        /// again and notifies; the radian property itself raises no change event.
        /// </summary>
        public double Base_Prim2Sec_A_Rad
        {
            get { return Properties.Settings.Default.Base_Prim2Sec_A_Rad; }
            set
            {
                Properties.Settings.Default.Base_Prim2Sec_A_Rad = value;
                Properties.Settings.Default.Save();
                Base_Prim2Sec_A_Deg = Base_Prim2Sec_A_Rad / RadPerDegree;
            }
        }

        /// <summary>
        /// Written only through Base_Prim2Sec_A_Rad in the shown code, and kept so bindings can
        /// show the angle in degrees.
        /// </summary>
        public double Base_Prim2Sec_A_Deg
        {
            get { return Properties.Settings.Default.Base_Prim2Sec_A_Deg; }
            set
            {
                Properties.Settings.Default.Base_Prim2Sec_A_Deg = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("Base_Prim2Sec_A_Deg");
            }
        }
        #endregion

        #region Graph Arm
        /// <summary>
        /// Line-segment endpoints for drawing the arm, replaced as whole collections by
        /// CreateArmTable.
        /// </summary>
        private ObservableCollection<Point> _encoder1;
        private ObservableCollection<Point> _encoder2;
        private ObservableCollection<Point> _encoder3;
        private ObservableCollection<Point> _laserBegin;
        private ObservableCollection<Point> _laserEnd;

        public bool GraphEnabled
        {
            get { return _graphEnabled; }
            set
            {
                _graphEnabled = value;
                OnPropertyChanged("GraphEnabled");
            }
        }

        public ObservableCollection<Point> Encoder1
        {
            get { return _encoder1; }
            set
            {
                _encoder1 = value;
                OnPropertyChanged("Encoder1");
            }
        }

        public ObservableCollection<Point> Encoder2
        {
            get { return _encoder2; }
            set
            {
                _encoder2 = value;
                OnPropertyChanged("Encoder2");
            }
        }

        public ObservableCollection<Point> Encoder3
        {
            get { return _encoder3; }
            set
            {
                _encoder3 = value;
                OnPropertyChanged("Encoder3");
            }
        }

        public ObservableCollection<Point> LaserBegin
        {
            get { return _laserBegin; }
            set
            {
                _laserBegin = value;
                OnPropertyChanged("LaserBegin");
            }
        }

        public ObservableCollection<Point> LaserEnd
        {
            get { return _laserEnd; }
            set
            {
                _laserEnd = value;
                OnPropertyChanged("LaserEnd");
            }
        }
        #endregion

        #region Circle/Line
        private DataTable _circleData;
        private DataTable _lineData;
        private DataTable _savGolData;
        private DataTable _rawData;
        /// <summary>
        /// CircleData and LineData hold the nominal outline rebuilt by CircleDataTable and
        /// LineDataTable; each call replaces the table object.
        /// </summary>
        public DataTable CircleData
        {
            get { return _circleData; }
            set
            {
                _circleData = value;
                OnPropertyChanged("CircleData");
            }
        }

        public DataTable LineData
        {
            get { return _lineData; }
            set
            {
                _lineData = value;
                OnPropertyChanged("LineData");
            }
        }

        public DataTable SavGolData
        {
            get { return _savGolData; }
            set
            {
                _savGolData = value;
                OnPropertyChanged("SavGolData");
            }
        }

        public DataTable RawData
        {
            get { return _rawData; }
            set
            {
                _rawData = value;
                OnPropertyChanged("RawData");
            }
        }
        /// <summary>
        /// The nominal circle for the scan being recorded. CircleDataTable draws it, and SaveCircle
        /// writes it into the file header and into AllCirclesData.
        /// </summary>
        private double _circleX;
        private double _circleY;
        private double _circleR;
        public string CircleName
        {
            get { return _circleName; }
            set
            {
                _circleName = value;
                OnPropertyChanged("CircleName");
            }
        }

        public double nCircleX
        {
            get { return _circleX; }
            set
            {
                _circleX = value;
                OnPropertyChanged("nCircleX");
            }
        }

        public double nCircleY
        {
            get { return _circleY; }
            set
            {
                _circleY = value;
                OnPropertyChanged("nCircleY");
            }
        }

        public double nCircleR
        {
            get { return _circleR; }
            set
            {
                _circleR = value;
                OnPropertyChanged("nCircleR");
            }

        }
        /// <summary>
        /// The nominal line for the scan being recorded. SaveLine stores nLineWidth as the line's X
        /// and nLineHeight as its Y, and FitLine picks its branch by which of these is zero.
        /// </summary>
        private double _lineHeight;
        private double _lineWidth;
        public string LineName
        {
            get { return _lineName; }
            set
            {
                _lineName = value;
                OnPropertyChanged("LineName");
            }
        }

        public double nLineHeight
        {
            get { return _lineHeight; }
            set
            {
                _lineHeight = value;
                OnPropertyChanged("nLineHeight");
            }
        }

        public double nLineWidth
        {
            get { return _lineWidth; }
            set
            {
                _lineWidth = value;
                OnPropertyChanged("nLineWidth");
            }
        }
        #endregion

        private string _armbase;
        /// <summary>
        /// Holds the ToString text of an Arm.Bases value and is compared as a string in
        /// FindXY_Single and TransformToActiveBase. The equality check skips notifications when the
        /// base does not change between samples.
        /// </summary>
        public string ArmBase
        {
            get { return _armbase; }
            set
            {
                if (_armbase != value)
                {
                    _armbase = value;
                    OnPropertyChanged("ArmBase");
                }
            }
        }

        public double DeltaXA
        {
            get { return _deltaXA; }
            set
            {
                _deltaXA = value;
                OnPropertyChanged("DeltaXA");
            }
        }

        public double DeltaYA
        {
            get { return _deltaYA; }
            set
            {
                _deltaYA = value;
                OnPropertyChanged("DeltaYA");
            }
        }

        public double AlphaA
        {
            get { return _alphaA; }
            set
            {
                _alphaA = value;
                OnPropertyChanged("AlphaA");
            }
        }

        #endregion

        private string _referenceDate;
        /// <summary>
        /// Stored only in settings; SetupSecondaryBase stamps it, and LoadEncoderAngles copies it
        /// from a base file.
        /// </summary>
        public string ReferenceDate
        {
            get { return Properties.Settings.Default.ReferenceDate; }
            set
            {
                Properties.Settings.Default.ReferenceDate = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("ReferenceDate");
            }
        }

        /// <summary>
        /// Base IDs are stored as doubles because they are compared with Measurement.BaseID.
        /// BaseInformationUpdate sets both at once.
        /// </summary>
        public double ID_PrimaryBase
        {
            get { return Properties.Settings.Default.ID_PrimaryBase; }
            set
            {
                Properties.Settings.Default.ID_PrimaryBase = value;
                Properties.Settings.Default.Save();
            }
        }

        public double ID_SecondaryBase
        {
            get { return Properties.Settings.Default.ID_SecondaryBase; }
            set
            {
                Properties.Settings.Default.ID_SecondaryBase = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Not raised to bindings; LoadEncoderAngles sets it when a base file has its base ID rows.
        /// </summary>
        public bool HasBaseReferenceInformation
        {
            get { return hasBaseReferenceInfomation; }
            set { hasBaseReferenceInfomation = value; }
        }

        #region Calibration        
        /// <summary>
        /// Starts true. Calibrate sets it false for the duration of a run and true again on exit,
        /// including after an exception, both through the dispatcher because Calibrate runs on a
        /// worker task.
        /// </summary>
        private bool _calibrationDone = true;
        public bool CalibrationDone
        {
            get { return _calibrationDone; }
            set
            {
                _calibrationDone = value;
                OnPropertyChanged("CalibrationDone");
            }
        }

        /// <summary>
        /// ObjectPosition receives live points when GraphEnabled is set, NominalPosition the
        /// outline from CircleDataTable or LineDataTable, and ContourPoints the output of the point
        /// filter.
        /// </summary>
        private ObservableCollection<Point> _objectPosition = new AsyncObservableCollection<Point>();
        private ObservableCollection<Point> _nominalPosition = new AsyncObservableCollection<Point>();
        private ObservableCollection<Point> _contourPoints = new AsyncObservableCollection<Point>();

        public ObservableCollection<Point> ObjectPosition
        {
            get { return _objectPosition; }
            set
            {
                _objectPosition = value;
                OnPropertyChanged("ObjectPosition");
            }
        }

        public ObservableCollection<Point> NominalPosition
        {
            get { return _nominalPosition; }
            set
            {
                _nominalPosition = value;
                OnPropertyChanged("NominalPosition");
            }
        }
        public ObservableCollection<Point> ContourPoints
        {
            get { return _contourPoints; }
            set
            {
                _contourPoints = value;
                OnPropertyChanged("ContourPoints");
            }
        }

        #region Triangular Position

        private double _baseTriangleX = 480;
        private double _baseTriangleY;
        /// <summary>
        /// The x coordinate of the triangle reference point on the primary x axis.
        /// Calculate_FineEncoderOffsets_FromTriangularPosition and DoRunT use it, and
        /// ReadyToCalculateOffsets rejects 0.
        /// </summary>
        public double BaseTriangleX
        {
            get { return Properties.Settings.Default.BaseTriangleX; }
            set
            {
                Properties.Settings.Default.BaseTriangleX = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("BaseTriangleX");
            }
        }

        public double BaseTriangleY
        {
            get { return Properties.Settings.Default.BaseTriangleY; }
            set
            {
                Properties.Settings.Default.BaseTriangleY = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("BaseTriangleY");
            }
        }

        private double _secondBaseOffsetPosX;
        private double _secondBaseOffsetPosY;
        private double _secondBasePosX;
        private double _secondBasePosY;

        /// <summary>
        /// Written by ForwardKinematics on every call and by DoRunT. These four values raise no
        /// change notifications.
        /// </summary>
        public double SecondBaseOffsetPosX
        {
            get
            {
                return _secondBaseOffsetPosX;
            }
            set
            {
                _secondBaseOffsetPosX = value;
            }
        }


        public double SecondBaseOffsetPosY
        {
            get
            {
                return _secondBaseOffsetPosY;
            }
            set
            {
                _secondBaseOffsetPosY = value;
            }
        }


        public double SecondBasePosX
        {
            get
            {
                return _secondBasePosX;
            }
            set
            {
                _secondBasePosX = value;
            }
        }



        public double SecondBasePosY
        {
            get
            {
                return _secondBasePosY;
            }
            set
            {
                _secondBasePosY = value;
            }
        }





        /// <summary>
        /// The triangle pose result from CalculateTrianglePos, saved to settings: where the
        /// secondary-base point lands and the summed arm angle.
        /// </summary>
        public double Triangle_X
        {
            get { return Properties.Settings.Default.Triangle_X; }
            set
            {
                Properties.Settings.Default.Triangle_X = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("Triangle_X");
            }
        }

        public double Triangle_Y
        {
            get { return Properties.Settings.Default.Triangle_Y; }
            set
            {
                Properties.Settings.Default.Triangle_Y = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("Triangle_Y");
            }
        }

        /// <summary>
        /// Like Base_Prim2Sec_A_Rad, the setter notifies only through the degree property.
        /// </summary>
        public double Triangle_A_Rad
        {
            get { return Properties.Settings.Default.Triangle_A_Rad; }
            set
            {
                Properties.Settings.Default.Triangle_A_Rad = value;
                Properties.Settings.Default.Save();
                Triangle_A_Deg = Triangle_A_Rad / RadPerDegree;
            }
        }

        public double Triangle_A_Deg
        {
            get { return Properties.Settings.Default.Triangle_A_Deg; }
            set
            {
                Properties.Settings.Default.Triangle_A_Deg = value;
                Properties.Settings.Default.Save();
                OnPropertyChanged("Triangle_A_Deg");
            }
        }

        #endregion

        #region Point Filter

        /// <summary>
        /// WindowLength is the step between contour points and the half-width of the weighting
        /// window. WindowThreshold is a search diameter, so 3.5 gives a 1.75 radius. PointThreshold
        /// is the minimum point count for a cloud to count.
        /// </summary>
        private double _windowLength = 0.5;
        private double _windowThreshold = 3.5;
        private double _pointThreshold = 5;

        public double WindowLength
        {
            get { return _windowLength; }
            set
            {
                _windowLength = value;
                OnPropertyChanged("WindowLength");
            }
        }

        public double WindowThreshold
        {
            get { return _windowThreshold; }
            set
            {
                _windowThreshold = value;
                OnPropertyChanged("WindowThreshold");
            }
        }

        public double PointThreshold
        {
            get { return _pointThreshold; }
            set
            {
                _pointThreshold = value;
                OnPropertyChanged("PointThreshold");
            }
        }
        #endregion
        #endregion
        #region CircleLine Errors

        /// <summary>
        /// Errors start at 100, so the UI shows a large error before the first run. The getters
        /// round to six decimals, so TrackCalibError and the convergence test in Calibrate see
        /// rounded values.
        /// </summary>
        private double _totalCircError = 100;
        private double _totalRadError = 100;
        private double _totalLocError = 100;

        /// <summary>
        /// The Sum* errors accumulate per element during GenerateCircleData and FitLine. Because
        /// each += reads the rounded getter, every partial sum is rounded to six decimals.
        /// </summary>
        private double _sumCircError = 100;
        private double _sumRadError = 100;
        private double _sumLocError = 100;

        public double TotalCircError
        {
            get { return Math.Round(_totalCircError, 6); }
            set
            {
                _totalCircError = value;
                OnPropertyChanged("TotalCircError");
            }

        }

        public double TotalRadError
        {
            get { return Math.Round(_totalRadError, 6); }
            set
            {
                _totalRadError = value;
                OnPropertyChanged("TotalRadError");
            }

        }

        public double TotalLocError
        {
            get { return Math.Round(_totalLocError, 6); }
            set
            {
                _totalLocError = value;
                OnPropertyChanged("TotalLocError");
            }

        }

        public double SumCircError
        {
            get { return Math.Round(_sumCircError, 6); }
            set
            {
                _sumCircError = value;
                OnPropertyChanged("SumCircError");
            }

        }

        public double SumRadError
        {
            get { return Math.Round(_sumRadError, 6); }
            set
            {
                _sumRadError = value;
                OnPropertyChanged("SumRadError");
            }

        }

        public double SumLocError
        {
            get { return Math.Round(_sumLocError, 6); }
            set
            {
                _sumLocError = value;
                OnPropertyChanged("SumLocError");
            }

        }
        #endregion

        #endregion

        #endregion

        #region Calibration - Circle | Lines
        /// <summary>
        /// The nominal circle and line scans that calibration fits against. The Load*Scans methods
        /// replace them, and SaveCircle and SaveLine replace an entry with the same name.
        /// </summary>
        public List<Circle> AllCirclesData = new List<Circle>();
        public List<Line> AllLinesData = new List<Line>();

        /// <summary>
        /// Rebuilt from scratch by every GenerateCircleData and FitLine call, so after a run they
        /// hold the results of the last pass.
        /// </summary>
        private ObservableCollection<Circle> _allCircleAfterCalibration = new AsyncObservableCollection<Circle>();
        private ObservableCollection<Line> _allLinesAfterCalibration = new AsyncObservableCollection<Line>();
        public ObservableCollection<Circle> AllCircleAfterCalibration
        {
            get { return _allCircleAfterCalibration; }
            set
            {
                _allCircleAfterCalibration = value;
                OnPropertyChanged("AllCircleAfterCalibration");
            }
        }

        public ObservableCollection<Line> AllLinesAfterCalibration
        {
            get { return _allLinesAfterCalibration; }
            set
            {
                _allLinesAfterCalibration = value;
                OnPropertyChanged("AllLinesAfterCalibration");
            }
        }
        #endregion
        #region Private/Internal Variables

        /// <summary>
        /// FindXY_Single uses these to thin out work: countArm reaches 2 on every second processed
        /// sample, which triggers the arm drawing.
        /// </summary>
        private int countArm = 0;
        private int countXY = 0;
        /// <summary>
        /// Live recording lines in the form "e1,e2,e3,las,x,y", appended under writeLock.
        /// </summary>
        public List<string> Csv = new List<string>();
        private object writeLock = new object();
        private object measurementLock = new object();

        //calibration
        internal object ObjPosLock = new object();
        /// <summary>
        /// Parallel per-sample lists, all indexed alike: live recording fills them in
        /// FindXY_Single, and Calibrate refills them from the loaded scans, circles first and then
        /// lines.
        /// </summary>
        private List<double> E1_Rad = new List<double>(50000);
        private List<double> E2_Rad = new List<double>(50000);
        private List<double> E3_Rad = new List<double>(50000);
        private List<double> L = new List<double>(50000);

        /// <summary>
        /// Live object positions in the active base frame, written out by SaveCircle and SaveLine
        /// next to the raw readings.
        /// </summary>
        private List<double> X = new List<double>(50000);
        private List<double> Y = new List<double>(50000);

        /// <summary>
        /// Nominal target points for every sample of every circle and then every line, in the same
        /// order as E1_Rad. A target of 0 marks an excluded outlier, and DoRunD and DoRunO leave
        /// its rows empty.
        /// </summary>
        private List<double> nX = new List<double>(50000);
        private List<double> nY = new List<double>(50000);

        /// <summary>
        /// Nominal targets for the element currently being processed. They are cleared per element
        /// and hold one entry per sample, so index i lines up with the element's samples.
        /// </summary>
        private List<double> X_fit = new List<double>(50000);
        private List<double> Y_fit = new List<double>(50000);

        /// <summary>
        /// The X and Y columns stored in the scan files, reported as the before-calibration
        /// positions in SaveCalibration.
        /// </summary>
        private List<double> X_init = new List<double>(50000);
        private List<double> Y_init = new List<double>(50000);

        /// <summary>
        /// Error history, one entry per calibration round; the loop in Calibrate stops once it
        /// holds 100 entries.
        /// </summary>
        private List<double> CalibCircErrorList = new List<double>();
        private List<double> CalibLocErrorList = new List<double>();
        private List<double> CalibRadErrorList = new List<double>();

        /// <summary>
        /// The result of GetBestFitCircle, shared with EliminateOutliers and UpdateListOfCircleData
        /// for the current circle.
        /// </summary>
        private double FitCircleCenterX = 0;
        private double FitCircleCenterY = 0;
        private double FitCircleRadius = 0;
        private double NumberOfOutliers = 0;
        private double NumberOfPoints = 0;
        /// <summary>
        /// One flag per sample of the current circle, 1 for an outlier and 0 for a kept point.
        /// GetBestFitCircle and DetermineNominalPoints skip the flagged samples.
        /// </summary>
        private List<int> CurrentOutliers = new List<int>();
        private double ElementFitError = 0;
        /// <summary>
        /// Gates the display copies in the position setters. FindXY_List turns it off while
        /// replaying and back on at the end.
        /// </summary>
        private bool DisplayUpdate = false;

        /// <summary>
        /// A shared sample count that many loops use as their bound (FindXY_List, GetBestFitCircle,
        /// EliminateOutliers, SaveCircle), so callers must set it to the current element's sample
        /// count first. Live recording increments it per accepted sample.
        /// </summary>
        private int NumPoints;
        /// <summary>
        /// The sample total over all circles and lines, reset by GenerateCircleData and extended by
        /// GenerateLineData. It sizes the solver matrices and the report rows.
        /// </summary>
        private int TotalPoints;
        /// <summary>
        /// The arm origin passed to drawing events: (B0, 0) on the primary base, or the secondary
        /// base position.
        /// </summary>
        private double OriginX = 0;
        private double OriginY = 0;
        /// <summary>
        /// Request flags set from outside; OnMeasurement and FindXY_Single consume the next sample
        /// for that request and then clear the flag.
        /// </summary>
        public bool FirstRun = true;
        public bool RecordTrianglePos = false;
        public bool RecordFoldedPos = false;
        public bool TakeBaseReference = false;
        public bool TakeHomePosition = false;

        /// <summary>
        /// Starting folders for the pose and base file dialogs, exposed through
        /// LoadedCalibrationPath and LoadedBasePath.
        /// </summary>
        private string loadedcalibrationpath = CalvoMex.Data.Settings.AppFullPath + "\\Calibration\\";
        private string loadedBasePath = CalvoMex.Data.Settings.AppFullPath + "\\Bases\\";

        //point filter
        private List<FilteringPoint> RawPoints = new List<FilteringPoint>();
        /// <summary>
        /// Per-section state of the contour tracer: SectionContourPoints[0] is the seed of the
        /// current direction, and SectionPredictedPoints feeds the heading logic in GetSlope.
        /// </summary>
        private List<Point> SectionContourPoints = new List<Point>();
        private List<Point> SectionPredictedPoints = new List<Point>();
        private List<double> SectionSlopes = new List<double>();
        /// <summary>
        /// StartPoint is the seed of the current section. upDonePoint is the last contour point of
        /// the Up pass, which the Down pass uses as a second stopping target.
        /// </summary>
        private Point StartPoint = new Point(0, 0);
        private Point upDonePoint = new Point(0, 0);
        /// <summary>
        /// UpDone is read by CheckForCompletionLoop during the Down pass to decide whether the end
        /// of the Up pass also counts as a stop.
        /// </summary>
        private bool UpDone = false;
        private bool DownDone = false;
        /// <summary>
        /// Counts sparse steps across sections and directions. It resets only when it triggers an
        /// end in FindNextContourPointAndReturnWhetherDone.
        /// </summary>
        private int FinalPoints = 1;
        /// <summary>
        /// Counts near-stationary steps. It is not reset on normal steps, so hang counts carry over
        /// between sections.
        /// </summary>
        private int loopHangCount = 0;
        #endregion

        #region Events
        public event EventHandler<CalvoMex.EZAnything.ErrorEventArgs> Error;
        /// <summary>
        /// Errors are reported through this event rather than thrown; when nothing is subscribed,
        /// the message is dropped.
        /// </summary>
        internal void OnError(string title, string message)
        {
            Error?.Invoke(this, new CalvoMex.EZAnything.ErrorEventArgs(message, title, null));
        }

        public event EventHandler<MeasurementXYEventArgs> MeasurementXY;
        internal void OnMeasurementXY(double x, double y)
        {
            MeasurementXY?.Invoke(this, new MeasurementXYEventArgs(x, y));
        }

        public event EventHandler<MeasurementArmEventArgs> MeasurementArm;
        internal void OnMeasurementArm(DrawArm arm)
        {
            MeasurementArm?.Invoke(this, new MeasurementArmEventArgs(arm));
        }

        public event EventHandler<MeasurementBaseEventArgs> MeasurementBase;
        /// <summary>
        /// Carries the arm joints, the secondary-base offset and position, and the base angle in
        /// degrees after a base reference is set.
        /// </summary>
        internal void OnMeasurementBase(double ox, double oy, double e1x, double e1y, double e2x, double e2y, double e3x, double e3y, double baseBeginx, double baseBeginy, double baseEndx, double baseEndy, double baseAngle)
        {
            MeasurementBase?.Invoke(this, new MeasurementBaseEventArgs(ox, oy, e1x, e1y, e2x, e2y, e3x, e3y, baseBeginx, baseBeginy, baseEndx, baseEndy, baseAngle));
        }

        public event EventHandler<string> CalibDate;
        /// <summary>
        /// Raised from the CalibrationDate setter on every assignment, including when a file is
        /// loaded.
        /// </summary>
        internal void OnCalibDate(string date)
        {
            CalibDate?.Invoke(this, date);
        }

        /// <summary>
        /// Carries the text built by GetFilteredPointsMessage after each FilterPoints run.
        /// </summary>
        public event EventHandler<string> FilteredPoints;
        #endregion

        #region Private/Internal Functions

        /// <summary>
        /// Marks the given ID as primary and derives the other: ID 0 gives secondary 1, and any
        /// other ID gives secondary 0, so ID 3 gives primary 3 and secondary 0.
        /// </summary>
        public void BaseInformationUpdate(double baseID)
        {
            ID_PrimaryBase = baseID;
            ID_SecondaryBase = baseID == 0 ? 1 : 0;
        }

        /// <summary>
        /// Clears the live buffers before a new scan; Csv and the lists used only by calibration
        /// are left as they are.
        /// </summary>
        public void RefreshVariables()
        {
            ObjectPosition.Clear();
            X.Clear(); Y.Clear();
            NumPoints = 0;
            E1_Rad.Clear();
            E2_Rad.Clear();
            E3_Rad.Clear();
            L.Clear();
        }

        /// <summary>
        /// Loads the saved arm values into the working set so measurements use them.
        /// </summary>
        public void TakeArmValues()
        {
            B0 = B0_arm;
            D0 = D0_arm;
            D1 = D1_arm;
            D2 = D2_arm;
            DL1 = DL1_arm;
            DL2 = DL2_arm;
            DT1 = DT1_arm;
            DT2 = DT2_arm;
            O1Rad = O1Rad_arm;
            O2Rad = O2Rad_arm;
            O3Rad = O3Rad_arm;
            O3Rad_T = O3Rad_T_arm;
            // A zero T offset means no separate value was stored, so the joint 3 offset is reused
            // for the secondary-base point.
            if (O3Rad_T == 0)
            {
                O3Rad_T = O3Rad;
            }
        }
        /// <summary>
        /// Writes factory distances and zero offsets into the saved initial values; each setter
        /// saves settings on its own.
        /// </summary>
        public void ResetInitialValues()
        {
            B0_init = 0;
            D0_init = 82.12;
            D1_init = 300;
            D2_init = 250.05;
            DL1_init = 2.46;
            DL2_init = 79.12;
            DT1_init = -2.62;
            DT2_init = 82.12;
            O1Rad_init = 0;
            O2Rad_init = 0;
            O3Rad_init = 0;
            O3Rad_T_init = 0;
        }
        /// <summary>
        /// Same copy as TakeArmValues but from the initial (before calibration) set, so FK runs
        /// with the uncalibrated model.
        /// </summary>
        public void TakeInitValues()
        {
            B0 = B0_init;
            D0 = D0_init;
            D1 = D1_init;
            D2 = D2_init;
            DL1 = DL1_init;
            DL2 = DL2_init;
            DT1 = DT1_init;
            DT2 = DT2_init;
            O1Rad = O1Rad_init;
            O2Rad = O2Rad_init;
            O3Rad = O3Rad_init;
            O3Rad_T = O3Rad_T_init;
            if (O3Rad_T == 0)
            {
                O3Rad_T = O3Rad;
            }
        }

        /// <summary>
        /// Zeroes both the working and initial sets, the triangle pose and the totals. The initial
        /// and triangle setters persist the zeros to settings.
        /// </summary>
        private void ClearAllVariables()
        {
            D0 = 0;
            D1 = 0;
            D2 = 0;
            DL1 = 0;
            DL2 = 0;
            DT1 = 0;
            DT2 = 0;
            O1Rad = 0;
            O2Rad = 0;
            O3Rad = 0;
            O3Rad_T = 0;
            B0 = 0;
            B0_init = 0;
            D0_init = 0;
            D1_init = 0;
            D2_init = 0;
            DL1_init = 0;
            DL2_init = 0;
            DT1_init = 0;
            DT2_init = 0;
            O1Rad_init = 0;
            O2Rad_init = 0;
            O3Rad_init = 0;
            O3Rad_T_init = 0;
            AllCircleAfterCalibration.Clear();
            Triangle_X = 0;
            Triangle_Y = 0;
            Triangle_A_Rad = 0;
            TotalCircError = 0;
            TotalRadError = 0;
            TotalLocError = 0;
        }

        /// <summary>
        /// Uses the triangle pose to solve exact joint angles. The arm from encoder 1 to the
        /// secondary-base point and the line to (BaseTriangleX, D0 level) form a triangle with
        /// sides dmin, d1 and d2, and the law of cosines gives its three angles.
        /// </summary>
        public void Calculate_FineEncoderOffsets_FromTriangularPosition(double d0, double d1, double d2, double dt1, double dt2)
        {
            // dmin is the straight distance from encoder 1 to the target, shortened by the dt1/dt2
            // offsets. alpha is the tilt of that line, which is 0 when d0 equals dt2.
            var dmin = Math.Sqrt(Math.Pow(BaseTriangleX - dt1, 2) + Math.Pow(d0 - dt2, 2));
            var alpha = Math.Atan((d0 - dt2) / (BaseTriangleX - dt1));
            // Worked case: dmin 480, d1 300, d2 250 gives theta1 ≈ 26.4°, theta2 ≈ 121.3° and
            // theta3 ≈ 32.3°, which sum to 180°. Lengths that cannot close a triangle push the
            // cosine outside [-1, 1], and Acos returns NaN.
            var theta1 = Math.Acos((Math.Pow(dmin, 2) + Math.Pow(d1, 2) - Math.Pow(d2, 2)) / (2 * dmin * d1));
            var theta2 = Math.Acos((Math.Pow(d1, 2) + Math.Pow(d2, 2) - Math.Pow(dmin, 2)) / (2 * d1 * d2));
            var theta3 = Math.Acos((Math.Pow(dmin, 2) + Math.Pow(d2, 2) - Math.Pow(d1, 2)) / (2 * dmin * d2));

            // Joint 1 is measured from the tilted base line, joint 2 is the inner angle between
            // the links, and joint 3 adds the 90° shift that the triangle sums use elsewhere.
            Triangle_A1Rad = theta1 - alpha;
            Triangle_A2Rad = theta2;
            Triangle_A3Rad = theta3 + alpha + NomFoldedA1Deg * RadPerDegree;
            if (theta1 == double.NaN)
            {
                theta1 = 1;
            }
            // The readings are wrapped into [0, 2π) before subtracting, so the offsets come out as
            // short signed angles.
            double deltaEnc1 = ResolveAngleRads(E1Rad_Triangle);
            double deltaEnc2 = ResolveAngleRads(E2Rad_Triangle);
            double deltaEnc3 = ResolveAngleRads(E3Rad_Triangle);

            // Each offset is the angle that turns the reading into the geometric angle, wrapped
            // into [-π, π]. For example, A1 0.46 and reading 0.30 give O1 0.16.
            O1Rad = SmallestAngleRads( Triangle_A1Rad - deltaEnc1);
            O2Rad = SmallestAngleRads(Triangle_A2Rad - deltaEnc2);
            O3Rad = SmallestAngleRads(Triangle_A3Rad - deltaEnc3);
            // The triangle offset for joint 3 is set equal to O3Rad here; DoRunT derives a
            // separate one later.
            O3Rad_T = O3Rad;
            // These show how far the stored initial offsets are from the triangle solution.
            double offset1 = ResolveAngleRads(E1Rad_Triangle + O1Rad_init);
            double offset2 = ResolveAngleRads(E2Rad_Triangle + O2Rad_init);
            double offset3 = ResolveAngleRads(E3Rad_Triangle + O3Rad_init);
            Delta_O1Deg = SmallestAngleRads(Triangle_A1Rad - offset1)/ RadPerDegree;
            Delta_O2Deg = SmallestAngleRads(Triangle_A2Rad - offset2) / RadPerDegree;
            Delta_O3Deg = SmallestAngleRads(Triangle_A3Rad - offset3) / RadPerDegree;
        }

        /// <summary>
        /// Sets initial offsets so that each folded reading maps to its nominal folded angle. For
        /// example, a joint 1 reading of 1.0 rad gives O1 = 1.5708 - 1.0 = 0.5708 rad, about 32.7°.
        /// </summary>
        public void Calculate_InitialEncoderOffsets_FromFoldedPosition()
        {
            Folded_A1Rad = NomFoldedA1Deg * RadPerDegree;
            Folded_A2Rad = NomFoldedA2Deg * RadPerDegree;
            Folded_A3Rad = NomFoldedA3Deg * RadPerDegree;

            // Assigning the O*Rad_init properties also saves them to settings in degrees.
            O1Rad_init = SmallestAngleRads(Folded_A1Rad - E1Rad_Folded);
            O2Rad_init = SmallestAngleRads(Folded_A2Rad - E2Rad_Folded);
            O3Rad_init = SmallestAngleRads(Folded_A3Rad - E3Rad_Folded);
            // The separate T offset starts equal to the joint 3 offset.
            O3Rad_T_init = O3Rad_init;
        }

        /// <summary>
        /// Promotes the working parameters to the saved initial set, but only if none of the
        /// checked ten is 0 or NaN.
        /// </summary>
        public void UseCalibratedValues()
        {
            bool noInvalidData = true;

            double[] doubleparam = { D0, D1, D2, DL1, DL2, DT1, DT2, O1Rad, O2Rad, O3Rad};

            // Stops at the first bad value, so only one message is raised even if several values
            // fail.
            foreach (double value in doubleparam)
            {
                if (value == 0)
                {
                    OnError("Calibration Error", " Data has to be calibrated first. Missing nominal values in After Calibraion.");
                    noInvalidData = false;
                    break;
                }
                if (value.ToString() == "NaN")
                {
                    OnError("Calibration Error", "Invalid Calibration. Please check the data and calibrate again.");
                    noInvalidData = false;
                    break;
                }
            }

            // B0 is not part of this copy; the joint 3 offset goes into both O3Rad_init and
            // O3Rad_T_init.
            if (noInvalidData)
            {
                D0_init = D0;
                D1_init = D1;
                D2_init = D2;
                DL1_init = DL1;
                DL2_init = DL2;
                DT1_init = DT1;
                DT2_init = DT2;
                O1Rad_init = O1Rad;
                O2Rad_init = O2Rad;
                O3Rad_init = O3Rad;
                O3Rad_T_init = O3Rad;
            }
        }

        /// <summary>
        /// Records where the secondary base is while the arm sits on the primary base, then reports
        /// the arm and base geometry.
        /// </summary>
        public void SetupSecondaryBase(Measurement e)
        {
            // A laser value of -9999 skips the object point; only the joint and secondary-base
            // points are needed.
            ForwardKinematics(e.Encoder1, e.Encoder2, e.Encoder3, -9999);
            Base_Prim2Sec_X = SecondBasePosX;
            Base_Prim2Sec_Y = SecondBasePosY;
            // Each joint angle is wrapped into [0, 2π) before summing, and joint 3 uses the T
            // offset like the secondary-base point in ForwardKinematics.
            double angleE1 = ResolveAngleRads(e.Encoder1 + O1Rad);
            double angleE2 = ResolveAngleRads(e.Encoder2 + O2Rad);
            double angleE3 = ResolveAngleRads(e.Encoder3 + O3Rad_T);
            // The base angle is the summed arm direction minus π/2, wrapped. For example, 1.0 +
            // 2.0 + 3.0 - 1.5708 = 4.429 stays as it is.
            Base_Prim2Sec_A_Rad = ResolveAngleRads(angleE1 + angleE2 + angleE3 - Math.PI / 2);
            // The timestamp format yyMMdd_HHmm is also used in the saved file names.
            ReferenceDate = DateTime.Now.ToString("yyMMdd_HHmm");
            OriginX = B0;
            OriginY = 0;
            // The base angle is passed in degrees.
            OnMeasurementBase(OriginX, OriginY, Enc1Pos.X, Enc1Pos.Y, Enc2Pos.X, Enc2Pos.Y, Enc3Pos.X, Enc3Pos.Y, SecondBaseOffsetPosX, SecondBaseOffsetPosY, Base_Prim2Sec_X, Base_Prim2Sec_Y,Base_Prim2Sec_A_Rad / RadPerDegree);
        }

        /// <summary>
        /// Handles one normal sample: either defines the secondary base, or computes the object
        /// point in the active base frame, buffers it and raises drawing events.
        /// </summary>
        public void FindXY_Single(Measurement e)
        {
            bool validLaserDistance = true;
            // A base-reference request uses this sample only to set up and save the secondary
            // base; no object point is produced.
            if (TakeBaseReference)
            {
                BaseInformationUpdate(e.BaseID);
                ArmBase = Arm.Bases.PrimaryBase.ToString();
                SetupSecondaryBase(e);
                SaveEncoderAngles(e, ArmPosition.Base);
                TakeBaseReference = false;
            }
            else
            {
                // With base IDs known, the sample's BaseID picks the base; any ID other than the
                // primary one counts as secondary.
                if (HasBaseReferenceInformation)
                {
                    ArmBase = e.BaseID == ID_PrimaryBase ? Arm.Bases.PrimaryBase.ToString() : Arm.Bases.SecondaryBase.ToString();
                }
                else
                {
                    ArmBase = Arm.Bases.PrimaryBase.ToString();
                }
                
                // The positions set inside ForwardKinematics update the display copies according
                // to the DisplayUpdate value left by the previous sample.
                ForwardKinematics(e.Encoder1, e.Encoder2, e.Encoder3, e.LaserDistance);
                TransformToActiveBase();
                // countXY is incremented and reset to 0 within the same pass, so the branch below
                // runs for every sample.
                countXY++;
                if (countXY == 1)
                {
                    countArm++;
                    // Same laser window as ForwardKinematics: readings from 0 to 24 inclusive are
                    // kept, and anything else gives no point.
                    if (e.LaserDistance >= 0 && e.LaserDistance <= 24)
                    {
                        // TransformToActiveBase leaves ObjectPos in the arm frame, so the object
                        // point is mapped here, after the range check.
                        if (ArmBase == Arm.Bases.SecondaryBase.ToString()) ObjectPos = TransformPointstoBase(ObjectPos);
                        X.Add(ObjectPos.X);
                        Y.Add(ObjectPos.Y);
                        E1_Rad.Add(e.Encoder1);
                        E2_Rad.Add(e.Encoder2);
                        E3_Rad.Add(e.Encoder3);
                        L.Add(e.LaserDistance);
                        NumPoints++;

                        if (GraphEnabled) CreateObjectTable();

                        // Csv is public, so any other code that reads or clears it should take the
                        // same lock.
                        lock (writeLock)
                        {
                            Csv.Add(
                            string.Format("{0},{1},{2},{3},{4},{5}",
                            e.Encoder1.ToString(),
                            e.Encoder2.ToString(),
                            e.Encoder3.ToString(),
                            e.LaserDistance.ToString(),
                            ObjectPos.X.ToString(),
                            ObjectPos.Y.ToString()));
                        }
                    }
                    else
                    {
                        // The sentinel point is still drawn in the arm event below, but
                        // OnMeasurementXY is skipped.
                        validLaserDistance = false;
                        ObjectPos = new Point(-9999, -9999);
                    }


                    // The arm is drawn on every second sample. DisplayUpdate then stays true for
                    // the next sample, so its position setters refresh the bound X/Y values once
                    // per pair.
                    if (countArm == 2)
                    {
                        DisplayUpdate = true;
                        OnMeasurementArm(new DrawArm
                        (Enc1Angle, Enc2Angle, Enc3Angle, e.LaserDistance, OriginX, OriginY,
                        Enc1Pos.X, Enc1Pos.Y, Enc2Pos.X, Enc2Pos.Y, Enc3Pos.X, Enc3Pos.Y, LasOffsetPos.X,
                        LasOffsetPos.Y, LasEndPos.X, LasEndPos.Y, ObjectPos.X, ObjectPos.Y));
                        countArm = 0;
                    }
                    else
                    {
                        DisplayUpdate = false;
                    }

                    // Listeners get a point only for an in-range laser reading.
                    if (validLaserDistance) OnMeasurementXY(ObjectPos.X, ObjectPos.Y);
                    countXY = 0;
                }
                else
                {
                    DisplayUpdate = false;
                }
            }
        }

        /// <summary>
        /// Maps a point from the secondary base frame into primary coordinates: it rotates by the
        /// base angle plus π, mirrors x, then shifts by the base position. With angle 0 and base
        /// (100, 50), (10, 5) becomes (110, 45), and (0, 0) lands on the base position.
        /// </summary>
        private Point TransformPointstoBase(Point A_Pnt)
        {
            // Rotation by angle θ = A + π, written with the sine terms in the order of an inverse
            // rotation.
            double x1 = A_Pnt.X * Math.Cos(Base_Prim2Sec_A_Rad + Math.PI) + A_Pnt.Y * Math.Sin(Base_Prim2Sec_A_Rad + Math.PI);
            double y1 = -A_Pnt.X * Math.Sin(Base_Prim2Sec_A_Rad + Math.PI) + A_Pnt.Y * Math.Cos(Base_Prim2Sec_A_Rad + Math.PI);
            // Negating x1 mirrors the rotated point before the shift.
            double xPrime_1 = -x1 + Base_Prim2Sec_X;
            double yPrime_1 = y1 + Base_Prim2Sec_Y;

            return new Point(xPrime_1, yPrime_1);
        }

        /// <summary>
        /// The entry point for each encoder sample. A pending triangle or folded request takes the
        /// sample as a reference pose; otherwise the sample is measured.
        /// </summary>
        public void OnMeasurement(object sender, Measurement e)
        {
            // Checked before RecordFoldedPos, so if both flags are set only the triangle pose is
            // recorded on this sample.
            if (RecordTrianglePos)
            {
                E1Rad_Triangle = e.Encoder1;
                E2Rad_Triangle = e.Encoder2;
                E3Rad_Triangle = e.Encoder3;
                // The offsets are recomputed only when the pose file was written. The flag is
                // cleared in any case, and only after SaveEncoderAngles has read it.
                if (SaveEncoderAngles(e, ArmPosition.Triangle))
                {
                    Calculate_FineEncoderOffsets_FromTriangularPosition(D0_init, D1_init, D2_init, DT1_init, DT2_init);
                }
                RecordTrianglePos = false;
            }
            else if (RecordFoldedPos)
            {
                E1Rad_Folded = e.Encoder1;
                E2Rad_Folded = e.Encoder2;
                E3Rad_Folded = e.Encoder3;
                if (SaveEncoderAngles(e, ArmPosition.Folded)) Calculate_InitialEncoderOffsets_FromFoldedPosition();
                RecordFoldedPos = false;
            }
            else
            {
                // Display angles in degrees are wrapped by ResolveAngle, and joint 1 then gets the
                // 90° shift. For example, a reading of 1 rad with O1Deg 0 gives 57.296 + 90 =
                // 147.296.
                Enc1Angle = ResolveAngle(e.Encoder1 / RadPerDegree + O1Deg) + NomFoldedA1Deg;
                Enc2Angle = ResolveAngle(e.Encoder2 / RadPerDegree + O2Deg);
                Enc3Angle = ResolveAngle(e.Encoder3 / RadPerDegree + O3Deg);
                FindXY_Single(e);
            }
        }
        /// <summary>
        /// Takes a saved folded pose from a file chosen by the user and recomputes the initial
        /// offsets from it.
        /// </summary>
        public void LoadFoldedSetup()
        {
            if (LoadEncoderAngles(ArmPosition.Folded))
            {
                Calculate_InitialEncoderOffsets_FromFoldedPosition();
            }
        }

        /// <summary>
        /// Takes a saved triangle pose, solves the fine offsets from the initial lengths and stores
        /// them as the new initial offsets. The T initial offset is left as it was.
        /// </summary>
        public void LoadTriangleSetup()
        {
            if (LoadEncoderAngles(ArmPosition.Triangle))
            {
                Calculate_FineEncoderOffsets_FromTriangularPosition(D0_init, D1_init, D2_init, DT1_init, DT2_init);
                // Writing the O*Rad_init properties also saves them to settings.
                O1Rad_init = O1Rad;
                O2Rad_init = O2Rad;
                O3Rad_init = O3Rad;

            }
        }
        /// <summary>
        /// Builds the arm chain in the primary frame. Joint angles accumulate, each link is laid
        /// along the running angle, and every point is assigned through its property so the display
        /// copies follow DisplayUpdate.
        /// </summary>
        private void ForwardKinematics(double e1_Rad, double e2_Rad, double e3_Rad, double las)
        {
            // Cumulative angles: angleE2 includes joint 1, and angleE3 includes joints 1 and 2.
            // angleE3_t differs only by using the T offset.
            double angleE1 = e1_Rad + O1Rad;
            double angleE2 = angleE1 + e2_Rad + O2Rad;
            double angleE3 = angleE2 + e3_Rad + O3Rad;
            double angleE3_t = angleE2 + e3_Rad + O3Rad_T;

            double x, y;

            (x, y) = (B0, 0);
            (x, y) = (x, y + D0);
            // Encoder 1 sits D0 straight above (B0, 0).
            Enc1Pos = new Point(x, y);
            (x, y) = (Enc1Pos.X + Math.Cos(angleE1) * D1, Enc1Pos.Y + Math.Sin(angleE1) * D1);
            // Worked case: B0 0, D0 80, zero offsets and a joint 1 reading of π/2 with D1 300 put
            // encoder 1 at (0, 80) and encoder 2 at (0, 380).
            Enc2Pos = new Point(x, y);
            (x, y) = (Enc2Pos.X - Math.Cos(angleE2) * D2, Enc2Pos.Y - Math.Sin(angleE2) * D2);
            // The second link is subtracted. Continuing the example, a joint 2 reading of π/2
            // makes angleE2 π, so D2 250 puts encoder 3 at (250, 380).
            Enc3Pos = new Point(x, y);
            (x, y) = (Enc3Pos.X - Math.Sin(angleE3) * DL1, Enc3Pos.Y + Math.Cos(angleE3) * DL1);
            // DL1 is laid along (-sin, cos), which is the last link's direction turned by +90°.
            LasOffsetPos = new Point(x, y);
            (x, y) = (LasOffsetPos.X + Math.Cos(angleE3) * DL2, LasOffsetPos.Y + Math.Sin(angleE3) * DL2);
            // DL2 runs along the last link's direction.
            LasEndPos = new Point(x, y);
            // The object point lies the laser reading plus a fixed 25 further along the same
            // direction; outside 0 to 24 it is set to (-9999, -9999).
            if (las >= 0 && las <= 24)
            {
                (x, y) = (LasEndPos.X + Math.Cos(angleE3) * (las + 25), LasEndPos.Y + Math.Sin(angleE3) * (las + 25));
                ObjectPos = new Point(x, y);
            }
            else
            {
                ObjectPos = new Point(-9999, -9999);
            }

            // The secondary-base point is built on every call with the same across-then-along
            // pattern as the laser head, but using DT1, DT2 and the T angle.
            SecondBaseOffsetPosX = Enc3Pos.X - Math.Sin(angleE3_t) * DT1;
            SecondBaseOffsetPosY = Enc3Pos.Y + Math.Cos(angleE3_t) * DT1;

            SecondBasePosX = SecondBaseOffsetPosX + Math.Cos(angleE3_t) * DT2;
            SecondBasePosY = SecondBaseOffsetPosY + Math.Sin(angleE3_t) * DT2;


        }

        /// <summary>
        /// Must run after ForwardKinematics. On the secondary base it maps the joint and laser
        /// points into primary coordinates and moves the drawing origin to the stored base
        /// position; otherwise the origin is (B0, 0).
        /// </summary>
        private void TransformToActiveBase()
        {
            // The choice depends on the ArmBase string set by FindXY_Single for the current
            // sample.
            if (ArmBase == Arm.Bases.SecondaryBase.ToString())
            {
                OriginX = Base_Prim2Sec_X;
                OriginY = Base_Prim2Sec_Y;
                Enc1Pos = TransformPointstoBase(Enc1Pos);
                Enc2Pos = TransformPointstoBase(Enc2Pos);
                Enc3Pos = TransformPointstoBase(Enc3Pos);
                LasOffsetPos = TransformPointstoBase(LasOffsetPos);
                LasEndPos = TransformPointstoBase(LasEndPos);
            }
            else
            {
                OriginX = B0;
                OriginY = 0;
            }

        }

        /// <summary>
        /// Replays stored readings through ForwardKinematics with the current parameters and
        /// returns the object coordinates. Only the first four columns are read, so stored X/Y
        /// values are ignored.
        /// </summary>
        private Tuple<List<double>, List<double>> FindXY_List(List<string> Measurements)
        {
            DisplayUpdate = false;
            List<double> x = new List<double>(NumPoints);
            List<double> y = new List<double>(NumPoints);
            // Loops to NumPoints, not Measurements.Count, so callers must set NumPoints to the
            // element's sample count first.
            for (int count = 0; count < NumPoints; count++)
            {
                string[] Readings = Measurements[count].Split(',');
                double e1 = Convert.ToDouble(Readings[0]);
                double e2 = Convert.ToDouble(Readings[1]);
                double e3 = Convert.ToDouble(Readings[2]);
                double las = Convert.ToDouble(Readings[3]);
                ForwardKinematics(e1, e2, e3, las);
                x.Add(ObjectPos.X);
                y.Add(ObjectPos.Y);
            }
            // Leaves DisplayUpdate on, so the next live sample refreshes the display copies.
            DisplayUpdate = true;
            return Tuple.Create(x, y);
        }

        /// <summary>
        /// Checks the inputs that Calculate_FineEncoderOffsets_FromTriangularPosition needs and
        /// names every missing one in a single error.
        /// </summary>
        public bool ReadyToCalculateOffsets()
        {
            bool hasInitValues = true;
            string missingInfo = "Missing values in";

            if (D0_init == 0)
            {
                missingInfo += " D0,";
                hasInitValues = false;
            }

            if (D1_init == 0)
            {
                missingInfo += " D1,";
                hasInitValues = false;
            }

            if (D2_init == 0)
            {
                missingInfo += " D2,";
                hasInitValues = false;
            }

            if (BaseTriangleX == 0)
            {
                missingInfo += " BaseTriangleX,";
                hasInitValues = false;
            }

            if (hasInitValues == false)
            {
                // With D0 and D2 both zero, the message reads "Missing values in D0, D2".
                missingInfo = missingInfo.TrimEnd(',');
                OnError("Calibration Error", missingInfo);
            }
            return hasInitValues;
        }

        /// <summary>
        /// A reading of exactly 0 on any joint is taken as a pose never recorded.
        /// </summary>
        private bool TrianglePositionReady()
        {
            bool hasTNominal = true;
            if ((E1Rad_Triangle == 0 || E2Rad_Triangle == 0 || E3Rad_Triangle == 0))
            {
                string missingInfo = "Missing values Triangle position.";
                OnError("Calibration Error", missingInfo);
                hasTNominal = false;
            }
            return hasTNominal;
        }

        /// <summary>
        /// Works out both the triangle-based offsets from the calibrated lengths and the saved
        /// initial offsets, then keeps whichever set gives the smaller wrapped triangle angle sum,
        /// copying it into the other set.
        /// </summary>
        private void VerifyAngles(double o1, double o2, double o3)
        {
            // This overwrites O1Rad to O3Rad_T before the comparison, so offsetAngle2 uses the
            // triangle solution.
            Calculate_FineEncoderOffsets_FromTriangularPosition(D0, D1, D2, DT1, DT2);
            // Each sum includes the triangle readings, is shifted by -90° and wrapped into [0,
            // 2π), and then has π subtracted.
            double offsetAngle1 = ResolveAngleRads(E1Rad_Triangle + O1Rad_init + E2Rad_Triangle + O2Rad_init + E3Rad_Triangle + O3Rad_init - NomFoldedA1Deg * RadPerDegree) - Math.PI;
            double offsetAngle2 = ResolveAngleRads(E1Rad_Triangle + O1Rad + E2Rad_Triangle + O2Rad + E3Rad_Triangle + O3Rad - NomFoldedA1Deg * RadPerDegree) - Math.PI;

            // The initial set wins only on a strictly smaller value; a tie keeps the triangle
            // solution.
            if (offsetAngle1 < offsetAngle2)
            {
                VerificationAngle = offsetAngle1;
                O1Rad = O1Rad_init;
                O2Rad = O2Rad_init;
                O3Rad = O3Rad_init;
                O3Rad_T = O3Rad_T_init;
            }
            else
            {
                VerificationAngle = offsetAngle2;
                O1Rad_init = O1Rad;
                O2Rad_init = O2Rad;
                O3Rad_init = O3Rad;
                O3Rad_T_init = O3Rad_T;
            }
        }

        /// <summary>
        /// Wraps degrees toward [0, 360]. Values above 360 drop by whole turns (730 becomes 10), a
        /// negative value gets 360 added once (-30 becomes 330), and 360 itself is kept.
        /// </summary>
        private double ResolveAngle(double angle)
        {
            if (angle > 360)
            {
                while (angle > 360) angle -= 360;
                return angle;
            }
            else if (angle < 0) return angle + 360;
            else return angle;
        }

        /// <summary>
        /// The radian form of ResolveAngle: above 2π it subtracts whole turns, and a negative value
        /// gets 2π added once, so -1 becomes 5.283 and inputs below -2π stay negative.
        /// </summary>
        private double ResolveAngleRads(double angle)
        {
            if (angle > 2 * Math.PI)
            {
                while (angle > 2 * Math.PI) angle -= 2 * Math.PI;
                return angle;
            }
            else if (angle < 0) return angle + 2 * Math.PI;
            else return angle;
        }

        /// <summary>
        /// First folds the value into [-2pi, 2pi]. Values above pi then become angle - 2pi. For
        /// example, 4 becomes -2.283. Values below -pi become 2pi + angle.
        /// </summary>
        private double SmallestAngleRads(double angle)
        {
            //consider angle range: -2pi ~ 2pi
            if (angle > 2 * Math.PI)
            {
                while (angle > 2 * Math.PI) angle -= 2 * Math.PI;
            }
            // Negative values fold the same way: -7 becomes -0.717 here, while -4 passes this step
            // and becomes 2.283 below.
            if (angle < -2 * Math.PI)
            {
                while (angle < -2 * Math.PI) angle += 2 * Math.PI;
            }

            // The result lies in [-π, π], and exactly π or -π is returned unchanged.
            if (angle > Math.PI) //Quadrant 1 = 2
            {
                angle = angle - 2 * Math.PI;
            }
            else if (angle < -Math.PI) //Quadrant 3 = -2
            {
                angle = 2 * Math.PI + angle;
            }
            return angle;
        }

        /// <summary>
        /// Uses the same folding steps as SmallestAngleRads, in degrees. Values above 180 become
        /// 360 minus the value (200 gives 160), and values below -180 become 360 plus the value
        /// (-200 gives 160).
        /// </summary>
        private double SmallestAngleDeg(double angle)
        {
            if (angle > 360)
            {
                while (angle > 360) angle -= 360;
            }
            if (angle < -360)
            {
                while (angle < -360) angle += 360;
            }

            // Only one of these two branches can apply, because the folding above leaves the value
            // within ±360.
            if (angle > 180) //Quadrant 1 = 2
            {
                angle = 360 - angle;
            }
            else if (angle < -180) //Quadrant 3 = -2
            {
                angle = 360 + angle;
            }
            return angle;
        }

        /// <summary>
        /// Checks in order: some scan loaded, triangle pose present, then the working parameters.
        /// Each earlier failure reports its own message and skips the later checks.
        /// </summary>
        public bool ReadyToCalibrate()
        {
            bool ready = true;
            string missingInfo = "Missing values in";

            // Either circles or lines alone are enough to start.
            if (AllCirclesData.Count == 0 && AllLinesData.Count == 0)
            {
                OnError("Calibration Error", "Please load circle/line scans to calibrate.");
                ready = false;
            }
            else if (!TrianglePositionReady())
            {
                ready = false;
            }
            else
            {
                // Only D0, D1, D2, DL1, DL2 and the three main offsets are checked; a zero in any
                // of them adds its name to the message.
                if (D0 == 0)
                {
                    missingInfo += " D0,";
                    ready = false;
                }

                if (D1 == 0)
                {
                    missingInfo += " D1,";
                    ready = false;
                }

                if (D2 == 0)
                {
                    missingInfo += " D2,";
                    ready = false;
                }

                if (DL1 == 0)
                {
                    missingInfo += " DL1,";
                    ready = false;
                }

                if (DL2 == 0)
                {
                    missingInfo += " DL2,";
                    ready = false;
                }

                if (O1Rad == 0)
                {
                    missingInfo += " O1,";
                    ready = false;
                }

                if (O2Rad == 0)
                {
                    missingInfo += " O2,";
                    ready = false;
                }

                if (O3Rad == 0)
                {
                    missingInfo += " O3,";
                    ready = false;
                }

                if (ready == false)
                {
                    missingInfo = missingInfo.TrimEnd(',');
                    OnError("Calibration Error", missingInfo);
                }
            }
            return ready;
        }

        /// <summary>
        /// Runs on a worker task from CalibrateAsync. It loads every scan sample, repeats the
        /// offset, length and triangle passes until the errors settle or 100 rounds are recorded,
        /// and reports any exception through OnError.
        /// </summary>
        private void Calibrate()
        {
            bool noError = true;
            // UI-bound flags are set through the dispatcher because this method runs on a
            // background thread.
            Application.Current.Dispatcher.Invoke(() => { FirstRun = false; });
            AllCircleAfterCalibration.Clear();
            AllLinesAfterCalibration.Clear();
            CalibCircErrorList.Clear();
            CalibLocErrorList.Clear();
            CalibRadErrorList.Clear();
            Application.Current.Dispatcher.Invoke(() => { CalibrationDone = false; });
            try
            {
                // The sample lists are rebuilt from the scans, so live recording data in them is
                // discarded.
                E1_Rad.Clear(); E2_Rad.Clear(); E3_Rad.Clear(); X_init.Clear(); Y_init.Clear();
                L.Clear();

                // Each record holds e1,e2,e3,laser,x,y. Circles are loaded first and then lines,
                // and GenerateCircleData and GenerateLineData produce targets in the same order,
                // so indices match.
                foreach (Circle circle in AllCirclesData)
                {
                    foreach (string record in circle.Recordings)
                    {
                        string[] Readings = record.Split(',');
                        E1_Rad.Add(Convert.ToDouble(Readings[0]));
                        E2_Rad.Add(Convert.ToDouble(Readings[1]));
                        E3_Rad.Add(Convert.ToDouble(Readings[2]));
                        L.Add(Convert.ToDouble(Readings[3]));
                        X_init.Add(Convert.ToDouble(Readings[4]));
                        Y_init.Add(Convert.ToDouble(Readings[5]));
                    }
                }
                foreach (Line line in AllLinesData)
                {
                    foreach (string record in line.Recordings)
                    {
                        string[] Readings = record.Split(',');
                        E1_Rad.Add(Convert.ToDouble(Readings[0]));
                        E2_Rad.Add(Convert.ToDouble(Readings[1]));
                        E3_Rad.Add(Convert.ToDouble(Readings[2]));
                        L.Add(Convert.ToDouble(Readings[3]));
                        X_init.Add(Convert.ToDouble(Readings[4]));
                        Y_init.Add(Convert.ToDouble(Readings[5]));
                    }
                }
                // count is incremented each round; the stopping rule uses the length of
                // CalibCircErrorList.
                int count = 0;
                bool keepIterating = true;

                // Each round appends one history entry through TrackCalibError, so the loop ends
                // on its own once the 100th entry is added.
                while (!(CalibCircErrorList.Count == 100) & keepIterating)
                {
                    DoRunO();
                    DoRunD();
                    DoRunT();

                    // Compares the previous round's rounded errors with the current ones. If none
                    // has dropped by 1e-5 or more, the user is asked. For example, 0.012300 then
                    // 0.012295 differs by 0.000005 and prompts; a Yes ends the loop.
                    if (CalibCircErrorList.Count > 2 && CalibCircErrorList.Last() - TotalCircError < 0.00001 && CalibRadErrorList.Last() - TotalRadError < 0.00001 && CalibLocErrorList.Last() - TotalLocError < 0.00001)
                    {
                        // The result is set inside the dispatcher callback, so it defaults to No
                        // if the dialog is not answered Yes.
                        MessageBoxResult result = MessageBoxResult.No;
                        Application.Current.Dispatcher.Invoke(() => { result = DXMessageBox.Show(" Succesful iteration. Accept ?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning); });

                        if (result == MessageBoxResult.Yes) keepIterating = false;
                    }
                    else if (CalibCircErrorList.Count() == 99)
                    {
                        // Shown once, when the history holds 99 entries. The same round then adds
                        // the 100th entry, so the loop ends afterwards.
                        MessageBoxResult result = MessageBoxResult.No;
                        Application.Current.Dispatcher.Invoke(() => { result = DXMessageBox.Show(" " +"No solution yet after 100 iterations. " +"Recommend reviewing calibration data ?", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning); });
                    }
                    // Records this round's errors after the check, so the next round compares
                    // against them.
                    TrackCalibError();
                    count++;
                }
                // Parameters stay at whatever the last completed pass produced; nothing here
                // copies them into the saved sets.
                Application.Current.Dispatcher.Invoke(() => { CalibrationDone = true; });
            }
            catch (Exception ex)
            {
                // The parameters keep the values from the last pass that finished before the
                // exception.
                OnError("Calibration Error", ex.Message);
                Application.Current.Dispatcher.Invoke(() => { CalibrationDone = true; });
                GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
                GC.Collect();
            }
        }

        /// <summary>
        /// Stores the values through the rounding getters, so the history has six decimals.
        /// </summary>
        private void TrackCalibError()
        {
            CalibCircErrorList.Add(TotalCircError);
            CalibRadErrorList.Add(TotalRadError);
            CalibLocErrorList.Add(TotalLocError);
        }
        /// <summary>
        /// Starts the run and returns at once; completion is signalled only through
        /// CalibrationDone.
        /// </summary>
        public void CalibrateAsync()
        {
            Task.Factory.StartNew(() => { Calibrate(); });
        }

        /// <summary>
        /// With the offsets fixed, fits B0, D0, D1, D2 and DL2 by linear least squares, because the
        /// kinematic x and y are linear in those lengths once the angles are known. DL1 and the
        /// laser term move to the right-hand side.
        /// </summary>
        private void DoRunD()
        {
            // Always on here, which adds the B0 column so the system has five unknowns.
            bool UseB0 = true;

            // A 1×1 placeholder that is replaced when there are samples.
            Matrix<double> param_M = Matrix<double>.Build.Dense(1, 1);
            Matrix<double> param_C = Matrix<double>.Build.Dense(1, 1);

            Console.WriteLine("----------------- Before RUND-----------------");

            Console.WriteLine("B0: " + (Math.Round(B0 * 1000) / 1000).ToString());
            Console.WriteLine("D0: " + (Math.Round(D0 * 1000) / 1000).ToString());
            Console.WriteLine("D1: " + (Math.Round(D1 * 1000) / 1000).ToString());
            Console.WriteLine("D2: " + (Math.Round(D2 * 1000) / 1000).ToString());
            Console.WriteLine("DL1: " + (Math.Round(DL1 * 1000) / 1000).ToString());
            Console.WriteLine("DL2: " + (Math.Round(DL2 * 1000) / 1000).ToString());
            Console.WriteLine("DT1: " + (Math.Round(DT1 * 1000) / 1000).ToString());
            Console.WriteLine("DT2: " + (Math.Round(DT2 * 1000) / 1000).ToString());

            Console.WriteLine("O1: " + (Math.Round(O1Deg * 1000) / 1000).ToString() + " deg");
            Console.WriteLine("O2: " + (Math.Round(O2Deg * 1000) / 1000).ToString() + " deg");
            Console.WriteLine("O3: " + (Math.Round(O3Deg * 1000) / 1000).ToString() + " deg");

            AllCircleAfterCalibration.Clear();
            AllLinesAfterCalibration.Clear();

            // Refreshes the circle targets and errors with the current parameters before solving,
            // and GenerateLineData below appends the line targets. Together they fill nX/nY for
            // every sample.
            GenerateCircleData();
            Console.WriteLine("-----------------");
            Console.WriteLine("ERROR :: Circle :" + TotalCircError.ToString() +
                                          " | Radius : " + TotalRadError.ToString() +
                                          " | Location : " + TotalLocError.ToString());

            // Line errors go into SumCircError after TotalCircError was already computed, so the
            // printed totals cover circles only.
            GenerateLineData();

            // One x row and one y row per sample: rows 0 to TotalPoints-1 hold x, and the next
            // TotalPoints rows hold y.
            int Npoints = 2 * TotalPoints;
            int Ncolumns = 4;
            if (UseB0)
            {
                Ncolumns = 5;
            }

            // With no samples, the matrices stay 1×1 zeros.
            if (TotalPoints > 0)
            {
                param_M = Matrix<double>.Build.Dense(Npoints, Ncolumns);
                param_C = Matrix<double>.Build.Dense(Npoints, 1);
            }

            //calibration code
            double E12 = 0, E123 = 0, E123_q = 0;
            int lineCount = 0;
            // Model for x: B0 + D1·cos(E12) - D2·cos(E123) + (DL2 + L + 25)·cos(E123_q) -
            // DL1·sin(E123_q).
            for (int i = 0; i < TotalPoints; i++)
            {

                // The X rows are packed by sample index, and lineCount counts the included ones.
                // The Y rows below start at i + TotalPoints, so they occupy rows TotalPoints to
                // 2·TotalPoints - 1.
                if (nX[i] != 0)
                {
                    lineCount++;
                    E12 = E1_Rad[i] + O1Rad;
                    E123 = E12 + E2_Rad[i] + O2Rad;
                    E123_q = E123 + E3_Rad[i] + O3Rad;
                    // Columns in order are B0, D0, D1, D2, DL2; D0 takes 0 in x rows because it
                    // only shifts y.
                    if (UseB0) param_M[i, 0] = 1;
                    param_M[i, Ncolumns - 4] = 0;
                    param_M[i, Ncolumns - 3] = Math.Cos(E12);
                    param_M[i, Ncolumns - 2] = -Math.Cos(E123);
                    param_M[i, Ncolumns - 1] = Math.Cos(E123_q);
                    // The known laser and DL1 terms are moved to the target side, leaving only the
                    // unknown lengths on the left.
                    param_C[i, 0] = nX[i] - (L[i] + 25) * Math.Cos(E123_q) + Math.Sin(E123_q) * DL1;
                }

            }

            // Model for y: D0 + D1·sin(E12) - D2·sin(E123) + (DL2 + L + 25)·sin(E123_q) +
            // DL1·cos(E123_q), so the B0 column is 0 and the D0 column is 1.
            for (int i = 0; i < TotalPoints; i++)
            {

                if (nY[i] != 0)
                {
                    E12 = E1_Rad[i] + O1Rad;
                    E123 = E12 + E2_Rad[i] + O2Rad;
                    E123_q = E123 + E3_Rad[i] + O3Rad;
                    if (UseB0) param_M[i + TotalPoints, 0] = 0;
                    param_M[i + TotalPoints, Ncolumns - 4] = 1;
                    param_M[i + TotalPoints, Ncolumns - 3] = Math.Sin(E12);
                    param_M[i + TotalPoints, Ncolumns - 2] = -Math.Sin(E123);
                    param_M[i + TotalPoints, Ncolumns - 1] = Math.Sin(E123_q);
                    // Rows whose target is 0 (outliers) keep all zeros and add nothing to the fit.
                    param_C[i + TotalPoints, 0] = nY[i] - (L[i] + 25) * Math.Sin(E123_q) - Math.Cos(E123_q) * DL1;
                }

            }

            Matrix<double> params_d;

            // A thin QR decomposition gives the least-squares solution of the tall 2·TotalPoints ×
            // 5 system.
            params_d = param_M.QR(QRMethod.Thin).Solve(param_C);

            // The solved values replace the working lengths directly; DL1, DT1 and DT2 are not
            // solved here.
            if (UseB0) B0 = params_d[0, 0];

            //ARM Parameters
            D0 = params_d[Ncolumns - 4, 0];
            // Column indices are counted back from Ncolumns, so they stay correct if the B0 column
            // is dropped.
            D1 = params_d[Ncolumns - 3, 0];
            D2 = params_d[Ncolumns - 2, 0];
            DL2 = params_d[Ncolumns - 1, 0];

            Console.WriteLine("----------------- After DoRunD-----------------");

            Console.WriteLine("B0: " + (Math.Round(B0 * 1000) / 1000).ToString());
            Console.WriteLine("D0: " + (Math.Round(D0 * 1000) / 1000).ToString());
            Console.WriteLine("D1: " + (Math.Round(D1 * 1000) / 1000).ToString());
            Console.WriteLine("D2: " + (Math.Round(D2 * 1000) / 1000).ToString());
            Console.WriteLine("DL1: " + (Math.Round(DL1 * 1000) / 1000).ToString());
            Console.WriteLine("DL2: " + (Math.Round(DL2 * 1000) / 1000).ToString());
            Console.WriteLine("DT1: " + (Math.Round(DT1 * 1000) / 1000).ToString());
            Console.WriteLine("DT2: " + (Math.Round(DT2 * 1000) / 1000).ToString());

            Console.WriteLine("O1: " + (Math.Round(O1Deg * 1000) / 1000).ToString() + " deg");
            Console.WriteLine("O2: " + (Math.Round(O2Deg * 1000) / 1000).ToString() + " deg");
            Console.WriteLine("O3: " + (Math.Round(O3Deg * 1000) / 1000).ToString() + " deg");

            // Regenerating after the update refreshes the errors and the targets that the next
            // pass uses.
            AllCircleAfterCalibration.Clear();
            AllLinesAfterCalibration.Clear();

            GenerateCircleData();
            GenerateLineData();

            Console.WriteLine("-----------------");
            Console.WriteLine("ERROR :: Circle :" + TotalCircError.ToString() +
                                          " | Radius : " + TotalRadError.ToString() +
                                          " | Location : " + TotalLocError.ToString());
        }
        /// <summary>
        /// With lengths fixed, solves small corrections to the three cumulative joint angles. Each
        /// term R·cos(φ + δ) expands to R·cos φ·cos δ - R·sin φ·sin δ, which is linear in (cos δ,
        /// sin δ), so six unknowns describe three rotations.
        /// </summary>
        private void DoRunO()
        {
            Matrix<double> param_M = Matrix<double>.Build.Dense(1, 1);
            Matrix<double> param_C = Matrix<double>.Build.Dense(1, 1);

            AllCircleAfterCalibration.Clear();
            AllLinesAfterCalibration.Clear();

            Console.WriteLine("---------------------------------------------------");
            Console.WriteLine("---------------------------------------------------");
            Console.WriteLine("----------------- Before RunO-----------------");
            Console.WriteLine("B0: " + (Math.Round(B0 * 1000) / 1000).ToString());
            Console.WriteLine("D0: " + (Math.Round(D0 * 1000) / 1000).ToString());
            Console.WriteLine("D1: " + (Math.Round(D1 * 1000) / 1000).ToString());
            Console.WriteLine("D2: " + (Math.Round(D2 * 1000) / 1000).ToString());
            Console.WriteLine("DL1: " + (Math.Round(DL1 * 1000) / 1000).ToString());
            Console.WriteLine("DL2: " + (Math.Round(DL2 * 1000) / 1000).ToString());
            Console.WriteLine("DT1: " + (Math.Round(DT1 * 1000) / 1000).ToString());
            Console.WriteLine("DT2: " + (Math.Round(DT2 * 1000) / 1000).ToString());

            Console.WriteLine("O1: " + (Math.Round(O1Deg * 1000) / 1000).ToString() + " deg");
            Console.WriteLine("O2: " + (Math.Round(O2Deg * 1000) / 1000).ToString() + " deg");
            Console.WriteLine("O3: " + (Math.Round(O3Deg * 1000) / 1000).ToString() + " deg");

            // Targets are regenerated with the current parameters before building the system.
            GenerateCircleData();
            Console.WriteLine("-----------------");
            Console.WriteLine("ERRORS :: Circle :" + TotalCircError.ToString() +
                                          " | Radius : " + TotalRadError.ToString() +
                                          " | Location : " + TotalLocError.ToString());



            // Appends the line targets and line sample count after the circles, completing nX/nY
            // and TotalPoints.
            GenerateLineData();

            // Like DoRunD, x rows come first and y rows start at TotalPoints.
            int Npoints = 2 * TotalPoints;
            if (TotalPoints > 0)
            {
                param_M = Matrix<double>.Build.Dense(Npoints, 6);
                param_C = Matrix<double>.Build.Dense(Npoints, 1);
            }

            double E12 = 0, E123 = 0, E123_q = 0;
            int lineCount = 0;
            // Columns 0 and 1 carry cos and sin of the joint 1 correction, 2 and 3 of the
            // cumulative joint 2 correction, and 4 and 5 of the cumulative laser-direction
            // correction.
            for (int i = 0; i < TotalPoints; i++)
            {

                if (nX[i] != 0)
                {
                    lineCount++;
                    E12 = E1_Rad[i] + O1Rad;
                    E123 = E12 + E2_Rad[i] + O2Rad;
                    E123_q = E123 + E3_Rad[i] + O3Rad;
                    // D1·cos(E12 + δ1) expands into these two coefficients times cos δ1 and sin
                    // δ1.
                    param_M[i, 0] = D1 * Math.Cos(E12);
                    param_M[i, 1] = D1 * (-Math.Sin(E12));
                    param_M[i, 2] = D2 * (-Math.Cos(E123));
                    param_M[i, 3] = D2 * (Math.Sin(E123));
                    // The laser head term mixes the DL1 offset across the link with the along-link
                    // length DL2 + L + 25.
                    param_M[i, 4] = DL1 * (-Math.Sin(E123_q)) + (DL2 + L[i] + 25) * Math.Cos(E123_q);
                    param_M[i, 5] = DL1 * (-Math.Cos(E123_q)) - (DL2 + L[i] + 25) * Math.Sin(E123_q);
                    // B0 is the only constant in x, so it is moved to the target side.
                    param_C[i, 0] = nX[i] - B0 - (0);
                }

            }

            for (int i = 0; i < TotalPoints; i++)
            {

                if (nY[i] != 0)
                {
                    E12 = E1_Rad[i] + O1Rad;
                    E123 = E12 + E2_Rad[i] + O2Rad;
                    E123_q = E123 + E3_Rad[i] + O3Rad;
                    param_M[i + TotalPoints, 0] = D1 * Math.Sin(E12);
                    param_M[i + TotalPoints, 1] = D1 * Math.Cos(E12);
                    param_M[i + TotalPoints, 2] = D2 * (-Math.Sin(E123));
                    param_M[i + TotalPoints, 3] = D2 * (-Math.Cos(E123));
                    param_M[i + TotalPoints, 4] = DL1 * Math.Cos(E123_q) + (DL2 + L[i] + 25) * Math.Sin(E123_q);
                    param_M[i + TotalPoints, 5] = DL1 * (-Math.Sin(E123_q)) + (DL2 + L[i] + 25) * Math.Cos(E123_q);
                    // In y, the constant is D0.
                    param_C[i + TotalPoints, 0] = nY[i] - 0 - D0;
                }

            }

            // The solution is three (cos, sin) pairs, which are not forced to unit length.
            Matrix<double> params_o = param_M.QR(QRMethod.Thin).Solve(param_C);

            // Asks the runtime to compact the large object heap once and collect right after the
            // dense solve.
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect();

            // The pair order is (sin, cos) = (row 1, row 0), because column 1 multiplies the sine.
            double dtheta1 = ResolveAngleByQuadrants(params_o[1, 0], params_o[0, 0]);

            // Corrections solved for joint 2 are cumulative, so joint 1's share is removed to get
            // the joint's own change.
            double dtheta2 = ResolveAngleByQuadrants(params_o[3, 0], params_o[2, 0]);
            dtheta2 = dtheta2 - dtheta1;

            // The laser-direction correction includes both earlier joints, so both are subtracted.
            double dtheta3 = ResolveAngleByQuadrants(params_o[5, 0], params_o[4, 0]);
            dtheta3 = dtheta3 - dtheta2 - dtheta1;
            // The corrections are added to the existing offsets, so each round refines the
            // previous one rather than replacing it.
            O1Rad += dtheta1;
            O2Rad += dtheta2;
            O3Rad += dtheta3;


            AllCircleAfterCalibration.Clear();
            AllLinesAfterCalibration.Clear();

            Console.WriteLine("----------------- After RunO-----------------");
            Console.WriteLine("B0: " + (Math.Round(B0 * 1000) / 1000).ToString());
            Console.WriteLine("D0: " + (Math.Round(D0 * 1000) / 1000).ToString());
            Console.WriteLine("D1: " + (Math.Round(D1 * 1000) / 1000).ToString());
            Console.WriteLine("D2: " + (Math.Round(D2 * 1000) / 1000).ToString());
            Console.WriteLine("DL1: " + (Math.Round(DL1 * 1000) / 1000).ToString());
            Console.WriteLine("DL2: " + (Math.Round(DL2 * 1000) / 1000).ToString());
            Console.WriteLine("DT1: " + (Math.Round(DT1 * 1000) / 1000).ToString());
            Console.WriteLine("DT2: " + (Math.Round(DT2 * 1000) / 1000).ToString());


            Console.WriteLine("O1: " + (Math.Round(O1Deg * 1000) / 1000).ToString() + " deg");
            Console.WriteLine("O2: " + (Math.Round(O2Deg * 1000) / 1000).ToString() + " deg");
            Console.WriteLine("O3: " + (Math.Round(O3Deg * 1000) / 1000).ToString() + " deg");
            Console.WriteLine("-----------------");
            // Recomputes errors with the new offsets; the next DoRunD starts from these targets.
            GenerateCircleData();
            Console.WriteLine("ERROR :: Circle :" + TotalCircError.ToString() +
                                          " | Radius : " + TotalRadError.ToString() +
                                          " | Location : " + TotalLocError.ToString());
            GenerateLineData();
        }

        /// <summary>
        /// Refits the secondary-base offsets. It picks the T offset so the triangle pose's summed
        /// angle with the 90° shift wraps to 0, then solves DT1 and DT2 so the secondary-base point
        /// lands on (BaseTriangleX, 0).
        /// </summary>
        private void DoRunT()
        {
            // 2π minus the sum, wrapped, makes Triangle_A_Rad in CalculateTrianglePos come out as
            // 0.
            O3Rad_T = SmallestAngleRads((2 * Math.PI) - (E1Rad_Triangle + O1Rad + E2Rad_Triangle + O2Rad + E3Rad_Triangle + (NomFoldedA1Deg * RadPerDegree)));
            // Triangle_X and Triangle_Y are taken from the DT1 and DT2 in force before this pass,
            // because the new values are solved below. Encoder 3's position does not depend on DT1
            // or DT2.
            CalculateTrianglePos(new Measurement(E1Rad_Triangle, E2Rad_Triangle, E3Rad_Triangle, -9999, "-9999"));

            // Without the 90° shift, E123_q here is 3π/2 plus whole turns, so the last link points
            // straight down.
            var E12 = E1Rad_Triangle + O1Rad;
            var E123 = E12 + E2Rad_Triangle + O2Rad;
            var E123_q = E123 + E3Rad_Triangle + O3Rad_T;
            // This solves SecondBasePos = (BaseTriangleX, 0) for DT2, after substituting DT1 from
            // the x equation. With sin -1 and cos ≈ 0, DT2 ≈ Enc3.Y, so encoder 3 at (470, 85)
            // gives DT2 ≈ 85.
            DT2 = -1 * (Enc3Pos.Y + Enc3Pos.X / Math.Tan(E123_q) - BaseTriangleX / Math.Tan(E123_q)) / (Math.Sin(E123_q) + Math.Cos(E123_q) / Math.Tan(E123_q));
            // With the example values, DT1 ≈ BaseTriangleX - Enc3.X = 480 - 470 = 10.
            DT1 = (Enc3Pos.X - BaseTriangleX + Math.Cos(E123_q) * DT2) / Math.Sin(E123_q);
            SecondBaseOffsetPosX = Enc3Pos.X - Math.Sin(E123_q) * DT1;
            SecondBaseOffsetPosY = Enc3Pos.Y + Math.Cos(E123_q) * DT1;

            // With the new values, these evaluate to (BaseTriangleX, 0) within rounding.
            SecondBasePosX = SecondBaseOffsetPosX + Math.Cos(E123_q) * DT2;
            SecondBasePosY = SecondBaseOffsetPosY + Math.Sin(E123_q) * DT2;
        }

        /// <summary>
        /// Stores a triangle pose and derives where the secondary-base point lies and the summed
        /// arm angle (joint 1 with the 90° shift plus joints 2 and 3 with the T offset), saving
        /// both to settings.
        /// </summary>
        private void CalculateTrianglePos(Measurement e)
        {
            E1Rad_Triangle = e.Encoder1;
            E2Rad_Triangle = e.Encoder2;
            E3Rad_Triangle = e.Encoder3;
            ForwardKinematics(E1Rad_Triangle, E2Rad_Triangle, E3Rad_Triangle, -9999);
            Triangle_X = SecondBasePosX;
            Triangle_Y = SecondBasePosY;
            // After DoRunT sets the T offset, this sum wraps to 0.
            Triangle_A_Rad = SmallestAngleRads(E1Rad_Triangle + O1Rad + (NomFoldedA1Deg * RadPerDegree) + (E2Rad_Triangle + O2Rad) + (E3Rad_Triangle  + O3Rad_T));
        }

        /// <summary>
        /// Only stores the readings; callers compute the initial offsets from them.
        /// </summary>
        private void CalculateFoldedPos(Measurement e)
        {
            E1Rad_Folded = e.Encoder1;
            E2Rad_Folded = e.Encoder2;
            E3Rad_Folded = e.Encoder3;
        }

        /// <summary>
        /// Converts a (sin, cos) pair from DoRunO into an angle, using the signs to pick the
        /// quadrant. Results fall between -π/2 and 3π/2. For example, (0.5, -0.866) gives 2.618
        /// (150°) and (-0.5, -0.866) gives 3.665 (210°).
        /// </summary>
        private double ResolveAngleByQuadrants(double sinθ, double cosθ)
        {
            double angle = 9999;

            // Asin of a value above 1 is NaN, so acos of the cosine is used instead in that case.
            if (sinθ > 1) { angle = Math.Acos(cosθ); }
            else if (cosθ > 1) { angle = Math.Asin(sinθ); }
            else { angle = Math.Asin(sinθ); }

            // The sign of sin/cos tells whether sine and cosine agree (quadrant 1 or 3) or differ
            // (quadrant 2 or 4).
            double check = sinθ / cosθ;

            // When both are positive the angle stays in quadrant 1; when both are negative, π plus
            // |asin| places it in quadrant 3.
            if (check > 0)
            {
                if (sinθ > 0 && cosθ > 0)
                {
                    if (angle <= 0)
                    {
                        angle = Math.Abs(angle);
                    }
                }
                else
                {
                    // asin is negative when both values are negative, so both branches give π +
                    // |asin|.
                    if (angle > 0)
                    {
                        angle = 180 * RadPerDegree + angle;
                    }
                    else
                    {
                        angle = 180 * RadPerDegree - angle;
                    }
                }
            }
            else if (check < 0)
            {
                // In quadrant 2 the arcsine reflects about π/2, so 0.5236 becomes 2.618.
                if (sinθ > 0 && cosθ < 0)
                {
                    angle = 180 * RadPerDegree - angle;
                }
                else
                {
                    // In quadrant 4 the angle is forced to be negative.
                    if (angle > 0)
                    {
                        angle = -angle;
                    }
                }
            }

            return angle;
        }

        /// <summary>
        /// Flags outlier samples of one circle by their radial residual. The residual is measured
        /// against the nominal radius around the fitted centre, and the flags are rebuilt from
        /// scratch on each call.
        /// </summary>
        private void EliminateOutliers(Circle circle, List<double> x, List<double> y)
        {
            double e = 0;
            List<double> errorList = new List<double>();
            CurrentOutliers.Clear();
            NumberOfOutliers = 0;
            NumberOfPoints = 0;
            for (int count = 0; count < NumPoints; count++)
            {
                // The residual is |distance to fitted centre - nominal radius| for every sample,
                // including earlier outliers.
                e = Math.Abs(Math.Sqrt(Math.Pow(y[count] - FitCircleCenterY, 2) + Math.Pow(x[count] - FitCircleCenterX, 2)) - circle.Radius);
                errorList.Add(e);
            }
            // StandardDeviation here is the MathNet sample standard deviation.
            double Mean = errorList.Average();
            double stdDev = errorList.StandardDeviation();
            double max = errorList.Max();

            for (int count = 0; count < NumPoints; count++)
            {
                // Flags only when the worst residual exceeds mean + 6σ, and then flags every
                // residual above mean + 3σ. For example, with mean 0.02 and σ 0.01, nothing is
                // flagged unless some residual passes 0.08, and then all above 0.05 are flagged.
                if (max > Mean + 6 * stdDev && errorList[count] > Mean + 3 * stdDev)
                {
                    CurrentOutliers.Add(1);
                    NumberOfOutliers++;
                }
                else
                {
                    CurrentOutliers.Add(0);
                    NumberOfPoints++;
                }
            }
        }
        /// <summary>
        /// For each circle: replay samples with the current parameters, fit a circle, flag
        /// outliers, refit without them, flag again, then project the kept samples onto the nominal
        /// circle as targets. Totals are averaged per circle.
        /// </summary>
        private void GenerateCircleData()
        {
            nX.Clear();
            nY.Clear();
            TotalPoints = 0;
            SumCircError = 0;
            SumRadError = 0;
            SumLocError = 0;

            double CircError = 0;
            double RadError = 0;
            double LocError = 0;

            foreach (Circle circle in AllCirclesData)
            {
                // Sets the shared count that FindXY_List, the fit and the outlier pass loop to.
                NumPoints = circle.Recordings.Count;
                TotalPoints += NumPoints;
                CurrentOutliers.Clear();
                for (int i = 0; i < NumPoints; i++) CurrentOutliers.Add(0);

                // Replaying the samples sets DisplayUpdate back to true when done.
                Tuple<List<double>, List<double>> CircleDataList = FindXY_List(circle.Recordings);
                CircError = SumCircError;
                RadError = SumRadError;
                LocError = SumLocError;
                GetBestFitCircle(CircleDataList.Item1, CircleDataList.Item2);
                EliminateOutliers(circle, CircleDataList.Item1, CircleDataList.Item2);
                SumCircError = CircError;
                SumRadError = RadError;
                SumLocError = LocError;
                // The second fit uses the outlier flags from the first pass.
                GetBestFitCircle(CircleDataList.Item1, CircleDataList.Item2);
                EliminateOutliers(circle, CircleDataList.Item1, CircleDataList.Item2);
                DetermineNominalPoints(circle, CircleDataList.Item1, CircleDataList.Item2);
                UpdateListOfCircleData(circle);

                // Targets are appended in circle order, matching the order Calibrate used to fill
                // E1_Rad.
                nX.AddRange(X_fit);
                nY.AddRange(Y_fit);
            }

            // Divides by the number of circle records added this pass; with no circles, 0/0 gives
            // NaN.
            TotalCircError = SumCircError / AllCircleAfterCalibration.Count();
            TotalRadError = SumRadError / AllCircleAfterCalibration.Count();
            TotalLocError = SumLocError / AllCircleAfterCalibration.Count();
        }

        /// <summary>
        /// A fixed-point circle fit over the non-outlier samples. It starts from their centroid,
        /// then repeatedly takes the mean distance to the current centre as the radius and moves
        /// the centre to centroid + radius × mean unit vector from the points toward it.
        /// </summary>
        private void GetBestFitCircle(List<double> x, List<double> y)
        {
            double cx = 0;
            double cy = 0;
            double newX = 0;
            double newY = 0;
            double radius = 0;

            int Total = 0;
            // The centroid of the kept points; if every point is flagged, Total is 0 and the
            // division gives NaN.
            for (int count = 0; count < NumPoints; count++)
            {
                if (CurrentOutliers[count] == 0)
                {
                    Total++;
                    cx += x[count];
                    cy += y[count];
                }
            }
            // cx and cy stay fixed as the centroid; each iteration is offset from them.
            cx /= Total;
            cy /= Total;
            Total = 0;
            newX = cx;
            newY = cy;

            // At most 256 iterations; the loop usually ends earlier, once the centre moves by no
            // more than 1e-6 on both axes.
            for (int iter = 0; iter < 256; iter++)
            {
                double oldX = newX;
                double oldY = newY;

                double delta = 0;
                double gx = 0;
                double gy = 0;

                for (int count = 0; count < NumPoints; count++)//Gets average to move circle.
                {
                    if (CurrentOutliers[count] == 0)
                    {
                        Total++;
                        double dx = x[count] - newX;
                        double dy = y[count] - newY;

                        // Samples within 1e-6 of the centre are skipped in the sums but still
                        // counted in Total.
                        double currentdelta = Math.Sqrt(dx * dx + dy * dy);

                        if (Math.Abs(currentdelta) > 0.000001)
                        {
                            delta += currentdelta;
                            gx += -dx / currentdelta;
                            gy += -dy / currentdelta;
                        }
                    }
                }
                // Worked case: samples spread evenly around (0, 0) at radius 5 give delta 5 and a
                // mean unit vector near 0, so the centre stays and the radius is 5.
                delta /= Total;
                gx /= Total;
                gy /= Total;
                Total = 0;
                // This is the new centre estimate, and delta becomes the radius.
                newX = cx + delta * gx;
                newY = cy + delta * gy;
                radius = delta;

                // The iteration stops once the centre moves by no more than 1e-6 on both axes.
                if (Math.Abs(newX - oldX) <= 0.000001 && Math.Abs(newY - oldY) <= 0.000001) break;
            }

            FitCircleCenterX = newX;
            FitCircleCenterY = newY;
            FitCircleRadius = radius;
        }

        /// <summary>
        /// Records the fitted circle and adds its radius error and centre error to the running
        /// sums. For example, fitted (10.3, 4.6) against nominal (10, 5) gives a centre error of
        /// 0.5.
        /// </summary>
        private void UpdateListOfCircleData(Circle circle)
        {
            double errorX = Math.Abs(FitCircleCenterX - circle.CentreX);
            double errorY = Math.Abs(FitCircleCenterY - circle.CentreY);
            // The Abs is redundant for a square root but harmless; the value is the Euclidean
            // centre distance.
            double centerError = Math.Abs(Math.Sqrt(Math.Pow(errorX, 2) + Math.Pow(errorY, 2)));

            AllCircleAfterCalibration.Add(new Circle() { CircleName = circle.CircleName, Radius = FitCircleRadius, CentreX = FitCircleCenterX, CentreY = FitCircleCenterY, CentreError = centerError, FitError = ElementFitError, OutliersCount = NumberOfOutliers, PointCount = NumberOfPoints });
            // Radius error is measured against the nominal radius, not the previous pass.
            SumRadError += Math.Abs(FitCircleRadius - circle.Radius);
            SumLocError += centerError;
        }
        /// <summary>
        /// Projects each kept sample radially onto the nominal circle to make its target, and
        /// averages the sample-to-target distances into this circle's fit error. Flagged samples
        /// get (0, 0) targets, which later mark them as excluded.
        /// </summary>
        private void DetermineNominalPoints(Circle circle, List<double> x, List<double> y)
        {
            double slope = 0;

            X_fit.Clear();
            Y_fit.Clear();
            List<double> errorList = new List<double>();
            string currentElement = circle.CircleName;

            for (int count = 0; count < NumPoints; count++)
            {
                if (CurrentOutliers[count] == 0)
                {
                    // A sample exactly above or below the centre has no finite slope, so the else
                    // branch handles it.
                    if (x[count] != circle.CentreX)
                    {
                        // The slope of the line from the centre through the sample; its target is
                        // where that line meets the circle on the sample's side.
                        slope = (y[count] - circle.CentreY) / (x[count] - circle.CentreX);

                        if (x[count] > circle.CentreX)
                        {
                            // Worked case: centre (0, 0), radius 10 and sample (3, 4) give slope
                            // 4/3, so x = √(100 / (25/9)) = 6.
                            double xm = circle.CentreX + Math.Sqrt(Math.Pow(circle.Radius, 2) / (1 + Math.Pow(slope, 2)));
                            X_fit.Add(xm);
                        }
                        else
                        {
                            double xm = circle.CentreX - Math.Sqrt(Math.Pow(circle.Radius, 2) / (1 + Math.Pow(slope, 2)));
                            X_fit.Add(xm);
                        }
                        if (y[count] > circle.CentreY)
                        {
                            // For the same case, y = √((10·4/3)² / (25/9)) = 8, giving target (6,
                            // 8), at distance 5 from the sample.
                            double ym = circle.CentreY + Math.Sqrt(Math.Pow(circle.Radius * slope, 2) / (1 + Math.Pow(slope, 2)));
                            Y_fit.Add(ym);
                        }
                        else
                        {
                            double ym = circle.CentreY - Math.Sqrt(Math.Pow(circle.Radius * slope, 2) / (1 + Math.Pow(slope, 2)));
                            Y_fit.Add(ym);
                        }
                    }
                    else
                    {
                        // The vertical case keeps x and puts y at the top or bottom of the circle.
                        X_fit.Add(x[count]);
                        if (circle.CentreY > y[count])
                        {
                            double ym = circle.CentreY - circle.Radius;
                            Y_fit.Add(ym);
                        }
                        else
                        {
                            double ym = circle.CentreY + circle.Radius;
                            Y_fit.Add(ym);
                        }
                    }
                    // Targets were added for every index so far, so X_fit[count] is this sample's
                    // target.
                    errorList.Add(Math.Abs(Math.Sqrt(Math.Pow(x[count] - X_fit[count], 2) + Math.Pow(y[count] - Y_fit[count], 2))));
                }
                else
                {
                    // A zero target marks the sample as excluded in the DoRunD and DoRunO loops.
                    X_fit.Add(0);
                    Y_fit.Add(0);
                }
            }
            // ElementFitError is what UpdateListOfCircleData stores as FitError, and it runs after
            // this method.
            ElementFitError = errorList.Average();
            foreach (Circle circle2 in AllCircleAfterCalibration)
            {
                if (circle2.CircleName == currentElement)
                {
                    circle2.FitError = Math.Round(errorList.Average(), 6);
                    break;
                }
            }
            // Circle fit errors accumulate in SumCircError, which GenerateCircleData later
            // averages.
            SumCircError += errorList.Average();
        }
        /// <summary>
        /// Appends every line's targets after the circles' and extends TotalPoints, so the order
        /// matches the samples Calibrate loaded.
        /// </summary>
        private void GenerateLineData()
        {
            foreach (Line line in AllLinesData)
            {
                NumPoints = line.Recordings.Count;
                // TotalPoints is not reset here, so it must follow GenerateCircleData, which
                // resets it.
                TotalPoints += NumPoints;

                Tuple<List<double>, List<double>> LineData = FindXY_List(line.Recordings);
                FitLine(line.LineName, line.X, line.Y, LineData.Item1, LineData.Item2);

                // X_fit and Y_fit must hold one entry per sample for the indices to stay aligned.
                nX.AddRange(X_fit);
                nY.AddRange(Y_fit);
            }
        }

        /// <summary>
        /// Fits a straight line to one scan and builds targets that pull it toward its nominal
        /// position. A nominal X of 0 means a horizontal line at Y, and a nominal Y of 0 means a
        /// line crossing the x axis at X.
        /// </summary>
        private void FitLine(string lineName, double distanceX, double distanceY, List<double> x, List<double> y)
        {
            X_fit.Clear();
            Y_fit.Clear();
            List<double> errorList = new List<double>();

            // MathNet Fit.Line returns (intercept, slope).
            var lines = Fit.Line(x.ToArray(), y.ToArray());
            var slope = lines.Item2;
            var yIntercept = lines.Item1;
            // For the horizontal case the targets keep the measured x and take a common y.
            if (distanceX == 0)
            {
                X_fit.AddRange(x);
                double offSetY = yIntercept;
                double offSetError = Math.Abs(offSetY - distanceY);
                // The fitted intercept moves at most 0.5 toward the nominal one per call and snaps
                // once within 0.5. For example, intercept 12.8 with nominal 12 becomes 12.3.
                if (offSetError < 0.5) offSetY = distanceY;
                else
                {
                    if (offSetY > distanceY) offSetY -= 0.5;
                    else if (offSetY < distanceY) offSetY += 0.5;
                }
                foreach (double Y in y)
                {
                    errorList.Add(Math.Abs(Y - offSetY));
                    Y_fit.Add(offSetY);
                }
                AllLinesAfterCalibration.Add(new Line() { LineName = lineName, X = 0, Y = offSetY, Error = errorList.Average() });
            }
            else if (distanceY == 0)
            {
                // For this case the targets keep the measured y and take a common x, the line's
                // x-intercept.
                Y_fit.AddRange(y);
                // The x-intercept is -b/m; a near-zero slope makes it very large.
                double offSetX = -(yIntercept / slope);
                double offSetError = Math.Abs(offSetX - distanceX);
                // The step is 0.2 here. For example, 50.5 with nominal 50 becomes 50.3, and 50.1
                // snaps to 50.
                if (offSetError < 0.2) offSetX = distanceX;
                else
                {
                    if (offSetX > distanceX) offSetX -= 0.2;
                    else if (offSetX < distanceX) offSetX += 0.2;
                }
                foreach (double X in x)
                {
                    errorList.Add(Math.Abs(X - offSetX));
                    X_fit.Add(offSetX);
                }
                AllLinesAfterCalibration.Add(new Line() { LineName = lineName, X = offSetX, Y = 0, Error = errorList.Average() });
            }

            // A line whose nominal X and Y are both nonzero matches neither branch, so errorList
            // stays empty and Average throws InvalidOperationException, which Calibrate reports.
            SumCircError += errorList.Average();
        }

        /// <summary>
        /// Called from FindXY_Single after the object point has been range-checked and mapped to
        /// the active base.
        /// </summary>
        private void CreateObjectTable()
        {
            ObjectPosition.Add(new Point(ObjectPos.X, ObjectPos.Y));
        }

        /// <summary>
        /// Draws the nominal circle as 361 points for 0° to 360° inclusive, so the outline closes,
        /// and fills both the table and NominalPosition.
        /// </summary>
        public void CircleDataTable()
        {
            NominalPosition.Clear();
            CircleData = new DataTable("CircleData");
            CircleData.Columns.Add("X", typeof(double));
            CircleData.Columns.Add("Y", typeof(double));
            // count <= 360 repeats the first point as the last.
            for (int count = 0; count <= 360; count++)
            {
                double angle = count * RadPerDegree;
                DataRow row;
                row = CircleData.NewRow();
                double x = nCircleX + nCircleR * Math.Cos(angle);
                double y = nCircleY + nCircleR * Math.Sin(angle);
                row["X"] = x;
                row["Y"] = y;
                CircleData.Rows.Add(row);
                NominalPosition.Add(new Point(x, y));
            }
        }

        /// <summary>
        /// The nominal line is drawn as the segment from (0, nLineHeight) to (nLineWidth,
        /// nLineHeight).
        /// </summary>
        public void LineDataTable()
        {
            NominalPosition.Clear();
            LineData = new DataTable("LineData");
            LineData.Columns.Add("X", typeof(double));
            LineData.Columns.Add("Y", typeof(double));
            DataRow row;
            row = LineData.NewRow();
            row["X"] = 0;
            row["Y"] = nLineHeight;
            LineData.Rows.Add(row);

            row = LineData.NewRow();
            row["X"] = nLineWidth;
            row["Y"] = nLineHeight;
            LineData.Rows.Add(row);

            NominalPosition.Add(new Point(0, nLineHeight));
            NominalPosition.Add(new Point(nLineWidth, nLineHeight));

        }

        /// <summary>
        /// Five segments chaining the origin, the three encoders, the laser offset point and the
        /// laser end, built from the latest positions.
        /// </summary>
        private void CreateArmTable()
        {
            Point o = new Point(OriginX, OriginY);
            Encoder1 = new AsyncObservableCollection<Point>() { o, Enc1Pos };
            Encoder2 = new AsyncObservableCollection<Point>() { Enc1Pos, Enc2Pos };
            Encoder3 = new AsyncObservableCollection<Point>() { Enc2Pos, Enc3Pos };
            LaserBegin = new AsyncObservableCollection<Point>() { Enc3Pos, LasOffsetPos };
            LaserEnd = new AsyncObservableCollection<Point>() { LasOffsetPos, LasEndPos };
        }

        /// <summary>
        /// Checks that a calibration is complete enough to save. It builds one message from the
        /// missing serial or date, then any zero initial value, then any zero or NaN calibrated
        /// value.
        /// </summary>
        public bool ReadyToSave()
        {
            bool ready = true;
            string missingInfo = "Missing values in";
            // Both arrays compare degree offsets, so they check the mirrors rather than the radian
            // fields.
            double[] initvalues = { D0_init, D1_init, D2_init, DL1_init, DL2_init, DT2_init, O1Deg_init, O2Deg_init, O3Deg_init };
            double[] afterparam = { D0, D1, D2, DL1, DL2, DT2, O1Deg, O2Deg, O3Deg };

            if (SerialNo == "")
            {
                missingInfo += " Serial Number,";
                ready = false;
            }
            if (CalibrationDate == "")
            {
                missingInfo += " Calibration Date";
                ready = false;
            }

            missingInfo = missingInfo.TrimEnd(',');
            missingInfo += ".";

            // A zero initial value returns false at once, before OnError is raised.
            foreach (double value in initvalues)
            {
                if (value == 0)
                {
                    missingInfo = " Missing nominal values in Before Calibraion.";
                    ready = false;
                    return ready;
                }
            }

            // Stops at the first bad calibrated value and appends its message.
            foreach (double value in afterparam)
            {
                if (value == 0)
                {
                    missingInfo += " Data has to be calibrated first. Missing nominal values in After Calibraion.";
                    ready = false;
                    break;
                }
                if (value.ToString() == "NaN")
                {
                    missingInfo += " Invalid Calibration. Please check the data and calibrate again.";
                    ready = false;
                    break;
                }
            }
            if (ready == false)
            {
                OnError("Save Error", missingInfo);
            }
            return ready;
        }

        /// <summary>
        /// Reads a pose file written by SaveEncoderAngles and applies it according to position: a
        /// base setup, a triangle pose or a folded pose. It returns false when the dialog is
        /// cancelled or the file cannot be read or parsed.
        /// </summary>
        public bool LoadEncoderAngles(ArmPosition position)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // Base files and pose files start in different folders, matching where
            // SaveEncoderAngles writes them.
            if (position == ArmPosition.Base) dialog.InitialDirectory = LoadedBasePath;
            else dialog.InitialDirectory = LoadedCalibrationPath;
            dialog.FileName = "";
            dialog.Filter = "CSV File (*.csv)|*.csv|All files (*.*)|*.*";
            if (dialog.ShowDialog() == false) { return false; }

            // Each list starts with an empty dummy, so entry k matches file line k counted from 1.
            List<string> Labels = new List<string>() { "" };
            List<string> Values = new List<string>() { "" };
            List<string> DateLabels = new List<string>() { "" };
            List<string> Dates = new List<string>() { "" };
            try
            {
                using (StreamReader sr = new StreamReader(dialog.FileName))
                {
                    while (!sr.EndOfStream)
                    {
                        // Every line needs at least four comma-separated fields; fewer throw, and
                        // the read is reported as a load error.
                        string[] txtData = sr.ReadLine().Split(',');
                        Labels.Add(txtData[0]);
                        Values.Add(txtData[1]);
                        DateLabels.Add(txtData[2]);
                        Dates.Add(txtData[3]);
                    }
                }
            }
            catch (Exception ex)
            {
                OnError("Load Error", ex.Message + " Unable to load file.");
                return false;
            }

            try
            {
                var E1 = Convert.ToDouble(Values[2]);
                var E2 = Convert.ToDouble(Values[3]);
                var E3 = Convert.ToDouble(Values[4]);

                // Loading a pose also overwrites the current serial number.
                SerialNo = Values[1];
                OriginX = B0;
                OriginY = 0;
                if (position == ArmPosition.Base)
                {
                    if (Values.Count > 6)
                    {
                        BaseInformationUpdate(Convert.ToDouble(Values[5]));
                        HasBaseReferenceInformation = true;
                    }
                    // The base pose goes through the same setup as a live base reference but is
                    // not saved again.
                    SetupSecondaryBase(new Measurement(E1, E2, E3, -9999, "-9999"));
                    ReferenceDate = Dates[1];
                }
                else if (position == ArmPosition.Triangle) CalculateTrianglePos(new Measurement(E1, E2, E3, -9999, "-9999"));
                else if (position == ArmPosition.Folded) CalculateFoldedPos(new Measurement(E1, E2, E3, -9999, "-9999"));
            }
            catch (Exception ex)
            {
                OnError("Load Error", ex.Message + " Incompatible .csv file.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the header and the readings of a pose to a CSV named by position, serial number
        /// and timestamp. OnMeasurement reads the Record* flags here before clearing them, and that
        /// is how triangle and folded poses get three rows.
        /// </summary>
        public bool SaveEncoderAngles(Measurement e, ArmPosition position)
        {
            string date = DateTime.Now.ToString("yyMMdd_HHmm");
            // Four columns per line, which LoadEncoderAngles relies on.
            List<string> encoderAngles = new List<string>() { "Serial No:," + SerialNo + ", Reference Date:," + date };
            try
            {
                // Base references (both flags false) also record the two base IDs.
                if (RecordTrianglePos || RecordFoldedPos)
                {
                    encoderAngles.Add("E1," + e.Encoder1.ToString() + ",,");
                    encoderAngles.Add("E2," + e.Encoder2.ToString() + ",,");
                    encoderAngles.Add("E3," + e.Encoder3.ToString() + ",,");
                }
                else
                {
                    encoderAngles.Add("E1," + e.Encoder1.ToString() + ",,");
                    encoderAngles.Add("E2," + e.Encoder2.ToString() + ",,");
                    encoderAngles.Add("E3," + e.Encoder3.ToString() + ",,");
                    encoderAngles.Add("Primary Base," + ID_PrimaryBase.ToString() + ",,");
                    encoderAngles.Add("Secondary Base," + ID_SecondaryBase.ToString() + ",,");
                }
            }
            catch (Exception ex)
            {
                OnError("Save Error", ex.Message);
                return false;
            }
            // The dialog object only supplies the folder and name; it is never shown, so the file
            // is written straight to that path.
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            if (position == ArmPosition.Base)
            {
                // Only the base folder is created when missing.
                if (!Directory.Exists(CalvoMex.Data.Settings.AppFullPath + "\\Bases\\"))
                {
                    Directory.CreateDirectory(CalvoMex.Data.Settings.AppFullPath + "\\Bases\\");
                }
                saveFileDialog1.InitialDirectory = LoadedBasePath;
                saveFileDialog1.FileName = "BaseReference_" + SerialNo + "_" + date.Replace('/', '-') + ".csv";
            }
            else if (position == ArmPosition.Triangle)
            {
                saveFileDialog1.InitialDirectory = LoadedCalibrationPath;
                saveFileDialog1.FileName = "TrianglePosition_" + SerialNo + "_" + date.Replace('/', '-') + ".csv";
            }
            else if (position == ArmPosition.Folded)
            {
                saveFileDialog1.InitialDirectory = LoadedCalibrationPath;
                saveFileDialog1.FileName = "FoldedPosition_" + SerialNo + "_" + date.Replace('/', '-') + ".csv";
            }
            saveFileDialog1.Filter = "CSV File (*.csv)|*.csv|All files (*.*)|*.*";
            // An existing file with the same name is overwritten.
            var filepath = Path.Combine(saveFileDialog1.InitialDirectory, saveFileDialog1.FileName);
            try
            {
                // Truncating first and then appending leaves exactly the new lines.
                File.WriteAllText(filepath, string.Empty);
                File.AppendAllLines(filepath, encoderAngles);
            }
            catch (Exception ex)
            {
                OnError("Save Error", ex.Message + " Unable to save file.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stamps a new calibration date and writes a report with the initial and calibrated
        /// parameters plus every sample, replayed before and after. The row layout must stay in
        /// step with the fixed indices in LoadCalibration.
        /// </summary>
        public bool SaveCalibration()
        {
            // Setting the date raises the CalibDate event before anything is written.
            CalibrationDate = DateTime.Now.ToString("yyMMdd_HHmm");
            List<string> csv = new List<string>();
            csv.Add("Serial No:," + SerialNo + ",Calibration Date:," + CalibrationDate + ",,,,,,,");
            try
            {
                // Rebuilds the after-calibration positions with the current parameters, in the
                // same circle-then-line order as Calibrate.
                List<double> CircX = new List<double>(AllCirclesData.Count + AllLinesData.Count);
                List<double> CircY = new List<double>(AllCirclesData.Count + AllLinesData.Count);
                foreach (Circle circle in AllCirclesData)
                {
                    NumPoints = circle.Recordings.Count;
                    // FindXY_List is called separately for the X and Y results, so each element is
                    // replayed twice.
                    CircX.AddRange(FindXY_List(circle.Recordings).Item1);
                    CircY.AddRange(FindXY_List(circle.Recordings).Item2);
                }
                foreach (Line line in AllLinesData)
                {
                    NumPoints = line.Recordings.Count;
                    CircX.AddRange(FindXY_List(line.Recordings).Item1);
                    CircY.AddRange(FindXY_List(line.Recordings).Item2);
                }

                csv.Add(",,,,,,,,,,");
                csv.Add("Before Calibration,,,,,,,,,,");
                csv.Add("Distances (mm),,,Offsets,,,,,,,");
                // Rows D1 to DL1 carry the offsets in columns 3 to 5; column 5 (radians) is what
                // LoadCalibration reads for the calibrated set.
                csv.Add("D0," + D0_init.ToString() + ",,,Deg,Rad,,,,,,");
                csv.Add("D1," + D1_init.ToString() + ",,O1," + O1Deg_init.ToString() + "," + O1Rad_init.ToString() + ",,,,,");
                csv.Add("D2," + D2_init.ToString() + ",,O2," + O2Deg_init.ToString() + "," + O2Rad_init.ToString() + ",,,,,");
                csv.Add("B0," + B0_init.ToString() + ",,O3," + O3Deg_init.ToString() + "," + O3Rad_init.ToString() + ",,,,,");
                csv.Add("DL1," + DL1_init.ToString() + ",,O3_T," + O3Deg_T_init.ToString() + "," + O3Rad_T_init.ToString() + ",,,,,");
                csv.Add("DL2," + DL2_init.ToString() + ",,,,,,,,,");
                csv.Add("DT1," + DT1_init.ToString() + ",,,,,,,,,");
                csv.Add("DT2," + DT2_init.ToString() + ",,,,,,,,,");

                csv.Add(",,,,,,,,,,");
                csv.Add("After Calibration,,,,,,,,,,");
                csv.Add("Distances (mm),,,Offsets,,,,,,,");
                // Same layout as the initial block, 11 lines further down.
                csv.Add("D0," + D0.ToString() + ",,,Deg,Rad,,,,,,");
                csv.Add("D1," + D1.ToString() + ",,O1," + O1Deg.ToString() + "," + O1Rad.ToString() + ",,,,,");
                csv.Add("D2," + D2.ToString() + ",,O2," + O2Deg.ToString() + "," + O2Rad.ToString() + ",,,,,");
                csv.Add("B0," + B0.ToString() + ",,O3," + O3Deg.ToString() + "," + O3Rad.ToString() + ",,,,,");
                csv.Add("DL1," + DL1.ToString() + ",,O3_T," + O3Deg_T.ToString() + "," + O3Rad_T.ToString() + ",,,,,");
                csv.Add("DL2," + DL2.ToString() + ",,,,,,,,,");
                csv.Add("DT1," + DT1.ToString() + ",,,,,,,,,");
                csv.Add("DT2," + DT2.ToString() + ",,,,,,,,,");

                csv.Add(",,,,,,,,,,");
                csv.Add("Measurements,,,,,Before Calibration,,,After Calibration,,");
                csv.Add("E1,E2,E3,LD,,X,Y,,X,Y,");
                // These rows use the sample lists that Calibrate filled, so saving before any
                // calibration run leaves them empty or mismatched with TotalPoints.
                for (int count = 0; count < TotalPoints; count++)
                {
                    csv.Add(Math.Round(E1_Rad[count], 6).ToString() + "," + Math.Round(E2_Rad[count], 6).ToString() + "," + Math.Round(E3_Rad[count], 6).ToString() + "," + L[count].ToString()
                            + ",," + X_init[count].ToString() + "," + Y_init[count].ToString() + ",," + CircX[count].ToString() + "," + CircY[count].ToString());
                }
            }
            catch (Exception ex)
            {
                OnError("Save Error", ex.Message);
                return false;
            }

            // The chosen name has no extension added here.
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.InitialDirectory = Settings.CalibFilesPath;
            saveFileDialog1.FileName = "Calibration_" + SerialNo + "_" + CalibrationDate.Replace('/', '-');
            saveFileDialog1.Filter = "CSV File (*.csv)|*.csv|All files (*.*)|*.*";
            try
            {
                // A cancelled dialog returns false without raising an error.
                if (saveFileDialog1.ShowDialog() == true)
                {
                    File.WriteAllText(saveFileDialog1.FileName, string.Empty);
                    File.AppendAllLines(saveFileDialog1.FileName, csv);
                }
                else
                {
                    Console.WriteLine("Save calibration is cancelled.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                OnError("Save Error", ex.Message + " Unable to save file.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The starting folder for triangle and folded pose files; LoadCalibration's dialog updates
        /// it to the folder of the chosen file.
        /// </summary>
        public string LoadedCalibrationPath
        {
            get
            {
                return loadedcalibrationpath;
            }
            set
            {
                loadedcalibrationpath = value;
                OnPropertyChanged("LoadedCalibrationPath");
            }
        }

        /// <summary>
        /// The starting folder for base reference files.
        /// </summary>
        public string LoadedBasePath
        {
            get
            {
                return loadedBasePath;
            }
            set
            {
                loadedBasePath = value;
                OnPropertyChanged("LoadedBasePath");
            }
        }

        private bool LoadDefaultCalibration(string FileName)
        {
            // Only the file name is used, combined with the calibration folder, whatever path the
            // caller had.
            FileName = Path.Combine(Settings.CalibFilesPath, FileName);
            List<string> Prefix = new List<string>() { "" };
            List<string> Suffix = new List<string>() { "" };
            try
            {
                using (StreamReader sr = new StreamReader(FileName))
                {
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        string[] txtData = line.Split(',');
                        // Every line needs at least two fields.
                        Prefix.Add(txtData[0]);
                        Suffix.Add(txtData[1]);
                    }
                }
            }
            catch (Exception ex)
            {
                OnError("Load Error", ex.Message + " Unable to load file.");
                return false;
            }

            try
            {
                // The first entry in each list is a dummy, so Suffix[k] is line k.
                CalibrationDate = Suffix[1];
                D0_init = Convert.ToDouble(Suffix[2]);
                D1_init = Convert.ToDouble(Suffix[3]);
                D2_init = Convert.ToDouble(Suffix[4]);
                DL1_init = Convert.ToDouble(Suffix[5]);
                DL2_init = Convert.ToDouble(Suffix[6]);
                DT1_init = Convert.ToDouble(Suffix[7]);
                DT2_init = Convert.ToDouble(Suffix[8]);
            }
            catch (Exception ex)
            {
                OnError("Load Error", ex.Message + " Incompatible .csv file.");
                return false;
            }
            // Even a successful default load is reported through the Error event, as a warning.
            OnError("Calibration Warning", "Default Calibration Loaded. Please calibrate SealScanner or place the caibration folder at C:\\Users\\Public\\Documents\\CalvoMex\\SealScan\\Calibration.");
            return true;
        }

        /// <summary>
        /// Loads a saved calibration report into both the working set and the saved initial
        /// distances. It takes a named file, the default file, or a file picked in a dialog.
        /// </summary>
        public bool LoadCalibration(string FileName = null, bool useDefault = false)
        {
            // With useDefault, the result of LoadDefaultCalibration is not passed on, and the
            // method returns true.
            if (useDefault) LoadDefaultCalibration(FileName);
            else
            {
                // With no name given, the dialog decides: a cancel returns false, picking the
                // default file loads it, and any other file falls through to parsing.
                if (FileName == null)
                {
                    // The dialog stays in a local function, so loading a named file also runs where WPF
                    // is absent (the tests under Mono).
                    bool? loadedFromDialog = LoadFromDialog();
                    if (loadedFromDialog.HasValue) return loadedFromDialog.Value;
                }
                else
                {
                    // A given name is matched against the file names under the calibration folder,
                    // including subfolders, and the first match wins. With no match, the name is
                    // opened as given.
                    DirectoryInfo di = new DirectoryInfo(Settings.CalibFilesPath);
                    FileInfo[] numberOfFiles = di.GetFiles("*.csv", SearchOption.AllDirectories);
                    foreach (FileInfo fi in numberOfFiles)
                    {
                        if (fi.Name == FileName)
                        {
                            FileName = fi.FullName;
                            break;
                        }
                    }
                }
                // Returns false on cancel, the default loader's result for the default file, and
                // null to continue with the chosen file.
                bool? LoadFromDialog()
                {
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.FileName = "";
                    dialog.Filter = "CSV File (*.csv)|*.csv|All files (*.*)|*.*";
                    if (dialog.ShowDialog() == false) { return false; }
                    FileName = dialog.FileName;
                    string directory = dialog.FileName;
                    // Cuts the path at the last backslash, so "dir\\file.csv" gives "dir".
                    int length = directory.Length - directory.LastIndexOf('\\');
                    int length2 = directory.Length - length;
                    LoadedCalibrationPath = directory.Substring(0, length2);

                    // The default file has a different two-column layout, so it goes through its
                    // own loader.
                    if (dialog.SafeFileName == "Calibration_Default_010101_0000.csv")
                    {
                        if (LoadDefaultCalibration(dialog.SafeFileName)) { return true; }
                        return false;
                    }
                    // null tells the caller to parse the chosen file in the report format.
                    return null;
                }
                // Ten columns are read from every line, matching the layout SaveCalibration
                // writes; each list starts with a dummy so index k is file line k.
                List<string> Prefix = new List<string>() { "" };
                List<string> Distances = new List<string>() { "" };
                List<string> Column2 = new List<string>() { "" };
                List<string> OffsetNames = new List<string>() { "" };
                List<string> Degrees = new List<string>() { "" };
                List<string> Radians = new List<string>() { "" };
                List<string> Column6 = new List<string>() { "" };
                List<string> Column7 = new List<string>() { "" };
                List<string> Column8 = new List<string>() { "" };
                List<string> Column9 = new List<string>() { "" };

                try
                {
                    // A line with fewer than ten fields throws, and the read is reported as a load
                    // error.
                    using (StreamReader sr = new StreamReader(FileName))
                    {
                        while (!sr.EndOfStream)
                        {
                            string line = sr.ReadLine();
                            string[] txtData = line.Split(',');
                            Prefix.Add(txtData[0]);
                            Distances.Add(txtData[1]);
                            Column2.Add(txtData[2]);
                            OffsetNames.Add(txtData[3]);
                            Degrees.Add(txtData[4]);
                            Radians.Add(txtData[5]);
                            Column6.Add(txtData[6]);
                            Column7.Add(txtData[7]);
                            Column8.Add(txtData[8]);
                            Column9.Add(txtData[9]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    OnError("Load Error", ex.Message + " Unable to load file.");
                    return false;
                }

                try
                {
                    this.SerialNo = Distances[1];
                    CalibrationDate = OffsetNames[1];
                    this.D0 = Convert.ToDouble(Distances[16]);
                    this.D1 = Convert.ToDouble(Distances[17]);
                    this.D2 = Convert.ToDouble(Distances[18]);
                    // An empty B0 cell leaves the current B0 as it is.
                    if (Distances[19] != "") this.B0 = Convert.ToDouble(Distances[19]);
                    this.DL1 = Convert.ToDouble(Distances[20]);
                    this.DL2 = Convert.ToDouble(Distances[21]);
                    this.DT1 = Convert.ToDouble(Distances[22]);
                    this.DT2 = Convert.ToDouble(Distances[23]);

                    this.O1Rad = Convert.ToDouble(Radians[17]);
                    this.O2Rad = Convert.ToDouble(Radians[18]);
                    this.O3Rad = Convert.ToDouble(Radians[19]);
                    // An empty T offset keeps the current O3Rad_T.
                    if (Radians[20] != "")
                    {
                        this.O3Rad_T = Convert.ToDouble(Radians[20]);
                    }

                    D0_init = Convert.ToDouble(Distances[5]);
                    D1_init = Convert.ToDouble(Distances[6]);
                    D2_init = Convert.ToDouble(Distances[7]);
                    DL1_init = Convert.ToDouble(Distances[9]);
                    DL2_init = Convert.ToDouble(Distances[10]);
                    if (Distances[8] != "") this.B0_init = Convert.ToDouble(Distances[8]);
                    DT1_init = Convert.ToDouble(Distances[11]);
                    DT2_init = Convert.ToDouble(Distances[12]);
                }
                catch (Exception ex)
                {
                    OnError("Load Error", ex.Message + " Incompatible .csv file.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces AllCirclesData with the chosen scan files, each read as a header line, two
        /// skipped lines and then sample records.
        /// </summary>
        public bool LoadCircleScans()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.FileName = "";
            dialog.Filter = "CSV File (*.csv)|*.csv|All files (*.*)|*.*";
            if (dialog.ShowDialog() == false) { return false; }

            // The old list is cleared only after the dialog is confirmed.
            AllCirclesData.Clear();
            foreach (string fileName in dialog.FileNames)
            {
                try
                {
                    List<string> csv = new List<string>();
                    using (StreamReader sr = new StreamReader(fileName))
                    {
                        while (!sr.EndOfStream)
                        {
                            string line = sr.ReadLine();
                            csv.Add(line);
                        }
                        // Header layout as SaveCircle writes it: the name in column 1 and X, Y and
                        // radius in columns 3, 5 and 7.
                        string[] line0 = csv[0].Split(',');
                        string circleName = line0[1];
                        double centreX = Convert.ToDouble(line0[3]);
                        double centreY = Convert.ToDouble(line0[5]);
                        double Radius = Convert.ToDouble(line0[7]);
                        List<string> recordings = new List<string>();
                        List<int> outliers = new List<int>();
                        // Records start on the fourth line, after the header, the blank line and
                        // the column titles.
                        for (int count = 3; count < csv.Count; count++)
                        {
                            recordings.Add(csv[count]);
                            outliers.Add(0);
                        }
                        AllCirclesData.Add(new Circle() { CircleName = circleName, CentreX = centreX, CentreY = centreY, Radius = Radius, Recordings = recordings, Outliers = outliers });
                        // NumPoints here holds the number of circles loaded; later users overwrite
                        // it with sample counts.
                        NumPoints = AllCirclesData.Count;

                    }
                }
                catch (Exception e)
                {
                    // The first failing file stops the load; files read before it stay in the
                    // list.
                    OnError("Load Error", e.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the live buffers as a circle scan file and puts the same scan into
        /// AllCirclesData, replacing any circle with the same name, so it can be calibrated without
        /// reloading.
        /// </summary>
        public bool SaveCircle(string filepath)
        {
            bool success = true;
            try
            {
                List<string> columns = new List<string>();
                List<string> recordings = new List<string>();
                // Header layout that LoadCircleScans expects.
                columns.Add("Circle Name," + CircleName + ",X," + nCircleX.ToString() + ",Y," + nCircleY.ToString() + ",R," + nCircleR.ToString());
                columns.Add(",,,,,,,");
                columns.Add("E1,E2,E3,LD,X,Y,,");
                // Writes the first NumPoints live samples, so NumPoints must still count the
                // current recording.
                for (int count = 0; count < NumPoints; count++)
                {
                    recordings.Add(E1_Rad[count].ToString() + "," + E2_Rad[count].ToString() + "," + E3_Rad[count].ToString() + "," + L[count].ToString() + "," + X[count].ToString() + "," + Y[count].ToString());
                    columns.Add(E1_Rad[count].ToString() + "," + E2_Rad[count].ToString() + "," + E3_Rad[count].ToString() + "," + L[count].ToString() + "," + X[count].ToString() + "," + Y[count].ToString() + ",,");
                }
                // Only the first circle with a matching name is removed; the loop ends right after
                // removing it.
                foreach (Circle circle in AllCirclesData)
                {
                    if (circle.CircleName == CircleName)
                    {
                        AllCirclesData.Remove(circle);
                        break;
                    }
                }
                // The in-memory entry gets no Outliers list, unlike loaded circles.
                AllCirclesData.Add(new Circle() { CircleName = CircleName, CentreX = nCircleX, CentreY = nCircleY, Radius = nCircleR, Recordings = recordings });
                File.WriteAllLines(filepath, columns);
                success = true;
            }
            catch (Exception ex)
            {
                success = false;
                OnError("Save Error", ex.Message);
            }
            return success;
        }

        /// <summary>
        /// Same as SaveCircle, for lines: the nominal width is stored as X and the height as Y.
        /// </summary>
        public bool SaveLine(string filepath)
        {
            bool successfulSave = true;
            try
            {
                List<string> columns = new List<string>();
                List<string> recordings = new List<string>();
                // Header layout that LoadLineScans expects.
                columns.Add("Line Name," + LineName + ",X," + nLineWidth.ToString() + ",Y," + nLineHeight.ToString() + ",,");
                columns.Add(",,,,,,,");
                columns.Add("E1,E2,E3,LD,X,Y,,");
                for (int count = 0; count < NumPoints; count++)
                {
                    recordings.Add(E1_Rad[count].ToString() + "," + E2_Rad[count].ToString() + "," + E3_Rad[count].ToString() + "," + L[count].ToString() + "," + X[count].ToString() + "," + Y[count].ToString());
                    columns.Add(E1_Rad[count].ToString() + "," + E2_Rad[count].ToString() + "," + E3_Rad[count].ToString() + "," + L[count].ToString() + "," + X[count].ToString() + "," + Y[count].ToString() + ",,");
                }
                // Only the first line with a matching name is replaced.
                foreach (Line line in AllLinesData)
                {
                    if (line.LineName == LineName)
                    {
                        AllLinesData.Remove(line);
                        break;
                    }
                }
                AllLinesData.Add(new Line() { LineName = LineName, X = nLineWidth, Y = nLineHeight, Recordings = recordings });
                File.WriteAllLines(filepath, columns);
                successfulSave = true;
            }
            catch (Exception ex)
            {
                successfulSave = false;
                OnError("Save Error", ex.Message);
            }
            return successfulSave;
        }

        /// <summary>
        /// Same flow as LoadCircleScans: confirm the dialog, clear the list, then read each file's
        /// header and records.
        /// </summary>
        public bool LoadLineScans()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.FileName = "";
            dialog.Filter = "CSV File (*.csv)|*.csv|All files (*.*)|*.*";
            if (dialog.ShowDialog() == false) { return false; }
            AllLinesData.Clear();
            foreach (string fileName in dialog.FileNames)
            {
                try
                {
                    List<string> csv = new List<string>();
                    using (StreamReader sr = new StreamReader(fileName))
                    {
                        while (!sr.EndOfStream)
                        {
                            string line = sr.ReadLine();
                            csv.Add(line);
                        }
                        // The line header carries the name in column 1 and the nominal X and Y in
                        // columns 3 and 5.
                        string[] line0 = csv[0].Split(',');
                        string lineName = line0[1];
                        double x = Convert.ToDouble(line0[3]);
                        double y = Convert.ToDouble(line0[5]);

                        List<string> recordings = new List<string>();
                        // Records start on the fourth line, as written by SaveLine.
                        for (int count = 3; count < csv.Count; count++)
                        {
                            recordings.Add(csv[count]);
                        }
                        AllLinesData.Add(new Line() { LineName = lineName, X = x, Y = y, Recordings = recordings });
                        // Holds the number of lines loaded, not samples.
                        NumPoints = AllLinesData.Count;

                    }
                }
                catch (Exception ex)
                {
                    OnError("Load Error", ex.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Filters a point cloud in two stages: Smooth traces contour points through it, then
        /// PointSequence replaces each contour point with a local mean. Listeners get the result as
        /// a message; an empty input does nothing.
        /// </summary>
        public void FilterPoints(List<FilteringPoint> rawPoints)
        {
            if (rawPoints.Count > 0)
            {
                Smooth(rawPoints);
                // The traced contour becomes the input of the second stage.
                var rawPoints2 = ContourPoints.Select(p => new FilteringPoint(p)).ToList();
                PointSequence(rawPoints2);
                // Raised on the calling thread after both stages.
                FilteredPoints?.Invoke(this, GetFilteredPointsMessage());
            }
        }
        /// <summary>
        /// Repeatedly seeds a section at the unselected point nearest the cloud's mean x+y, then
        /// walks the contour Up and Down from it. It stops once no more than PointThreshold points
        /// remain unselected.
        /// </summary>
        private void Smooth(List<FilteringPoint> rawPoints)
        {
            ContourPoints.Clear();
            RawPoints = rawPoints;
            while (true)
            {
                // Points taken by earlier sections are excluded when choosing the next seed and
                // the stopping count.
                var rawPoints2 = RawPoints.Where(p => p.Selected_Global == false).ToList();
                // The only exit; each section must mark points as selected for the loop to end.
                if (rawPoints2.Count <= PointThreshold) return;
                // Section flags reset per section, while global flags persist across sections.
                RawPoints.ForEach(a => a.Selected_Section = false);
                DownDone = false;
                UpDone = false;

                // x + y is used as a one-number position, so the seed lies near the middle of the
                // remaining cloud along the diagonal.
                var meanTaxicabDistance = rawPoints2.Average(p => p.X + p.Y);
                // MinBy takes the first point with the smallest gap to that mean.
                StartPoint = rawPoints2.Select(p => p.Point).MinBy(p => Math.Abs((p.X + p.Y) - meanTaxicabDistance));

                // median starts at the seed; the Up pass may replace it, and the Down pass reuses
                // that value as its section seed.
                var median = StartPoint;
                // Both passes share StartPoint; the Down pass uses UpDone and upDonePoint to stop
                // where the Up pass ended.
                foreach (var direction in new FilterDirection[] { FilterDirection.Up, FilterDirection.Down })
                {
                    SectionSlopes.Clear();
                    SectionPredictedPoints.Clear();
                    SectionContourPoints.Clear();
                    var slope = GetSlope(StartPoint, direction);

                    switch (direction)
                    {
                        case FilterDirection.Up:
                            // Only the Up pass adds an initial weighted mean, and only when the
                            // cloud around the seed has more than PointThreshold points.
                            var points = GetPointCloud(StartPoint, WindowThreshold, GetAnyPoints()).ToList();
                            if (points.Count > PointThreshold)
                            {
                                ContourPoints.Add(median = GetWeightedMean(points, StartPoint, slope));
                            }
                            MarkAsSelected(points);
                            break;
                    }
                    // Seeds the section history that GetSlope and the stopping checks read.
                    SectionSlopes.Add(slope);
                    SectionContourPoints.Add(median);
                    SectionPredictedPoints.Add(StartPoint);
                    // FitPoints sets the ref flag to true when a pass ends, which
                    // CheckForCompletionLoop reads during the Down pass.
                    switch (direction)
                    {
                        case FilterDirection.Up:
                            FitPoints(ref UpDone, FilterDirection.Up);
                            // Recorded after the Up walk, so the Down walk can stop on reaching
                            // it.
                            upDonePoint = ContourPoints.Last();
                            break;
                        case FilterDirection.Down:
                            FitPoints(ref DownDone, FilterDirection.Down);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// All raw points, selected or not.
        /// </summary>
        private IEnumerable<FilteringPoint> GetAnyPoints()
        {
            return RawPoints;
        }

        /// <summary>
        /// Points not yet taken in the current section.
        /// </summary>
        private IEnumerable<FilteringPoint> GetNewSectionPoints()
        {
            return RawPoints.Where(p => p.Selected_Section == false);
        }

        /// <summary>
        /// Returns the section's untaken points when at least one of them is also untaken globally;
        /// otherwise returns an empty sequence.
        /// </summary>
        private IEnumerable<FilteringPoint> GetNewGlobalPoints()
        {
            var rawPoints2 = GetNewSectionPoints();
            // The returned set may still include globally selected points, as long as one fresh
            // point exists.
            if (rawPoints2.Any(p => p.Selected_Global == false))
            {
                return rawPoints2;
            }

            return RawPoints.Take(0);
        }

        /// <summary>
        /// Sets both the section and global flags on every given point.
        /// </summary>
        private void MarkAsSelected(IEnumerable<FilteringPoint> points)
        {
            points.ForEach(p => p.Selected_Global = p.Selected_Section = true);
        }

        /// <summary>
        /// Keeps the points within searchDiameter/2 of centerPoint, comparing squared lengths. A
        /// 3.5 diameter gives a squared limit of 3.0625.
        /// </summary>
        private IEnumerable<FilteringPoint> GetPointCloud(Point centerPoint, double searchDiameter, IEnumerable<FilteringPoint> points)
        {
            // The parameter is a diameter, so it is halved before squaring.
            var maxDistanceSquared = Math.Pow(searchDiameter / 2, 2);
            return points.WhereBy(p => p.Point - centerPoint, v => v.LengthSquared <= maxDistanceSquared);
        }

        /// <summary>
        /// Steps the contour until a step reports done, the walk returns to its start, or a hang is
        /// detected, then marks the direction as finished.
        /// </summary>
        private void FitPoints(ref bool done, FilterDirection direction)
        {
            while (!done)
            {
                if (FindNextContourPointAndReturnWhetherDone(direction))
                {
                    break;
                }

                if (CheckForCompletionLoop())
                {
                    break;
                }

                if (CheckForLoopHang())
                {
                    break;
                }
            }

            // Set even when the loop ended through a break.
            done = true;
        }

        /// <summary>
        /// Predicts the next point one WindowLength along the heading. When fewer than
        /// PointThreshold fresh points lie near it, it decides whether the section has ended.
        /// Either way it adds a weighted-mean point built from all points near the prediction.
        /// </summary>
        private bool FindNextContourPointAndReturnWhetherDone(FilterDirection direction)
        {
            bool addedLastPoint = false;
            bool addedFinalPoint = false;

            // The walk continues from the last section point, which is the seed on the first step.
            var point = SectionContourPoints.Last();
            var slope = GetSlope(point, direction);
            var point2 = GetIntersectionPoint(point, slope);
            // Counts only points still fresh for this section.
            var points = GetPointCloud(point2, WindowThreshold, GetNewGlobalPoints()).ToList();
            // A sparse neighbourhood means the walk is near the end of the contour or past it.
            if (points.Count < PointThreshold)
            {
                points = GetPointCloud(point2, WindowThreshold, GetNewSectionPoints()).ToList();
                MarkAsSelected(points);
                // Distance back to the section seed. A positive value under WindowThreshold while
                // going Up means the loop has closed.
                var lastStep = SectionContourPoints[0] - point;
                var lastStepDistance = lastStep.Length;
                // The check for a positive distance rules out the first step, where the current
                // point is the seed.
                if ((lastStepDistance > 0) && (lastStepDistance < WindowThreshold) && (direction == FilterDirection.Up))
                {
                    addedLastPoint = true;
                }
                else
                {
                    // Otherwise sparse steps are counted. With WindowLength 0.5 and
                    // WindowThreshold 3.5 the limit is 1.75, so when FinalPoints reaches 4 (2.0)
                    // the section ends, and the counter resets to 1.
                    FinalPoints++;
                    if (FinalPoints * WindowLength > WindowThreshold / 2)
                    {
                        FinalPoints = 1;
                        addedFinalPoint = true;
                    }
                }
            }

            // The new point is built from all nearby points, including those taken earlier, so a
            // sparse step still produces a point.
            points = GetPointCloud(point2, WindowThreshold, GetAnyPoints()).ToList();
            MarkAsSelected(points);
            point = GetWeightedMean(points, point2, slope);
            ContourPoints.Add(point);

            SectionContourPoints.Add(point);
            SectionPredictedPoints.Add(point2);
            SectionSlopes.Add(slope);

            // The bitwise OR evaluates both flags and reports done if either was set.
            return addedLastPoint | addedFinalPoint;
        }

        /// <summary>
        /// Estimates the local heading in radians from a cloud of diameter 2·WindowThreshold. It
        /// fits a direction through the means of the first and last thirds of the points, sorted
        /// along the wider axis, then orients it by the previous predicted step.
        /// </summary>
        private double GetSlope(Point currentMedian, FilterDirection direction)
        {
            // A cloud twice the search window gives a steadier direction than the window used for
            // the mean.
            var points = GetPointCloud(currentMedian, WindowThreshold * 2, GetAnyPoints()).ToList();
            // Too few points give heading 0, pointing along +x.
            if (points.Count <= PointThreshold) return 0;
            double currentAngle = 0;
            double xRange = points.Max(p => p.X) - points.Min(p => p.X);
            double yRange = points.Max(p => p.Y) - points.Min(p => p.Y);
            // Sorting along the axis with the larger spread keeps the two thirds at opposite ends
            // of the local contour.
            var ordered = (xRange > yRange
                ? points.OrderBy(p => p.X).ThenBy(p => p.Y)
                : points.OrderBy(p => p.Y).ThenBy(p => p.X)
            ).ToList();
            // With the default PointThreshold of 5, at least 6 points reach here, so N is at least
            // 2.
            int N = ordered.Count / 3;
            double x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            for (int i = 0; i < N; i++)
            {
                FilteringPoint p1 = ordered[i], p2 = ordered[ordered.Count - i - 1];
                x1 += p1.X;
                y1 += p1.Y;
                x2 += p2.X;
                y2 += p2.Y;
            }
            x1 /= N;
            x2 /= N;
            y1 /= N;
            y2 /= N;
            var dx = x2 - x1;
            var dy = y2 - y1;
            // Atan returns a line angle in (-π/2, π/2); it gives the direction only up to a half
            // turn.
            currentAngle = Math.Atan(dy / dx);
            var n = SectionPredictedPoints.Count;
            // For the first steps of a section, Down turns the line angle by π so the two passes
            // start in opposite directions.
            if (n < 2)
            {
                if (direction != FilterDirection.Up)
                {
                    currentAngle = 180 * RadPerDegree + currentAngle;
                }
            }
            else
            {
                // Later steps use the unsigned angle and place it in the quadrant of the previous
                // predicted step. For example, |dy/dx| = 1 with a last step of (-1, -1) gives π +
                // π/4 = 225°.
                currentAngle = Math.Atan(Math.Abs(dy / dx));
                // Quadrants by the last step's signs: x > 0 and y > 0 keep the angle, x > 0 and y
                // ≤ 0 give 2π minus it, x ≤ 0 and y > 0 give π minus it, and x ≤ 0 and y ≤ 0 give
                // π plus it.
                var lastDirection = SectionPredictedPoints[n - 1] - SectionPredictedPoints[n - 2];
                if (lastDirection.X > 0)
                {
                    if (lastDirection.Y <= 0)
                    {
                        currentAngle = 2 * Math.PI - currentAngle;
                    }
                }
                else
                {
                    if (lastDirection.Y > 0)
                    {
                        currentAngle = Math.PI - currentAngle;
                    }
                    else
                    {
                        currentAngle = Math.PI + currentAngle;
                    }
                }
            }
            return currentAngle;
        }

        /// <summary>
        /// Steps WindowLength along the heading; heading 0 and WindowLength 0.5 from (10, 2) give
        /// (10.5, 2).
        /// </summary>
        private Point GetIntersectionPoint(Point currentMedian, double slope)
        {
            double x = currentMedian.X + Math.Cos(slope) * WindowLength;
            double y = currentMedian.Y + Math.Sin(slope) * WindowLength;
            return new Point(x, y);
        }

        /// <summary>
        /// Moves the predicted point sideways to the weighted mean of nearby points, measured
        /// across the heading. Offsets are rotated into a frame along and across the heading,
        /// weighted by max(0, WindowLength - |along|), and rotated back.
        /// </summary>
        private Point GetWeightedMean(List<FilteringPoint> points, Point predictedPoint, double currentAngle)
        {
            var newAngle = 2 * Math.PI - currentAngle;
            Point origin = new Point(0, 0);
            var angleDegrees = newAngle * 180 / Math.PI;
            // WPF Matrix.Rotate takes degrees, so the heading is converted first.
            var matrix = Matrix.Identity;
            var angleInDegrees = currentAngle * 180 / Math.PI;
            matrix.Rotate(angleInDegrees);
            var xAxis = new Point(1, 0) - origin;
            var yAxis = new Point(0, 1) - origin;

            // The rotated unit axes point along the heading (cos, sin) and across it (-sin, cos);
            // the Vector-times-Vector products below are dot products.
            var xAxis2 = xAxis * matrix;
            var yAxis2 = yAxis * matrix;

            var currentContourPoint = predictedPoint - origin;

            var sum = 0d;
            var ySum = 0d;
            var nextPointOnScaleLine = false;
            var lastPointOnScaleLine = false;
            var max = double.NegativeInfinity;
            var min = double.PositiveInfinity;
            foreach (var point in points)
            {
                var offsetPoint = (point.Point - predictedPoint);
                // Local coordinates: X is the distance ahead of the prediction and Y the distance
                // to its left.
                Point offsetPointRotated = new Point(offsetPoint * xAxis2, offsetPoint * yAxis2);
                if (offsetPointRotated.X < 0)
                {
                    nextPointOnScaleLine = true;
                    DoubleExtensions.SetMax(ref max, offsetPointRotated.X);
                }
                else if (offsetPointRotated.X > 0)
                {
                    lastPointOnScaleLine = true;
                    DoubleExtensions.SetMin(ref min, offsetPointRotated.X);
                }
                // A triangular weight: points WindowLength or more ahead or behind count for
                // nothing.
                double weight = Math.Max(0, WindowLength - Math.Abs(offsetPointRotated.X));
                sum += weight;
                ySum += (offsetPointRotated.Y * (weight));
            }
            // If no point lies within WindowLength along the heading, sum is 0 and the sideways
            // offset becomes NaN.
            var offset = new Point(0, ySum / sum);

            // With no points behind the prediction, it moves forward to the nearest point ahead;
            // with none ahead, it moves back to the nearest point behind.
            if (!nextPointOnScaleLine)
            {
                offset.X = min;
            }
            if (!lastPointOnScaleLine)
            {
                offset.X = max;

            }
            // Rotating the axes the other way turns the local offset back into world coordinates.
            matrix = Matrix.Identity;
            matrix.Rotate(-angleInDegrees);
            xAxis *= matrix;
            yAxis *= matrix;
            var offset1 = offset - origin;
            // Worked case: heading 90°, prediction (0, 0) and a single point (0.2, 0.1) give a
            // local offset of (0.1, -0.2), which maps back to (0.2, 0.1), the point itself.
            return currentContourPoint + new Point(offset1 * xAxis, offset1 * yAxis);
        }

        /// <summary>
        /// Ends a walk once the newest contour point comes back within 0.7·WindowLength of the
        /// section seed (0.35 for 0.5), or, during the Down pass, of the point where the Up pass
        /// ended.
        /// </summary>
        private bool CheckForCompletionLoop()
        {
            if (SectionContourPoints.Count > 2)
            {
                var point = ContourPoints.Last();
                var difference = StartPoint - point;
                var distance = difference.Length;
                Console.WriteLine("Distance to start : " + distance.ToString());
                // Checked only after more than two section points, so the first steps near the
                // seed do not stop the walk.
                if (distance < ((WindowLength) * 0.7))
                {
                    return true;
                }

                // UpDone is true only during the Down pass of a section.
                if (UpDone)
                {
                    difference = upDonePoint - point;
                    distance = difference.Length;
                    if (distance < ((WindowLength) * 0.7))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Detects a walk that circles in place: a step that lands within 0.7·WindowLength of the
        /// point two steps back is counted as a stall.
        /// </summary>
        private bool CheckForLoopHang()
        {
            int N = SectionContourPoints.Count;
            if (N > 2)
            {
                // Compares the newest section point with the one two steps earlier.
                var difference = SectionContourPoints[N - 3] - SectionContourPoints[N - 1];
                var distance = difference.Length;
                if (distance < ((WindowLength) * 0.7))
                {
                    loopHangCount += 1;
                    // The sixth stall ends the walk. The counter carries over between walks
                    // because good steps do not reset it.
                    if (loopHangCount > 5)
                    {
                        loopHangCount = 0;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The plain mean of the points' coordinates, using MathNet ArrayStatistics.
        /// </summary>
        private Point GetMean(IEnumerable<FilteringPoint> points)
        {
            var xArray = points.Select(a => a.X).ToArray();
            var yArray = points.Select(a => a.Y).ToArray();
            var meanX = ArrayStatistics.Mean(xArray);
            var meanY = ArrayStatistics.Mean(yArray);
            return new Point(meanX, meanY);
        }

        /// <summary>
        /// Replaces each input point with the mean of the points within a WindowLength/2 diameter
        /// of it, itself included. Output keeps the input count and order; for WindowLength 0.5 the
        /// radius is 0.25.
        /// </summary>
        private void PointSequence(List<FilteringPoint> rawPoints)
        {
            ContourPoints.Clear();
            RawPoints = rawPoints;
            foreach (var point in RawPoints)
            {
                // The point itself is always inside its own cloud, so the mean is defined.
                var points = GetPointCloud(point.Point, WindowLength / 2, GetAnyPoints()).ToList();
                var meanPoint = GetMean(points);
                ContourPoints.Add(meanPoint);
            }
        }

        /// <summary>
        /// Builds "^Measurement$FilteredPoints#" followed by "x,y,Yellow|" for each contour point
        /// and a closing "~".
        /// </summary>
        public string GetFilteredPointsMessage()
        {
            string message = "^Measurement$" + "FilteredPoints" + "#" ;

            for (int i = 0; i < ContourPoints.Count; i++)
            {
                // Coordinates are formatted with the current culture's ToString.
                message += ContourPoints[i].X.ToString() + "," + ContourPoints[i].Y.ToString() + ",Yellow|";
            }
            message.TrimEnd('|');
            message += "~";

            return message;
        }
        #endregion
    }
}
