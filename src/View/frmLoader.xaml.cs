using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmLoader : Window
    {
        public frmLoader()
        {
            InitializeComponent();
            Name = "frmLoader";
        }
    }
}
