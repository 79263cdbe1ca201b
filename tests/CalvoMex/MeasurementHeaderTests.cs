using System;
using System.IO;
using System.Linq;
using System.Text;
using CalvoMex.MeasurementHeader.Model;
using ClosedXML.Excel;
using Xunit;

namespace Tests.CalvoMex
{
    public class MeasurementHeaderTests
    {
        /// <summary>
        /// The "//" line is skipped, the quoted choice keeps its comma, and %D{...} makes a date
        /// field with that format.
        /// </summary>
        const string TemplateText =
            "// inspection header\n" +
            "Operator:\n" +
            "Line: A, \"B, C\"\n" +
            "Date: %D{yyyy-MM-dd}\n";

        [Fact]
        public void TemplateFieldsExportToCsvAndXlsxInTemplateOrder()
        {
            var template = Template.ReadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(TemplateText)));
            Assert.Equal(new[] { "A", "B, C" }, template.ChoiceOfStringDefinition.Single().Choices);
            Assert.Equal("yyyy-MM-dd", template.DateTimeDefinition.Single().DateTimeFormat);

            var header = Header.CreateFrom(
                new[] { new DateTimeFieldValue(template.DateTimeDefinition[0].Header, "yyyy-MM-dd", new DateTime(2024, 3, 7)) },
                new[]
                {
                    new StringFieldValue(template.ChoiceOfStringDefinition[0].Header, "B, C"),
                    new StringFieldValue(template.StringDefinition[0].Header, "Ann"),
                });

            var csv = new MemoryStream();
            // The assertion covers the whole stream, so the header must be written from position 0
            // and the longer old text cut off.
            var previous = Encoding.UTF8.GetBytes("a much longer previous header, which must not remain");
            csv.Write(previous, 0, previous.Length);
            header.WriteToStream(csv);
            // Columns follow template order (Operator, Line, Date), not the order the values were
            // passed in. Every field is quoted.
            Assert.Equal("\"Operator\",\"Line\",\"Date\"\n\"Ann\",\"B, C\",\"2024-03-07\"", Encoding.UTF8.GetString(csv.ToArray()));

            using (var workbook = new XLWorkbook())
            {
                IXLWorksheet sheet = workbook.AddWorksheet("Header");
                header.WriteToXlsxWorksheet(ref sheet);
                Assert.Equal("Line", sheet.Cell(1, 2).GetString());
                Assert.Equal("Ann", sheet.Cell(2, 1).GetString());
                // The xlsx date cell holds a DateTime value, not the text formatted with
                // yyyy-MM-dd.
                Assert.Equal(new DateTime(2024, 3, 7), sheet.Cell(2, 3).GetValue<DateTime>());
            }
        }

        [Fact]
        public void ADateFormatKeepsItsColons()
        {
            // Only the first colon ends the field name, so the format's own colons stay in it.
            var template = Template.ReadFromStream(new MemoryStream(Encoding.UTF8.GetBytes("Start: %D{HH:mm:ss}\n")));
            Assert.Equal("HH:mm:ss", template.DateTimeDefinition.Single().DateTimeFormat);
        }
    }
}
