using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BRAVOVEX;
using Xunit;
using Measurement = CalvoMex.EZAnything.Data.Models.Measurement;

namespace Tests.BRAVOVEX
{
    /// <summary>
    /// The arm maths as SealScan drives it: samples reach ArmCalculations.OnMeasurement, scans are saved with
    /// SaveCircle/SaveLine, and the calibration solves the geometry from them. ArmCalculations reads and saves
    /// BRAVOVEX's user settings file, so the test classes that make one share a collection and run one at a time.
    /// </summary>
    [Collection("BRAVOVEX user settings")]
    public class ArmCalculationsTests
    {
        // The arm the samples come from: lengths in mm, joint offsets in radians.
        private const double D0 = 82.12, D1 = 300, D2 = 250.05, DL1 = 2.46, DL2 = 79.12, O1 = 0.02, O2 = -0.015, O3 = 0.01;

        private static ArmCalculations NewCalc(double d1 = D1, double d2 = D2, double dl2 = DL2, double o1 = O1, double o2 = O2, double o3 = O3)
        {
            return new ArmCalculations { B0 = 0, D0 = D0, D1 = d1, D2 = d2, DL1 = DL1, DL2 = dl2, O1Rad = o1, O2Rad = o2, O3Rad = o3, O3Rad_T = o3 };
        }

        private static Measurement Sample(double e1, double e2, double e3, double laser, int baseId = 0)
        {
            return new Measurement { Encoder1 = e1, Encoder2 = e2, Encoder3 = e3, LaserDistance = laser, BaseID = baseId };
        }

        /// <summary>
        /// Encoder readings that put the object at (x, y) with the laser pointing along q, reading laser.
        /// </summary>
        private static Measurement SampleAt(double x, double y, double q, double laser)
        {
            double reach = DL2 + laser + 25;
            double e3x = x + Math.Sin(q) * DL1 - Math.Cos(q) * reach, e3y = y - Math.Cos(q) * DL1 - Math.Sin(q) * reach;
            double vx = e3x, vy = e3y - D0, d = Math.Sqrt(vx * vx + vy * vy);
            double a1 = Math.Atan2(vy, vx) + Math.Acos((D1 * D1 + d * d - D2 * D2) / (2 * D1 * d));
            double a2 = Math.Atan2(D1 * Math.Sin(a1) - vy, D1 * Math.Cos(a1) - vx);
            return Sample(a1 - O1, a2 - a1 - O2, q - a2 - O3, laser);
        }

        [Fact]
        public void ForwardKinematicsGivesTheObjectPointForInRangeLaserReadings()
        {
            var calc = NewCalc(o1: 0, o2: 0, o3: 0);
            var points = new List<MeasurementXYEventArgs>();
            calc.MeasurementXY += (s, e) => points.Add(e);

            // Every joint at 90°: link 1 straight up, link 2 back down, the laser head pointing up.
            calc.OnMeasurement(this, Sample(Math.PI / 2, 0, 0, 10));
            // A reading outside 0-24 mm has no object point.
            calc.OnMeasurement(this, Sample(Math.PI / 2, 0, 0, -33));

            Assert.Single(points);
            Assert.Equal(-DL1, points[0].X, 6);
            Assert.Equal(D0 + D1 - D2 + DL2 + 35, points[0].Y, 6);
            Assert.Equal($"{Math.PI / 2},0,0,10,{points[0].X},{points[0].Y}", calc.Csv.Single());
        }

