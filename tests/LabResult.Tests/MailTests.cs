/*
 * Mails a report from a site of its own whose mail folder in web.config is pointed at a fresh temp
 * directory. Each mail is written there as an .eml file, and the test reads that file to check the
 * recipient, subject and body. It also covers a patient with no address on record and a
 * handed-over bill with no database record.
 */
using System;
using System.IO;
using Xunit;

namespace LabResult.Tests
{
    public class MailTests
    {
        [Fact]
        public void ResultPrintMailMailsTheReportToThePatientOrSaysThereIsNoAddress()
        {
            string mailDir = Path.Combine(Path.GetTempPath(), "labmail-" + Guid.NewGuid().ToString("N"));
            // Only P1 gets an address. B3 belongs to P2, who has none.
            string rows = PrintSite.Rows + "\nUPDATE PATIENT SET PT_EMAIL = 'ravi@example.com' WHERE PT_NO = 'P1';";
            using (var site = new Site(rows, c => c.Replace("/tmp/lab-mail", mailDir)))
            {
                string html = site.Open("Page=ResultPrintMail&bmcslno=B1&Pdcode=HB");
                Assert.Contains("The report was mailed to ravi@example.com.", html);
                // Assert.Single fails unless exactly one mail was written.
                string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(mailDir, "*.eml")));
                Assert.Contains("To: ravi@example.com", mail);
                Assert.Contains("Subject: Lab report of bill OP1", mail);
                Assert.Contains("<b>18.2 <span class='resultflag'>H</span></b>", mail);

                // This Get does not sign in again; it relies on the session cookie from the Open
                // above.
                html = site.Get("LabResult/ResultPrintPreview.aspx?Page=ResultPrintMail&bmcslno=B3&Pdcode=K");
                Assert.Contains("No e-mail address is on record for Anu Das: the report was not mailed.", html);
                Assert.Contains("6.9", html);
                // Still one file: the unmailed report wrote nothing.
                Assert.Single(Directory.GetFiles(mailDir, "*.eml"));

                // Handed over by a lab screen, a bill whose record is gone: no patient, no address.
                var printData = new System.Data.DataTable("PrintData");
                foreach (string column in new[] { "BmcSlno", "BmNo", "REPTYPE", "PGCODE", "PDSUBCODE", "BmcCnt", "SMC_SLNO", "PDCODE", "TSC_RESULTHIDE" })
                    printData.Columns.Add(column);
                // B9 has no BILL row. The posted DataTable is named PrintData, which becomes the
                // name of the form field.
                printData.Rows.Add("B9", "OP9", "N", "G1", "HB", "1", null, "HB", "N");
                Assert.Contains("No e-mail address is on record: the report was not mailed.", site.Open("Page=ResultPrintMail", printData));
            }
            // The folder is deleted only after the site is disposed, and only when every assertion
            // has passed.
            Directory.Delete(mailDir, true);
        }
    }
}
