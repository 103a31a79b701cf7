/*
 * Fills an about window with the running assembly's version and company attribute, stores the
 * version on the shared user object and logs it. The window can be dragged from any point, closed
 * through the shared window helper, or used to open the change-log popup, and each handler logs
 * exceptions instead of letting them escape.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmAboutUs.xaml
    /// </summary>
    public partial class frmAboutUs : Window
    {
        public frmAboutUs()
        {
            try
            {
                InitializeComponent();
                // The name equals typeof(frmAboutUs).Name, which is the key that the close and
                // popup calls below pass.
                Name = "frmAboutUs";
                this.lblVersionNum.Content = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // The null-conditional leaves the label empty, instead of throwing, when the
                // assembly has no company attribute.
                this.lblCopyrightCompany.Content = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyCompanyAttribute>()?.Company;
                GlobalObjects.usr.AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Current application version: {0}", GlobalObjects.usr.AppVersion);

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                cWindowsUtils.CloseWindow(typeof(frmAboutUs).Name);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void BtnViewLog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                cDialogNotifier.ShowPopup(cAppEnums.ePopupType.frmChangeLog,false, typeof(frmAboutUs).Name);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }
    }
}
