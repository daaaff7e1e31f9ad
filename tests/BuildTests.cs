/*
 * Drives the add-in's build and view buttons against the Host's open book and checks the files and
 * window state they leave. All tests share one add-in, cache and converter, so each puts the book
 * back as the active document and the real converter back in place.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using eEditor;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

public class BuildTests
{
    internal static string Output(string type)
    {
        // The path is built from the cached book's title and creator, so it follows whichever
        // document the cache is bound to.
        return functions.getOutputFilename(Globals.ThisAddIn.cche.curr_EPUB.Title, Globals.ThisAddIn.cche.curr_EPUB.Creator, type);
    }

    /// <summary>Presses the button, closes the BuildOk it shows and waits until the ribbon is free again.</summary>
    internal static void Publish(RibbonButton button, string title)
    {
        Host.Click(button).Join();
        System.Windows.Forms.Form ok = Host.Find("eEditor.BuildOk");
        Assert.Equal(title, ok.Text);
        Host.Close(ok);
        // Waiting for the processing group to hide and both buttons to come back keeps the next
        // test from clicking while the ribbon is still busy.
        Host.Wait(() => !Host.Ribbon.groupProcessing.Visible && Host.Ribbon.btnPublish.Enabled && Host.Ribbon.btnBuildepub.Enabled);
    }

    /// <summary>Each file of a book, by name: its text, or "" for an image.</summary>
    internal static string Read(string book, string name)
    {
        using (ZipFile zip = new ZipFile(book.Replace('\\', '/')))
        {
            // First throws when no entry name ends with name, so Assert.NotNull on an image only
            // shows that the entry is there.
            ZipEntry entry = zip.Cast<ZipEntry>().First(e => e.Name.EndsWith(name));
            return new StreamReader(zip.GetInputStream(entry)).ReadToEnd();
        }
    }

    [Fact]
    public void Build_EPUB_makes_a_book_of_the_text_image_style_chapters_and_information()
    {
        Publish(Host.Ribbon.btnBuildepub, "EPUB has been published");
        string book = Output("epub");
        Assert.Contains("A dark &amp; stormy night.", Read(book, "content_split_000.html"));
        Assert.NotNull(Read(book, "Images/pic.png"));
        Assert.Contains("margin", Read(book, "stylesheet.css"));
        // Skip(1) drops the NCX's first text element, the book's title, leaving the entries made
        // from the h1 and h2 headings of novel.htm.
        Assert.Equal(new[] { "Chapter One", "Chapter Two" }, Regex.Matches(Read(book, "toc.ncx"), "<text>([^<]*)</text>").Cast<Match>().Skip(1).Select(m => m.Groups[1].Value));
        Assert.Contains("<dc:title>novel</dc:title>", Read(book, ".opf"));
        Assert.Contains(">" + Environment.UserName + "</dc:creator>", Read(book, ".opf"));
    }

    [Fact]
    public void Build_MOBI_makes_a_MOBI_book()
    {
        Publish(Host.Ribbon.btnBuildmobi, "MOBI has been published");
        // A MOBI file is a Palm database whose type and creator, the 8 bytes at offset 60, read
        // BOOKMOBI.
        Assert.Equal("BOOKMOBI", Encoding.ASCII.GetString(File.ReadAllBytes(Output("mobi")), 60, 8));
    }

    [Fact]
    public void Converter_without_output_gives_0x1000201_and_a_failed_build_and_publish()
    {
        string input = Host.Books + "/novel.htm", converter = eCore_Converter.dll_addr.Replace('\\', '/') + "eCoreCmd.exe";
        File.Move(converter, converter + ".real");
        try
        {
            File.WriteAllText(converter, "#!/bin/sh\nexit 0\n");
            Process.Start("chmod", "+x " + converter).WaitForExit();
            Assert.Equal(0x1000201, eCore_Converter.Converter(input, Host.Books + "/out/none.epub"));
            Publish(Host.Ribbon.btnBuildepub, "EPUB generation failed");
            Host.Click(Host.Ribbon.btnPublish).Join();
            foreach (string dialog in new[] { "eEditor.setcover", "eEditor.aut", "eEditor.BuildPath" })
            {
                Host.Press(Host.Find(dialog), "btnOK");
            }
            System.Windows.Forms.Form ok = Host.Find("eEditor.BuildOk");
            Assert.Equal("EPUB generation failed", ok.Text);
            Host.Close(ok);
        }
        finally
        {
            // Putting the real converter back even when an assertion fails keeps the later tests,
            // which use the same converter, working.
            File.Delete(converter);
            File.Move(converter + ".real", converter);
        }
    }

    [Fact]
    public void Opening_a_document_binds_the_book_cache_to_it()
    {
        File.WriteAllText(Host.Books + "/other.txt", "Other text");
        Word.Document other = Host.Open(Host.Books + "/other.txt");
        try
        {
            // The cache folder is named by the md5 of the document's FullName, with the Windows
            // backslashes the stub gives it.
            Assert.Equal(eCore_Converter.MyDocumentspath + "\\WordMate\\cache\\" + functions.md5(other.FullName), Globals.ThisAddIn.cche.cachepath);
            Assert.True(File.Exists(Globals.ThisAddIn.cche.curr_EPUB.FilePath + "META-INF\\container.xml"));
            Assert.Equal("other", Globals.ThisAddIn.cche.curr_EPUB.Title);
        }
        finally
        {
            // The stub's ActiveDocument is the last one opened, so closing this one makes
            // novel.htm active again for the other tests.
            other.Close();
        }
    }

    [Fact]
    public void Reading_view_and_table_of_contents_set_the_view_and_the_document_map()
    {
        Host.Click(Host.Ribbon.btnReading).Join();
        Assert.Equal(Word.WdViewType.wdReadingView, Host.Word.ActiveDocument.ActiveWindow.View.Type);
        Assert.False(Host.Word.ActiveWindow.DocumentMap);
        Host.Click(Host.Ribbon.btnNcx).Join();
        Assert.Equal(Word.WdViewType.wdPrintView, Host.Word.ActiveDocument.ActiveWindow.View.Type);
        Assert.True(Host.Word.ActiveWindow.DocumentMap);
    }
}