        [Fact]
        public void BaseReferenceMapsSecondaryBaseSamplesIntoThePrimaryBaseFrame()
        {
            var calc = NewCalc(o1: 0, o2: 0, o3: 0);
            calc.DT1 = 0;
            calc.DT2 = 80;
            MeasurementBaseEventArgs reference = null;
            calc.MeasurementBase += (s, e) => reference = e;

            calc.BaseInformationUpdate(0);
            calc.SetupSecondaryBase(Sample(Math.PI / 2, 0, 0, -9999));

            // The secondary base sits DT2 beyond joint 3 along the laser head; its angle is the head's less 90°.
            Assert.Equal(0, calc.Base_Prim2Sec_X, 6);
            Assert.Equal(D0 + D1 - D2 + 80, calc.Base_Prim2Sec_Y, 6);
            Assert.Equal(0, calc.Base_Prim2Sec_A_Deg, 6);
            Assert.Equal(calc.Base_Prim2Sec_Y, reference.BaseEndY, 6);
            Assert.Equal(1, calc.ID_SecondaryBase);

            var points = new List<MeasurementXYEventArgs>();
            calc.MeasurementXY += (s, e) => points.Add(e);
            calc.HasBaseReferenceInformation = true;
            calc.OnMeasurement(this, Sample(Math.PI / 2, 0, 0, 10, baseId: 1));

            Assert.Equal(Arm.Bases.SecondaryBase.ToString(), calc.ArmBase);
            // Seen from the secondary base the object lies DL2 + 35 - 80 beyond it, with the Y axis mirrored.
            Assert.Equal(-DL1, points.Single().X, 6);
            Assert.Equal(80 - DL2 - 35, points.Single().Y, 6);
        }

