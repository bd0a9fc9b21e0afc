using System;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    private void DrawBloodGroupTest(string bmcslno, string bmccnt, string pdcode, string pdsubcode, char repType, ref string _FileData) { throw new NotImplementedException(); }
    private void DrawSerologyTest(ref string _FileData, string bmcslno, string bmccnt, string pdcode, string pdsubcode) { throw new NotImplementedException(); }
    private void DrawDCResult(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData) { throw new NotImplementedException(); }
    private void DrawFreeFormResult(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData) { throw new NotImplementedException(); }
    private void DrawGTTTest(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData) { throw new NotImplementedException(); }
    private void DrawHistopathologyresult(ref string _FileData, string bmcslno, string bmccnt, string pdcode, string pdsubcode) { throw new NotImplementedException(); }
    private void DrawCultureResultTest(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData) { throw new NotImplementedException(); }
    private void DrawMicroScopyTest(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData) { throw new NotImplementedException(); }
    private void DrawStoolTest(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData) { throw new NotImplementedException(); }
    private void DrawUrineMicroResult(string bmcslno, string bmccnt, string pdsubcode, ref string _FileData) { throw new NotImplementedException(); }
    private void DrawTypeRHTest(string bmcslno, string bmccnt, string pdsubcode, ref string _FileData) { throw new NotImplementedException(); }
    private void DrawSemenAnalysisTest(string bmcslno, string bmccnt, string pdsubcode, ref string _FileData) { throw new NotImplementedException(); }
    private void DrawCytologyTest(string bmcslno, string bmccnt, string pdsubcode, ref string _FileData) { throw new NotImplementedException(); }
}
