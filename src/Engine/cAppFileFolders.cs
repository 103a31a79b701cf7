/*
 * Derives the application's identity strings, schedule names and file and folder locations, mostly
 * from the executing assembly's attributes and the Windows special folders. Identity properties
 * read an assembly attribute by reflection on every access. CommonAppDataPath and UserAppDataPath
 * join a special folder with ProductNameWihComputerName, and the data, icon, update and XML paths
 * hang below those. Several getters create their directory as a side effect, so reading a path is
 * enough to make the folder exist. Nothing is cached, and each read recomputes its value.
 */
using System;
using System.IO;

using MeldeRix.Engine.Base;

namespace MeldeRix.Engine
{
    public class cAppFileFolders : cAppRegistry
    {
        #region Variables
        public string Title
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), true);
                System.Reflection.AssemblyTitleAttribute titleAttribute = (System.Reflection.AssemblyTitleAttribute)attributes[0];
                return titleAttribute.Title;
            }
        }

        public string ProductName
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), true);
                System.Reflection.AssemblyProductAttribute productAttribute = (System.Reflection.AssemblyProductAttribute)attributes[0];
                return productAttribute.Product;
            }
        }

        public string ProductNameDesc
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), true);
                System.Reflection.AssemblyDescriptionAttribute productDescAttribute = (System.Reflection.AssemblyDescriptionAttribute)attributes[0];
                return productDescAttribute.Description;
            }
        }

        public string ProductNameWihComputerName
        {
            get
            {
                // No computer name is involved here: company "X" and description "Y" give "X - Y".
                // That string becomes the folder name under both application-data roots.
                return string.Format("{0} - {1}", CompanyName, ProductNameDesc);
            }
        }

        public string CompanyName
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), true);
                System.Reflection.AssemblyCompanyAttribute companyAttribute = (System.Reflection.AssemblyCompanyAttribute)attributes[0];
                return companyAttribute.Company;
            }
        }

        public string CopyrightDetails
        {
            get
            {

                System.Reflection.AssemblyCopyrightAttribute Copyrights = (System.Reflection.AssemblyCopyrightAttribute)System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), true)[0];
                return Copyrights.Copyright;
            }
        }

        public string ApplicationVersion
        {
            get
            {
                System.Reflection.AssemblyFileVersionAttribute Version = (System.Reflection.AssemblyFileVersionAttribute)System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), true)[0];
                return Version.Version;
            }
        }

        public string ExcutableName
        {
            get
            {
                // FullName is the assembly's display name (simple name, version, culture and
                // public key token), not a file name or path.
                return System.Reflection.Assembly.GetExecutingAssembly().FullName;
            }
        }

        public string ENCRYPTION_KEY
        {
            get
            {
                return "<ENCRYPTION_KEY>";
            }
        }

        public string DatabasePath
        {
            get
            {
                // Reading CommonAppDataPath already creates the parent folder; the DataBase
                // subfolder is then created if it is missing.
                string sTempPath = System.IO.Path.Combine(CommonAppDataPath, "DataBase");
                if (!Directory.Exists(sTempPath))
                {
                    Directory.CreateDirectory(sTempPath);
                }
                return sTempPath;
            }
        }

        public string SecurityDBName
        {
            get
            {
                return "Security.db";
            }
        }

        public string LangugesPath
        {
            get
            {
                // Unlike the data folders, this path is not created; it points inside the install
                // directory.
                return System.IO.Path.Combine(StartupPath, "Languages");
            }
        }

        public string IconSavePath
        {
            get
            {
                string sTempPath = System.IO.Path.Combine(UserAppDataPath, "Icons");
                if (!Directory.Exists(sTempPath))
                {
                    Directory.CreateDirectory(sTempPath);
                }
                return sTempPath;
            }
        }

        public string SecurityDBPath
        {
            get
            {
                // Only the folder is ensured, through CommonAppDataPath; the Security.db file
                // itself is neither checked nor created.
                return System.IO.Path.Combine(CommonAppDataPath, SecurityDBName);
            }
        }

        public string ScheduleName
        {
            get
            {
                return ProductName;
            }
        }

        /// <summary>
        /// With ProductName "P", the three schedule names are "P", "P-Logon" and "P-LogonReboot",
        /// so changing the product attribute renames all of them.
        /// </summary>
        public string LogonScheduleName
        {
            get
            {
                return ProductName + "-Logon";
            }
        }

        public string LogonRebbotScheduleName
        {
            get
            {
                return ProductName + "-LogonReboot";
            }
        }

        public string ApplicationStartupPath
        {
            get
            {
                // BaseDirectory is the folder the application was loaded from. It usually ends in
                // a directory separator, which Path.Combine handles either way.
                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }

        public string UserProfilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("USERPROFILE");
            }
        }
        
        public string StartupPath
        {
            get
            {
                return ApplicationStartupPath;
            }
        }

        public string ExecutablePath
        {
            get
            {
                return "";
            }
        }

        public string AppMonitorExePath
        {
            get
            {
                // Built from the base directory, so AppMonitor.exe is expected beside the running
                // application; its existence is not checked.
                return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppMonitor.exe");
            }
        }

        public string UserAppDataPath
        {
            get
            {
                // The path is assembled with a literal backslash, following Windows conventions.
                // With company "X" and description "Y", it is the roaming ApplicationData folder
                // plus "\X - Y".
                string sTempPath = string.Format(@"{0}\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProductNameWihComputerName);
                if (!Directory.Exists(sTempPath))
                {
                    Directory.CreateDirectory(sTempPath);
                }
                return sTempPath;
            }
        }

        public string CommonAppDataPath
        {
            get
            {
                // CommonApplicationData is shared by all users of the machine, whereas
                // UserAppDataPath is per user. The database, security file and updates folder are
                // placed under this shared root.
                string sTempPath = string.Format(@"{0}\{1}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ProductNameWihComputerName);
                if (!Directory.Exists(sTempPath))
                {
                    Directory.CreateDirectory(sTempPath);
                }
                return sTempPath;
            }
        }

        public string UpdateSavePath
        {
            get
            {
                string sTempPath = System.IO.Path.Combine(CommonAppDataPath, "Updates");
                if (!Directory.Exists(sTempPath))
                {
                    Directory.CreateDirectory(sTempPath);
                }
                return sTempPath;
            }
        }

        public string Update_XML_Path
        {
            get
            {
                // Only the folder is created, by reading UserAppDataPath; the XML file is left for
                // whatever writes it. The same applies to ACTION.xml and AppPathNotification.xml.
                return System.IO.Path.Combine(UserAppDataPath, "Update.xml");
            }
        }

        public string ACTION_XML_Path
        {
            get
            {
                return System.IO.Path.Combine(UserAppDataPath, "ACTION.xml");
            }
        }
        public string AppPathNotificationPath
        {
            get
            {
                return System.IO.Path.Combine(UserAppDataPath, "AppPathNotification.xml");
            }
        }
        #endregion
    }
}
