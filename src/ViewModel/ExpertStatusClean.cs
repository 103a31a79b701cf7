/*
 * Serializable record of sign-in details (email, password, remember-me flag) plus a role code, a
 * MAC address string and an app version, all plain read-write properties with no checks.
 */
using System;

namespace MeldeRix.ViewModel
{
    /// <summary>
    /// With [Serializable], the runtime serializer persists the private backing fields, so renaming
    /// or retyping them changes the serialized shape.
    /// </summary>
    [Serializable]
    public class ExpertStatusClean
    {


        string _email;
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }

        string _password;
        public string password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// rememberMe starts false, and the other fields start as null or zero until they are set.
        /// </summary>
        bool _rememberMe = false;
        public bool rememberMe
        {
            get { return _rememberMe; }
            set { _rememberMe = value; }
        }


        string _macaddress;
        public string macaddress
        {
            get { return _macaddress; }
            set { _macaddress = value; }
        }

        int _userRoleType;
        public int userRoleType
        {
            get { return _userRoleType; }
            set { _userRoleType = value; }
        }
        string _appVersion;
        
        public string appVersion
        {
            get { return _appVersion; }
            set { _appVersion = value; }
        }
    }
}
