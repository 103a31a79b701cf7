using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace MeldeRix.Engine.Utility
{
    public class cIniReader
    {
        public const Int32 MAX_SECTION_SIZE = 2097152;  // 2 megabytes is the max
        public const Int32 MAX_VALUE_SIZE = 16384;      // 16 Kilobytes is the max

        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString", CharSet = CharSet.Unicode)]
        static extern Int64 WritePrivateProfileString(string sSection, string skey, string sVal, string sFilePath);
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode)]
        static extern Int32 GetPrivateProfileString(string sSection, string skey, string def, StringBuilder retVal, int size, string sFilePath);
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(string sAppName, string sKeyName, string sDefault, IntPtr nPtrReturnedString, UInt32 nSize, string sFileName);
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileSectionNames", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileSectionNames(IntPtr nPtrReturnBuffer, uint nSize, string sFileName);
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileSectionNames2", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileSectionNames2(byte[] lpszReturnBuffer, int nSize, string sFileName);
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileSection", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileSection(string sAppName, IntPtr nPtrReturnedString, UInt32 nSize, string sFileName);
        public String FileName { get; set; }

        /// <summary>
        /// Constructor for cIniReader.
        /// </summary>
        public cIniReader() { }
        /// <summary>
        /// Sets the file that every read and write in this class goes to.
        /// </summary>
        public cIniReader(string sFileName)
        {
            FileName = sFileName;
        }

        /// <summary>
        /// gets all sections that are listed in the current INI file. Returns it as a List containing one or more items
        /// </summary>
        /// <returns></returns>        
        public List<String> GetAllSections()
        {
            List<String> retList = new List<string>();
            Int32 iVal;
            // It starts at zero so the finally block has a pointer to free even when allocation
            // fails; freeing a zero pointer does nothing.
            IntPtr ptr = IntPtr.Zero;

            try
            {
                ptr = Marshal.AllocCoTaskMem(MAX_SECTION_SIZE);

                iVal = GetPrivateProfileSectionNames(ptr, cIniReader.MAX_SECTION_SIZE / sizeof(char), FileName);
                retList = ConvertPointerToStringArray(ptr, iVal);
            }
            catch (Exception)
            {
            }

            finally
            {
                Marshal.FreeCoTaskMem(ptr);
            }

            return retList;
        }

        public List<KeyValuePair<string,string>> GetAllIniStrings()
        {
            List<KeyValuePair<string,string>> IniStrings = null;
            try
            {
                var Sections = GetAllSections();
                IniStrings = new List<KeyValuePair<string,string>>();
            }
            catch (Exception)
            {
            }

            return IniStrings;
        }

        /// <summary>
        /// Write an value to an INI File
        /// </summary>
        /// <param name="Section">The Section Name</param>
        /// <param name="Key">The Section key</param>
        /// <param name="Value">The Section key value</param>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            // The target file comes from FileName, so it must be set before writing; the result of
            // the call is not checked.
            WritePrivateProfileString(Section, Key, Value, this.FileName);
        }

        /// <summary>
        /// Read an incoming value from an INI file
        /// </summary>
        /// <param name="Section">The Section Name</param>
        /// <param name="Key">The Value to look, up</param>
        /// <returns></returns>
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(MAX_VALUE_SIZE);
            // The empty default means a missing key or section reads back as an empty string, not
            // null.
            int i = GetPrivateProfileString(Section, Key, "", temp, MAX_VALUE_SIZE - 1, FileName);
            // Surrounding whitespace is removed, so a value padded with spaces in the file comes
            // back without them.
            return temp.ToString().Trim(); // Trim the resulting string.
        }

        /// <summary>
        /// Read the key names of a section from an INI file
        /// </summary>
        /// <param name="sectionName">The Section Name</param>
        /// <returns></returns>
        public List<String> IniReadSections(string sectionName)
        {
            Int32 iVal = 0; // Will hold the return value
            List<String> retList = new List<string>();
            try
            {
                IntPtr ptr = Marshal.AllocCoTaskMem(cIniReader.MAX_SECTION_SIZE); // Allocate the block of memory to hold the strings
                try
                {
                    // Passing a null key makes the API fill the buffer with every key name in the
                    // section, one per null-terminated entry, instead of a single value.
                    iVal = GetPrivateProfileString(sectionName, null, null, ptr, Convert.ToUInt32(cIniReader.MAX_SECTION_SIZE / sizeof(char) - 1), FileName);
                    retList = ConvertPointerToStringArray(ptr, iVal);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(ptr);
                }
            }
            catch (Exception)
            {
            }

            return retList;
        }

        /// <summary>
        /// Converts a pointer to a string into an array of strings; works with unicode strings with embedded nulls
        /// </summary>
        /// <param name="ptr">A pointer to a string</param>
        /// <param name="valLength">The Number of characters to parse</param>
        /// <returns></returns>
        private List<String> ConvertPointerToStringArray(IntPtr ptr, Int32 valLength)
        {
            List<String> valList = new List<string>();

            // No point processing blank strings.
            if (valLength == 0)
                return valList;

            // Leave out the last terminating null, then split on the embedded nulls.
            valList = Marshal.PtrToStringUni(ptr, valLength -1).Split('\0').ToList();
            return valList;
        }

        /// <summary>
        /// gets all the key/value pairs of a section as a list
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public List<KeyValuePair<String, String>> GetSectionKeyValList(string sectionName)
        {
            List<KeyValuePair<String, String>> valList = new List<KeyValuePair<String, String>>();
            string[] keys = new string[0];

            try
            {
                // A null name is thrown here and caught below, so the caller gets an empty list
                // rather than an exception.
                if (sectionName == null)
                    throw new ArgumentNullException("sectionName");

                string key;
                string data;
                int pos;

                IntPtr keyPointer = Marshal.AllocCoTaskMem(MAX_SECTION_SIZE); // Allocate the block of memory to hold the strings
                try
                {
                    // Each returned entry is one whole "key=value" line of the section, and the
                    // entries are separated by nulls.
                    int sizeReturned = GetPrivateProfileSection(sectionName, keyPointer , MAX_SECTION_SIZE / sizeof(char) , FileName);
                    keys = ConvertPointerToStringArray(keyPointer, sizeReturned).ToArray();
                    Marshal.FreeCoTaskMem(keyPointer);                    
                }
                catch (Exception)
                {
                    Marshal.FreeCoTaskMem(keyPointer);
                }

                valList = new List<KeyValuePair<string,string>>(keys.Length);

                for (int i = 0; i < keys.Length; i++)
                {
                    // Only the first '=' splits the line, so a value may itself contain '='
                    // characters.
                    pos = keys[i].IndexOf('=');
                    if (pos != -1)
                    {
                        key = keys[i].Substring(0, pos);
                        data = keys[i].Substring(pos + 1, keys[i].Length - pos - 1);
                        // A single leading quote and a single trailing quote are removed
                        // independently, so a value with only one of them loses just that one.
                        if (data.StartsWith("\""))
                        {
                            data = data.Substring(1);
                        }
                        if (data.EndsWith("\""))
                        {
                            data = data.Substring(0, data.Length - 1);
                        }
                    valList.Add(new KeyValuePair<string, string>(key, data));
                    }
                    else
                    {
                        // A line without '=' still becomes a key, with an empty value.
                        key = keys[i];
                        data = "";
                        valList.Add(new KeyValuePair<string, string>(key, data));
                    }
                }
            }
            catch (Exception)
            {
            }

            return valList;
        }

        /// <summary>
        /// Builds a lookup of the section's keys and values with quotes already removed, giving an
        /// empty dictionary when the section is missing or cannot be read.
        /// </summary>
        public Dictionary<String, String> GetSectionValues(string sectionName)
        {
            List<KeyValuePair<String, String>> pairs = GetSectionKeyValList(sectionName);
            Dictionary<string, string> map = new Dictionary<string, string>(pairs.Count);
            foreach (var pair in pairs)
            {
                // When a key appears more than once, the first occurrence wins and later ones are
                // ignored instead of making Add throw.
                if (!map.ContainsKey(pair.Key))
                    map.Add(pair.Key, pair.Value);
            }
            return map; 
        }

    }
}
