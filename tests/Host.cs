using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using eEditor;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Word's part for the tests: one add-in, started as the host starts it, on a book of two chapters and an image.</summary>
static class Host
{
    internal static readonly Word.Application Word = new Word.Application();
    internal static readonly Ribbon1 Ribbon;
    internal static readonly string Books = Path.Combine(eCore_Converter.MyDocumentspath, "books");
    internal static readonly Word.Document Book;

    static Host()
    {
        ThisAddIn addIn = new ThisAddIn(Word);
        Ribbon = (Ribbon1)addIn.CreateRibbonObjects()[0];
        addIn.Startup();
        Ribbon.PerformLoad();
        Directory.CreateDirectory(eCore_Converter.dll_addr);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eCoreCmd.exe"), eCore_Converter.dll_addr + "eCoreCmd.exe", true);
        Directory.CreateDirectory(Path.Combine(Books, "pics"));
        new Bitmap(40, 60).Save(Path.Combine(Books, "pics", "pic.png"), ImageFormat.Png);
        File.WriteAllText(Path.Combine(Books, "novel.htm"), "<html><head><style><!-- p { margin: 0 } --></style></head><body><h1>Chapter One</h1><p>A dark &amp; stormy night.</p>"
            + "<p><img src=\"pics/pic.png\"></p><h2>Chapter Two</h2><p>The morning came.</p></body></html>");
        Book = Open(Path.Combine(Books, "novel.htm"));
    }

    /// <summary>Opens a document and waits until the add-in has bound its cache to it.</summary>
    internal static Word.Document Open(string file)
    {
        Word.Document doc = Word.Documents.Open(file);
        Wait(() => Globals.ThisAddIn.cche.ActiveDocument == doc && Globals.ThisAddIn.cche.curr_EPUB?.FilePath == Globals.ThisAddIn.cche.cachepath + "\\EPUB\\"
            && Globals.ThisAddIn.cche.curr_EPUB.getncxml().DocumentElement != null);
        return doc;
    }

    internal static void Wait(Func<bool> done)
    {
        for (int i = 0; i < 1200 && !done(); i++)
        {
            Thread.Sleep(100);
        }
        Assert.True(done());
    }

    /// <summary>Presses a ribbon button as a person would, on a thread of its own, so its dialogs can be answered.</summary>
    internal static Thread Click(RibbonButton button)
    {
        Thread t = new Thread(button.PerformClick);
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
        return t;
    }

    /// <summary>Waits for an open form whose type name ends with name.</summary>
    internal static Form Find(string name)
    {
        Form form = null;
        Wait(() => (form = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.GetType().FullName.EndsWith(name) && f.Visible)) != null);
        return form;
    }

    internal static void Do(Form form, string control, Action<Control> action)
    {
        form.Invoke(new Action(() => action(form.Controls.Find(control, true)[0])));
    }

    /// <summary>Presses a button without waiting, as its click may open a dialog of its own.</summary>
    internal static void Press(Form form, string button)
    {
        form.BeginInvoke(new Action(() => ((Button)form.Controls.Find(button, true)[0]).PerformClick()));
    }

    /// <summary>Answers the open file dialog with the given files.</summary>
    internal static void Choose(params string[] files)
    {
        Form dialog = Find("DialogForm");
        dialog.BeginInvoke(new Action(() =>
        {
            dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = string.Join(" ", files.Select(f => "\"" + f + "\""));
            dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
        }));
    }

    internal static void Close(Form form)
    {
        form.Invoke(new Action(form.Close));
        Wait(() => !Application.OpenForms.Cast<Form>().Contains(form));
    }
}
