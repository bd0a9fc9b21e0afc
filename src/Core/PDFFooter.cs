/*
 * An iTextSharp page-event helper that carries the report's bill table and footer switch. It
 * collects the distinct bill numbers added to it and counts the pages reported through newPage.
 */
using System.Collections.Generic;
using System.Data;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Cylaza.Sysatro.CAS.Core
{
    /// <summary>Page event of the result PDF: keeps the bills of the report and counts its pages.</summary>
    public class PDFFooter : PdfPageEventHelper
    {
        private readonly List<string> _bmcSlnos = new List<string>();

        public PDFFooter(DataTable bills, string showFooter)
        {
            Bills = bills;
            ShowFooter = showFooter;
        }

        public DataTable Bills { get; private set; }
        public string ShowFooter { get; private set; }
        public int Pages { get; private set; }

        public void AddBmcSlnos(string bmcSlno)
        {
            // Keeps the first-seen order and drops repeats, so adding "A", "B", "A" leaves A, B.
            if (!_bmcSlnos.Contains(bmcSlno)) _bmcSlnos.Add(bmcSlno);
        }

        public void newPage(Document doc)
        {
            // Pages goes up by one on each call, with no other effect.
            Pages++;
        }
    }
}
