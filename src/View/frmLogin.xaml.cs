/*
 * A login window that keeps a masked PasswordBox and a plain TextBox holding the same password, so
 * that a toggle icon can reveal or hide it. The frmLoginViewModel in DataContext supplies the
 * starting password and performs the login when Enter is pressed in either field while both are
 * filled. It also raises RefreshLoginCredential, which refills both boxes and brings the window
 * forward. The static showPass flag records which box is showing and is reset when the window
 * loads. Errors are logged through LogException, tagged with the handler name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using MeldeRix.ViewModel;
using MeldeRix.Engine.Base;
using System.Diagnostics;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmLogin.xaml
    /// </summary>
    public partial class WindowLogin : Window
    {
        /// <summary>
        /// Static, so all instances share it: 0 means the masked box is showing and 1 means the
        /// plain text box is showing.
        /// </summary>
        public static int showPass = 0;
        public WindowLogin(int i=0)
        {
            try
            {
                InitializeComponent();

                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                lblTitle.Content = string.Format("{0} ({1})", GlobalObjects.GetProductTitle(), GlobalObjects.GetBuildType());

                // The cast requires DataContext to already be a frmLoginViewModel after
                // InitializeComponent; if it is not, the event hookup below is skipped and the
                // exception is only logged.
                txtPasswordbox.Password = ((frmLoginViewModel)this.DataContext).GetPassword();

                ((frmLoginViewModel)this.DataContext).RefreshLoginCredential += new frmLoginViewModel.delRefreshLoginCredential(WindowLogin_RefreshLoginCredential);
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException("WindowLogin.WindowLogin", e);
            }
        }

        /// <summary>
        /// Both branches assign both boxes and differ only in order. Either way, both end up
        /// holding sPassword, because a change to the visible box's text is also copied into the
        /// PasswordBox by TextChanged.
        /// </summary>
        private void WindowLogin_RefreshLoginCredential(string sEmailId, string sPassword)
        {
            try
            {
                if (string.IsNullOrEmpty(sPassword))
                {
                    txtPasswordbox.Password = sPassword;
                    txtVisiblePasswordbox.Text = sPassword;
                }
                else
                {
                    txtVisiblePasswordbox.Text = sPassword;
                    txtPasswordbox.Password = sPassword;
                }
                // Setting Topmost on and then off again raises the window above others while it is
                // shown and activated, without leaving it pinned on top.
                this.Topmost = true;
                this.Show();
                this.Focus();
                this.Activate();
                this.WindowState = WindowState.Normal;
                this.Topmost = false;
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException("WindowLogin.WindowLogin", e);
            }

        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter submits only when both the password and the email are non-empty, and the
            // PasswordBox itself is passed to LoginUser rather than its text.
            if ((e.Key == Key.Return) && !string.IsNullOrEmpty(txtPasswordbox.Password.ToString()) && !string.IsNullOrEmpty(txtEmailId.Text))
            {
                ((frmLoginViewModel)this.DataContext).LoginUser(this.txtPasswordbox);
            }
        }

        private void txtEmailId_KeyDown(object sender, KeyEventArgs e)
        {
            // Repeats the password field's check, so Enter submits from either field.
            if ((e.Key == Key.Return) && !string.IsNullOrEmpty(txtPasswordbox.Password) && !string.IsNullOrEmpty(txtEmailId.Text))
            {
                ((frmLoginViewModel)this.DataContext).LoginUser(this.txtPasswordbox);
            }
        }

        private void ForgetPassword_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {

                // Starts a process for the link's absolute URI. Marking the event handled keeps
                // the Hyperlink from also navigating.
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("WindowLogin.ForgetPassword_RequestNavigate", ex);
            }
        }

        private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                BaseClasses.cWindowsUtils.MoveToForeground.RemoveSystemMenu(this);

                // Each load starts in masked mode: the icon offers "show" and showPass is 0,
                // matching the visible PasswordBox.
                ImgShowHide.Source = new BitmapImage(new Uri("/Images/Show-Password-Icon.png", UriKind.Relative));
                showPass = 0;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("WindowLogin.LoginWindow_Loaded", ex);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }

        private void ImgShowHide_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // For example, a first click with showPass 0 reveals the text and sets 1, and the
                // next click hides it and sets 0. Any other value leaves the display unchanged.
                if (showPass == 0)
                {
                    ShowPassword();
                    showPass = 1;
                }
                else if (showPass == 1)
                {
                    HidePassword();
                    showPass = 0;
                }
            }

            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("WindowLogin.ImgShowHide_PreviewMouseDown", ex);
            }
        }

        public void ShowPassword()
        {
            try
            {
                ImgShowHide.Source = new BitmapImage(new Uri("/Images/Hide-Password-Icon.png", UriKind.Relative));
                txtVisiblePasswordbox.Visibility = Visibility.Visible;
                txtPasswordbox.Visibility = Visibility.Hidden;
                // Copying into the visible box raises TextChanged, which writes the same value
                // back into the PasswordBox, so both stay equal.
                txtVisiblePasswordbox.Text = txtPasswordbox.Password;
                txtVisiblePasswordbox.Focus();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("WindowLogin.ShowPassword", ex);
            }

        }

        public void HidePassword()
        {
            try
            {
                ImgShowHide.Source = new BitmapImage(new Uri("/Images/Show-Password-Icon.png", UriKind.Relative));
                txtVisiblePasswordbox.Visibility = Visibility.Hidden;
                txtPasswordbox.Visibility = Visibility.Visible;
                txtPasswordbox.Visibility = Visibility.Visible;
               // Edits made while the text was visible have already reached the PasswordBox
               // through TextChanged; this copy keeps both boxes equal at the moment of hiding.
               txtPasswordbox.Password =txtVisiblePasswordbox.Text;
                txtPasswordbox.Focus();
            }

            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("WindowLogin.HidePassword", ex);
            }
             
        }

        private void TxtPasswordbox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The toggle icon shows only while there is a password. Typing in the visible box also
            // drives this, because TextChanged copies that text into the PasswordBox.
            if (this.txtPasswordbox.Password.Length>0)
            {
                this.ImgShowHide.Visibility = Visibility.Visible;
            }
            else
            {
                this.ImgShowHide.Visibility = Visibility.Hidden;
            }
        }

        private void TxtVisiblePasswordbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Each edit of the visible box is pushed into the PasswordBox, which is what
                // LoginUser receives. An empty box clears both fields explicitly.
                if (this.txtVisiblePasswordbox.Text.Length>0)
                {
                   this.txtPasswordbox.Password = this.txtVisiblePasswordbox.Text;
                 }
                else
                {
                    this.txtPasswordbox.Password = "";
                    this.txtVisiblePasswordbox.Text = "";
                }

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("WindowLogin.TxtPasswordChanged_TextChanged", ex);
            }

        }
    }
}
