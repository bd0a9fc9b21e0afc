/*
 * End-to-end tests of the CombinedPrint page. A shared fixture seeds one patient with two bills,
 * and each test requests a query string through the fixture's site and checks the HTML it gets
 * back.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace LabResult.Tests
{
    public sealed class CombinedSite : SiteFixture
    {
        /// <summary>
        /// Bill B1 (1 April) holds Hb 14.2 and a blood culture with organism and antibiotic rows.
        /// Bill B2 (10 May) holds Hb 11.9, so a date range can be checked by which value appears.
        /// </summary>
        public CombinedSite() : base(@"
INSERT INTO HOSPITAL VALUES ('H1', 'Test Hospital', '', 'LB1', '0');
INSERT INTO LAB_PARAMETER VALUES ('H1', 'LB1', 'N', 'N', 'N', 'N', 'N');
INSERT INTO USERS (UserCode, UserName) VALUES ('U1', 'ADMIN');
INSERT INTO PATIENT VALUES ('P1', 'Ravi Kumar', '45 Y', 'M', NULL, NULL);
INSERT INTO BILL VALUES ('B1', 'OP1', 'H1', 'P1', '2026-04-01 10:00:00', NULL), ('B2', 'OP2', 'H1', 'P1', '2026-05-10 10:00:00', NULL);
INSERT INTO PROCEDURE_GROUP VALUES ('G1', 'HAEMATOLOGY', 1), ('G2', 'MICROBIOLOGY', 2);
INSERT INTO PROCEDURE (PD_CODE, PDC_DESC, PGCODE, REPTYPE, UNIT, REF_RANGE, SORT_ORDER) VALUES ('HB', 'Haemoglobin', 'G1', 'N', 'g/dL', '13 - 17', 1),
  ('BC', 'Blood Culture', 'G2', 'M', NULL, NULL, 2);
INSERT INTO TEST_RESULT (BMCSLNO, BMCCNT, PDCODE, PDSUBCODE, RESULT) VALUES ('B1', '1', 'HB', 'HB', '14.2'), ('B1', '2', 'BC', 'BC', NULL), ('B2', '1', 'HB', 'HB', '11.9');
INSERT INTO MICRO_RESULT (MRC_SLNO, BMCSLNO, BMCCNT, PD_CODE, MIC_DESC, MRC_CULTUREREPORT) VALUES ('M1', 'B1', '2', 'BC', 'Aerobic culture', 'Growth of E. coli');
INSERT INTO MICRO_ORGANISM (MRC_SLNO, ORGCODE, ORC_DESC, GROWTH) VALUES ('M1', 'ECOL', 'Escherichia coli', 'Heavy growth');
INSERT INTO MICRO_ANTIBIOTIC (MRC_SLNO, OR_CODE, ANC_DESC, ANC_MINIMUM, SENSITIVITY, HIDDEN) VALUES ('M1', 'ECOL', 'Meropenem', '1', 'S', 'N');")
        {
        }
    }

    public class CombinedPrintTests : IClassFixture<CombinedSite>
    {
        private readonly Site _site;

        public CombinedPrintTests(CombinedSite combinedSite)
        {
            _site = combinedSite.Site;
        }

        [Fact]
        public void CombinedPrintPutsNormalValuesAndMicrobiologyOfThePatientInOneReport()
        {
            string html = _site.Open("Page=CombinedPrint&bmcslno=B1&Pdcode=HB,BC");
            // Exactly one report table and one patient header show that normal and microbiology
            // results of the bill are merged into a single report.
            Assert.Single(Regex.Matches(html, "class=\"tableclass\""));
            Assert.Single(Regex.Matches(html, "Patient Name</td><td>: Ravi Kumar"));
            int normal = html.IndexOf("<td>Haemoglobin");
            int micro = html.IndexOf("<li>Escherichia coli</li>");
            // The culture's organism must appear before the Haemoglobin row.
            Assert.True(normal > 0 && micro > 0 && micro < normal, "microbiology (M) comes before normal values (N), as PrintMethodMobile orders them");
            Assert.Contains("14.2", html);
            Assert.Contains(">Meropenem<", html);
            // Takes the text from the print area to the end of the form and strips the CDATA
            // markers around registered scripts, since those markers themselves contain '['. No
            // '[' may remain.
            Assert.DoesNotContain("[", Regex.Match(html, "<div id=\"PrintAreaDiv\">.*</form>", RegexOptions.Singleline).Value.Replace("//<![CDATA[", "").Replace("//]]>", ""));
        }

        [Fact]
        public void ThePatientsResultsAreFilteredByTheDateRange()
        {
            // The dates are day/month/year. The May range takes only B2, so 11.9 appears and 14.2
            // does not. NABL=1 adds the NABL logo.
            string may = _site.Open("Page=CombinedPrint&TreeView=Y&PtNo=P1&DateFrom=01/05/2026&DateTo=31/05/2026&NABL=1");
            Assert.Contains("11.9", may);
            Assert.Contains("<img src='/LabResult/Img/Lab-NABL.jpg' />", may);
            Assert.DoesNotContain("14.2", may);
            // With empty bmcslno and Pdcode, the patient number and the April–May range still
            // select both bills.
            string both = _site.Open("Page=CombinedPrint&TreeView=Y&bmcslno=&Pdcode=&PtNo=P1&DateFrom=01/04/2026&DateTo=31/05/2026");
            Assert.Contains("11.9", both);
            Assert.Contains("14.2", both);
            // No bill falls in June, so the page shows its no-data message instead of a report.
            Assert.Contains("<div id=\"divNoData\">No data to print.</div>", _site.Open("Page=CombinedPrint&TreeView=Y&bmcslno=&Pdcode=&PtNo=P1&DateFrom=01/06/2026&DateTo=30/06/2026"));
        }
    }
}
