using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmChatNotification : Window
    {
        public frmChatNotification()
        {
            InitializeComponent();
            Name = "frmChatNotification";
        }
    }
}
