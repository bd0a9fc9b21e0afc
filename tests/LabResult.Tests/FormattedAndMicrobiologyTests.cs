/*
 * Tests the result print page for formatted-form (R) and microbiology (M) procedures against one
 * shared site seeded with FormattedSite.Rows. Each test signs in through Site.Open, lands on the
 * print page with the given query, and checks fragments of the returned HTML. The fixture's
 * web.config change and its HOSPITAL update run once, before any test in the class. The tests
 * cover radiology text stored as HTML or RTF, impressions and addenda, signed QR links, signature
 * images, organisms with their antibiotic tables, and a report that fails. The last test builds a
 * site of its own because it needs a different print format.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace LabResult.Tests
{
    /// <summary>The site with formatted-form (R) and microbiology (M) results.</summary>
    public sealed class FormattedSite : SiteFixture
    {
        /// <summary>
        /// The rows run after schema.sql as one batch. Bill B1 holds two radiology results, one
        /// stored as HTML and one as RTF. Bill B2 holds a culture with growth and a sterile one.
        /// Bill B3 holds a CT with separate approving and first-checking doctors, a sputum culture
        /// with no MICRO_RESULT row, and a pus culture whose organism has a NULL code. The field is
        /// public so the failing-report test can build a second site from the same rows.
        /// </summary>
        public const string Rows = @"
INSERT INTO HOSPITAL VALUES ('H1', 'Test Hospital', '', 'LB1', '0');
INSERT INTO LAB_PARAMETER VALUES ('H1', 'LB1', 'N', 'N', 'N', 'N', 'N');
INSERT INTO USERS (UserCode, UserName) VALUES ('U1', 'ADMIN');
INSERT INTO USER_MENU VALUES ('H1', 'U1', 'LR', 'S', 'SIGNATURE');
INSERT INTO DOCTOR VALUES ('D1', 'Dr. Rao', 'DMRD', 'Radiology', 'Radiologist', NULL), ('D2', 'Dr. Broken', 'MD', 'Radiology', 'Radiologist', X'00010203');
INSERT INTO PATIENT VALUES ('P1', 'Ravi Kumar', '45 Y', 'M', NULL, NULL);
INSERT INTO BILL VALUES ('B1', 'OP1', 'H1', 'P1', '2026-04-01 10:00:00', NULL), ('B2', 'OP2', 'H1', 'P1', '2026-04-02 10:00:00', NULL);
INSERT INTO PROCEDURE_GROUP VALUES ('G1', 'RADIOLOGY', 1), ('G2', 'MICROBIOLOGY', 2);
INSERT INTO PROCEDURE (PD_CODE, PDC_DESC, PGCODE, REPTYPE, NABL, SORT_ORDER) VALUES ('XR', 'Chest X-Ray', 'G1', 'R', 'Y', 1), ('US', 'USG Abdomen', 'G1', 'R', 'N', 2),
  ('BC', 'Blood Culture', 'G2', 'M', 'Y', 3), ('UC', 'Urine Culture', 'G2', 'M', 'Y', 4);
INSERT INTO TEST_RESULT (BMCSLNO, BMCCNT, PDCODE, PDSUBCODE, TSC_CHECKED, TSC_PRINTED, TSC_ADDENDUMENTERED, APPROVE_DOCODE) VALUES
  ('B1', '1', 'XR', 'XR', 'Y', 'Y', 'Y', 'D1'), ('B1', '2', 'US', 'US', 'Y', 'N', 'N', 'D2'), ('B2', '1', 'BC', 'BC', 'Y', 'N', 'N', 'D1'), ('B2', '2', 'UC', 'UC', 'Y', 'N', 'N', 'D1');
INSERT INTO SCAN_RESULT VALUES ('B1', '1', 'XR', '<p>Lung fields are clear.</p>', 'Y', 'Normal chest.', 'D1'),
  ('B1', '2', 'US', '{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 Liver is \b normal\b0  in size.\par}', 'N', '{\rtf1\ansi Normal study.\par}', NULL);
INSERT INTO ADDENDUM VALUES ('B1', '1', 'XR', 'No change since 2025.', 'Dr. Rao', '2026-04-02 09:00:00');
INSERT INTO MICRO_RESULT (MRC_SLNO, BMCSLNO, BMCCNT, PD_CODE, MIC_DESC, MRC_LABNO, MRC_SMEAR, MRC_CULTUREREPORT, MRC_CHECKDOCODE) VALUES
  ('M1', 'B2', '1', 'BC', 'Aerobic culture', 'MB1', '<5 pus cells', 'Growth of E. coli', 'D1'),
  ('M2', 'B2', '2', 'UC', 'Aerobic culture', 'MB2', NULL, 'Sterile after 48 hours', 'D1');
INSERT INTO MICRO_ORGANISM (MRC_SLNO, ORGCODE, ORC_DESC, GROWTH) VALUES ('M1', 'ECOL', 'Escherichia coli', 'Heavy growth'), ('M2', 'NGRO', 'No growth', 'No growth');
INSERT INTO MICRO_ANTIBIOTIC (MRC_SLNO, OR_CODE, ANC_DESC, ANC_MINIMUM, SENSITIVITY, HIDDEN) VALUES
  ('M1', 'ECOL', 'Meropenem', '1', 'S', 'N'), ('M1', 'ECOL', 'Ciprofloxacin', '2', 'R', 'N'), ('M1', 'ECOL', 'Colistin', '3', 'S', 'Y');
INSERT INTO DOCTOR VALUES ('D3', 'Dr. Sen', 'MD', 'Radiology', 'Radiologist', X'89504E470D0A1A0A0000000D49484452000000010000000108000000003A7E9B550000000A49444154789C636000000002000148AFA4710000000049454E44AE426082');
INSERT INTO BILL VALUES ('B3', 'OP3', 'H1', 'P1', '2026-04-03 10:00:00', NULL);
INSERT INTO PROCEDURE (PD_CODE, PDC_DESC, PGCODE, REPTYPE, NABL, SORT_ORDER) VALUES ('CT', 'CT Head', 'G1', 'R', 'N', 5), ('SC', 'Sputum Culture', 'G2', 'M', 'Y', 6),
  ('PC', 'Pus Culture', 'G2', 'M', 'Y', 7);
INSERT INTO TEST_RESULT (BMCSLNO, BMCCNT, PDCODE, PDSUBCODE, APPROVE_DOCODE, FCHKDOC) VALUES ('B3', '1', 'CT', 'CT', 'D3', 'D1'), ('B3', '2', 'SC', 'SC', NULL, NULL),
  ('B3', '3', 'PC', 'PC', NULL, NULL);
INSERT INTO SCAN_RESULT VALUES ('B3', '1', 'CT', '<p>No bleed.</p>', 'Y', NULL, NULL);
INSERT INTO MICRO_RESULT (MRC_SLNO, BMCSLNO, BMCCNT, PD_CODE, MIC_DESC) VALUES ('M3', 'B3', '3', 'PC', 'Aerobic culture');
INSERT INTO MICRO_ORGANISM (MRC_SLNO, ORGCODE, ORC_DESC, GROWTH) VALUES ('M3', NULL, 'Gram positive cocci', 'Scanty');";

        /// <summary>
        /// The Replace only takes effect if web.config holds exactly this text with value "0".
        /// Otherwise the copy keeps its original setting and nothing reports it.
        /// </summary>
        public FormattedSite() : base(Rows,
            c => c.Replace("\"HideGrowthDetailsInMicrobiologyPrint\" value=\"0\"", "\"HideGrowthDetailsInMicrobiologyPrint\" value=\"1\""))
        {
            // The port, and so BaseUrl, is known only after the base constructor has started the
            // site, so this update cannot be part of Rows. The QR test expects the report link to
            // begin with this value, taken without its trailing slash.
            Site.Execute(Path.Combine(Site.Root, "App_Data", "lab.db"), "UPDATE HOSPITAL SET MultiStaticIP = '" + Site.BaseUrl.TrimEnd('/') + "'");
        }
    }

    /// <summary>
    /// One FormattedSite, with its database and cookie-holding client, serves every test in the
    /// class.
    /// </summary>
    public class FormattedAndMicrobiologyTests : IClassFixture<FormattedSite>
    {
        private readonly Site _site;

        public FormattedAndMicrobiologyTests(FormattedSite formattedSite)
        {
            _site = formattedSite.Site;
        }

        [Fact]
        public void FormattedFormReportsShowHtmlAndRtfResultsWithImpressionAndAddendum()
        {
            string html = _site.Open("Page=ResultDuplicatePrint&bmcslno=B1&Pdcode=XR,US&PrintStat=D");
            // XR has NABL 'Y', so its heading carries NablLogo. US has NABL 'N', which the
            // NablLogoHide check below expects.
            Assert.Contains("<b><u>RADIOLOGY(DUPLICATE)</u></b><br /><b>Chest X-Ray</b> <span class=\"NablLogo\">", html);
            Assert.Contains("<p>Lung fields are clear.</p>", html);
            Assert.Contains("Impression : </b>Normal chest.", html);
            Assert.Contains("<b>Addendum :</b> No change since 2025.", html);
            // The RTF bold markers \b and \b0 are expected to come out as a strong element, with
            // the doubled space collapsed.
            Assert.Contains("Liver is <strong>normal</strong> in size.", html);
            Assert.Contains("Normal study.", html);
            Assert.Contains("<span class=\"NablLogoHide\">", html);
        }

        [Fact]
        public void TheQrCodeOfAFormattedReportOpensThatReport()
        {
            string html = _site.Open("Page=ResultPreview&bmcslno=B1&Pdcode=XR");
            // The link must match the page's link exactly, including parameter order and the empty
            // NABL value. The QR image is compared as a base64 string, so any difference in the
            // text changes the picture.
            string link = _site.BaseUrl + "LabResult/ResultPrintPreview.aspx?Page=APIQRview&Pdcode=XR&BmcSlno=B1&Mode=P&HoCode=H1&uscode=U1&NABL=";
            // The signature is lowercase hex HMAC-SHA256 over Pdcode, BmcSlno, HoCode and uscode
            // joined with no separator. Here that text is XRB1H1U1.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("ElAPISession")))
                link += "&Session=" + BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes("XRB1H1U1"))).Replace("-", "").ToLowerInvariant();
            // ECC level L and GetGraphic(2) must match the page's own settings, or the base64
            // strings differ even for the same link.
            var qr = new QRCoder.Base64QRCode(new QRCoder.QRCodeGenerator().CreateQrCode(link, QRCoder.QRCodeGenerator.ECCLevel.L));
            Assert.Contains("<img class='clsimgQrcode' src='data:image/png;base64," + qr.GetGraphic(2) + "'/>", html);
            // Following the decoded link must open the same report, proving the page accepts its
            // own signature.
            string report = _site.Client.GetStringAsync(link).Result;
            Assert.Contains("<p>Lung fields are clear.</p>", report);
            Assert.DoesNotContain("Invalid Session", report);
        }

        [Fact]
        public void AnInvalidSignatureImageIsLeftOutAndTheNameKept()
        {
            // D2's stored signature bytes are expected to produce no image, while his name still
            // prints.
            string html = _site.Open("Page=ResultPreview&bmcslno=B1&Pdcode=US");
            Assert.Contains("Dr. Broken", html);
            Assert.DoesNotContain("imgSignature", html);
            // The first-checking doctor has no signature of his own: the approving doctor's is not printed for him.
            Assert.Single(Regex.Matches(_site.Open("Page=ResultPreview&bmcslno=B3&Pdcode=CT"), "id='imgSignature'"));
        }

        [Fact]
        public void AMicrobiologyReportShowsOrganismsAndTheAntibioticTable()
        {
            string html = _site.Open("Page=ResultPreview&bmcslno=B2&Pdcode=BC");
            Assert.Contains("<li>Escherichia coli</li>", html);
            Assert.Contains("ANTIBIOTIC SENSITIVITY", html);
            Assert.Contains(">Meropenem<", html);
            Assert.Contains(">Ciprofloxacin<", html);
            // The Colistin row has HIDDEN 'Y', so it must not appear in the sensitivity table.
            Assert.DoesNotContain("Colistin", html);
            // The smear text is expected HTML-encoded, so its '<' arrives as &lt;.
            Assert.Contains("&lt;5 pus cells", html);
        }

        [Fact]
        public void ACultureWithNoGrowthReportsItWithoutOrganisms()
        {
            // UC's only organism is the NGRO "No growth" row. The report is expected to show the
            // culture text, but no organism list and no antibiotic section.
            string html = _site.Open("Page=ResultPreview&bmcslno=B2&Pdcode=UC");
            Assert.Contains("Sterile after 48 hours", html);
            Assert.DoesNotContain("Organisms Isolated", html);
            Assert.DoesNotContain("ANTIBIOTIC SENSITIVITY", html);
        }

        [Fact]
        public void AnOrganismWithoutCodeIsListedAndATestWithoutResultLeavesNoPlaceholder()
        {
            // M3's organism has a NULL ORGCODE. Both the preview page and the combined print are
            // expected to list it anyway.
            Assert.Contains("<li>Gram positive cocci</li>", _site.Open("Page=ResultPreview&bmcslno=B3&Pdcode=PC"));
            Assert.Contains("<li>Gram positive cocci</li>", _site.Open("Page=CombinedPrint&bmcslno=B3&Pdcode=PC"));
            string html = _site.Open("Page=ResultPreview&bmcslno=B3&Pdcode=SC");
            Assert.Contains(": Ravi Kumar", html);
            // The greedy pattern spans from PrintAreaDiv to the last closing div. The CDATA opener
            // is removed because it contains '[' itself. Any '[' that remains would be an unfilled
            // placeholder left by SC, which has no culture row.
            Assert.DoesNotContain("[", Regex.Match(html, "<div id=\"PrintAreaDiv\">.*</div>", RegexOptions.Singleline).Value.Replace("//<![CDATA[", ""));
        }

        [Fact]
        public void AMicrobiologyReportThatFailsIsNotPrintedHalfFilled()
        {
            // Print format 7 needs the user's rights; a user with none makes the report fail.
            using (var site = new Site(FormattedSite.Rows, c => c.Replace("\"MicroBiologyPrintFormat\" value=\"0\"", "\"MicroBiologyPrintFormat\" value=\"7\"")))
            {
                // U2 has no USERS or USER_MENU row in these rows, so it holds no rights. The site
                // is disposed when the using block ends.
                string html = site.Open("Page=ResultPreview&bmcslno=B2&Pdcode=BC", "CLERK", "U2");
                Assert.Contains("The report could not be prepared.", html);
                Assert.DoesNotContain("Escherichia coli", html);
            }
        }
    }
}
