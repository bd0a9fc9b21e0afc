// Stand-in for SautinSoft.RtfToHtml (not served by NuGet here): converts RTF to a whole HTML document,
// a <style type=...> block in the head and the text in the <body>, handing the work to RtfPipe.
namespace SautinSoft.RtfToHtml
{
    public class RtfToHtml
    {
        public string ConvertString(string rtf)
        {
            string body = RtfPipe.Rtf.ToHtml(rtf ?? "");
            return "<html><head><style type=\"text/css\">p{margin:0;}</style></head><body>" + body + "</body></html>";
        }
    }
}
