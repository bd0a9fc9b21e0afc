/*
 * Mails the rendered lab report to the patient. PrintMethod first fills PrintAreaDiv, and that
 * HTML becomes the body of one message. The message goes from the configured smtp sender to the
 * PT_EMAIL of the first row's BmcSlno, and a status line is then put on top of the page shown.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web;
using Cylaza.Sysatro.CAS.Domain;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    /// <summary>The report pages of PrintMethod, mailed as one HTML mail to the patient's e-mail address on record; the page says to whom.</summary>
    private void PrintMail(DataTable Dt, string PrintStat)
    {
        PrintMethod(Dt, PrintStat);
        // With no rows, or nothing rendered, there is no body to send, so the page stays as
        // PrintMethod made it and gets no status line.
        if (Dt.Rows.Count == 0 || string.IsNullOrEmpty(PrintAreaDiv.InnerHtml))
        {
            return;
        }
        DataTable patient = new LabResultBLL().GetPatientInformation(Convert.ToString(Dt.Rows[0]["BmcSlno"]), "", "");
        string email = patient.Rows.Count > 0 ? Convert.ToString(patient.Rows[0]["PT_EMAIL"]).Trim() : "";
        string status;
        if (email.Length == 0)
        {
            status = "No e-mail address is on record" + (patient.Rows.Count > 0 ? " for " + HttpUtility.HtmlEncode(Convert.ToString(patient.Rows[0]["PT_NAME"])) : "") + ": the report was not mailed.";
        }
        else
        {
            // Each bill number appears once in the subject: rows for bills 12, 12 and 15 give "12,
            // 15".
            string bills = string.Join(", ", Dt.AsEnumerable().Select(r => Convert.ToString(r["BmNo"])).Distinct());
            SmtpSection smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            using (MailMessage message = new MailMessage(smtp.From, email, "Lab report of bill " + bills, PrintAreaDiv.InnerHtml))
            using (SmtpClient client = new SmtpClient())
            {
                message.IsBodyHtml = true;
                // Mono's SmtpClient takes the host from web.config but not the delivery method.
                client.DeliveryMethod = smtp.DeliveryMethod;
                if (smtp.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                {
                    client.PickupDirectoryLocation = smtp.SpecifiedPickupDirectory.PickupDirectoryLocation;
                }
                client.Send(message);
            }
            status = "The report was mailed to " + HttpUtility.HtmlEncode(email) + ".";
        }
        // The status is added only after sending, so the mailed body never contains it.
        PrintAreaDiv.InnerHtml = "<div class='mailstatus'>" + status + "</div>" + PrintAreaDiv.InnerHtml;
    }
}
