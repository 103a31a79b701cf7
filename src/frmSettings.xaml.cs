using MeldeRix.Engine.Base;
using MeldeRix.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace MeldeRix
{
    /// <summary>
    ///  Loads and give functionality for frmSettings.xaml window.
    /// </summary>
    public partial class frmSettings : Window
    {
        /// <summary>
        /// This constructor loads and give functionality for the settings's form. 
        /// </summary>
        public frmSettings()
        {
            this.InitializeComponent();
            this.Name = "frmSettings";
            // Set in code after InitializeComponent, so it takes effect before the window is first
            // shown.
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// This function is used to drag the window by clicking over it.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Called only from the left-button handler, where DragMove's pressed-button
            // requirement holds.
            DragMove();
        }

        private void Btn_Restore_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Puts the radio buttons back to the saved chat type and chart language.
        /// </summary>
        private void Btn_RestoreChatSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((frmSettingsViewModel)this.DataContext).LoadSettings();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmSettings.Btn_RestoreChatSetting_Click", ex);
            }
        }
    }
}
