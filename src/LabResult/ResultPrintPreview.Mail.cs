using System;
using System.Data;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    private void PrintMail(DataTable Dt, string PrintStat) { throw new NotImplementedException(); }
}
