/*
 * Tests the normal-value print jobs against one shared PrintSite. The tests cover preview, print
 * and duplicate print, hidden results, panic values, the encrypted API preview, HMAC-signed QR and
 * SMS links, and the financial-year helper. The Hmac and Encrypt helpers build the signed and
 * encrypted query values the page expects. Printed reads the print flag straight from the site's
 * database. Printing changes TEST_RESULT rows, so tests that print use bills no other test reads
 * for that flag.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace LabResult.Tests
{
    /// <summary>The site with the rows of the print jobs' tests.</summary>
    public sealed class PrintSite : SiteFixture
    {
        /// <summary>
        /// HB's high limit is 17, so B1's 18.2 should be flagged H. B1's TSH is marked hidden, and
        /// only U1 holds the right to see hidden results. B3's potassium value of 6.9 is above 5.1
        /// and marked panic. B4's result is unchecked. P1's mobile number, 900, is what the API
        /// test matches.
        /// </summary>
        public const string Rows = @"
INSERT INTO HOSPITAL VALUES ('H1', 'Test Hospital', '', 'LB1', '0');
INSERT INTO LAB_PARAMETER VALUES ('H1', 'LB1', 'N', 'N', 'Y', 'Y', 'N');
INSERT INTO USERS (UserCode, UserName) VALUES ('U0', 'DSOFT'), ('U1', 'ADMIN'), ('U2', 'CLERK');
INSERT INTO USER_MENU VALUES ('H1', 'U1', 'LR', 'S', 'ALLOW_TO_VIEW_HIDDEN_RESU');
INSERT INTO PATIENT VALUES ('P1', 'Ravi Kumar', '45 Y', 'M', '900', NULL), ('P2', 'Anu Das', '30 Y', 'F', NULL, NULL);
INSERT INTO BILL VALUES ('B1', 'OP1', 'H1', 'P1', '2026-04-01 10:00:00', NULL), ('B2', 'OP2', 'H1', 'P1', '2026-04-02 10:00:00', NULL),
  ('B3', 'OP3', 'H1', 'P2', '2026-04-03 10:00:00', NULL), ('B4', 'OP4', 'H1', 'P2', '2026-04-04 10:00:00', NULL);
INSERT INTO PROCEDURE_GROUP VALUES ('G1', 'HAEMATOLOGY', 1);
INSERT INTO PROCEDURE (PD_CODE, PDC_DESC, PGCODE, REPTYPE, UNIT, REF_RANGE, LOW_VALUE, HIGH_VALUE, SORT_ORDER) VALUES
  ('HB', 'Haemoglobin', 'G1', 'N', 'g/dL', '13 - 17', 13, 17, 1), ('K', 'Potassium', 'G1', 'N', 'mmol/L', '3.5 - 5.1', 3.5, 5.1, 2),
  ('TSH', 'Thyrotropin', 'G1', 'N', 'uIU/mL', '0.4 - 4.2', 0.4, 4.2, 3);
INSERT INTO TEST_RESULT (BMCSLNO, BMCCNT, PDCODE, PDSUBCODE, RESULT, TSC_CHECKED, TSC_RESULTHIDE, TSC_PANIC) VALUES
  ('B1', '1', 'HB', 'HB', '18.2', 'Y', 'N', 'N'), ('B1', '2', 'TSH', 'TSH', '6.8', 'Y', 'Y', 'N'), ('B2', '1', 'HB', 'HB', '14.1', 'Y', 'N', 'N'),
  ('B3', '1', 'K', 'K', '6.9', 'Y', 'N', 'Y'), ('B4', '1', 'HB', 'HB', '12.0', 'N', 'N', 'N');";

        public PrintSite() : base(Rows)
        {
        }
    }

    public class PrintJobsTests : IClassFixture<PrintSite>
    {
        /// <summary>
        /// This site is shared by every test in the class, together with its database and its
        /// cookie-holding client.
        /// </summary>
        private readonly Site _site;

        public PrintJobsTests(PrintSite printSite)
        {
            _site = printSite.Site;
        }

        /// <summary>
        /// Returns the lowercase hex HMAC-SHA256 of the given text. Callers pass the same fields
        /// the page signs, joined with no separator: Pdcode, BmcSlno, HoCode and uscode for
        /// APIQRview, or bmcslno, HoCode and uscode for SMSLinkView.
        /// </summary>
        private static string Hmac(string text)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("ElAPISession")))
                return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>
        /// Encrypts with Aes.Create's defaults (CBC mode, PKCS7 padding). The key and IV are read
        /// from the repository's src/web.config, so a site whose configure step changed them would
        /// no longer match. The config strings' UTF-8 bytes are used as they stand, so their
        /// lengths must be valid AES sizes or the setters throw. The base64 result is URL-escaped
        /// because it can contain '+', '/' and '='.
        /// </summary>
        private static string Encrypt(string text)
        {
            string config = File.ReadAllText(Path.Combine(Site.RepoRoot, "src", "web.config"));
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(Regex.Match(config, "key=\"ApiAesKey\" value=\"([^\"]+)\"").Groups[1].Value);
                aes.IV = Encoding.UTF8.GetBytes(Regex.Match(config, "key=\"ApiAesIV\" value=\"([^\"]+)\"").Groups[1].Value);
                byte[] plain = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    return Uri.EscapeDataString(Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length)));
            }
        }

        /// <summary>
        /// Reads the flag from the copy's own lab.db. ExecuteScalar gives null when no row matches,
        /// and Convert.ToString turns that into an empty string.
        /// </summary>
        private string Printed(string bmcSlno, string pdSubCode)
        {
            return Site.Scalar(Path.Combine(_site.Root, "App_Data", "lab.db"), "SELECT TSC_PRINTED FROM TEST_RESULT WHERE BMCSLNO = '" + bmcSlno + "' AND PDSUBCODE = '" + pdSubCode + "'");
        }

        [Fact]
        public void ResultPreviewShowsTheNormalValueReportOfTheBill()
        {
            // NABL=1 asks for the NABL logo, checked below.
            string html = _site.Open("Page=ResultPreview&bmcslno=B1&Pdcode=HB,TSH&NABL=1");
            Assert.Contains(": Ravi Kumar</td>", html);
            Assert.Contains("<td>Haemoglobin", html);
            Assert.Contains("<b>18.2 <span class='resultflag'>H</span></b>", html);
            Assert.Contains("<td>g/dL</td><td>13 - 17</td>", html);
            Assert.Contains("<img src='/LabResult/Img/Lab-NABL.jpg' />", html);
            // Every '[' outside the CDATA marker would be a placeholder the page left unfilled.
            Assert.DoesNotContain("[", Regex.Match(html, "<div id=\"PrintAreaDiv\">.*</div>", RegexOptions.Singleline).Value.Replace("//<![CDATA[", ""));
        }

        [Fact]
        public void ResultPreviewOnAPhoneShowsTheSameReport()
        {
            _site.Open("Page=Ping");
            // The Android user agent and ExtPrint=Y are expected to give the same result row plus
            // a print script.
            string html = _site.Get("LabResult/ResultPrintPreview.aspx?Page=ResultPreview&bmcslno=B1&Pdcode=HB&ExtPrint=Y",
                "Mozilla/5.0 (Linux; Android 14; Pixel 8) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Mobile Safari/537.36");
            Assert.Contains("<b>18.2 <span class='resultflag'>H</span></b>", html);
            Assert.Contains("window.print();", html);
        }

        [Fact]
        public void HiddenResultsShowOnlyForAUserWithTheRight()
        {
            // ADMIN (U1) holds ALLOW_TO_VIEW_HIDDEN_RESU and sees TSH. CLERK (U2) holds no rights
            // and does not.
            Assert.Contains("Thyrotropin", _site.Open("Page=ResultPreview&bmcslno=B1&Pdcode=HB,TSH"));
            string html = _site.Open("Page=ResultPreview&bmcslno=B1&Pdcode=HB,TSH", "CLERK", "U2");
            Assert.Contains("Haemoglobin", html);
            Assert.DoesNotContain("Thyrotropin", html);
        }

        [Fact]
        public void ABillWithoutVerifiedResultsShowsNoData()
        {
            // B4's only result has TSC_CHECKED 'N', so nothing qualifies for printing.
            string html = _site.Open("Page=ResultPreview&bmcslno=B4&Pdcode=HB", "CLERK", "U2");
            Assert.Contains("<div id=\"divNoData\">No data to print.</div>", html);
            Assert.DoesNotContain("Haemoglobin", html);
        }

        [Fact]
        public void APrintMarksTheResultsPrintedAndADuplicatePrintSaysSo()
        {
            // A PrintStat=P print is expected to set TSC_PRINTED to Y. The duplicate print that
            // follows must show the same value under a DUPLICATE heading.
            string html = _site.Open("Page=ResultPrint&bmcslno=B2&Pdcode=HB&PrintStat=P");
            Assert.Contains("<b>HAEMATOLOGY</b>", html);
            Assert.Equal("Y", Printed("B2", "HB"));
            html = _site.Open("Page=ResultDuplicatePrint&bmcslno=B2&Pdcode=HB&PrintStat=D");
            Assert.Contains("<b>HAEMATOLOGY(DUPLICATE)</b>", html);
            Assert.Contains("14.1", html);
        }

        [Fact]
        public void APanicResultTheDoctorHasNotSeenIsShownWithTheWarningAndStaysUnprinted()
        {
            // The panic warning label appears with the value, but the result must stay unprinted.
            // B1, checked below, has no panic result and so no label.
            string html = _site.Open("Page=ResultPrint&bmcslno=B3&Pdcode=K&PrintStat=P");
            Assert.Contains("id=\"LBLerror\"", html);
            Assert.Contains("6.9", html);
            Assert.Equal("N", Printed("B3", "K"));
            Assert.DoesNotContain("id=\"LBLerror\"", _site.Open("Page=ResultPreview&bmcslno=B1&Pdcode=HB"));
        }

        [Fact]
        public void APIResultPreviewDecryptsTheBillAndFindsThePatientByMobileNumber()
        {
            // Only Pdcode and bmcslno are encrypted; HoCode stays plain. Mobileno must equal the
            // bill patient's mobile number, so 900 opens the report and 901 gives no data. TSH
            // stays hidden because the API caller holds no right to hidden results.
            string url = "LabResult/ResultPrintPreview.aspx?Page=APIResultPreview&HoCode=H1&Pdcode=" + Encrypt("HB,TSH") + "&bmcslno=" + Encrypt("B1");
            string html = _site.Get(url + "&Mobileno=900");
            Assert.Contains("18.2", html);
            Assert.DoesNotContain("Thyrotropin", html);
            Assert.Contains("<div id=\"divNoData\">No data to print.</div>", _site.Get(url + "&Mobileno=901"));
            // The caller's identity lasts for its request only: the session opens no other report.
            Assert.DoesNotContain("18.2", _site.Get("LabResult/ResultPrintPreview.aspx?Page=ResultPreview&bmcslno=B1&Pdcode=HB"));
        }

        [Fact]
        public void APIQRviewOpensTheReportOnlyWithTheRightSignature()
        {
            // A signature made over another bill fails, and so does a valid signature presented
            // with a different uscode.
            string url = "LabResult/ResultPrintPreview.aspx?Page=APIQRview&Pdcode=HB&BmcSlno=B1&Mode=P&HoCode=H1&uscode=U1&Session=";
            Assert.Contains("18.2", _site.Get(url + Hmac("HBB1H1U1")));
            Assert.Contains("Authentication failed. Invalid Session", _site.Get(url + Hmac("HBB2H1U1")));
            Assert.Contains("Authentication failed. Invalid Session", _site.Get(url.Replace("uscode=U1", "uscode=U2") + Hmac("HBB1H1U1")));
        }

        [Fact]
        public void SMSLinkViewOpensTheBillsReportWithItsSignature()
        {
            // No Pdcode is signed or sent, so the whole bill opens. U2 lacks the hidden-result
            // right, so TSH stays out.
            string html = _site.Get("LabResult/ResultPrintPreview.aspx?Page=SMSLinkView&bmcslno=B1&HoCode=H1&uscode=U2&Session=" + Hmac("B1H1U2"));
            Assert.Contains("18.2", html);
            Assert.DoesNotContain("Thyrotropin", html);
            Assert.Contains("Authentication failed. Invalid Session", _site.Get("LabResult/ResultPrintPreview.aspx?Page=SMSLinkView&bmcslno=B1&HoCode=H1&uscode=U1&Session=" + Hmac("B1H1U2")));
        }

        [Fact]
        public void SMSLinkViewReadsALinkWithACustomSeparator()
        {
            // ShowUrlInSMS is turned on, and every value="&amp;" in the config becomes "|". The
            // whole link then travels inside Page, escaped, and the page splits it on '|'. The
            // empty x= field checks that a blank pair is tolerated. U1 holds the hidden-result
            // right, so TSH shows.
            using (var site = new Site(PrintSite.Rows, c => c.Replace("\"ShowUrlInSMS\" value=\"N\"", "\"ShowUrlInSMS\" value=\"Y\"").Replace("value=\"&amp;\"", "value=\"|\"")))
            {
                string link = "SMSLinkView|bmcslno=B1|x=|HoCode=H1|uscode=U1|Session=";
                Assert.Contains("Thyrotropin", site.Get("LabResult/ResultPrintPreview.aspx?Page=" + Uri.EscapeDataString(link + Hmac("B1H1U1"))));
                Assert.Contains("Authentication failed. Invalid Session", site.Get("LabResult/ResultPrintPreview.aspx?Page=" + Uri.EscapeDataString(link + Hmac("B2H1U1"))));
            }
        }

        [Fact]
        public void FinancialYearTurnsInApril()
        {
            // A page made without its constructor: constructing one turns this process's configuration over to System.Web's.
            var page = (LabResult_ResultPrintPreview)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(LabResult_ResultPrintPreview));
            // A March date falls in the year that began the previous April, so it gives the
            // previous year's two digits followed by the current year's.
            Assert.Equal("2526", page.GetFinancialYear(new DateTime(2026, 3, 31)));
            Assert.Equal("2627", page.GetFinancialYear(new DateTime(2026, 4, 1)));
            // January of a century's first year wraps around, giving 99 followed by 00.
            Assert.Equal("9900", page.GetFinancialYear(new DateTime(2000, 1, 15)));
        }
    }
}
