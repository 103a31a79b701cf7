/*
 * Serializable record of the saved app version, chat type and language type.
 */
using System;

namespace MeldeRix.Models
{
    [Serializable]
    public class SettingsSave
    {       
        public string AppVersion;
        public int ChatType;
        public int LanguageType;
    }
}
