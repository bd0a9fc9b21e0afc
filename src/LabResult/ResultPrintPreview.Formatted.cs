using System;
using System.Data;
using System.IO;
using System.Web;
using Cylaza.Sysatro.CAS.Domain;
using SautinSoft.RtfToHtml;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    /// <summary>The RTF as a whole HTML document: a style block in its head, the text in its body (the page asks for no other form).</summary>
    private string ConvertRtfToText(string rtf, bool fragmentOnly, bool plainText)
    {
        return new RtfToHtml().ConvertString(rtf);
    }

    /// <summary>[AddendumEntry]: the addenda entered after the result, with who entered them and when.</summary>
    private void DrawAddendumData(ref string FileData, string bmcslno, string bmccnt, string mastpdcode, string pdcode)
    {
        string html = "";
        foreach (DataRow row in new LabResultBLL().GetAddendum(bmcslno, bmccnt, pdcode).Rows)
        {
            html += "<div class='addendum'><b>Addendum :</b> " + HttpUtility.HtmlEncode(Convert.ToString(row["ADDENDUM"])).Replace("\n", "<br/>")
                + " <i>(" + HttpUtility.HtmlEncode(Convert.ToString(row["ENTERED_BY"])) + ", " + FormatDateTime(row["ENTERED_AT"]) + ")</i></div>";
        }
        FileData = FileData.Replace("[AddendumEntry]", html);
    }

    /// <summary>True only for bytes that decode as an image.</summary>
    private bool IsValidImage(byte[] bytes)
    {
        try
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            using (System.Drawing.Image.FromStream(stream))
            {
                return true;
            }
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    /// <summary>The text with its &lt; and &gt; shown as signs, raw or already escaped, keeping the &lt;sup&gt; markup the callers add.</summary>
    private string FormatLesserGreaterSymbols(object value)
    {
        string text = Convert.ToString(value).Replace("<sup>", "\u0001").Replace("</sup>", "\u0002");
        return text.Replace("<", "&lt;").Replace(">", "&gt;").Replace("\u0001", "<sup>").Replace("\u0002", "</sup>");
    }
}
