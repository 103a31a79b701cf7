using System.Windows.Controls;

namespace MeldeRix.View.Controls
{
    /// <summary>
    /// Interaction logic for ucChatDetails.xaml
    /// </summary>
    public partial class ucChatDetails : UserControl
    {
        /// <summary>
        /// Builds only the empty grid declared in XAML.
        /// </summary>
        public ucChatDetails()
        {
            InitializeComponent();
        }
    }
}
