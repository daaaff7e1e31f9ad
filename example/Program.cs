// Word's part, as far as WordMate needs it: starts the add-in, shows its ribbon and opens the
// document named on the command line.
using System;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Tools.Word;

class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var word = new Microsoft.Office.Interop.Word.Application();
        var addIn = new eEditor.ThisAddIn(word);
        RibbonBase ribbon = addIn.CreateRibbonObjects()[0];
        addIn.Startup();
        ribbon.PerformLoad();
        var window = new HostWindow(ribbon);
        window.Shown += (s, e) => word.Documents.Open(args[0]);
        Application.Run(window);
    }
}
