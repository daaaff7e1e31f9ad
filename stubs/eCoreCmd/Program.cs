// Stand-in for the maker's converter eCoreCmd.exe, which can't be had here. It takes the same
// command line, `eCoreCmd.exe c "<in>" "<out>" "<temp>" ""`, and hands the conversion to calibre's
// ebook-convert: in (an OPF, or any e-book calibre reads) to the format of out's extension.
using System;
using System.Diagnostics;
using System.IO;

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
        ProcessStartInfo start = new ProcessStartInfo("ebook-convert", "\"" + input + "\" \"" + target + "\"") { UseShellExecute = false };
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
