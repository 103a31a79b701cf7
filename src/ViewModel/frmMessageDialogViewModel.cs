/*
 * View model for a message dialog whose command closes the window passed as its parameter.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using System;
using System.Windows;
using System.Windows.Input;

namespace MeldeRix.ViewModel
{
    internal class frmMessageDialogViewModel : BaseNotifyViewModel
    {
        public ICommand Error_Message
        {
            get
            {
                // A new command object is created on each read of the property.
                return new DelegateCommand(MessageBoxShow, CanMessageBoxShow);
            }
        }
        private void MessageBoxShow(object oCommandParameter)
        {
            try
            {
                if (oCommandParameter is Window)
                {
                    Window oWindow = (Window)oCommandParameter;
                    oWindow.Close();
                }

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("Exception:frmMessageDialogViewModel=>MessageBoxShow", ex);
            }
        }
        /// <summary>
        /// Ignores its argument and defers to the base class's CanExecute value.
        /// </summary>
        private bool CanMessageBoxShow(object oWindow)
        {
            return CanExecute;
        }
    }
}
