using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmChatSummary : Window
    {
        public frmChatSummary()
        {
            InitializeComponent();
            Name = "frmChatSummary";
        }
    }
}
