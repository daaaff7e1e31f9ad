/*
 * Loads, creates and saves the application's license options as JSON in a per-user data folder,
 * and checks an email and registration code to mark the license as registered. Get runs once per
 * instance: it resets the struct, reads the file if present, deserializes it and re-checks the
 * stored code, or otherwise seeds import and export counts and writes a new file. Write relies on
 * the paths that only Get sets, so Get must run first. Two checks exist: one compares the code
 * against an embedded table, the other calls a native library through function pointers.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;

namespace eEditor
{
    public class LicenseOptions
    {
        /// <summary>
        /// Guards Get so later calls return without rereading the file.
        /// </summary>
        private Boolean m_InitFlag = false;
        /// <summary>
        /// VerifySN and VerifySN_Old write their registration results straight into this struct.
        /// </summary>
        public sLicenseOptions m_LicenseOptions;
        private String m_LicensePath;
        private String m_LicenseFile;

        public string ToJson()
        {
            // Serializes into memory, rewinds to position 0, copies every byte out and decodes
            // them as UTF-8.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(m_LicenseOptions.GetType());
            MemoryStream outMs = new MemoryStream();
            serializer.WriteObject(outMs, m_LicenseOptions);
            Byte[] outB = new Byte[outMs.Length];
            outMs.Position = 0;
            outMs.Read(outB, 0, (int)outMs.Length);
            return Encoding.UTF8.GetString(outB);
        }
        public void Get()
        {
            if (m_InitFlag == true)
            {
                return;
            }
            m_InitFlag = true;
            // Paths sit under the user's roaming application data folder.
            m_LicensePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\.WordMate";
            m_LicenseFile = m_LicensePath + "\\options.dat";
            string json_licO = "";

            // These defaults remain when no file or an empty file is found; a deserialized file
            // replaces them.
            m_LicenseOptions.RegCode = "";
            m_LicenseOptions.Email = "";
            m_LicenseOptions.RegisteredFlag = false;
            m_LicenseOptions.ExpiredFlag = false;

            if (File.Exists(m_LicenseFile))
            {
                json_licO = File.ReadAllText(m_LicenseFile);
            }

            if (json_licO.Length > 0)
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(m_LicenseOptions.GetType());
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json_licO));
                m_LicenseOptions = (sLicenseOptions)serializer.ReadObject(stream);
                // The result is ignored, and VerifySN changes flags only on success, so on failure
                // the flags stay as loaded from the file.
                VerifySN(m_LicenseOptions.Email, m_LicenseOptions.RegCode);
            }
            else
            {
                // With no saved data, a fresh file is written holding 30 imports, 30 exports and
                // no registration.
                m_LicenseOptions.ImportCount = 30;
                m_LicenseOptions.ExportCount = 30;
                Write();
            }
        }
        public void Write()
        {
            functions.CreateDirectory(m_LicensePath);
            // Replaces the whole file with the current options.
            File.WriteAllText(m_LicenseFile, ToJson());
        }
        public bool IsEmail(String Email)
        {
            // The pattern is unanchored, so any string containing an address-shaped part passes.
            return Regex.IsMatch(Email, @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
        }
        public bool CheckSN(string sn)
        {
            // Dashes at 7, 14, 21 and 28 give groups of 7, 6, 6, 6 and 7 characters, 32 in all
            // plus four dashes.
            return (sn.Length == 36) && sn[7] == '-' && sn[14] == '-' && sn[21] == '-' && sn[28] == '-';
        }
        public bool VerifySN_Old(string email, string regCode)
        {
            if (!IsEmail(email.Trim())) { return false; }
            if (!CheckSN(regCode.Trim())) { return false; }
            // Returns false without touching any flag if the library cannot be loaded.
            int hModule = functions.LoadLibrary(eCore_Converter.dll_addr + "libauthdll.dll");
            if (hModule == 0)
            {
                return false;
            }

            bool result = false;

            IntPtr ptrDS = functions.GetProcAddress(hModule, "DecomposeSerial_8");
            DecomposeSerial_8 pDecomposeSerial_8 = (DecomposeSerial_8)Marshal.GetDelegateForFunctionPointer(ptrDS, typeof(DecomposeSerial_8));
            LicenseInfo strInfo = new LicenseInfo();
            pDecomposeSerial_8(regCode, ref strInfo);

            IntPtr ptrVS = functions.GetProcAddress(hModule, "VerifySerial_20");
            VerifySerial_20 pVerifySerial_20 = (VerifySerial_20)Marshal.GetDelegateForFunctionPointer(ptrVS, typeof(VerifySerial_20));

            int nRet = pVerifySerial_20(87, email.Substring(0, 5), "36498-35", "1.0", regCode);
            if (nRet > 0)
            {
                // "1.0"[0] - '0' is 1 and "1.0"[2] - '0' is 0, so the decoded serial must report
                // version 1.0.
                if (strInfo.nProductMajorVersion == ("1.0"[0] - '0') && strInfo.nProductMinorVersion == ("1.0"[2] - '0'))
                {
                    m_LicenseOptions.RegisteredFlag = true;
                    m_LicenseOptions.RegCode = regCode;
                    m_LicenseOptions.Email = email;
                    result = true;
                }
            }
            else if (nRet == -6)
            {
                m_LicenseOptions.RegisteredFlag = true; // 已注册，但过期
                // Only -6 is handled besides positive results; any other return leaves the flags
                // unchanged.
                m_LicenseOptions.ExpiredFlag = true;
                result = false;
            }


            // Reached on every path once the library has loaded.
            functions.FreeLibrary(hModule);
            return result;
        }
        /// <summary>
        /// Signatures used to call the native exports through the pointers from GetProcAddress.
        /// </summary>
        private delegate int DecomposeSerial_8(string sn, ref LicenseInfo CodeInfo);
        private delegate int VerifySerial_20(byte Platform, string Id, string ProductId, string Version, string SN);
        public bool VerifySN(string email, string regCode)
        {
            if (!IsEmail(email.Trim())) { return false; }
            string sn = regCode.Trim();
            if (!CheckSN(sn)) { return false; }
            for (int i = 4; i > 0; i--)
            {
                // Removing at 28, 21, 14 then 7 keeps each earlier index valid, leaving the 32
                // non-dash characters.
                sn = sn.Remove(7 * i, 1);
            }
            for (int i = 0; i < 16; i++)
            {
                // Entry i starts at 32 * i, so the loop checks 16 back-to-back 32-character
                // entries; the stored RegCode keeps its original dashed form.
                if (sn == m_Code.Substring(32 * i, 32))
                {
                    m_LicenseOptions.RegisteredFlag = true;
                    m_LicenseOptions.RegCode = regCode;
                    m_LicenseOptions.Email = email;
                    return true;
                }
            }
            return false;
        }
        private string m_Code = "R5GJ4C3BXPKVZWTZ5TFA5648WTMZQZ4ZR5ZT9BFBXRE3H7HT5VZJUAP8WTDMG2WGR2JLUC8TXN6WDVY75SZ9VSQVWSVD58H6R3FBEWVJXRGF55HD5SHQFZ65WU2LXENVR5JBZNUKXR3XV5FG5S5NV9DEWUW6GWMGR2HUWL87XNDWZ4GR5SCX6GMEWT3352G2R3A8K3KNXRA9YRPW5T9AWNAXWTJGA2NWR537SW3KXPBPLLDM5UYE3DSFWTNB89WFR463RNQ5XP8WDFTU5TVQ4PY6WVTSDEJQR5AAK5ERXRLPMZJ95U8AQF78WVRLF25KR384J3P4XQ3GM96S5VQJ7M8ZWTFUV6E3R5UJPHN9XQF5EATB5UKRQJD2WVBNCYM7R3SLCLMRXRSZFGSL5VT5J42MWTWMK42HR3Y7XCGNXRGYD3RT5VNTV76EWS3YMWC2R2TBJYJLXRJWAW375TLH7ANHWUCR6Z7ZR3B3KTDFXQHDWCV45S723SDUWSM52C96";
    }
}
