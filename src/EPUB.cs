/*
 * Builds an EPUB 2 book as loose files under FilePath, and also unpacks existing books there. Init
 * and the writers join FilePath directly to relative paths, so it ends with a separator. Before
 * building, Init empties the folder, writes mimetype and container.xml and starts the OPF and NCX
 * in memory. WriteWordToEpubObj, InsertCss, InsertHtml and SetCover then add files and manifest
 * entries through AddItem, and WriteOpfContent and WriteNcx serialize the two documents. ReadEpub
 * also wipes the folder and swaps in the OPF it finds, leaving the NCX as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Word = Microsoft.Office.Interop.Word;

namespace eEditor
{
    /// <summary>
    /// A book's workspace under FilePath: mimetype, META-INF\container.xml and OEBPS with the pages,
    /// images, stylesheet, the OPF and the NCX, both kept in memory until written.
    /// </summary>
    public class EPUB
    {
        /// <summary>
        /// The XHTML namespace is mapped to the prefix x for XPath and used for new page elements;
        /// NCX elements are created in their namespace so they serialize without an empty xmlns.
        /// </summary>
        private const string xhtmlns = "http://www.w3.org/1999/xhtml";
        private const string ncxns = "http://www.daisy.org/z3986/2005/ncx/";
        public string FilePath;
        /// <summary>
        /// The OPF's name without extension; container.xml points to it, so it must be set before
        /// Init.
        /// </summary>
        public string OpsFileName = "content";
        public string Title;
        public string Creator = Environment.UserName;
        public string Language = "en";
        /// <summary>
        /// ReadEpub replaces this with the loaded package; plain-name lookups such as //item and
        /// itemref depend on it having no default namespace.
        /// </summary>
        private XmlDocument opf = new XmlDocument();
        private XmlDocument ncx = new XmlDocument();

        public void Init()
        {
            // Example: an active document named Book.docx gives the title Book.
            Title = Path.GetFileNameWithoutExtension(Globals.ThisAddIn.cche.ActiveDocument.Name);
            if (Directory.Exists(FilePath))
            {
                // The whole workspace is wiped, so files from an earlier build or import do not
                // carry over.
                Directory.Delete(FilePath, true);
            }
            functions.CreateDirectory(FilePath + "META-INF");
            functions.CreateDirectory(FilePath + "OEBPS\\Text");
            functions.CreateDirectory(FilePath + "OEBPS\\Images");
            functions.CreateDirectory(FilePath + "OEBPS\\Styles");
            // WriteAllText without an encoding writes UTF-8 with no byte order mark, so the file
            // holds just the media type.
            File.WriteAllText(FilePath + "mimetype", "application/epub+zip");
            File.WriteAllText(FilePath + "META-INF\\container.xml", "<?xml version=\"1.0\"?>\n<container version=\"1.0\" xmlns=\"urn:oasis:names:tc:opendocument:xmlns:container\"><rootfiles><rootfile full-path=\"OEBPS/"
                + OpsFileName + ".opf\" media-type=\"application/oebps-package+xml\"/></rootfiles></container>");
            // The package's namespace is put in when the OPF is written, so items made with
            // CreateElement("item") belong to it.
            opf.LoadXml("<package version=\"2.0\" unique-identifier=\"BookId\"><metadata xmlns:dc=\"http://purl.org/dc/elements/1.1/\" xmlns:opf=\"http://www.idpf.org/2007/opf\">"
                + "<dc:title/><dc:creator opf:role=\"aut\"/><dc:language/><dc:identifier id=\"BookId\">urn:uuid:" + Guid.NewGuid() + "</dc:identifier></metadata>"
                + "<manifest><item id=\"ncx\" href=\"toc.ncx\" media-type=\"application/x-dtbncx+xml\"/></manifest><spine toc=\"ncx\"/></package>");
            // dtb:uid stays empty until WriteNcx copies the OPF identifier into it; that
            // identifier is a new GUID on each Init.
            ncx.LoadXml("<ncx xmlns=\"" + ncxns + "\" version=\"2005-1\"><head><meta name=\"dtb:uid\" content=\"\"/></head><docTitle><text/></docTitle><navMap/></ncx>");
        }

        public XmlNode manifest()
        {
            return opf.GetElementsByTagName("manifest")[0];
        }

        public XmlDocument getopfxml()
        {
            return opf;
        }

        public XmlDocument getncxml()
        {
            return ncx;
        }

        /// <summary>
        /// Adds one manifest entry per href: a second call with the same href does nothing, even
        /// with a different id, and ids are not checked. The media type comes from
        /// functions.ext_to_mediaType applied to the href.
        /// </summary>
        private void AddItem(string href, string id)
        {
            foreach (XmlElement n in manifest().ChildNodes)
            {
                if (n.GetAttribute("href") == href)
                {
                    return;
                }
            }
            XmlElement item = opf.CreateElement("item");
            item.SetAttribute("href", href);
            item.SetAttribute("id", id);
            item.SetAttribute("media-type", functions.ext_to_mediaType(href));
            manifest().AppendChild(item);
        }

        /// <summary>
        /// Exports the saved document as HTML through a second Word, so the open one keeps its name,
        /// and takes the exported images into OEBPS\Images.
        /// </summary>
        public void WriteWordToEpubObj(Word.Document doc, string filesfoldname, string htmlfilename)
        {
            Word.Application app = new Word.Application();
            // The file on disk is opened read-only, so the export reflects the last save.
            Word.Document copy = app.Documents.Open(doc.FullName, ReadOnly: true);
            copy.SaveAs(htmlfilename, Word.WdSaveFormat.wdFormatFilteredHTML);
            copy.Close(Word.WdSaveOptions.wdDoNotSaveChanges);
            app.Quit();
            // If the given folder does not exist, the folder beside the HTML file is used:
            // C:\t\book.html gives C:\t\book_files. If neither exists, no images are copied.
            string files = Directory.Exists(filesfoldname) ? filesfoldname : htmlfilename.Substring(0, htmlfilename.LastIndexOf('.')) + "_files";
            foreach (string image in Directory.Exists(files) ? Directory.GetFiles(files) : new string[0])
            {
                // Existing images are overwritten, and the file name serves as the manifest id.
                File.Copy(image, FilePath + "OEBPS\\Images\\" + Path.GetFileName(image), true);
                AddItem("Images/" + Path.GetFileName(image), Path.GetFileName(image));
            }
        }

        /// <summary>
        /// The input must be well-formed XML with elements in the XHTML namespace; XPath has no
        /// default namespace, so queries use the prefix x.
        /// </summary>
        private static XmlDocument LoadXhtml(string xhtml, out XmlNamespaceManager ns)
        {
            XmlDocument page = new XmlDocument();
            page.LoadXml(xhtml);
            ns = new XmlNamespaceManager(page.NameTable);
            ns.AddNamespace("x", xhtmlns);
            return page;
        }

        /// <summary>Moves the page's own style into OEBPS\Styles\stylesheet.css and links it.</summary>
        public string InsertCss(string xhtml, bool csshas)
        {
            XmlDocument page = LoadXhtml(xhtml, out XmlNamespaceManager ns);
            string css = "";
            // Styles are gathered in document order with no separator; ToList lets each one be
            // removed while iterating.
            foreach (XmlNode style in page.SelectNodes("//x:style", ns).Cast<XmlNode>().ToList())
            {
                css += style.InnerText;
                style.ParentNode.RemoveChild(style);
            }
            // The stylesheet is rewritten on each call, so it holds only this page's styles.
            File.WriteAllText(FilePath + "OEBPS\\Styles\\stylesheet.css", css);
            XmlElement link = page.CreateElement("link", xhtmlns);
            link.SetAttribute("href", "../Styles/stylesheet.css");
            link.SetAttribute("rel", "stylesheet");
            link.SetAttribute("type", "text/css");
            page.SelectSingleNode("//x:head", ns).AppendChild(link);
            if (!csshas)
            {
                AddItem("Styles/stylesheet.css", "stylesheet.css");
            }
            return page.OuterXml;
        }

        /// <summary>
        /// Writes the page as OEBPS\Text\content.html, in the spine once, with name as its generator;
        /// its h1-h3 headings are the chapters of the NCX.
        /// </summary>
        public string InsertHtml(string xhtml, string name)
        {
            XmlDocument page = LoadXhtml(xhtml, out XmlNamespaceManager ns);
            XmlElement generator = page.CreateElement("meta", xhtmlns);
            generator.SetAttribute("name", "generator");
            generator.SetAttribute("content", name);
            page.SelectSingleNode("//x:head", ns).AppendChild(generator);
            // The navMap is emptied first, so the NCX lists only this page's headings.
            XmlNode navMap = ncx.GetElementsByTagName("navMap")[0];
            navMap.RemoveAll();
            int i = 0;
            // The union returns matches in document order, so headings of all three levels form
            // one flat, numbered sequence.
            foreach (XmlElement h in page.SelectNodes("//x:h1|//x:h2|//x:h3", ns))
            {
                i++;
                // Existing ids are kept; a missing one comes from the counter, so the third
                // heading overall becomes chapter3 whatever its level.
                if (h.GetAttribute("id") == "")
                {
                    h.SetAttribute("id", "chapter" + i);
                }
                XmlElement point = ncx.CreateElement("navPoint", ncxns);
                point.SetAttribute("id", "navPoint-" + i);
                point.SetAttribute("playOrder", i.ToString());
                // Runs of whitespace collapse: 'Part\n  One ' becomes 'Part One'.
                point.AppendChild(ncx.CreateElement("navLabel", ncxns)).AppendChild(ncx.CreateElement("text", ncxns)).InnerText = Regex.Replace(h.InnerText, @"\s+", " ").Trim();
                ((XmlElement)point.AppendChild(ncx.CreateElement("content", ncxns))).SetAttribute("src", "Text/content.html#" + h.GetAttribute("id"));
                navMap.AppendChild(point);
            }
            File.WriteAllText(FilePath + "OEBPS\\Text\\content.html", page.OuterXml);
            // toc.ncx is written here, using the Title current at this moment.
            WriteNcx();
            XmlNode spine = opf.GetElementsByTagName("spine")[0];
            // The check keeps repeated calls to a single itemref for content.html.
            if (spine.SelectSingleNode("itemref[@idref='content.html']") == null)
            {
                ((XmlElement)spine.AppendChild(opf.CreateElement("itemref"))).SetAttribute("idref", "content.html");
            }
            return "content.html";
        }

        /// <summary>Makes image the book's cover: OEBPS\Images\cover, manifest id cover, and the cover meta.</summary>
        public void SetCover(string image)
        {
            // Example: Photo.JPG is saved as cover.jpg; the image is copied byte for byte.
            string name = "cover" + Path.GetExtension(image).ToLower();
            File.WriteAllBytes(FilePath + "OEBPS\\Images\\" + name, File.ReadAllBytes(image));
            // Old cover entries are removed first, because AddItem would otherwise skip an
            // existing href, and repeated calls would add more meta elements.
            foreach (XmlElement n in opf.SelectNodes("//item[@id='cover']|//meta[@name='cover']").Cast<XmlElement>().ToList())
            {
                n.ParentNode.RemoveChild(n);
            }
            AddItem("Images/" + name, "cover");
            XmlElement meta = (XmlElement)opf.GetElementsByTagName("metadata")[0].AppendChild(opf.CreateElement("meta"));
            meta.SetAttribute("name", "cover");
            meta.SetAttribute("content", "cover");
        }

        public void WriteOpfContent()
        {
            // Title, Creator and Language are read at this point, so they must be set before
            // writing.
            opf.GetElementsByTagName("dc:title")[0].InnerText = Title;
            opf.GetElementsByTagName("dc:creator")[0].InnerText = Creator;
            opf.GetElementsByTagName("dc:language")[0].InnerText = Language;
            File.WriteAllText(FilePath + "OEBPS\\" + OpsFileName + ".opf", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n"
                + opf.OuterXml.Replace("<package ", "<package xmlns=\"http://www.idpf.org/2007/opf\" "));
        }

        public void WriteNcx()
        {
            // The first text element is docTitle's, since docTitle comes before navMap.
            ncx.GetElementsByTagName("text")[0].InnerText = Title;
            ((XmlElement)ncx.GetElementsByTagName("meta")[0]).SetAttribute("content", opf.GetElementsByTagName("dc:identifier")[0].InnerText);
            File.WriteAllText(FilePath + "OEBPS\\toc.ncx", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + ncx.OuterXml);
        }

        /// <summary>Unpacks an .epub into FilePath and gives its pages in the spine's order.</summary>
        public List<string> ReadEpub(string file)
        {
            if (Directory.Exists(FilePath))
            {
                // Unpacking wipes the workspace, including any book built there.
                Directory.Delete(FilePath, true);
            }
            new FastZip().ExtractZip(file, FilePath, null);
            XmlDocument container = new XmlDocument();
            container.Load(FilePath + "\\META-INF\\container.xml");
            // Only the first rootfile is used.
            string opfPath = ((XmlElement)container.GetElementsByTagName("rootfile")[0]).GetAttribute("full-path");
            opf = new XmlDocument();
            opf.Load(FilePath + "\\" + opfPath);
            // The OPF's folder with its slash: OEBPS/content.opf gives OEBPS/, and an OPF at the
            // root gives an empty part.
            string folder = FilePath + "\\" + opfPath.Substring(0, opfPath.LastIndexOf('/') + 1);
            // local-name() matches with or without the OPF namespace; duplicate item ids make
            // ToDictionary throw.
            Dictionary<string, string> items = opf.SelectNodes("//*[local-name()='item']").Cast<XmlElement>().ToDictionary(n => n.GetAttribute("id"), n => n.GetAttribute("href"));
            // Each itemref is resolved through the manifest and unescaped, so My%20Page.html
            // becomes My Page.html; an idref missing from the manifest throws
            // KeyNotFoundException.
            return opf.SelectNodes("//*[local-name()='itemref']").Cast<XmlElement>().Select(n => folder + Uri.UnescapeDataString(items[n.GetAttribute("idref")])).ToList();
        }
    }
}
