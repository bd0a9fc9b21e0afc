using System;
using System.IO;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    private string ConvertRtfToText(string rtf, bool a, bool b) { throw new NotImplementedException(); }
    private void DrawAddendumData(ref string FileData, string bmcslno, string bmccnt, string mastpdcode, string pdcode) { throw new NotImplementedException(); }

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

    private string FormatLesserGreaterSymbols(object value) { throw new NotImplementedException(); }
}
