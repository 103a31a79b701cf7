using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmChatHistory : Window
    {
        public frmChatHistory()
        {
            InitializeComponent();
            Name = "frmChatHistory";
        }
    }
}
