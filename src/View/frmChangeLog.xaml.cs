using MeldeRix.Engine.Base;
using System;
using System.Windows;
using System.Windows.Input;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmChangeLog.xaml
    /// </summary>
    public partial class frmChangeLog : Window
    {
        public frmChangeLog()
        {
              InitializeComponent();          
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }
        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
               this.Close();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }
    }
}
