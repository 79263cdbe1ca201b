/*
 * Holds a named line's X, Y, error value and recording names; Recordings starts null.
 */
using System.Collections.Generic;

namespace BRAVOVEX
{
    public class Line
    {
        public string LineName { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public List<string> Recordings { get; set; }
        public double Error { get; set; }
    }
}
