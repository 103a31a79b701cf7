using MeldeRix.View;

namespace MeldeRix.Engine
{
    /// <summary>
    /// The windows the page bridge updates on the UI thread; both are the chat window, the
    /// program's main window (null while nobody is signed in).
    /// </summary>
    public static class uiThreadCodeList
    {
        public static frmChat _mainWindow
        {
            get { return cDialogNotifier.ofrmChat; }
        }

        public static frmChat _frmEntry
        {
            get { return cDialogNotifier.ofrmChat; }
        }
    }
}
