using MeldeRix.Engine.Base;
using System;
using System.IO;
using System.Reflection;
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
              // InitializeComponent sits outside the try, so a failure while loading the layout
              // reaches the caller instead of being logged.
              InitializeComponent();
              Name = "frmChangeLog";
              try
              {
                  lblChangeLog.Content = "v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
                  // The format dd MMM yyyy prints the day, the abbreviated month name and the
                  // four-digit year.
                  lblChangeDate.Content = File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location).ToString("dd MMM yyyy");
              }
              catch (Exception ex)
              {
                  GlobalObjects.oLogWriterNew.LogException("frmChangeLog", ex);
              }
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
