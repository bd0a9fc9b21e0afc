/*
 * Fills one microbiology result section of an HTML report template by replacing bracketed
 * placeholders in _FileData with report data, then inserts the finished section into
 * _FileDataCombined at [Result]. The data comes from several LabResultBLL queries, all keyed by
 * the MRC_SLNO of the first master row: specimen and test details, the organism list, and
 * antibiotic sensitivities. The antibiotic part is built in two passes: a header table is written
 * into [AntibioticSensitivity], and its tbody carries a [MicrobiologyResult] placeholder that is
 * filled later with the rows. The layout comes from a print-format code taken from app settings or
 * per HoCode, and the signature lines come from the test groups' technicians.
 * BuildMicrobiologyPairRow formats the two-column label/value rows used by format "7".
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Net.Mail;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.html;
using System.IO;
using QRCoder;
using SautinSoft.RtfToHtml;
using System.Reflection;
using Microsoft.VisualBasic.CompilerServices;
using Cylaza.Sysatro.CAS.Domain;
using Cylaza.Sysatro.CAS.Core;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page {
    /// <summary>
    /// Works by repeated string.Replace on _FileData, so every placeholder that is not replaced
    /// stays in the output as literal text. Any exception inside the try block is logged and
    /// swallowed, so the caller gets a partly filled _FileData and _FileDataCombined keeps its
    /// [Result] placeholder.
    /// </summary>
    private void DrawMicrobiologyTestCombined(string bmcslno, string bmccnt, string mastpdcode, string pdcode, ref string _FileData, ref string _FileDataCombined) {
        // Number of organism rows with a non-null ORC_DESC; set only when the report is not the
        // single no-growth case, otherwise it stays 0. Format "4" uses it as its column count.
        int organismCount = 0;
        DataTable testGroups = new DataTable();
        DataTable masterData = new LabResultBLL().GetMasterDataForMicrobiologyPrint(bmcslno, bmccnt, pdcode, "");
        try {
            // When this setting is 1, the organism, growth and remarks lists are built as plain
            // ordered lists, and a result whose only organism code is "NGRO" is reduced to a
            // single Report row.
            int hideGrowthDetails = Conversions.ToInteger(ConfigurationManager.AppSettings["HideGrowthDetailsInMicrobiologyPrint"]);
            if (masterData != null && masterData.Rows.Count > 0) {
                if (masterData.Rows.Count > 0) {
                    DataRow master = masterData.Rows[0];
                    // Distinct (TESTGROUPNAME, LT_CODE) pairs; they are used only at the end, to
                    // look up a technician for each pair.
                    testGroups = new DataView(masterData).ToTable(true, "TESTGROUPNAME", "LT_CODE");
                    _FileData = _FileData.Replace("[TestName]", HttpUtility.HtmlEncode(Conversions.ToString(master["TESTNAME"])));
                    // Angle brackets are escaped first, and then the "^^" and "/^" markers become
                    // real superscript tags, so "10^^3/^" prints as 10<sup>3</sup> without the
                    // stored text adding other markup.
                    _FileData = _FileData.Replace("[InvestigationName]", master["MIC_DESC"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>"));
                    _FileData = _FileData.Replace("[SpecimenName]", master["SMC_DESC"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>"));
                    _FileData = _FileData.Replace("[LabNo]", master["MRC_LABNO"].ToString());
                    // When this setting is 1, the captions change: the smear row is labelled "Site
                    // of collection" and the remarks row "Note".
                    int remarksCaptionChange = Conversions.ToInteger(ConfigurationManager.AppSettings["ReamrksCaptnChange"]);
                    // Each optional field fills three placeholders: value, caption and colon cell.
                    // For a null field all three become empty, so the template row prints blank.
                    if (!(master["MRC_SMEAR"] is DBNull)) {
                        _FileData = _FileData.Replace("[GramStain]", FormatLesserGreaterSymbols(master["MRC_SMEAR"]));
                        _FileData = _FileData.Replace("[tdsmear]", remarksCaptionChange == 1 ? "Site of collection" : "Smear/Deposit");
                        _FileData = _FileData.Replace("[tdcolsmear]", ":");
                    } else {
                        _FileData = _FileData.Replace("[GramStain]", "");
                        _FileData = _FileData.Replace("[tdsmear]", "");
                        _FileData = _FileData.Replace("[tdcolsmear]", "");
                    }
                    if (!(master["MRC_FLUIDTYPE"] is DBNull)) {
                        _FileData = _FileData.Replace("[datafluidtype]", FormatLesserGreaterSymbols(master["MRC_FLUIDTYPE"]));
                        _FileData = _FileData.Replace("[tdfluidtype]", "Specimen Type");
                        _FileData = _FileData.Replace("[tdcolfluidtype]", ":");
                    } else {
                        _FileData = _FileData.Replace("[datafluidtype]", "");
                        _FileData = _FileData.Replace("[tdfluidtype]", "");
                        _FileData = _FileData.Replace("[tdcolfluidtype]", "");
                    }
                    if (!(master["MRC_REMARKS"] is DBNull)) {
                        // Ampersands are escaped before the angle brackets so the entities added
                        // in this step are not escaped twice.
                        string remarks = master["MRC_REMARKS"].ToString().Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>");
                        // Restores entities that were already in the stored text: a stored "&lt;5"
                        // becomes "&amp;lt;5" on the line above and goes back to "&lt;5" here.
                        remarks = remarks.Replace("&amp;lt;", "&lt;").Replace("&amp;gt;", "&gt;");
                        remarks = remarks.Replace("<br&nbsp;/>", "<br />");
                        // CRLF is replaced first, so a Windows line break gives one <br /> and not
                        // two.
                        remarks = remarks.Replace("\r\n", "<br />").Replace("\r", "<br />").Replace("\n", "<br />");
                        _FileData = _FileData.Replace("[Remarks]", remarks);
                        _FileData = _FileData.Replace("[tdrmrks]", remarksCaptionChange == 1 ? "Note" : "Remarks");
                        _FileData = _FileData.Replace("[tdcolrmrks]", ":");
                    } else {
                        _FileData = _FileData.Replace("[Remarks]", "");
                        _FileData = _FileData.Replace("[tdrmrks]", "");
                        _FileData = _FileData.Replace("[tdcolrmrks]", "");
                    }
                    if (!(master["MRC_CULTUREREPORT"] is DBNull)) {
                        _FileData = _FileData.Replace("[CultureReport]", HttpUtility.HtmlEncode(Conversions.ToString(master["MRC_CULTUREREPORT"])));
                        _FileData = _FileData.Replace("[tdCulturereport]", "Culture Report");
                        _FileData = _FileData.Replace("[tdcolCultureReport]", ":");
                    } else {
                        _FileData = _FileData.Replace("[CultureReport]", "");
                        _FileData = _FileData.Replace("[tdCulturereport]", "");
                        _FileData = _FileData.Replace("[tdcolCultureReport]", "");
                    }
                    // The status suffix is chosen in order: "P" is provisional, "N" is unverified,
                    // and otherwise a row already printed ("Y") in a print run where PrintStat is
                    // "D" gets "(DUPLICATE)", but only when ShowDuplicate is 1.
                    if (Convert.ToString(master["TSC_CHECKED"]) == "P") {
                        _FileData = _FileData.Replace("[TestGroup]", HttpUtility.HtmlEncode(Convert.ToString(master["TESTGROUPNAME"])) + "(PROVISIONAL RESULT)");
                    } else if (Convert.ToString(master["TSC_CHECKED"]) == "N") {
                        _FileData = _FileData.Replace("[TestGroup]", HttpUtility.HtmlEncode(Convert.ToString(master["TESTGROUPNAME"])) + "(UNVERIFIED RESULT)");
                    } else if (Convert.ToString(master["TSC_PRINTED"]) == "Y" && PrintStat == "D") {
                        int showDuplicate = Conversions.ToInteger(ConfigurationManager.AppSettings["ShowDuplicate"]);
                        if (showDuplicate == 1) {
                            _FileData = _FileData.Replace("[TestGroup]", HttpUtility.HtmlEncode(Convert.ToString(master["TESTGROUPNAME"])) + "(DUPLICATE)");
                        } else {
                            _FileData = _FileData.Replace("[TestGroup]", HttpUtility.HtmlEncode(Conversions.ToString(master["TESTGROUPNAME"])));
                        }
                    } else {
                        _FileData = _FileData.Replace("[TestGroup]", HttpUtility.HtmlEncode(Conversions.ToString(master["TESTGROUPNAME"])));
                    }
                }

                string noData = "<span class='nodata'>---</span>";
                string html = "";
                string growthHtml = "";
                string remarksHtml = "";
                // Organisms are fetched only for the first master row's serial number, even when
                // the master table has several rows.
                DataTable organismData = new LabResultBLL().GetOrganismDataForPrint(Conversions.ToString(masterData.Rows[0]["MRC_SLNO"]));
                bool noGrowthOnly = false;
                if (organismData != null && organismData.Rows.Count > 0) {
                    DataTable distinctGrowth = null;
                    // The distinct non-null (ORGCODE, GROWTH) set exists only when growth details
                    // are hidden, so the no-growth shortcut below can apply only in that mode.
                    if (hideGrowthDetails == 1) {
                        distinctGrowth = new DataView(new DataView(organismData).ToTable(true, "ORGCODE", "GROWTH"), "[ORGCODE] IS NOT NULL", "", DataViewRowState.CurrentRows).ToTable();
                    }
                    // Applies only when the one distinct organism code is "NGRO". The organism,
                    // growth and remarks lists are dropped, and their labels and every known
                    // sensitivity-code legend variant are removed from the template.
                    if (distinctGrowth != null && distinctGrowth.Rows.Count == 1 && Convert.ToString(distinctGrowth.Rows[0]["ORGCODE"]) == "NGRO") {
                        _FileData = _FileData.Replace("[Organisms]", "");
                        _FileData = _FileData.Replace("[Growth]", "");
                        _FileData = _FileData.Replace("[GrowthRemarks]", "");
                        _FileData = _FileData.Replace("<sup>*</sup><i><b>Sensitivity Code :- </b></i><b>R</b>-Resistive,<b>S</b>-Sensitive,<b>I</b>-Intermediate Sensitive.", "");
                        _FileData = _FileData.Replace("<sup>*</sup><i><b>Sensitivity Code :- </b></i><b>R</b>-Resistive,<b>S</b>-Sensitive,<b>MS</b>-Moderate Sensitive.", "");
                        _FileData = _FileData.Replace("<sup>*</sup><i><b>Sensitivity Code :- </b></i><b>R</b>-Resistive,<b>S</b>-Sensitive,<b>I/MS</b>-Moderate Sensitive.", "");
                        _FileData = _FileData.Replace("<sup>*</sup><i><b>Sensitivity Code :- </b></i><b>R</b>-Resistive,<b>S</b>-Sensitive,<b>I/MS</b>-Intermediate Sensitive.", "");
                        _FileData = _FileData.Replace("Organisms Isolated :", "");
                        _FileData = _FileData.Replace("Growth :", "");
                        _FileData = _FileData.Replace("Remarks :", "");
                        // A null growth value prints as the "---" no-data span; any other value is
                        // HTML-encoded.
                        object growthReport = distinctGrowth.Rows[0]["GROWTH"] is DBNull ? noData : HttpUtility.HtmlEncode(Convert.ToString(distinctGrowth.Rows[0]["GROWTH"]));
                        _FileData = _FileData.Replace("[GrowthReport]", "<tr><td style='text-align: left; vertical-align: top;'>Report</td><td style='width: 20px; text-align: center; vertical-align: top;'>:</td><td style='vertical-align: top;'>" + growthReport + "</td></tr>");
                        // Marks that the list placeholders are already handled, so the block below
                        // leaves them alone and organismCount stays 0.
                        noGrowthOnly = true;
                    } else {
                        // In hide mode the organism and remarks lists get no CSS class; in the
                        // other mode each list has its own class for styling.
                        if (hideGrowthDetails == 1) {
                            html = "<ol>";
                            growthHtml = "<ol class='olGrowth'>";
                            remarksHtml = "<ol>";
                        } else {
                            html = "<ol class='olOrganism'>";
                            growthHtml = "<ol class='olGrowth'>";
                            remarksHtml = "<ol class='olRemarks' >";
                        }
                        // Builds three parallel ordered lists with one item per organism row, so
                        // the organism, growth and remarks items stay in the same order.
                        foreach (DataRow organism in organismData.Rows) {
                            html += "<li>" + HttpUtility.HtmlEncode(Convert.ToString(organism["ORC_DESC"])) + "</li>";
                            // A DBNull code becomes null so the checks below can tell a missing
                            // organism from the "NGRO" code.
                            string orgCode = organism["ORGCODE"] is DBNull ? null : organism["ORGCODE"].ToString();
                            string growth;
                            // Growth text is chosen in this order: "NGRO" prints the no-data span
                            // in hide mode and nothing otherwise; a missing code prints nothing
                            // outside hide mode; a null growth prints the no-data span; any other
                            // value is bracket-escaped with "^^"/"/^" turned into superscript.
                            if (orgCode == "NGRO") {
                                growth = hideGrowthDetails == 1 ? noData : "";
                            } else if (orgCode == null && hideGrowthDetails != 1) {
                                growth = "";
                            } else if (organism["GROWTH"] is DBNull) {
                                growth = noData;
                            } else {
                                growth = organism["GROWTH"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>");
                            }
                            growthHtml += "<li>" + growth + "</li>";
                            // A null remark becomes a single space, so its list item still exists
                            // and keeps the lists lined up.
                            remarksHtml += "<li>" + (organism["GROWTH_REMARKS"] is DBNull ? " " : organism["GROWTH_REMARKS"].ToString().Replace("<", "&lt;").Replace(">", "&gt;")) + "</li>";
                        }
                        html += "</ol>";
                        growthHtml += "</ol>";
                        remarksHtml += "</ol>";
                    }
                }
                if (!noGrowthOnly) {
                    _FileData = _FileData.Replace("[Organisms]", html);
                    _FileData = _FileData.Replace("[Growth]", growthHtml);
                    // The remarks list counts as empty when it is blank or is exactly four blank
                    // items in an unclassed list (hide mode with four organisms and no remarks).
                    // Then the "Remarks :" label is removed, and the empty list is still inserted.
                    if (remarksHtml.Trim().Length == 0 || remarksHtml.Trim() == "<ol><li> </li><li> </li><li> </li><li> </li></ol>") {
                        _FileData = _FileData.Replace("Remarks :", "");
                    }
                    _FileData = _FileData.Replace("[GrowthRemarks]", remarksHtml);
                    // Counts organism rows that have a description; this is the organism column
                    // count for format "4".
                    organismCount = organismData.Select("[ORC_DESC] IS NOT NULL").Length;
                }

                // Resets html, which held the organism list, so it can collect the antibiotic rows
                // that later replace [MicrobiologyResult].
                html = "";
                DataTable antibioticData = new LabResultBLL().GetAntibioticsPrint(masterData.Rows[0]["MRC_SLNO"]);
                // An app-settings value overrides the format; when the key is absent, the format
                // is read for the session's HoCode.
                string printFormat = ConfigurationManager.AppSettings["MicroBiologyPrintFormat"];
                if (printFormat == null) {
                    printFormat = new LabResultBLL().GetMicTypeFormat(Conversions.ToString(Session["HoCode"]));
                }
                MicrobiologyResultMaster resultMaster = null;
                // The extra result-master record (stains, microscopy, per-organism agent flags) is
                // loaded only for format "7", the only branch that reads it.
                if (printFormat == "7") {
                    resultMaster = new LabResultBLL().GetExistingMicrobiologyResultType7(bmcslno, bmccnt, Conversions.ToString(masterData.Rows[0]["PD_CODE"]));
                }

                // Closes the header table that each format writes. Its tbody holds
                // [MicrobiologyResult], which is replaced near the end with the rows built in
                // html, so the header must be inserted before that replacement.
                string tableFooter = "<tbody>[MicrobiologyResult]</tbody> </table></div>";
                string titleHeader = "<div align='center'><b><i><u>ANTIBIOTIC SENSITIVITY</u></i></b></div><br /><div align='left'>";
                string firstCellOpen = "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>";
                string cellOpen = "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>";
                string emptyCell = "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                string rightBottomCell = "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>";
                string bottomCell = "<td style='border-bottom:1px solid #000;'>";

                // A null antibiotic table leaves [AntibioticSensitivity] in place. An empty table
                // removes it. A format code not handled below leaves it in place, and
                // [MicrobiologyResult] is replaced with an empty string.
                if (antibioticData != null) {
                    if (antibioticData.Rows.Count > 0) {
                        switch (printFormat) {
                        case "0":
                        case "1":
                        case "4": {
                            // Formats "0", "1" and "4" use two antibiotics per table row. Each
                            // half has a name, one sensitivity column per organism and a
                            // minimum-zone cell. Formats "0" and "1" always use 4 organism
                            // columns; format "4" uses organismCount.
                            int columns = printFormat == "4" ? organismCount : 4;
                            html = titleHeader;
                            html += "<table width='100%'  cellpadding='2' cellspacing='0'>";
                            html += "<tr>";
                            html += "<td style='border:1px solid #000;border-right:none;' rowspan='2'><b>Antibiotic</b></td>";
                            html += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;' colspan='" + columns + "' align='center'><b>Organism</b></td>";
                            html += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-left:1px solid #000;' rowspan='2'><b>Min. Zone</b></td>";
                            html += "<td style='border:1px solid #000;' rowspan='2'><b>Antibiotic</b></td>";
                            html += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;' colspan='" + columns + "' align='center'><b>Organism</b></td>";
                            html += "<td style='border:1px solid #000;' rowspan='2'><b>Min. Zone</b></td>";
                            html += "</tr>";
                            html += " <tr>";
                            // Numbers the organism columns 1..columns under each of the two
                            // "Organism" headings. The last number on each side gets a cell
                            // without a right border.
                            for (int side = 0; side < 2; side++) {
                                for (int number = 1; number <= columns; number++) {
                                    html += (number == columns ? bottomCell : rightBottomCell) + number + "</td>";
                                }
                            }
                            html += " </tr>";
                            html += tableFooter;
                            _FileData = _FileData.Replace("[AntibioticSensitivity]", html);
                            html = "";
                            // Sensitivity values are printed for up to 4 columns. For format "4"
                            // with more than 4 organisms this is 0, so those rows hold only the
                            // antibiotic name and minimum zone.
                            int sensitivityColumns = printFormat == "4" ? (organismCount <= 4 ? organismCount : 0) : 4;
                            // Steps two rows at a time. With 5 antibiotics the rows are (0,1),
                            // (2,3), (4, padding), and the missing right half is padded with 6
                            // empty cells (name, 4 sensitivities, minimum zone).
                            for (int i = 0; i < antibioticData.Rows.Count; i += 2) {
                                html += "<tr>";
                                for (int pair = 0; pair < 2; pair++) {
                                    if (i + pair >= antibioticData.Rows.Count) {
                                        for (int e = 0; e < 6; e++) {
                                            html += emptyCell;
                                        }
                                        // Leaves the pair loop at once, because only the last row
                                        // can be short.
                                        break;
                                    }
                                    DataRow antibiotic = antibioticData.Rows[i + pair];
                                    // The left half's first cell carries the left border of the
                                    // table.
                                    html += (pair == 0 ? firstCellOpen : cellOpen) + HttpUtility.HtmlEncode(Convert.ToString(antibiotic["ANC_DESC"])) + "</td>";
                                    for (int c = 1; c <= sensitivityColumns; c++) {
                                        // Format "1" right-aligns the sensitivity code to two
                                        // characters and adds the MIC value below it in small grey
                                        // italics when one exists. For example "S" prints as " S"
                                        // and "MS" stays "MS".
                                        if (printFormat == "1") {
                                            object mic = antibiotic["MRC_MIC" + c];
                                            html += cellOpen + HttpUtility.HtmlEncode(Microsoft.VisualBasic.Strings.Right(" " + antibiotic["MRC_SEN" + c], 2)) + (mic is DBNull ? "" : "<br /><span style='color: #ccc !important; font-style: italic;font-size:10px;'>" + HttpUtility.HtmlEncode(Convert.ToString(mic)) + "</span>") + "</td>";
                                        } else {
                                            html += cellOpen + HttpUtility.HtmlEncode(Convert.ToString(antibiotic["MRC_SEN" + c])) + "</td>";
                                        }
                                    }
                                    html += cellOpen + HttpUtility.HtmlEncode(Convert.ToString(antibiotic["ANC_MINIMUM"])) + "</td>";
                                }
                                html += "</tr>";
                            }
                            break;
                        }
                        case "2":
                        case "6": {
                            // Formats "2" and "6" show, for each of 4 organisms, a result and an
                            // MIC column, so each half has 8 value cells. Format "6" puts the MIC
                            // before the result, titles the block "MIC and Result" and leaves the
                            // sub-header labels blank.
                            bool micFirst = printFormat == "6";
                            string organismTitle = micFirst ? "MIC and Result" : "Organism";
                            html = titleHeader;
                            if (micFirst) {
                                html += "<table width='100%'  cellpadding='2' cellspacing='0' id='tblMicroAntibiotic'>";
                                html += "<tr>";
                                html += "<td style='border:1px solid #000;width:35%;white-space:nowap;' rowspan='3'  class='clsAnti'><b>Antibiotic</b></td>";
                            } else {
                                html += "<table width='100%'  cellpadding='2' cellspacing='0'>";
                                html += "<tr>";
                                html += "<td style='border:1px solid #000;width:13%;' rowspan='3'><b>Antibiotic</b></td>";
                            }
                            html += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='8'><b>" + organismTitle + "</b></td>";
                            if (micFirst) {
                                html += "<td style='border:1px solid #000;width:35%;white-space:nowap;' rowspan='3'  class='clsAnti'><b>Antibiotic</b></td>";
                            } else {
                                html += "<td style='border:1px solid #000;width:13%;' rowspan='3'><b>Antibiotic</b></td>";
                            }
                            html += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;text-align:center;' colspan='8' ><b>" + organismTitle + "</b></td>";
                            html += "</tr>";
                            html += " <tr>";
                            for (int side = 0; side < 2; side++) {
                                for (int number = 1; number <= 4; number++) {
                                    // The fourth organism number on the left side has no right
                                    // border, because the right half's Antibiotic cell draws that
                                    // line.
                                    if (side == 0 && number == 4) {
                                        html += "<td style='border-bottom:1px solid #000;text-align:center;' colspan='2'>4</td>";
                                    } else {
                                        html += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>" + number + "</td>";
                                    }
                                }
                            }
                            html += " </tr>";
                            html += " <tr>";
                            // Writes the third header row: a Result and an MIC cell (or two
                            // unlabelled cells in format "6") for each of the 8 organism slots;
                            // the widths differ between the two formats.
                            for (int column = 1; column <= 8; column++) {
                                if (micFirst) {
                                    html += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:10%;'></td>";
                                    if (column == 4) {
                                        html += "<td style='border-bottom:1px solid #000;white-space:nowrap;width:4%;'></td>";
                                    } else {
                                        html += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:4%;'></td>";
                                    }
                                } else {
                                    html += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:8%;'>Result</td>";
                                    if (column == 4) {
                                        html += "<td style='border-bottom:1px solid #000;width:7%;'>MIC</td>";
                                    } else if (column == 8) {
                                        html += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;width:7%;'>MIC</td>";
                                    } else {
                                        html += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:7%;'>MIC</td>";
                                    }
                                }
                            }
                            html += " </tr>";
                            html += tableFooter;
                            _FileData = _FileData.Replace("[AntibioticSensitivity]", html);
                            html = "";
                            for (int i = 0; i < antibioticData.Rows.Count; i += 2) {
                                html += "<tr>";
                                for (int pair = 0; pair < 2; pair++) {
                                    if (i + pair >= antibioticData.Rows.Count) {
                                        // A missing right-hand antibiotic is padded with 9 empty
                                        // cells: name plus 4 result/MIC pairs.
                                        for (int e = 0; e < 9; e++) {
                                            html += emptyCell;
                                        }
                                        break;
                                    }
                                    DataRow antibiotic = antibioticData.Rows[i + pair];
                                    if (micFirst) {
                                        // Format "6" adds the clsAntiDesc class to the name cells,
                                        // matching the clsAnti header cells.
                                        html += (pair == 0 ? "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'  class='clsAntiDesc'>" : "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;' class='clsAntiDesc'>") + HttpUtility.HtmlEncode(Convert.ToString(antibiotic["ANC_DESC"])) + "</td>";
                                    } else {
                                        html += (pair == 0 ? firstCellOpen : cellOpen) + HttpUtility.HtmlEncode(Convert.ToString(antibiotic["ANC_DESC"])) + "</td>";
                                    }
                                    for (int c = 1; c <= 4; c++) {
                                        object sensitivity = antibiotic["MRC_SEN" + c];
                                        object mic = antibiotic["MRC_MIC" + c];
                                        // "MS" is printed as "I" in these formats. The MIC is
                                        // escaped with numeric character references, and any
                                        // asterisk in it is printed as a superscript.
                                        string sensitivityCell = cellOpen + (sensitivity is DBNull ? "" : HttpUtility.HtmlEncode(sensitivity.ToString().Replace("MS", "I"))) + "</td>";
                                        string micCell = cellOpen + (mic is DBNull ? "" : mic.ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                        // The cell order depends on the format: MIC then result
                                        // for "6", result then MIC for "2".
                                        html += micFirst ? micCell + sensitivityCell : sensitivityCell + micCell;
                                    }
                                }
                                html += "</tr>";
                            }
                            break;
                        }
                        // Format "3" uses two antibiotics per row, each with a name and 4
                        // sensitivity cells and no MIC or zone, so a missing right half is padded
                        // with 5 cells.
                        case "3": {
                            html = titleHeader;
                            html += "<table width='100%'  cellpadding='3' cellspacing='0'>";
                            html += "<tr>";
                            html += "<td style='border:1px solid #000;border-right:none;' rowspan='2'><b>Antibiotic</b></td>";
                            html += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;' colspan='4' align='center'><b>Organism</b></td>";
                            html += "<td style='border:1px solid #000;' rowspan='2'><b>Antibiotic</b></td>";
                            html += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;' colspan='4' align='center'><b>Organism</b></td>";
                            html += "</tr>";
                            html += " <tr>";
                            for (int side = 0; side < 2; side++) {
                                for (int number = 1; number <= 3; number++) {
                                    html += rightBottomCell + number + "</td>";
                                }
                                // The fourth number on the right side also draws the table's outer
                                // right border.
                                html += side == 0 ? "<td style='border-bottom:1px solid #000;'>4</td>" : "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>4</td>";
                            }
                            html += " </tr>";
                            html += tableFooter;
                            _FileData = _FileData.Replace("[AntibioticSensitivity]", html);
                            html = "";
                            for (int i = 0; i < antibioticData.Rows.Count; i += 2) {
                                html += "<tr>";
                                for (int pair = 0; pair < 2; pair++) {
                                    if (i + pair >= antibioticData.Rows.Count) {
                                        for (int e = 0; e < 5; e++) {
                                            html += emptyCell;
                                        }
                                        break;
                                    }
                                    DataRow antibiotic = antibioticData.Rows[i + pair];
                                    html += (pair == 0 ? firstCellOpen : cellOpen) + HttpUtility.HtmlEncode(Convert.ToString(antibiotic["ANC_DESC"])) + "</td>";
                                    for (int c = 1; c <= 4; c++) {
                                        html += cellOpen + HttpUtility.HtmlEncode(Convert.ToString(antibiotic["MRC_SEN" + c])) + "</td>";
                                    }
                                }
                                html += "</tr>";
                            }
                            break;
                        }
                        case "7": {
                            // Format "7" depends on the user's LR menu rights. An empty rights
                            // table throws, and the outer catch logs it, so the rest of the
                            // report, including the technician lines and [Result], is not filled.
                            DataTable rights = new MenuBLL().GetUserMenuData(Conversions.ToString(HttpContext.Current.Session["HoCode"]), Conversions.ToString(HttpContext.Current.Session["UserCode"]), Conversions.ToString(HttpContext.Current.Session["UserName"]), "LR", "S", "");
                            if (rights.Rows.Count <= 0) {
                                throw new Exception("Unable to access rights");
                            }
                            // The antibiotic table is fetched again. Users with the
                            // ALLOW_TO_VIEW_HIDDEN_ANTIBIOTICS menu entry get the 'Y' variant and
                            // others get 'N'; the earlier GetAntibioticsPrint result is replaced.
                            if (rights.Select("CMENU_UNIQUEID='ALLOW_TO_VIEW_HIDDEN_ANTIBIOTICS'").Length > 0) {
                                antibioticData = new LabResultBLL().GetAntiBioticsPrintModified(masterData.Rows[0]["MRC_SLNO"], 'Y');
                            } else {
                                antibioticData = new LabResultBLL().GetAntiBioticsPrintModified(masterData.Rows[0]["MRC_SLNO"], 'N');
                            }
                            // This header is only an empty table shell. All format "7" content
                            // goes into the rows that later replace [MicrobiologyResult].
                            html += "<br /><br /><div align='center'>";
                            html += "<table width='100%' align='center'  cellpadding='2' cellspacing='0'>";
                            html += tableFooter;
                            _FileData = _FileData.Replace("[AntibioticSensitivity]", html);
                            html = "";
                            if (resultMaster != null) {
                                // The stain and microscopy box is added only when at least one of
                                // the eight descriptions is non-empty. BuildMicrobiologyPairRow
                                // then drops each pair that is fully empty.
                                if (!string.IsNullOrEmpty(resultMaster.FlouresantStainDesc) | !string.IsNullOrEmpty(resultMaster.SpecialStainDesc) | !string.IsNullOrEmpty(resultMaster.MicroscopyDesc) | !string.IsNullOrEmpty(resultMaster.PusCellsDesc) | !string.IsNullOrEmpty(resultMaster.EpithelialCellsDesc) | !string.IsNullOrEmpty(resultMaster.GramStainDesc) | !string.IsNullOrEmpty(resultMaster.ZiehlNeelsenDesc) | !string.IsNullOrEmpty(resultMaster.GradingDesc)) {
                                    html += "<tr>";
                                    html += "<td>";
                                    html += "<table width='100%' style='border:1px solid #000;margin-top:5px;'>";
                                    html += BuildMicrobiologyPairRow("<td >Flouresant Stain:</td>", "<td >", resultMaster.FlouresantStainDesc, "<td>Special Stain:</td>", "<td >", resultMaster.SpecialStainDesc);
                                    html += BuildMicrobiologyPairRow("<td>Microscopy:</td>", "<td >", resultMaster.MicroscopyDesc, "<td>Pus Cells:</td>", "<td >", resultMaster.PusCellsDesc);
                                    html += BuildMicrobiologyPairRow("<td>Epithelial Cells:</td>", "<td>", resultMaster.EpithelialCellsDesc, "<td>Gram Stain:</td>", "<td>", resultMaster.GramStainDesc);
                                    html += BuildMicrobiologyPairRow("<td>Ziehl Neelsen:</td>", "<td >", resultMaster.ZiehlNeelsenDesc, "<td>Grading:</td>", "<td >", resultMaster.GradingDesc);
                                    html += "</table>";
                                    html += "</td>";
                                    html += "</tr>";
                                }
                            }
                            // Organisms are reduced to distinct description/code/growth/remark
                            // combinations, so repeated rows for the same organism give one block.
                            DataTable distinctOrganisms = new DataView(organismData).ToTable(true, "ORC_DESC", "ORGCODE", "GROWTH", "GROWTH_REMARKS");
                            if (distinctOrganisms.Rows.Count > 0) {
                                html += "<tr>";
                                html += "<td>";
                                // The serial number goes up only for organisms that actually get a
                                // block, so the printed numbering has no gaps.
                                int serialNo = 1;
                                foreach (DataRow organism in distinctOrganisms.Rows) {
                                    // Single quotes are doubled for the DataTable.Select filter; a
                                    // code "A'B" becomes "A''B". A DBNull code becomes an empty
                                    // string, and the DBNull check below skips it.
                                    string orgCode = organism["ORGCODE"].ToString().Replace("'", "''");
                                    // An organism gets a block only when it has a non-null code
                                    // and at least one antibiotic row with that OR_CODE.
                                    if (antibioticData.Select("[OR_CODE] = '" + orgCode + "'").Length > 0 && !(organism["ORGCODE"] is DBNull)) {
                                        html += "<table width='100%' style='border:1px solid #000;margin-top:5px;'>";
                                        html += "<tr>";
                                        html += "<td style='width:40%;white-space:nowrap;'  ><b>" + serialNo + ".Organism:" + HttpUtility.HtmlEncode(Convert.ToString(organism["ORC_DESC"])) + "</b></td>";
                                        string growth;
                                        // Growth is "---" for "NGRO", a single space when null, or
                                        // the bracket-escaped text.
                                        if (organism["ORGCODE"].ToString() == "NGRO") {
                                            growth = noData;
                                        } else if (organism["GROWTH"] is DBNull) {
                                            growth = " ";
                                        } else {
                                            growth = organism["GROWTH"].ToString().Replace("<", "&lt;").Replace(">", "&gt;");
                                        }
                                        html += "<td nowrap style='width:30%'><b>Growth:" + growth + "</b></td>";
                                        string growthRemarks = "";
                                        if (!(organism["GROWTH_REMARKS"] is DBNull)) {
                                            growthRemarks = organism["GROWTH_REMARKS"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("\r\n", "<br/>").Replace("\n", "<br/>");
                                        }
                                        html += "<td style='width:30%' ><b>Remarks:" + growthRemarks + "</b></td>";
                                        html += "</tr>";
                                        html += "<tr><td style='border-bottom:1px solid #000' colspan='3'><b></b></td></tr>";
                                        html += "<tr>";
                                        html += "<td colspan='3' >";
                                        html += "<table width='100%'>";
                                        html += "<tr>";
                                        html += "<td  colspan='2' style='width:40%;white-space:nowrap;' ><b>Antibiotic</b></td>";
                                        html += "<td style='width:30%'><b>Interpretation</b></td>";
                                        // The MIC and "Zone of Inhibition" headings are added only
                                        // when at least one of this organism's antibiotics has a
                                        // first-column MIC or zone value.
                                        if (antibioticData.Select("[OR_CODE] = '" + orgCode + "' and [MRC_MIC1] IS NOT NULL").Length > 0) {
                                            html += "<td style='width:30%' ><b>MIC</b></td>";
                                        }
                                        if (antibioticData.Select("[OR_CODE] = '" + orgCode + "' and [MRN_ZONE1] IS NOT NULL").Length > 0) {
                                            html += "<td style='width:30%' ><b>Zone of Inhibition</b></td>";
                                        }
                                        html += "</tr>";
                                        foreach (DataRow antibiotic in antibioticData.Select("[OR_CODE] = '" + orgCode + "'")) {
                                            html += "<tr>";
                                            html += "<td  colspan='2' style='width:40%;white-space:nowrap;' >" + HttpUtility.HtmlEncode(Convert.ToString(antibiotic["ANC_DESC"])) + "</td>";
                                            html += "<td  style='width:30%' >";
                                            // The interpretation uses only the first sensitivity
                                            // column, trimmed and upper-cased. "S", "MS", "R" and
                                            // "DD" map to words; any other code leaves the cell
                                            // empty.
                                            switch (antibiotic["MRC_SEN1"].ToString().Trim().ToUpper()) {
                                            case "S":
                                                html += "SENSITIVE";
                                                break;
                                            case "MS":
                                                html += "INTERMEDIATE";
                                                break;
                                            case "R":
                                                html += "RESISTANT";
                                                break;
                                            case "DD":
                                                html += "SUSCEPTIBLE DOSE DEPENDENT";
                                                break;
                                            }
                                            html += "</td>";
                                            string measure = "";
                                            string unit = "";
                                            // Each row has one measure cell. A MIC value is
                                            // preferred and gets µg/ml; otherwise a zone value
                                            // with mm is used; with neither, the cell holds just a
                                            // non-breaking space.
                                            if (!(antibiotic["MRC_MIC1"] is DBNull)) {
                                                measure = antibiotic["MRC_MIC1"].ToString().Replace(">", "&gt;").Replace("<", "&lt;");
                                                unit = "µg/ml";
                                            } else if (!(antibiotic["MRN_ZONE1"] is DBNull)) {
                                                measure = antibiotic["MRN_ZONE1"].ToString().Replace(">", "&gt;").Replace("<", "&lt;");
                                                unit = "mm";
                                            }
                                            html += "<td style='width:30%' >" + measure + "&nbsp;" + unit + "</td>";
                                            html += "</tr>";
                                        }
                                        // Appends the resistance-mechanism rows of every agent
                                        // entry whose Organism matches this block's ORGCODE,
                                        // compared as strings.
                                        if (resultMaster != null && resultMaster.MicroAgentList != null && resultMaster.MicroAgentList.Count > 0) {
                                            foreach (MicroAgentDetails agent in resultMaster.MicroAgentList) {
                                                if (Convert.ToString(agent.Organism) == Convert.ToString(organism["ORGCODE"])) {
                                                    html += "<tr><td colspan='4'><b></b></td></tr>";
                                                    html += BuildMicrobiologyPairRow("<td>Beta-Lactamase:</td>", "<td >", agent.BetaLactamaseDesc, "<td>ESBL:</td>", "<td >", agent.ESBLDesc);
                                                    html += BuildMicrobiologyPairRow("<td>Probable Contaminant:</td>", "<td >", agent.ProbableContaminantDesc, "<td>VRE:</td>", "<td >", agent.VREDesc);
                                                    html += BuildMicrobiologyPairRow("<td>carbapenemase:</td>", "<td >", agent.CarbapenemaseDesc, "<td>AMP C:</td>", "<td >", agent.AMPCDesc);
                                                    html += BuildMicrobiologyPairRow("<td>Methicillin Resistance:</td>", "<td >", agent.MethicillinResistanceDesc, "<td>Metallobetalactamase:</td>", "<td >", agent.MetallobetalactamaseDesc);
                                                    // This finding spans the three remaining columns
                                                    // because it has no partner value.
                                                    if (!string.IsNullOrEmpty(agent.InducibleClindamycinResistanceDesc)) {
                                                        html += "<tr>";
                                                        html += "<td>Inducible Clindamycin Resistance:</td>";
                                                        html += "<td colspan='3'>" + agent.InducibleClindamycinResistanceDesc.Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                        html += "</tr>";
                                                    }
                                                }
                                            }
                                        }
                                        html += "</table>";
                                        html += "</td>";
                                        html += "</tr>";
                                        html += "</table>";
                                        serialNo++;
                                    }
                                }
                                html += "</td></tr>";
                            }
                            break;
                        }
                        case "8":
                        case "9": {
                            // Formats "8" and "9" use one antibiotic per row, with a column group
                            // for each organism that has a description. Format "8" has MIC,
                            // interpretation and zone per organism plus a trailing minimum-zone
                            // column; format "9" has only MIC and interpretation.
                            bool withZone = printFormat == "8";
                            int organismColumns = organismData.Select("[ORC_DESC] IS NOT NULL").Length;
                            string headerCellOpen = "<td style='border-bottom:1px solid #000;border-right:1px solid' align='center'>";
                            string valueCellOpen = "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>";
                            html += "<div align='left'>";
                            html += "<table width='100%'  cellpadding='2' cellspacing='0' >";
                            html += "<tr>";
                            html += "<td style='border-top:1px solid #000;border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid'  align='center'><b>Antibiotic</b></td>";
                            for (int i = 0; i < organismColumns; i++) {
                                html += "<td colspan='" + (withZone ? "3" : "2") + "' style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b> Organism " + (i + 1) + "</b></td>";
                            }
                            if (withZone) {
                                html += "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'> <b>Min.Zone </b></td>";
                            }
                            html += "</tr>";
                            html += "<tr> <td style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid' align='center'> </td> ";
                            for (int i = 0; i < organismColumns; i++) {
                                html += headerCellOpen + " <b>MIC </b> </td> ";
                                if (withZone) {
                                    html += headerCellOpen + " <b>Inpt. </b> </td>";
                                    html += headerCellOpen + " <b>Zone </b> </td>";
                                } else {
                                    html += headerCellOpen + " <b>Intp. </b> </td>";
                                }
                            }
                            // A final blank header cell closes the second header row; in format
                            // "9" there is no Min.Zone column above it.
                            html += headerCellOpen + " </td>";
                            html += "</tr>";
                            html += tableFooter;
                            _FileData = _FileData.Replace("[AntibioticSensitivity]", html);
                            html = "";
                            foreach (DataRow antibiotic in antibioticData.Rows) {
                                html += "<tr>";
                                html += "<td style='border-top:1px solid #000;border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid' align='left'>" + HttpUtility.HtmlEncode(antibiotic["ANC_DESC"].ToString()) + "</td>";
                                // Value cells are written only for 1 to 4 organisms, because the
                                // sensitivity, MIC and zone columns are named with suffixes 1 to
                                // 4. With more organisms each row holds only the antibiotic name.
                                if (organismColumns >= 1 && organismColumns <= 4) {
                                    for (int c = 1; c <= organismColumns; c++) {
                                        html += valueCellOpen + HttpUtility.HtmlEncode(antibiotic["MRC_MIC" + c].ToString()) + "</b></td> ";
                                        html += valueCellOpen + HttpUtility.HtmlEncode(antibiotic["MRC_SEN" + c].ToString()) + "</b></td> ";
                                        if (withZone) {
                                            html += valueCellOpen + HttpUtility.HtmlEncode(antibiotic["MRN_ZONE" + c].ToString()) + "</b></td> ";
                                        }
                                    }
                                    if (withZone) {
                                        html += valueCellOpen + HttpUtility.HtmlEncode(antibiotic["ANC_MINIMUM"].ToString()) + "</b></td> ";
                                    }
                                }
                                html += "</tr>";
                            }
                            break;
                        }
                        }
                    } else {
                        _FileData = _FileData.Replace("[AntibioticSensitivity]", "");
                    }
                }
                // Puts the antibiotic rows into the tbody placeholder that the chosen format's
                // header wrote into [AntibioticSensitivity].
                _FileData = _FileData.Replace("[MicrobiologyResult]", html);

                DataTable signatures = new LabResultBLL().GetLabTechnicianSignatures('L');
                DataTable technicians = new LabResultBLL().GetLabTechnician("", "");
                string technicianHtml = "";
                string qualification = "";
                string technicianName = "";
                string designation = "";
                // For each test group's technician, the names are joined with ", ". When a
                // signature row with DO_CODE equal to that technician's code exists, its image is
                // put in front of the name as an inline base64 PNG data URI.
                foreach (DataRow testGroup in testGroups.Rows) {
                    if (technicians != null) {
                        // Quotes are doubled for the Select filters; the escaped code is used for
                        // both the technician and the signature lookups.
                        string technicianCode = testGroup["LT_CODE"].ToString().Replace("'", "''");
                        DataRow[] technicianRows = technicians.Select("[LT_CODE]='" + technicianCode + "'");
                        if (technicianRows != null && technicianRows.Length > 0) {
                            // Name, qualification and designation are overwritten on each match,
                            // so the single-value placeholders show the last matched technician.
                            technicianName = HttpUtility.HtmlEncode(Conversions.ToString(technicianRows[0]["LTC_DESC"]));
                            qualification = technicianRows[0]["LTC_QUALIFICATION"] is DBNull ? "" : HttpUtility.HtmlEncode(technicianRows[0]["LTC_QUALIFICATION"].ToString());
                            designation = technicianRows[0]["LTC_DESG"] is DBNull ? "" : HttpUtility.HtmlEncode(technicianRows[0]["LTC_DESG"].ToString());
                            technicianHtml += technicianHtml.Length > 0 ? ", " : "";
                            if (signatures != null && signatures.Rows.Count > 0) {
                                DataRow[] signatureRows = signatures.Select("[DO_CODE]='" + technicianCode + "'");
                                if (signatureRows != null && signatureRows.Length > 0) {
                                    // The SIG column is cast directly to a byte array, which is
                                    // then base64-encoded for the img tag.
                                    byte[] signature = (byte[])signatureRows[0]["SIG"];
                                    technicianHtml += "<img src='data:image/png;base64," + Convert.ToBase64String(signature) + "'  height='50' /> <br/>";
                                }
                            }
                            technicianHtml += technicianName;
                        }
                    }
                }
                DataTable menuData = new MenuBLL().GetUserMenuData(Conversions.ToString(Session["HoCode"]), Conversions.ToString(Session["UserCode"]), Conversions.ToString(Session["UserName"]), "LR", "S", "");
                if (menuData != null) {
                    // Users whose menu lacks the SIGNATURE entry get only the last technician's
                    // name, with no images. A null menu table does the same, but an empty one
                    // keeps the signatures.
                    if (menuData.Rows.Count > 0 && menuData.Select("[CMENU_UNIQUEID]='SIGNATURE'").Length == 0) {
                        technicianHtml = technicianName;
                    }
                } else {
                    technicianHtml = technicianName;
                }
                _FileData = _FileData.Replace("[LabTechnician]", technicianHtml);
                _FileData = _FileData.Replace("[LabTechQualification]", qualification);
                _FileData = _FileData.Replace("[LabTechDesig]", designation);
                // Only now is the filled section copied into the combined document; string.Replace
                // fills every [Result] occurrence there.
                _FileDataCombined = _FileDataCombined.Replace("[Result]", _FileData);
            }
        } catch (Exception ex) {
            // The log entry holds the method name, the exception message and the request's raw
            // URL, and the exception is not rethrown.
            _genFun.AddToLogFile("Method : " + MethodBase.GetCurrentMethod().Name + " , Exception: " + ex.Message + " Exception Path : " + HttpContext.Current.Request.RawUrl, ex, "", "");
        }
    }

    /// <summary>
    /// Builds one table row of up to two label/value pairs and returns an empty string when both
    /// values are empty. Each non-empty value has its angle brackets escaped and is wrapped in the
    /// given opening cell. A missing pair becomes two empty cells after the present pair, so the
    /// present pair always sits on the left. For example, an empty first value and a second value
    /// "Positive" give the second label, "Positive", and then two empty cells.
    /// </summary>
    private static string BuildMicrobiologyPairRow(string firstLabelCell, string firstValueOpen, string firstValue, string secondLabelCell, string secondValueOpen, string secondValue) {
        string row = "";
        if (!string.IsNullOrEmpty(firstValue) | !string.IsNullOrEmpty(secondValue)) {
            row += "<tr>";
            if (!string.IsNullOrEmpty(firstValue)) {
                row += firstLabelCell;
                row += firstValueOpen + firstValue.Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
            }
            if (!string.IsNullOrEmpty(secondValue)) {
                row += secondLabelCell;
                row += secondValueOpen + secondValue.Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
            } else {
                row += "<td></td><td></td>";
            }
            if (string.IsNullOrEmpty(firstValue)) {
                row += "<td></td><td></td>";
            }
            row += "</tr>";
        }
        return row;
    }
}
