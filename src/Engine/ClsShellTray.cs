/*
 * Builds the tray menu when constructed: a new shell tray menu is stored in GlobalObjects and
 * filled against the shared notify icon, and then the taskbar area is redrawn. RefereshTaskBar
 * runs that redraw three times in a row.
 */
using System.Windows.Forms;

namespace MeldeRix.Engine
{
    public class ClsShellTray
    {
        public ClsShellTray()
        {
            this.CreateShellTray();
        }

        public void RefereshTaskBar()
        {
            for (int i = 0; i < 3; i++)
            {
                MeldeRix.Engine.Utility.cNativeWin32Calls.RefreshTaskbarArea();
            }
        }

        public void CreateShellTray()
        {
            MeldeRix.Engine.Base.GlobalObjects.oShellTrayMenu = new MeldeRix.ShellTray.cShellTrayMenu();
            // The notify icon is passed by ref, so the menu builder can replace the global field
            // itself.
            MeldeRix.Engine.Base.GlobalObjects.oShellTrayMenu.CreateShellTrayMenuItems(ref MeldeRix.Engine.Base.GlobalObjects.oNotifyIconShellTray, false);
            MeldeRix.Engine.Utility.cNativeWin32Calls.RefreshTaskbarArea();
        }
    }
}
