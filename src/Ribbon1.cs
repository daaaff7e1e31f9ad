/*
 * Runs a Word ribbon that publishes the active document as an e-book or PDF. Most buttons first
 * call saveBeforeAction. It saves the document and, through markcache, binds the shared cache
 * object to it with a fresh EPUB object, guarded by the isinit flag. Builds run on new STA
 * threads: buildfile writes the document into the EPUB object and OPF, converts into a temp file
 * and moves it to the output name, while buildpdf exports directly; both report through a BuildOk
 * dialog. ProcessingView brackets the work by disabling buttons and starting the timer that
 * animates the processing label.
 */
namespace eEditor
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Forms;
    using System.Xml;
    using Microsoft.Office.Tools.Word;
    using Microsoft.Office.Tools.Ribbon;
    using Microsoft.Office.Interop.Word;
    using Microsoft.Office;
    using Word = Microsoft.Office.Interop.Word;

    public partial class Ribbon1 : RibbonBase
    {
        /// <summary>
        /// Becomes true once markcache has bound the cache to a document. Callers reset it to false
        /// so that the next markcache call rebuilds the cache and the EPUB object for the document
        /// it receives.
        /// </summary>
        private bool isinit = false;
        /// <summary>
        /// Animation step for processing_timer_Tick, cycling through 0 to 4 to append zero to four
        /// dots to the processing label.
        /// </summary>
        private int ti = 0;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Started by ProcessingView(true) and by the build buttons, and stopped by
        /// ProcessingView(false). Each tick advances the dots on btnProcessing.
        /// </summary>
        private System.Windows.Forms.Timer processing_timer;
        internal RibbonGroup groupProcessing;
        internal RibbonButton btnProcessing;
        internal RibbonGroup groupOthers;
        internal RibbonButton btnAbout;
        internal RibbonButton btnRegister;
        internal RibbonGroup groupPublish;
        internal RibbonButton btnBuildepub;
        internal RibbonButton btnBuildmobi;
        internal RibbonButton btnSaveAsPDF;
        internal RibbonButton btnSetting;
        internal RibbonButton btnBrowseout;
        internal RibbonButton btnSetcover;
        internal RibbonButton btnAut;
        internal RibbonButton btnNcx;
        internal RibbonGroup groupimport;
        internal RibbonButton btnImport;
        internal RibbonButton btnPublish;
        /// <summary>
        /// File picker for import. Choosing two or more files sends them through the ImportList
        /// dialog, while a single file goes straight to the cache's import.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog import_opendialog;
        internal RibbonButton btnReading;

        public Ribbon1()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
            // The tab label is a fixed string set in code, unlike the button and group labels that
            // ribbonShow takes from getLang.
            tab1.Label = "WordMate";
        }

        protected override void Dispose(bool disposing)
        {
            // components is checked for null because it may be null; it is disposed only on an
            // explicit dispose, before the base class runs its own dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Binds the shared cache to a document on the first call after isinit is cleared. The
        /// document becomes cche.ActiveDocument, cche.init() runs, and a new EPUB object is created
        /// with FilePath set to the cache path plus \EPUB\. The trailing backslash lets later code
        /// append OEBPS\ directly. The parameter is typed object so the method can serve as a
        /// ParameterizedThreadStart target. A null argument leaves isinit false, so a later call
        /// can still bind.
        /// </summary>
        private void markcache(object obj)
        {
            Globals.ThisAddIn.WriteLog("isinit = " + isinit.ToString());
            if (!this.isinit)
            {
                if (obj != null)
                {
                    Word.Document d = (Word.Document)obj;
                    Globals.ThisAddIn.cche.ActiveDocument = d;
                    Globals.ThisAddIn.cche.init();
                    // The EPUB object is created only after init has run, and its folder is taken
                    // from cachepath as it stands at that point.
                    Globals.ThisAddIn.cche.curr_EPUB = new eEditor.EPUB();
                    Globals.ThisAddIn.cche.curr_EPUB.FilePath = Globals.ThisAddIn.cche.cachepath + "\\EPUB\\";
                    Globals.ThisAddIn.cche.curr_EPUB.Init();
                    // Set last, so if init or EPUB.Init throws, isinit stays false and the next
                    // call retries the whole binding.
                    this.isinit = true;
                }
            }
        }

        /// <summary>
        /// Refreshes the ribbon from settings and licence state. The Publish icon follows the
        /// SaveType entry of the config section, compared in lower case. Example: PDF becomes pdf
        /// and selects the PDF icon; azw shares the mobi icon. The Register button is hidden only
        /// for a registered licence that has not expired. With SaveConfig true the method returns
        /// after those two steps and leaves every label as it is.
        /// </summary>
        public void ribbonShow(bool SaveConfig = false)
        {
            string type = Globals.ThisAddIn.readIni("config", "SaveType").ToLower();
            if (type == "epub")
            {
                this.btnPublish.Image = Properties.Resources.epubfile;
            }
            else if (type == "pdf")
            {
                this.btnPublish.Image = Properties.Resources.pdffile;
            }
            else if (type == "mobi")
            {
                this.btnPublish.Image = Properties.Resources.mobifile;
            }
            else if (type == "azw")
            {
                this.btnPublish.Image = Properties.Resources.mobifile;
            }
            else
            {
                // Any unrecognised SaveType falls back to the epub icon and shows the raw
                // lower-cased value as the Publish ScreenTip.
                this.btnPublish.Image = Properties.Resources.epubfile;
                this.btnPublish.ScreenTip = type;
            }

            if (Globals.ThisAddIn.m_LicenseInfo.m_LicenseOptions.RegisteredFlag && (!Globals.ThisAddIn.m_LicenseInfo.m_LicenseOptions.ExpiredFlag))
            {
                this.btnRegister.Enabled = false;
                this.btnRegister.Visible = false;
            }
            else
            {
                this.btnRegister.Enabled = true;
                this.btnRegister.Visible = true;
            }
            if (SaveConfig)
            {
                return;
            }
            // Most labels come from getLang. Reading view and About read the resource class
            // directly, and the import group label joins two strings with a slash.
            this.btnImport.Label = getLang.getString("Import");
            this.btnReading.Label = eEditor.Resources.Resource.readingview;
            this.btnReading.SuperTip = "Press Esc to to exit.";
            this.btnReading.ScreenTip = "ScreenTip";
            this.btnPublish.Label = getLang.getString("publish");
            this.btnSetcover.Label = getLang.getString("cover");
            this.btnAut.Label = getLang.getString("author");
            this.btnNcx.Label = getLang.getString("tableofcontents");
            this.btnSetting.Label = getLang.getString("setting");
            this.btnBrowseout.Label = getLang.getString("browseout");
            this.btnBuildepub.Label = getLang.getString("buildepub");//直接生成电子书
            this.btnBuildmobi.Label = getLang.getString("buildmobi");
            this.btnSaveAsPDF.Label = getLang.getString("buildpdf");
            this.btnAbout.Label = eEditor.Resources.Resource.about;
            this.btnRegister.Label = getLang.getString("register");
            this.btnProcessing.Label = getLang.getString("processing");
            this.groupimport.Label = getLang.getString("groupimport") + "/" + eEditor.Resources.Resource.publish;
            this.groupPublish.Label = getLang.getString("publish");
            this.groupOthers.Label = getLang.getString("others");
            this.groupProcessing.Label = getLang.getString("publishing");
        }


        private void Application_DocumentBeforeSave(Word.Document Doc, ref bool SaveAsUI, ref bool Cancel)
        {
            Globals.ThisAddIn.WriteLog("Application_DocumentBeforeSave start!");
            Globals.ThisAddIn.WriteLog("SaveAsUI :" + SaveAsUI.ToString());
            // Only when Word is about to show the Save As prompt is isinit cleared and the cache
            // rebound on a separate STA thread. Plain saves, with SaveAsUI false, keep the current
            // cache.
            if (SaveAsUI)
            {
                //这里为了解决保存时弹出word内部错误的问题，采用线程方式，先保存出窗口，然后在进行文件操作处理
                this.isinit = false;
                Thread t = new Thread(new ParameterizedThreadStart(markcache)); //通过线程进行后台处理
                t.SetApartmentState(ApartmentState.STA);
                // The handler returns without waiting for the thread, so the save goes ahead while
                // markcache runs.
                t.Start(Doc);
            }

            Globals.ThisAddIn.WriteLog("Application_DocumentBeforeSave end!");
        }

        private void Application_DocumentBeforeClose(Word.Document Doc, ref bool Cancel)
        {
        }

        private bool importfile(Word.Application word, string filename)
        {

            // Hands the file name to the shared cache's importfile and returns true once that call
            // returns; an exception from it reaches the caller.
            Globals.ThisAddIn.cche.importfile(filename);

            return true;
        }


        private void Application_DocumentOpen(Word.Document Doc)
        {
            //通过线程进行后台处理
            if (Doc.FullName.IndexOf(@"\") > 0)
            {
                Globals.ThisAddIn.WriteLog("Application_DocumentOpen");
                this.isinit = false;
                Thread t = new Thread(new ParameterizedThreadStart(markcache));

                t.SetApartmentState(ApartmentState.STA);
                t.Start(Doc);
                Doc.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;
            }
        }


        private void btnImport_Click(object sender, RibbonControlEventArgs e)
        {
            // Nothing happens unless the document could be saved and bound to the cache.
            if (saveBeforeAction())
            {
                Microsoft.Office.Interop.Word.Application word = Globals.ThisAddIn.Application;
                // The document is captured before the dialog opens, so the view change and save at
                // the end act on this document rather than on whatever is active afterwards.
                Microsoft.Office.Interop.Word.Document doc = word.ActiveDocument;
                Globals.ThisAddIn.WriteLog("import btn click");
                if (import_opendialog.ShowDialog() == DialogResult.OK)
                {
                    ImportList ImportList = new ImportList();
                    // With two or more files selected, each one becomes a row in the ImportList
                    // grid. The row holds the path, also kept in the cell Tag, the type and a
                    // pending status. The list is then checked and shown modally.
                    if (import_opendialog.FileNames.Count() >= 2)
                    {
                        for (int i = 0; i < import_opendialog.FileNames.Count(); i++)
                        {
                            int row = ImportList.gvImportList.Rows.Add();
                            ImportList.gvImportList.Rows[row].Cells[0].Value = import_opendialog.FileNames[i];
                            ImportList.gvImportList.Rows[row].Cells[0].Tag = import_opendialog.FileNames[i];
                            // The type is the text after the last dot. Example: C:\x\book.epub
                            // gives epub. A path with no dot gives LastIndexOf -1, so Substring(0)
                            // returns the whole path.
                            ImportList.gvImportList.Rows[row].Cells[1].Value = import_opendialog.FileNames[i].Substring(import_opendialog.FileNames[i].LastIndexOf(".") + 1);
                            ImportList.gvImportList.Rows[row].Cells[2].Value = "等待验证";
                        }
                        // Multi-file imports use the IMPORT subfolder of the cache path for the
                        // import EPUB.
                        ImportList.import_Epub.FilePath = Globals.ThisAddIn.cche.cachepath + "\\IMPORT";
                        ImportList.startcheck();
                        ImportList.ShowDialog();
                    }
                    else
                    {
                        importfile(word, import_opendialog.FileName);

                        Globals.ThisAddIn.WriteLog("");
                    }
                }
                // Runs even if the file dialog was cancelled, so the original document is always
                // put in print layout and saved after a successful saveBeforeAction.
                doc.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;
                doc.Save();
                Globals.ThisAddIn.WriteLog("import btn click end");
                Globals.ThisAddIn.WriteLog("");
            }
        }

        /// <summary>
        /// Exports the live active document through SaveAs in PDF format. A failure is shown in a
        /// message box with the localised failure text and returned as false instead of being
        /// thrown. GC.Collect runs in every case.
        /// </summary>
        private bool saveAsPdf(string outFileName)
        {
            bool result = false;

            try
            {
                Word.Document document = Globals.ThisAddIn.Application.ActiveDocument;
                document.SaveAs(outFileName, Word.WdSaveFormat.wdFormatPDF);
                result = true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("PDF " + getLang.getString("generatefailed") + "\n" + ex.Message, Comm.ProductName);
            }
            finally
            {
                GC.Collect();
            }

            return result;
        }

        /// <summary>
        /// Starts a separate Word instance, opens the active document's file read-only there and
        /// saves that copy as PDF, so the user's window is not used. It reads the file on disk, so
        /// the caller must save first for recent edits to appear. Exceptions are not caught and
        /// reach the caller.
        /// </summary>
        private bool saveCopyAsPdf(string outFileName)
        {
            bool result = false;
            Word.Application WdApp = new Word.Application();
            Word.Document WdDoc = null;
            try
            {
                WdDoc = WdApp.Documents.Open(Globals.ThisAddIn.Application.ActiveDocument.FullName, ReadOnly: true);
                if (WdDoc != null)
                {
                    WdDoc.SaveAs(outFileName, WdSaveFormat.wdFormatPDF);
                    result = true;
                }
            }
            finally
            {
                if (WdDoc != null)
                {
                    WdDoc.Close(WdSaveOptions.wdDoNotSaveChanges);
                    WdDoc = null;
                }
                if (WdApp != null)
                {
                    WdApp.Quit();
                    WdApp = null;
                }
                GC.Collect();
            }
            return result;
        }

        /// <summary>
        /// Follows the same pattern as saveCopyAsPdf but uses ExportAsFixedFormat. The options ask
        /// for print-quality output of the whole document, content only, document properties
        /// included, IRM kept, Word bookmarks turned into PDF bookmarks, structure tags, bitmaps
        /// for missing fonts, and not PDF/A.
        /// </summary>
        private bool exportCopyAsPdf(string outFileName)
        {
            bool result = false;
            object missing = Type.Missing;

            Word.Application WdApp = new Word.Application();
            Word.Document WdDoc = null;
            try
            {
                WdExportFormat paramExportFormat = WdExportFormat.wdExportFormatPDF;
                bool paramOpenAfterExport = false;

                //wdExportContent:按内容打印,wdExportMarkupAndContent：内容和修订的批注 
                WdExportOptimizeFor paramExportOptimizeFor = WdExportOptimizeFor.wdExportOptimizeForPrint;
                WdExportRange paramExportRange = WdExportRange.wdExportAllDocument;
                // Start and end pages are read only for a From-To range, so these zeros have no
                // effect with the whole-document range.
                int paramStartPage = 0;
                int paramEndPage = 0;
                WdExportItem paramExportItem = WdExportItem.wdExportDocumentContent;
                bool paramIncludeDocProps = true;
                bool paramKeepIRM = true;
                WdExportCreateBookmarks paramCreateBookmarks = WdExportCreateBookmarks.wdExportCreateWordBookmarks;
                bool paramDocStructureTags = true;
                bool paramBitmapMissingFonts = true;
                bool paramUseISO19005_1 = false;

                // Passed in Documents.Open's third position, which is ReadOnly, so the copy is
                // opened read-only despite the variable's name.
                object paramOpenInWordNo = true;

                WdDoc = WdApp.Documents.Open(Globals.ThisAddIn.Application.ActiveDocument.FullName,
                    ref missing, ref paramOpenInWordNo, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing);
                if (WdDoc != null)
                {
                    WdDoc.ExportAsFixedFormat(outFileName,
                        paramExportFormat,
                        paramOpenAfterExport,
                        paramExportOptimizeFor,
                        paramExportRange,
                        paramStartPage,
                        paramEndPage,
                        paramExportItem,
                        paramIncludeDocProps,
                        paramKeepIRM,
                        paramCreateBookmarks,
                        paramDocStructureTags,
                        paramBitmapMissingFonts,
                        paramUseISO19005_1,
                        ref missing);

                    result = true;
                }

            }
            finally
            {
                if (WdDoc != null)
                {
                    WdDoc.Close(ref missing, ref missing, ref missing);
                    WdDoc = null;
                }
                if (WdApp != null)
                {
                    WdApp.Quit(ref missing, ref missing, ref missing);
                    WdApp = null;
                }
                GC.Collect();
            }
            return result;
        }

        /// <summary>
        /// The order of the gates matters. ShowBuyURL must return true before any existing target
        /// file is deleted, and deletion must succeed before the export starts. Either refusal
        /// returns false without a dialog. saveAsPdf reports its own failures, so a dialog here is
        /// shown only on success.
        /// </summary>
        private bool buildpdf(string outFileName)
        {


            if (!Globals.ThisAddIn.ShowBuyURL())
            {
                return false;
            }
            bool shouldbuild = functions.DeleteFileSuccess(outFileName);

            if (!shouldbuild)
            {
                return false;
            }


            bool result = saveAsPdf(outFileName);
            if (result)
            {
                BuildOk BuildOk = new BuildOk();
                BuildOk.linklblOpen.Text = getLang.getString("openfile");
                BuildOk.Text = "PDF " + getLang.getString("haspublished");
                BuildOk.lblPublished.Text = "PDF " + getLang.getString("haspublished");
                BuildOk.picShow.Image = Properties.Resources.pdffile;
                // The output path is kept in the link's Tag so the BuildOk dialog can open the
                // file.
                BuildOk.linklblOpen.Tag = outFileName;
                BuildOk.ShowDialog();
            }
            return result;
        }

        /// <summary>
        /// Builds output from the active document through the shared EPUB object. The document is
        /// written as HTML into the cache folder and converted to XHTML, which is then adjusted and
        /// inserted. After the manifest is updated, the OPF is written. For OutType html the method
        /// stops there. Any other type is converted from the OPF into a temp file and moved to
        /// outfilename. It uses the same purchase and delete gates as buildpdf.
        /// </summary>
        private void buildfile(string outfilename, string OutType = "epub")
        {

            if (!Globals.ThisAddIn.ShowBuyURL())
            {
                return;
            }

            bool shouldbuild = functions.DeleteFileSuccess(outfilename);
            if (!shouldbuild)
            {
                return;
            }


            Globals.ThisAddIn.WriteLog("buildepub() start");
            Globals.ThisAddIn.WriteLog("Globals.ThisAddIn.Application.ActiveDocument：" + Globals.ThisAddIn.Application.ActiveDocument.FullName);
            Word.Document doc = Globals.ThisAddIn.Application.ActiveDocument;
            Globals.ThisAddIn.WriteLog("buildepub()：doc：" + doc.FullName);
            // yyyyMMdd gives eight digits, so the name is WordFliter_ followed by the day's year,
            // month and day. Every build on the same day reuses the same HTML file and .files
            // folder in the cache.
            string filename = "WordFliter_" + String.Format("{0:yyyyMMdd}", DateTime.Now);
            string htmlfilename = Globals.ThisAddIn.cche.cachepath + "\\" + filename + ".html";
            string filesfoldname = Globals.ThisAddIn.cche.cachepath + "\\" + filename + ".files";
            Globals.ThisAddIn.WriteLog("start WriteWordToEpubObj()");
            //将当前文档转化为目标文件格式，仅是存储到内存当中
            Globals.ThisAddIn.cche.curr_EPUB.WriteWordToEpubObj(doc, filesfoldname, htmlfilename);
            Globals.ThisAddIn.WriteLog("end WriteWordToEpubObj()");

            // The text returned by htmlFile2xhtml is edited in memory below before it is handed to
            // the EPUB object.
            string xhtml = functions.htmlFile2xhtml(htmlfilename, htmlfilename + ".xhtml");
            bool csshas = false;
            bool textcontenthas = false;

            // Scans the existing manifest so a repeated build does not add duplicate entries.
            // csshas tells InsertCss whether a stylesheet item exists, and textcontenthas decides
            // whether a content item is appended. href values are compared in lower case, so
            // Styles/StyleSheet.css matches. Each manifest child is expected to carry an href
            // attribute.
            foreach (XmlNode n in Globals.ThisAddIn.cche.curr_EPUB.manifest().ChildNodes)
            {
                if (n.Attributes["href"].Value.ToLower() == "styles/stylesheet.css")
                {
                    csshas = true;
                }
                else if (n.Attributes["href"].Value.ToLower() == "text/content.html")
                {
                    textcontenthas = true;
                }
            }

            // Image references may use either a .files or an _files folder prefix, so both are
            // pointed at the EPUB's Images folder, one level up from the text.
            xhtml = xhtml.Replace(filename + ".files" + "/", @"../Images/");
            xhtml = xhtml.Replace(filename + "_files" + "/", @"../Images/");
            // The language replaces en-us inside a template tag, and that tag then replaces the
            // bare XHTML html tag. Example: Language fr gives xml:lang = "fr". If the tag appears
            // in any other form, no language is applied.
            string htmlstr = "<html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang = \"en-us\" >";
            htmlstr = htmlstr.Replace("en-us", Globals.ThisAddIn.cche.curr_EPUB.Language);
            xhtml = xhtml.Replace("<html xmlns=\"http://www.w3.org/1999/xhtml\">", htmlstr);
            xhtml = Globals.ThisAddIn.cche.curr_EPUB.InsertCss(xhtml, csshas);
            // InsertHtml returns the content file's name. When the manifest had no
            // Text/content.html, an item is added that uses this name as the id and as the file
            // part of href, with a media type taken from its extension.
            string contenthtml = Globals.ThisAddIn.cche.curr_EPUB.InsertHtml(xhtml, "WordMate");
            if (!textcontenthas)
            {
                System.Xml.XmlElement item = Globals.ThisAddIn.cche.curr_EPUB.getopfxml().CreateElement("item");
                item.SetAttribute("href", "Text/" + contenthtml);
                item.SetAttribute("id", contenthtml);
                item.SetAttribute("media-type", functions.ext_to_mediaType(contenthtml));
                Globals.ThisAddIn.cche.curr_EPUB.manifest().AppendChild(item);
            }

            // Written after the manifest change so the saved OPF includes any newly added item.
            Globals.ThisAddIn.cche.curr_EPUB.WriteOpfContent();


            switch (OutType)
            {
                // html ends after writing the OPF, with no conversion, no move and no dialog;
                // importouttemp uses this to refresh the EPUB before its dialogs.
                case "html":
                    break;
                    
                default://生成mobi等的文件格式时
                    // The converter writes to a temp name in the cache folder: the MD5 of the
                    // target name without its extension, plus the original extension. Example:
                    // D:\out\My Book.mobi becomes cachepath\ followed by the hash of My Book and
                    // .mobi. The target folder stays untouched until the move.
                    string newoutname = functions.md5(Path.GetFileNameWithoutExtension(outfilename));
                    newoutname = newoutname + Path.GetExtension(outfilename);
                    newoutname = Globals.ThisAddIn.cche.cachepath + "\\" + newoutname;

                    Globals.ThisAddIn.WriteLog("start Converter()");

                    // The input is the OPF inside the EPUB's OEBPS folder. With FilePath ending in
                    // a backslash, as set in markcache, plain concatenation forms the path.
                    eCore_Converter.Converter
                      (Globals.ThisAddIn.cche.curr_EPUB.FilePath + "OEBPS\\"
                      + Globals.ThisAddIn.cche.curr_EPUB.OpsFileName + ".opf", newoutname);

                    Globals.ThisAddIn.WriteLog("end Converter()");

                    // If the target cannot be replaced (for example it is open in a reader), the
                    // output falls back to a timestamped name in the same folder. If that move
                    // also fails, the exception leaves this method. When the converter wrote
                    // nothing, nothing is moved and the dialog below reports the failure.
                    try
                    {
                        if (File.Exists(outfilename))
                        {
                            File.Delete(outfilename);
                        }
                        File.Move(newoutname, outfilename);
                    }
                    catch
                    {
                        // The fallback name is fourteen digits of the current time, an underscore
                        // and the original file name, placed in the original folder.
                        string newoutfilename = DateTime.Now.ToString("yyyyMMddhhmmss") + "_" + Path.GetFileName(outfilename);
                        outfilename = Path.GetDirectoryName(outfilename) + "\\" + newoutfilename;
                        if (File.Exists(newoutname))
                        {
                            File.Move(newoutname, outfilename);
                        }
                    }
                    Globals.ThisAddIn.WriteLog("Converter result, moved file to start!");
                    Globals.ThisAddIn.WriteLog("Converter result, moved file to " + outfilename);
                    Globals.ThisAddIn.WriteLog("Converter result, moved file to end!");
                    // Success is judged only by whether a file now exists at outfilename, which
                    // after a fallback is the timestamped path.
                    BuildOk BuildOk = new BuildOk();
                    if (File.Exists(outfilename))
                    {
                        BuildOk.linklblOpen.Text = getLang.getString("openfile");
                        BuildOk.linklblOpen.Tag = outfilename;
                        BuildOk.Text = OutType.ToUpper() + " " + getLang.getString("haspublished");
                        BuildOk.lblPublished.Text = OutType.ToUpper() + " " + getLang.getString("haspublished");
                    }
                    else
                    {
                        BuildOk.btnOpen.Enabled = false;
                        BuildOk.linklblOpen.Text = getLang.getString("generatefailed");
                        BuildOk.Text = OutType.ToUpper() + " " + getLang.getString("generatefailed");
                        BuildOk.lblPublished.Text = OutType.ToUpper() + " " + getLang.getString("generatefailed");
                        BuildOk.linklblOpen.Enabled = false;
                    }
                    // pdf and epub get their own icons, and mobi, azw, azw3 and prc get the mobi
                    // icon. Any other type keeps the dialog's default image.
                    if (OutType == "pdf")
                    {
                        BuildOk.picShow.Image = Properties.Resources.pdffile;
                    }
                    else if (OutType == "epub")
                    {
                        BuildOk.picShow.Image = Properties.Resources.epubfile;
                    }
                    if (OutType == "mobi" || OutType == "azw" || OutType == "azw3" || OutType == "prc")
                    {
                        BuildOk.picShow.Image = Properties.Resources.mobifile;
                    }
                    BuildOk.ShowDialog();
                    break;
            }
            Globals.ThisAddIn.WriteLog("buildepub() end!");
        }

        /// <summary>
        /// Builds straight from the configured SaveType without the metadata dialogs. pdf goes
        /// through buildpdf, and anything else goes through buildfile with the lower-cased type.
        /// The output name is made from the EPUB's title and creator. The signature fits
        /// ParameterizedThreadStart.
        /// </summary>
        private void importxml(object obj)
        {
            this.ProcessingView(true);

            string SaveType = Globals.ThisAddIn.readIni("config", "SaveType").ToLower();
            if (SaveType == "pdf")
            {
                this.buildpdf(functions.getOutputFilename(Globals.ThisAddIn.cche.curr_EPUB.Title, Globals.ThisAddIn.cche.curr_EPUB.Creator, "pdf"));
            }
            else
            {
                this.buildfile(functions.getOutputFilename(Globals.ThisAddIn.cche.curr_EPUB.Title, Globals.ThisAddIn.cche.curr_EPUB.Creator, SaveType), SaveType);
            }
            this.ProcessingView(false);
        }

        /// <summary>
        /// This is the publish flow that btnPublish_Click runs on a background thread. PDF needs
        /// only buildpdf. Other types first run buildfile in html mode to refresh the EPUB in the
        /// cache, then show the cover, author and chapter dialogs on the shared EPUB object.
        /// Cancelling cover or author ends the flow with no result dialog. Declining the chapter
        /// dialog skips conversion, and outfilename stays empty, so the result dialog reports
        /// failure.
        /// </summary>
        private void importouttemp(object obj)
        {
            string outfilename = "";
            // SaveType is kept as read. Later comparisons normalise its case, so PDF, pdf and Pdf
            // all take the PDF path.
            string SaveType = Globals.ThisAddIn.readIni("config", "SaveType");
            if (SaveType.ToUpper() == "PDF")
            {
                outfilename = functions.getOutputFilename(Globals.ThisAddIn.cche.curr_EPUB.Title, Globals.ThisAddIn.cche.curr_EPUB.Creator, "pdf");
                // buildpdf shows its own dialog for a PDF it made; the one below reports a failure.
                if (this.buildpdf(outfilename))
                {
                    this.ProcessingView(false);
                    return;
                }

            }
            else
            {
                this.ProcessingView(true);
                this.buildfile("", "html");//临时创建一个HTML文件，用于选择封面文件

                #region 设置封面

                setcover setcover = new setcover();
                setcover.mepub = Globals.ThisAddIn.cche.curr_EPUB;
                // Anything other than OK from the cover dialog ends the flow.
                // ProcessingView(false) runs before each early return so the ribbon is not left
                // disabled.
                if (setcover.ShowDialog() != DialogResult.OK)
                {
                    this.ProcessingView(false);
                    return;
                }
                #endregion

                #region 编辑作者信息
                aut aut = new aut();
                aut.mepub = Globals.ThisAddIn.cche.curr_EPUB;
                aut.ShowDialog();
                // The author form reports acceptance through its isok field rather than a
                // DialogResult.
                if (!aut.isok)
                {
                    this.ProcessingView(false);
                    return;
                }
                #endregion

                #region 编辑章节信息

                BuildPath buildpath = new BuildPath();

                // BuildPath edits the NCX document obtained from the EPUB object. If it is
                // accepted, WriteNcx and then WriteOpfContent save those edits.
                buildpath.xmldoc = Globals.ThisAddIn.cche.curr_EPUB.getncxml();
                buildpath.ShowDialog();
                if (buildpath.isok)
                {
                    Globals.ThisAddIn.cche.curr_EPUB.WriteNcx();
                    Globals.ThisAddIn.cche.curr_EPUB.WriteOpfContent();

                    // The name is computed after the dialogs, so it uses any Title or Creator they
                    // set on the shared EPUB object.
                    outfilename = functions.getOutputFilename(Globals.ThisAddIn.cche.curr_EPUB.Title, Globals.ThisAddIn.cche.curr_EPUB.Creator, SaveType.ToLower());

                    string newoutname = functions.md5(Path.GetFileNameWithoutExtension(outfilename));
                    // The MD5 temp file sits next to the final output here, unlike buildfile,
                    // which uses the cache folder.
                    newoutname = Path.GetDirectoryName(outfilename) + "\\" + newoutname + Path.GetExtension(outfilename);

                    eCore_Converter.Converter
                     (Globals.ThisAddIn.cche.curr_EPUB.FilePath + "OEBPS\\"
                     + Globals.ThisAddIn.cche.curr_EPUB.OpsFileName + ".opf", newoutname);
                    // The converted file is only moved if the converter wrote it and any existing
                    // output could be deleted; otherwise the temp file stays in place.
                    bool shouldbuild = functions.DeleteFileSuccess(outfilename);
                    if (shouldbuild && File.Exists(newoutname))
                    {
                        File.Move(newoutname, outfilename);
                    }
                }


                #endregion

            }
            // This point is reached by non-PDF flows and by a PDF build whose buildpdf returned
            // false.
            this.ProcessingView(false);

            BuildOk BuildOk = new BuildOk();
            if (System.IO.File.Exists(outfilename))
            {
                BuildOk.linklblOpen.Text = getLang.getString("openfile");
                BuildOk.linklblOpen.Tag = outfilename;
                BuildOk.Text = SaveType.ToUpper() + " " + getLang.getString("haspublished");
                BuildOk.lblPublished.Text = SaveType.ToUpper() + " " + getLang.getString("haspublished");
            }
            else
            {
                BuildOk.btnOpen.Enabled = false;
                BuildOk.linklblOpen.Text = getLang.getString("generatefailed");
                BuildOk.Text = SaveType.ToUpper() + " " + getLang.getString("generatefailed");
                BuildOk.lblPublished.Text = SaveType.ToUpper() + " " + getLang.getString("generatefailed");
                BuildOk.linklblOpen.Enabled = false;
            }
            // Unlike buildfile, this mapping gives azw3 and prc no icon; they keep the dialog's
            // default image.
            if (SaveType.ToLower() == "pdf")
            {
                BuildOk.picShow.Image = Properties.Resources.pdffile;
            }
            else if (SaveType.ToLower() == "epub")
            {
                BuildOk.picShow.Image = Properties.Resources.epubfile;
            }
            else if (SaveType.ToLower() == "mobi" || SaveType.ToLower() == "azw")
            {
                BuildOk.picShow.Image = Properties.Resources.mobifile;
            }
            BuildOk.ShowDialog();
        }


        /// <summary>
        /// 弹出编辑元数据，再生成最终文件
        /// </summary>
        private void btnPublish_Click(object sender, RibbonControlEventArgs e)
        {
            // Runs importouttemp on a new STA thread because WinForms dialogs need a
            // single-threaded apartment. The timer is switched on here as well as by
            // ProcessingView, so the label starts animating at once.
            if (saveBeforeAction())
            {
                Thread importoutthread = new Thread(new ParameterizedThreadStart(importouttemp));
                importoutthread.SetApartmentState(ApartmentState.STA);
                importoutthread.Start(Globals.ThisAddIn.Application.ActiveDocument);
                this.processing_timer.Enabled = true;
            }
        }


        private void importoutpdf(object obj)
        {
            // PDF-only path run on the thread from btnSaveAsPDF_Click. The ribbon is disabled
            // around buildpdf, whose own dialogs report the outcome.
            this.ProcessingView(true);
            this.buildpdf(functions.getOutputFilename(Globals.ThisAddIn.cche.curr_EPUB.Title, Globals.ThisAddIn.cche.curr_EPUB.Creator, "pdf"));
            this.ProcessingView(false);
        }

        private void btnSaveAsPDF_Click(object sender, RibbonControlEventArgs e)
        {
            if (saveBeforeAction())
            {
                Thread importoutthread = new Thread(new ParameterizedThreadStart(importoutpdf));
                importoutthread.SetApartmentState(ApartmentState.STA);
                importoutthread.Start(Globals.ThisAddIn.Application.ActiveDocument);
            }
        }

        private void btnRegister_Click(object sender, RibbonControlEventArgs e)
        {
            RegForm regForm = new RegForm();
            regForm.ShowDialog();
            // The licence flags are re-read after the modal form closes, so the Register button
            // hides as soon as a registered, unexpired licence is in place, using the same rule as
            // ribbonShow.
            if (Globals.ThisAddIn.m_LicenseInfo.m_LicenseOptions.RegisteredFlag && (!Globals.ThisAddIn.m_LicenseInfo.m_LicenseOptions.ExpiredFlag))
            {
                this.btnRegister.Enabled = false;
                this.btnRegister.Visible = false;
            }
            else
            {
                this.btnRegister.Enabled = true;
                this.btnRegister.Visible = true;
            }
        }

        private void processing_timer_Tick(object sender, EventArgs e)
        {
            // ti is wrapped before use, so the label cycles through five states. Example: ti 4
            // shows four dots and becomes 5; the next tick resets it to 0 and shows the bare text.
            if (this.ti > 4)
            {
                this.ti = 0;
            }
            // The text is looked up on every tick, so a change of language appears on the next
            // tick.
            string pubtxt = getLang.getString("publishing");
            if (this.ti == 0)
            {
                this.btnProcessing.Label = pubtxt;
            }
            else if (this.ti == 1)
            {
                this.btnProcessing.Label = pubtxt + " . ";
            }
            else if (this.ti == 2)
            {
                this.btnProcessing.Label = pubtxt + " . . ";
            }
            else if (this.ti == 3)
            {
                this.btnProcessing.Label = pubtxt + " . . .";
            }
            else if (this.ti == 4)
            {
                this.btnProcessing.Label = pubtxt + " . . . .";
            }
            this.ti = this.ti + 1;
        }

        private void btnSetting_Click(object sender, RibbonControlEventArgs e)
        {
            // The ribbon is disabled while the modal settings form is open. No save is required
            // first.
            this.ProcessingView(true);
            config config = new config();
            config.ShowDialog();
            this.ProcessingView(false);
        }

        private void btnBrowseout_Click(object sender, RibbonControlEventArgs e)
        {
            // Opens Explorer on the expected output. If the file named from the EPUB title,
            // creator and SaveType exists, Explorer selects it. Otherwise the configured OUTPath
            // folder opens, or the converter's documents path when that folder does not exist.
            string outpath = Globals.ThisAddIn.readIni("config", "OUTPath");
            if (!System.IO.Directory.Exists(outpath))
            {
                outpath = eCore_Converter.MyDocumentspath;
            }
            string saveType = Globals.ThisAddIn.readIni("config", "SaveType");

            string filename = functions.getOutputFilename(Globals.ThisAddIn.cche.curr_EPUB.Title, Globals.ThisAddIn.cche.curr_EPUB.Creator, saveType.ToLower());


            if (System.IO.File.Exists(filename))
            {
                System.Diagnostics.Process.Start("Explorer.exe", "/select,\"" + filename);
            }
            else
            {
                System.Diagnostics.Process.Start(outpath);
            }
        }

        private void btnNcx_Click(object sender, RibbonControlEventArgs e)
        {
            if (saveBeforeAction())
            {
                Globals.ThisAddIn.Application.ActiveWindow.DocumentMap = false;
                // This runs on the UI thread, so Word is blocked for the 250 ms sleep.
                System.Threading.Thread.Sleep(250); //给主文档结构图留出打开的时间
                Globals.ThisAddIn.Application.ActiveWindow.DocumentMap = true; //打开主文档结构图
                Globals.ThisAddIn.Application.ActiveDocument.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;
            }
        }

        private void btnAut_Click(object sender, RibbonControlEventArgs e)
        {
            // Edits the author metadata on the shared EPUB object in place. Unlike the publish
            // flow, isok is not checked here.
            if (saveBeforeAction())
            {
                this.ProcessingView(true);
                aut aut = new aut();
                aut.mepub = Globals.ThisAddIn.cche.curr_EPUB;
                aut.ShowDialog();
                this.ProcessingView(false);
            }
        }

        private void btnSetcover_Click(object sender, RibbonControlEventArgs e)
        {
            // Rewrites the active document into the EPUB object before the cover dialog, using the
            // same dated cache names as buildfile. Unlike buildfile, it does not write the OPF.
            if (saveBeforeAction())
            {
                this.ProcessingView(true);
                string filename = "WordFliter_" + String.Format("{0:yyyyMMdd}", DateTime.Now);
                string htmlfilename = Globals.ThisAddIn.cche.cachepath + "\\" + filename + ".html";
                string filesfoldname = Globals.ThisAddIn.cche.cachepath + "\\" + filename + ".files";
                Globals.ThisAddIn.WriteLog("set cover btnclick");
                Globals.ThisAddIn.WriteLog("start WriteWordToEpubObj()");
                Globals.ThisAddIn.cche.curr_EPUB.WriteWordToEpubObj(Globals.ThisAddIn.Application.ActiveDocument, filesfoldname, htmlfilename);
                Globals.ThisAddIn.WriteLog("end WriteWordToEpubObj()");
                Globals.ThisAddIn.WriteLog("start setcover window");
                setcover setcover = new setcover();
                setcover.mepub = Globals.ThisAddIn.cche.curr_EPUB;
                setcover.ShowDialog();

                Globals.ThisAddIn.WriteLog("end setcover window");
                Globals.ThisAddIn.WriteLog("");
                this.ProcessingView(false);
            }
        }

        private void btnAbout_Click(object sender, RibbonControlEventArgs e)
        {
            About About = new About();
            About.ShowDialog();
        }

        /// <summary>
        /// Thread body for the epub button. It builds an epub named from the EPUB title and
        /// creator, with the ribbon disabled for the duration.
        /// </summary>
        private void markepub(object obj)
        {

            Globals.ThisAddIn.WriteLog("markepub start!");
            ProcessingView(true);

            this.buildfile(functions.getOutputFilename(Globals.ThisAddIn.cche.curr_EPUB.Title, Globals.ThisAddIn.cche.curr_EPUB.Creator, "epub"), "epub");

            ProcessingView(false);
            Globals.ThisAddIn.WriteLog("markepub end!");
        }
        private void btnBuildepub_Click(object sender, RibbonControlEventArgs e)
        {
            // Same thread pattern as Publish, with markepub doing the work and the timer started
            // at once.
            if (saveBeforeAction())
            {
                Thread markepubthread = new Thread(new ParameterizedThreadStart(markepub));
                markepubthread.SetApartmentState(ApartmentState.STA);
                markepubthread.Start(Globals.ThisAddIn.Application.ActiveDocument);
                this.processing_timer.Enabled = true;
            }
        }

        /// <summary>
        /// Thread body for the mobi button; it mirrors markepub with the mobi type.
        /// </summary>
        private void makemobi(object obj)
        {
            ProcessingView(true);
            this.buildfile(functions.getOutputFilename(Globals.ThisAddIn.cche.curr_EPUB.Title, Globals.ThisAddIn.cche.curr_EPUB.Creator, "mobi"), "mobi");
            ProcessingView(false);
        }

        private void btnBuildmobi_Click(object sender, RibbonControlEventArgs e)
        {
            if (saveBeforeAction())
            {
                Globals.ThisAddIn.WriteLog("start btn build mobi()");

                Thread makemobithread = new Thread(new ParameterizedThreadStart(makemobi));
                makemobithread.SetApartmentState(ApartmentState.STA);
                makemobithread.Start(Globals.ThisAddIn.Application.ActiveDocument);
                this.processing_timer.Enabled = true;

                Globals.ThisAddIn.WriteLog("end btn build mobi()");
            }
        }

        /// <summary>
        /// 处理时显示的界面
        /// </summary>
        /// <param name="show">是否显示</param>
        private void ProcessingView(bool show)
        {
            // Toggles eleven buttons, the processing group and the timer together; Register and
            // About stay usable throughout. Exceptions are swallowed, so a failed ribbon update
            // does not stop the caller's build.
            try
            {
                if (show)
                {
                    this.groupProcessing.Visible = true;
                    this.btnImport.Enabled = false;
                    this.btnReading.Enabled = false;
                    this.btnPublish.Enabled = false;
                    this.btnSetcover.Enabled = false;
                    this.btnAut.Enabled = false;
                    this.btnNcx.Enabled = false;
                    this.btnBuildepub.Enabled = false;
                    this.btnBuildmobi.Enabled = false;
                    this.btnSaveAsPDF.Enabled = false;
                    this.btnSetting.Enabled = false;
                    this.btnBrowseout.Enabled = false;
                    this.processing_timer.Enabled = true;
                }
                else
                {
                    this.groupProcessing.Visible = false;
                    this.btnImport.Enabled = true;
                    this.btnReading.Enabled = true;
                    this.btnPublish.Enabled = true;
                    this.btnSetcover.Enabled = true;
                    this.btnAut.Enabled = true;
                    this.btnNcx.Enabled = true;
                    this.btnBuildepub.Enabled = true;
                    this.btnBuildmobi.Enabled = true;
                    this.btnSaveAsPDF.Enabled = true;
                    this.btnSetting.Enabled = true;
                    this.btnBrowseout.Enabled = true;
                    this.processing_timer.Enabled = false;
                }
            }
            catch
            {
            }
        }

        private void btnProcessing_Click(object sender, RibbonControlEventArgs e)
        {

        }

        /// <summary>
        /// 执行操作之前先保存文件
        /// </summary>
        /// <returns></returns>
        private bool saveBeforeAction()
        {
            // Precondition for most actions: the active document must be saved and bound to the
            // cache. Returns true on success and false when the user declines to save or the save
            // throws.
            Word.Document oDoc = Globals.ThisAddIn.Application.ActiveDocument;
            Globals.ThisAddIn.WriteLog("saveBeforeAction() start");
            Globals.ThisAddIn.WriteLog("doc:" + oDoc.FullName);
            // A FullName with no backslash after the first character marks a document never saved
            // to disk. The user is asked to save, and a save that throws returns false.
            if (oDoc.FullName.IndexOf(@"\") <= 0)
            {
                Globals.ThisAddIn.WriteLog(" <= 0");
                if (System.Windows.Forms.MessageBox.Show(getLang.getString("filehasnotsavedpleasesavethefileatfirst"), "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    try
                    {
                        oDoc.Save();
                        this.isinit = false;
                        this.markcache(oDoc);
                    }
                    catch
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                Globals.ThisAddIn.WriteLog(" > 0");
                oDoc.Save();
                // The cache is rebound when another document has become active or the cache folder
                // has been deleted. Example: after switching from book A to book B, ActiveDocument
                // differs from cche.ActiveDocument, so isinit is cleared and markcache binds to B.
                // Saving A again leaves the cache as it is.
                if (Globals.ThisAddIn.Application.ActiveDocument != Globals.ThisAddIn.cche.ActiveDocument || (!System.IO.Directory.Exists(Globals.ThisAddIn.cche.cachepath)))
                {
                    this.isinit = false;
                    Globals.ThisAddIn.WriteLog("saveBeforeAction::isinit::False");
                }

                // Runs synchronously here, unlike the thread started by the document event
                // handlers. It rebuilds only when isinit is false.
                this.markcache(oDoc);

            }
            Globals.ThisAddIn.WriteLog("saveBeforeAction() end!");
            return true;

        }

        private void btnReading_Click(object sender, RibbonControlEventArgs e)
        {
            // Closes the document map before switching to reading view; no save or cache binding
            // is needed.
            Globals.ThisAddIn.Application.ActiveWindow.DocumentMap = false;
            Globals.ThisAddIn.Application.ActiveDocument.ActiveWindow.View.Type = Word.WdViewType.wdReadingView;
        }
    }
}
