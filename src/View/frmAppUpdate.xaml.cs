/*
 * Code-behind for an update window that only loads its XAML layout, with no state or event
 * handlers of its own.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using System.ServiceProcess;
using System.Windows;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmAppUpdate.xaml
    /// </summary>
    public partial class frmAppUpdate : Window
    {
        public frmAppUpdate()
        {
            InitializeComponent();
        }
    }
}
