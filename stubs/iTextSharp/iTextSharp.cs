// Stand-in for iTextSharp (not served by NuGet here): the page makes a Document and a PdfWriter on
// Response.OutputStream but never opens the document, so nothing is ever written. Called members only.
using System;
using System.Collections.Generic;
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
        private readonly Dictionary<string, string> _info = new Dictionary<string, string>();

        public Document(Rectangle pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            PageSize = pageSize;
            MarginLeft = marginLeft;
            MarginRight = marginRight;
            MarginTop = marginTop;
            MarginBottom = marginBottom;
        }

        public Rectangle PageSize { get; private set; }
        public float MarginLeft { get; private set; }
        public float MarginRight { get; private set; }
        public float MarginTop { get; private set; }
        public float MarginBottom { get; private set; }
        public bool IsOpen { get; private set; }
        public int PageNumber { get; private set; }

        public bool SetPageSize(Rectangle pageSize)
        {
            PageSize = pageSize;
            return true;
        }

        public bool AddAuthor(string author) { return AddHeader("Author", author); }
        public bool AddSubject(string subject) { return AddHeader("Subject", subject); }
        public bool AddTitle(string title) { return AddHeader("Title", title); }
        public bool AddProducer() { return AddHeader("Producer", "iTextSharp stand-in"); }
        public bool AddCreationDate() { return AddHeader("CreationDate", DateTime.Now.ToString("yyyyMMddHHmmss")); }

        public bool AddHeader(string name, string content)
        {
            _info[name] = content;
            return true;
        }

        // A new page only counts once the document is open; this stand-in never opens one.
        public bool NewPage()
        {
            if (!IsOpen) return false;
            PageNumber++;
            return true;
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
