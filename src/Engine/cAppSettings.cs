/*
 * Builds registry key paths for per-user (HKEY_CURRENT_USER) and machine-wide (HKEY_LOCAL_MACHINE)
 * settings, and reads and writes typed values under them. Each key property creates its key if it
 * is missing, so reading a path also makes sure the key exists. The generic getters and setters
 * pass those full paths to the static Registry.GetValue and Registry.SetValue methods. The option
 * getters read the machine-wide product key first and fall back to the per-user key, using a
 * built-in default when neither holds a value.
 */
using MeldeRix.Engine.Base;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace MeldeRix.Engine
{
    public class cAppSettings : cAppFileFolders
    {

        /// <summary>
        /// Exceptions here are logged and not rethrown, so construction never fails. LOCAL_STRINGS
        /// then simply stays null.
        /// </summary>
        public cAppSettings()
        {
            try
            {
                LOCAL_STRINGS = new Dictionary<string, string>();

            }
            catch (System.Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException("cAppSettings", e);
            }
        }
        private FontFamily _oAppFontFamily;
        public FontFamily oAppFontFamily { get => _oAppFontFamily; set => _oAppFontFamily = value; }

        public Dictionary<string, string> LOCAL_STRINGS;
        /// <summary>
        /// Starts at 0.0 until some other code assigns the detected version.
        /// </summary>
        public Version IEVerion = new Version("0.0");

        public int MIN_SUPPORTED_IE_VERSION { get { return 11; } }


        #region Registry

        /// <summary>
        /// Returns "HKEY_CURRENT_USER\SOFTWARE\" followed by ProductNameWihComputerName, and
        /// creates that subkey first if it is absent. If ProductNameWihComputerName is "P", the
        /// result is "HKEY_CURRENT_USER\SOFTWARE\P". If creating the key throws after the path has
        /// been built, the error is logged and the path is still returned. An empty string is
        /// returned only if building the path itself throws.
        /// </summary>
        public string UserAppDataKey
        {
            get
            {
                string hKey = string.Empty;
                string fullName = string.Empty;
                try
                {
                    hKey = string.Format("SOFTWARE\\{0}", ProductNameWihComputerName);
                    fullName = string.Format("{0}\\{1}", Registry.CurrentUser.Name, hKey);
                    var regSubKey = Registry.CurrentUser.OpenSubKey(hKey);

                    if (regSubKey == null)
                    {
                        Registry.CurrentUser.CreateSubKey(hKey);
                    }
                }
                catch (System.Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("cAppSett", ex);
                }
                return fullName;
            }

        }
        /// <summary>
        /// Uses the same machine-wide path as CommonCompanyAppDataKey,
        /// "HKEY_LOCAL_MACHINE\SOFTWARE\" followed by CompanyName. Both properties return identical
        /// strings and create the same key.
        /// </summary>
        public string UserCompanyAppDataKey
        {
            get
            {
                string hKey = string.Empty;
                string fullName = string.Empty;
                try
                {
                    hKey = string.Format("SOFTWARE\\{0}", CompanyName);
                    fullName = string.Format("{0}\\{1}", Registry.LocalMachine.Name, hKey);
                    // Opening or creating a key under HKEY_LOCAL_MACHINE can throw when the
                    // process lacks the needed rights. The catch below logs it and the path is
                    // returned anyway.
                    var regSubKey = Registry.LocalMachine.OpenSubKey(hKey);

                    if (regSubKey == null)
                    {
                        Registry.LocalMachine.CreateSubKey(hKey);
                    }
                }
                catch (System.Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("cAppSett", ex);
                }
                return fullName;
            }

        }
        public string CommonCompanyAppDataKey
        {
            get
            {
                string hKey = string.Empty;
                string fullName = string.Empty;
                try
                {
                    hKey = string.Format("SOFTWARE\\{0}", CompanyName);
                    fullName = string.Format("{0}\\{1}", Registry.LocalMachine.Name, hKey);
                    var regSubKey = Registry.LocalMachine.OpenSubKey(hKey);

                    if (regSubKey == null)
                    {
                        Registry.LocalMachine.CreateSubKey(hKey);
                    }
                }
                catch (System.Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("cAppSett", ex);
                }
                return fullName;
            }

        }
        /// <summary>
        /// This is the machine-wide product key that SetCommonRegValue and GetCommonRegValue use,
        /// and so it is the first place every option getter below looks.
        /// </summary>
        public string CommonAppDataKey
        {
            get
            {
                string hKey = string.Empty;
                string fullName = string.Empty;
                try
                {
                    hKey = string.Format("SOFTWARE\\{0}", ProductNameWihComputerName);
                    fullName = string.Format("{0}\\{1}", Registry.LocalMachine.Name, hKey);
                    var regSubKey = Registry.LocalMachine.OpenSubKey(hKey);

                    if (regSubKey == null)
                    {
                        Registry.LocalMachine.CreateSubKey(hKey);
                    }
                }
                catch (System.Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("cAppSett", ex);
                }
                return fullName;
            }

        }
        /// <summary>
        /// Both VAR properties share the REG_COMMON_VAR_KEY name. They differ only in the hive:
        /// this one is under HKEY_CURRENT_USER and CommonVARAppDataKey is under HKEY_LOCAL_MACHINE.
        /// </summary>
        public string UserVARAppDataKey
        {
            get
            {
                string hKey = string.Empty;
                string fullName = string.Empty;
                try
                {
                    hKey = string.Format("SOFTWARE\\{0}", REG_COMMON_VAR_KEY);
                    fullName = string.Format("{0}\\{1}", Registry.CurrentUser.Name, hKey);
                    var regSubKey = Registry.CurrentUser.OpenSubKey(hKey);

                    if (regSubKey == null)
                    {
                        Registry.CurrentUser.CreateSubKey(hKey);
                    }
                }
                catch (System.Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("cAppSett", ex);
                }
                return fullName;
            }

        }
        public string CommonVARAppDataKey
        {
            get
            {
                string hKey = string.Empty;
                string fullName = string.Empty;
                try
                {
                    hKey = string.Format("SOFTWARE\\{0}", REG_COMMON_VAR_KEY);
                    fullName = string.Format("{0}\\{1}", Registry.LocalMachine.Name, hKey);
                    var regSubKey = Registry.LocalMachine.OpenSubKey(hKey);

                    if (regSubKey == null)
                    {
                        Registry.LocalMachine.CreateSubKey(hKey);
                    }
                }
                catch (System.Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("cAppSett", ex);
                }
                return fullName;

            }

        }

        #endregion
        #region Registry
        /// <summary>
        /// Registry.SetValue creates the key if needed and stores the value as the given kind.
        /// There is no try/catch, so write failures reach the caller, unlike the getters.
        /// </summary>
        public void SetCommonRegValue<T>(string ValueName, T setVal, RegistryValueKind oKind)
        {
            Registry.SetValue(CommonAppDataKey, ValueName, setVal, oKind);
        }

        /// <summary>
        /// Registry.GetValue returns null when the key does not exist and returns defaultVal when
        /// the key exists but the value name is missing. A null result becomes default(T), which is
        /// null for string. A stored value that cannot be converted to T is logged, and defaultVal
        /// is converted instead. If that conversion also fails, the exception escapes from the
        /// catch.
        /// </summary>
        public T GetCommonRegValue<T>(string ValueName, object defaultVal)
        {
            try
            {
                object val = Registry.GetValue(CommonAppDataKey, ValueName, defaultVal);
                if (val == null)
                    return default(T);
                return (T)Convert.ChangeType(val, typeof(T));
            }
            catch (System.Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("GetCommonRegValue-" + ValueName, ex);
                return (T)Convert.ChangeType(defaultVal, typeof(T));
            }
        }
        /// <summary>
        /// Unlike GetCommonRegValue, this does not check for null. For a reference type such as
        /// string, Convert.ChangeType turns null into null. For a value type it throws, and the
        /// catch then returns the converted defaultVal.
        /// </summary>
        public T GetUserRegValue<T>(string ValueName, object defaultVal)
        {
            try
            {
                return (T)Convert.ChangeType(Registry.GetValue(UserAppDataKey, ValueName, defaultVal), typeof(T));
            }
            catch (System.Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("GetUserRegValue-" + ValueName, ex);
                return (T)Convert.ChangeType(defaultVal, typeof(T));
            }
        }
        public void SetUserRegValue<T>(string ValueName, T setVal, RegistryValueKind oKind)
        {
            Registry.SetValue(UserAppDataKey, ValueName, setVal, oKind);
        }

        #endregion

        #region app option setting

        /// <summary>
        /// Falls back to the per-user value whenever the machine-wide value is null or empty. The
        /// last fallback is URL_IpAddressFinder. For example, if the common value is empty and the
        /// user value is missing, the result is URL_IpAddressFinder.
        /// </summary>
        public string GetIpAddressFinderUrl()
        {
            string url = this.GetCommonRegValue<string>(REG_IP_ADDRESS_URL, string.Empty);
            if (string.IsNullOrEmpty(url))
            {
                url = GetUserRegValue<string>(REG_IP_ADDRESS_URL, URL_IpAddressFinder);
            }
            return url;
        }

        /// <summary>
        /// Same lookup order as GetIpAddressFinderUrl, with REG_PARAM_URL and URL_ParamFinder as
        /// the final fallback.
        /// </summary>
        public string GetParamFinderUrl()
        {
            string url = this.GetCommonRegValue<string>(REG_PARAM_URL, string.Empty);
            if (string.IsNullOrEmpty(url))
            {
                url = GetUserRegValue<string>(REG_PARAM_URL, URL_ParamFinder);
            }
            return url;
        }

        /// <summary>
        /// Builds the path from UserAppDataPath only and does not check whether the file or folder
        /// exists.
        /// </summary>
        public string GetParamSaveFile()
        {
            return Path.Combine(UserAppDataPath, "Param.log");
        }

        /// <summary>
        /// Returns an empty string when neither hive holds a phone number.
        /// </summary>
        public string GetPhoneNo()
        {
            string phoneNumber = this.GetCommonRegValue<string>(REG_PHONE_NO, string.Empty);
            if (string.IsNullOrEmpty(phoneNumber))
            {
                phoneNumber = GetUserRegValue<string>(REG_PHONE_NO, "");
            }
            return phoneNumber;
        }

        /// <summary>
        /// "US" is substituted only when both hives give an empty value and getUSasDefault is true.
        /// Empty common and user values return "US", or "" when the flag is false. A value found in
        /// either hive is returned unchanged.
        /// </summary>
        public string GetCountryCode(bool getUSasDefault = true)
        {
            string countryNumber = this.GetCommonRegValue<string>(REG_COUNTRYCODE, string.Empty);
            if (string.IsNullOrEmpty(countryNumber))
            {
                countryNumber = GetUserRegValue<string>(REG_COUNTRYCODE, "");
            }

            if (getUSasDefault && string.IsNullOrEmpty(countryNumber))
                countryNumber = "US";

            return countryNumber;
        }
        /// <summary>
        /// Same fallback as GetCountryCode, but it reads REG_X_CCODE, so the pricing country can
        /// differ from the one GetCountryCode returns.
        /// </summary>
        public string GetCountryCodeForPrice(bool getUSasDefault = true)
        {
            string countryNumber = this.GetCommonRegValue<string>(REG_X_CCODE, string.Empty);
            if (string.IsNullOrEmpty(countryNumber))
            {
                countryNumber = GetUserRegValue<string>(REG_X_CCODE, "");
            }

            if (getUSasDefault && string.IsNullOrEmpty(countryNumber))
                countryNumber = "US";

            return countryNumber;
        }

        /// <summary>
        /// The fallback default comes from Constants.global.DEFAULT_UTM_SOURCE, so the result is
        /// never empty unless that constant is.
        /// </summary>
        public string GetUTMSource()
        {
            string utmSource = this.GetCommonRegValue<string>(REG_UTMSOURCE, string.Empty);
            if (string.IsNullOrEmpty(utmSource))
            {
                utmSource = GetUserRegValue<string>(REG_UTMSOURCE, Constants.global.DEFAULT_UTM_SOURCE);
            }
            return utmSource;
        }
        /// <summary>
        /// Common value, then user value, then Constants.global.DEFAULT_UTM_CAM.
        /// </summary>
        public string GetUTMCAM()
        {
            string utmCam = this.GetCommonRegValue<string>(REG_UTMCAM, string.Empty);
            if (string.IsNullOrEmpty(utmCam))
            {
                utmCam = GetUserRegValue<string>(REG_UTMCAM, Constants.global.DEFAULT_UTM_CAM);
            }
            return utmCam;
        }
        /// <summary>
        /// Common value, then user value, then Constants.global.DEFAULT_UTM_MEDIUM.
        /// </summary>
        public string GetUTMMedium()
        {
            string utmMedium = this.GetCommonRegValue<string>(REG_UTMMEDIUM, string.Empty);
            if (string.IsNullOrEmpty(utmMedium))
            {
                utmMedium = GetUserRegValue<string>(REG_UTMMEDIUM, Constants.global.DEFAULT_UTM_MEDIUM);
            }
            return utmMedium;
        }
        /// <summary>
        /// Common value, then user value, then Constants.global.DEFAULT_PIXEL.
        /// </summary>
        public string GetPIXEL()
        {
            string pixel = this.GetCommonRegValue<string>(REG_PIXEL, string.Empty);
            if (string.IsNullOrEmpty(pixel))
            {
                pixel = GetUserRegValue<string>(REG_PIXEL, Constants.global.DEFAULT_PIXEL);
            }
            return pixel;
        }
        /// <summary>
        /// This getter and the three after it use "" as the final default, so each can return an
        /// empty string.
        /// </summary>
        public string GetUTMXAT()
        {
            string utmxat = this.GetCommonRegValue<string>(REG_UTMXAT, string.Empty);
            if (string.IsNullOrEmpty(utmxat))
            {
                utmxat = GetUserRegValue<string>(REG_UTMXAT, "");
            }
            return utmxat;
        }
        public string GetUTMXBASE()
        {
            string utmxBase = this.GetCommonRegValue<string>(REG_UTMXBASE, string.Empty);
            if (string.IsNullOrEmpty(utmxBase))
            {
                utmxBase = GetUserRegValue<string>(REG_UTMXBASE, "");
            }
            return utmxBase;
        }
        public string GetUTMPUBLISHER()
        {
            string utmPublisher = this.GetCommonRegValue<string>(REG_UTMPUBLISHER, string.Empty);
            if (string.IsNullOrEmpty(utmPublisher))
            {
                utmPublisher = GetUserRegValue<string>(REG_UTMPUBLISHER, "");
            }
            return utmPublisher;
        }
        public string GetUTMXCONTEXT()
        {
            string utmxContext = this.GetCommonRegValue<string>(REG_UTMXCONTEXT, string.Empty);
            if (string.IsNullOrEmpty(utmxContext))
            {
                utmxContext = GetUserRegValue<string>(REG_UTMXCONTEXT, "");
            }
            return utmxContext;
        }

        /// <summary>
        /// Reads only the machine-wide key, with no per-user fallback. A missing key or value
        /// yields null or "" as handled in GetCommonRegValue.
        /// </summary>
        public string GetMSCLKID()
        {
            return this.GetCommonRegValue<string>(REG_MSCLKID, string.Empty);
        }
        /// <summary>
        /// Like GetMSCLKID, this reads only the common product key.
        /// </summary>
        public string GetGCLID()
        {
            return this.GetCommonRegValue<string>(REG_GCLID, string.Empty);
        }

        #endregion

        /// <summary>
        /// Returns 0 without reading the registry or any file.
        /// </summary>
        public int GetDatabaseVersion()
        {
            return 0;
        }

    }
}
