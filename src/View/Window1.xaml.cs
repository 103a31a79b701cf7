/*
 * A draggable window with two buttons that act on the running assembly's version string. One
 * button builds a request string from that version and passes it to the shared API object in
 * GlobalObjects. The other fills a cAppUpdtr with the version and fixed settings and writes it to
 * the update file path that GlobalObjects supplies. In both handlers an exception is only written
 * to the verbose log as its message, so the user sees no dialog when a step fails.
 */
using MeldeRix.Engine.Base;
using System;
using System.Windows;
using System.Windows.Input;
using MeldeRix.BaseClasses;
using System.Reflection;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        public Window1()
        {
            InitializeComponent();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove is called from the left-button-down override, so the user can drag the
            // window by pressing on any part that does not handle the click itself.
            this.DragMove();
        }

        private void BtnFirebase_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string url = "UploadonFirebase" + Assembly.GetExecutingAssembly().GetName().Version.ToString() + "FromApp" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
                GlobalObjects.oCallApi.GetRequest(url, "", false);
                // "Done" appears only if GetRequest returns without throwing, and its result is
                // ignored.
                MessageBox.Show("Done", "Firebase status");
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose(Convert.ToString(ex.Message));
            }
        }

        private void Cross_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnUpdateFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                cAppUpdtr oAppUpdtr = new cAppUpdtr();
                oAppUpdtr.UpdateVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                oAppUpdtr.UpgradeUrl = "";
                oAppUpdtr.UpdateType = 1;
                oAppUpdtr.IsMandtory = true;
                oAppUpdtr.Md5Hash = "";
                oAppUpdtr.ExeParams = "";
                // GetUpdateFileName is called again for the message, so the path shown is the path
                // that was written.
                GlobalObjects.WriteTextFile<cAppUpdtr>(ref oAppUpdtr, GlobalObjects.GetUpdateFileName());

                System.Windows.MessageBox.Show(string.Format("Done file created at {0}", GlobalObjects.GetUpdateFileName()), "File Created");
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose(Convert.ToString(ex.Message));
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
