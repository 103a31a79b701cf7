using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace MeldeRix.Engine.Utility
{
    public static class cExtensionMethods
    {
        /// <summary>
        /// The MD5 of a file's content as lowercase hex.
        /// </summary>
        public static string GetMD5Hash(string sFilePath)
        {
            using (MD5 oMd5 = MD5.Create())
            using (FileStream oStream = File.OpenRead(sFilePath))
            {
                return BitConverter.ToString(oMd5.ComputeHash(oStream)).Replace("-", "").ToLowerInvariant();
            }
        }

        /// <summary>
        /// A stable 64-bit CRC (ECMA-182) of the text, so the same machine always gives the same id.
        /// </summary>
        public static long GetCrcInt64(this string sText)
        {
            const ulong nPolynomial = 0xC96C5795D7870F42;
            ulong nCrc = ulong.MaxValue;
            foreach (byte b in Encoding.UTF8.GetBytes(sText ?? ""))
            {
                nCrc ^= b;
                for (int i = 0; i < 8; i++)
                    nCrc = (nCrc & 1) != 0 ? (nCrc >> 1) ^ nPolynomial : nCrc >> 1;
            }
            return (long)~nCrc;
        }

        /// <summary>
        /// Sets the tray tooltip past the 63 characters NotifyIcon.Text allows (Windows takes 127).
        /// </summary>
        public static void SetNotifyIconText(this NotifyIcon oNotifyIcon, string sText)
        {
            if (sText.Length > 127)
                sText = sText.Substring(0, 127);
            Type oType = typeof(NotifyIcon);
            BindingFlags oFlags = BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo oTextField = oType.GetField("text", oFlags);
            if (oTextField == null)
            {
                oNotifyIcon.Text = sText.Length > 63 ? sText.Substring(0, 63) : sText;
                return;
            }
            oTextField.SetValue(oNotifyIcon, sText);
            if ((bool)oType.GetField("added", oFlags).GetValue(oNotifyIcon))
                oType.GetMethod("UpdateIcon", oFlags).Invoke(oNotifyIcon, new object[] { true });
        }
    }
}
