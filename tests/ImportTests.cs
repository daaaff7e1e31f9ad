/*
 * Drives the import button into a fresh document per test and checks that document's saved file.
 * Import opens the document, presses import on its own thread and answers the file dialog. It then
 * runs the test's answer for any further dialog before joining the click and reading the file back
 * from disk, so each test also shows that the import saved the document.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

public class ImportTests
{
    /// <summary>Imports files through the import button into a document of its own and gives that document's saved text.</summary>
    private static string Import(string name, System.Action answer, params string[] files)
    {
        File.WriteAllText(Host.Books + "/" + name, "<html><body><p>Start</p></body></html>");
        Word.Document doc = Host.Open(Host.Books + "/" + name);
        try
        {
            Thread click = Host.Click(Host.Ribbon.btnImport);
            Host.Choose(files.Select(f => Host.Books + "/" + f).ToArray());
            answer();
            click.Join();
            return File.ReadAllText(Host.Books + "/" + name);
        }
        finally
        {
            // Closing in finally leaves novel.htm active again even when the import fails.
            doc.Close();
        }
    }

    [Fact]
    public void Importing_one_text_file_puts_its_lines_into_the_saved_document()
    {
        File.WriteAllText(Host.Books + "/lines.txt", "First line\nSecond line\n");
        // The expected text is how the Word stub reads a .txt file: one p element per non-empty
        // line, each followed by a newline, right after the existing body.
        Assert.Contains("<p>Start</p><p>First line</p>\n<p>Second line</p>", Import("one.htm", () => { }, "lines.txt"));
    }

    [Fact]
    public void Import_list_checks_each_file_and_imports_those_that_pass_in_order()
    {
        using (ZipOutputStream zip = new ZipOutputStream(File.Create(Host.Books + "/book.epub")))
        {
            // The manifest lists two.xhtml first but the spine orders one then two, so the test
            // sees the import follow the spine.
            foreach (string[] entry in new[] {
                new[] { "META-INF/container.xml", "<container><rootfiles><rootfile full-path=\"OPS/book.opf\"/></rootfiles></container>" },
                new[] { "OPS/book.opf", "<package><manifest><item id=\"b\" href=\"two.xhtml\"/><item id=\"a\" href=\"one.xhtml\"/></manifest><spine><itemref idref=\"a\"/><itemref idref=\"b\"/></spine></package>" },
                new[] { "OPS/one.xhtml", "<html><body><p>Epub page one</p></body></html>" },
                new[] { "OPS/two.xhtml", "<html><body><p>Epub page two</p></body></html>" } })
            {
                zip.PutNextEntry(new ZipEntry(entry[0]));
                zip.Write(Encoding.UTF8.GetBytes(entry[1]), 0, Encoding.UTF8.GetByteCount(entry[1]));
            }
        }
        File.WriteAllText(Host.Books + "/notes.txt", "Text line");
        File.WriteAllText(Host.Books + "/data.xyz", "Not imported");
        string text = Import("list.htm", () =>
        {
            Form list = Host.Find("eEditor.ImportList");
            Host.Do(list, "gvImportList", c => Assert.Equal(new[] { "Ready", "Ready", "Failed: type not supported" }, ((DataGridView)c).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value)));
            Host.Press(list, "btnImport");
            // This Invoke is queued behind the BeginInvoke of the press, so the statuses are read
            // after the import click has been handled.
            Host.Do(list, "gvImportList", c => Assert.Equal(new[] { "Imported", "Imported", "Failed: type not supported" }, ((DataGridView)c).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value)));
            Host.Press(list, "btnClose");
        }, "book.epub", "notes.txt", "data.xyz");
        // Newlines are dropped because the dot in the pattern does not match them.
        Assert.Matches("Start.*Epub page one.*Epub page two.*Text line", text.Replace("\n", ""));
        Assert.DoesNotContain("Not imported", text);
    }
}
