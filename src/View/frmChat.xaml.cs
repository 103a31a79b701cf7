using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmChat : Window
    {
        public frmChat()
        {
            InitializeComponent();
            Name = "frmChat";
        }
    }
}
