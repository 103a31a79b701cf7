/*
 * Groups a User, a Device and an fcmToken string into one object. Nothing here creates the nested
 * objects, so they stay null until assigned.
 */
namespace MeldeRix.ViewModel
{
    public class Login_Main
    {
        User _user;
        public User user
        {
            get { return _user; }
            set { _user = value; }
        }

        Device _device;
        public Device device
        {
            get { return _device; }
            set { _device = value; }
        }

        string _fcmToken;
        public string fcmToken
        {
            get { return _fcmToken; }
            set { _fcmToken = value; }
        }
    }
}
