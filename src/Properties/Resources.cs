using System.Drawing;

namespace eEditor.Properties
{
    /// <summary>The ribbon's and BuildOk's icons, embedded as PNG files.</summary>
    internal class Resources
    {
        internal static Bitmap epubfile => Load("epubfile.png");
        internal static Bitmap pdffile => Load("pdffile.png");
        internal static Bitmap mobifile => Load("mobifile.png");

        private static Bitmap Load(string name)
        {
            // A copy: Mono's PictureBox draws no bitmap that is still read from its stream.
            return new Bitmap(new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream(name)));
        }
    }
}
