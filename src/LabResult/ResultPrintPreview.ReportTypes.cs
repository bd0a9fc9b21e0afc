/*
 * Renders the result section of the non-tabular report types. Most types only route to one of two
 * shared renderers: a parameter table for blood group, serology, GTT, stool, urine, semen and
 * similar, and plain paragraphs for free form, histopathology and cytology. Culture results build
 * their own organism and antibiotic table. Every path first calls DrawResultHeading, which fills
 * the test heading and technician placeholders and returns the test rows, and then fills [Result].
 * The page's template sets the layout around these rows.
 */
using System;
using System.Data;
using System.Web;
using Cylaza.Sysatro.CAS.Domain;
using Microsoft.VisualBasic;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    private void DrawBloodGroupTest(string bmcslno, string bmccnt, string pdcode, string pdsubcode, char repType, ref string _FileData)
    {
        DrawParameterResult(bmcslno, bmccnt, pdsubcode, ref _FileData);
    }

    private void DrawSerologyTest(ref string _FileData, string bmcslno, string bmccnt, string pdcode, string pdsubcode)
    {
        DrawParameterResult(bmcslno, bmccnt, pdsubcode, ref _FileData);
    }

    private void DrawDCResult(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData)
    {
        DrawParameterResult(bmcslno, bmccnt, pdsubcode, ref _FileData);
    }

    private void DrawFreeFormResult(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData)
    {
        DrawTextResult(bmcslno, bmccnt, pdsubcode, ref _FileData);
    }

    private void DrawGTTTest(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData)
    {
        DrawParameterResult(bmcslno, bmccnt, pdsubcode, ref _FileData);
    }

    private void DrawHistopathologyresult(ref string _FileData, string bmcslno, string bmccnt, string pdcode, string pdsubcode)
    {
        DrawTextResult(bmcslno, bmccnt, pdsubcode, ref _FileData);
    }

    private void DrawMicroScopyTest(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData)
    {
        DrawParameterResult(bmcslno, bmccnt, pdsubcode, ref _FileData);
    }

    private void DrawStoolTest(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData)
    {
        DrawParameterResult(bmcslno, bmccnt, pdsubcode, ref _FileData);
    }

    private void DrawUrineMicroResult(string bmcslno, string bmccnt, string pdsubcode, ref string _FileData)
    {
        DrawParameterResult(bmcslno, bmccnt, pdsubcode, ref _FileData);
    }

    private void DrawTypeRHTest(string bmcslno, string bmccnt, string pdsubcode, ref string _FileData)
    {
        DrawParameterResult(bmcslno, bmccnt, pdsubcode, ref _FileData);
    }

    private void DrawSemenAnalysisTest(string bmcslno, string bmccnt, string pdsubcode, ref string _FileData)
    {
        DrawParameterResult(bmcslno, bmccnt, pdsubcode, ref _FileData);
    }

    private void DrawCytologyTest(string bmcslno, string bmccnt, string pdsubcode, ref string _FileData)
    {
        DrawTextResult(bmcslno, bmccnt, pdsubcode, ref _FileData);
    }

    /// <summary>The organisms of a culture and the antibiotics tried on each, with their sensitivity, MIC and zone.</summary>
    private void DrawCultureResultTest(string bmcslno, string bmccnt, string pdcode, string pdsubcode, ref string _FileData)
    {
        // The heading is called only for its placeholders; its table of tests is not used here.
        DrawResultHeading(bmcslno, bmccnt, pdsubcode, ref _FileData);
        LabResultBLL bll = new LabResultBLL();
        // Only the first master row is used; with none, [Result] is emptied.
        DataTable master = bll.GetMasterDataForMicrobiologyPrint(bmcslno, bmccnt, pdsubcode, "");
        string html = "";
        if (master.Rows.Count > 0)
        {
            // The antibiotics of the whole culture are fetched once and then split by organism
            // below.
            DataTable antibiotics = bll.GetAntiBioticsPrintModified(master.Rows[0]["MRC_SLNO"], 'N');
            html += "<tr><td colspan='4'>" + HttpUtility.HtmlEncode(Convert.ToString(master.Rows[0]["MRC_CULTUREREPORT"])) + "</td></tr>";
            foreach (DataRow organism in bll.GetOrganismDataForPrint(Convert.ToString(master.Rows[0]["MRC_SLNO"])).Rows)
            {
                html += "<tr><td colspan='4' class='profilehead'><b>" + HttpUtility.HtmlEncode(Convert.ToString(organism["ORC_DESC"])) + "</b> " + HttpUtility.HtmlEncode(Convert.ToString(organism["GROWTH"])) + "</td></tr>";
                // A quote in the organism code is doubled so the filter stays valid: O'1 becomes
                // 'O''1'.
                foreach (DataRow antibiotic in antibiotics.Select("[OR_CODE]='" + Convert.ToString(organism["ORGCODE"]).Replace("'", "''") + "'"))
                {
                    html += "<tr><td>" + HttpUtility.HtmlEncode(Convert.ToString(antibiotic["ANC_DESC"])) + "</td><td>" + HttpUtility.HtmlEncode(Convert.ToString(antibiotic["MRC_SEN1"])) + "</td><td>"
                        + HttpUtility.HtmlEncode(Convert.ToString(antibiotic["MRC_MIC1"])) + "</td><td>" + HttpUtility.HtmlEncode(Convert.ToString(antibiotic["MRN_ZONE1"])) + "</td></tr>";
                }
            }
        }
        _FileData = _FileData.Replace("[Result]", html);
    }

    /// <summary>A parameter, its result, unit and range for each parameter of the tests: the report types that differ only by their template.</summary>
    private void DrawParameterResult(string bmcslno, string bmccnt, string pdsubcode, ref string _FileData)
    {
        // The tests give the heading and the remarks; the parameters come from a separate query.
        DataTable tests = DrawResultHeading(bmcslno, bmccnt, pdsubcode, ref _FileData);
        string html = "";
        foreach (DataRow row in new LabResultBLL().GetResultParameters(bmcslno, bmccnt, pdsubcode).Rows)
        {
            html += "<tr><td>" + HttpUtility.HtmlEncode(Convert.ToString(row["PARAMETER"])) + "</td><td><b>" + HttpUtility.HtmlEncode(Convert.ToString(row["RESULT"])) + "</b></td><td>"
                + HttpUtility.HtmlEncode(Convert.ToString(row["UNIT"])) + "</td><td>" + HttpUtility.HtmlEncode(Convert.ToString(row["REF_RANGE"])) + "</td></tr>";
        }
        // The remarks follow all parameter rows, one row for each test that has them.
        foreach (DataRow test in tests.Select("[REMARKS] IS NOT NULL"))
        {
            html += "<tr><td colspan='4'><span class='spnRemarks'>Remarks : " + HttpUtility.HtmlEncode(Convert.ToString(test["REMARKS"])) + "</span></td></tr>";
        }
        _FileData = _FileData.Replace("[Result]", html);
    }

    /// <summary>The text of a text report (free form, histopathology, cytology).</summary>
    private void DrawTextResult(string bmcslno, string bmccnt, string pdsubcode, ref string _FileData)
    {
        string html = "";
        foreach (DataRow test in DrawResultHeading(bmcslno, bmccnt, pdsubcode, ref _FileData).Rows)
        {
            // Line breaks are swapped after encoding, so the <br/> tags survive; the \r of "\r\n"
            // stays as whitespace.
            html += "<p>" + HttpUtility.HtmlEncode(Convert.ToString(test["RESULT"])).Replace("\n", "<br/>") + "</p>";
        }
        _FileData = _FileData.Replace("[Result]", html);
    }

    /// <summary>[TestGroup] and [TestName] of the tests, headed as the other types are, and their technicians; returns the tests.</summary>
    private DataTable DrawResultHeading(string bmcslno, string bmccnt, string pdsubcode, ref string _FileData)
    {
        DataTable tests = new LabResultBLL().GetNormalValueResult(bmcslno, bmccnt, pdsubcode);
        // With no tests, the empty row fills the heading placeholders with blanks, as in
        // PatientInformation.
        DataRow first = tests.Rows.Count > 0 ? tests.Rows[0] : tests.NewRow();
        // Only the first row sets the heading, so tests from other groups in the table get none.
        _FileData = _FileData.Replace("[TestGroup]", HttpUtility.HtmlEncode(GroupHeading(Convert.ToString(first["TESTGROUPNAME"]), Convert.ToString(first["TSC_CHECKED"]), Convert.ToString(first["TSC_PRINTED"]))));
        _FileData = _FileData.Replace("[TestName]", HttpUtility.HtmlEncode(Convert.ToString(first["PDC_DESC"])) + (Information.IsDBNull(first["METHOD"]) ? "" : "<br/><span class='spnMethod'>Method : " + HttpUtility.HtmlEncode(Convert.ToString(first["METHOD"])) + "</span>"));
        DrawTechnicians(new DataView(tests).ToTable(true, "LT_CODE"), ref _FileData);
        return tests;
    }
}
