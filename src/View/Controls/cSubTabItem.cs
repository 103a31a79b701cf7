using System.Collections;
using System.Windows.Controls;

namespace MeldeRix.View.Controls
{
    /// <summary>
    /// A tab whose content is a row of sub tabs.
    /// </summary>
    public class cSubTabItem : TabItem
    {
        /// <summary>
        /// The sub tabs (the items of the tab control this tab holds).
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (Content as TabControl)?.Items; }
        }

        /// <summary>
        /// Shows the given sub tab.
        /// </summary>
        public void SelectItem(object oSubTab)
        {
            TabControl oSubTabs = Content as TabControl;
            if (oSubTabs != null)
            {
                oSubTabs.SelectedItem = oSubTab;
            }
        }
    }
}
