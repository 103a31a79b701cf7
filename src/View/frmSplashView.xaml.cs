using MeldeRix.Engine.Base;
using MeldeRix.ViewModel;
using System;
using System.Windows;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmSplashView.xaml
    /// </summary>
    public partial class WindowSplash : Window
    {
        private SplashViewModel oMainWindowViewModel;
        public WindowSplash()
        {
            InitializeComponent();
            // Named as the loader, so the view model closes the splash once loading is done.
            Name = cAppEnums.LoaderName;
            this.Loaded += MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The cast relies on the XAML DataContext being a SplashViewModel; any other type
                // throws and is only logged.
                oMainWindowViewModel = (SplashViewModel)this.DataContext;
                // Loading starts only after the window is shown, so the splash screen is visible
                // while the work runs.
                oMainWindowViewModel.WindowLoadCompleted();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("WindowSplash.MainWindow_Loaded", ex);
            }
        }
    }
}
