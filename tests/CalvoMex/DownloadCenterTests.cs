using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CalvoMex.Manager;
using Xunit;

namespace Tests.CalvoMex
{
    public class DownloadCenterTests
    {
        /// <summary>
        /// A script stands in for the installed DownloadCenter and records the arguments it is
        /// started with.
        /// </summary>
        [Fact]
        public void LaunchPassesTheProductAndItsPathQuoted()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var output = Path.Combine(folder, "arguments.txt");
            var launcher = Path.Combine(folder, "launcher.sh");
            // The script prints each argument followed by '|'. A space inside one field therefore
            // shows it arrived as a single argument.
            File.WriteAllText(launcher, $"#!/bin/sh\nprintf '%s|' \"$@\" > '{output}'\n");
            Process.Start("chmod", $"+x \"{launcher}\"").WaitForExit();

            Assert.True(DownloadCenterManagement.LaunchDownloadCenter(launcher, "Seal Scan", "/opt/Seal Scan/SealScan.exe"));

            // LaunchDownloadCenter does not wait for the process. This polls up to 5 s (100 × 50
            // ms), then waits a little longer because the file can exist before printf has written
            // to it.
            for (int i = 0; i < 100 && !File.Exists(output); i++) Thread.Sleep(50);
            Thread.Sleep(100);
            Assert.Equal("/n|Seal Scan|/p|/opt/Seal Scan/SealScan.exe|", File.ReadAllText(output));
        }
    }
}
