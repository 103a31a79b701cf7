using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmLoader : Window
    {
        /// <summary>
        /// Shown while the sign-in request runs; named ProgressLoader, the name the login view
        /// model closes it by when the request is done.
        /// </summary>
        public frmLoader()
        {
            InitializeComponent();
            Name = "ProgressLoader";
        }
    }
}
