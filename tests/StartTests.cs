/*
 * Checks the ribbon's state at start, the settings dialog, the output file naming rules and the
 * trial export countdown. The tests share the add-in's config settings and the options.dat licence
 * file. Each test that changes them puts the defaults back in a finally block, so the tests do not
 * depend on the order they run in.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using eEditor;
using Xunit;

public class StartTests
{
    public StartTests()
    {
        Assert.NotNull(Host.Book);
    }

    /// <summary>
    /// Licence state is kept as JSON in this file under the roaming application data folder.
    /// </summary>
    private static readonly string options = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/.WordMate/options.dat";

    [Fact]
    public void Start_labels_every_button_shows_register_and_saves_the_default_settings()
    {
        Ribbon1 ribbon = Host.Ribbon;
        Assert.Equal("WordMate", ribbon.tab1.Label);
        Assert.Equal("Import", ribbon.btnImport.Label);
        Assert.Equal("Reading View", ribbon.btnReading.Label);
        Assert.Equal("Import/Publish", ribbon.groupimport.Label);
        // Every item in every group on the tab must have a non-empty label.
        Assert.All(ribbon.tab1.Groups.SelectMany(g => g.Items), b => Assert.False(string.IsNullOrEmpty(b.Label)));
        Assert.True(ribbon.btnRegister.Visible && ribbon.btnRegister.Enabled);
        Assert.False(ribbon.groupProcessing.Visible);
        Assert.Contains("\"RegisteredFlag\":false", File.ReadAllText(options));
        Assert.Equal(eCore_Converter.MyDocumentspath, Globals.ThisAddIn.readIni("config", "OUTPath"));
        Assert.Equal("title-author", Globals.ThisAddIn.readIni("config", "SaveFileName"));
        Assert.Equal("EPUB", Globals.ThisAddIn.readIni("config", "SaveType"));
    }

    [Fact]
    public void Settings_confirm_saves_the_settings_and_the_publish_icon_follows_the_type()
    {
        // The click thread is joined only after Confirm, so the settings are read once the click
        // has returned.
        Thread click = Host.Click(Host.Ribbon.btnSetting);
        System.Windows.Forms.Form config = Host.Find("eEditor.config");
        Host.Do(config, "lstSaveType", c => ((System.Windows.Forms.ListBox)c).SelectedItem = "PDF");
        Host.Do(config, "lstSaveFileName", c => ((System.Windows.Forms.ListBox)c).SelectedItem = "yy-mm-dd-hh");
        Host.Press(config, "btnConfirm");
        click.Join();
        try
        {
            Assert.Equal("PDF", Globals.ThisAddIn.readIni("config", "SaveType"));
            Assert.Equal("yy-mm-dd-hh", Globals.ThisAddIn.readIni("config", "SaveFileName"));
            Assert.Equal(eCore_Converter.MyDocumentspath, Globals.ThisAddIn.readIni("config", "OUTPath"));
            // Checks that the publish button's icon switched to the PDF image, by comparing the
            // pixel at (16,16) with the PDF resource.
            Assert.Equal(eEditor.Properties.Resources.pdffile.GetPixel(16, 16), ((Bitmap)Host.Ribbon.btnPublish.Image).GetPixel(16, 16));
        }
        finally
        {
            Globals.ThisAddIn.writeIni("config", "SaveType", "EPUB");
            Globals.ThisAddIn.writeIni("config", "SaveFileName", "title-author");
            Host.Ribbon.ribbonShow(true);
        }
    }

    [Fact]
    public void Output_file_is_named_by_the_setting_in_the_output_folder_or_my_documents()
    {
        try
        {
            // An OUTPath that does not exist falls back to My Documents; with title-author naming,
            // Title and Author give "Title-Author.epub".
            Globals.ThisAddIn.writeIni("config", "OUTPath", "/no/such/folder");
            Assert.Equal(eCore_Converter.MyDocumentspath + "\\Title-Author.epub", functions.getOutputFilename("Title", "Author", "epub"));
            Globals.ThisAddIn.writeIni("config", "OUTPath", Host.Books);
            // In this mode the name comes from the open Word document, novel, and not from the
            // title or author.
            Globals.ThisAddIn.writeIni("config", "SaveFileName", "the same as \"word file name\"");
            Assert.Equal(Host.Books + "\\novel.pdf", functions.getOutputFilename("Title", "Author", "pdf"));
            Globals.ThisAddIn.writeIni("config", "SaveFileName", "yy-mm-dd-hh");
            Assert.Equal(Host.Books + "\\" + DateTime.Now.ToString("yy-MM-dd-HH") + ".mobi", functions.getOutputFilename("Title", "Author", "mobi"));
        }
        finally
        {
            Globals.ThisAddIn.writeIni("config", "OUTPath", eCore_Converter.MyDocumentspath);
            Globals.ThisAddIn.writeIni("config", "SaveFileName", "title-author");
        }
    }

    [Fact]
    public void Trial_counts_each_export_down_and_at_zero_lets_nothing_pass()
    {
        LicenseOptions licence = Globals.ThisAddIn.m_LicenseInfo;
        int left = licence.m_LicenseOptions.ExportCount;
        // Setting the count to 1 leaves exactly one export before the trial runs out.
        licence.m_LicenseOptions.ExportCount = 1;
        try
        {
            // The first call passes and counts down to 0, and the new count is saved to
            // options.dat.
            Assert.True(Globals.ThisAddIn.ShowBuyURL());
            Assert.Contains("\"ExportCount\":0", File.ReadAllText(options));
            bool passed = true;
            // At zero the call shows a message box that blocks, so it runs on its own thread while
            // this thread closes the box. passed starts true, so the assertion shows a false
            // return.
            Thread check = new Thread(() => passed = Globals.ThisAddIn.ShowBuyURL());
            check.Start();
            Host.Close(Host.Find("MessageBoxForm"));
            check.Join();
            Assert.False(passed);
        }
        finally
        {
            licence.m_LicenseOptions.ExportCount = left;
            // Write saves the restored count back to options.dat for the tests that follow.
            licence.Write();
        }
    }
}
