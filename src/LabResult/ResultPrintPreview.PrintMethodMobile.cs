/*
 * Builds the lab-result print preview for one request by turning the rows in Dt into one HTML page
 * per report, then writing all the pages into PrintAreaDiv. The rows are first reduced to a list
 * of distinct report units and sorted, either by the group print order when page breaks are
 * enabled or by report type otherwise. Each unit then picks an HTML template by its REPTYPE letter
 * and fills it through the shared page helpers (PatientInformation, the Draw* methods, the
 * checked-by and authorised-by helpers), which all edit the same fileData string by reference.
 * Per-row state is shared across iterations: dedup lists, rotating row indexes for F and M
 * reports, the footer's list of BmcSlno values and Session["CurBmcSlno"]. Any exception ends in
 * the catch block, which logs it and shows a message in place of the report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Cylaza.Sysatro.CAS.Domain;
using Cylaza.Sysatro.CAS.Core;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.VisualBasic;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    /// <summary>
    /// Dt must carry the columns BmcSlno, BmNo, REPTYPE, PGCODE, PDSUBCODE, BmcCnt, SMC_SLNO and
    /// PDCODE, because DataView.ToTable below projects them by name and throws if any is absent.
    /// That exception, like every other failure here, is caught at the end and turned into the
    /// "could not be prepared" message rather than a partial page. The method returns nothing; its
    /// results are the HTML placed in PrintAreaDiv, client scripts queued through RunScript, and a
    /// few page, session and view-state values it sets along the way.
    /// </summary>
    private void PrintMethodMobile(DataTable Dt, string PrintStat = "")
    {
        bool landscape = false;
        string breakableGroups;
        LABParameterSettingDTO _LABParameterSetting;
        string _strMargin;
        string[] stmargin;
        DataColumnCollection Cols;
        bool pdcolstatus;
        DataTable dt1;
        DataTable dt3;
        DataTable dt;
        LabResultBLL bll;
        Document doc;
        DataRow dr1;
        DataRow dr2;
        DataTable dtRep1;
        DataTable dtrep2;
        DataView view;
        DataView view1;
        DataView BmcView;
        PDFFooter PdfFooter;
        List<string> pages;
        Literal Pdlitpage;
        string stPdPageContent;
        int pageIndex;
        int microbiologyIndex;
        int freeFormIndex;
        ArrayList strBmcslnos;
        ArrayList strgrps;
        ArrayList strBloodGroupBmcslnos;
        string fileData;
        StreamReader reader;
        PdfWriter writer;
        DataRow[] arr, arr1, arr2;
        string subCodeColumn;
        string codeColumn;
        object rowPdcode;
        string pgnOrder;
        string smcSlno = "";
        DataRow rw;
        List<InterpretationList> NormalInterpretation;
        string rowBmcslno;
        string repType;
        string CtcBmcslno;
        string Pdcode;
        string Pdsubcode;
        FileInfo templateFile;
        string dir;
        char[] splitchar;
        bool Ret;
        char panicFlag;
        DataTable dtPanic;
        DataTable rNew;
        string[] subCode;
        string[] pdcd;
        DataTable dtInt;
        DataTable dtNormal;
        DataTable dtBloodGroup;
        DataTable dtSerology;
        DataTable dtDc;
        DataTable dtFreeForm;
        DataTable dtGtt;
        DataTable dtHisto;
        DataTable dtCulture;
        DataTable dtMicrobiology;
        DataTable dtMicroscopy;
        DataTable dtFormatted;
        DataTable dtStool;
        DataTable dtUrine;
        DataTable dtTypeRh;
        DataTable dtSemen;
        DataTable dtCytology;
        Criteria _Criteria;
        DataTable dtMH;
        QRCoder.Base64QRCode qRCode;
        QRCoder.QRCodeData qRCodeData;
        string strQRCode;
        QRCoder.QRCodeGenerator qRCodeGen;
        string qrImageUrl;
        string strMultiIP = "";
        string qrLink = "";

        try
        {
            // The setting holds four comma-separated numbers passed in order as the left, right,
            // top and bottom margins of the iTextSharp Document. When the key is absent,
            // 30,30,10,70 is used. A value with fewer than four parts, or a part that is not a
            // number, throws here and ends in the catch block.
            _strMargin = ConfigurationManager.AppSettings["LabResultPrintMarginLeftRightTopBottom"];
            if (Information.IsNothing(_strMargin))
            {
                _strMargin = "30,30,10,70";
            }
            stmargin = _strMargin.Split(',');
            doc = new Document(PageSize.A4, (float)Convert.ToDouble(stmargin[0]), (float)Convert.ToDouble(stmargin[1]), (float)Convert.ToDouble(stmargin[2]), (float)Convert.ToDouble(stmargin[3]));
            // Only Mode=L selects landscape; Mode=P, any other value or no Mode parameter at all
            // leaves the page in portrait.
            if (!(Request["Mode"] == null))
            {
                if (Request["Mode"] == "L")
                {
                    landscape = true;
                }
                else if (Request["Mode"] == "P")
                {
                    landscape = false;
                }
            }
            else
            {
                landscape = false;
            }
            if (landscape)
            {
                // Rotate swaps the A4 width and height, so the margins set above stay tied to the
                // same sides of the rotated page.
                doc.SetPageSize(PageSize.A4.Rotate());
            }
            // view wraps the caller's table unchanged; it is the source for every distinct
            // projection below, while Dt itself is queried again per report unit inside the main
            // loop.
            view = new DataView(Dt);
            dtRep1 = new DataTable();
            dtrep2 = new DataTable();
            smcSlno = "";
            // The lab outlet code comes from the session when one is set; otherwise it is looked
            // up from the hospital code. GetLabParameter needs both values to return the parameter
            // settings used throughout the rest of the method.
            if (!(Session["LbCode"] == null))
            {
                smcSlno = Session["LbCode"].ToString().Trim();
            }
            else
            {
                smcSlno = new LabResultBLL().GetLabOutLet(Session["HoCode"].ToString().Trim()).Trim();
            }
            // _LABParameterSetting is read again later for the page-break flag, the panic-result
            // rule, the interpretation switch and the checked-user option for the signature block,
            // so it must be loaded before any page is built.
            _LABParameterSetting = new LabResultBLL().GetLabParameter(Convert.ToString(Session["HoCode"]), smcSlno);
            this.ViewState["ServiceNoWiseSearch"] = _LABParameterSetting.EnableSrvceNosearch;
            Pagebrk = _LABParameterSetting.PrintPageBreak;
            // With page breaks on, the report units keep their PGCODE so that each procedure group
            // can become its own page and can later be sorted by the group's print order.
            if (Pagebrk == "Y")
            {
                subCodeColumn = "PDSUBCODE"; codeColumn = "PDCODE";
                BmcView = new DataView(new DataTable());
                arr = view.ToTable(true, "BmcSlno", "BmNo", "REPTYPE", "PGCODE", "PDSUBCODE", "BmcCnt", "SMC_SLNO", "PDCODE").Select("[REPTYPE] NOT IN ('N','X','I')", " [PGCODE] ASC,[REPTYPE] DESC");
                if (arr.Length > 0)
                {
                    view1 = new DataView(arr.CopyToDataTable());
                    if (view1.Table.Columns.Contains(subCodeColumn))
                    {
                        if (view1.Table.Columns.Contains(codeColumn))
                        {
                            view1.Table.Columns[codeColumn].ColumnName = "MainPdCode";
                        }
                        view1.Table.Columns[subCodeColumn].ColumnName = codeColumn;
                    }
                    BmcView = view1;
                }
                else
                {
                    // When no row has a report type outside N, X and I, BmcView falls back to the
                    // original view. In that case PDCODE keeps its own values, and the projection
                    // on the next line selects nothing anyway, because the same type filter is
                    // applied again.
                    BmcView = view;
                }
                // This second projection drops MainPdCode and keeps one row per bill, type, group
                // and sub code, so each of those combinations yields one candidate page.
                arr1 = BmcView.ToTable(true, "BmcSlno", "BmNo", "REPTYPE", "PGCODE", "PDCODE", "BmcCnt", "SMC_SLNO").Select("[REPTYPE] NOT IN ('N','X','I')", " [PGCODE] ASC,[REPTYPE] DESC");
                if (arr1.Count() > 0)
                {
                    dtRep1 = arr1.CopyToDataTable();
                }
                arr2 = view.ToTable(true, "BmcSlno", "BmNo", "REPTYPE", "PGCODE", "SMC_SLNO").Select("[REPTYPE] IN ('N','X','I')", "[PGCODE] ASC,[REPTYPE] DESC");
                if (arr2.Count() > 0)
                {
                    dtrep2 = arr2.CopyToDataTable();
                }
                dtRep1.Merge(dtrep2);
            }
            else
            {
                subCodeColumn = "PDSUBCODE"; codeColumn = "PDCODE";
                BmcView = new DataView(new DataTable());
                arr = view.ToTable(true, "BmcSlno", "BmNo", "REPTYPE", "PGCODE", "PDSUBCODE", "BmcCnt", "SMC_SLNO", "PDCODE").Select("[REPTYPE] NOT IN ('N','X','I')", " [PGCODE] ASC,[REPTYPE] DESC");
                if (arr.Length > 0)
                {
                    view1 = new DataView(arr.CopyToDataTable());
                    if (view1.Table.Columns.Contains(subCodeColumn))
                    {
                        if (view1.Table.Columns.Contains(codeColumn))
                        {
                            view1.Table.Columns[codeColumn].ColumnName = "MainPdCode";
                        }
                        view1.Table.Columns[subCodeColumn].ColumnName = codeColumn;
                    }
                    BmcView = view1;
                }
                else
                {
                    BmcView = view;
                }

                arr1 = BmcView.ToTable(true, "BmcSlno", "BmNo", "REPTYPE", "PGCODE", "PDCODE", "BmcCnt", "SMC_SLNO").Select("[REPTYPE] NOT IN ('N','X','I')", " [PGCODE] ASC,[REPTYPE] DESC");
                if (arr1.Count() > 0)
                {
                    dtRep1 = arr1.CopyToDataTable();
                }
                // Without PGCODE the distinct projection gives one N/X/I unit per BmcSlno, BmNo
                // and SMC_SLNO, whatever groups the tests belong to.
                arr2 = view.ToTable(true, "BmcSlno", "BmNo", "REPTYPE", "SMC_SLNO").Select("[REPTYPE] IN ('N','X','I')", " [REPTYPE] DESC");
                if (arr2.Count() > 0)
                {
                    dtrep2 = arr2.CopyToDataTable();
                }

                dtRep1.Merge(dtrep2);
            }
            // The merged units are re-sorted by REPTYPE as a string, so letters order as A, B, C
            // and so on. When Dt produced no units at all, CopyToDataTable throws
            // InvalidOperationException here, and an empty input therefore ends with the catch
            // block's message.
            dtRep1 = dtRep1.Select("", "[REPTYPE] ASC").CopyToDataTable();
            // The writer binds the iTextSharp document to the HTTP response stream, and the
            // metadata calls below only set document properties. The visible output of this method
            // is the HTML assembled at the end, not drawn PDF content.
            writer = PdfWriter.GetInstance(doc, Response.OutputStream);
            doc.AddAuthor("Cylaza Info Solutions");
            doc.AddCreationDate();
            doc.AddProducer();
            doc.AddHeader("Labresult", "Bill");
            doc.AddSubject("Lab Test Print");
            doc.AddTitle("Lab Result Print Formats");
            dt3 = (from t in Dt.AsEnumerable() group t by t.Field<string>("BmcSlno") into grp select grp.First()).CopyToDataTable();
            // The footer receives the distinct BmcSlno list and the flag N, and it is registered
            // as the writer's page event. AddBmcSlnos and newPage are later called on this same
            // instance from the loops below.
            dt1 = view.ToTable(true, "BmcSlno");
            PdfFooter = new PDFFooter(dt1, "N");
            writer.PageEvent = PdfFooter;
            fileData = "";
            // These lists track what has already been printed across iterations. strBmcslnos holds
            // composite keys for N/X/I pages, strgrps holds the group codes seen with them, and
            // strBloodGroupBmcslnos holds bills already printed with the A/B template.
            strgrps = new ArrayList();
            strBmcslnos = new ArrayList();
            strBloodGroupBmcslnos = new ArrayList();
            pdcolstatus = false;
            // dt copies the schema of the units but none of the rows. It adds PGN_ORDER (an
            // integer used for sorting) and PDCODESUB, plus an empty PDCODE column when the merge
            // produced none, so the row copy below can always write pdcode.
            dt = dtRep1.Clone();
            Cols = dtRep1.Columns;
            if (Cols.Contains("PDCODE"))
            {
                pdcolstatus = true;
            }
            // The setting lists the codes whose units are split into one row per matching source
            // row. A missing key means that no code is split.
            breakableGroups = ConfigurationManager.AppSettings["BreakableProcedureGroups"];
            if (Information.IsNothing(breakableGroups))
            {
                breakableGroups = "";
            }
            dt.Columns.Add("PGN_ORDER", typeof(int));
            dt.Columns.Add("PDCODESUB");
            if (!pdcolstatus)
            {
                dt.Columns.Add("PDCODE");
            }
            // Each unit is copied into dt. A unit whose code is breakable may become several rows,
            // or none, while any other unit becomes exactly one row.
            foreach (DataRow dr in dtRep1.Rows)
            {
                dr1 = dt.NewRow();
                dr1["BmcSlno"] = dr["BmcSlno"];
                dr1["BmNo"] = dr["BmNo"];
                dr1["SMC_SLNO"] = dr["SMC_SLNO"];
                if (pdcolstatus)
                {
                    // Column lookup by name is case-insensitive in DataTable here, so pdcode
                    // addresses the PDCODE column. After the rename above, that column carries the
                    // sub code for non-N/X/I units.
                    dr1["pdcode"] = dr["pdcode"];
                }
                else
                {
                    dr1["pdcode"] = "";
                }
                bll = new LabResultBLL();
                dr1["REPTYPE"] = dr["REPTYPE"];
                // GetPgnorder is called once per unit with a new LabResultBLL. Its string result
                // is stored into the integer PGN_ORDER column, so it has to be numeric. An empty
                // result leaves PGN_ORDER as DBNull, and those rows sort ahead of numbered rows in
                // the ascending sort below.
                if (Pagebrk == "Y")
                {
                    dr1["PGCODE"] = dr["PGCODE"];
                    pgnOrder = bll.GetPgnorder(dr["PGCODE"].ToString());
                    if (!string.IsNullOrEmpty(pgnOrder))
                    {
                        dr1["PGN_ORDER"] = pgnOrder;
                    }
                }
                // N/X/I units carry DBNull in pdcode after the merge, so they become an empty
                // string here and always take the single-row path.
                rowPdcode = (!Information.IsDBNull(dr1["pdcode"]) ? dr1["pdcode"] : "");
                if (rowPdcode.ToString().Trim().Length > 0)
                {
                    // Codes are compared exactly against the comma-split setting, so a space after
                    // a comma in the setting prevents a match. Example: with the setting G1,G2 and
                    // a unit coded G2 of type L, each row of Dt with PDCODE G2 and REPTYPE L adds
                    // one copy of the unit with its own PDCODESUB. Three such rows give three
                    // units, and if no row of Dt matches, the unit is dropped entirely.
                    if (breakableGroups.Split(',').Contains(Convert.ToString(rowPdcode)))
                    {
                        DataRow[] drs = Dt.Select("[PDCODE]='" + rowPdcode + "' AND [REPTYPE]='" + dr1["REPTYPE"] + "'");
                        foreach (DataRow rs in drs)
                        {
                            dr2 = dt.NewRow();
                            dr2.ItemArray = dr1.ItemArray;
                            dr2["PDCODESUB"] = rs["PdSubCode"];
                            dt.Rows.Add(dr2);
                        }
                    }
                    else
                    {
                        // Non-breakable and codeless units get an empty PDCODESUB so that every
                        // row in dt has a string value in that column.
                        dr1["PDCODESUB"] = "";
                        dt.Rows.Add(dr1);
                    }
                }
                else
                {
                    dr1["PDCODESUB"] = "";
                    dt.Rows.Add(dr1);
                }
            }
            // With page breaks on, pages follow the group print order and the earlier REPTYPE
            // order is not kept as a tie-breaker. Without page breaks, the rows are ordered by
            // report type again. In both cases CopyToDataTable throws if the expansion above
            // removed every row.
            if (Pagebrk == "Y")
            {
                dt = dt.Select("", "PGN_ORDER ASC").CopyToDataTable();
            }
            else
            {
                dt = dt.Select("", "REPTYPE ASC").CopyToDataTable();
            }

            // From here on dtRep1 is the expanded, sorted unit list. microbiologyIndex and
            // freeFormIndex persist across all units so that repeated M and F units can step
            // through their matching rows in turn.
            dtRep1 = dt;
            microbiologyIndex = 0;
            freeFormIndex = 0;
            // pages collects one HTML string per printed unit in loop order. Pdlitpage is a single
            // Literal reused for every unit only to hold the current page text.
            pages = new List<string>();
            Pdlitpage = new Literal();
            // Each unit either adds one page or is skipped with continue, by dedup or by an
            // unknown report type. Because DataTable.Select ... CopyToDataTable throws on an empty
            // result, a unit whose type filter matches no row of Dt aborts the whole print through
            // the catch block.
            for (int jj = 0; jj <= dtRep1.Rows.Count - 1; jj++)
            {
                // The three quoted code lists and the interpretation list start empty for every
                // unit, because each branch appends to them and hands them to the helpers as a
                // group.
                Pdsubcode = "";
                CtcBmcslno = "";
                Pdcode = "";
                NormalInterpretation = new List<InterpretationList>();
                // The footer is told about every unit's bill, including units that are then
                // skipped. Session["CurBmcSlno"] is overwritten on each pass, so after the loop it
                // holds the last unit's bill.
                PdfFooter.AddBmcSlnos(Convert.ToString(dtRep1.Rows[jj]["BMCSLNO"]));
                Session["CurBmcSlno"] = dtRep1.Rows[jj]["BMCSLNO"];
                rowBmcslno = Convert.ToString(dtRep1.Rows[jj]["bmcslno"]);
                repType = dtRep1.Rows[jj]["REPTYPE"].ToString();
                if (repType == "N" || repType == "X" || repType == "I")
                {
                    fileData = "";
                    splitchar = ",".ToCharArray();
                    // The dedup key joins bill, outlet and group with pipes, for example B1|O1|G1.
                    // The first unit with that key prints the page and records both the key and
                    // the group; a later unit with the same key finds its group already recorded
                    // and is skipped.
                    if (Pagebrk == "Y")
                    {
                        // The outlet condition is added only when the unit's SMC_SLNO is not
                        // DBNull. The query runs before the dedup check, so it runs (and can throw
                        // on no match) even for units that are then skipped.
                        dtNormal = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' " + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [REPTYPE]IN ('N','X','I') AND [PGCODE] ='" + dtRep1.Rows[jj]["PGCODE"] + "'").CopyToDataTable();
                        if (strBmcslnos.Contains(dtRep1.Rows[jj]["BMCSLNO"] + "|" + dtRep1.Rows[jj]["SMC_SLNO"] + "|" + dtRep1.Rows[jj]["PGCODE"]))
                        {
                            if (strgrps.Contains(dtRep1.Rows[jj]["PGCODE"]))
                            {
                                continue;
                            }
                            else
                            {
                                strgrps.Add(dtRep1.Rows[jj]["PGCODE"]);
                            }
                        }
                        else
                        {
                            strBmcslnos.Add(dtRep1.Rows[jj]["BMCSLNO"] + "|" + dtRep1.Rows[jj]["SMC_SLNO"] + "|" + dtRep1.Rows[jj]["PGCODE"]);
                            strgrps.Add(dtRep1.Rows[jj]["PGCODE"]);
                        }
                    }
                    else
                    {
                        // Without page breaks the key is bill|outlet only, for example B1|O1, so a
                        // bill that has tests in several groups still gets one normal-value page.
                        dtNormal = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' " + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [REPTYPE]IN ('N','X','I') ").CopyToDataTable();
                        if (strBmcslnos.Contains(dtRep1.Rows[jj]["BMCSLNO"] + "|" + dtRep1.Rows[jj]["SMC_SLNO"]))
                        {
                            continue;
                        }
                        else
                        {
                            strBmcslnos.Add(dtRep1.Rows[jj]["BMCSLNO"] + "|" + dtRep1.Rows[jj]["SMC_SLNO"]);
                        }
                    }

                    // Templates are read from the LabResult/html folder under the site root and
                    // HTML-decoded before their placeholders are replaced, so the bracketed
                    // markers can be matched as plain text.
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "NormalValueResultPrint.html");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    // The three lists are built in parallel from the same rows. Example: rows with
                    // sub codes S1 and S2 give Pdsubcode 'S1','S2', with the trailing comma then
                    // trimmed. CtcBmcslno collects BmcCnt values and Pdcode collects the main
                    // codes in the same order.
                    for (int k = 0; k <= dtNormal.Rows.Count - 1; k++)
                    {
                        Pdsubcode = Pdsubcode + "'" + dtNormal.Rows[k]["pdsubcode"] + "',";
                        CtcBmcslno = CtcBmcslno + "'" + dtNormal.Rows[k]["bmccnt"] + "',";
                        Pdcode = Pdcode + "'" + dtNormal.Rows[k]["pdcode"] + "',";
                        // Interpretation entries are gathered only when the source table has an
                        // InterPrint column; otherwise DrawTest receives an empty list.
                        if (dtNormal.Columns.Contains("InterPrint"))
                        {
                            NormalInterpretation.Add(new InterpretationList(dtNormal.Rows[k]["pdsubcode"].ToString(), dtNormal.Rows[k]["pdcode"].ToString(), dtNormal.Rows[k]["BMCSLNO"].ToString(), dtNormal.Rows[k]["bmccnt"].ToString(), dtNormal.Rows[k]["InterPrint"].ToString()));
                        }
                    }
                    // The header markers are removed so that the header block stays inline in the
                    // page; the style placeholder receives a fixed Arial font rule for the report
                    // classes.
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    // TrimEnd removes every trailing comma, which leaves a list such as 'S1','S2'
                    // ready to be passed to the data-access helpers as a quoted list.
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    // This queued script makes the dialog title bar in the parent window visible
                    // again while the preview is shown.
                    _genFun.RunScript(this, "$('.ui-dialog-titlebar', window.parent.document).css('display','block');", true);
                    // The panic rule applies when the setting's character is Y. The lookup
                    // receives the whole quoted lists for this page but checks only the first
                    // returned row.
                    panicFlag = _LABParameterSetting.PanicResultAfterDRview;
                    if (panicFlag.ToString().Contains("Y"))
                    {
                        dtPanic = new DataTable();
                        dtPanic = new LabResultBLL().ConfirmPanicResultDoctorViewed(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode);
                        // A result that is flagged as panic and checked, but not yet viewed by a
                        // doctor, triggers a print-status update with N and shows LBLerror. The
                        // page is still built and added below.
                        if (dtPanic.Rows.Count > 0 && dtPanic.Rows[0]["TSC_PANIC"].ToString().ToUpper() == "Y" && dtPanic.Rows[0]["TDC_DOCTORVIEW"].ToString().ToUpper() == "N" && dtPanic.Rows[0]["TSC_CHECKED"].ToString().ToUpper() == "Y")
                        {
                            rNew = new DataTable();
                            rNew.Columns.Add("BmcSlno");
                            rNew.Columns.Add("BmcCnt");
                            rNew.Columns.Add("PdCode");
                            rNew.Columns.Add("PdSubCode");
                            rw = rNew.NewRow();
                            rw["BmcSlno"] = dtRep1.Rows[jj]["bmcslno"];
                            // UpdatePrintStatus receives the lists without quotes in a one-row
                            // table, for example BmcCnt 1,2 and PdSubCode S1,S2.
                            rw["BmcCnt"] = CtcBmcslno.Replace("'", "");
                            rw["PdCode"] = Pdcode.Replace("'", "");
                            rw["PdSubCode"] = Pdsubcode.Replace("'", "");
                            rNew.Rows.Add(rw);
                            Ret = new LabResultBLL().UpdatePrintStatus(rNew, "N");
                            LBLerror.Visible = true;
                        }
                    }

                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    // PatientInformation fills the patient section of this page; the normal-value
                    // page passes an empty sub code, unlike most other branches.
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, "");
                    // DrawTest receives the quoted lists and the interpretation entries built
                    // above, and it fills the result table of the template in fileData.
                    DrawTest(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData, NormalInterpretation, _LABParameterSetting);
                    // The interprtn query value is used when one is present; with no value the
                    // interpretation defaults to shown (Y).
                    if (!string.IsNullOrEmpty(Request["interprtn"]) | !Information.IsNothing(Request["interprtn"]))
                    {
                        showIntprtn = Request["interprtn"];
                    }
                    else
                    {
                        showIntprtn = "Y";
                    }
                    // The group interpretation is fetched for the first BmcCnt and the first code
                    // only. Example: CtcBmcslno '1','2' becomes 1,2 after quote removal and splits
                    // into 1 and 2, so 1 is used. The text is inserted only when the code's
                    // interpretation status is Y and the returned column is not DBNull.
                    if (_LABParameterSetting.ShowInterpretation == "Y" && showIntprtn == "Y")
                    {
                        subCode = CtcBmcslno.Replace("'", "").Split(',');
                        pdcd = Pdcode.Replace("'", "").Split(',');
                        if (new LabResultBLL().LoadInterpretationStatus(pdcd[0], Convert.ToString(Session["HoCode"])) == "Y")
                        {
                            dtInt = new DataTable();
                            dtInt = new LabResultBLL().GetInterPretation(rowBmcslno, subCode[0], pdcd[0], pdcd[0], 'Y', 'Y', "N");
                            if (dtInt.Rows.Count > 0 && !Information.IsDBNull(dtInt.Rows[0]["interepretation"]))
                            {
                                fileData = fileData.Replace("[GroupInterpretation]", Convert.ToString(dtInt.Rows[0]["interepretation"]));
                            }
                        }
                    }
                    // Any placeholder not filled above is blanked, so the marker never reaches the
                    // printed page.
                    fileData = fileData.Replace("[GroupInterpretation]", "");
                    // The signature, preliminary-checked and authorised blocks are filled after
                    // the results, and each helper edits the same fileData string by reference.
                    DrawSignatureForNormalValue(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData, _LABParameterSetting.CheckedUserForMacineResultPrint);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    // The NABL image is placed only when the request carries NABL=1; otherwise the
                    // marker is removed.
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "A" || repType == "B")
                {
                    // A and B units share the blood-group template. The branch reads only the
                    // first matching row of Dt and prints one page per bill.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        // PDCODE in the unit holds the sub code after the rename, while Dt's
                        // PDCODE column still holds the main code. The filter therefore matches
                        // only where those two values are equal.
                        dtBloodGroup = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('A','B') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "' " + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtBloodGroup = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('A','B') " + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "BloodBroupDeterminationPrint.html");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    // The dedup check runs after the query and the template read, and it keys on
                    // BmcSlno alone. A second A or B unit of the same bill is skipped even when
                    // its code differs.
                    if (strBloodGroupBmcslnos.Contains(dtRep1.Rows[jj]["BMCSLNO"]))
                    {
                        continue;
                    }
                    else
                    {
                        strBloodGroupBmcslnos.Add(dtRep1.Rows[jj]["BMCSLNO"]);
                    }
                    // Only the first matching row feeds the code lists, so each list holds a
                    // single quoted value such as 'S1'.
                    Pdsubcode = Pdsubcode + "'" + dtBloodGroup.Rows[0]["pdsubcode"] + "',";
                    CtcBmcslno = CtcBmcslno + "'" + dtBloodGroup.Rows[0]["bmccnt"] + "',";
                    Pdcode = Pdcode + "'" + dtBloodGroup.Rows[0]["pdcode"] + "',";
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, Pdsubcode);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    // The unit's REPTYPE is passed as a char so that the blood-group helper can
                    // tell A from B.
                    DrawBloodGroupTest(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, Convert.ToChar(dtRep1.Rows[jj]["REPTYPE"]), ref fileData);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "C")
                {
                    // C units use the serology template and, like the next few branches, build the
                    // lists from the first matching row only.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtSerology = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('C') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "' " + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtSerology = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('C') " + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "SerologyPrint.html");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    Pdsubcode = Pdsubcode + "'" + dtSerology.Rows[0]["pdsubcode"] + "',";
                    CtcBmcslno = CtcBmcslno + "'" + dtSerology.Rows[0]["bmccnt"] + "',";
                    Pdcode = Pdcode + "'" + dtSerology.Rows[0]["pdcode"] + "',";
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, Pdsubcode);
                    DrawSerologyTest(ref fileData, rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    // Here the header markers and the style are replaced after the helpers run.
                    // The helpers therefore see the raw markers, unlike the normal-value page,
                    // where they are removed before PatientInformation.
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "D")
                {
                    // D units use the DCResultPrint template. The non-page-break filter joins the
                    // type and outlet conditions without a space, which DataTable filter syntax
                    // accepts after the closing parenthesis.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtDc = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('D') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "' " + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtDc = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('D')" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND  [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "DCResultPrint.html");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    Pdsubcode = Pdsubcode + "'" + dtDc.Rows[0]["pdsubcode"] + "',";
                    CtcBmcslno = CtcBmcslno + "'" + dtDc.Rows[0]["bmccnt"] + "',";
                    Pdcode = Pdcode + "'" + dtDc.Rows[0]["pdcode"] + "',";
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, Pdsubcode);
                    DrawDCResult(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "F")
                {
                    // F units filter Dt on its Pdsubcode column against the unit's PDCODE, which
                    // holds the sub code after the rename, so each unit matches the rows of one
                    // sub code.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtFreeForm = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('F') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "'" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [Pdsubcode]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtFreeForm = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('F')" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [Pdsubcode]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    // freeFormIndex selects which matching row this unit prints and wraps back to
                    // 0 when it passes the last row. Example: two F units each matching two rows
                    // print rows 0 and 1; a third matching only one row resets the index to 0.
                    if ((dtFreeForm.Rows.Count - 1) < freeFormIndex)
                    {
                        freeFormIndex = 0;
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "FreeFormPrint.html");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    Pdsubcode = Pdsubcode + "'" + dtFreeForm.Rows[freeFormIndex]["pdsubcode"] + "',";
                    CtcBmcslno = CtcBmcslno + "'" + dtFreeForm.Rows[freeFormIndex]["bmccnt"] + "',";
                    Pdcode = Pdcode + "'" + dtFreeForm.Rows[freeFormIndex]["pdcode"] + "',";
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, Pdsubcode);
                    DrawFreeFormResult(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                    // The index moves on only after a page is built, so the next F unit reads the
                    // next row of its own match set.
                    freeFormIndex++;
                }
                else if (repType == "G")
                {
                    // G units use the GttResultPrint.htm template and the first matching row only.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtGtt = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('G') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "'" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + "  AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtGtt = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('G')" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND  [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "GttResultPrint.htm");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    Pdsubcode = Pdsubcode + "'" + dtGtt.Rows[0]["pdsubcode"] + "',";
                    CtcBmcslno = CtcBmcslno + "'" + dtGtt.Rows[0]["bmccnt"] + "',";
                    Pdcode = Pdcode + "'" + dtGtt.Rows[0]["pdcode"] + "',";
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, Pdsubcode);
                    DrawGTTTest(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "H" || repType == "J" || repType == "K")
                {
                    // H, J and K units share the histopathology template, and the filter accepts
                    // any of the three types for the unit's code.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtHisto = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('H','J','K') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "'" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtHisto = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('H','J','K')" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "HistopathologyPrint.html");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    Pdsubcode = Pdsubcode + "'" + dtHisto.Rows[0]["pdsubcode"] + "',";
                    CtcBmcslno = CtcBmcslno + "'" + dtHisto.Rows[0]["bmccnt"] + "',";
                    Pdcode = Pdcode + "'" + dtHisto.Rows[0]["pdcode"] + "',";
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, Pdsubcode);
                    DrawHistopathologyresult(ref fileData, rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "L")
                {
                    // L units filter Dt on Pdsubcode like F units but always take the first row.
                    // This branch replaces no NABL marker.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtCulture = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('L') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "'" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [Pdsubcode]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtCulture = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('L')" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [Pdsubcode]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "CultureAndSensitivityPrint.html");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    Pdsubcode = Pdsubcode + "'" + dtCulture.Rows[0]["pdsubcode"] + "',";
                    CtcBmcslno = CtcBmcslno + "'" + dtCulture.Rows[0]["bmccnt"] + "',";
                    Pdcode = Pdcode + "'" + dtCulture.Rows[0]["pdcode"] + "',";
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, Pdsubcode);
                    DrawCultureResultTest(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "M")
                {
                    // M units filter on Pdsubcode and use the shared microbiologyIndex rotation in
                    // the same way F units use freeFormIndex.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtMicrobiology = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('M') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "'" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [Pdsubcode]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtMicrobiology = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "'  AND [REPTYPE]IN ('M') " + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [Pdsubcode]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    // Example: with one match row the index resets to 0 each time, and with three
                    // match rows successive M units use rows 0, 1 and 2.
                    if ((dtMicrobiology.Rows.Count - 1) < microbiologyIndex)
                    {
                        microbiologyIndex = 0;
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "MicrobiologyResultPrint.html");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    Pdsubcode = Pdsubcode + "'" + dtMicrobiology.Rows[microbiologyIndex]["pdsubcode"] + "',";
                    CtcBmcslno = CtcBmcslno + "'" + dtMicrobiology.Rows[microbiologyIndex]["bmccnt"] + "',";
                    Pdcode = Pdcode + "'" + dtMicrobiology.Rows[microbiologyIndex]["pdcode"] + "',";
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, Pdsubcode);
                    // The M branch fills the authorised block and the approving-doctor block,
                    // which receives the sub-code list, before the checked-by block and the
                    // microbiology results. Every other branch draws the results first.
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrowApprovedDoctorBasedOnUser(ref fileData, rowBmcslno, Pdsubcode);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawMicrobiologyTest(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                    // The microbiology index advances only after the page has been built, matching
                    // the F rotation above.
                    microbiologyIndex++;
                }
                else if (repType == "P")
                {
                    // P units build their lists from every matching row, so one page covers all
                    // the rows of this code.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtMicroscopy = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('P') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "'" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtMicroscopy = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('P')" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : " AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "MicroscopyResultPrint.html");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    for (int k1 = 0; k1 <= dtMicroscopy.Rows.Count - 1; k1++)
                    {
                        Pdsubcode = Pdsubcode + "'" + dtMicroscopy.Rows[k1]["pdsubcode"] + "',";
                        CtcBmcslno = CtcBmcslno + "'" + dtMicroscopy.Rows[k1]["bmccnt"] + "',";
                        Pdcode = Pdcode + "'" + dtMicroscopy.Rows[k1]["pdcode"] + "',";
                    }
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, Pdsubcode);
                    DrawMicroScopyTest(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "R")
                {
                    // R units use the formatted-form template, take the first matching row, and
                    // may carry a QR code.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtFormatted = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('R') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "'" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [Pdsubcode]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtFormatted = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('R')" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [Pdsubcode]='" + dtRep1.Rows[jj]["PDCODE"] + "' ").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "FormatedFormResultPrint.html");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    Pdsubcode = Pdsubcode + "'" + dtFormatted.Rows[0]["pdsubcode"] + "',";
                    CtcBmcslno = CtcBmcslno + "'" + dtFormatted.Rows[0]["bmccnt"] + "',";
                    Pdcode = Pdcode + "'" + dtFormatted.Rows[0]["pdcode"] + "',";
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, Pdsubcode);
                    DrawFormattedFormTest(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    // Here the approving-doctor helper receives the quoted main-code list, while
                    // the M branch passes sub codes.
                    DrowApprovedDoctorBasedOnUser(ref fileData, rowBmcslno, Pdcode);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    // Both values are cleared for each R page, so a hospital without a static
                    // address never reuses a link from an earlier unit.
                    qrLink = "";
                    strMultiIP = "";
                    // The hospital record is looked up by the session's hospital code; its
                    // MultiStaticIP field supplies the base of the QR link.
                    _Criteria = new Criteria();
                    _Criteria.Add("MH_Code", "=", Session["HoCode"], " ");
                    dtMH = new MultiHospitalBLL().RetrieveAsDt(_Criteria);
                    if (dtMH.Rows.Count > 0)
                    {
                        strMultiIP = dtMH.Rows[0]["MultiStaticIP"].ToString();
                    }

                    // A QR image is generated only when the hospital has a non-empty
                    // MultiStaticIP; otherwise the marker is simply removed.
                    if (strMultiIP != "")
                    {
                        // The link points back to this preview page with Page=APIQRview, the first
                        // row's code, the unit's bill, portrait mode, the session hospital and
                        // user codes and the current NABL flag.
                        qrLink = strMultiIP + "/LabResult/ResultPrintPreview.aspx?Page=APIQRview&Pdcode=" + dtFormatted.Rows[0]["pdcode"] + "&BmcSlno=" + dtRep1.Rows[jj]["bmcslno"] + "&Mode=P&HoCode=" + Session["HoCode"] + "&uscode=" + Session["usercode"] + "&NABL=" + Request["NABL"];
                        // The Session parameter is an HMAC-SHA256 value from _genFun over the
                        // code, bill, hospital code and user code joined without separators,
                        // produced with the given key name.
                        qrLink = qrLink + "&Session=" + _genFun.GetHMACSHA256(Convert.ToString(dtFormatted.Rows[0]["pdcode"]) + rowBmcslno + Session["HoCode"] + Session["usercode"], "ElAPISession", true);

                        // QRCoder encodes the link at error-correction level L, renders it at 2
                        // pixels per module and returns base64 PNG data. The data is embedded as a
                        // data URI, so the image travels inside the HTML.
                        qRCodeGen = new QRCoder.QRCodeGenerator();
                        qRCodeData = qRCodeGen.CreateQrCode(qrLink, QRCoder.QRCodeGenerator.ECCLevel.L);
                        qRCode = new QRCoder.Base64QRCode(qRCodeData);
                        strQRCode = qRCode.GetGraphic(2);
                        qrImageUrl = "data:image/png;base64," + strQRCode;
                        fileData = fileData.Replace("[QRCODE]", "<img class='clsimgQrcode' src='" + qrImageUrl + "'/>");
                    }
                    else
                    {
                        fileData = fileData.Replace("[QRCODE]", "");
                    }

                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "S")
                {
                    // S units gather every matching row, and PatientInformation receives an empty
                    // sub code for this page.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtStool = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('S') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "'" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtStool = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('S')" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "StoolResultPrint.html");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    for (int m = 0; m <= dtStool.Rows.Count - 1; m++)
                    {
                        Pdsubcode = Pdsubcode + "'" + dtStool.Rows[m]["pdsubcode"] + "',";
                        CtcBmcslno = CtcBmcslno + "'" + dtStool.Rows[m]["bmccnt"] + "',";
                        Pdcode = Pdcode + "'" + dtStool.Rows[m]["pdcode"] + "',";
                    }
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, "");
                    DrawStoolTest(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "U")
                {
                    // U units collect only sub codes and BmcCnt values, so Pdcode stays empty and
                    // the checked-by and authorised helpers receive an empty code list.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtUrine = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('U') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "'" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtUrine = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('U')" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "urineMicroResult.htm");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    for (int m = 0; m <= dtUrine.Rows.Count - 1; m++)
                    {
                        Pdsubcode = Pdsubcode + "'" + dtUrine.Rows[m]["pdsubcode"] + "',";
                        CtcBmcslno = CtcBmcslno + "'" + dtUrine.Rows[m]["bmccnt"] + "',";
                    }
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, "");
                    DrawUrineMicroResult(rowBmcslno, CtcBmcslno, Pdsubcode, ref fileData);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "Y")
                {
                    // Y units use TypeRHprint.htm and, like U units, leave Pdcode empty.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtTypeRh = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('Y') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "'" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtTypeRh = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('Y')" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "TypeRHprint.htm");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    for (int k = 0; k <= dtTypeRh.Rows.Count - 1; k++)
                    {
                        Pdsubcode = Pdsubcode + "'" + dtTypeRh.Rows[k]["pdsubcode"] + "',";
                        CtcBmcslno = CtcBmcslno + "'" + dtTypeRh.Rows[k]["bmccnt"] + "',";
                    }
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, "");
                    DrawTypeRHTest(rowBmcslno, CtcBmcslno, Pdsubcode, ref fileData);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "E")
                {
                    // E units filter on Pdsubcode like F and L units, but they gather every
                    // matching row and leave Pdcode empty.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtSemen = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('E') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "'" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [Pdsubcode]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtSemen = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('E')" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [Pdsubcode]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "SemenAnalysisResultPrint.htm");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    for (int n = 0; n <= dtSemen.Rows.Count - 1; n++)
                    {
                        Pdsubcode = Pdsubcode + "'" + dtSemen.Rows[n]["pdsubcode"] + "',";
                        CtcBmcslno = CtcBmcslno + "'" + dtSemen.Rows[n]["bmccnt"] + "',";
                    }
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, "");
                    DrawSemenAnalysisTest(rowBmcslno, CtcBmcslno, Pdsubcode, ref fileData);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else if (repType == "T")
                {
                    // T units use the cytology template, gather every matching row and leave
                    // Pdcode empty.
                    fileData = "";
                    if (Pagebrk == "Y")
                    {
                        dtCytology = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('T') AND [PGCODE]='" + dtRep1.Rows[jj]["pgcode"] + "'" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    else
                    {
                        dtCytology = Dt.Select("BMCSLNO='" + dtRep1.Rows[jj]["BMCSLNO"] + "' AND [REPTYPE]IN ('T')" + ((Information.IsDBNull(dtRep1.Rows[jj]["SMC_SLNO"])) ? "" : "AND SMC_SLNO='" + dtRep1.Rows[jj]["SMC_SLNO"] + "'") + " AND [PDCODE]='" + dtRep1.Rows[jj]["PDCODE"] + "'").CopyToDataTable();
                    }
                    dir = Server.MapPath("~") + "/LabResult/html/";
                    templateFile = new FileInfo(dir + "CytologyResultPrint.htm");
                    reader = templateFile.OpenText();
                    fileData = Server.HtmlDecode(reader.ReadToEnd());
                    reader.Close();
                    for (int l = 0; l <= dtCytology.Rows.Count - 1; l++)
                    {
                        Pdsubcode = Pdsubcode + "'" + dtCytology.Rows[l]["pdsubcode"] + "',";
                        CtcBmcslno = CtcBmcslno + "'" + dtCytology.Rows[l]["bmccnt"] + "',";
                    }
                    splitchar = ",".ToCharArray();
                    Pdsubcode = Pdsubcode.TrimEnd(splitchar);
                    CtcBmcslno = CtcBmcslno.TrimEnd(splitchar);
                    Pdcode = Pdcode.TrimEnd(splitchar);
                    PatientInformation(rowBmcslno, dtRep1.Rows[jj]["SMC_SLNO"] + "", ref fileData, "");
                    DrawCytologyTest(rowBmcslno, CtcBmcslno, Pdsubcode, ref fileData);
                    DrowPreliminaryCheckedBy(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    DrawAuthorizedData(rowBmcslno, CtcBmcslno, Pdcode, Pdsubcode, ref fileData);
                    fileData = fileData.Replace("[HeaderStart]", "");
                    fileData = fileData.Replace("[HeaderEnd]", "");
                    fileData = fileData.Replace("[Style]", "<style> #div1,.classbreak,.spnMethod,.spnRemarks,.InterPretationClass,.footertable { font-family: Arial, sans-serif !important;}.tableclass td{ font-family: Arial, sans-serif !important;} table td{font-family: Arial, sans-serif !important;}</style>");
                    if (HttpContext.Current.Request["NABL"] == "1")
                        fileData = fileData.Replace("[NABL]", "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />");
                    else
                        fileData = fileData.Replace("[NABL]", "");
                    Pdlitpage.Text = fileData;
                }
                else
                {
                    // A report type with no branch produces no page, but its bill has already been
                    // passed to the footer above.
                    continue;
                }
                // The finished HTML for this unit is captured as a string, so later edits to
                // Pdlitpage cannot alter pages already added.
                Pdlitpage.Text = fileData;
                pages.Add(Pdlitpage.Text);
            }
            // Pages are joined in the order they were added. PdfFooter.newPage and doc.NewPage are
            // called once per page so that the footer's page state follows the HTML pages.
            stPdPageContent = "";
            pageIndex = 0;
            foreach (string pageHtml_loopVariable in pages)
            {
                string pageHtml = pageHtml_loopVariable;
                PdfFooter.newPage(doc);
                // From the second page on, each element written exactly as class="tableclass" gets
                // an inline display:none, so that block shows only on the first page. Any other
                // spelling of the attribute is not matched.
                if (pageIndex > 0)
                {
                    pageHtml = pageHtml.Replace("class=\"tableclass\"", "class=\"tableclass\" style=\"display:none;\"");
                }
                stPdPageContent = stPdPageContent + pageHtml;
                doc.NewPage();
                pageIndex++;
            }
            // All pages go into the print area as one HTML string; the PDF document is not where
            // the output appears.
            PrintAreaDiv.InnerHtml = stPdPageContent;
            // With ExtPrint=Y the page prints itself immediately and returns before SetWidth is
            // queued.
            if (Request["ExtPrint"] == "Y")
            {
                RunScript("window.print();", false);
                return;
            }
            _genFun.RunScript(this, "SetWidth();", true);
        }
        catch (Exception ex)
        {
            // The log entry records the method name, the exception message and the raw request
            // URL, along with the exception object.
            _genFun.AddToLogFile("Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name
                + " , Exception: " + ex.Message +
                    " Exception Path : " + System.Web.HttpContext.Current.Request.RawUrl, ex, "", "");
            // The message is shown by removing the display style from divNoData. No partial page
            // content is written to PrintAreaDiv on failure.
            this.divNoData.InnerHtml = "The report could not be prepared.";
            this.divNoData.Style.Remove("display");
        }
    }
}
