/*
 * Lets each Windows user run one copy of the program, and sends a second copy's command line to
 * the copy already running. Main takes a named mutex. The process that gets it first creates the
 * shared services and starts a pipe listener. When the application starts it shows the tray icon
 * and the splash window. Any later process writes its arguments into a named pipe of the same name
 * and exits. The listener hands those arguments to SignalExternalCommandLineArgs on the UI thread.
 * When Run returns, Main shuts down CefSharp, disposes the tray icon and releases the mutex.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Network;
using MeldeRix.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Windows;

namespace MeldeRix
{
    /// <summary>
    /// The start: one instance per user, the shared services, the tray icon, then the splash
    /// window, which signs in from the saved details or opens the login window. The program ends
    /// only when asked to (tray Exit).
    /// </summary>
    public partial class App : Application, ISingleInstanceApp
    {
        /// <summary>
        /// Suffixed with Environment.UserName, this one name serves as both the mutex name and the
        /// pipe name, so each user gets a separate instance and channel. Both uses must keep the
        /// same suffix, or a second start would not reach the first.
        /// </summary>
        private const string sInstanceName = "MeldeRix-SingleInstance";

        /// <summary>
        /// The window cWindowsUtils treats as the program's main window.
        /// </summary>
        public static Window oMainWindowReference;

        /// <summary>
        /// Kept static so the finally block in Main can release the mutex that Main's own thread
        /// took at the start.
        /// </summary>
        private static Mutex oInstanceMutex;

        [STAThread]
        public static void Main()
        {
            bool bIsFirstInstance;
            // initiallyOwned is true, so the first process owns the mutex at once.
            // bIsFirstInstance comes back false when a mutex of this name already exists for this
            // user.
            oInstanceMutex = new Mutex(true, sInstanceName + Environment.UserName, out bIsFirstInstance);
            if (!bIsFirstInstance)
            {
                // This return sits before the try, so a second process never reaches the finally
                // and never calls ReleaseMutex on a mutex it does not own.
                SendArgumentsToFirstInstance();
                return;
            }

            try
            {
                // Runtime setup and the services come before the App object, because the windows
                // built later read GlobalObjects.
                RuntimeSupport.RuntimeInitializer.Initialize();
                CreateServices();

                App oApp = new App();
                oApp.InitializeComponent();
                // Started before Run. The calls it posts wait in the dispatcher queue until Run
                // begins pumping.
                oApp.StartArgumentsListener();
                oApp.Startup += (sender, e) =>
                {
                    new ClsShellTray();
                    WindowSplash oSplash = new WindowSplash();
                    oApp.MainWindow = oSplash;
                    oMainWindowReference = oSplash;
                    oSplash.Show();
                };
                oApp.Run();
            }
            catch (Exception ex)
            {
                // oLogWriterNew is set in its static initializer, so logging works even when
                // CreateServices itself threw.
                GlobalObjects.oLogWriterNew.LogException("App.Main", ex);
            }
            finally
            {
                // Runs after Run returns or after a failure during start-up.
                CefSharp.Cef.Shutdown();
                GlobalObjects.DisposeIcon();
                oInstanceMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The services every window relies on, created before the first one.
        /// </summary>
        public static void CreateServices()
        {
            GlobalObjects.oAppSettings = new cAppSettings();
            GlobalObjects.oCallApi = new cCallApi();
            GlobalObjects.ocUserStatus = new cUserStatus();
            GlobalObjects.ocAttendance = new cAttendance();
            GlobalObjects.oTaskScheduler = new MeldeRix.TaskScheduler();
            GlobalObjects.usr = new UserDetails();
        }

        #region Single instance

        private static void SendArgumentsToFirstInstance()
        {
            try
            {
                using (var oPipe = new NamedPipeClientStream(".", sInstanceName + Environment.UserName, PipeDirection.Out))
                {
                    // Waits up to 3000 ms for the listener. If the first process has not opened
                    // its pipe in time, the timeout is logged and the arguments are lost.
                    oPipe.Connect(3000);
                    using (var oWriter = new StreamWriter(oPipe))
                    {
                        // The arguments are joined by '\n', without the exe path. Disposing the
                        // writer flushes and closes the pipe, which ends ReadToEnd on the other
                        // side.
                        oWriter.Write(string.Join("\n", Environment.GetCommandLineArgs().Skip(1)));
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SendArgumentsToFirstInstance", ex);
            }
        }

        private void StartArgumentsListener()
        {
            // Each pass creates a new server stream and serves exactly one client, then loops to
            // accept the next start.
            Thread oListener = new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        using (var oPipe = new NamedPipeServerStream(sInstanceName + Environment.UserName, PipeDirection.In))
                        {
                            oPipe.WaitForConnection();
                            using (var oReader = new StreamReader(oPipe))
                            {
                                // Splits on '\n' and drops empty entries. For example, "a\nb"
                                // gives ["a", "b"], and a start with no arguments gives an empty
                                // list.
                                IList<string> args = oReader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                                // BeginInvoke runs the handler on the UI thread without blocking
                                // this loop.
                                Dispatcher.BeginInvoke(new Action(() => SignalExternalCommandLineArgs(args)));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        GlobalObjects.oLogWriterNew.LogException("StartArgumentsListener", ex);
                        // The pause keeps a pipe that fails again and again from spinning this
                        // thread.
                        Thread.Sleep(1000);
                    }
                }
            });
            // A background thread does not keep the process alive once Run has returned.
            oListener.IsBackground = true;
            oListener.Start();
        }

        /// <summary>
        /// A second start brings the running program forward: the chat window while an expert is
        /// signed in, else the login window.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            GlobalObjects.oLogWriterNew.WriteLogVerbose("Started again with: {0}", string.Join(" ", args));
            // When the chat window exists it becomes the main window reference before
            // ShowMainWindow brings it forward. The method returns true on both paths.
            if (cDialogNotifier.ofrmChat != null)
            {
                oMainWindowReference = cDialogNotifier.ofrmChat;
                cWindowsUtils.ShowMainWindow();
            }
            else
            {
                cDialogNotifier.ShowPopup(cAppEnums.ePopupType.FrmLoginWindow);
            }
            return true;
        }

        #endregion
    }
}
