/*
 * Runs the WPF application's startup in a fixed order. It allows one running instance per machine
 * through a named global mutex, then pins every thread and WPF element culture to en-US. It then
 * hooks an app-domain handler that logs unhandled exceptions and shows them in a dialog. It
 * creates the product checker and runs its start check, then its continuous check. Last, it
 * empties three log files under the application path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.Versioning;
using System.Threading;
using System.Windows;

using CalvoMex.Debugging;
using CalvoMex.DRM;
using CalvoMex.Data;

using DevExpress.Garsator.Core;

namespace SealScan
{
	public partial class App : System.Windows.Application
	{
		// Singleton instance mutex for single-instance enforcement
		private static Mutex _instanceMutex;
		public CalvoMex.DRM.ProductChecker AppProductChecker;

		// =====================================================================
		//  Prevent launching when another instance is already running
		// =====================================================================
		protected override void OnStartup(StartupEventArgs e)
		{
			// Global mutex for the entire machine.
			_instanceMutex = new Mutex(true, @"Global\SealScanApplication", out bool createdNew);
			// createdNew is false when another process already holds the named mutex.
			if (!createdNew)
			{
				System.Windows.MessageBox.Show(
					"Another instance of SealScan is already running.\n\nPlease close it before opening a new one.",
					"SealScan — Already Running",
					System.Windows.MessageBoxButton.OK,
					System.Windows.MessageBoxImage.Information);
				// Closing releases only this process's handle, and returning after Shutdown keeps
				// the rest of startup from running.
				_instanceMutex.Close();
				Shutdown();
				return;
			}
			GC.KeepAlive(_instanceMutex);
		
			var culture = new CultureInfo("en-US");
			Thread.CurrentThread.CurrentCulture = culture;
			Thread.CurrentThread.CurrentUICulture = culture;
			CultureInfo.DefaultThreadCurrentCulture = culture;
			CultureInfo.DefaultThreadCurrentUICulture = culture;
			// This sets the default Language of every element so that bindings format with en-US;
			// WPF throws if this override is made twice for the same type.
			FrameworkElement.LanguageProperty.OverrideMetadata(
				typeof(FrameworkElement),
				new FrameworkPropertyMetadata(
					System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
			
			base.OnStartup(e);

			AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;

			AppProductChecker = new ProductChecker(Product.SealScan);

			AppProductChecker.CheckKeyAtStart();
			AppProductChecker.StartContinuousCheck();

			// Clear the contents of the following log files
			string[] filesToClear =
			{
				@"\Logging\DevicePrint.txt",
				@"\Logging\EZAnythingConsole.txt",
				@"\Logging\CommunicationLog.txt"
			};

			// Each relative path starts with a backslash and is appended directly to the
			// application path; missing files are skipped and existing ones are cut to zero
			// length.
			for (int i = 0; i < filesToClear.Length; i++)
			{
				string FileName = Settings.AppFullPath + filesToClear[i];
				if (File.Exists(FileName))
				{
					File.WriteAllText(FileName, string.Empty);
				}
			}
		}

		private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Logger.Log("CurrentDomainOnUnhandledException", LogType.Error, (Exception)e.ExceptionObject);
			Console.WriteLine(((Exception)e.ExceptionObject).ToString());
			// Invoke moves the dialog onto the UI thread, because the exception can come from any
			// thread.
			Application.Current.Dispatcher.Invoke(() =>
			{
				DXMessageBox.Show(Application.Current.MainWindow,
					e.ExceptionObject.ToString(), "SealScan Application Error", 
					MessageBoxButton.OK, MessageBoxImage.Error);
			});
		}
	}
}
