/*
 * Compile-time constants shared across the add-in: identity and display strings, web and support
 * addresses, version strings, a platform byte and import and export counts. Other code reads them
 * directly. For example, the converter builds its tool folder path from Version, so changing
 * Version changes where that executable is looked for.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing.Text;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Web;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.Office.Interop.Word;
using ICSharpCode.SharpZipLib.Zip;

namespace eEditor
{
    class Comm
    {
		public const string SiteURL = "http://www.evretia.com";
		public const string CompanyName = "Evretia Studio";
		public const string ProductName = "WordMate";
		public const string ProductNameUrl = "WordMate";
		public const string SupportEmail = "support@evretia.com";
		public const string ProductBuyUrl = "http://www.evretia.com/ebook-editor";
		public const string ProductId = "36498-35";
		/// <summary>
		/// Each Version value gets its own tool folder, named dll_ followed by this string under
		/// the Documents-based path in eCore_Converter.
		/// </summary>
		public const string Version = "1.0.2.49";
		public const string VersionReg = "1.0";
		public const byte Platform = 87;

		public const int ImportCount = 30;
		public const int ExportCount = 30;
    }
}
