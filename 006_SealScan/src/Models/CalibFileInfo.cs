/*
 * Holds a calibration file's name, its directory and a creation time parsed from separate date and
 * time strings.
 */
using System;
using System.Globalization;

namespace SealScan.Models
{
	public class CalibFileInfo
	{
		public string FileName;
		public DateTime Created;
		public string FilePath;

		public CalibFileInfo(string fileName, string date, string time, string directory)
		{
			FileName = fileName;

			string combinedDateTime = date + "_" + time;
			// The six-digit date and four-digit time are joined with an underscore to match
			// yyMMdd_HHmm; if parsing fails, Created becomes DateTime.MinValue instead of an
			// exception being thrown.
			DateTime.TryParseExact(combinedDateTime, "yyMMdd_HHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out Created);
			FilePath = directory;
		}
	}
}
