/*
 * Fills bracketed placeholders in an HTML template string with formatted-form results and
 * signature blocks. DrawFormattedFormTest reads the scan result row and chooses the group title
 * from its status. It inserts the result body and impression, either as stored HTML or converted
 * from RTF and reduced to style plus body, then adds the addendum, approver, technicians and
 * footer note. DrowApprovedDoctorBasedOnUser and DrowPreliminaryCheckedBy fill the approver,
 * first-checker and preliminary-check blocks, embedding signatures as base64 PNG data URLs. All
 * methods edit the template by reference and leave unknown placeholders alone, so callers fill or
 * strip the rest. Exceptions in two of them are logged and swallowed, leaving the template partly
 * filled.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using System.Linq;
using System.Reflection;
using ASP;
using System.Web;
using Microsoft.VisualBasic;

using Cylaza.Sysatro.CAS.Domain;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    /// <summary>
    /// Draw Formatted
    /// </summary>
    /// <param name="BmcSlno"></param>
    /// <param name="bmccnt"></param>
    /// <param name="mastpdcode"></param>
    /// <param name="pdcode"></param>
    /// <remarks>Function to Form the result.</remarks>
    private void DrawFormattedFormTest(string BmcSlno, string bmccnt, string mastpdcode, string pdcode, ref string FileData)
    {
        DataTable dt;
        LabResultBLL blObj = new LabResultBLL();
        dt = new DataTable();
        try
        {
        // Only pdcode is trimmed; the other keys go to the query as received, together with the
        // session's HoCode and LbCode and the flag "P".
        dt = blObj.GetScanResultResultEntry(BmcSlno, bmccnt, mastpdcode, pdcode.Trim(), Convert.ToString(Session["HoCode"]),
            Convert.ToString(Session["LbCode"]), "P");
        DataView dv = new DataView(dt);
        // One row per distinct LT_CODE, which drives the technician list further down.
        DataTable Ds_Lt = dv.ToTable(true, "LT_CODE");
        if (dt.Rows.Count > 0)
        {


            // A null addendum flag counts as "N"; any other value makes the addendum get drawn.
            string adden;
            if (Information.IsDBNull(dt.Rows[0]["Tsc_Addendumentered"]))
            {
                adden = "N";
            }
            else
            {
                adden = Convert.ToString(dt.Rows[0]["Tsc_Addendumentered"]);
            }
            string name;
            name = "";
            // The title follows a fixed priority. TSC_CHECKED "P" marks the result provisional and
            // "N" marks it unverified, even if it was printed. Only when neither applies does a
            // printed result in duplicate mode (PrintStat "D") with ShowDuplicate 1 get
            // "(DUPLICATE)", for example "LIPID(DUPLICATE)".
            if (Convert.ToString(dt.Rows[0]["TSC_CHECKED"]) == "P")
            {
                name = Convert.ToString(dt.Rows[0]["TESTGROUPNAME"]) + "(PROVISIONAL RESULT)";
            }
            else if (Convert.ToString(dt.Rows[0]["TSC_CHECKED"]) == "N")
            {
                name = Convert.ToString(dt.Rows[0]["TESTGROUPNAME"]) + "(UNVERIFIED RESULT)";
            }
            else if (Convert.ToString(dt.Rows[0]["TSC_PRINTED"]) == "Y")
            {
                if (PrintStat == "D")
                {
                    int cnt = 0;

                    // Convert.ToInt32 turns a missing setting into 0, so an absent ShowDuplicate
                    // prints the plain name.
                    cnt = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["ShowDuplicate"]);
                    if (cnt == 1)
                    {
                        name = Convert.ToString(dt.Rows[0]["TESTGROUPNAME"]) + "(DUPLICATE)";
                    }
                    else
                    {
                        name = Convert.ToString(dt.Rows[0]["TESTGROUPNAME"]);
                    }
                }
                else
                {
                    name = Convert.ToString(dt.Rows[0]["TESTGROUPNAME"]);
                }
            }
            else
            {
                name = Convert.ToString(dt.Rows[0]["TESTGROUPNAME"]);
            }
            FileData = FileData.Replace("[TestGroup]", name);

            if (Convert.ToString(dt.Rows[0]["NABL"]) == "Y")
            {
                // "[nabl]" receives a CSS class name that shows or hides the logo, not markup.
                FileData = FileData.Replace("[nabl]", "NablLogo");
            }
            else
            {
                FileData = FileData.Replace("[nabl]", "NablLogoHide");
            }
            string testname;
            testname = "";
            if (Information.IsDBNull(dt.Rows[0]["pdc_desc"]))
            {
                testname = "";
            }
            else
            {
                testname = Convert.ToString(dt.Rows[0]["pdc_desc"]);
            }
            FileData = FileData.Replace("[TestName]", testname);

            // SRC_HTMLDATA "Y" means SCANDATA is already HTML and goes in unchanged; any other
            // value sends it through RTF conversion below.
            if (Convert.ToString(dt.Rows[0]["SRC_HTMLDATA"]) == "Y")
            {
                string ScanResult;
                ScanResult = "";
                if (Information.IsDBNull(dt.Rows[0]["SCANDATA"]))
                {
                    ScanResult = "";
                }
                else
                {
                    ScanResult = Convert.ToString(dt.Rows[0]["SCANDATA"]);
                }
                FileData = FileData.Replace("[Result]", ScanResult);

                string impression;
                impression = "";
                if (Information.IsDBNull(dt.Rows[0]["IMPRESSION"]))
                {
                    impression = "";
                    FileData = FileData.Replace("[Impressiontxt]", "");
                    // Both impression markers are cleared when there is no impression; the later
                    // replace with the empty string then has nothing left to change.
                    FileData = FileData.Replace("[Impression]", "");
                }
                else
                {
                    impression = Convert.ToString(dt.Rows[0]["IMPRESSION"]);

                    int cnt = 0;

                    // ImpressionInCaps only switches the label's case; a missing setting reads as
                    // 0 and gives "Impression : ".
                    cnt = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["ImpressionInCaps"]);
                    if (cnt == 1)
                    {
                        FileData = FileData.Replace("[Impressiontxt]", "IMPRESSION : ");
                    }
                    else
                    {
                        FileData = FileData.Replace("[Impressiontxt]", "Impression : ");
                    }
                }
                FileData = FileData.Replace("[Impression]", impression);

            }
            else
            {
                string ScanResult;
                ScanResult = "";
                if (Information.IsDBNull(dt.Rows[0]["SCANDATA"]))
                {
                    ScanResult = "";
                }
                else
                {
                    // The converted text must contain "<body>", "</body>", "<style type" and
                    // "</style>". Comment markers are dropped so style rules inside them stay
                    // active. The style block is then re-closed and placed before the body
                    // content. For example, "<style type=x>a</style><body>b</body>" becomes
                    // "<style type=x>a</style> b".
                    ScanResult = ConvertRtfToText(Convert.ToString(dt.Rows[0]["SCANDATA"]), false, false);
                    ScanResult = ScanResult.Replace("<!--", "");
                    ScanResult = ScanResult.Replace("-->", "");
                    string startinghtmltag = "<body>";
                    int startindex = ScanResult.IndexOf(startinghtmltag);
                    int lastindex = ScanResult.LastIndexOf("</body>");
                    int length = lastindex - startindex;
                    string bodycontent = ScanResult.Substring(startindex, length);
                    bodycontent = bodycontent.Replace(startinghtmltag, " ");
                    startinghtmltag = "<style type";
                    startindex = ScanResult.IndexOf(startinghtmltag);
                    lastindex = ScanResult.LastIndexOf("</style>");
                    length = lastindex - startindex;
                    string stylecontent = ScanResult.Substring(startindex, length);
                    ScanResult = stylecontent + "</style>" + bodycontent;
                }
                FileData = FileData.Replace("[Result]", ScanResult);

                string impression;
                impression = "";
                if (Information.IsDBNull(dt.Rows[0]["IMPRESSION"]))
                {
                    impression = "";
                    FileData = FileData.Replace("[Impressiontxt]", "");
                }
                else
                {
                    impression = ConvertRtfToText(Convert.ToString(dt.Rows[0]["IMPRESSION"]), false, false);
                    impression = impression.Replace("<!--", "");

                    impression = impression.Replace("-->", "");
                    string startinghtmltag = "<body>";
                    int startindex = impression.IndexOf(startinghtmltag);
                    int lastindex = impression.LastIndexOf("</body>");
                    int length = lastindex - startindex;
                    string bodycontent = impression.Substring(startindex, length);
                    bodycontent = bodycontent.Replace(startinghtmltag, " ");
                    startinghtmltag = "<style type";
                    startindex = impression.IndexOf(startinghtmltag);
                    lastindex = impression.LastIndexOf("</style>");
                    length = lastindex - startindex;
                    string stylecontent = impression.Substring(startindex, length);
                    impression = stylecontent + "</style>" + bodycontent;

                    // In the RTF path the label is always "Impression", without a colon or the
                    // case setting.
                    FileData = FileData.Replace("[Impressiontxt]", "Impression" );
                }
                FileData = FileData.Replace("[Impression]", impression);

            }

            if (adden != "N")
            {
                // Quotes are stripped from the list arguments before the addendum lookup, so
                // "'1','2'" becomes "1,2".
                DrawAddendumData(ref FileData, BmcSlno, bmccnt.Replace("'", ""), mastpdcode.Replace("'", ""), pdcode.Replace("'", ""));
            }
            else
            {
                FileData = FileData.Replace("[AddendumEntry]", "");
            }

            string strSignature = "";
            // When a radiology doctor code is stored, the signature comes from the doctor
            // signature table ('D') and the name and designation from the result row. Otherwise
            // the approver is resolved by DrowApprovedDoctorBasedOnUser.
            if (!Information.IsDBNull(dt.Rows[0]["SRC_RADDOCODE"]))
            {
                DataTable oDt = new DataTable();
                oDt = new LabResultBLL().GetLabTechnicianSignatures('D');
                DataRow[] FilteredDataRow = oDt.Select("[DO_CODE]='" + dt.Rows[0]["SRC_RADDOCODE"] + "'");
                if ((!(FilteredDataRow == null)) && FilteredDataRow.Count() > 0)
                {
                    byte[] bytes = (byte[])FilteredDataRow[0]["SIG"];
                    string imageUrl = "data:image/png;base64," + System.Convert.ToBase64String(bytes);
                    strSignature = "<img src='" + imageUrl + "'  height='50' /> <br/>";
                }
                // The signature placeholder is filled even when no signature row matches, giving
                // an empty string.
                FileData = FileData.Replace("[Signature]", strSignature);
                FileData = FileData.Replace("[ApprovedBY]", Convert.ToString(dt.Rows[0]["ApproveDoctor"]));
                FileData = FileData.Replace("[ApprovDocDesignation]", Convert.ToString(Microsoft.VisualBasic.Interaction.IIf(Information.IsDBNull(dt.Rows[0]["DTC_DESC"]), "", dt.Rows[0]["DTC_DESC"])));
                FileData = FileData.Replace("[ApprovedBYTag]", "Approved By");
            }
            else
            {
                DrowApprovedDoctorBasedOnUser(ref FileData, BmcSlno, pdcode);
            }

            DataTable dtlAbSig = new DataTable();
            DataTable dtLT = new DataTable();
            // Technician signatures ('L') are matched on DO_CODE against LT_CODE, while names come
            // from the technician master.
            dtlAbSig = new LabResultBLL().GetLabTechnicianSignatures('L');
            dtLT = new LabResultBLL().GetLabTechnician("", "");
            string stechname = "";
            string squalificationname = "";
            string stechname1 = "";
            string sDesignation = "";
            // Each distinct technician found in the master adds a separator, an optional signature
            // image and a name. For example, A without a signature and B with one give "A, <img…>
            // <br/>B". Qualification and designation keep only the last matched technician's
            // values.
            for (int i = 0; i <= Ds_Lt.Rows.Count - 1; i++)
            {
                if (!Information.IsNothing(dtLT))
                {
                    DataRow[] FilteredDataRow = dtLT.Select("[LT_CODE]='" + Ds_Lt.Rows[i]["LT_CODE"].ToString() + "'");
                    if ((!(FilteredDataRow == null)) && FilteredDataRow.Count() > 0)
                    {
                        stechname1 = Convert.ToString(FilteredDataRow[0]["LTC_DESC"]);
                        squalificationname = Information.IsDBNull(FilteredDataRow[0]["LTC_QUALIFICATION"])? "" : FilteredDataRow[0]["LTC_QUALIFICATION"].ToString();
                        sDesignation = Information.IsDBNull(FilteredDataRow[0]["LTC_DESG"]) ? "" : FilteredDataRow[0]["LTC_DESG"].ToString();


                        stechname = stechname + (stechname.Length > 0 ? ", " : "");
                        if (!Information.IsNothing(dtlAbSig) && dtlAbSig.Rows.Count > 0)
                        {
                            DataRow[] AllSigListMatching = dtlAbSig.Select("[DO_CODE]='" + Ds_Lt.Rows[i]["LT_CODE"].ToString() + "'");
                            if ((!(AllSigListMatching == null)) && AllSigListMatching.Count() > 0)
                            {
                                byte[] bytes = (byte[])AllSigListMatching[0]["SIG"];
                                string imageUrl = "data:image/png;base64," + System.Convert.ToBase64String(bytes);
                                stechname = stechname + "<img src='" + imageUrl + "'  height='50' /> <br/>";

                            }
                        }
                        stechname = stechname + "" + stechname1 + "";
                    }
                }
            }
            MenuBLL _userPrevilage = new MenuBLL();
            DataTable dtmenu = new DataTable();
            dtmenu = _userPrevilage.GetUserMenuData(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["UserCode"]), Convert.ToString(Session["UserName"]), "LR", "S", "");
            // Signatures and the full list stay only when the user's menu data has a SIGNATURE
            // entry. A null menu table, or rows without that entry, reduce the output to the last
            // technician's plain name; an empty table keeps the full list.
            if (!Information.IsNothing(dtmenu))
            {
                if (dtmenu.Rows.Count > 0)
                {
                    if (dtmenu.Select("[CMENU_UNIQUEID]='SIGNATURE'").Count<DataRow>() <= 0)
                    {
                        stechname = stechname1;
                    }
                }
            }
            else
            {
                stechname = stechname1;
            }


            FileData = FileData.Replace("[LabTechnician]", stechname.ToString()); // lab_ LT printed
            FileData = FileData.Replace("[LabTechQualification]", squalificationname.ToString());
            FileData = FileData.Replace("[LabTechDesig]", sDesignation.ToString());

            DataTable dtInter = new DataTable();
            // The footer note is the first interpretation row's text; missing rows or a null value
            // clear it.
            dtInter = new LabResultBLL().GetInterPretation(BmcSlno, bmccnt, mastpdcode, pdcode, 'N', 'Y', "P");
            if (dtInter != null && dtInter.Rows.Count > 0)
            {
                if (!Information.IsDBNull(dtInter.Rows[0]["interepretation"]))
                {
                    FileData = FileData.Replace("[FooterNote]", Convert.ToString(dtInter.Rows[0]["interepretation"]));
                }
                else
                {
                    FileData = FileData.Replace("[FooterNote]", "");
                }
            }
            else
            {
                FileData = FileData.Replace("[FooterNote]", "");
            }
        }
        else
        {
            // With no result row, the result placeholders are cleared, but signature and approver
            // placeholders are left for the caller.
            FileData = FileData.Replace("[TestName]", "");
            FileData = FileData.Replace("[TestGroup]", "");
            FileData = FileData.Replace("[Result]", "");
            FileData = FileData.Replace("[Impression]", "");
            FileData = FileData.Replace("[Impressiontxt]", "");
            FileData = FileData.Replace("[nabl]", "");
            FileData = FileData.Replace("[AddendumEntry]", "");
            FileData = FileData.Replace("[LabTechnician]", "");
            FileData = FileData.Replace("[LabTechQualification]", "");
            FileData = FileData.Replace("[LabTechDesig]", "");
            FileData = FileData.Replace("[FooterNote]", "");
        }
        }
        catch(Exception ex) 
        { 
            // The exception is logged with the method name and request URL and not rethrown, so
            // processing continues with whatever was already replaced.
            _genFun.AddToLogFile("Method : " + MethodBase.GetCurrentMethod().Name + " , Exception: " + ex.Message + " Exception Path : " + HttpContext.Current.Request.RawUrl, ex, "", "");
        }

    }

    /// <summary>
    /// Fills approver and first-checker placeholders from the approval row of the given bill and
    /// code, taking signatures from the doctor signature table loaded once for both.
    /// </summary>
    private void DrowApprovedDoctorBasedOnUser(ref string FileData, string BmcSlno, string pdcode)
    {
        DataTable dt1 = new DataTable();
        string strSignature1 = "";
        dt1 = new LabResultBLL().getApprovedDocuser(BmcSlno, pdcode);
        DataTable oDt1 = new DataTable();
        oDt1 = new LabResultBLL().GetLabTechnicianSignatures('D');
        if (dt1.Rows.Count > 0)
        {
            // A null do_code leaves the approver and authorization placeholders untouched; only
            // the first-checker block is handled.
            if (!Information.IsDBNull(dt1.Rows[0]["do_code"]))
            {
                DataRow[] FilteredDataRow = oDt1.Select("[DO_CODE]='" + dt1.Rows[0]["do_code"] + "'");
                if ((!(FilteredDataRow == null)) && FilteredDataRow.Count() > 0)
                {
                    byte[] bytes = (byte[])FilteredDataRow[0]["SIG"];
                    // Bytes that fail IsValidImage give an empty signature, but the names are
                    // still filled.
                    if (IsValidImage(bytes))
                    {
                        string imageUrl = "data:image/png;base64," + System.Convert.ToBase64String(bytes);
                        strSignature1 = "<img src='" + imageUrl + "'  id='imgSignature' />";
                    }
                }

                string doctextSpeciality;
                doctextSpeciality = "";

                DataTable dtDoc = new DataTable();

                // The specialty comes from the full doctor list matched on DoCode and stays empty
                // when no doctor matches.
                dtDoc = new DoctorBLL().RetrieveAsDt();
                if (dtDoc.Rows.Count > 0)
                {
                    if (dtDoc.Select("DoCode='" + dt1.Rows[0]["do_code"] + "'", "").Count() > 0)
                    {
                        doctextSpeciality = Convert.ToString(dtDoc.Select("DoCode='" + dt1.Rows[0]["do_code"] + "'", "")[0]["DocSpeciality"]);
                    }
                }

                FileData = FileData.Replace("[Signature]", strSignature1);
                FileData = FileData.Replace("[ApprovedBY]", Convert.ToString(!Information.IsDBNull(dt1.Rows[0]["doc_name"]) ? dt1.Rows[0]["doc_name"] : ""));
                FileData = FileData.Replace("[ApprovDocDesignation]", doctextSpeciality.Trim());
                FileData = FileData.Replace("[ApprovedBYTag]", "Approved By");
                FileData = FileData.Replace("[AuthSignature]", strSignature1);
                FileData = FileData.Replace("[AuthorizedBy]", Convert.ToString(!Information.IsDBNull(dt1.Rows[0]["doc_name"]) ? dt1.Rows[0]["doc_name"] : ""));
                // Ampersands are escaped in qualification and designation but not in the doctor's
                // name.
                FileData = FileData.Replace("[AuthorizeQualification]", Information.IsDBNull(dt1.Rows[0]["docqul"]) ? "" : dt1.Rows[0]["docqul"].ToString().Replace("&", "&amp;"));
                FileData = FileData.Replace("[AuthorizeDesignation]", Information.IsDBNull(dt1.Rows[0]["spc_desc"]) ? "" : dt1.Rows[0]["spc_desc"].ToString().Replace("&", "&amp;"));

            }
            if (!Information.IsDBNull(dt1.Rows[0]["FCHKDOC"]))
            {
                // The approver's image is cleared so it is never reused for the first checker.
                strSignature1 = "";
                DataRow[] FilteredDataRow = oDt1.Select("[DO_CODE]='" + dt1.Rows[0]["FCHKDOC"] + "'");
                if ((!(FilteredDataRow == null)) && FilteredDataRow.Count() > 0)
                {
                    byte[] bytes = (byte[])FilteredDataRow[0]["SIG"];
                    if (IsValidImage(bytes))
                    {
                        string imageUrl = "data:image/png;base64," + System.Convert.ToBase64String(bytes);
                        strSignature1 = "<img src='" + imageUrl + "'  id='imgSignature' />";
                    }
                }
                FileData = FileData.Replace("[FirstSignature]", strSignature1);
                FileData = FileData.Replace("[FirstApprovedBY]", Convert.ToString(dt1.Rows[0]["FCHKNAME"]));
                FileData = FileData.Replace("[FirstApproveDocQualification]", Information.IsDBNull(dt1.Rows[0]["FCHKQUAL"]) ? "" : dt1.Rows[0]["FCHKQUAL"].ToString().Replace("&", "&amp;"));
                FileData = FileData.Replace("[FirstApprovDocDesignation]", Information.IsDBNull(dt1.Rows[0]["FCHKSPEC"]) ? "" : dt1.Rows[0]["FCHKSPEC"].ToString().Replace("&", "&amp;"));
            }
            else
            {
                FileData = FileData.Replace("[FirstSignature]", "");
                FileData = FileData.Replace("[FirstApprovedBY]", "");
                FileData = FileData.Replace("[FirstApproveDocQualification]", "");
                FileData = FileData.Replace("[FirstApprovDocDesignation]", "");
            }
        }
        else
        {
            // Without an approval row, approver and first-checker placeholders are cleared, while
            // the authorization placeholders remain for later steps.
            FileData = FileData.Replace("[Signature]", "");
            FileData = FileData.Replace("[ApprovedBY]", "");
            FileData = FileData.Replace("[ApprovDocDesignation]", "");
            FileData = FileData.Replace("[ApprovedBYTag]", "");
            FileData = FileData.Replace("[FirstSignature]", "");
            FileData = FileData.Replace("[FirstApprovedBY]", "");
            FileData = FileData.Replace("[FirstApproveDocQualification]", "");
            FileData = FileData.Replace("[FirstApprovDocDesignation]", "");
        }
    }

    /// <summary>
    /// Draw Preliminary Checked By
    /// </summary>
    /// <param name="bmcslno"></param>
    /// <param name="bmccnt"></param>
    /// <param name="pdcode"></param>
    /// <param name="pdcodesub"></param>
    /// <remarks>Function to draw prelinary checked by</remarks>
    private void DrowPreliminaryCheckedBy(string bmcslno, string bmccnt, string pdcode, string pdcodesub, ref string _FileData)
    {
        string alias;
        DataTable dtPreChk = new DataTable();
        string strSignature1;
        DataTable dt1 = new DataTable();
        byte[] bytes;
        string imageUrl;
        try
        {
            // Looks up the preliminary check with flag "U" for the sub code and count.
            dtPreChk = new LabResultBLL().GetPreliminaryCheckedData(bmcslno, pdcodesub, "U", bmccnt);
            strSignature1 = "";
            alias = "";
            // A null result changes nothing, not even the "[Alias]" marker.
            if (!Information.IsNothing(dtPreChk))
            {
                if (dtPreChk.Rows.Count > 0)
                {
                    // Rows are reduced to distinct checker columns and only the first is printed,
                    // so a second checker is never shown.
                    dt1 = new DataView(dtPreChk).ToTable(true, "FCHECKNAME", "TSC_FCHECKUSCODE", "SIG", "FCHECKLICNO", "FCHECKQUAL", "FCHECKDESG", "ALIASNAME");
                    if (dt1.Rows.Count > 0)
                    {
                        // The signature is embedded only when SIG is non-null, non-empty and
                        // passes IsValidImage, at a width of 90.
                        if (!Information.IsDBNull(dt1.Rows[0]["SIG"]) && ((byte[])dt1.AsEnumerable().ElementAtOrDefault(0)["SIG"]).Length > 0)
                        {
                            bytes = (byte[])dt1.Rows[0]["SIG"];
                            if (IsValidImage(bytes))
                            {
                                imageUrl = "data:image/png;base64," + System.Convert.ToBase64String(bytes);

                                strSignature1 = strSignature1 + "<img id='ImgSign' src='" + imageUrl + "' width='90' /><br/>";
                            }
                        }

                        if (!Information.IsDBNull(dt1.Rows[0]["ALIASNAME"]))
                        {
                            alias = dt1.Rows[0]["ALIASNAME"].ToString();
                        }
                        else
                        {
                            alias = "";
                        }
                        _FileData = _FileData.Replace("[PreliminarySign]", strSignature1);
                        // The alias is added in front of the name only when the template carries
                        // "[Alias]", and it is joined without a separator. The marker itself is
                        // removed afterwards in both the found and the empty case.
                        if (_FileData.Contains("[Alias]"))
                        {
                            _FileData = _FileData.Replace("[PreliminaryCheckedBy]", alias + dt1.Rows[0]["FCHECKNAME"].ToString());
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[PreliminaryCheckedBy]", dt1.Rows[0]["FCHECKNAME"].ToString());
                        }
                        _FileData = _FileData.Replace("[PreliminaryQualification]", Convert.ToString((!Information.IsDBNull(dt1.Rows[0]["FCHECKQUAL"])) ? (dt1.Rows[0]["FCHECKQUAL"]) : ""));
                        _FileData = _FileData.Replace("[PreliminaryDesig]", Convert.ToString(Information.IsDBNull(dt1.Rows[0]["FCHECKDESG"]) ? "" : dt1.Rows[0]["FCHECKDESG"]));
                        _FileData = _FileData.Replace("[PreliminaryLICNO]", Convert.ToString(Information.IsDBNull(dt1.Rows[0]["FCHECKLICNO"]) ? "" : dt1.Rows[0]["FCHECKLICNO"]));
                    }
                }
                else
                {
                    _FileData = _FileData.Replace("[PreliminarySign]", "");
                    _FileData = _FileData.Replace("[PreliminaryCheckedBy]", "");
                    _FileData = _FileData.Replace("[PreliminaryQualification]", "");
                    _FileData = _FileData.Replace("[PreliminaryDesig]", "");
                    _FileData = _FileData.Replace("[PreliminaryLICNO]", "");
                }
                _FileData = _FileData.Replace("[Alias]", "");
            }
        }
        catch(Exception ex) 
        { 
            // Errors are logged and swallowed, so the preliminary placeholders may stay unfilled.
            _genFun.AddToLogFile("Method : " + MethodBase.GetCurrentMethod().Name + " , Exception: " + ex.Message + " Exception Path : " + HttpContext.Current.Request.RawUrl, ex, "", "");
        }
    }
}