        [Fact]
        public void LeastSquaresCalibrationRecoversTheArmFromCircleAndLineScans()
        {
            string folder = Path.Combine(Path.GetTempPath(), "BRAVOVEX_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // The nominal geometry the arm starts from is a little off.
                var calc = NewCalc(d1: 300.5, d2: 249.5, dl2: 79.6, o1: 0.018, o2: -0.013, o3: 0.008);
                calc.BaseTriangleX = 480;

                void Scan(Func<int, (double x, double y)> target)
                {
                    calc.RefreshVariables();
                    for (int i = 0; i < 36; i++)
                    {
                        var (x, y) = target(i);
                        calc.OnMeasurement(this, SampleAt(x, y, -Math.PI / 2 + 0.5 * Math.Sin(i * 2.3), 2 + i % 7 * 3));
                    }
                }

                foreach (var (name, cx, cy, r) in new[] { ("C1", 300.0, 200.0, 40.0), ("C2", 200.0, 260.0, 25.0), ("C3", 400.0, 100.0, 30.0), ("C4", 150.0, 150.0, 35.0) })
                {
                    calc.CircleName = name; calc.nCircleX = cx; calc.nCircleY = cy; calc.nCircleR = r;
                    Scan(i => (cx + r * Math.Cos(i * Math.PI / 18), cy + r * Math.Sin(i * Math.PI / 18)));
                    Assert.True(calc.SaveCircle(Path.Combine(folder, name + ".csv")));
                }
                calc.LineName = "Floor"; calc.nLineWidth = 0; calc.nLineHeight = 120;
                Scan(i => (220 + 4 * i, 120));
                Assert.True(calc.SaveLine(Path.Combine(folder, "Floor.csv")));
                calc.LineName = "Wall"; calc.nLineWidth = 400; calc.nLineHeight = 0;
                Scan(i => (400, 140 + 3 * i));
                Assert.True(calc.SaveLine(Path.Combine(folder, "Wall.csv")));
                Assert.Equal(3 + 36, File.ReadAllLines(Path.Combine(folder, "C1.csv")).Length);

                var triangle = SampleAt(470, 30, -0.4, 10);
                calc.E1Rad_Triangle = triangle.Encoder1;
                calc.E2Rad_Triangle = triangle.Encoder2;
                calc.E3Rad_Triangle = triangle.Encoder3;
                Assert.True(calc.ReadyToCalibrate());

                // Calibrate's passes as CalibrateAsync runs them; its accept prompt is WPF, so the passes are driven here.
                var lists = new[] { "E1_Rad", "E2_Rad", "E3_Rad", "L" }.Select(n => (List<double>)Field(n).GetValue(calc)).ToArray();
                lists.ToList().ForEach(l => l.Clear());
                foreach (var record in calc.AllCirclesData.SelectMany(c => c.Recordings).Concat(calc.AllLinesData.SelectMany(l => l.Recordings)))
                {
                    var values = record.Split(',');
                    for (int i = 0; i < 4; i++) lists[i].Add(Convert.ToDouble(values[i]));
                }
                // Passes run until none of the three errors improves, where Calibrate asks the user to accept.
                var errors = new List<double[]>();
                for (int pass = 0; pass < 100; pass++)
                {
                    foreach (var step in new[] { "DoRunO", "DoRunD", "DoRunT" })
                        typeof(ArmCalculations).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(calc, null);
                    var now = new[] { calc.TotalCircError, calc.TotalRadError, calc.TotalLocError };
                    if (errors.Count > 2 && Enumerable.Range(0, 3).All(k => errors.Last()[k] - now[k] < 0.00001)) break;
                    errors.Add(now);
                }

                Assert.Equal(0, calc.B0, 0.01);
                Assert.Equal(D0, calc.D0, 0.01);
                Assert.Equal(D1, calc.D1, 0.01);
                Assert.Equal(D2, calc.D2, 0.01);
                Assert.Equal(DL2, calc.DL2, 0.01);
                Assert.Equal(O1, calc.O1Rad, 0.00001);
                Assert.Equal(O2, calc.O2Rad, 0.00001);
                Assert.Equal(O3, calc.O3Rad, 0.00001);
                Assert.True(calc.TotalCircError < 0.001, "circle error " + calc.TotalCircError);
                // DoRunT places the secondary base of the triangle pose at (BaseTriangleX, 0).
                Assert.Equal(480, calc.SecondBasePosX, 3);
                Assert.Equal(0, calc.SecondBasePosY, 3);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TrianglePassSetsTheSecondaryBaseAlongTheXAxis()
        {
            var calc = NewCalc();
            calc.BaseTriangleX = 480;
            var triangle = SampleAt(470, 30, -0.4, 10);
            calc.E1Rad_Triangle = triangle.Encoder1;
            calc.E2Rad_Triangle = triangle.Encoder2;
            calc.E3Rad_Triangle = triangle.Encoder3;

            typeof(ArmCalculations).GetMethod("DoRunT", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(calc, null);

            // O3Rad_T turns the tool so that its angle plus 90° makes a whole turn: the base angle is 0.
            Assert.Equal(0, calc.Triangle_A_Rad, 6);
        }

        [Fact]
        public void CalibrationWaitsForScansAndTheTrianglePose()
        {
            var calc = NewCalc();
            var errors = new List<string>();
            calc.Error += (s, e) => errors.Add(e.ErrorTitle + ": " + e.ErrorMessage);

            Assert.False(calc.ReadyToCalibrate());
            calc.AllLinesData.Add(new Line { LineName = "Floor", Recordings = new List<string>() });
            Assert.False(calc.ReadyToCalibrate());
            calc.E1Rad_Triangle = calc.E2Rad_Triangle = calc.E3Rad_Triangle = 1;
            calc.O2Rad = 0;
            Assert.False(calc.ReadyToCalibrate());

            Assert.Equal(new[] { "Calibration Error: Please load circle/line scans to calibrate.", "Calibration Error: Missing values Triangle position.", "Calibration Error: Missing values in O2" }, errors);
        }

        [Fact]
        public void CalibrationCsvLoadsTheCalibratedAndTheInitialGeometry()
        {
            string file = Path.Combine(Path.GetTempPath(), "Calibration_SS0042_240703_1405.csv");
            File.WriteAllLines(file, CalibrationCsv("SS0042", 300.01));
            // LoadCalibration first looks for the name in the calibration folder, which the program creates; its
            // Windows path stays relative here: taken literally, or with MONO_IOMAP with '/' for '\\'.
            Directory.CreateDirectory(global::BRAVOVEX.Settings.CalibFilesPath);
            Directory.CreateDirectory(global::BRAVOVEX.Settings.CalibFilesPath.Replace('\\', '/'));
            try
            {
                var calc = new ArmCalculations { B0 = 7 };

                Assert.True(calc.LoadCalibration(file));

                Assert.Equal("SS0042", calc.SerialNo);
                Assert.Equal("240703_1405", calc.CalibrationDate);
                Assert.Equal(new[] { 82.12, 300.01, 250.05, 7, 2.46, 79.12, -2.62, 82.13 }, new[] { calc.D0, calc.D1, calc.D2, calc.B0, calc.DL1, calc.DL2, calc.DT1, calc.DT2 });
                Assert.Equal(new[] { 0.0192, 0.0367, 0.0541, 0.0559 }, new[] { calc.O1Rad, calc.O2Rad, calc.O3Rad, calc.O3Rad_T });
                Assert.Equal(new[] { 82, 300, 250, 0.5, 2.5, 79, -2.6, 82 }, new[] { calc.D0_init, calc.D1_init, calc.D2_init, calc.B0_init, calc.DL1_init, calc.DL2_init, calc.DT1_init, calc.DT2_init });
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// A calibration file as SaveCalibration writes it, with the calibrated D1 given; its "After" B0 is
        /// empty, which keeps the current B0.
        /// </summary>
        private static string[] CalibrationCsv(string serial, double d1) => new[]
        {
            $"Serial No:,{serial},Calibration Date:,240703_1405,,,,,,,", ",,,,,,,,,,", "Before Calibration,,,,,,,,,,", "Distances (mm),,,Offsets,,,,,,,",
            "D0,82,,,Deg,Rad,,,,,,", "D1,300,,O1,1,0.0175,,,,,", "D2,250,,O2,2,0.035,,,,,", "B0,0.5,,O3,3,0.052,,,,,", "DL1,2.5,,O3_T,3,0.052,,,,,",
            "DL2,79,,,,,,,,,", "DT1,-2.6,,,,,,,,,", "DT2,82,,,,,,,,,",
            ",,,,,,,,,,", "After Calibration,,,,,,,,,,", "Distances (mm),,,Offsets,,,,,,,",
            "D0,82.12,,,Deg,Rad,,,,,,", $"D1,{d1},,O1,1.1,0.0192,,,,,", "D2,250.05,,O2,2.1,0.0367,,,,,", ",,,O3,3.1,0.0541,,,,,", "DL1,2.46,,O3_T,3.2,0.0559,,,,,",
            "DL2,79.12,,,,,,,,,", "DT1,-2.62,,,,,,,,,", "DT2,82.13,,,,,,,,,",
            ",,,,,,,,,,", "Measurements,,,,,Before Calibration,,,After Calibration,,", "E1,E2,E3,LD,,X,Y,,X,Y,", "1.5,0.2,0.1,10,,1,2,,1,2"
        };

        private static FieldInfo Field(string name) => typeof(ArmCalculations).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

        [Fact]
        public void ContourFilterTracesARingOfScatteredPointsAndSendsIt()
        {
            var calc = new ArmCalculations();
            string message = null;
            calc.FilteredPoints += (s, m) => message = m;
            // A scanned seal: a ring of radius 20 around (50, 30), the points scattered 0.5 either side.
            var raw = Enumerable.Range(0, 2400).Select(i =>
            {
                double a = i * 2 * Math.PI / 2400, r = 20 + 0.5 * Math.Sin(i * 7.3);
                return new FilteringPoint(50 + r * Math.Cos(a), 30 + r * Math.Sin(a));
            }).ToList();

            calc.FilterPoints(raw);

            Assert.StartsWith("^Measurement$FilteredPoints#", message);
            Assert.EndsWith("~", message);
            // Once round the ring in steps of WindowLength (0.5), close to its centre line.
            Assert.InRange(calc.ContourPoints.Count, 230, 270);
            Assert.Equal(calc.ContourPoints.Count, message.Split('|').Length - 1);
            foreach (var p in calc.ContourPoints)
                Assert.InRange(Math.Sqrt((p.X - 50) * (p.X - 50) + (p.Y - 30) * (p.Y - 30)), 19.8, 20.2);
        }
    }
}
