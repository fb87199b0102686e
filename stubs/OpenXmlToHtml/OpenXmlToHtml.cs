// Stand-in for Codeuctivity.OpenXmlToHtml (not served): a small real .docx to HTML converter that keeps
// the text of each paragraph of word/document.xml.
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Codeuctivity.OpenXmlToHtml
{
    public class OpenXmlToHtml
    {
        static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        public Task<Stream> ConvertToHtmlAsync(Stream sourceOpenXml)
        {
            XDocument document;
            using (var archive = new ZipArchive(sourceOpenXml, ZipArchiveMode.Read, true))
            using (var part = archive.GetEntry("word/document.xml").Open())
            {
                document = XDocument.Load(part);
            }

            var html = new StringBuilder("<html><body>");
            // Styles, images and table layout are dropped here, unlike the library, which renders
            // them into the HTML.
            foreach (var paragraph in document.Descendants(W + "p"))
            {
                var text = string.Concat(paragraph.Descendants(W + "t").Select(t => t.Value));
                html.Append("<p>").Append(WebUtility.HtmlEncode(text)).Append("</p>");
            }
            html.Append("</body></html>");

            return Task.FromResult<Stream>(new MemoryStream(Encoding.UTF8.GetBytes(html.ToString())));
        }
    }
}
