/*
 * Downloads an installer executable over HTTP into a fixed folder under the public documents
 * directory, shows progress in a bound window, then launches the file. Download starts an
 * asynchronous WebClient transfer and hooks two handlers. The progress handler moves an assigned
 * ProgressBar, updates byte counts and a remaining-time text, and raises change notifications. The
 * completion handler runs the file and raises CloseDownloadWindow on success, or shows an error
 * box otherwise. dlProgressBar has to be assigned before progress events arrive, because the
 * handler writes to it directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Microsoft.Win32;


using CalvoMex.Data;
using CalvoMex.DRM;
using CalvoMex.MVVM;
using System.Net;
using System.ComponentModel;
using System.Diagnostics;
using DevExpress.Garsator.Core;

namespace CalvoMex.UI.Windows
{
    class DownloadCenterDownloadWindowViewModel : BindableBase
    {
        #region Members
        public int DownloadPercentage { get; set; }
        public long TotalDownloadSize { get; set; }
        public long RecievedSize { get; set; }
        /// <summary>
        /// Set when the transfer starts and used as the base for elapsed time in the remaining-time
        /// estimate.
        /// </summary>
        public DateTime _startTime { get; set; }
        public string TimeRemaining { get; set; }
        private DownloadCenterDownloadWindowViewModel TheViewModel;
        public ProgressBar dlProgressBar = null;
        #endregion
        #region Constructors
        public DownloadCenterDownloadWindowViewModel()
        {

        }       
        #endregion

        #region Events
        public event EventHandler<EventArgs> CloseDownloadWindow;
        #endregion

        #region Functions
        public void Download()
        {
            WebClient wc = new WebClient();
            Uri UpdateLink = new Uri("https://www.vendor.example/intdocs/SoftwareUpdates/DownloadCenter/DownloadCenter-2.0.0.0.exe");
            string path = @"C:\Users\Public\Documents\CalvoMex\DownloadCenter";
            Directory.CreateDirectory(path);
            String fileLocation = path + "\\DownloadCenter-2.0.0.0.exe";
            try
            {
                _startTime = DateTime.Now;
                // DownloadFileAsync returns at once, so transfer errors reach the completion
                // handler through e.Error rather than this catch.
                wc.DownloadFileAsync(UpdateLink, fileLocation);
                wc.DownloadProgressChanged += wc_DownloadProgressChanged;
                wc.DownloadFileCompleted += wc_DownloadFileCompleted;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message.ToString());
            }
        }

        private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            dlProgressBar.Value = e.ProgressPercentage;
            RecievedSize = e.BytesReceived;
            TotalDownloadSize = e.TotalBytesToReceive;
            // Skipping the estimate until bytes arrive keeps the division below from dividing by
            // zero.
            if (e.BytesReceived > 0)
            {
                var timeElapsed = (DateTime.Now - _startTime).TotalSeconds;
                // Scales elapsed time by the share still to come, so 10 s for 2 MB of 8 MB gives
                // an estimated total of 40 s and 30 s remaining.
                var estimatedTotalTime = timeElapsed * e.TotalBytesToReceive / e.BytesReceived;
                var timeRemaining = estimatedTotalTime - timeElapsed;
                TimeSpan t = TimeSpan.FromSeconds(timeRemaining);
                // Only the Minutes and Seconds parts are shown, so 3725 s reads as 2 minutes, 5
                // seconds.
                TimeRemaining = string.Format("Time Remaining: {0} Minutes, {1} Seconds",
                                    t.Minutes,
                                    t.Seconds);
            }
            // These are plain auto-properties, so bound views only see new values through these
            // explicit notifications.
            OnPropertyChanged("RecievedSize");
            OnPropertyChanged("TotalDownloadSize");
            OnPropertyChanged("TimeRemaining");
        }
        private void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    // Opens the same path that Download built for the saved file.
                    Process.Start(@"C:\Users\Public\Documents\CalvoMex\DownloadCenter\DownloadCenter-2.0.0.0.exe");
                    OnCloseDownloadWindow(this, new EventArgs());
                }
                else
                {
                    DXMessageBox.Show("Oops, Something Went Wrong Please Try Again", "Warning", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch
            {
                DXMessageBox.Show("Oops, Something Went Wrong Please Try Again", "Warning", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }
        #endregion

        #region Events Handle and Relay
        public void OnCloseDownloadWindow(object sender, EventArgs e)
        {
            // Copying the delegate first keeps the null check and the call on the same handler
            // list.
            EventHandler<EventArgs> handler = CloseDownloadWindow;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        #endregion

    }
}
