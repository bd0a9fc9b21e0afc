/*
 * Reads and updates lab results for the print page by building SQL over the result, bill, test,
 * microbiology, doctor, technician and user tables and running it through LabDb. Single values
 * such as the bill or hospital code are bound as positional parameters. Lists of bills, counters
 * and test codes are spliced in as text through LabDb.InList and add no parameters. The two
 * verified-test searches share one SELECT and one filter builder. Both append conditions and
 * values to a shared list, so each placeholder number is the list's length at the moment it is
 * added. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Cylaza.Sysatro.CAS.Core;

namespace Cylaza.Sysatro.CAS.Domain
{
    /// <summary>Reads and updates of lab results for the print page. Lists arrive as a','b or 'a','b.</summary>
    public class LabResultBLL
    {
        private const string VerifiedSelect =
            "SELECT r.BMCSLNO AS BmcSlno, b.BMNO AS BmNo, p.REPTYPE, p.PGCODE, r.PDSUBCODE, r.BMCCNT AS BmcCnt, r.SMC_SLNO, r.PDCODE," +
            " r.TSC_RESULTHIDE, r.INTERPRINT AS InterPrint, r.TSC_PRINTED, b.PT_NO, pt.PT_NAME, b.BILL_DATE" +
            " FROM TEST_RESULT r JOIN BILL b ON b.BMCSLNO = r.BMCSLNO JOIN PROCEDURE p ON p.PD_CODE = r.PDSUBCODE" +
            " LEFT JOIN PATIENT pt ON pt.PT_NO = b.PT_NO WHERE r.TSC_CHECKED = 'Y' AND b.HO_CODE = @p0";

        /// <summary>How many of the user's menu rights are the given one.</summary>
        public int GetUserRightsCount(string hoCode, string userCode, string userName, string module, string menuType, string menuUniqueId)
        {
            // Counts the USER_MENU rows matching all six values. The user code and user name must
            // belong to the same USERS row. Returns 0 when nothing matches.
            return Convert.ToInt32(LabDb.Scalar("SELECT COUNT(*) FROM USER_MENU m JOIN USERS u ON u.UserCode = m.UserCode" +
                " WHERE m.HO_CODE = @p0 AND m.UserCode = @p1 AND u.UserName = @p2 AND m.MODULE = @p3 AND m.MENUTYPE = @p4 AND m.CMENU_UNIQUEID = @p5",
                hoCode, userCode, userName, module, menuType, menuUniqueId));
        }

        public DataTable GetVerifiedTestUsingSlno(string bmcSlnos, string pdCodes, string hoCode, string ptNo, string pdSubCodes)
        {
            // Passing DateTime.MinValue for both dates switches off the date filters, so this
            // overload searches without any bill-date limit.
            return GetVerifiedTestUsingSlno(bmcSlnos, pdCodes, hoCode, ptNo, pdSubCodes, DateTime.MinValue, DateTime.MinValue);
        }

        /// <summary>The verified results of the hospital: of the bills, ordered tests, patient, tests and bill dates given (empty: any).</summary>
        public DataTable GetVerifiedTestUsingSlno(string bmcSlnos, string pdCodes, string hoCode, string ptNo, string pdSubCodes, DateTime fromDate, DateTime toDate)
        {
            // The hospital code goes in first so it binds to @p0 of VerifiedSelect. Filters and
            // the patient filter then append after it.
            var values = new List<object> { hoCode };
            string sql = VerifiedSelect + Filters(bmcSlnos, pdCodes, pdSubCodes, fromDate, toDate, values);
            if (!string.IsNullOrEmpty(ptNo))
            {
                // The number is taken from the count before the value is added. With both dates
                // set, values goes {hoCode} to @p1 (from), @p2 (to), and the patient number
                // becomes @p3.
                sql += " AND b.PT_NO = @p" + values.Count;
                values.Add(ptNo);
            }
            // Sorted by bill, then bill counter, then each test's sort order, so the tests of one
            // bill come out together and in their set order.
            return LabDb.Query(sql + " ORDER BY r.BMCSLNO, r.BMCCNT, p.SORT_ORDER", values.ToArray());
        }

        /// <summary>As GetVerifiedTestUsingSlno, with the patient found by mobile number instead of patient number.</summary>
        public DataTable GetVerifiedTestUsingSlnoWithoutMRD(string bmcSlnos, string pdCodes, string hoCode, string ptNo, string pdSubCodes, DateTime fromDate, DateTime toDate, string mobileNo)
        {
            // As in GetVerifiedTestUsingSlno, the hospital code must be first so the shared
            // SELECT's @p0 refers to it.
            var values = new List<object> { hoCode };
            // The mobile filter is added every time, not only when given. An empty mobileNo
            // matches only patients with an empty stored number, and null matches no row because =
            // NULL is never true in SQL. Filtering on pt also drops bills without a patient row.
            string sql = VerifiedSelect + Filters(bmcSlnos, pdCodes, pdSubCodes, fromDate, toDate, values) + " AND pt.PT_MOBILE = @p" + values.Count;
            values.Add(mobileNo);
            return LabDb.Query(sql + " ORDER BY r.BMCSLNO, r.BMCCNT, p.SORT_ORDER", values.ToArray());
        }

        /// <summary>
        /// Builds the optional filters. List filters are spliced as text and add no values. Only
        /// dates add values, each numbered from values.Count, so the hospital code must already be
        /// in values. Null or empty lists and MinValue dates add nothing.
        /// </summary>
        private static string Filters(string bmcSlnos, string pdCodes, string pdSubCodes, DateTime fromDate, DateTime toDate, List<object> values)
        {
            string sql = "";
            if (!string.IsNullOrEmpty(bmcSlnos)) sql += " AND r.BMCSLNO IN " + LabDb.InList(bmcSlnos);
            if (!string.IsNullOrEmpty(pdCodes)) sql += " AND r.PDCODE IN " + LabDb.InList(pdCodes);
            if (!string.IsNullOrEmpty(pdSubCodes)) sql += " AND r.PDSUBCODE IN " + LabDb.InList(pdSubCodes);
            // DateTime.MinValue means no limit. Any other date is compared as yyyy-MM-dd text
            // against SQLite's date() of BILL_DATE, and both ends are inclusive.
            if (fromDate != DateTime.MinValue)
            {
                sql += " AND date(b.BILL_DATE) >= @p" + values.Count;
                // Only the day part is passed, so a toDate with a time of day still takes in the
                // whole of that day.
                values.Add(fromDate.ToString("yyyy-MM-dd"));
            }
            if (toDate != DateTime.MinValue)
            {
                sql += " AND date(b.BILL_DATE) <= @p" + values.Count;
                values.Add(toDate.ToString("yyyy-MM-dd"));
            }
            return sql;
        }

        public string GetLabOutLet(string hoCode)
        {
            // Convert.ToString turns a missing row (null) or a null column (DBNull) into an empty
            // string.
            return Convert.ToString(LabDb.Scalar("SELECT LB_CODE FROM HOSPITAL WHERE MH_CODE = @p0", hoCode));
        }

        public LABParameterSettingDTO GetLabParameter(string hoCode, string lbCode)
        {
            // These are the defaults a caller gets when no LAB_PARAMETER row exists: 'N' for the
            // panic flag and null for every text setting.
            var setting = new LABParameterSettingDTO { PanicResultAfterDRview = 'N' };
            DataTable dt = LabDb.Query("SELECT * FROM LAB_PARAMETER WHERE HO_CODE = @p0 AND LB_CODE = @p1", hoCode, lbCode);
            // Only the first matching row is read when the hospital and outlet have several.
            if (dt.Rows.Count == 0) return setting;
            DataRow row = dt.Rows[0];
            setting.EnableSrvceNosearch = Convert.ToString(row["ENABLESRVCENOSEARCH"]);
            setting.PrintPageBreak = Convert.ToString(row["PRINTPAGEBREAK"]);
            string panic = Convert.ToString(row["PANICRESULTAFTERDRVIEW"]);
            // DBNull converts to an empty string, which falls back to 'N'.
            setting.PanicResultAfterDRview = panic.Length > 0 ? panic[0] : 'N';
            setting.ShowInterpretation = Convert.ToString(row["SHOWINTERPRETATION"]);
            setting.CheckedUserForMacineResultPrint = Convert.ToString(row["CHECKEDUSERFORMACINERESULTPRINT"]);
            return setting;
        }

        public string GetPgnorder(string pgCode)
        {
            // Returns an empty string when the group is unknown or its order is null.
            return Convert.ToString(LabDb.Scalar("SELECT PGN_ORDER FROM PROCEDURE_GROUP WHERE PGCODE = @p0", pgCode));
        }

        /// <summary>Panic flag, doctor's view and verification of the tests, an unviewed panic result first.</summary>
        public DataTable ConfirmPanicResultDoctorViewed(string bmcSlno, string bmcCnts, string pdCodes, string pdSubCodes)
        {
            // Only the bill is a bound parameter. With Y/N text flags, DESC on TSC_PANIC puts Y
            // rows first and ASC on TDC_DOCTORVIEW puts N before Y. So a (Y, N) row precedes (Y,
            // Y) and every non-panic row, and the first row alone decides.
            return LabDb.Query("SELECT TSC_PANIC, TDC_DOCTORVIEW, TSC_CHECKED FROM TEST_RESULT WHERE BMCSLNO = @p0 AND BMCCNT IN " + LabDb.InList(bmcCnts) +
                " AND PDSUBCODE IN " + LabDb.InList(pdSubCodes) + " ORDER BY TSC_PANIC DESC, TDC_DOCTORVIEW ASC", bmcSlno);
        }

        /// <summary>Sets the print status of the tests of each row (BmcSlno, BmcCnt, PdCode, PdSubCode; lists comma-separated).</summary>
        public bool UpdatePrintStatus(DataTable rows, string printed)
        {
            // Runs one UPDATE per row in table order, each on its own connection. Updates already
            // made stay in place if a later one throws.
            foreach (DataRow row in rows.Rows)
            {
                // BmcCnt and PdSubCode may hold comma lists, so one row can set the status of
                // several counters and tests of its bill.
                LabDb.Execute("UPDATE TEST_RESULT SET TSC_PRINTED = @p0 WHERE BMCSLNO = @p1 AND BMCCNT IN " + LabDb.InList(Convert.ToString(row["BmcCnt"])) +
                    " AND PDSUBCODE IN " + LabDb.InList(Convert.ToString(row["PdSubCode"])), printed, Convert.ToString(row["BmcSlno"]));
            }
            // Returns true whenever it returns at all. A database error comes out as an exception,
            // not as false.
            return true;
        }

        public string LoadInterpretationStatus(string pdCode, string hoCode)
        {
            // Returns an empty string when the test is unknown or its flag is null.
            return Convert.ToString(LabDb.Scalar("SELECT SHOW_INTERPRETATION FROM PROCEDURE WHERE PD_CODE = @p0", pdCode));
        }

        /// <summary>The interpretation text of the tests (of the group when groupLevel is Y) of the bill.</summary>
        public DataTable GetInterPretation(string bmcSlno, string bmcCnt, string mastPdCode, string pdCode, char groupLevel, char verifiedOnly, string resultType)
        {
            // groupLevel 'Y' links on the ordered group code (PDCODE) and filters by mastPdCode.
            // Any other value links each test (PDSUBCODE) and filters by pdCode. verifiedOnly 'Y'
            // joins only checked results. DISTINCT merges identical texts from several rows.
            // Readers must use the alias exactly as spelled.
            return LabDb.Query("SELECT DISTINCT p.INTERPRETATION AS interepretation FROM PROCEDURE p JOIN TEST_RESULT r ON r.BMCSLNO = @p0 AND r." +
                (groupLevel == 'Y' ? "PDCODE" : "PDSUBCODE") + " = p.PD_CODE" + (verifiedOnly == 'Y' ? " AND r.TSC_CHECKED = 'Y'" : "") +
                " WHERE p.PD_CODE IN " + LabDb.InList(groupLevel == 'Y' ? mastPdCode : pdCode) + " AND p.INTERPRETATION IS NOT NULL", bmcSlno);
        }

        /// <summary>The formatted-form (R) result of the tests with its group, approving doctor and technician.</summary>
        public DataTable GetScanResultResultEntry(string bmcSlno, string bmcCnts, string mastPdCodes, string pdSubCodes, string hoCode, string lbCode, string mode)
        {
            // The inner joins drop tests that lack a SCAN_RESULT or PROCEDURE row.
            // SCAN_RESULT.PDCODE is matched to the test code, not the group code. A missing group
            // or radiologist leaves nulls rather than dropping the row.
            return LabDb.Query("SELECT r.TSC_ADDENDUMENTERED AS Tsc_Addendumentered, r.TSC_CHECKED, r.TSC_PRINTED, g.TESTGROUPNAME, p.NABL, p.PDC_DESC AS pdc_desc," +
                " s.SRC_HTMLDATA, s.SCANDATA, s.IMPRESSION, s.SRC_RADDOCODE, d.DOC_NAME AS ApproveDoctor, d.DTC_DESC, r.LT_CODE" +
                " FROM TEST_RESULT r JOIN SCAN_RESULT s ON s.BMCSLNO = r.BMCSLNO AND s.BMCCNT = r.BMCCNT AND s.PDCODE = r.PDSUBCODE" +
                " JOIN PROCEDURE p ON p.PD_CODE = r.PDSUBCODE LEFT JOIN PROCEDURE_GROUP g ON g.PGCODE = p.PGCODE LEFT JOIN DOCTOR d ON d.DO_CODE = s.SRC_RADDOCODE" +
                " WHERE r.BMCSLNO = @p0 AND r.BMCCNT IN " + LabDb.InList(bmcCnts) + " AND r.PDSUBCODE IN " + LabDb.InList(pdSubCodes), bmcSlno);
        }

        /// <summary>Signatures: 'D' of the doctors, 'L' of the technicians, each code as DO_CODE.</summary>
        public DataTable GetLabTechnicianSignatures(char kind)
        {
            // Any kind other than 'D' reads technicians. Their LT_CODE is renamed DO_CODE so both
            // branches give the same two columns. Rows without a signature are left out.
            return LabDb.Query(kind == 'D'
                ? "SELECT DO_CODE, SIG FROM DOCTOR WHERE SIG IS NOT NULL"
                : "SELECT LT_CODE AS DO_CODE, SIG FROM LAB_TECHNICIAN WHERE SIG IS NOT NULL");
        }

        public DataTable GetLabTechnician(string ltCode, string hoCode)
        {
            // @p0 appears twice with one value. A null or empty code becomes '', which makes the
            // first test true and returns every technician.
            return LabDb.Query("SELECT LT_CODE, LTC_DESC, LTC_QUALIFICATION, LTC_DESG FROM LAB_TECHNICIAN WHERE @p0 = '' OR LT_CODE = @p0", ltCode ?? "");
        }

        /// <summary>The doctor who approved the tests of the bill, and the first checking doctor.</summary>
        public DataTable getApprovedDocuser(string bmcSlno, string pdCodes)
        {
            // The list is matched against both the test code and the ordered code, so either kind
            // works. LIMIT 1 with no ORDER BY returns one approved row, whichever SQLite yields
            // first. Both doctor joins are LEFT, so an unknown code gives null names.
            return LabDb.Query("SELECT r.APPROVE_DOCODE AS do_code, d.DOC_NAME AS doc_name, d.DOC_QUAL AS docqul, d.SPC_DESC AS spc_desc," +
                " r.FCHKDOC, f.DOC_NAME AS FCHKNAME, f.DOC_QUAL AS FCHKQUAL, f.SPC_DESC AS FCHKSPEC" +
                " FROM TEST_RESULT r LEFT JOIN DOCTOR d ON d.DO_CODE = r.APPROVE_DOCODE LEFT JOIN DOCTOR f ON f.DO_CODE = r.FCHKDOC" +
                " WHERE r.BMCSLNO = @p0 AND (r.PDSUBCODE IN " + LabDb.InList(pdCodes) + " OR r.PDCODE IN " + LabDb.InList(pdCodes) + ")" +
                " AND r.APPROVE_DOCODE IS NOT NULL LIMIT 1", bmcSlno);
        }

        /// <summary>The user who first checked the tests, with signature.</summary>
        public DataTable GetPreliminaryCheckedData(string bmcSlno, string pdSubCodes, string mode, string bmcCnts)
        {
            // The inner join to USERS drops tests whose first-check user is null or unknown. There
            // is one row per matching test, so tests checked by the same user give repeated rows.
            return LabDb.Query("SELECT u.UserName AS FCHECKNAME, r.TSC_FCHECKUSCODE, u.SIG, u.LICNO AS FCHECKLICNO, u.QUALIFICATION AS FCHECKQUAL," +
                " u.DESIGNATION AS FCHECKDESG, u.ALIASNAME FROM TEST_RESULT r JOIN USERS u ON u.UserCode = r.TSC_FCHECKUSCODE" +
                " WHERE r.BMCSLNO = @p0 AND r.BMCCNT IN " + LabDb.InList(bmcCnts) + " AND r.PDSUBCODE IN " + LabDb.InList(pdSubCodes), bmcSlno);
        }

        /// <summary>The microbiology result of the tests with its test, group, specimen, checking doctor and technician.</summary>
        public DataTable GetMasterDataForMicrobiologyPrint(string bmcSlno, string bmcCnts, string pdSubCodes, string printFormat)
        {
            // m.* returns every MICRO_RESULT column, MRC_SLNO among them, which the organism and
            // antibiotic queries take. Results are matched on bill, counter and test code. The
            // specimen comes through the result's sample, and the doctor through MRC_CHECKDOCODE.
            return LabDb.Query("SELECT m.*, p.PDC_DESC AS TESTNAME, g.TESTGROUPNAME, s.SMC_DESC, d.DOC_NAME, d.DOC_QUAL, d.DTC_DESC," +
                " r.TSC_CHECKED, r.TSC_PRINTED, r.LT_CODE FROM MICRO_RESULT m" +
                " JOIN TEST_RESULT r ON r.BMCSLNO = m.BMCSLNO AND r.BMCCNT = m.BMCCNT AND r.PDSUBCODE = m.PD_CODE" +
                " JOIN PROCEDURE p ON p.PD_CODE = m.PD_CODE LEFT JOIN PROCEDURE_GROUP g ON g.PGCODE = p.PGCODE" +
                " LEFT JOIN SAMPLE s ON s.SMC_SLNO = r.SMC_SLNO LEFT JOIN DOCTOR d ON d.DO_CODE = m.MRC_CHECKDOCODE" +
                " WHERE m.BMCSLNO = @p0 AND m.BMCCNT IN " + LabDb.InList(bmcCnts) + " AND m.PD_CODE IN " + LabDb.InList(pdSubCodes), bmcSlno);
        }

        public DataTable GetOrganismDataForPrint(string mrcSlno)
        {
            // Rows are in rowid order, the same order GetAntibioticsPrint uses to number organisms
            // 1 to 4.
            return LabDb.Query("SELECT ORGCODE, ORC_DESC, GROWTH, GROWTH_REMARKS FROM MICRO_ORGANISM WHERE MRC_SLNO = @p0 ORDER BY rowid", mrcSlno);
        }

        /// <summary>The antibiotics tried on the organisms of the result, hidden ones left out: one row an antibiotic,
        /// MRC_SEN1..4, MRC_MIC1..4, MRN_ZONE1..4 of the organisms in their order.</summary>
        public DataTable GetAntibioticsPrint(object mrcSlno)
        {
            // Builds twelve pivot columns, three for each organism slot. For example, n = 2 adds
            // MRC_SEN2, MRC_MIC2 and MRN_ZONE2, each taking its value only where the organism's
            // number is 2.
            string columns = "";
            for (int n = 1; n <= 4; n++)
            {
                columns += ", MAX(CASE WHEN o.N = " + n + " THEN a.SENSITIVITY END) AS MRC_SEN" + n + ", MAX(CASE WHEN o.N = " + n + " THEN a.MIC END) AS MRC_MIC" + n +
                    ", MAX(CASE WHEN o.N = " + n + " THEN a.ZONE END) AS MRN_ZONE" + n;
            }
            // The subquery numbers each organism within its result by counting organisms at or
            // before its rowid, so the first is N = 1. Grouping by antibiotic name folds the
            // per-organism rows into one row per antibiotic, and MAX picks each slot's value. A
            // fifth or later organism has no slot, so its values drop out. Rows follow each
            // antibiotic's first appearance.
            return LabDb.Query("SELECT MIN(a.OR_CODE) AS OR_CODE, MIN(o.ORC_DESC) AS ORC_DESC, a.ANC_DESC, MIN(a.ANC_MINIMUM) AS ANC_MINIMUM" + columns +
                ", MAX(a.AOC_SENSRANGE) AS AOC_SENSRANGE, MAX(a.AOC_MODERANGE) AS AOC_MODERANGE, MAX(a.AOC_RESIRANGE) AS AOC_RESIRANGE FROM MICRO_ANTIBIOTIC a" +
                " JOIN (SELECT MRC_SLNO, ORGCODE, ORC_DESC, (SELECT COUNT(*) FROM MICRO_ORGANISM p WHERE p.MRC_SLNO = m.MRC_SLNO AND p.rowid <= m.rowid) AS N" +
                " FROM MICRO_ORGANISM m) o ON o.MRC_SLNO = a.MRC_SLNO AND o.ORGCODE = a.OR_CODE" +
                " WHERE a.MRC_SLNO = @p0 AND a.HIDDEN = 'N' GROUP BY a.ANC_DESC ORDER BY MIN(a.rowid)", Convert.ToString(mrcSlno));
        }

        /// <summary>The antibiotics tried on each organism of the result (MRC_SEN1, MRC_MIC1, MRN_ZONE1); hidden ones too when showHidden is Y.</summary>
        public DataTable GetAntiBioticsPrintModified(object mrcSlno, char showHidden)
        {
            // Gives one row per antibiotic tested, not per antibiotic. Each row's values go in
            // slot 1 and slots 2 to 4 are constant nulls, so the column names match
            // GetAntibioticsPrint. The LEFT JOIN keeps antibiotics whose organism row is missing.
            // Any showHidden other than 'Y' hides hidden rows.
            return LabDb.Query("SELECT a.OR_CODE, o.ORC_DESC, a.ANC_DESC, a.ANC_MINIMUM, a.SENSITIVITY AS MRC_SEN1, a.MIC AS MRC_MIC1, a.ZONE AS MRN_ZONE1," +
                " NULL AS MRC_SEN2, NULL AS MRC_MIC2, NULL AS MRN_ZONE2, NULL AS MRC_SEN3, NULL AS MRC_MIC3, NULL AS MRN_ZONE3, NULL AS MRC_SEN4, NULL AS MRC_MIC4, NULL AS MRN_ZONE4," +
                " a.AOC_SENSRANGE, a.AOC_MODERANGE, a.AOC_RESIRANGE FROM MICRO_ANTIBIOTIC a LEFT JOIN MICRO_ORGANISM o ON o.MRC_SLNO = a.MRC_SLNO AND o.ORGCODE = a.OR_CODE" +
                " WHERE a.MRC_SLNO = @p0" + (showHidden == 'Y' ? "" : " AND a.HIDDEN = 'N'") + " ORDER BY a.rowid", Convert.ToString(mrcSlno));
        }

        public string GetMicTypeFormat(string hoCode)
        {
            // Returns an empty string when the hospital is unknown or the format is null.
            return Convert.ToString(LabDb.Scalar("SELECT MIC_TYPEFORMAT FROM HOSPITAL WHERE MH_CODE = @p0", hoCode));
        }

        /// <summary>The format-7 microbiology result of the test: stains and cells, and the agents found per organism.</summary>
        public MicrobiologyResultMaster GetExistingMicrobiologyResultType7(string bmcSlno, string bmcCnts, string pdCode)
        {
            // Counters are matched as a list, but only a single test code is bound, as @p1.
            DataTable master = LabDb.Query("SELECT * FROM MICRO_RESULT WHERE BMCSLNO = @p0 AND BMCCNT IN " + LabDb.InList(bmcCnts) + " AND PD_CODE = @p1", bmcSlno, pdCode);
            // Returns null rather than an empty object when no microbiology result exists, so
            // callers must check for it.
            if (master.Rows.Count == 0) return null;
            // Only the first row is used when the counter list matches more than one result.
            DataRow m = master.Rows[0];
            var result = new MicrobiologyResultMaster
            {
                GramStainDesc = Convert.ToString(m["GramStain"]),
                ZiehlNeelsenDesc = Convert.ToString(m["ZiehlNeelsen"]),
                FlouresantStainDesc = Convert.ToString(m["FluorescentStain"]),
                SpecialStainDesc = Convert.ToString(m["SpecialStain"]),
                GradingDesc = Convert.ToString(m["Grading"]),
                MicroscopyDesc = Convert.ToString(m["MICROSCOPY"]),
                PusCellsDesc = Convert.ToString(m["PusCells"]),
                EpithelialCellsDesc = Convert.ToString(m["EpithelialCells"]),
            };
            // Organisms are read by the result's MRC_SLNO in rowid order. A result without
            // organisms keeps an empty MicroAgentList.
            foreach (DataRow o in LabDb.Query("SELECT * FROM MICRO_ORGANISM WHERE MRC_SLNO = @p0 ORDER BY rowid", m["MRC_SLNO"]).Rows)
            {
                result.MicroAgentList.Add(new MicroAgentDetails
                {
                    Organism = Convert.ToString(o["ORGCODE"]),
                    BetaLactamaseDesc = Convert.ToString(o["BetaLactamase"]),
                    ESBLDesc = Convert.ToString(o["ESBL"]),
                    ProbableContaminantDesc = Convert.ToString(o["ProbableContaminant"]),
                    VREDesc = Convert.ToString(o["VRE"]),
                    CarbapenemaseDesc = Convert.ToString(o["Carbapenemase"]),
                    AMPCDesc = Convert.ToString(o["AMPC"]),
                    MethicillinResistanceDesc = Convert.ToString(o["MethicillinResistance"]),
                    MetallobetalactamaseDesc = Convert.ToString(o["Metallobetalactamase"]),
                    InducibleClindamycinResistanceDesc = Convert.ToString(o["InducibleClindamycinResistance"]),
                });
            }
            return result;
        }
   
        /// <summary>The addenda entered after the result of the tests (lists comma-separated).</summary>
        public DataTable GetAddendum(string bmcSlno, string bmcCnts, string pdCodes)
        {
            // Sorted oldest first by ENTERED_AT. Returns an empty table when no addendum exists.
            return LabDb.Query("SELECT ADDENDUM, ENTERED_BY, ENTERED_AT FROM ADDENDUM WHERE BMCSLNO = @p0 AND BMCCNT IN " + LabDb.InList(bmcCnts) +
                " AND PDCODE IN " + LabDb.InList(pdCodes) + " ORDER BY ENTERED_AT", bmcSlno);
        }

        /// <summary>The parameters of the multi-parameter results of the tests of a bill (a parameter, its result, unit and range).</summary>
        public DataTable GetResultParameters(string bmcSlno, string bmcCnts, string pdCodes)
        {
            // Sorted by counter, then the parameter's SORT_ORDER, so each test's parameters stay
            // together in their set order.
            return LabDb.Query("SELECT PDCODE, PARAMETER, RESULT, UNIT, REF_RANGE FROM RESULT_PARAMETER WHERE BMCSLNO = @p0 AND BMCCNT IN " + LabDb.InList(bmcCnts) +
                " AND PDCODE IN " + LabDb.InList(pdCodes) + " ORDER BY BMCCNT, SORT_ORDER", bmcSlno);
        }

        /// <summary>The patient, bill, referring doctor and sample of a report's header; the sample of the test when none is given.</summary>
        public DataTable GetPatientInformation(string bmcSlno, string smcSlno, string pdSubCodes)
        {
            // A null smcSlno becomes '' so the @p1 tests work. When a sample is given, both the
            // header sample and REPORT_TIME are limited to it. When none is given, REPORT_TIME is
            // the latest over the whole bill, and the sample is the first one found among the
            // listed tests. That choice uses LIMIT 1 with no order. Every join from BILL is LEFT,
            // so a known bill always yields one row.
            return LabDb.Query("SELECT pt.PT_NAME, pt.PT_AGE, pt.PT_SEX, pt.PT_NO, pt.PT_EMAIL, b.BMNO, b.BILL_DATE, d.DOC_NAME AS REF_DOCTOR," +
                " s.SMC_SLNO, s.SMC_DESC, s.COLLECTED_AT, s.RECEIVED_AT," +
                " (SELECT MAX(REPORT_TIME) FROM TEST_RESULT WHERE BMCSLNO = b.BMCSLNO AND (@p1 = '' OR SMC_SLNO = @p1)) AS REPORT_TIME" +
                " FROM BILL b LEFT JOIN PATIENT pt ON pt.PT_NO = b.PT_NO LEFT JOIN DOCTOR d ON d.DO_CODE = b.REF_DOCODE" +
                " LEFT JOIN SAMPLE s ON s.SMC_SLNO = CASE WHEN @p1 <> '' THEN @p1 ELSE (SELECT SMC_SLNO FROM TEST_RESULT WHERE BMCSLNO = b.BMCSLNO" +
                " AND PDSUBCODE IN " + LabDb.InList(pdSubCodes) + " AND SMC_SLNO IS NOT NULL LIMIT 1) END WHERE b.BMCSLNO = @p0", bmcSlno, smcSlno ?? "");
        }

        /// <summary>The normal-value results of the tests of a bill, with their test, profile, group, range and technician.</summary>
        public DataTable GetNormalValueResult(string bmcSlno, string bmcCnts, string pdSubCodes)
        {
            // Sorted by group print order, then counter, then test sort order. Results whose test
            // code has no PROCEDURE row drop out. The profile, group and checking user are
            // optional, and any of them may be null.
            return LabDb.Query("SELECT r.BMCCNT, r.PDCODE, r.PDSUBCODE, p.PDC_DESC, mp.PDC_DESC AS PROFILE_DESC, g.TESTGROUPNAME, r.RESULT, p.UNIT," +
                " p.REF_RANGE, p.LOW_VALUE, p.HIGH_VALUE, p.METHOD, r.REMARKS, p.INTERPRETATION, r.TSC_CHECKED, r.TSC_PRINTED, r.LT_CODE," +
                " r.TSC_FCHECKUSCODE, u.UserName AS CHECKEDUSER FROM TEST_RESULT r JOIN PROCEDURE p ON p.PD_CODE = r.PDSUBCODE" +
                " LEFT JOIN PROCEDURE mp ON mp.PD_CODE = r.PDCODE LEFT JOIN PROCEDURE_GROUP g ON g.PGCODE = p.PGCODE LEFT JOIN USERS u ON u.UserCode = r.TSC_FCHECKUSCODE" +
                " WHERE r.BMCSLNO = @p0 AND r.BMCCNT IN " + LabDb.InList(bmcCnts) + " AND r.PDSUBCODE IN " + LabDb.InList(pdSubCodes) +
                " ORDER BY g.PGN_ORDER, r.BMCCNT, p.SORT_ORDER", bmcSlno);
        }
    }
}
