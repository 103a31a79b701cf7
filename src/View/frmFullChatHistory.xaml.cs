/*
 * User control with no behaviour beyond loading its markup and setting its name.
 */
using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmFullChatHistory : UserControl
    {
        public frmFullChatHistory()
        {
            InitializeComponent();
            Name = "frmFullChatHistory";
        }
    }
}
