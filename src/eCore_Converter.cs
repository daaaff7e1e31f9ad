/*
 * Runs an external command-line converter from a per-version folder under the user's Documents
 * directory and waits for it to exit. The converter is given the input path, the output path and a
 * scratch folder. The exit code, together with whether the output file appeared, sets the returned
 * status. The scratch folder is removed afterwards on every path that reaches the status checks.
 */
using System;
using Microsoft.Office.Interop.Word;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Runtime.Serialization.Json;

namespace eEditor
{
    class eCore_Converter
    {

        public static string MyDocumentspath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        public static string dll_addr = MyDocumentspath + "\\WordMate\\dll_" + Comm.Version + "\\";
        public static string TempDirectory = MyDocumentspath + "\\WordMate\\" + "ebook_meta_temp\\";

        public static int Converter(string inPath, string outPath)
        {
            // The scratch folder sits beside the output's folder. For outPath C:\out\book.epub it
            // is C:\out_temp.
            string tempPath = Path.GetDirectoryName(outPath) + "_temp";
            functions.CreateDirectory(tempPath);
            functions.CreateDirectory(Path.GetDirectoryName(outPath));

            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.FileName = dll_addr + "\\eCoreCmd.exe";
            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            startInfo.CreateNoWindow = false;
            // The arguments are the c command, then the quoted input, output and scratch paths,
            // then an empty quoted argument. The quotes keep paths with spaces as single
            // arguments.
            string arguments = " c ";
            arguments += "\"" + inPath + "\"";
            arguments += " ";
            arguments += "\"" + outPath + "\"";
            arguments += " ";
            arguments += "\"" + tempPath + "\"";
            arguments += " ";
            arguments += "\"\"";
            startInfo.Arguments = arguments;
            startInfo.WorkingDirectory = dll_addr.TrimEnd('\\');

            Globals.ThisAddIn.WriteLog("eCoreCmd.exe" + arguments);

            System.Diagnostics.Process proc = System.Diagnostics.Process.Start(startInfo);
            // This blocks the calling thread with no timeout until the tool finishes.
            proc.WaitForExit();
            int result = proc.ExitCode;
            proc.Dispose();

            System.Threading.Thread.Sleep(200);

            try
            {
                // Deletion errors are swallowed, so a leftover scratch folder never changes the
                // returned status.
                Directory.Delete(tempPath, true);
            }
            catch
            {
            }

            // A zero exit counts as success only if the output file exists. A zero exit with no
            // file returns 0x1000201, and a nonzero exit code is passed through unchanged.
            if (result == 0 && File.Exists(outPath))
            {
                return 0;
            }
            else if (result == 0)
            {
                return 0x1000201;
            }
            else
            {
                return result;

            }
        }
    }
}
