/*
 * Reconnecting notice that, when loaded, puts its lower-right corner at the lower-right of the
 * screen's work area, which leaves out the taskbar, and can be dragged by a left-button press
 * anywhere on it.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmReconnecting.xaml
    /// </summary>
    public partial class frmReconnecting : Window
    {
        public frmReconnecting()
        {
            InitializeComponent();
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Rect workingArea = SystemParameters.WorkArea;
            this.Left = workingArea.Right - this.Width;
            this.Top = workingArea.Bottom - this.Height;
        }
    }
}
