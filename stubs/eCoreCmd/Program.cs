// Stand-in for the maker's converter eCoreCmd.exe, which can't be had here. It takes the same
// command line, `eCoreCmd.exe c "<in>" "<out>" "<temp>" ""`, and hands the conversion to calibre's
// ebook-convert: in (an OPF, or any e-book calibre reads) to the format of out's extension.
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 4 || args[0] != "c")
        {
            Console.Error.WriteLine("usage: eCoreCmd.exe c \"<in>\" \"<out>\" \"<temp>\" \"\"");
            return 2;
        }
        string input = args[1].Replace('\\', '/'), output = args[2].Replace('\\', '/'), temp = args[3].Replace('\\', '/');
        Directory.CreateDirectory(temp);
        // calibre writes no AZW: such a book is written as MOBI and given the .azw name.
        bool azw = Path.GetExtension(output).ToLower() == ".azw";
        string target = azw ? Path.Combine(temp, Path.GetFileNameWithoutExtension(output) + ".mobi") : output;
        string arguments = "\"" + input + "\" \"" + target + "\"";
        if (input.EndsWith(".opf"))
        {
            // calibre's OPF input passes over the OPF's cover meta, so the cover it names is handed on.
            XmlDocument opf = new XmlDocument();
            opf.Load(input);
            XmlElement meta = (XmlElement)opf.SelectSingleNode("//*[local-name()='meta'][@name='cover']");
            XmlElement item = meta == null ? null : (XmlElement)opf.SelectSingleNode("//*[local-name()='item'][@id='" + meta.GetAttribute("content") + "']");
            if (item != null)
            {
                arguments += " --cover \"" + Path.Combine(Path.GetDirectoryName(input), item.GetAttribute("href")) + "\"";
            }
        }
        ProcessStartInfo start = new ProcessStartInfo("ebook-convert", arguments) { UseShellExecute = false };
        start.EnvironmentVariables["TMPDIR"] = temp;
        Process convert = Process.Start(start);
        convert.WaitForExit();
        if (convert.ExitCode == 0 && azw)
        {
            File.Delete(output);
            File.Move(target, output);
        }
        return convert.ExitCode;
    }
}
