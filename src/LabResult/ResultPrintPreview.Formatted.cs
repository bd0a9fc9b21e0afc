using System;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    private string ConvertRtfToText(string rtf, bool a, bool b) { throw new NotImplementedException(); }
    private void DrawAddendumData(ref string FileData, string bmcslno, string bmccnt, string mastpdcode, string pdcode) { throw new NotImplementedException(); }
    private bool IsValidImage(byte[] bytes) { throw new NotImplementedException(); }
    private string FormatLesserGreaterSymbols(object value) { throw new NotImplementedException(); }
}
