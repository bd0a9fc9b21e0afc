/*
 * Builds the pages of a lab report by filling bracketed placeholders in a template string that
 * each Draw method receives by ref. PrintMethod first records the results as printed when a
 * PrintStat is given, then hands the same table to PrintMethodMobile. Each Draw method fetches its
 * own rows from LabResultBLL, turns them into HTML with every database value encoded, and swaps
 * the HTML in for its placeholders. String.Replace swaps every occurrence, so once a placeholder
 * is filled, a later call aimed at it finds nothing; the first method to fill [Result] decides its
 * content.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using Cylaza.Sysatro.CAS.Core;
using Cylaza.Sysatro.CAS.Domain;
using Microsoft.VisualBasic;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    /// <summary>The report pages of the results in Dt; with a PrintStat, the results are first recorded as printed.</summary>
    private void PrintMethod(DataTable Dt, string PrintStat)
    {
        // An empty table only unhides the no-data message by dropping its inline display style;
        // nothing is marked printed.
        if (Dt.Rows.Count == 0)
        {
            this.divNoData.Style.Remove("display");
            return;
        }
        if (!string.IsNullOrEmpty(PrintStat))
        {
            // One key row for each result row, so the print status is written before any page is
            // drawn.
            DataTable printed = new DataTable();
            printed.Columns.Add("BmcSlno");
            printed.Columns.Add("BmcCnt");
            printed.Columns.Add("PdCode");
            printed.Columns.Add("PdSubCode");
            foreach (DataRow row in Dt.Rows)
            {
                printed.Rows.Add(row["BmcSlno"], row["BmcCnt"], row["PdCode"], row["PdSubCode"]);
            }
            new LabResultBLL().UpdatePrintStatus(printed, "Y");
        }
        PrintMethodMobile(Dt, PrintStat);
    }

    /// <summary>Fills the header table of a report page: patient, bill, referring doctor, sample and times.</summary>
    private void PatientInformation(string bmcslno, string smcSlno, ref string _FileData, string pdsubcode)
    {
        DataTable dt = new LabResultBLL().GetPatientInformation(bmcslno, smcSlno, pdsubcode);
        // With no row, NewRow gives a row of DBNull, so every placeholder becomes "" instead of
        // Rows[0] throwing; the columns must still exist in the table.
        DataRow row = dt.Rows.Count > 0 ? dt.Rows[0] : dt.NewRow();
        _FileData = _FileData.Replace("[PatientName]", HttpUtility.HtmlEncode(Convert.ToString(row["PT_NAME"])));
        // Age and sex are joined before encoding, so a row with both empty still shows " / ".
        _FileData = _FileData.Replace("[AgeSex]", HttpUtility.HtmlEncode(Convert.ToString(row["PT_AGE"]) + " / " + Convert.ToString(row["PT_SEX"])));
        _FileData = _FileData.Replace("[PatientNo]", HttpUtility.HtmlEncode(Convert.ToString(row["PT_NO"])));
        _FileData = _FileData.Replace("[BillNo]", HttpUtility.HtmlEncode(Convert.ToString(row["BMNO"])));
        _FileData = _FileData.Replace("[BillDate]", FormatDateTime(row["BILL_DATE"]));
        _FileData = _FileData.Replace("[RefDoctor]", HttpUtility.HtmlEncode(Convert.ToString(row["REF_DOCTOR"])));
        _FileData = _FileData.Replace("[SampleNo]", HttpUtility.HtmlEncode(Convert.ToString(row["SMC_SLNO"])));
        _FileData = _FileData.Replace("[Specimen]", HttpUtility.HtmlEncode(Convert.ToString(row["SMC_DESC"])));
        _FileData = _FileData.Replace("[CollectedOn]", FormatDateTime(row["COLLECTED_AT"]));
        _FileData = _FileData.Replace("[ReceivedOn]", FormatDateTime(row["RECEIVED_AT"]));
        _FileData = _FileData.Replace("[ReportedOn]", FormatDateTime(row["REPORT_TIME"]));
    }

    private string FormatDateTime(object value)
    {
        // DBNull and empty text give ""; any other text must parse as a date, or
        // Convert.ToDateTime throws FormatException.
        if (Information.IsDBNull(value) || Convert.ToString(value) == "")
        {
            return "";
        }
        return _genFun.GetDateString(Convert.ToDateTime(value), "dd/MM/yyyy hh:mm tt");
    }

    /// <summary>A test group's heading, as DrawFormattedFormTest heads it: provisional, unverified or duplicate.</summary>
    private string GroupHeading(string groupName, string tscChecked, string tscPrinted)
    {
        // The checks run in order, so a provisional result that was already printed is headed
        // provisional, not duplicate. The suffix follows with no space: "LIPID(PROVISIONAL
        // RESULT)".
        if (tscChecked == "P")
        {
            return groupName + "(PROVISIONAL RESULT)";
        }
        if (tscChecked == "N")
        {
            return groupName + "(UNVERIFIED RESULT)";
        }
        // The setting is read only when the first two conditions hold; a missing ShowDuplicate
        // gives Convert.ToInt32(null) = 0, so no duplicate mark.
        if (tscPrinted == "Y" && PrintStat == "D" && Convert.ToInt32(ConfigurationManager.AppSettings["ShowDuplicate"]) == 1)
        {
            return groupName + "(DUPLICATE)";
        }
        return groupName;
    }

    /// <summary>The normal-value result table of the tests: test, result with its high/low mark, unit, range, method, remarks, interpretation.</summary>
    private void DrawTest(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData, List<InterpretationList> interpretations, LABParameterSettingDTO labParameter)
    {
        // A heading is written whenever the group or profile differs from the row before, so the
        // rows must arrive sorted by them or headings repeat.
        DataTable dt = new LabResultBLL().GetNormalValueResult(bmcslno, bmccnt, pdsubcode);
        string html = "";
        string group = null;
        string profile = null;
        foreach (DataRow row in dt.Rows)
        {
            if (Convert.ToString(row["TESTGROUPNAME"]) != group)
            {
                group = Convert.ToString(row["TESTGROUPNAME"]);
                // Clearing the profile makes the first profile of a new group get its heading,
                // even if it has the code of the previous group's last profile.
                profile = null;
                html += "<tr><td colspan='4' class='grouphead'><b>" + HttpUtility.HtmlEncode(GroupHeading(group, Convert.ToString(row["TSC_CHECKED"]), Convert.ToString(row["TSC_PRINTED"]))) + "</b></td></tr>";
            }
            // A row whose PDCODE equals its PDSUBCODE gets no profile heading.
            if (Convert.ToString(row["PDCODE"]) != Convert.ToString(row["PDSUBCODE"]) && Convert.ToString(row["PDCODE"]) != profile)
            {
                profile = Convert.ToString(row["PDCODE"]);
                html += "<tr><td colspan='4' class='profilehead'><b>" + HttpUtility.HtmlEncode(Convert.ToString(row["PROFILE_DESC"])) + "</b></td></tr>";
            }
            string result = HttpUtility.HtmlEncode(Convert.ToString(row["RESULT"]));
            string mark = "";
            double value;
            // Only results that parse as numbers in the current culture are flagged, and the high
            // limit is tried first. A result of 12.5 with HIGH_VALUE 11 gets "H"; "<5" fails to
            // parse and gets no flag.
            if (double.TryParse(Convert.ToString(row["RESULT"]), out value))
            {
                if (!Information.IsDBNull(row["HIGH_VALUE"]) && value > Convert.ToDouble(row["HIGH_VALUE"]))
                {
                    mark = "H";
                }
                else if (!Information.IsDBNull(row["LOW_VALUE"]) && value < Convert.ToDouble(row["LOW_VALUE"]))
                {
                    mark = "L";
                }
            }
            html += "<tr><td>" + HttpUtility.HtmlEncode(Convert.ToString(row["PDC_DESC"]));
            if (!Information.IsDBNull(row["METHOD"]))
            {
                html += "<br/><span class='spnMethod'>Method : " + HttpUtility.HtmlEncode(Convert.ToString(row["METHOD"])) + "</span>";
            }
            // A flagged result is bold, with its letter in a resultflag span.
            html += "</td><td>" + (mark == "" ? result : "<b>" + result + " <span class='resultflag'>" + mark + "</span></b>") + "</td>";
            html += "<td>" + HttpUtility.HtmlEncode(Convert.ToString(row["UNIT"])) + "</td><td>" + HttpUtility.HtmlEncode(Convert.ToString(row["REF_RANGE"])) + "</td></tr>";
            if (!Information.IsDBNull(row["REMARKS"]))
            {
                html += "<tr><td colspan='4'><span class='spnRemarks'>Remarks : " + HttpUtility.HtmlEncode(Convert.ToString(row["REMARKS"])) + "</span></td></tr>";
            }
            // An interpretation is printed only when the row has one and the list holds an entry
            // for the same subcode and count with InterPrint "Y".
            if (!Information.IsDBNull(row["INTERPRETATION"]) && interpretations.Any(i => i.PdSubCode == Convert.ToString(row["PDSUBCODE"]) && i.BmcCnt == Convert.ToString(row["BMCCNT"]) && i.InterPrint == "Y"))
            {
                html += "<tr><td colspan='4' class='InterPretationClass'><b>Interpretation : </b>" + HttpUtility.HtmlEncode(Convert.ToString(row["INTERPRETATION"])) + "</td></tr>";
            }
        }
        _FileData = _FileData.Replace("[Result]", html);
    }

    /// <summary>The technicians of the tests (with signatures for a user with the SIGNATURE right) and, per the lab parameter, the checking user.</summary>
    private void DrawSignatureForNormalValue(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData, string checkedUserForMachineResult)
    {
        DataTable dt = new LabResultBLL().GetNormalValueResult(bmcslno, bmccnt, pdsubcode);
        // ToTable(true, ...) keeps the distinct technician codes, so a technician on several tests
        // is named once.
        DrawTechnicians(new DataView(dt).ToTable(true, "LT_CODE"), ref _FileData);
        string checkedBy = "";
        if (checkedUserForMachineResult == "Y")
        {
            // When the flag is "Y", only the first row with a checking user is shown; otherwise
            // the placeholder is emptied.
            DataRow[] checkedRows = dt.Select("[CHECKEDUSER] IS NOT NULL");
            if (checkedRows.Length > 0)
            {
                checkedBy = "Checked By : " + HttpUtility.HtmlEncode(Convert.ToString(checkedRows[0]["CHECKEDUSER"]));
            }
        }
        _FileData = _FileData.Replace("[CheckedBy]", checkedBy);
    }

    /// <summary>[LabTechnician], [LabTechQualification], [LabTechDesig] of the technicians (column LT_CODE).</summary>
    private void DrawTechnicians(DataTable technicianCodes, ref string _FileData)
    {
        DataTable technicians = new LabResultBLL().GetLabTechnician("", "");
        DataTable signatures = new LabResultBLL().GetLabTechnicianSignatures('L');
        // Any row here means the session's user has the SIGNATURE right; with none, names print
        // without signature images.
        DataTable menu = new MenuBLL().GetUserMenuData(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["UserCode"]), Convert.ToString(Session["UserName"]), "LR", "S", "SIGNATURE");
        List<string> names = new List<string>();
        List<string> qualifications = new List<string>();
        List<string> designations = new List<string>();
        foreach (DataRow code in technicianCodes.Rows)
        {
            DataRow[] technician = technicians.Select("[LT_CODE]='" + code["LT_CODE"] + "'");
            if (technician.Length == 0)
            {
                // Codes with no technician record are left out of all three lists.
                continue;
            }
            string name = HttpUtility.HtmlEncode(Convert.ToString(technician[0]["LTC_DESC"]));
            DataRow[] signature = signatures.Select("[DO_CODE]='" + code["LT_CODE"] + "'");
            if (menu.Rows.Count > 0 && signature.Length > 0 && IsValidImage((byte[])signature[0]["SIG"]))
            {
                name = SignatureImage((byte[])signature[0]["SIG"]) + "<br/>" + name;
            }
            // Each kept technician adds one entry to every list, so the three joined texts stay in
            // the same order: two technicians give "A, B" in each.
            names.Add(name);
            qualifications.Add(HttpUtility.HtmlEncode(Convert.ToString(technician[0]["LTC_QUALIFICATION"])));
            designations.Add(HttpUtility.HtmlEncode(Convert.ToString(technician[0]["LTC_DESG"])));
        }
        _FileData = _FileData.Replace("[LabTechnician]", string.Join(", ", names));
        _FileData = _FileData.Replace("[LabTechQualification]", string.Join(", ", qualifications));
        _FileData = _FileData.Replace("[LabTechDesig]", string.Join(", ", designations));
    }

    private static string SignatureImage(byte[] bytes)
    {
        // The data URI always says PNG; the callers check only that the bytes decode as some
        // image.
        return "<img src='data:image/png;base64," + Convert.ToBase64String(bytes) + "' height='50' />";
    }

    /// <summary>The doctor who authorized the tests: signature, name, qualification and designation; blank when there is none.</summary>
    private void DrawAuthorizedData(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData)
    {
        // Only the first approving doctor is used.
        DataTable dt = new LabResultBLL().getApprovedDocuser(bmcslno, pdsubcode);
        string signature = "", name = "", qualification = "", designation = "";
        if (dt.Rows.Count > 0)
        {
            DataRow[] sig = new LabResultBLL().GetLabTechnicianSignatures('D').Select("[DO_CODE]='" + dt.Rows[0]["do_code"] + "'");
            if (sig.Length > 0 && IsValidImage((byte[])sig[0]["SIG"]))
            {
                signature = SignatureImage((byte[])sig[0]["SIG"]);
            }
            name = HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[0]["doc_name"]));
            qualification = HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[0]["docqul"]));
            designation = HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[0]["spc_desc"]));
        }
        // All four placeholders are replaced, with blanks when no doctor was found, so no
        // bracketed text is left on the page.
        _FileData = _FileData.Replace("[AuthSignature]", signature);
        _FileData = _FileData.Replace("[AuthorizedBy]", name);
        _FileData = _FileData.Replace("[AuthorizeQualification]", qualification);
        _FileData = _FileData.Replace("[AuthorizeDesignation]", designation);
    }
}
