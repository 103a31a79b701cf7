using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmEndChat : Window
    {
        public frmEndChat(string title, int type, bool bIsYesNo, bool bIsOffline)
        {
            InitializeComponent();
            Name = "frmEndChat";
        }
    }
}
