// Stand-in for Microsoft Word's object model (Microsoft.Office.Interop.Word), which needs Word
// itself. Only the members that WordMate calls. A document is a file: .htm/.html (its body kept as
// HTML) or .txt (a paragraph a line); FullName gives the path with Windows' backslashes, as Word does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// These enums carry only a few of Word's members, with Word's own numbers; any other value
    /// Word has gets no name here.
    /// </summary>
    public enum WdViewType { wdPrintView = 3, wdReadingView = 7 }
    public enum WdSaveFormat { wdFormatText = 2, wdFormatHTML = 8, wdFormatFilteredHTML = 10, wdFormatPDF = 17 }
    public enum WdSaveOptions { wdDoNotSaveChanges = 0 }
    public enum WdExportFormat { wdExportFormatPDF = 17 }
    public enum WdExportOptimizeFor { wdExportOptimizeForPrint = 0 }
    public enum WdExportRange { wdExportAllDocument = 0 }
    public enum WdExportItem { wdExportDocumentContent = 0 }
    public enum WdExportCreateBookmarks { wdExportCreateWordBookmarks = 2 }

    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);

    public class View { public WdViewType Type = WdViewType.wdPrintView; }

    public class Window
    {
        public bool DocumentMap;
        public View View = new View();
    }

    public class Application
    {
        internal readonly List<Document> open = new List<Document>();
        public Documents Documents { get; }
        public Selection Selection { get; }
        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;

        public Application()
        {
            Documents = new Documents(this);
            Selection = new Selection(this);
        }

        /// <summary>
        /// With no document open this gives null, and ActiveWindow null too, where Word throws a
        /// COM error.
        /// </summary>
        public Document ActiveDocument => open.Count > 0 ? open[open.Count - 1] : null;
        public Window ActiveWindow => ActiveDocument?.ActiveWindow;

        internal void RaiseOpen(Document doc) => DocumentOpen?.Invoke(doc);

        internal bool RaiseBeforeSave(Document doc)
        {
            bool saveAsUI = false, cancel = false;
            // A handler that sets SaveAsUI gets no Save As dialog here, as it would in Word; only
            // Cancel is read.
            DocumentBeforeSave?.Invoke(doc, ref saveAsUI, ref cancel);
            return !cancel;
        }

        internal bool RaiseBeforeClose(Document doc)
        {
            bool cancel = false;
            DocumentBeforeClose?.Invoke(doc, ref cancel);
            return !cancel;
        }

        /// <summary>
        /// SaveChanges is ignored and nothing is saved or asked: the open documents are just
        /// dropped, where Word saves or prompts as SaveChanges says.
        /// </summary>
        public void Quit(object SaveChanges = null)
        {
            open.Clear();
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            Quit();
        }
    }

    public class Documents
    {
        private readonly Application app;
        internal Documents(Application app) { this.app = app; }

        public Document Open(object FileName, object ConfirmConversions = null, object ReadOnly = null)
        {
            // ConfirmConversions and ReadOnly are ignored, so a document opened read-only can
            // still be saved over, unlike in Word.
            Document doc = new Document(app, Document.Real(FileName));
            app.open.Add(doc);
            app.RaiseOpen(doc);
            return doc;
        }

        public Document Open(object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            return Open(FileName);
        }
    }

    public class Selection
    {
        private readonly Application app;
        internal Selection(Application app) { this.app = app; }

        /// <summary>Appends the file's body to the active document: .htm/.html/.xhtml as HTML, anything else as text.</summary>
        public void InsertFile(string FileName)
        {
            string path = Document.Real(FileName);
            string folder = Path.GetDirectoryName(path);
            string body = Document.ReadBody(path);
            body = Regex.Replace(body, Document.ImageSource, m => m.Groups[1].Value + Path.Combine(folder, WebUtility.UrlDecode(m.Groups[2].Value)) + "\"", RegexOptions.IgnoreCase);
            // The file goes at the end of the document's body, not at the selection as in Word.
            app.ActiveDocument.Body += body;
        }
    }

    public class Document
    {
        internal const string ImageSource = "(<img[^>]*?src=\")([^\"]+)\"";
        private readonly Application app;
        private string path;
        private readonly string style;
        internal string Body;
        public Window ActiveWindow { get; } = new Window();

        internal Document(Application app, string path)
        {
            this.app = app;
            this.path = Path.GetFullPath(path);
            Body = ReadBody(path);
            Match m = Regex.Match(IsHtml(path) ? File.ReadAllText(path) : "", "<style[^>]*>(.*?)</style>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            style = m.Success ? m.Groups[1].Value : "<!-- p { margin: 0 0 0.5em 0; } -->";
        }

        internal static string Real(object file) => ((string)file).Replace('\\', '/');
        private static bool IsHtml(string file) => Regex.IsMatch(file, @"\.x?html?$", RegexOptions.IgnoreCase);

        internal static string ReadBody(string file)
        {
            string text = File.ReadAllText(file);
            if (IsHtml(file))
            {
                Match m = Regex.Match(text, "<body[^>]*>(.*)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                return m.Success ? m.Groups[1].Value : text;
            }
            StringBuilder sb = new StringBuilder();
            foreach (string line in text.Replace("\r", "").Split('\n'))
            {
                if (line.Length > 0) sb.Append("<p>" + WebUtility.HtmlEncode(line) + "</p>\n");
            }
            return sb.ToString();
        }

        /// <summary>The full path, every separator after the root a backslash.</summary>
        public string FullName => path.Substring(0, 1) + path.Substring(1).Replace('/', '\\');
        public string Name => Path.GetFileName(path);

        public void Save()
        {
            if (app.RaiseBeforeSave(this)) Write(path, IsHtml(path) ? WdSaveFormat.wdFormatHTML : WdSaveFormat.wdFormatText);
        }

        public void SaveAs(object FileName, object FileFormat = null)
        {
            string file = Path.GetFullPath(Real(FileName));
            WdSaveFormat format = FileFormat is WdSaveFormat f ? f : (IsHtml(file) ? WdSaveFormat.wdFormatHTML : WdSaveFormat.wdFormatText);
            Write(file, format);
            if (format != WdSaveFormat.wdFormatPDF) path = file;
        }

        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport,
            WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item,
            bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags,
            bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr)
        {
            // Every argument but the file name is ignored, OpenAfterExport and the range among
            // them, and the PDF holds only the plain text lines, without images or formatting,
            // unlike Word's export of the laid-out pages.
            Write(Path.GetFullPath(Real(OutputFileName)), WdSaveFormat.wdFormatPDF);
        }

        public void Close(object SaveChanges = null)
        {
            // SaveChanges is ignored and a close never saves, where Word saves or prompts for
            // changes as SaveChanges says.
            if (app.RaiseBeforeClose(this)) app.open.Remove(this);
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            Close();
        }

        /// <summary>The document's text, a paragraph a line.</summary>
        internal string Text()
        {
            string text = Regex.Replace(Body, @"\s+", " ");
            text = Regex.Replace(text, @"</(p|h\d|div|li|tr)>|<br[^>]*>", "\n", RegexOptions.IgnoreCase);
            return WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Replace("\u00a0", " ");
        }

        private void Write(string file, WdSaveFormat format)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            if (format == WdSaveFormat.wdFormatPDF)
            {
                Pdf.Write(file, Text());
            }
            else if (format == WdSaveFormat.wdFormatHTML || format == WdSaveFormat.wdFormatFilteredHTML)
            {
                string body = Body;
                if (file != path)
                {
                    // As Word does, the images the page shows go into "<name>_files" beside it.
                    string files = Path.GetFileNameWithoutExtension(file) + "_files";
                    string folder = Path.GetDirectoryName(path);
                    body = Regex.Replace(body, ImageSource, m =>
                    {
                        string image = Path.Combine(folder, WebUtility.UrlDecode(m.Groups[2].Value));
                        if (!File.Exists(image)) return m.Value;
                        Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(file), files));
                        File.Copy(image, Path.Combine(Path.GetDirectoryName(file), files, Path.GetFileName(image)), true);
                        return m.Groups[1].Value + files + "/" + Path.GetFileName(image) + "\"";
                    }, RegexOptions.IgnoreCase);
                }
                File.WriteAllText(file, "<html>\n<head>\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\n<title>"
                    + WebUtility.HtmlEncode(Path.GetFileNameWithoutExtension(file)) + "</title>\n<style>" + style + "</style>\n</head>\n<body>\n" + body + "</body>\n</html>\n");
            }
            else
            {
                File.WriteAllText(file, Text());
            }
        }
    }

    /// <summary>A PDF of plain text lines, in Helvetica, as many pages as the lines need.</summary>
    internal static class Pdf
    {
        internal static void Write(string file, string text)
        {
            List<string> lines = new List<string>();
            foreach (string para in text.Split('\n'))
            {
                string rest = para.Trim();
                do
                {
                    int cut = rest.Length <= 90 ? rest.Length : Math.Max(rest.LastIndexOf(' ', 90), 1);
                    lines.Add(rest.Substring(0, cut));
                    rest = rest.Substring(cut).TrimStart();
                } while (rest.Length > 0);
            }
            List<string> objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            StringBuilder kids = new StringBuilder();
            for (int start = 0; start < lines.Count; start += 50)
            {
                StringBuilder content = new StringBuilder("BT /F1 11 Tf 14 TL 56 790 Td\n");
                for (int i = start; i < Math.Min(start + 50, lines.Count); i++)
                {
                    content.Append("(" + lines[i].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T*\n");
                }
                content.Append("ET");
                objects.Add("<< /Length " + Encoding.GetEncoding(1252).GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + objects.Count + " 0 R >>");
                kids.Append(objects.Count + " 0 R ");
            }
            objects[1] = "<< /Type /Pages /Kids [" + kids + "] /Count " + (objects.Count - 3) / 2 + " >>";
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            StringBuilder xref = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            Encoding latin = Encoding.GetEncoding(1252);
            for (int i = 0; i < objects.Count; i++)
            {
                xref.Append(latin.GetByteCount(pdf.ToString()).ToString("D10") + " 00000 n \n");
                pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            int at = latin.GetByteCount(pdf.ToString());
            pdf.Append(xref + "trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + at + "\n%%EOF\n");
            File.WriteAllBytes(file, latin.GetBytes(pdf.ToString()));
        }
    }
}
