/*
 * Builds one continuous HTML report per patient from a table of result rows.
 * PrintMethodforCombined groups the rows by patient and fills one combined template's header for
 * each. It then splits that patient's rows into sections and passes each to DrawCombinedSection.
 * DrawCombinedSection loads the section template for the row's report type, cuts out that
 * template's own header and fills it through the type's Draw method. The "[Result]" marker in the
 * combined string works as an append cursor: each section is written in front of it and the marker
 * is kept, so sections come out in order, and the marker is removed only after the patient's last
 * section.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    /// <summary>All results in Dt as one continuous report per patient: the patient header once, then a section per result group,
    /// in the order PrintMethodMobile uses, each built by its type's Draw method from its template.</summary>
    private void PrintMethodforCombined(DataTable Dt, string PrintStat)
    {
        // With no rows, the no-data div is shown by removing its inline display style, and the
        // print area is left unchanged.
        if (Dt.Rows.Count == 0)
        {
            this.divNoData.Style.Remove("display");
            return;
        }
        // Collects one filled combined template per patient, joined in grouping order.
        string report = "";
        // Grouping by PT_NO gives a patient a single header, even when the rows carry several
        // BmcSlno values.
        foreach (var patient in Dt.AsEnumerable().GroupBy(r => Convert.ToString(r["PT_NO"])))
        {
            string combined = ReadTemplate("CombinedResultPrint.html");
            // The header is filled from the first row's BmcSlno only, so other bills of the same
            // patient do not change the header.
            PatientInformation(Convert.ToString(patient.First()["BmcSlno"]), "", ref combined, "");
            // The header markers are only deleted here, so the header text stays; the section
            // templates have their header block cut out instead.
            combined = combined.Replace("[HeaderStart]", "").Replace("[HeaderEnd]", "").Replace("[Style]", "");
            // The NABL logo is added only when the request value NABL is exactly "1"; otherwise
            // the marker becomes empty.
            combined = combined.Replace("[NABL]", Request["NABL"] == "1" ? "<img src='" + ResolveUrl("~/LabResult/Img/Lab-NABL.jpg") + "' />" : "");
            var sections = patient.GroupBy(r => new
            {
                BmcSlno = Convert.ToString(r["BmcSlno"]),
                RepType = Convert.ToString(r["REPTYPE"]),
                Key = "NXI".Contains(Convert.ToString(r["REPTYPE"])) ? Convert.ToString(r["SMC_SLNO"]) : Convert.ToString(r["BmcCnt"]) + "|" + Convert.ToString(r["PDSUBCODE"])
            }).OrderBy(g => g.Key.RepType).ThenBy(g => g.Key.BmcSlno);
            foreach (var section in sections)
            {
                // Builds quoted, de-duplicated lists for the Draw methods. For example, rows with
                // BmcCnt 1, 1 and 2 give "'1','2'".
                string bmccnt = string.Join(",", section.Select(r => "'" + r["BmcCnt"] + "'").Distinct());
                string pdcode = string.Join(",", section.Select(r => "'" + r["PDCODE"] + "'").Distinct());
                string pdsubcode = string.Join(",", section.Select(r => "'" + r["PDSUBCODE"] + "'").Distinct());
                DrawCombinedSection(section.Key.RepType, section.Key.BmcSlno, bmccnt, pdcode, pdsubcode, section.ToList(), ref combined);
            }
            // Removes the append cursor once every section of this patient is in place.
            report += combined.Replace("[Result]", "");
        }
        PrintAreaDiv.InnerHtml = report;
        // Registers the client-side SetWidth call so it runs after the page renders.
        _genFun.RunScript(this, "SetWidth();", true);
    }

    private string ReadTemplate(string name)
    {
        // Templates are read from LabResult/html under the application root and HTML-decoded, so
        // entities stored in the file become literal characters before the placeholders are
        // replaced.
        return Server.HtmlDecode(File.ReadAllText(Server.MapPath("~") + "/LabResult/html/" + name));
    }

    /// <summary>The template of each report type, as PrintMethodMobile opens them (microbiology: the combined section).</summary>
    private static readonly Dictionary<string, string> SectionTemplates = new Dictionary<string, string>
    {
        { "N", "NormalValueResultPrint.html" }, { "X", "NormalValueResultPrint.html" }, { "I", "NormalValueResultPrint.html" },
        { "A", "BloodBroupDeterminationPrint.html" }, { "B", "BloodBroupDeterminationPrint.html" }, { "C", "SerologyPrint.html" },
        { "D", "DCResultPrint.html" }, { "F", "FreeFormPrint.html" }, { "G", "GttResultPrint.htm" }, { "H", "HistopathologyPrint.html" },
        { "J", "HistopathologyPrint.html" }, { "K", "HistopathologyPrint.html" }, { "L", "CultureAndSensitivityPrint.html" },
        { "M", "MicrobiologyCombinedPrint.html" }, { "P", "MicroscopyResultPrint.html" }, { "R", "FormatedFormResultPrint.html" },
        { "S", "StoolResultPrint.html" }, { "U", "urineMicroResult.htm" }, { "Y", "TypeRHprint.htm" }, { "E", "SemenAnalysisResultPrint.htm" },
        { "T", "CytologyResultPrint.htm" }
    };

    /// <summary>One section of the combined report: the type's template without its header, filled by the type's Draw method and the signatures.</summary>
    private void DrawCombinedSection(string repType, string bmcslno, string bmccnt, string pdcode, string pdsubcode, List<DataRow> rows, ref string combined)
    {
        // A report type with no entry in SectionTemplates produces no section and leaves the
        // combined string unchanged.
        if (!SectionTemplates.ContainsKey(repType))
        {
            return;
        }
        string section = ReadTemplate(SectionTemplates[repType]);
        // Removes everything from the start of "[HeaderStart]" through the end of "[HeaderEnd]".
        // For example, with the markers at 10 and 200, headerEnd is 211 and Remove(10, 201) is
        // called, so the patient header is not repeated inside each section.
        int headerStart = section.IndexOf("[HeaderStart]");
        int headerEnd = section.IndexOf("[HeaderEnd]") + "[HeaderEnd]".Length;
        section = section.Remove(headerStart, headerEnd - headerStart).Replace("[Style]", "").Replace("[NABL]", "").Replace("[QRCODE]", "");
        // The preliminary-check and authorization placeholders are filled before the type-specific
        // drawing runs.
        DrowPreliminaryCheckedBy(bmcslno, bmccnt, pdcode, pdsubcode, ref section);
        DrawAuthorizedData(bmcslno, bmccnt, pdcode, pdsubcode, ref section);
        switch (repType)
        {
            case "N":
            case "X":
            case "I":
                // Each row becomes one InterpretationList entry carrying its own PDSUBCODE,
                // PDCODE, BmcCnt and InterPrint values, which DrawTest receives alongside the lab
                // parameters.
                var interpretations = rows.Select(r => new Cylaza.Sysatro.CAS.Core.InterpretationList(Convert.ToString(r["PDSUBCODE"]), Convert.ToString(r["PDCODE"]),
                    bmcslno, Convert.ToString(r["BmcCnt"]), Convert.ToString(r["InterPrint"]))).ToList();
                // Lab parameters are looked up by the session's HoCode and LbCode; their
                // CheckedUserForMacineResultPrint value is passed to the signature step below.
                var labParameter = new Cylaza.Sysatro.CAS.Domain.LabResultBLL().GetLabParameter(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["LbCode"]));
                DrawTest(bmcslno, bmccnt, pdcode, pdsubcode, ref section, interpretations, labParameter);
                section = section.Replace("[GroupInterpretation]", "");
                DrawSignatureForNormalValue(bmcslno, bmccnt, pdcode, pdsubcode, ref section, labParameter.CheckedUserForMacineResultPrint);
                break;
            case "A":
            case "B":
                // repType[0] passes the letter A or B as a char.
                DrawBloodGroupTest(bmcslno, bmccnt, pdcode, pdsubcode, repType[0], ref section);
                break;
            case "C":
                DrawSerologyTest(ref section, bmcslno, bmccnt, pdcode, pdsubcode);
                break;
            case "D":
                DrawDCResult(bmcslno, bmccnt, pdcode, pdsubcode, ref section);
                break;
            case "F":
                DrawFreeFormResult(bmcslno, bmccnt, pdcode, pdsubcode, ref section);
                break;
            case "G":
                DrawGTTTest(bmcslno, bmccnt, pdcode, pdsubcode, ref section);
                break;
            case "H":
            case "J":
            case "K":
                DrawHistopathologyresult(ref section, bmcslno, bmccnt, pdcode, pdsubcode);
                break;
            case "L":
                DrawCultureResultTest(bmcslno, bmccnt, pdcode, pdsubcode, ref section);
                break;
            case "M":
                // Microbiology adds its own "[Result]" to the section and returns early, skipping
                // the shared insertion at the end. The combined string changes here only through
                // DrawMicrobiologyTestCombined, which receives it by reference.
                DrowApprovedDoctorBasedOnUser(ref section, bmcslno, pdsubcode);
                section += "[Result]";
                DrawMicrobiologyTestCombined(bmcslno, bmccnt, pdcode, pdsubcode, ref section, ref combined);
                return;
            case "P":
                DrawMicroScopyTest(bmcslno, bmccnt, pdcode, pdsubcode, ref section);
                break;
            case "R":
                DrawFormattedFormTest(bmcslno, bmccnt, pdcode, pdsubcode, ref section);
                // For this type the approver is looked up with the pdcode list rather than
                // pdsubcode.
                DrowApprovedDoctorBasedOnUser(ref section, bmcslno, pdcode);
                break;
            case "S":
                DrawStoolTest(bmcslno, bmccnt, pdcode, pdsubcode, ref section);
                break;
            case "U":
                DrawUrineMicroResult(bmcslno, bmccnt, pdsubcode, ref section);
                break;
            case "Y":
                DrawTypeRHTest(bmcslno, bmccnt, pdsubcode, ref section);
                break;
            case "E":
                DrawSemenAnalysisTest(bmcslno, bmccnt, pdsubcode, ref section);
                break;
            case "T":
                DrawCytologyTest(bmcslno, bmccnt, pdsubcode, ref section);
                break;
        }
        // Inserts the section in front of the cursor and writes the cursor back after it, so the
        // next section follows this one.
        combined = combined.Replace("[Result]", section + "[Result]");
    }
}
