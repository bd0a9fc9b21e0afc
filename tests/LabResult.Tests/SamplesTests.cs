/*
 * Tests the pages that take their data as a posted DataTable rather than from the database: the
 * result index and three sample-label layouts. All of them share an EmptySite, whose database
 * holds only the schema. Samples provides the label rows, and each page is expected to pick out
 * the rows of the BillNo in its query.
 */
using System;
using System.Data;
using Xunit;

namespace LabResult.Tests
{
    public sealed class EmptySite : SiteFixture
    {
        public EmptySite() : base("")
        {
        }
    }

    public class SamplesTests : IClassFixture<EmptySite>
    {
        private readonly Site _site;

        public SamplesTests(EmptySite emptySite)
        {
            _site = emptySite.Site;
        }

        /// <summary>
        /// OP1 has sample S1 with two tests and sample S2 with one test; OP2 has only S3. Posted,
        /// the table becomes the form field SampleData.
        /// </summary>
        private static DataTable Samples()
        {
            var table = new DataTable("SampleData");
            foreach (string column in new[] { "BillNo", "PatientName", "PatientNo", "AgeSex", "SampleNo", "Specimen", "TestName", "CollectedOn" })
                table.Columns.Add(column);
            table.Rows.Add("OP1", "Ravi Kumar", "P1", "45 Y / M", "S1", "Whole Blood", "Haemoglobin", "01/04/2026 09:20");
            table.Rows.Add("OP1", "Ravi Kumar", "P1", "45 Y / M", "S1", "Whole Blood", "Platelet Count", "01/04/2026 09:20");
            table.Rows.Add("OP1", "Ravi Kumar", "P1", "45 Y / M", "S2", "Serum", "Glucose", "01/04/2026 09:25");
            table.Rows.Add("OP2", "Anu Das", "P2", "30 Y / F", "S3", "Urine", "Urine Routine", "02/04/2026 10:00");
            return table;
        }

        [Fact]
        public void ResultIndexListsEveryRowWithItsColumns()
        {
            var index = new DataTable("IndexData");
            index.Columns.Add("Bill No");
            index.Columns.Add("Patient");
            index.Rows.Add("OP1", "Ravi Kumar");
            // The '&' checks that cell text is HTML-encoded.
            index.Rows.Add("OP2", "Anu & Das");
            string html = _site.Open("Page=ResultIndex", index);
            Assert.Contains("<tr><th>Bill No</th><th>Patient</th></tr><tr><td>OP1</td><td>Ravi Kumar</td></tr><tr><td>OP2</td><td>Anu &amp; Das</td></tr>", html);
        }

        [Fact]
        public void SamplePrintGivesOneLabelASampleWithItsTests()
        {
            string html = _site.Open("Page=SamplePrint&BillNo=OP1&PrintStat=D", Samples());
            // Splitting on the class and subtracting one counts its occurrences, giving one label
            // each for S1 and S2. A sample's tests are joined with ", ".
            Assert.Equal(2, html.Split(new[] { "class=\"samplelabel\"" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("Tests : Haemoglobin, Platelet Count<br />", html);
            Assert.Contains("Sample : <b>S2</b>", html);
            Assert.Contains("DUPLICATE", html);
            Assert.DoesNotContain("Anu Das", html);
        }

        [Fact]
        public void SamplePrintNewGivesTheSameLabelsInTheNewLayout()
        {
            string html = _site.Open("Page=SamplePrintNew&BillNo=OP2", Samples());
            Assert.Contains("letter-spacing: 2px;\">S3</td>", html);
            Assert.Contains("<td colspan=\"2\">Urine Routine <b></b></td>", html);
        }

        [Fact]
        public void SampleDosPrintGivesFixedWidthTextLabels()
        {
            string html = _site.Open("Page=SampleDosPrint&BillNo=OP1&PrintStat=D", Samples());
            // Each left-hand field is padded to 25 characters, so the second column lines up. For
            // example, "Pt No : P1" is 10 characters followed by 15 spaces.
            Assert.Contains("<pre class='dosprint'>*** DUPLICATE ***\nRavi Kumar               45 Y / M\nPt No : P1               Bill : OP1\nSample: S1               Whole Blood\nTests : Haemoglobin, Platelet Count\n", html);
        }

        [Fact]
        public void ABillWithNoSamplesShowsNoData()
        {
            // OP9 appears in no row of the posted table.
            string html = _site.Open("Page=SamplePrint&BillNo=OP9", Samples());
            Assert.Contains("<div id=\"divNoData\">No data to print.</div>", html);
            Assert.DoesNotContain("samplelabel", html);
        }
    }
}
