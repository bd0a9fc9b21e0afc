using System;
using System.Data;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    private void PrintIndex(DataTable dtIndex) { throw new NotImplementedException(); }
    private void PrintSample(DataTable dtSample, string billNo, string printStat) { throw new NotImplementedException(); }
    private void PrintSampleNew(DataTable dtSample, string billNo, string printStat) { throw new NotImplementedException(); }
    private void SampleDosPrint(DataTable dtSample, string billNo, string printStat) { throw new NotImplementedException(); }
}
