using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmHireCount : Window
    {
        public frmHireCount()
        {
            InitializeComponent();
            Name = "frmHireCount";
        }
    }
}
