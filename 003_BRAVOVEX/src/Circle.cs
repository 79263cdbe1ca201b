/*
 * Holds one circle's name, centre, radius and fit figures, with its recording names and outlier
 * indices; it has no logic of its own.
 */
using System.Collections.Generic;

namespace BRAVOVEX
{
    public class Circle
    {
        public string CircleName { get; set; }
        public double CentreX { get; set; }
        public double CentreY { get; set; }
        public double Radius { get; set; }
        /// <summary>
        /// Both lists start null, as no constructor creates them.
        /// </summary>
        public List<string> Recordings { get; set; }
        public List<int> Outliers { get; set; }
        public double PointCount { get; set; }
        public double OutliersCount { get; set; }
        public double FitError { get; set; }
        public double CentreError { get; set; }
    }
}
