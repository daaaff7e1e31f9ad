/*
 * Holds the add-in's shared state: the licence, the book cache, and an INI settings file and log
 * under the user's roaming application data folder. The host builds ThisAddIn, which registers
 * itself in Globals, then asks for the ribbon objects and calls Startup. Other code reaches
 * settings and Word only through Globals.ThisAddIn, so that must be set first. Settings are plain
 * text lines, read and rewritten whole on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Word = Microsoft.Office.Interop.Word;

namespace eEditor
{
    public partial class ThisAddIn
    {
        public LicenseOptions m_LicenseInfo = new LicenseOptions();
        public cache cche;
        private static readonly string settingsPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\.WordMate";
        private static readonly string iniFile = settingsPath + "\\WordMate.ini";

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            m_LicenseInfo.Get();
            cche = new cache();
            // readIni gives "" both when the file is missing and when OUTPath is empty, so either
            // case writes all three defaults and overwrites any SaveFileName or SaveType already
            // set. "title-author" matches neither special case in functions.getOutputFilename, so
            // names come out as title-creator.
            if (readIni("config", "OUTPath") == "")
            {
                writeIni("config", "OUTPath", eCore_Converter.MyDocumentspath);
                writeIni("config", "SaveFileName", "title-author");
                writeIni("config", "SaveType", "EPUB");
            }
        }

        public string readIni(string section, string key)
        {
            string current = "";
            foreach (string line in File.Exists(iniFile) ? File.ReadAllLines(iniFile) : new string[0])
            {
                // Lines are compared as they stand, without trimming, so "[config] " or "
                // OUTPath=" is not recognised.
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2);
                }
                else if (current == section && line.StartsWith(key + "="))
                {
                    // The first match in the section wins; e.g. "OUTPath=C:\Books" with key
                    // "OUTPath" gives "C:\Books".
                    return line.Substring(key.Length + 1);
                }
            }
            return "";
        }

        public void writeIni(string section, string key, string value)
        {
            // Serialises writers in this process on the shared static string; readIni takes no
            // lock.
            lock (settingsPath)
            {
                List<string> lines = File.Exists(iniFile) ? File.ReadAllLines(iniFile).ToList() : new List<string>();
                // IndexOf is -1 when the header is absent, so i is 0 there; otherwise i is the
                // first line after the header.
                int i = lines.IndexOf("[" + section + "]") + 1;
                if (i == 0)
                {
                    lines.Add("[" + section + "]");
                    i = lines.Count;
                }
                // Example: with lines [config], OUTPath=C:\Books, [other], writing SaveType starts
                // at 1, skips OUTPath, stops at [other], and inserts the new line before it,
                // inside [config].
                while (i < lines.Count && !lines[i].StartsWith("[") && !lines[i].StartsWith(key + "="))
                {
                    i++;
                }
                if (i < lines.Count && lines[i].StartsWith(key + "="))
                {
                    lines[i] = key + "=" + value;
                }
                else
                {
                    lines.Insert(i, key + "=" + value);
                }
                functions.CreateDirectory(settingsPath);
                File.WriteAllLines(iniFile, lines);
            }
        }

        public void WriteLog(string text)
        {
            lock (settingsPath)
            {
                functions.CreateDirectory(settingsPath);
                File.AppendAllText(settingsPath + "\\WordMate.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
            }
        }

        /// <summary>
        /// The trial check before every export: a registered, unexpired licence passes; otherwise
        /// each export uses one of ExportCount, and at 0 the buy page is offered and nothing passes.
        /// </summary>
        public bool ShowBuyURL()
        {
            if (m_LicenseInfo.m_LicenseOptions.RegisteredFlag && !m_LicenseInfo.m_LicenseOptions.ExpiredFlag)
            {
                return true;
            }
            if (m_LicenseInfo.m_LicenseOptions.ExportCount > 0)
            {
                m_LicenseInfo.m_LicenseOptions.ExportCount--;
                m_LicenseInfo.Write();
                return true;
            }
            MessageBox.Show(getLang.getString("trialover") + "\n" + Comm.ProductBuyUrl, Comm.ProductName);
            return false;
        }
    }

    /// <summary>What VSTO's generated code holds: the host hands Word in, creates the ribbon and starts the add-in.</summary>
    public partial class ThisAddIn
    {
        internal Word.Application Application;

        public ThisAddIn(Word.Application application)
        {
            Application = application;
            // This must happen before Ribbon1 loads, since its Load handler subscribes to Word
            // events through Globals.ThisAddIn.Application.
            Globals.ThisAddIn = this;
        }

        public RibbonBase[] CreateRibbonObjects()
        {
            // Each call adds another Ribbon1 to the shared list and returns all of them.
            Globals.Ribbons.ribbons.Add(new Ribbon1());
            return Globals.Ribbons.ribbons.ToArray();
        }

        public void Startup()
        {
            ThisAddIn_Startup(this, EventArgs.Empty);
        }
    }

    internal sealed class Globals
    {
        internal static ThisAddIn ThisAddIn;
        internal static Microsoft.Office.Tools.Word.ApplicationFactory Factory = new Microsoft.Office.Tools.Word.ApplicationFactory();
        internal static ThisRibbonCollection Ribbons = new ThisRibbonCollection();
    }

    internal sealed class ThisRibbonCollection
    {
        internal readonly List<RibbonBase> ribbons = new List<RibbonBase>();

        internal T GetRibbon<T>() where T : RibbonBase
        {
            // First throws InvalidOperationException when no ribbon of type T was created.
            return ribbons.OfType<T>().First();
        }
    }
}
