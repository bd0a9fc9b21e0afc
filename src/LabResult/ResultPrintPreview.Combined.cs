using System;
using System.Data;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    private void PrintMethodforCombined(DataTable Dt, string PrintStat) { throw new NotImplementedException(); }
}
