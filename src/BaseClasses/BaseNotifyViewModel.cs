using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MeldeRix.BaseClasses
{
    /// <summary>
    /// Base of the view models: property change notification and the default command state.
    /// </summary>
    public class BaseNotifyViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _canExecute = true;
        public bool CanExecute
        {
            get { return _canExecute; }
            set { _canExecute = value; OnPropertyChanged(); }
        }

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
