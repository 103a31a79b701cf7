/*
 * Shows a small alert window that names the client held in the current user's ClNameInvite and can
 * be dragged with the left mouse button. Failures during construction are logged, not rethrown.
 */
using MeldeRix.Engine.Base;
using System;
using System.Windows;
using System.Windows.Input;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmMissedInviteAlert.xaml
    /// </summary>
    public partial class frmMissedInviteAlert : Window
    {
        public frmMissedInviteAlert()
        {
            try
            {
                InitializeComponent();
                lblClientName.Content = GlobalObjects.usr.ClNameInvite;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmMissInvite ", ex);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                // DragMove throws if the left button is already released; the catch logs that.
                DragMove();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("OnMouseLeftButtonDown", ex);
            }
        }
    }
}
