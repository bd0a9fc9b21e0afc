using System;
using System.Collections.Generic;
using System.Data;
using Cylaza.Sysatro.CAS.Core;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    private void PrintMethod(DataTable Dt, string PrintStat) { throw new NotImplementedException(); }
    private void PatientInformation(string bmcslno, string smcSlno, ref string _FileData, string pdsubcode) { throw new NotImplementedException(); }
    private void DrawTest(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData, List<InterpretationList> interpretations, LABParameterSettingDTO labParameter) { throw new NotImplementedException(); }
    private void DrawSignatureForNormalValue(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData, string checkedUserForMachineResult) { throw new NotImplementedException(); }
    private void DrawAuthorizedData(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData) { throw new NotImplementedException(); }
}
