using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmCommonMessageDialog : Window
    {
        public eCommonMessageDialogResult oDialogResult;

        public frmCommonMessageDialog(string sMessage, eCommonMessageDialogType oType)
        {
            InitializeComponent();
            Name = "frmCommonMessageDialog";
        }
    }
}
