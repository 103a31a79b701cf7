/*
 * Plain data holder for a device: two integer codes and three strings exposed as read-write
 * properties. Login_Main carries one Device next to the User and a token.
 */
using MeldeRix.Engine.Base;

namespace MeldeRix.ViewModel
{
   public class Device
    {
        int _identificationType;
        /// <summary>
        /// No property here validates its value, so any integer or null string is stored as given.
        /// </summary>
        public int identificationType
        {
            get { return _identificationType; }
            set { _identificationType = value; }
        }

        string _identification;
        public string identification
        {
            get { return _identification; }
            set { _identification = value; }
        }

        int _platform;
        public int platform
        {
            get { return _platform; }
            set { _platform = value; }
        }

        string _brand;
        public string brand
        {
            get { return _brand; }
            set { _brand = value; }
        }

        string _model;
        public string model
        {
            get { return _model; }
            set { _model = value; }
        }

    }
}
