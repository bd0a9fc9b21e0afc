/*
 * Renders the print modes other than reports straight into PrintAreaDiv: an index table of any
 * DataTable, HTML sample labels from a template, and a fixed-width text block of the same labels.
 * Both label modes go through SamplesOfBill, which keeps the bill's rows, groups them by sample
 * and shows the no-data message when none match. The text mode sets PrintAreaDiv only when it has
 * a label, and PrintIndex does so only when there are rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page
{
    /// <summary>The index sheet of the rows the calling screen handed over: one row a row, its columns as the table has them.</summary>
    private void PrintIndex(DataTable dtIndex)
    {
        if (dtIndex == null || dtIndex.Rows.Count == 0)
        {
            this.divNoData.Style.Remove("display");
            return;
        }
        string html = "<table class='indextable' width='100%' cellspacing='0' border='1'><tr>";
        foreach (DataColumn column in dtIndex.Columns)
        {
            html += "<th>" + HttpUtility.HtmlEncode(column.ColumnName) + "</th>";
        }
        html += "</tr>";
        foreach (DataRow row in dtIndex.Rows)
        {
            // Cells follow the column order of the header row; DBNull shows as an empty cell.
            html += "<tr>" + string.Concat(row.ItemArray.Select(value => "<td>" + HttpUtility.HtmlEncode(Convert.ToString(value)) + "</td>")) + "</tr>";
        }
        PrintAreaDiv.InnerHtml = html + "</table>";
    }

    private void PrintSample(DataTable dtSample, string billNo, string printStat)
    {
        PrintSampleLabels(dtSample, billNo, printStat, "SampleLabelPrint.html");
    }

    private void PrintSampleNew(DataTable dtSample, string billNo, string printStat)
    {
        PrintSampleLabels(dtSample, billNo, printStat, "SampleLabelPrintNew.html");
    }

    /// <summary>One label a sample of the bill, with its tests, from the template given.</summary>
    private void PrintSampleLabels(DataTable dtSample, string billNo, string printStat, string template)
    {
        string html = "";
        // Each distinct SampleNo gives one label; its header fields come from its first row and
        // its tests list the TestName of all its rows.
        foreach (var sample in SamplesOfBill(dtSample, billNo))
        {
            DataRow first = sample.First();
            // The template is read again for each label, so every label starts from fresh
            // placeholders.
            string label = ReadTemplate(template);
            foreach (string column in new[] { "PatientName", "PatientNo", "AgeSex", "BillNo", "SampleNo", "Specimen", "CollectedOn" })
            {
                label = label.Replace("[" + column + "]", HttpUtility.HtmlEncode(Convert.ToString(first[column])));
            }
            label = label.Replace("[Tests]", HttpUtility.HtmlEncode(string.Join(", ", sample.Select(r => Convert.ToString(r["TestName"])))));
            html += label.Replace("[Duplicate]", printStat == "D" ? "DUPLICATE" : "");
        }
        PrintAreaDiv.InnerHtml = html;
    }

    /// <summary>The labels of the bill as fixed-width plain text for a dot-matrix printer.</summary>
    private void SampleDosPrint(DataTable dtSample, string billNo, string printStat)
    {
        string text = "";
        foreach (var sample in SamplesOfBill(dtSample, billNo))
        {
            DataRow first = sample.First();
            if (printStat == "D")
            {
                text += "*** DUPLICATE ***\n";
            }
            // The name is padded and then cut to exactly 24 characters, so age and sex always
            // start in the same column; a 30-character name loses its last 6.
            text += Convert.ToString(first["PatientName"]).PadRight(24).Substring(0, 24) + " " + Convert.ToString(first["AgeSex"]) + "\n";
            text += ("Pt No : " + first["PatientNo"]).PadRight(24) + " Bill : " + first["BillNo"] + "\n";
            text += ("Sample: " + first["SampleNo"]).PadRight(24) + " " + first["Specimen"] + "\n";
            text += "Tests : " + string.Join(", ", sample.Select(r => Convert.ToString(r["TestName"]))) + "\n";
            text += "Coll. : " + first["CollectedOn"] + "\n" + new string('-', 40) + "\n";
        }
        // With no samples, PrintAreaDiv keeps its content; SamplesOfBill has already shown the
        // no-data message.
        if (text.Length > 0)
        {
            // The whole text is encoded, and the pre block keeps its spaces and line breaks.
            PrintAreaDiv.InnerHtml = "<pre class='dosprint'>" + HttpUtility.HtmlEncode(text) + "</pre>";
        }
    }

    /// <summary>The rows of the bill grouped by sample; none shows divNoData.</summary>
    private IGrouping<string, DataRow>[] SamplesOfBill(DataTable dtSample, string billNo)
    {
        // Bill numbers are compared as text, and GroupBy keeps samples in the order they first
        // appear.
        var samples = dtSample == null ? new IGrouping<string, DataRow>[0]
            : dtSample.AsEnumerable().Where(r => Convert.ToString(r["BillNo"]) == billNo).GroupBy(r => Convert.ToString(r["SampleNo"])).ToArray();
        if (samples.Length == 0)
        {
            this.divNoData.Style.Remove("display");
        }
        return samples;
    }
}
