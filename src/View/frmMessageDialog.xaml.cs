using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmMessageDialog : Window
    {
        public frmMessageDialog(string msg1, int type, string msg2, string btnTxt, int isDisplayTimer, bool isBtnTextChanged, int timeInterval)
        {
            InitializeComponent();
            Name = "frmMessageDialog";
        }
    }
}
