/*
 * Builds lab result and sample printouts for one request, and Page_Load picks the job from the
 * Page request value. Most result branches take the same path. They take a table from
 * Session["PrintData"], or fetch verified tests by bmcslno and pdcode. They drop hidden results
 * when the user lacks the ALLOW_TO_VIEW_HIDDEN_RESU right and make sure an SMC_SLNO column exists.
 * Then they park the table in ViewState and Session, pass it to a print method and clear the
 * session keys afterwards. The API, QR and SMS-link branches rebuild the session identity after
 * Session.Abandon, and the QR and SMS branches go on only when the Session value matches
 * _genFun.GetHMACSHA256 over the link fields. Page fields such as pdcode, bmcslno, PrintStat,
 * FromDate and ToDate carry the parsed request values into the print calls.
 */
#region  Namespace

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.html;
using Cylaza.Sysatro.CAS.Domain;
using System.Linq;
using Cylaza.Sysatro.CAS.Core;
using Microsoft.VisualBasic;

#endregion

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    #region  Protected Events

    /// <summary>
    /// Chooses a case from the Page value, and each case reads its own request fields, so a link
    /// must send the Page name that matches the fields it carries. Any name with no matching case
    /// ends in the default branch, which shows the authentication failure text.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // The defaults "N" and "&" make the later SMSLinkView packed-form test fail on every other
        // path, and linkData then stays null.
        string SMSLinkshow = "N";
        string separeteChr = "&";
        string[] linkData = null;
        // Request["Page"] searches the query string, form, cookies and server variables in turn,
        // so the name can arrive through any of them.
        string strPagename = Request["Page"];
        // An SMS link can pack all of its fields into the Page value itself, joined by a
        // configured separator instead of "&". Contains, not equality, is what catches that packed
        // form.
        if ((strPagename.Contains("SMSLinkView")))
        {
            SMSLinkshow = ConfigurationManager.AppSettings["ShowUrlInSMS"];
            separeteChr = ConfigurationManager.AppSettings["UrlInSMSSeparationChr"];
            // The value is split only when ShowUrlInSMS is "Y" and the separator differs from "&".
            // With "&", the fields already arrive as normal query parameters and Page is used as
            // sent. Only the first character of UrlInSMSSeparationChr is used to split.
            if ((SMSLinkshow == "Y") & (separeteChr != "&"))
            {
                // With separator "~", the Page value
                // "SMSLinkView~bmcslno=B1~x=1~HoCode=H1~uscode=U1~Session=S1" splits into six
                // pieces, which the SMSLinkView case reads by position. The name is then reset so
                // the switch lands on that case.
                linkData = strPagename.Split(separeteChr[0]);
                strPagename = "SMSLinkView";
            }
            else
                strPagename = Request["Page"];
        }
        else
            strPagename = Request["Page"];

        // The match is exact and case-sensitive, so "resultpreview" ends in the default branch. A
        // packed SMS link also ends there when ShowUrlInSMS is not "Y".
        switch (strPagename.ToString())
        {
            case "ResultPreview":
                // PrintStat keeps its current value when the parameter is absent.
                if (!(Request["PrintStat"] == null))
                {
                    PrintStat = Request["PrintStat"].ToString();
                }
                DataTable dtPrintDataRes = new DataTable();
                // A table already in Session["PrintData"] wins over the request values. Otherwise
                // Pdcode and bmcslno must both be present and non-blank. The && keeps Trim from
                // running on a null value, while each single & evaluates both of its sides.
                if ((Session["PrintData"] != null))
                    dtPrintDataRes = (DataTable)(Session["PrintData"]);
                else if (((Request["Pdcode"] != null) & (Request["bmcslno"] != null)) && (Request["Pdcode"].Trim().Length > 0 & Request["bmcslno"].Trim().Length > 0))
                {
                    pdcode = Request["Pdcode"];
                    bmcslno = Request["bmcslno"];
                    // Each comma becomes "','", so "P1,P2" turns into "P1','P2" before it goes to
                    // GetVerifiedTestUsingSlno.
                    pdcode = pdcode.Replace(",", "','");
                    bmcslno = bmcslno.Replace(",", "','");
                    // The count is looked up for the current session user. A result of zero means
                    // that user may not see rows marked as hidden.
                    int intUserRightCount = new LabResultBLL().GetUserRightsCount(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["UserCode"]), Convert.ToString(Session["UserName"]), "LR", "S", "ALLOW_TO_VIEW_HIDDEN_RESU");
                    dtPrintDataRes = new LabResultBLL().GetVerifiedTestUsingSlno(bmcslno, pdcode, Session["HoCode"].ToString().Trim(), "", "");
                    if (intUserRightCount == 0)
                    {
                        // The DataView filter keeps only rows whose TSC_RESULTHIDE is exactly 'N',
                        // and ToTable copies them into a new table. Rows holding any other value,
                        // or no value, are dropped.
                        dtPrintDataRes = new DataView(dtPrintDataRes, "[TSC_RESULTHIDE]='N'", "", DataViewRowState.CurrentRows).ToTable();
                    }
                }

                // An empty table shows the no-data panel by removing its inline display style, and
                // nothing is printed or stored.
                if (dtPrintDataRes.Rows.Count == 0)
                {
                    this.divNoData.Style.Remove("display");
                }
                else
                {
                    // IndexOf returns -1 when there is no SMC_SLNO column. The column is then
                    // added as a string column that holds null in every row, so the table passed
                    // on carries that column.
                    if (dtPrintDataRes.Columns.IndexOf("SMC_SLNO") <= 0)
                        dtPrintDataRes.Columns.Add("SMC_SLNO");
                    // The lab outlet code is fetched for the session's HoCode only while
                    // Session["LbCode"] is empty, and is then reused for the rest of the session.
                    if (Session["LbCode"] == null)
                        Session["LbCode"] = new LabResultBLL().GetLabOutLet(Session["HoCode"].ToString().Trim()).Trim();
                    // The table sits in both ViewState and Session while the print method runs, so
                    // code called from here can read it from either place.
                    ViewState["PrintData"] = dtPrintDataRes;
                    Session["PrintData"] = dtPrintDataRes;
                    // Mobile clients get PrintMethodMobile and all others get PrintMethod. In this
                    // preview path both receive an empty second argument, whereas ResultPrint
                    // passes PrintStat.
                    if (_genFun.IsDeviceMobile())
                    {
                        PrintMethodMobile(dtPrintDataRes,"");
                    }
                    else
                    {
                        PrintMethod(dtPrintDataRes, "");
                    }
                    

                    // Clearing the table after printing means the next request fetches its data
                    // again instead of reusing this one. The Previous* keys are cleared in the
                    // same step.
                    Session.Remove("PrintData");
                    Session.Remove("PreviousBmcSlno");
                    Session.Remove("PreviousData");
                    Session.Remove("Previouspdcodesub");
                }

                break;
            // ResultIndex prints whatever table an earlier page left in Session["IndexData"], and
            // it reads no request values.
            case "ResultIndex":
                var dsPrintIndexData = (DataTable)Session["IndexData"];
                PrintIndex(dsPrintIndexData);
                break;
            // Fetches the table the same way as ResultPreview, but it skips the empty-table check,
            // the LbCode lookup and the mobile split, and it passes PrintStat on to PrintMethod.
            case "ResultPrint":
                if (!(Request["PrintStat"] == null))
                {
                    PrintStat = Request["PrintStat"].ToString();
                }
                DataTable dtPrintData = new DataTable();
                if ((Session["PrintData"] != null))
                    dtPrintData = (DataTable)(Session["PrintData"]);
                else if (((Request["Pdcode"] != null) & (Request["bmcslno"] != null)) && (Request["Pdcode"].Trim().Length > 0 & Request["bmcslno"].Trim().Length > 0))
                {
                    pdcode = Request["Pdcode"];
                    bmcslno = Request["bmcslno"];
                    pdcode = pdcode.Replace(",", "','");
                    bmcslno = bmcslno.Replace(",", "','");
                    int intUserRightCount = new LabResultBLL().GetUserRightsCount(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["UserCode"]), Convert.ToString(Session["UserName"]), "LR", "S", "ALLOW_TO_VIEW_HIDDEN_RESU");
                    dtPrintData = new LabResultBLL().GetVerifiedTestUsingSlno(bmcslno, pdcode, Session["HoCode"].ToString().Trim(), "", "");
                    if (intUserRightCount == 0)
                    {
                        dtPrintData = new DataView(dtPrintData, "[TSC_RESULTHIDE]='N'", "", DataViewRowState.CurrentRows).ToTable();
                    }
                }
                if (dtPrintData.Columns.IndexOf("SMC_SLNO") <= 0)
                    dtPrintData.Columns.Add("SMC_SLNO");
                ViewState["PrintData"] = dtPrintData;
                Session["PrintData"] = dtPrintData;
                PrintMethod(dtPrintData, PrintStat);
                Session.Remove("PrintData");
                Session.Remove("PreviousBmcSlno");
                Session.Remove("PreviousData");
                Session.Remove("Previouspdcodesub");
                break;
            // Builds the same table as ResultPrint and makes the same PrintMethod call with
            // PrintStat; only the Page name differs.
            case "ResultDuplicatePrint":

                if (!(Request["PrintStat"] == null))
                {
                    PrintStat = Request["PrintStat"].ToString();
                }
                DataTable dtPrintDuplicateData = new DataTable();
                if ((Session["PrintData"] != null))
                    dtPrintDuplicateData = (DataTable)(Session["PrintData"]);
                else if (((Request["Pdcode"] != null) & (Request["bmcslno"] != null)) && (Request["Pdcode"].Trim().Length > 0 & Request["bmcslno"].Trim().Length > 0))
                {
                    pdcode = Request["Pdcode"];
                    bmcslno = Request["bmcslno"];
                    pdcode = pdcode.Replace(",", "','");
                    bmcslno = bmcslno.Replace(",", "','");
                    int intUserRightCount = new LabResultBLL().GetUserRightsCount(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["UserCode"]), Convert.ToString(Session["UserName"]), "LR", "S", "ALLOW_TO_VIEW_HIDDEN_RESU");
                    dtPrintDuplicateData = new LabResultBLL().GetVerifiedTestUsingSlno(bmcslno, pdcode, Session["HoCode"].ToString().Trim(), "", "");
                    if (intUserRightCount == 0)
                    {
                        dtPrintDuplicateData = new DataView(dtPrintDuplicateData, "[TSC_RESULTHIDE]='N'", "", DataViewRowState.CurrentRows).ToTable();
                    }
                }
                if (dtPrintDuplicateData.Columns.IndexOf("SMC_SLNO") <= 0)
                    dtPrintDuplicateData.Columns.Add("SMC_SLNO");
                ViewState["PrintData"] = dtPrintDuplicateData;
                Session["PrintData"] = dtPrintDuplicateData;
                PrintMethod(dtPrintDuplicateData, PrintStat);
                Session.Remove("PrintData");
                Session.Remove("PreviousBmcSlno");
                Session.Remove("PreviousData");
                Session.Remove("Previouspdcodesub");
                break;
            // Sample labels use the table an earlier page left in Session["SampleData"] together
            // with the BillNo value. Billno keeps its current value when BillNo is absent.
            case "SamplePrint":
                if (!(Request["PrintStat"] == null))
                {
                    PrintStat = Request["PrintStat"];
                }
                if (!(Request["BillNo"] == null))
                {
                    Billno = Request["BillNo"].ToString().Trim();
                }
                var dsSpecimenPrintData = (DataTable)(Session["SampleData"]);
                PrintSample(dsSpecimenPrintData, Billno, PrintStat);
                break;
            // Fetches the table the same way as ResultPrint, but hands it to PrintMail instead of
            // PrintMethod.
            case "ResultPrintMail":
                if (!(Request["PrintStat"] == null))
                {
                    PrintStat = Request["PrintStat"].ToString();
                }

                DataTable dtMailPrintData = new DataTable();
                if ((Session["PrintData"] != null))
                    dtMailPrintData = (DataTable)(Session["PrintData"]);
                else if (((Request["Pdcode"] != null) & (Request["bmcslno"] != null)) && (Request["Pdcode"].Trim().Length > 0 & Request["bmcslno"].Trim().Length > 0))
                {
                    pdcode = Request["Pdcode"];
                    bmcslno = Request["bmcslno"];
                    pdcode = pdcode.Replace(",", "','");
                    bmcslno = bmcslno.Replace(",", "','");
                    int intUserRightCount = new LabResultBLL().GetUserRightsCount(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["UserCode"]), Convert.ToString(Session["UserName"]), "LR", "S", "ALLOW_TO_VIEW_HIDDEN_RESU");
                    dtMailPrintData = new LabResultBLL().GetVerifiedTestUsingSlno(bmcslno, pdcode, Session["HoCode"].ToString().Trim(), "", "");
                    if (intUserRightCount == 0)
                    {
                        dtMailPrintData = new DataView(dtMailPrintData, "[TSC_RESULTHIDE]='N'", "", DataViewRowState.CurrentRows).ToTable();
                    }
                }
                if (dtMailPrintData.Columns.IndexOf("SMC_SLNO") <= 0)
                    dtMailPrintData.Columns.Add("SMC_SLNO");
                ViewState["PrintData"] = dtMailPrintData;
                Session["PrintData"] = dtMailPrintData;
                PrintMail(dtMailPrintData, PrintStat);
                Session.Remove("PrintData");
                Session.Remove("PreviousBmcSlno");
                Session.Remove("PreviousData");
                Session.Remove("Previouspdcodesub");
                break;
            case "CombinedPrint":
                if (!(Request["PrintStat"] == null))
                {
                    PrintStat = Request["PrintStat"].ToString();
                }

                DataTable dtcombinedPrintData = new DataTable();
                if ((Session["PrintData"] != null))
                    dtcombinedPrintData = (DataTable)(Session["PrintData"]);
                else if (((Request["Pdcode"] != null) & (Request["bmcslno"] != null)) | Request["TreeView"] == "Y" && (Request["TreeView"] == "Y" || (Request["Pdcode"].Trim().Length > 0 & Request["bmcslno"].Trim().Length > 0)))
                {
                    // Appending "" turns a missing value into an empty string, which the TreeView
                    // path needs because Pdcode and bmcslno may be absent there.
                    pdcode = Request["Pdcode"] + "";
                    bmcslno = Request["bmcslno"] + "";
                    pdcode = pdcode.Replace(",", "','");
                    bmcslno = bmcslno.Replace(",", "','");
                    int intUserRightCount = new LabResultBLL().GetUserRightsCount(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["UserCode"]), Convert.ToString(Session["UserName"]), "LR", "S", "ALLOW_TO_VIEW_HIDDEN_RESU");
                    // Strings.Len returns 0 for a null string, so both dates are parsed as
                    // dd/MM/yyyy only when DateFrom is sent. Otherwise FromDate and ToDate keep
                    // their current values.
                    if (Strings.Len(Request["DateFrom"]) > 0)
                    {
                        _genFun.ConvertToDate(Request["DateFrom"], ref FromDate, "dd/MM/yyyy");
                        _genFun.ConvertToDate(Request["DateTo"], ref ToDate, "dd/MM/yyyy");
                    }
                    // This overload also receives PtNo, PdcodeSub and the date range alongside the
                    // expanded codes.
                    dtcombinedPrintData = new LabResultBLL().GetVerifiedTestUsingSlno(bmcslno, pdcode, Session["HoCode"].ToString().Trim(), Request["PtNo"], Request["PdcodeSub"], FromDate, ToDate);
                    if (intUserRightCount == 0)
                    {
                        dtcombinedPrintData = new DataView(dtcombinedPrintData, "[TSC_RESULTHIDE]='N'", "", DataViewRowState.CurrentRows).ToTable();
                    }
                }
                if (dtcombinedPrintData.Columns.IndexOf("SMC_SLNO") <= 0)
                    dtcombinedPrintData.Columns.Add("SMC_SLNO");
                ViewState["PrintData"] = dtcombinedPrintData;
                Session["PrintData"] = dtcombinedPrintData;
                // The combined print always receives an empty PrintStat, even though the request
                // value was read above.
                PrintMethodforCombined(dtcombinedPrintData, "");
                Session.Remove("PrintData");
                Session.Remove("PreviousBmcSlno");
                Session.Remove("PreviousData");
                Session.Remove("Previouspdcodesub");
                break;
            // Reads the same Session["SampleData"] table and BillNo as SamplePrint and differs
            // only in calling SampleDosPrint.
            case "SampleDosPrint":
                if (!(Request["PrintStat"] == null))
                {
                    PrintStat = Request["PrintStat"];
                }
                if (!(Request["BillNo"] == null))
                {
                    Billno = Request["BillNo"].ToString().Trim();
                }
                var dssampleDosPrintData = (DataTable)(Session["SampleData"]);
                SampleDosPrint(dssampleDosPrintData, Billno, PrintStat);
                break;
            // Reads the same inputs as SamplePrint and passes them to PrintSampleNew.
            case "SamplePrintNew":
                if (!(Request["PrintStat"] == null))
                {
                    PrintStat = Request["PrintStat"];
                }
                if (!(Request["BillNo"] == null))
                {
                    Billno = Request["BillNo"].ToString().Trim();
                }
                var dssampleDosPrintDataNew = (DataTable)(Session["SampleData"]);
                PrintSampleNew(dssampleDosPrintDataNew, Billno, PrintStat);
                break;

            case "APIResultPreview":
            {
                if ((Request["PrintStat"] != null))
                {
                    PrintStat = Request["PrintStat"].ToString();
                }
                Session.Abandon(); // the outside caller's identity below lasts for this request only
                // Callers of this branch arrive without a login, so HoCode comes straight from the
                // request and the user name is fixed to DSOFT.
                Session["HoCode"] = Request["HoCode"];
                Session["UserName"] = "DSOFT";
                DataTable dtUserProfile;
                dtUserProfile = new UserProfileBLL().RetrieveAsDt();
                // UserCode is set only when a profile row with the user name DSOFT exists, and the
                // first such row is used.
                DataRow[] dUserRows = dtUserProfile.Select("[UserName]='DSOFT'");
                if (dUserRows.Count() > 0)
                    Session["UserCode"] = dUserRows[0]["UserCode"];

                DataTable dtPrintDataRes_ = new DataTable();
                if ((Session["PrintData"] != null))
                    dtPrintDataRes_ = (DataTable)(Session["PrintData"]);
                else if (((Request["Pdcode"] != null) & (Request["bmcslno"] != null)) && (Request["Pdcode"].Trim().Length > 0 & Request["bmcslno"].Trim().Length > 0))
                {
                    // Pdcode and bmcslno go through GetDecriptData with "A" before use, while the
                    // other branches use them as sent. The comma expansion runs on the result.
                    pdcode = _genFun.GetDecriptData(Request["Pdcode"], "A");
                    bmcslno = _genFun.GetDecriptData(Request["bmcslno"], "A");
                    pdcode = pdcode.Replace(",", "','");
                    bmcslno = bmcslno.Replace(",", "','");
                    // Each date is optional and parsed on its own as dd/MM/yyyy, and a missing one
                    // leaves its field unchanged.
                    if (Request["FromDate"] != null)
                    {
                        _genFun.ConvertToDate(Request["FromDate"].ToString(), ref FromDate, "dd/MM/yyyy");
                    }
                    if (Request["ToDate"] != null)
                    {
                        _genFun.ConvertToDate(Request["ToDate"].ToString(), ref ToDate, "dd/MM/yyyy");
                    }
                    // Rights are checked for the DSOFT user, so hidden results show only if that
                    // profile holds the right.
                    int intUserRightCount = new LabResultBLL().GetUserRightsCount(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["UserCode"]), Convert.ToString(Session["UserName"]), "LR", "S", "ALLOW_TO_VIEW_HIDDEN_RESU");
                    // When ptno is present, the serial-number lookup runs with the request's
                    // HoCode. Otherwise GetVerifiedTestUsingSlnoWithoutMRD also narrows by
                    // FromDate, ToDate and the Mobileno value.
                    if (Request["ptno"] != null)
                    {
                        dtPrintDataRes_ = new LabResultBLL().GetVerifiedTestUsingSlno(bmcslno, pdcode, Request["HoCode"].ToString().Trim(), "", "");
                    }
                    else
                    {
                        string financialyear = "";
                        if (Request["finYear"] != null)
                        {
                            financialyear = Request["finYear"];
                        }
                        
                        dtPrintDataRes_ = new LabResultBLL().GetVerifiedTestUsingSlnoWithoutMRD(bmcslno, pdcode, Request["HoCode"].ToString().Trim(), "", "",FromDate,ToDate, Request["Mobileno"]);
                    }
                    if (intUserRightCount == 0)
                    {
                        dtPrintDataRes_ = new DataView(dtPrintDataRes_, "[TSC_RESULTHIDE]='N'", "", DataViewRowState.CurrentRows).ToTable();
                    }
                }

                if (dtPrintDataRes_.Rows.Count == 0)
                {
                    this.divNoData.Style.Remove("display");
                }
                else
                {
                    if (dtPrintDataRes_.Columns.IndexOf("SMC_SLNO") <= 0)
                        dtPrintDataRes_.Columns.Add("SMC_SLNO");
                    // Uses the request's HoCode, the same value just stored in Session["HoCode"].
                    if (Session["LbCode"] == null)
                        Session["LbCode"] = new LabResultBLL().GetLabOutLet(Request["HoCode"].ToString().Trim()).Trim();
                    ViewState["PrintData"] = dtPrintDataRes_;
                    Session["PrintData"] = dtPrintDataRes_;
                    PrintMethod(dtPrintDataRes_, "");

                    Session.Remove("PrintData");
                    Session.Remove("PreviousBmcSlno");
                    Session.Remove("PreviousData");
                    Session.Remove("Previouspdcodesub");
                }

                break;
            }
            case "APIQRview":

                // The link is accepted only when Session equals _genFun.GetHMACSHA256 over pdcode,
                // bmcslno, HoCode and uscode, joined in that order with nothing between them.
                // Changing any field or the order makes the computed value stop matching. Request
                // keys ignore case, so "pdcode" here and "Pdcode" below read the same value.
                if (_genFun.GetHMACSHA256(Request["pdcode"] + Request["bmcslno"] + Request["HoCode"] + Request["uscode"], "ElAPISession", true) == Request["Session"])
                {
                    if ((Request["PrintStat"] != null))
                    {
                        PrintStat = Request["PrintStat"].ToString();
                    }
                    Session.Abandon(); // the link's identity below lasts for this request only
                    Session["HoCode"] = Request["HoCode"];
                    DataTable dtuserRows;
                    dtuserRows = new UserProfileBLL().RetrieveAsDt();
                    // Doubling each quote keeps a quote inside uscode from ending the Select
                    // filter literal, so O'B becomes O''B. Appending "" turns a missing uscode
                    // into an empty match.
                    DataRow[] drRows = dtuserRows.Select("[UserCode]='" + (Request["uscode"] + "").Replace("'", "''") + "'");
                    // When no profile matches, this branch does not set UserCode or UserName.
                    if (drRows.Count() > 0)
                    {
                        Session["UserCode"] = drRows[0]["UserCode"] +"";
                        Session["UserName"] = drRows[0]["UserName"] + "";

                    }
                    DataTable dtPrintDataRes_ = new DataTable();
                    if ((Session["PrintData"] != null))
                        dtPrintDataRes_ = (DataTable)(Session["PrintData"]);
                    else if (((Request["Pdcode"] != null) & (Request["bmcslno"] != null)) && (Request["Pdcode"].Trim().Length > 0 & Request["bmcslno"].Trim().Length > 0))
                    {
                        pdcode = Request["Pdcode"];
                        bmcslno = Request["bmcslno"];
                        string pdcodesub = "";
                        // Strings.Len treats null as 0, so pdcodesub stays empty unless the link
                        // carries a value.
                        if (Strings.Len(Request["pdcodesub"]) > 0)
                        {
                            pdcodesub = Request["pdcodesub"];
                        }



                        pdcode = pdcode.Replace(",", "','");
                        bmcslno = bmcslno.Replace(",", "','");
                        pdcodesub = pdcodesub.Replace(",", "','");

                        int intUserRightCount = new LabResultBLL().GetUserRightsCount(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["UserCode"]), Convert.ToString(Session["UserName"]), "LR", "S", "ALLOW_TO_VIEW_HIDDEN_RESU");
                        // pdcodesub goes in as the last argument, after the same comma expansion
                        // as the other codes.
                        dtPrintDataRes_ = new LabResultBLL().GetVerifiedTestUsingSlno(bmcslno, pdcode, Request["HoCode"].ToString().Trim(), "", pdcodesub);
                        if (intUserRightCount == 0)
                        {
                            dtPrintDataRes_ = new DataView(dtPrintDataRes_, "[TSC_RESULTHIDE]='N'", "", DataViewRowState.CurrentRows).ToTable();
                        }
                    }

                    if (dtPrintDataRes_.Rows.Count == 0)
                    {
                        this.divNoData.Style.Remove("display");
                    }
                    else
                    {
                        if (dtPrintDataRes_.Columns.IndexOf("SMC_SLNO") <= 0)
                            dtPrintDataRes_.Columns.Add("SMC_SLNO");
                        if (Session["LbCode"] == null)
                            Session["LbCode"] = new LabResultBLL().GetLabOutLet(Request["HoCode"].ToString().Trim()).Trim();
                        ViewState["PrintData"] = dtPrintDataRes_;
                        Session["PrintData"] = dtPrintDataRes_;
                        PrintMethod(dtPrintDataRes_, "");

                        Session.Remove("PrintData");
                        Session.Remove("PreviousBmcSlno");
                        Session.Remove("PreviousData");
                        Session.Remove("Previouspdcodesub");
                    }
                }
                else
                {
                    // A signature mismatch shows the failure text and returns at once, so no data
                    // is fetched or printed.
                    this.divNoData.InnerHtml = "Authentication failed. Invalid Session";
                    this.divNoData.Style.Remove("display");
                    return;
                }




                break;
            case "SMSLinkView":

                string strBmcSlno;
                string strHoCode;
                string strUsCode;
                string strSession;
                // The packed form is used only when it was split earlier and has at least six
                // pieces. The & evaluates both settings, and the && keeps linkData from being read
                // when that test fails, since linkData is null outside that path.
                if ((SMSLinkshow == "Y") & (separeteChr != "&") && linkData.Length > 5)
                {
                    // Pieces are read by position: piece 1 is bmcslno, 3 is HoCode, 4 is uscode
                    // and 5 is Session. Piece 0 holds the page name and piece 2 is not read. Each
                    // value is element 1 of a split on '='.
                    var strBmcSlnoArr = linkData[1].Split('=');
                    strBmcSlno = strBmcSlnoArr[1];

                    var strHoCodeArr = linkData[3].Split('=');
                    strHoCode = strHoCodeArr[1];

                    var strUsCodeArr = linkData[4].Split('=');
                    strUsCode = strUsCodeArr[1];

                    var strSessionArr = linkData[5].Split('=');
                    strSession = strSessionArr[1];
                }
                else
                {
                    // Without the packed form, the same four fields come from the normal request
                    // parameters.
                    strBmcSlno = Request["bmcslno"];
                    strHoCode = Request["HoCode"];
                    strUsCode = Request["uscode"];
                    strSession = Request["Session"];
                }


                // This signature covers only bmcslno, HoCode and uscode, and the lookup below
                // passes an empty pdcode.
                if (_genFun.GetHMACSHA256(strBmcSlno + strHoCode + strUsCode, "ElAPISession", true) == strSession)
                {
                    if ((Request["PrintStat"] != null))
                    {
                        PrintStat = Request["PrintStat"].ToString();
                    }
                    Session.Abandon(); // the link's identity below lasts for this request only
                    Session["HoCode"] = strHoCode;
                    DataTable dtuserRows;
                    dtuserRows = new UserProfileBLL().RetrieveAsDt();
                    DataRow[] drRows = dtuserRows.Select("[UserCode]='" + (strUsCode + "").Replace("'", "''") + "'");
                    if (drRows.Count() > 0)
                    {
                        Session["UserCode"] = drRows[0]["UserCode"] + "";
                        Session["UserName"] = drRows[0]["UserName"] + "";

                    }
                    DataTable dtPrintDataRes_ = new DataTable();
                    if ((Session["PrintData"] != null))
                        dtPrintDataRes_ = (DataTable)(Session["PrintData"]);
                    else if (((strBmcSlno != null)) && (strBmcSlno.Trim().Length > 0))
                    {
                        bmcslno = strBmcSlno;
                        bmcslno = bmcslno.Replace(",", "','");

                        int intUserRightCount = new LabResultBLL().GetUserRightsCount(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["UserCode"]), Convert.ToString(Session["UserName"]), "LR", "S", "ALLOW_TO_VIEW_HIDDEN_RESU");
                        dtPrintDataRes_ = new LabResultBLL().GetVerifiedTestUsingSlno(bmcslno, "", strHoCode.ToString().Trim(), "", "");
                        if (intUserRightCount == 0)
                        {
                            dtPrintDataRes_ = new DataView(dtPrintDataRes_, "[TSC_RESULTHIDE]='N'", "", DataViewRowState.CurrentRows).ToTable();
                        }
                    }

                    if (dtPrintDataRes_.Rows.Count == 0)
                    {
                        this.divNoData.Style.Remove("display");
                    }
                    else
                    {
                        if (dtPrintDataRes_.Columns.IndexOf("SMC_SLNO") <= 0)
                            dtPrintDataRes_.Columns.Add("SMC_SLNO");
                        if (Session["LbCode"] == null)
                            Session["LbCode"] = new LabResultBLL().GetLabOutLet(strHoCode.ToString().Trim()).Trim();
                        ViewState["PrintData"] = dtPrintDataRes_;
                        Session["PrintData"] = dtPrintDataRes_;
                        PrintMethod(dtPrintDataRes_, "");

                        Session.Remove("PrintData");
                        Session.Remove("PreviousBmcSlno");
                        Session.Remove("PreviousData");
                        Session.Remove("Previouspdcodesub");
                    }
                }
                else
                {
                    this.divNoData.InnerHtml = "Authentication failed. Invalid Session";
                    this.divNoData.Style.Remove("display");
                    return;
                }




                break;
            default:
                // The page gives the same failure text for an unknown Page value as it does for a
                // bad signature.
                this.divNoData.InnerHtml = "Authentication failed. Invalid Session";
                this.divNoData.Style.Remove("display");
                break;
        }
    }

    #endregion

    #region  Functions

    /// <summary>
    /// Builds a four-digit label for the April-to-March year that holds selectedDate: two digits of
    /// the start year, then two digits of the next year. Month 4 of 2023 starts in 2023 and gives
    /// "2324". Month 3 of 2000 starts in 1999 and gives "9900", because % 100 wraps 2000 to 0 and
    /// the "00" format pads it to two digits.
    /// </summary>
    public string GetFinancialYear(DateTime selectedDate)
    {

        int yearBeingPassed = selectedDate.Year;
        // January to March belong to the year that began the previous April, so those months step
        // back one year.
        int finStartYearOfPassedYear = (selectedDate.Month >= 4 ? yearBeingPassed : yearBeingPassed - 1);
        int yearOffset = finStartYearOfPassedYear % 100;
        string firstAndLastDigitOfFinYearOfPassedYear = yearOffset.ToString("00") + (((finStartYearOfPassedYear + 1) % 100).ToString("00"));

        return firstAndLastDigitOfFinYearOfPassedYear;
    }


    #endregion
}
