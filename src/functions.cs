/*
 * Static helpers for folders and files, the export path built from INI settings, and the
 * conversion of Word's saved HTML to XHTML with HtmlAgilityPack and XmlWriter. Also maps file
 * extensions to media types and gives the MD5 hex digest used for cache folder names.
 * htmlFile2xhtml walks the parsed tree recursively through WriteXhtml, which decides node by node
 * what is kept.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using HtmlAgilityPack;

namespace eEditor
{
    class functions
    {
        [DllImport("kernel32.dll")]
        public static extern int LoadLibrary(string lpLibFileName);
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(int hModule, string lpProcName);
        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(int hModule);

        /// <summary>
        /// Directory.CreateDirectory also makes any missing parent folders.
        /// </summary>
        public static void CreateDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>True when the file is absent or could be deleted.</summary>
        public static bool DeleteFileSuccess(string file)
        {
            // Exceptions from a locked or protected file are swallowed; the final existence check
            // turns them into false.
            try
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            catch
            {
            }
            return !File.Exists(file);
        }

        /// <summary>The output folder (My Documents when the set one is gone) and a name by the SaveFileName setting.</summary>
        public static string getOutputFilename(string title, string creator, string type)
        {
            string outpath = Globals.ThisAddIn.readIni("config", "OUTPath");
            // An unset OUTPath reads as "", which never exists, so it also falls back.
            if (!Directory.Exists(outpath))
            {
                outpath = eCore_Converter.MyDocumentspath;
            }
            string name = title + "-" + creator;
            string saveFileName = Globals.ThisAddIn.readIni("config", "SaveFileName");
            // Example: title "Dune", creator "Herbert" and type "epub" give
            // <outpath>\Dune-Herbert.epub under any other setting. "yy-mm-dd-hh" gives a two-digit
            // year, month, day and 24-hour hour instead.
            if (saveFileName == "yy-mm-dd-hh")
            {
                name = DateTime.Now.ToString("yy-MM-dd-HH");
            }
            else if (saveFileName == "the same as \"word file name\"")
            {
                name = Path.GetFileNameWithoutExtension(Globals.ThisAddIn.Application.ActiveDocument.Name);
            }
            return outpath + "\\" + name + "." + type;
        }

        /// <summary>Word's HTML as well-formed XHTML, written to xhtml and returned.</summary>
        public static string htmlFile2xhtml(string html, string xhtml)
        {
            HtmlDocument doc = new HtmlDocument();
            doc.Load(html, Encoding.UTF8);
            StringBuilder sb = new StringBuilder();
            // The declaration is left out and prepended by hand, since a writer into a
            // StringBuilder would declare utf-16.
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                w.WriteStartElement("html", "http://www.w3.org/1999/xhtml");
                // Takes the children of the html element, or of the whole document when there is
                // none. Comments and the doctype are dropped, because WriteXhtml handles only text
                // and element nodes.
                foreach (HtmlNode n in (doc.DocumentNode.SelectSingleNode("//html") ?? doc.DocumentNode).ChildNodes)
                {
                    WriteXhtml(w, n);
                }
                w.WriteFullEndElement();
            }
            string result = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + sb;
            File.WriteAllText(xhtml, result);
            return result;
        }

        private static void WriteXhtml(XmlWriter w, HtmlNode n)
        {
            // Text is de-entitized because XmlWriter escapes it again; without this, &amp; would
            // come out as &amp;amp;.
            if (n.NodeType == HtmlNodeType.Text)
            {
                w.WriteString(HtmlEntity.DeEntitize(n.InnerText));
            }
            else if (n.NodeType == HtmlNodeType.Element && n.Name.IndexOf(':') < 0)
            {
                // Only elements without a prefix reach here; prefixed ones are dropped together
                // with all their content.
                w.WriteStartElement(n.Name, "http://www.w3.org/1999/xhtml");
                foreach (HtmlAttribute a in n.Attributes)
                {
                    // Prefixed names, xmlns and names that are not valid XML are left out, since
                    // the writer could reject them or clash with the namespace it writes itself.
                    if (a.Name.IndexOf(':') < 0 && a.Name != "xmlns" && XmlReader.IsName(a.Name))
                    {
                        w.WriteAttributeString(a.Name, HtmlEntity.DeEntitize(a.Value));
                    }
                }
                if (n.Name == "style")
                {
                    // Word keeps its style sheet inside an HTML comment.
                    w.WriteString(n.InnerHtml.Replace("<!--", "").Replace("-->", ""));
                }
                else
                {
                    foreach (HtmlNode c in n.ChildNodes)
                    {
                        WriteXhtml(w, c);
                    }
                }
                // Only these void elements close as <br />; all others get a full end tag, so an
                // empty paragraph stays <p></p>.
                if (n.Name == "br" || n.Name == "img" || n.Name == "hr" || n.Name == "meta" || n.Name == "link")
                {
                    w.WriteEndElement();
                }
                else
                {
                    w.WriteFullEndElement();
                }
            }
        }

        public static string ext_to_mediaType(string name)
        {
            // Matched case-insensitively; e.g. "Cover.JPG" gives image/jpeg, and an unknown
            // extension gives application/octet-stream.
            switch (Path.GetExtension(name).ToLower())
            {
                case ".html":
                case ".htm":
                case ".xhtml":
                    return "application/xhtml+xml";
                case ".css":
                    return "text/css";
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".png":
                    return "image/png";
                case ".gif":
                    return "image/gif";
                case ".svg":
                    return "image/svg+xml";
                case ".ncx":
                    return "application/x-dtbncx+xml";
                default:
                    return "application/octet-stream";
            }
        }

        public static string md5(string text)
        {
            using (MD5 m = MD5.Create())
            {
                // Gives 32 lowercase hex digits. cache.init names a document's cache folder with
                // it, so one full path always maps to the same folder.
                return BitConverter.ToString(m.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
            }
        }
    }
}
