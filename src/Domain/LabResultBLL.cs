using System;
using System.Data;
using Cylaza.Sysatro.CAS.Core;

namespace Cylaza.Sysatro.CAS.Domain
{
    /// <summary>Reads and updates of lab results for the print page.</summary>
    public class LabResultBLL
    {
        public int GetUserRightsCount(string hoCode, string userCode, string userName, string module, string menuType, string menuUniqueId) { throw new NotImplementedException(); }
        public DataTable GetVerifiedTestUsingSlno(string bmcSlnos, string pdCodes, string hoCode, string ptNo, string pdSubCodes) { throw new NotImplementedException(); }
        public DataTable GetVerifiedTestUsingSlno(string bmcSlnos, string pdCodes, string hoCode, string ptNo, string pdSubCodes, DateTime fromDate, DateTime toDate) { throw new NotImplementedException(); }
        public DataTable GetVerifiedTestUsingSlnoWithoutMRD(string bmcSlnos, string pdCodes, string hoCode, string ptNo, string pdSubCodes, DateTime fromDate, DateTime toDate, string mobileNo) { throw new NotImplementedException(); }
        public string GetLabOutLet(string hoCode) { throw new NotImplementedException(); }
        public LABParameterSettingDTO GetLabParameter(string hoCode, string lbCode) { throw new NotImplementedException(); }
        public string GetPgnorder(string pgCode) { throw new NotImplementedException(); }
        public DataTable ConfirmPanicResultDoctorViewed(string bmcSlno, string bmcCnts, string pdCodes, string pdSubCodes) { throw new NotImplementedException(); }
        public bool UpdatePrintStatus(DataTable rows, string printed) { throw new NotImplementedException(); }
        public string LoadInterpretationStatus(string pdCode, string hoCode) { throw new NotImplementedException(); }
        public DataTable GetInterPretation(string bmcSlno, string bmcCnt, string mastPdCode, string pdCode, char groupLevel, char verifiedOnly, string resultType) { throw new NotImplementedException(); }
        public DataTable GetScanResultResultEntry(string bmcSlno, string bmcCnts, string mastPdCodes, string pdSubCodes, string hoCode, string lbCode, string mode) { throw new NotImplementedException(); }
        public DataTable GetLabTechnicianSignatures(char kind) { throw new NotImplementedException(); }
        public DataTable GetLabTechnician(string ltCode, string hoCode) { throw new NotImplementedException(); }
        public DataTable getApprovedDocuser(string bmcSlno, string pdCodes) { throw new NotImplementedException(); }
        public DataTable GetPreliminaryCheckedData(string bmcSlno, string pdSubCodes, string mode, string bmcCnts) { throw new NotImplementedException(); }
        public DataTable GetMasterDataForMicrobiologyPrint(string bmcSlno, string bmcCnts, string pdSubCodes, string printFormat) { throw new NotImplementedException(); }
        public DataTable GetOrganismDataForPrint(string mrcSlno) { throw new NotImplementedException(); }
        public DataTable GetAntibioticsPrint(object mrcSlno) { throw new NotImplementedException(); }
        public DataTable GetAntiBioticsPrintModified(object mrcSlno, char showHidden) { throw new NotImplementedException(); }
        public string GetMicTypeFormat(string hoCode) { throw new NotImplementedException(); }
        public MicrobiologyResultMaster GetExistingMicrobiologyResultType7(string bmcSlno, string bmcCnts, string pdCode) { throw new NotImplementedException(); }
    }
}
