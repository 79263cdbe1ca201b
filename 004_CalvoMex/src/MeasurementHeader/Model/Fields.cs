/*
 * Models a measurement header as labelled, indexed fields and moves it between three forms: a
 * template text file that defines which fields exist, a two-line quoted CSV of labels and values,
 * and an Excel worksheet. Template.ReadFromStream turns each template line into a string, choice
 * or date definition, all numbered by one shared counter in line order. Header holds the filled-in
 * string and date values. WriteToStream and WriteToXlsxWorksheet merge both lists, sort them by
 * FieldHeader.Index and put labels before values. Header.ReadFromStream parses the CSV form back
 * and decides each value's kind by whether it parses as a date.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalvoMex.UI.Windows;


namespace CalvoMex.MeasurementHeader.Model
{
    /// <summary>
    /// Defines a field whose value is picked from a fixed list. The constructor copies the given
    /// choices into a new array, so later changes to the source sequence do not reach Choices, and
    /// a null sequence throws ArgumentNullException.
    /// </summary>
    public struct ChoiceOfStringFieldDefinition
    {
        public readonly FieldHeader Header;
        public readonly IReadOnlyList<string> Choices;

        public ChoiceOfStringFieldDefinition(FieldHeader header, IEnumerable<string> choices)
        {
            Header = header;
            if (choices == null) throw new System.ArgumentNullException(nameof(choices));
            Choices = System.Array.AsReadOnly(choices.ToArray());
        }
    }

    /// <summary>
    /// Defines a date field together with the format text taken from the template's %D{...} spec,
    /// which is used when the value is written out.
    /// </summary>
    public struct DateTimeFieldDefinition
    {
        public readonly FieldHeader Header;
        public readonly string DateTimeFormat;

        public DateTimeFieldDefinition(FieldHeader header, string dateTimeFormat)
        {
            Header = header;
            DateTimeFormat = dateTimeFormat;
        }
    }

    /// <summary>
    /// Holds a filled-in date plus the format it is written with. Header.ReadFromStream builds
    /// these with a null format, and DateTime.ToString with a null format falls back to the general
    /// culture format.
    /// </summary>
    public struct DateTimeFieldValue
    {
        public readonly FieldHeader Header;
        public readonly string DateTimeFormat;
        public readonly System.DateTime DateTime;

        public DateTimeFieldValue(FieldHeader header, string dateTimeFormat, System.DateTime dateTime)
        {
            Header = header;
            DateTimeFormat= dateTimeFormat;
            DateTime   = dateTime;
        }
    }

    /// <summary>
    /// Identifies a field by its sort position and its label. Labels are what stored values are
    /// matched to template definitions on, and a null label throws ArgumentNullException.
    /// </summary>
    public struct FieldHeader
    {
        public readonly int Index;
        public readonly string Label;

        public FieldHeader(int index, string label)
        {
            Index = index;
            Label = label ?? throw new System.ArgumentNullException(nameof(label));

        }
    }


    public struct StringFieldDefinition
    {
        public readonly FieldHeader Header;

        public StringFieldDefinition(FieldHeader header)
        {
            Header = header;
        }
    }

    /// <summary>
    /// Immutable set of filled-in field values for one measurement. The constructor is private, so
    /// instances come from CreateFrom or ReadFromStream.
    /// </summary>
    public class Header
    {
        public const string FILENAME_HEADER = "header.csv";

        public IReadOnlyList<DateTimeFieldValue> DateTimeValues
        {
            get;

        }

        public IReadOnlyList<StringFieldValue> StringValues
        {
            get; 
        }

        private Header(IReadOnlyList<DateTimeFieldValue> dateTimeValue, IReadOnlyList<StringFieldValue> stringValue)
        {
            StringValues = stringValue ?? throw new System.ArgumentNullException(nameof(stringValue));
            DateTimeValues = dateTimeValue ?? throw new System.ArgumentNullException(nameof(dateTimeValue));
        }

        /// <summary>
        /// One column per field, starting at column 1: labels go in row 1 and values in row 2, so
        /// the first field fills A1/A2 and the second B1/B2.
        /// </summary>
        public void WriteToXlsxWorksheet(ref ClosedXML.Excel.IXLWorksheet worksheet)
        {
            // String and date values are merged into one list of index, label and text, so output
            // follows field index rather than value kind; each date is formatted with its own
            // format here.
            List<(int i, string l, string value)> values = new List<(int, string, string)>();
            foreach (StringFieldValue stringValue in StringValues)
            {
                values.Add((stringValue.Header.Index, stringValue.Header.Label, stringValue.String));

            }
            foreach (DateTimeFieldValue dateTimeValue in DateTimeValues)
            {
                values.Add((dateTimeValue.Header.Index, dateTimeValue.Header.Label, dateTimeValue.DateTime.ToString(dateTimeValue.DateTimeFormat)));

            }

            // List.Sort is not stable, so fields sharing an index may come out in either order.
            values.Sort((lhs, rhs) => { return lhs.i.CompareTo(rhs.i); });

            int labelRow = 1;
            int column = 1;

            foreach ((int i, string l, string value) in values)
            {
                //transposed
                worksheet.Row(labelRow).Cell(column).Value = l;
                worksheet.Row(labelRow + 1).Cell(column).Value = value;
                column++;
                

            }
            

        }

        /// <summary>
        /// Replaces the stream content with two lines: quoted labels, then quoted values in the
        /// same column order, comma-joined and separated by a single \n with no trailing newline.
        /// For example, Site=North at index 0 and Tech=A at index 1 give "Site","Tech" then
        /// "North","A". The bytes are UTF-8 with no byte order mark, since Encoding.GetBytes adds
        /// none.
        /// </summary>
        public void WriteToStream(Stream headerStream)
        {
            string buffer = "";
            List<(int i, string l, string value)> values = new List<(int, string, string)>();
            foreach (StringFieldValue stringValue in StringValues)
            {
                values.Add((stringValue.Header.Index, stringValue.Header.Label, stringValue.String));

            }
            foreach (DateTimeFieldValue dateTimeValue in DateTimeValues)
            {
                values.Add((dateTimeValue.Header.Index, dateTimeValue.Header.Label, dateTimeValue.DateTime.ToString(dateTimeValue.DateTimeFormat)));

            }

            values.Sort((lhs, rhs) => { return lhs.i.CompareTo(rhs.i); });

            foreach((int i, string l, string  v) in values)
            {
                buffer += "\"" + l + "\",";
            }
            //remove last comma
            buffer = buffer.Remove(buffer.Length - 1, 1);

            //create line1 and line2
            buffer += "\n";

            foreach ((int i, string l, string v) in values)
            {
                buffer += "\"" + v + "\",";
            }
            //remove last comma
            buffer = buffer.Remove(buffer.Length - 1, 1);

            /*write header in selected file location*/

            headerStream.Flush();
            // Rewinding and setting the length to the new byte count cuts off any older, longer
            // content, so no tail of a previous header remains after the second line.
            headerStream.Position = 0;
            int numbytes = System.Text.Encoding.UTF8.GetBytes(buffer).Length;

            headerStream.SetLength(numbytes);

            headerStream.Write(System.Text.Encoding.UTF8.GetBytes(buffer), 0, numbytes);
        }
        /// <summary>
        /// Copies both sequences into new lists wrapped as read-only, so the Header does not change
        /// when the caller's collections do. A null argument throws ArgumentNullException.
        /// </summary>
        public static Header CreateFrom(IEnumerable<DateTimeFieldValue> dateTimeValues, IEnumerable<StringFieldValue> stringsValues)
        {
            if (dateTimeValues == null) throw new System.ArgumentNullException(nameof(dateTimeValues));
            if (stringsValues == null) throw new System.ArgumentNullException(nameof(stringsValues));
            return new Header(dateTimeValues.ToList().AsReadOnly(), stringsValues.ToList().AsReadOnly());
        }

        /// <summary>
        /// Parses the two-line format written by WriteToStream, reading from the stream start and
        /// ignoring any lines after the second. Returns null when there are fewer than two lines.
        /// It also returns null, after showing a warning dialog, when the label and value rows
        /// split into different counts.
        /// </summary>
        public static Header ReadFromStream(Stream headerStream)
        {
            StreamReader reader = new StreamReader(headerStream) ;

            List<string> lines = new List<string>();
            int counter = 0;

            //initializing
            reader.BaseStream.Position = 0;
            string text;

            //read through entire file and add in list
            string line = reader.ReadLine();
            while (line != null)
            {
                lines.Add(line);
                line = reader.ReadLine();
            }

            //no header
            if (lines.Count <= 1)
            {
                return null;

            }

            //separate entry by quotes
            List<string> fieldsRow1 = new List<string>(lines[0].Split(new[] { "\",\"" }, System.StringSplitOptions.None));

            //remove leading quotes
            for (int s = 0; s < fieldsRow1.Count(); s++)
            {
                // Splitting on the quote-comma-quote sequence leaves stray quotes only at the
                // row's two ends, so each label is trimmed of whitespace and then of surrounding
                // quotes. For example, "Site","Tech" becomes Site and Tech.
                fieldsRow1[s] = fieldsRow1[s].Trim().Trim('\"');
            }

            List<string> fieldsRow2 = new List<string>(lines[1].Split(new[] { "\",\"" }, System.StringSplitOptions.None));
            if (fieldsRow1.Count() != fieldsRow2.Count())
            {
                DRADAVODialogView.Show(Properties.strings.A_HeaderFormatException_255, Properties.strings.A_Warning_255, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.None);
                return null;
            }

            List<StringFieldValue> strings = new List<StringFieldValue>();
            List<DateTimeFieldValue> dateTimes = new List<DateTimeFieldValue>();
            foreach (string input in fieldsRow2)
            {
                text = string.Join("", input.Split(new[] { '\"' })).Trim();
                

                // A value becomes a date whenever DateTime.TryParse accepts it under the current
                // culture, whichever kind of field wrote it, and it gets a null format. Everything
                // else stays a string value. counter is the column position, used both as Index
                // and to pick the label from the first row.
                if (System.DateTime.TryParse(text, out System.DateTime result))
                {
                    CalvoMex.MeasurementHeader.Model.FieldHeader fieldHeaderDT = new CalvoMex.MeasurementHeader.Model.FieldHeader (counter, fieldsRow1[counter]);
                    DateTimeFieldValue dt = new DateTimeFieldValue(fieldHeaderDT, null, result);
                    dateTimes.Add(dt);
                    counter++;
                }
                else
                {
                    CalvoMex.MeasurementHeader.Model.FieldHeader fieldHeaderST = new CalvoMex.MeasurementHeader.Model.FieldHeader(counter, fieldsRow1[counter]);
                    CalvoMex.MeasurementHeader.Model.StringFieldValue st = new CalvoMex.MeasurementHeader.Model.StringFieldValue(fieldHeaderST, text);
                    strings.Add(st);
                    counter++;

                }
                

            }

            return new Header(dateTimes, strings);



        }


    }


    public struct StringFieldValue
    {
        public readonly FieldHeader Header;
        public readonly string String;

        public StringFieldValue(FieldHeader header, string @string)
        {
            Header = header;
            String = @string;
        }
    }
    public class Template
    {
        public const string FILENAME_TEMPLATE = "HeaderTemplate.txt";
        public static readonly string FILEPATH_TEMPLATE = System.IO.Path.Combine(Data.Settings.CalvoMexFullPath, FILENAME_TEMPLATE);
   

        public IReadOnlyList<ChoiceOfStringFieldDefinition> ChoiceOfStringDefinition
        {
            get;
        }

        public IReadOnlyList<StringFieldDefinition> StringDefinition
        {
            get;
        }

        public IReadOnlyList<DateTimeFieldDefinition> DateTimeDefinition
        {
            get;
        }



        private Template(IReadOnlyList<ChoiceOfStringFieldDefinition> choiceOfStringDefinitions, IReadOnlyList<StringFieldDefinition> stringDefinition, IReadOnlyList<DateTimeFieldDefinition> dateTimeDefinition)
        {
            ChoiceOfStringDefinition = choiceOfStringDefinitions ?? throw new System.ArgumentNullException(nameof(choiceOfStringDefinitions));
            StringDefinition = stringDefinition ?? throw new System.ArgumentNullException(nameof(stringDefinition));
            DateTimeDefinition = dateTimeDefinition ?? throw new System.ArgumentNullException(nameof(dateTimeDefinition));
        }

        /// <summary>
        /// Reads one definition per line in the form label: spec. Text after // is ignored, and
        /// lines blank before it are skipped. A spec containing %D makes a date field, a blank spec
        /// a free-text field, and anything else a comma-separated list of choices. Returns null for
        /// an empty stream; a non-blank line without a colon throws FormatException.
        /// </summary>
        public static Template ReadFromStream(Stream fileStream)
        {
            StreamReader reader = new StreamReader(fileStream);

            List<string> lines = new List<string>();
            // One counter numbers definitions of all three kinds in line order, so Index records
            // where a field sat in the template regardless of its kind.
            int counter = 0;

            //read through entire file and add in list
            string line = reader.ReadLine();
            while (line != null)
            {
                lines.Add(line);
                line = reader.ReadLine();
            }


            const string DateString = "%D";
            const string ChoicesToken = ":";
            const string CommentToken = "//";

            List<DateTimeFieldDefinition> dateTimeDefinitions = new List<DateTimeFieldDefinition>();
            List<StringFieldDefinition> stringDefinitions = new List<StringFieldDefinition>();
            List<ChoiceOfStringFieldDefinition> choiceofStringDefinitions = new List<ChoiceOfStringFieldDefinition>();

            if (lines.Count <= 0)
            {
                return null;
            }

            
            foreach (string input in lines)
            {
                
                List<string> inputSeparated = new List<string>(input.Split(new[] {CommentToken}, System.StringSplitOptions.None));

                if (string.IsNullOrWhiteSpace(inputSeparated[0]))
                {
                    continue;
                    
                }

                // Splitting into at most two parts breaks the line only at its first colon, so a
                // date format such as HH:mm keeps its colon. The label part is not trimmed and
                // keeps any surrounding spaces.
                List<string> item = new List<string>(inputSeparated[0].Split(new[] { ChoicesToken[0] }, 2));

                if (item.Count <= 1)
                {
                    throw new System.FormatException();

                } else if (item[1].Contains(DateString))//only formatted strings have %D
                {
                    // For Date: %D{yyyy-MM-dd} the spec is trimmed, trailing braces are cut, and
                    // the leading %D{ is stripped, leaving the format yyyy-MM-dd.
                    item[1] = item[1].Trim().Trim('}');
                    item[1] = Trim(item[1], "%D{");

                    MeasurementHeader.Model.FieldHeader d = new MeasurementHeader.Model.FieldHeader(counter, item[0]);
                    DateTimeFieldDefinition ddt = new DateTimeFieldDefinition(d, item[1]);
                    dateTimeDefinitions.Add(ddt);
                    counter++;
                }
                else
                {
                    item[1] = item[1].Trim();

                    if (string.IsNullOrWhiteSpace(item[1]))
                    {
                        MeasurementHeader.Model.FieldHeader s = new MeasurementHeader.Model.FieldHeader(counter, item[0]);
                        StringFieldDefinition sd = new StringFieldDefinition(s);
                        stringDefinitions.Add(sd);
                        counter++;
                    }
                    else
                    {
                        // Choices are split on commas, then a quoted choice is rebuilt from its
                        // pieces. For Ann, "Tech 1, Electrical", Bob the split gives four pieces.
                        // "Tech 1 opens a group, so nothing is added until Electrical" closes it;
                        // then the opening and closing pieces are joined with a comma and stripped
                        // of quotes. The result is Ann, Tech 1, Electrical and Bob.
                        List<string> cs = new List<string>(item[1].Split(new[] { ',' }));
                        List<string> c = new List<string>();

                        //multi-entry field (ex. "Tech 1, Electrical" field will be processed as [section1] + ' ' + [section2] + value)

                        int secondPart = 0;
                        bool insert = true;
                        for (int j = 0; j < cs.Count; j++)
                        {
                      
                            cs[j] = cs[j].Trim();


                            if (cs[j].StartsWith("\""))
                            {
                                secondPart = j;

                                insert = false;
                            }
                            
                            if (insert)
                            {
                                c.Add(cs[j]);

                            }

                            if (cs[j].EndsWith("\""))
                            {
                                // A piece that both opens and closes a quote, such as "X", is a
                                // one-piece group and is added with its quotes removed.
                                if (secondPart != j)
                                {
                                    c.Add(string.Join(", ", cs[secondPart], cs[j]).Trim('\"'));

                                    insert = true;
                                }
                                else
                                {
                                    c.Add(cs[j].Trim('\"'));

                                    insert = true;
                                }

                                

                            }
                            


                        }

                        MeasurementHeader.Model.FieldHeader d = new MeasurementHeader.Model.FieldHeader(counter, item[0]);
                        ChoiceOfStringFieldDefinition dc = new ChoiceOfStringFieldDefinition(d, c);
                        choiceofStringDefinitions.Add(dc);
                        counter++;
                    }
                    
                }

            }
            return new Template(choiceofStringDefinitions, stringDefinitions,dateTimeDefinitions);

        }

        /// <summary>
        /// Removes every leading repetition of trimString, so Trim("%D{%D{x", "%D{") gives x. A
        /// null argument returns the input unchanged.
        /// </summary>
        public static string Trim(string toBeTrimmed, string trimString)
        {
            if (toBeTrimmed == null || trimString == null)
            {
                return toBeTrimmed;
            }

            while (toBeTrimmed.StartsWith(trimString))
            {
                toBeTrimmed = toBeTrimmed.Substring(trimString.Length);
            }

            return toBeTrimmed;
        }


    }


}
