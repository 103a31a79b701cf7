using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmMissedCallChat : Window
    {
        public frmMissedCallChat()
        {
            InitializeComponent();
            Name = "frmMissedCallChat";
        }
    }
}
