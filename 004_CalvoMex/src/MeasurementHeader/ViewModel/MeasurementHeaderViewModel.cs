/*
 * Backs the measurement header editor. The constructor pairs each template definition with the
 * stored value of the same label, turns stored values no definition claims into deletable unknown
 * fields, and orders everything by index. Save and Cancel both first rebuild Header from the
 * current field view models through CreateHeader. Save writes it to HeaderStream; Cancel reads the
 * stored header back from that stream and asks before discarding edits that differ from it. Both
 * raise CloseRequested when the editor may close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using CalvoMex.MeasurementHeader.Model;
using CalvoMex.MVVM;
using CalvoMex.Properties;
using CalvoMex.UI.Windows;
using GalaSoft.MvvmLight.CommandWpf;


namespace CalvoMex.MeasurementHeader.ViewModel
{
    public class MeasurementHeaderViewModel : BindableBase
    {
        /// <summary>
        /// Editable backing list; Fields wraps it read-only, so unknown fields removed here also
        /// disappear from Fields.
        /// </summary>
        private ObservableCollection<FieldViewModel> _fields;

        /// <summary>
        /// Stream written by Save and re-read by Cancel to compare against the current edits.
        /// </summary>
        public Stream HeaderStream;
        /// <summary>
        /// Set only by CreateHeader, so it holds the last rebuilt header, not the header passed to
        /// the constructor.
        /// </summary>
        public Header Header;

        public ReadOnlyObservableCollection<FieldViewModel> Fields
        {
            get; 
        }

        public RelayCommand SaveCommand
        {
            // A new RelayCommand is built on every read of this property.
            get { return new RelayCommand(Save, false); }
        }

        public RelayCommand CancelCommand
        {
            get { return new RelayCommand(Cancel, false); }
        }

        public event EventHandler CloseRequested;

        public MeasurementHeaderViewModel(Template template = null, Header header = null, Stream headerStream = null)
        {

            HeaderStream = headerStream;

            List<FieldViewModel> fields = new List<FieldViewModel>();
            // These are working copies: each matched value is removed so it pairs with only one
            // definition, and whatever remains afterwards becomes an unknown field.
            List<StringFieldValue> remainingStrings = header?.StringValues.ToList() ?? new List<StringFieldValue>();
            List<DateTimeFieldValue> remainingDateTimes = header?.DateTimeValues.ToList() ?? new List<DateTimeFieldValue>();

            if (template != null)
            {
                foreach (StringFieldDefinition stringDefinition in template.StringDefinition)
                {
                    string text = string.Empty;

                    foreach (StringFieldValue stringValue in remainingStrings)
                    {

                        if (stringValue.Header.Label == stringDefinition.Header.Label)
                        {
                            text = stringValue.String;
                            // The break right after Remove is required, because continuing to
                            // enumerate a List after changing it throws InvalidOperationException.
                            remainingStrings.Remove(stringValue);
                            break;

                        }
                    }

                    // The field takes its index from the template, and gets an empty string when
                    // no stored value has this label.
                    fields.Add(new StringFieldViewModel(stringDefinition.Header.Index, stringDefinition.Header.Label, text));
                }
                foreach (ChoiceOfStringFieldDefinition choiceDefinition in template.ChoiceOfStringDefinition)
                {
                    string text = string.Empty;

                    foreach (StringFieldValue stringValue in remainingStrings)
                    {

                        if (stringValue.Header.Label == choiceDefinition.Header.Label)
                        {
                            text = stringValue.String;
                            remainingStrings.Remove(stringValue);
                            break;

                        }
                    }

                    fields.Add(new ChoiceOfStringViewModel(choiceDefinition.Header.Index, choiceDefinition.Header.Label, choiceDefinition.Choices, text));
                }
                foreach (DateTimeFieldDefinition dateTimeDefinition in template.DateTimeDefinition)
                {
                    // A date field with no stored value starts at the current time.
                    DateTime dateTime = DateTime.Now;

                    foreach (DateTimeFieldValue dateTimeValue in remainingDateTimes)
                    {

                        if (dateTimeValue.Header.Label == dateTimeDefinition.Header.Label)
                        {
                            dateTime = dateTimeValue.DateTime;
                            remainingDateTimes.Remove(dateTimeValue);
                            break;

                        }
                    }

                    fields.Add(new DateTimeViewModel(dateTimeDefinition.Header.Index, dateTimeDefinition.Header.Label, dateTimeDefinition.DateTimeFormat, dateTime));
                }

                
            }

            // Stored values with no matching definition keep their stored index and can be deleted
            // by the user. Surplus dates are shown as text from DateTime.ToString().
            foreach (StringFieldValue surplusString in remainingStrings)
            {
                UnknownViewModel viewModel = new UnknownViewModel(surplusString.Header.Index, surplusString.Header.Label, surplusString.String);
                viewModel.DeleteRequested += UnknownViewModel_DeleteRequested;
                fields.Add(viewModel);
            }
            foreach (DateTimeFieldValue surplusDateTime in remainingDateTimes)
            {
                UnknownViewModel viewModel = new UnknownViewModel(surplusDateTime.Header.Index, surplusDateTime.Header.Label, surplusDateTime.DateTime.ToString());
                viewModel.DeleteRequested += UnknownViewModel_DeleteRequested;
                fields.Add(viewModel);
            }

            // Template fields and unknown fields are sorted together by index; List.Sort is not
            // stable, so equal indices may appear in either order.
            fields.Sort((FieldViewModel lhs, FieldViewModel rhs) => lhs.Index.CompareTo(rhs.Index));

            _fields = new ObservableCollection<FieldViewModel>(fields);

            Fields = new ReadOnlyObservableCollection<FieldViewModel>(_fields);

        }

        /// <summary>
        /// UnknownViewModel derives from StringFieldViewModel, so the first case also catches
        /// unknown fields and stores them as string values, including surplus dates already turned
        /// into text.
        /// </summary>
        private void CreateHeader()
        {
            List<DateTimeFieldValue> dateTimeValues = new List<DateTimeFieldValue>();
            List<StringFieldValue> stringValues = new List<StringFieldValue>();

            foreach (FieldViewModel vm in _fields)
            {
                switch (vm)
                {
                    case StringFieldViewModel svm:
                        stringValues.Add(new StringFieldValue(new FieldHeader(svm.Index, svm.Label), svm.String));
                        break;
                    case ChoiceOfStringViewModel svm:
                        stringValues.Add(new StringFieldValue(new FieldHeader(svm.Index, svm.Label), svm.Choice));
                        break;
                    case DateTimeViewModel dtvm:
                        dateTimeValues.Add(new DateTimeFieldValue(new FieldHeader(dtvm.Index, dtvm.Label), dtvm.DateTimeFormat, dtvm.DateTime));
                        break;
                }
            }

            Header header = Header.CreateFrom(dateTimeValues, stringValues);
            Header = header;
        }

        /// <summary>
        /// Removing from _fields drops the unknown field from the editor and from the next
        /// CreateHeader. A sender that is not an UnknownViewModel throws ArgumentException.
        /// </summary>
        private void UnknownViewModel_DeleteRequested(object sender, EventArgs e)
        {
            UnknownViewModel viewmodel = sender as UnknownViewModel ?? throw new ArgumentException(strings.A_UnexpectedSender_255);
            _fields.Remove(viewmodel);
        }

        /// <summary>
        /// Closes only if the write succeeds; on an IOException a warning is shown and the editor
        /// stays open with its edits.
        /// </summary>
        private void Save()
        {
            //save header to measurement file
            CreateHeader();

            try
            {
                Header.WriteToStream(HeaderStream);

                OnCloseRequested();
            }

            //cannot access stream, file path is already open
            catch (IOException)
            {
                var dr = DRADAVODialogView.Show(strings.A_CloseFilePath_255, strings.A_Warning_255, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.None);
                switch (dr)
                {
                    case System.Windows.MessageBoxResult.OK:
                        return;

                    default:
                        return;

                }


            }

        }

        private void Cancel()
        {
            CreateHeader();
            HeaderStream.Seek(0, SeekOrigin.Begin);
            // null means the stream held fewer than two lines or a mismatched header, so there is
            // nothing to compare and the editor closes without asking.
            Header old = Header.ReadFromStream(HeaderStream);

            if (old == null)
            {
                //no header file from start
                OnCloseRequested();
            }


            else
            {
                //check if dates modified
                foreach (DateTimeFieldValue v in Header.DateTimeValues)
                {
                    // Only values whose label exists in both headers are compared, so new labels
                    // never prompt. The first changed value shows a prompt: No keeps the editor
                    // open, and any other answer closes it without saving.
                    foreach (DateTimeFieldValue v2 in old.DateTimeValues)
                    {
                        if (v.Header.Label == v2.Header.Label)
                        {
                            if (v.DateTime == v2.DateTime)
                                continue;
                            else
                            {
                                //warning if dates have been changed

                                var result = DRADAVODialogView.Show(strings.A_DataLossAlert_255, strings.A_Warning_255, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.None);
                                switch (result)
                                {
                                    case System.Windows.MessageBoxResult.No:
                                        return;
                                    default:
                                        OnCloseRequested();
                                        return;
                                }

                            }

                        }
                    }
                }


                //check if strings modified
                foreach (StringFieldValue v in Header.StringValues)
                {
                    // Same comparison for string values, reached only when no date differed.
                    foreach (StringFieldValue v2 in old.StringValues)
                    {
                        if (v.Header.Label == v2.Header.Label)
                        {
                            if (v.String == v2.String)
                                continue;
                            else
                            {
                                //warning if strings have been changed
                                var result = DRADAVODialogView.Show(strings.A_DataLossAlert_255, strings.A_Warning_255, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.None);
                                switch (result)
                                {
                                    case System.Windows.MessageBoxResult.No:
                                        return;
                                    default:
                                        OnCloseRequested();
                                        return;
                                }

                            }

                        }
                    }
                }

                // No compared value changed, so the editor closes without a prompt.
                OnCloseRequested();

            }

        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void OnCloseRequested()
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }


    
}
