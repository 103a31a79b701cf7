/*
 * Serializable user record with sign-in fields, an integer role, a MAC address, an app version and
 * an OS version. It has the same shape as ExpertStatusClean, except that role takes the place of
 * userRoleType and osVersion is added.
 */
using System;

namespace MeldeRix.ViewModel
{
    /// <summary>
    /// [Serializable] makes the runtime serializer work on the private backing fields, so changing
    /// their names or types changes what is stored.
    /// </summary>
    [Serializable]
    public class User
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
        /// Only rememberMe has an explicit default (false), and the strings stay null until
        /// assigned.
        /// </summary>
        bool _rememberMe = false;
        public bool rememberMe
        {
            get { return _rememberMe; }
            set { _rememberMe = value; }
        }

        int _role;
        public int role
        {
            get { return _role; }
            set { _role = value; }
        }


        string _macaddress;
        public string macaddress
        {
            get { return _macaddress; }
            set { _macaddress = value; }
        }

        string _appVersion;
        public string appVersion
        {
            get { return _appVersion; }
            set { _appVersion = value; }
        }
        string _osVersion;
        
        public string osVersion
        {
            get { return _osVersion; }
            set { _osVersion = value; }
        }
    }
}
