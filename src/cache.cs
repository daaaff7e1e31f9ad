using System.IO;
using Word = Microsoft.Office.Interop.Word;

namespace eEditor
{
    /// <summary>The book cache of the document being worked on: a folder of its own and its EPUB workspace.</summary>
    public class cache
    {
        public Word.Document ActiveDocument;
        public string cachepath;
        public EPUB curr_EPUB;

        public void init()
        {
            cachepath = eCore_Converter.MyDocumentspath + "\\WordMate\\cache\\" + functions.md5(ActiveDocument.FullName);
            functions.CreateDirectory(cachepath);
        }

        /// <summary>Inserts a file into the active document; an .epub page by page, in its spine's order.</summary>
        public void importfile(string file)
        {
            if (Path.GetExtension(file).ToLower() == ".epub")
            {
                EPUB epub = new EPUB();
                epub.FilePath = cachepath + "\\IMPORT";
                foreach (string page in epub.ReadEpub(file))
                {
                    Globals.ThisAddIn.Application.Selection.InsertFile(page);
                }
            }
            else
            {
                Globals.ThisAddIn.Application.Selection.InsertFile(file);
            }
        }
    }
}
