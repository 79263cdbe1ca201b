/*
 * Modal window whose DataContext is a MeasurementHeaderViewModel built from a template, an
 * existing header and the header stream. Setting any of these three properties builds a new view
 * model from all three current values and wires its CloseRequested event to close the window. The
 * static ShowDialog reads the template and header from streams, shows a warning dialog and returns
 * when reading fails, and opens the window only when at least one of the two was read. The path
 * overload opens both files and keeps them open until the modal window closes.
 */
using CalvoMex.MVVM;
using CalvoMex.MeasurementHeader.Model;
using CalvoMex.MeasurementHeader.ViewModel;
using CalvoMex.Properties;
using CalvoMex.UI.Windows;
using System;
using System.IO;
using System.Windows;

namespace CalvoMex.MeasurementHeader.View
{
    /// <summary>
    /// Interaction logic for MeasurementHeaderWindow.xaml
    /// </summary>
    public partial class MeasurementHeaderWindow : DevExpress.Garsator.Core.DXWindow
    {
		#region Properties

		public MeasurementHeaderViewModel ViewModel
		{
			get => (MeasurementHeaderViewModel)DataContext;
			private set => DataContext = value;
		}

		public Stream HeaderStream
		{
			get => _headerStream;
			set
			{
				// Reference comparison, so only a different instance triggers a rebuild.
				if (_headerStream != value)
				{
					_headerStream = value;
					// The rebuilt view model carries only the three inputs, so edits made in the
					// previous instance are not carried over.
					RefreshViewModel();
				}
			}
		}

		public Template HeaderTemplate
		{
			get => _headerTemplate;
			set
			{
				if (_headerTemplate != value)
				{
					_headerTemplate = value;
					RefreshViewModel();
				}
			}
		}

		public Header ExistingHeader
		{
			get => _existingHeader;
			set
			{
				if (_existingHeader != value)
				{
					_existingHeader = value;
					RefreshViewModel();
				}
			}
		}
		#endregion


		#region Constructor

		public MeasurementHeaderWindow()
        {
            InitializeComponent();
            // The window starts with a view model built from three nulls, which the property
            // setters later replace.
            ViewModel = new MeasurementHeaderViewModel(null, null, null);
            ViewModel.CloseRequested += ViewModel_CloseRequested;
        }
        #endregion

        #region Methods

        private void RefreshViewModel()
		{
            ViewModel = new MeasurementHeaderViewModel(HeaderTemplate, ExistingHeader, HeaderStream);
			ViewModel.CloseRequested += ViewModel_CloseRequested;
		}

		private void ViewModel_CloseRequested(object sender, EventArgs e)
        {
            Close();
        }

        public static void ShowDialog(Stream templateStream, Stream headerStream)
        {
            Template template;
            try
			{
                // An IOException or FormatException from reading the template shows a warning and
                // returns without opening the window.
                template = Model.Template.ReadFromStream(templateStream);
            }
            catch (IOException)
			{
                DRADAVODialogView.Show(strings.A_TemplateIOException_255, strings.A_Warning_255, MessageBoxButton.OK, MessageBoxImage.None);
                return;
            }
            catch (FormatException)
			{
                DRADAVODialogView.Show(strings.A_TemplateFormatException_255, strings.A_Warning_255, MessageBoxButton.OK, MessageBoxImage.None);
                return;
            }

            Header header;
            try
			{
                // Only an IOException is handled for the header; any other exception from reading
                // it reaches the caller.
                header = Header.ReadFromStream(headerStream);
            }
            catch (IOException)
			{
                DRADAVODialogView.Show(strings.A_HeaderIOException_255, strings.A_Warning_255, MessageBoxButton.OK, MessageBoxImage.None);
                return;
            }

            // Either a template or a header is enough to open the window; only when both are null
            // is the no-data alert shown.
            if (header == null && template == null)
			{
                DRADAVODialogView.Show(strings.A_NoDataAlert_255, strings.A_Warning_255, MessageBoxButton.OK, MessageBoxImage.None);
            }
			else
			{
                // The initializer sets the three properties in order, so the view model is rebuilt
                // up to three times and the last rebuild has all three values.
                new MeasurementHeaderWindow()
                {
                    HeaderTemplate = template,
                    ExistingHeader = header,
                    HeaderStream = headerStream
                }.ShowDialog();
            }
        }

        public static void ShowDialog(string templatePath, string headerPath)
        {
            // The template is opened read-only; the header file is opened read-write and created
            // empty if it does not exist. Both streams are disposed only after the modal
            // ShowDialog returns.
            using (var reader = File.OpenRead(templatePath))
            using (var writer = File.Open(headerPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
			{
                ShowDialog(reader, writer);
            }
        }
        #endregion

        #region Data Members
        private Stream _headerStream;
		private Template _headerTemplate;
		private Header _existingHeader;
        #endregion
    }
}
