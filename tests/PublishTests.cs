/*
 * Drives the add-in's publish flows through its ribbon and dialogs, then checks the files they
 * write. The EPUB test walks the whole dialog chain in order: cover, then title, then chapter
 * names, then the result dialog. Each dialog is found by its form name and driven by control name.
 * Output paths come from the SaveType and SaveFileName settings, so the PDF-type test restores
 * SaveType to EPUB when it finishes.
 */
using System.IO;
using System.Windows.Forms;
using eEditor;
using Xunit;

public class PublishTests
{
    public PublishTests()
    {
        Assert.NotNull(Host.Book);
    }

    [Fact]
    public void Publish_EPUB_carries_the_chosen_cover_the_new_title_and_the_renamed_chapter()
    {
        Host.Click(Host.Ribbon.btnPublish).Join();
        Form cover = Host.Find("eEditor.setcover");
        // The cover dialog must open with pic.png already selected, so pressing OK keeps that
        // image.
        Host.Do(cover, "lstImages", c => Assert.EndsWith("pic.png", (string)((ListBox)c).SelectedItem));
        Host.Press(cover, "btnOK");
        Form aut = Host.Find("eEditor.aut");
        Host.Do(aut, "txtTitle", c => c.Text = "Storm Book");
        Host.Press(aut, "btnOK");
        Form chapters = Host.Find("eEditor.BuildPath");
        // Index 1 picks the second chapter, which is the one renamed before OK.
        Host.Do(chapters, "lstChapters", c => ((ListBox)c).SelectedIndex = 1);
        Host.Do(chapters, "txtName", c => c.Text = "The Morning");
        Host.Press(chapters, "btnRename");
        Host.Press(chapters, "btnOK");
        Form ok = Host.Find("eEditor.BuildOk");
        Assert.Equal("EPUB has been published", ok.Text);
        Host.Close(ok);
        string book = BuildTests.Output("epub");
        // The default title-author naming joins the new title and the EPUB's creator with a dash.
        Assert.EndsWith("Storm Book-" + Globals.ThisAddIn.cche.curr_EPUB.Creator + ".epub", book);
        // The chosen pic.png is packaged as cover.png, so the OPF refers to that name.
        Assert.Contains("href=\"cover.png\"", BuildTests.Read(book, ".opf"));
        Assert.Contains("<dc:title>Storm Book</dc:title>", BuildTests.Read(book, ".opf"));
        Assert.Contains("<text>The Morning</text>", BuildTests.Read(book, "toc.ncx"));
    }

    [Fact]
    public void Publish_cancelled_at_the_cover_makes_no_file()
    {
        string book = BuildTests.Output("epub");
        // Deleting any earlier output first means the final check really shows that this run wrote
        // nothing.
        File.Delete(book);
        Host.Click(Host.Ribbon.btnPublish).Join();
        Host.Press(Host.Find("eEditor.setcover"), "btnCancel");
        // Waits until the processing group hides, so the cancelled run has ended before the file
        // check.
        Host.Wait(() => !Host.Ribbon.groupProcessing.Visible);
        Assert.False(File.Exists(book));
    }

    [Fact]
    public void Save_as_PDF_writes_the_documents_text()
    {
        BuildTests.Publish(Host.Ribbon.btnSaveAsPDF, "PDF has been published");
        string pdf = File.ReadAllText(BuildTests.Output("pdf"));
        Assert.StartsWith("%PDF", pdf);
        // The raw file is read as text, so this passes only if the sentence sits uncompressed as a
        // Tj operand.
        Assert.Contains("(A dark & stormy night.) Tj", pdf);
    }

    [Fact]
    public void Publish_with_type_PDF_takes_the_PDF_path()
    {
        Globals.ThisAddIn.writeIni("config", "SaveType", "PDF");
        try
        {
            // Removing the old PDF first shows that this publish wrote a new one.
            File.Delete(BuildTests.Output("pdf"));
            BuildTests.Publish(Host.Ribbon.btnPublish, "PDF has been published");
            Assert.StartsWith("%PDF", File.ReadAllText(BuildTests.Output("pdf")));
        }
        finally
        {
            Globals.ThisAddIn.writeIni("config", "SaveType", "EPUB");
        }
    }
}
