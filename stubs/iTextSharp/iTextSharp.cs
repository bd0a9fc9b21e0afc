// Stand-in for iTextSharp (not served by NuGet here): the page makes a Document and a PdfWriter on
// Response.OutputStream but never opens the document, so nothing is ever written. Called members only.
using System.IO;

namespace iTextSharp.text
{
    public class Rectangle
    {
        public Rectangle(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; private set; }
        public float Height { get; private set; }

        public Rectangle Rotate()
        {
            return new Rectangle(Height, Width);
        }
    }

    public static class PageSize
    {
        public static readonly Rectangle A4 = new Rectangle(595, 842);
    }

    public class Document
    {
        public Document(Rectangle pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            PageSize = pageSize;
        }

        public Rectangle PageSize { get; private set; }
        public bool IsOpen { get; private set; }

        public bool SetPageSize(Rectangle pageSize)
        {
            PageSize = pageSize;
            return true;
        }

        // The document information of a document that is never written is kept nowhere.
        public bool AddAuthor(string author) { return true; }
        public bool AddSubject(string subject) { return true; }
        public bool AddTitle(string title) { return true; }
        public bool AddProducer() { return true; }
        public bool AddCreationDate() { return true; }
        public bool AddHeader(string name, string content) { return true; }

        // A new page only counts once the document is open; this stand-in never opens one.
        public bool NewPage()
        {
            return IsOpen;
        }
    }
}

namespace iTextSharp.text.pdf
{
    using iTextSharp.text;

    public interface IPdfPageEvent
    {
        void OnEndPage(PdfWriter writer, Document document);
    }

    public class PdfPageEventHelper : IPdfPageEvent
    {
        public virtual void OnEndPage(PdfWriter writer, Document document) { }
    }

    public class PdfWriter
    {
        private PdfWriter(Document document, Stream os)
        {
            Document = document;
            OutputStream = os;
        }

        public Document Document { get; private set; }
        public Stream OutputStream { get; private set; }
        public IPdfPageEvent PageEvent { get; set; }

        public static PdfWriter GetInstance(Document document, Stream os)
        {
            return new PdfWriter(document, os);
        }
    }
}

namespace iTextSharp.text.html
{
    // The page names this namespace in a using line; nothing of it is called.
    public static class HtmlTags
    {
    }
}
