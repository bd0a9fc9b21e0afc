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
            string rows = PrintSite.Rows + "\nUPDATE PATIENT SET PT_EMAIL = 'ravi@example.com' WHERE PT_NO = 'P1';";
            using (var site = new Site(rows, c => c.Replace("/tmp/lab-mail", mailDir)))
            {
                string html = site.Open("Page=ResultPrintMail&bmcslno=B1&Pdcode=HB");
                Assert.Contains("The report was mailed to ravi@example.com.", html);
                string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(mailDir, "*.eml")));
                Assert.Contains("To: ravi@example.com", mail);
                Assert.Contains("Subject: Lab report of bill OP1", mail);
                Assert.Contains("<b>18.2 <span class='resultflag'>H</span></b>", mail);

                html = site.Get("LabResult/ResultPrintPreview.aspx?Page=ResultPrintMail&bmcslno=B3&Pdcode=K");
                Assert.Contains("No e-mail address is on record for Anu Das: the report was not mailed.", html);
                Assert.Contains("6.9", html);
                Assert.Single(Directory.GetFiles(mailDir, "*.eml"));
            }
            Directory.Delete(mailDir, true);
        }
    }
}
