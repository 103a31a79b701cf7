/*
 * Gathers static helpers that close, show, hide and look up application windows by
 * case-insensitive name, and that switch the IsEnabled and IsHitTestVisible properties of controls
 * in the main window. Most methods hand their work to cUIThread.UIThread with
 * Application.Current.Dispatcher, and the closing helpers queue each Close through a second such
 * call. App.oMainWindowReference is the shared anchor: the control toggles walk its children,
 * IsOtherWindowsOpened compares against its name, and ShowMainWindow restores it after
 * CloseOtherWindows or CloseAllWindowsExcept unless GlobalObjects.AppMinimizedToShellTray is set.
 * Most methods catch exceptions and pass them to GlobalObjects.oLogWriterNew.LogException instead
 * of rethrowing. A nested MoveToForeground class holds user32 and kernel32 declarations, and one
 * of its methods strips the system-menu style from a window.
 */
#region "usings"

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using MeldeRix.Engine.Base;

#endregion

namespace MeldeRix.BaseClasses
{
	/// <summary>
	///     Util Class For Diffrent Window Functionality
	/// </summary>
	internal static class cWindowsUtils
	{
		#region "Declarations"

		/// <summary>
		///     Close Other Windows Excepts Main Window
		/// </summary>
		internal static void CloseOtherOpenWindows()
		{
			// A call written as CloseOtherOpenWindows() with no argument binds to this overload
			// rather than the bool one, because C# prefers the candidate that needs no omitted
			// optional parameters. It keeps only a window named MainPassiveWindow and never brings
			// the main window back, since it passes false on.
			try
			{
				CloseOtherWindows("MainPassiveWindow", false);
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Closed Other Open Windows method gets Exception.", ex);
			}
		}

		/// <summary>
		///     Close Other Windows Excepts Main Window
		/// </summary>
		internal static void CloseOtherOpenWindows(bool bIsShowMainWindow = true)
		{
			// This overload is reached only when a bool is passed explicitly. It keeps the window
			// named MainWindow, and when bIsShowMainWindow is true it lets CloseOtherWindows show
			// the main window again afterwards.
			try
			{
				CloseOtherWindows("MainWindow", bIsShowMainWindow);
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Closed Other Open Windows method gets Exception.", ex);
			}
		}

		/// <summary>
		///     Close Other Windows
		/// </summary>
		/// <param name="sWindowName"></param>
		internal static void CloseOtherWindows(string sWindowName = "MainWindowWindow", bool bIsShowMainWindow = true)
		{
			try
			{
				// Names are compared after ToLower on both sides, so an sWindowName of
				// "mainwindow" keeps a window named MainWindow. A window whose Name is null or
				// empty is never closed, because the IsNullOrEmpty check skips it before the
				// comparison.
				cUIThread.UIThread(
					Application.Current.Dispatcher, () =>
					                                {
					                                	// ToList takes a snapshot of the window collection
					                                	// first. Windows that leave
					                                	// Application.Current.Windows as they close
					                                	// therefore do not change the list being iterated.
					                                	Application.Current.Windows.OfType<Window>().ToList().ForEach(
					                                		oWindow =>
					                                		{
					                                			if (oWindow != null && !string.IsNullOrEmpty(oWindow.Name))
					                                			{
					                                				if (!oWindow.Name.ToLower().Equals(sWindowName.ToLower()))
					                                				{
					                                					// Each Close goes through its own cUIThread.UIThread
					                                					// call with its own try/catch. A failure on one
					                                					// window is logged there, and the loop still goes on
					                                					// to the remaining windows.
					                                					cUIThread.UIThread(
					                                						Application.Current.Dispatcher, () =>
					                                						                                {
					                                						                                	try
					                                						                                	{
					                                						                                		oWindow.Close();
					                                						                                	}
					                                						                                	catch (Exception ex)
					                                						                                	{
					                                						                                		GlobalObjects.oLogWriterNew.
					                                						                                			LogException(
					                                						                                				"Window Close exception.",
					                                						                                				ex);
					                                						                                	}
					                                						                                });
					                                				}
					                                			}
					                                		});
					                                });

				// The main window is shown only when the caller asks for it and the app is not in
				// the shell tray. With AppMinimizedToShellTray true, the other windows are still
				// closed but nothing is brought forward.
				if (bIsShowMainWindow == true)
				{
					if (GlobalObjects.AppMinimizedToShellTray == false)
					{
						ShowMainWindow();
					}
				}
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Close Other Windows method gets Exception.", ex);
			}
		}


		/// <summary>
		///     Close Specified Open Windows
		/// </summary>
		/// <param name="sWindowName"></param>
		internal static void CloseSpecificWindow(string sWindowName)
		{
			try
			{
				// Closes every window whose name matches sWindowName case-insensitively, so two
				// windows that share that name are both closed. Unlike CloseOtherWindows, there is
				// no empty-name check here, and no window is shown afterwards.
				cUIThread.UIThread(
					Application.Current.Dispatcher, () =>
					                                {
					                                	Application.Current.Windows.OfType<Window>().ToList().ForEach(
					                                		oWindow =>
					                                		{
					                                			if (oWindow != null && oWindow.Name.ToLower().Equals(sWindowName.ToLower()))
					                                			{
					                                				cUIThread.UIThread(
					                                					Application.Current.Dispatcher, () =>
					                                					                                {
					                                					                                	try
					                                					                                	{
					                                					                                		oWindow.Close();
					                                					                                	}
					                                					                                	catch (Exception ex)
					                                					                                	{
					                                					                                		GlobalObjects.oLogWriterNew.
					                                					                                			LogException(
					                                					                                				"Window Close exception.",
					                                					                                				ex);
					                                					                                	}
					                                					                                });
					                                			}
					                                		});
					                                });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Close Specified Windows method gets Exception.", ex);
			}
		}

		/// <summary>
		///     Close All Windows Show Main Window
		/// </summary>
		internal static void CloseAllWindowsExcept(string sWindowName)
		{
			try
			{
				cUIThread.UIThread(
					Application.Current.Dispatcher, () =>
					                                {
					                                	// Two names survive this loop: MainWindow, which is
					                                	// always kept, and sWindowName. Example: passing an
					                                	// empty string keeps MainWindow and every window
					                                	// with an empty Name, and closes all the others.
					                                	foreach (Window oWindow in Application.Current.Windows.OfType<Window>())
					                                	{
					                                		if (oWindow != null)
					                                		{
					                                			if (!oWindow.Name.ToLower().Equals("MainWindow".ToLower()) &&
					                                				!oWindow.Name.ToLower().Equals(sWindowName.ToLower()))
					                                			{
					                                				// As in CloseOtherWindows, each close is queued
					                                				// separately and any exception from it is logged on
					                                				// its own.
					                                				cUIThread.UIThread(
					                                					Application.Current.Dispatcher,
					                                					() =>
					                                					{
					                                						try
					                                						{
					                                							oWindow.Close();
					                                						}
					                                						catch (Exception ex)
					                                						{
					                                							GlobalObjects.oLogWriterNew.LogException(
					                                								"Window Close exception.",
					                                								ex);
					                                						}
					                                					});
					                                			}
					                                		}
					                                	}
					                                });

				// There is no flag here, unlike CloseOtherWindows. The main window is shown after
				// every call unless the app is minimized to the shell tray.
				if (GlobalObjects.AppMinimizedToShellTray == false)
				{
					ShowMainWindow();
				}
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Close All Windows Except method gets Exception.", ex);
			}
		}

		/// <summary>
		///     Close Given Window
		/// </summary>
		internal static void CloseWindow(string sWindowName)
		{
			try
			{
				cUIThread.UIThread(
					Application.Current.Dispatcher, () =>
					                                {
					                                	// SingleOrDefault returns null when no window has
					                                	// the name, and the close is then skipped. It throws
					                                	// InvalidOperationException when two or more windows
					                                	// share the name, so in that case this method closes
					                                	// none of them.
					                                	Window oWindow =
					                                		Application.Current.Windows.OfType<Window>().SingleOrDefault(oWindows => oWindows.Name.ToLower() == sWindowName.ToLower());

					                                	if (oWindow != null)
					                                	{
					                                		// The close runs in a second dispatcher call with
					                                		// its own catch, so an exception from Close is
					                                		// logged under a separate message from a failure in
					                                		// the lookup.
					                                		cUIThread.UIThread(
					                                			Application.Current.Dispatcher, () =>
					                                			                                {
					                                			                                	try
					                                			                                	{
					                                			                                		oWindow.Close();
					                                			                                	}
					                                			                                	catch (Exception ex)
					                                			                                	{
					                                			                                		GlobalObjects.oLogWriterNew.
					                                			                                			LogException(
					                                			                                				"Window Close exception.",
					                                			                                				ex);
					                                			                                	}
					                                			                                });
					                                	}
					                                });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Close Window method gets Exception.", ex);
			}
		}

		/// <summary>
		///     Close PPI Nag Window
		/// </summary>
		internal static void ClosePPINagWindow()
		{
			try
			{
				cUIThread.UIThread(
					Application.Current.Dispatcher, () =>
					                                {
					                                	// Looks for any one of three window names. If two of
					                                	// them are open at once, SingleOrDefault throws and
					                                	// neither window is closed, so at most one window is
					                                	// closed per call.
					                                	Window oWindow =
					                                		Application.Current.Windows.OfType<Window>().SingleOrDefault(
					                                			oWindows =>
					                                			oWindows.Name.ToLower() == "WindowPerpetualKeyServices".ToLower() ||
					                                			oWindows.Name.ToLower() == "WindowPerpKeyAutoColorsConfig".ToLower() ||
					                                			oWindows.Name.ToLower() == "PerpetualKeyWindow".ToLower());

					                                	if (oWindow != null)
					                                	{
					                                		cUIThread.UIThread(
					                                			Application.Current.Dispatcher, () =>
					                                			                                {
					                                			                                	try
					                                			                                	{
					                                			                                		oWindow.Close();
					                                			                                	}
					                                			                                	catch (Exception ex)
					                                			                                	{
					                                			                                		GlobalObjects.oLogWriterNew.
					                                			                                			LogException(
					                                			                                				"Window Close exception.",
					                                			                                				ex);
					                                			                                	}
					                                			                                });
					                                	}
					                                });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Close Window method gets Exception.", ex);
			}
		}


		/// <summary>
		///     Check Given Window Is Open or Not
		/// </summary>
		/// <param name="sWindowName"></param>
		internal static bool IsWindowOpen(string sWindowName)
		{
			// The delegate captures bResult. The method returns true only if cUIThread.UIThread
			// has run that delegate before returning. It returns false otherwise, when no window
			// matches, or after a caught exception.
			var bResult = false;
			try
			{
				cUIThread.UIThread(Application.Current.Dispatcher,
				                   () =>
				                   {
				                   	// SingleOrDefault throws InvalidOperationException when two
				                   	// windows share the name. If that exception reaches the catch
				                   	// below, it is logged and the method reports false.
				                   	var oWindow =
				                   		Application.Current.Windows.OfType<Window>().SingleOrDefault(oWindows => oWindows.Name.ToLower().Equals(
				                   			sWindowName.ToLower()));
				                   	if (oWindow != null)
				                   	{
				                   		bResult = true;
				                   	}
				                   });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Check Is Window Open method gets Exception.", ex);
			}
			return bResult;
		}

		/// <summary>
		///     Check Other Windows Are Opened or Not
		/// </summary>
		internal static bool IsOtherWindowsOpened()
		{
			// IsWindowOpen's rule holds here too: a true result needs the delegate to have run
			// before the return.
			var bResult = false;
			try
			{
				cUIThread.UIThread(Application.Current.Dispatcher,
				                   () =>
				                   {
				                   	// ForEach goes on after a match without stopping early.
				                   	// bResult only moves from false to true, so the outcome does
				                   	// not depend on window order.
				                   	if (Application.Current.Windows != null)
				                   	{
				                   		Application.Current.Windows.OfType<Window>().ToList().ForEach(oWindow =>
				                   		                                                              {
				                   		                                                              	if (oWindow != null && !string.IsNullOrEmpty(oWindow.Name))
				                   		                                                              	{
				                   		                                                              		// Any named window whose name differs
				                   		                                                              		// case-insensitively from App.oMainWindowReference's
				                   		                                                              		// name counts, and unnamed windows never do.
				                   		                                                              		// Example: windows MainWindow, PassiveWindow and one
				                   		                                                              		// with no name give true because of PassiveWindow
				                   		                                                              		// alone.
				                   		                                                              		if (!oWindow.Name.ToLower().Equals(App.oMainWindowReference.Name.ToLower()))
				                   		                                                              		{
				                   		                                                              			bResult = true;
				                   		                                                              		}
				                   		                                                              	}
				                   		                                                              });
				                   	}
				                   });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Check Is Other Windows Open method gets Exception.", ex);
			}

			return bResult;
		}

		/// <summary>
		///     Show Main Window
		/// </summary>
		internal static void ShowMainWindow()
		{
			try
			{
				cUIThread.UIThread(Application.Current.Dispatcher,
				                   () =>
				                   {
				                   	// Without a stored main window reference, the method returns
				                   	// and does nothing.
				                   	if (App.oMainWindowReference == null)
				                   	{
				                   		return;
				                   	}

				                   	// ShowInTaskbar is set before Show, so the window is listed in
				                   	// the taskbar when it appears.
				                   	App.oMainWindowReference.ShowInTaskbar = true;

				                   	App.oMainWindowReference.Show();

				                   	// A minimized window is also restored to Normal. In both
				                   	// branches Topmost is switched on around Activate and then off
				                   	// again. This lifts the window above the others but leaves it
				                   	// an ordinary, non-topmost window afterwards.
				                   	if (App.oMainWindowReference.WindowState == WindowState.Minimized)
				                   	{
				                   		App.oMainWindowReference.Topmost = true;
				                   		App.oMainWindowReference.Activate();
				                   		App.oMainWindowReference.WindowState = WindowState.Normal;
				                   		App.oMainWindowReference.Topmost = false;
				                   	}
				                   	else
				                   	{
				                   		App.oMainWindowReference.Topmost = true;
				                   		App.oMainWindowReference.Activate();
				                   		App.oMainWindowReference.Topmost = false;
				                   	}
				                   });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Show Main Window method gets Exception.", ex);
			}
		}

		/// <summary>
		///     Hide Main Window
		/// </summary>
		internal static void HideMainApplication()
		{
			try
			{
				cUIThread.UIThread(Application.Current.Dispatcher,
				                   () =>
				                   {
				                   	// Sets ShowInTaskbar to true and then hides the main window.
				                   	// ShowMainWindow is the method that brings this same reference
				                   	// back.
				                   	App.oMainWindowReference.ShowInTaskbar = true;
				                   	App.oMainWindowReference.Hide();
				                   });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Hide Main Application method gets Exception.", ex);
			}
		}

		/// <summary>
		///     Shows Main and Given Dialog Window
		/// </summary>
		internal static void ShowMainWindowAndDialogWindowAlso()
		{
			try
			{
				// The main window is shown first. Then the window named PassiveWindow is shown
				// through its own dispatcher call, while a window named WindowSplashScreen only
				// has its WindowState set to Normal and gets no Show call.
				ShowMainWindow();
				cUIThread.UIThread(Application.Current.Dispatcher, () =>
				                                                   {
				                                                   	Application.Current.Windows.OfType<Window>().ToList().ForEach(oWindow =>
				                                                   	                                                              {
				                                                   	                                                              	if ((oWindow != null) && (!string.IsNullOrEmpty(oWindow.Name)))
				                                                   	                                                              	{
				                                                   	                                                              		if (oWindow.Name.ToLower().Equals("PassiveWindow".ToLower()))
				                                                   	                                                              		{
				                                                   	                                                              			cUIThread.UIThread(Application.Current.Dispatcher, () => oWindow.Show());
				                                                   	                                                              		}
				                                                   	                                                              		else if (oWindow.Name.ToLower().Equals("WindowSplashScreen".ToLower()))
				                                                   	                                                              		{
				                                                   	                                                              			oWindow.WindowState = WindowState.Normal;
				                                                   	                                                              		}
				                                                   	                                                              	}
				                                                   	                                                              });
				                                                   });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Show Main And Passive Window method gets Exception.", ex);
			}
		}

		/// <summary>
		/// Groups the Win32 declarations. RemoveSystemMenu combines the two user32 style calls, and
		/// the kernel32 pair is exposed as internal members.
		/// </summary>
		public class MoveToForeground
		{
			#region "import windows libraries"

			/// <summary>
			/// Reads a 32-bit value attached to a native window. Here that value is the style word
			/// chosen by GWL_STYLE.
			/// </summary>
			[DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
			private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

			/// <summary>
			/// Writes a 32-bit window value back. RemoveSystemMenu pairs it with GetWindowLong so
			/// that one style bit can be changed.
			/// </summary>
			[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
			private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

			#endregion

			/// <summary>
			/// Sets the minimum and maximum working-set sizes for the process whose handle is
			/// passed. GetCurrentProcess below supplies a handle for the calling process.
			/// </summary>
			[DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
			internal static extern bool SetProcessWorkingSetSize(IntPtr pProcess, int dwMinimumWorkingSetSize, int dwMaximumWorkingSetSize);

			[DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
			internal static extern IntPtr GetCurrentProcess();

			/// <summary>
			/// GWL_STYLE selects the window style word, and WS_SYSMENU is the style bit that gives
			/// a window its system menu on the title bar.
			/// </summary>
			private const int GWL_STYLE = -16;
			private const int WS_SYSMENU = 0x80000;

			public static int winValue;

			public static void RemoveSystemMenu(Window oWindow)
			{
				// WindowInteropHelper.Handle stays zero until the window has a native handle. This
				// method must therefore run after the window is shown or its source is
				// initialized, because with a zero handle the style calls fail and nothing
				// changes.
				var hWnd = new WindowInteropHelper(oWindow).Handle;
				// Reads the current style, clears only the WS_SYSMENU bit with & ~0x80000, and
				// writes the result back, so every other bit is kept. Example: a style of
				// 0x00CF0000 becomes 0x00C70000.
				SetWindowLong(hWnd, GWL_STYLE, GetWindowLong(hWnd, GWL_STYLE) & ~WS_SYSMENU);
			}
		}

		#endregion

		#region "Hide Window"

		/// <summary>
		///     Hide Given Window And Main Window
		/// </summary>
		/// <param name="oWindow"></param>
		internal static void MinimizeWindowAndDialog(Window oWindow)
		{
			try
			{
				// Both windows are hidden with Hide rather than having their WindowState changed.
				// The given window is hidden first and the main window second.
				cUIThread.UIThread(Application.Current.Dispatcher, () =>
				                                                   {
				                                                   	oWindow.Hide();
				                                                   	App.oMainWindowReference.Hide();
				                                                   });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Min Main Window method gets Exception.", ex);
			}
		}

		#endregion

		#region "Hit Test Control"

		/// <summary>
		///     Set Hit Test Visibility Of Main Window Controls
		/// </summary>
		/// <param name="bIsEnable"></param>
		internal static void SetHitTestVisible(bool bIsEnable = false)
		{
			try
			{
				// Only IsHitTestVisible changes here, never IsEnabled. Disabling skips the names
				// listed in IsControlAlwaysEnable. Enabling ignores that list and restores hit
				// testing on every control that has it turned off.
				cUIThread.UIThread(Application.Current.Dispatcher,
				                   () =>
				                   {
				                   	// Example: a call with false leaves a control named
				                   	// AccordionGrid clickable while an ordinary button beside it
				                   	// stops taking mouse input. A later call with true turns hit
				                   	// testing back on for that button.
				                   	foreach (Control oControl in cTreeHelper.FindChildren<Control>(App.oMainWindowReference))
				                   	{
				                   		if (oControl != null)
				                   		{
				                   			if (bIsEnable)
				                   			{
				                   				if (oControl.IsHitTestVisible == false)
				                   				{
				                   					oControl.IsHitTestVisible = bIsEnable;
				                   				}
				                   			}
				                   			else
				                   			{
				                   				if (IsControlAlwaysEnable(oControl) == false)
				                   				{
				                   					oControl.IsHitTestVisible = bIsEnable;
				                   				}
				                   			}
				                   		}
				                   	}
				                   });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Set Control Enable Disable method gets Exception.", ex);
			}
		}

		/// <summary>
		///     Enable/Disable controls in main window
		/// </summary>
		/// <param name="bIsEnable"></param>
		internal static void SetEnableDisableControls(bool bIsEnable = false)
		{
			try
			{
				cUIThread.UIThread(Application.Current.Dispatcher,
				                   () =>
				                   {
				                   	// Enabling turns IsEnabled on for every disabled control
				                   	// found, not only the kinds switched off below, and it also
				                   	// restores hit testing on TabControls.
				                   	foreach (Control oControl in cTreeHelper.FindChildren<Control>(App.oMainWindowReference))
				                   	{
				                   		if (oControl != null)
				                   		{
				                   			if (bIsEnable)
				                   			{
				                   				if (oControl.IsEnabled == false)
				                   				{
				                   					oControl.IsEnabled = bIsEnable;
				                   				}

				                   				SetTabControlStats(oControl, bIsEnable);
				                   			}
				                   			else
				                   			{
				                   				// Disabling touches only Buttons, ComboBoxes and
				                   				// TabControls whose names are not on the
				                   				// IsControlAlwaysEnable list, and other control
				                   				// types keep their IsEnabled value. Example: a
				                   				// TextBox stays enabled, while a TabControl is both
				                   				// disabled and made hit-test invisible.
				                   				if (IsControlAlwaysEnable(oControl) == false)
				                   				{
				                   					if (oControl is Button)
				                   					{
				                   						oControl.IsEnabled = bIsEnable;
				                   					}
				                   					else if (oControl is ComboBox)
				                   					{
				                   						oControl.IsEnabled = bIsEnable;
				                   					}
				                   					else if (oControl is TabControl)
				                   					{
				                   						oControl.IsEnabled = bIsEnable;
				                   					}

				                   					// This runs for every control that is not exempt,
				                   					// but SetTabControlStats changes only TabControls.
				                   					SetTabControlStats(oControl, bIsEnable);
				                   				}
				                   			}
				                   		}
				                   	}
				                   });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Set Control Enable Disable method gets Exception.", ex);
			}
		}


		/// <summary>
		/// Copies bIsEnable into IsHitTestVisible for TabControls only, and writes it only when the
		/// value differs. Any other control is left unchanged.
		/// </summary>
		private static void SetTabControlStats(Control oControl, bool bIsEnable)
		{
			try
			{
				var oTabControl = oControl as TabControl;
				if ((oTabControl != null) && (oControl.IsHitTestVisible != bIsEnable))
				{
					oControl.IsHitTestVisible = bIsEnable;
				}
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("SetTabControlStats method gets Exception.", ex);
			}
		}

		/// <summary>
		///     Check Is Control Is Always Enable
		/// </summary>
		/// <param name="oControl"></param>
		private static bool IsControlAlwaysEnable(Control oControl)
		{
			// Matches the eight names below case-insensitively, and a null control or an unmatched
			// name gives false. The callers use this list only when disabling, never when
			// enabling.
			var bResult = false;
			try
			{
				if (oControl != null)
				{
					if (oControl.Name.ToLower().Equals("MainPassiveWindow".ToLower()) ||
					    oControl.Name.ToLower().Equals("MainWindow".ToLower()) ||
					    oControl.Name.ToLower().Equals("AccordionGrid".ToLower()) || 
					    oControl.Name.ToLower().Equals("OptionsSettingGroup".ToLower()) ||
					    oControl.Name.ToLower().Equals("WindowSslChannel".ToLower()) || 
					    oControl.Name.ToLower().Equals("ScheduleWindow".ToLower()) ||
							oControl.Name.ToLower().Equals("PassiveWindow".ToLower()) || 
							oControl.Name.ToLower().Equals("ButtonCloseCeleWindowPopup".ToLower()))
					{
						bResult = true;
					}
				}
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("IsControlAlwaysEnable method gets Exception.", ex);
			}

			return bResult;
		}

		/// <summary>
		///     Enable/Disable controls in main window and given window
		/// </summary>
		/// <param name="oUserControl"></param>
		/// <param name="bIsEnable"></param>
		internal static void SetEnableDisableControls(Window oUserControl, bool bIsEnable = false)
		{
			try
			{
				cUIThread.UIThread(Application.Current.Dispatcher,
				                   () =>
				                   {
				                   	// This overload does not consult IsControlAlwaysEnable; the
				                   	// main-window pass uses its own four exempt names. When
				                   	// disabling it switches off only Buttons and ComboBoxes, so
				                   	// TabControls keep IsEnabled but still lose hit testing
				                   	// through SetTabControlStats.
				                   	foreach (Control oControl in cTreeHelper.FindChildren<Control>(App.oMainWindowReference))
				                   	{
				                   		if (oControl != null)
				                   		{
				                   			if (bIsEnable)
				                   			{
				                   				if (oControl.IsEnabled == false)
				                   				{
				                   					oControl.IsEnabled = bIsEnable;
				                   				}

				                   				SetTabControlStats(oControl, bIsEnable);
				                   			}
				                   			else
				                   			{
				                   				if (oControl.Name.ToLower().Equals("GridHorizontalFilterSettingButton".ToLower()) == false &&
				                   				    oControl.Name.ToLower().Equals("PictureInfoAndIconGrid".ToLower()) == false &&
				                   				    oControl.Name.ToLower().Equals("GridHorizontalFilterMoreIcon".ToLower()) == false &&
				                   				    oControl.Name.ToLower().Equals("GridHorizontalFilterCustomization".ToLower()) == false)
				                   				{
				                   					if (oControl is Button)
				                   					{
				                   						oControl.IsEnabled = bIsEnable;
				                   					}
				                   					else if (oControl is ComboBox)
				                   					{
				                   						oControl.IsEnabled = bIsEnable;
				                   					}

				                   					SetTabControlStats(oControl, bIsEnable);
				                   				}
				                   			}
				                   		}
				                   	}

				                   	// A second pass walks the given window. Enabling turns on
				                   	// every disabled control, disabling turns off Buttons only,
				                   	// and SetTabControlStats runs for each control in both
				                   	// directions with no exempt names.
				                   	foreach (Control oControl in cTreeHelper.FindChildren<Control>(oUserControl))
				                   	{
				                   		if (oControl != null)
				                   		{
				                   			if (bIsEnable)
				                   			{
				                   				if (oControl.IsEnabled == false)
				                   				{
				                   					oControl.IsEnabled = bIsEnable;
				                   				}
				                   			}
				                   			else
				                   			{
				                   				if (oControl is Button)
				                   				{
				                   					oControl.IsEnabled = bIsEnable;
				                   				}
				                   			}

				                   			SetTabControlStats(oControl, bIsEnable);
				                   		}
				                   	}
				                   });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Set Control Enable Disable method gets Exception.", ex);
			}
		}


		/// <summary>
		///     Show or Hide Control in main window
		/// </summary>
		/// <param name="ParentControl"></param>
		/// <param name="sControlName"></param>
		/// <param name="Hide"></param>
		internal static void ShowHideControl(Window ParentControl, string sControlName, bool Hide = true)
		{
			try
			{
				cUIThread.UIThread(Application.Current.Dispatcher,
				                   () =>
				                   {
				                   	// Searches the controls found under App.oMainWindowReference
				                   	// and compares names with ==. The match is therefore
				                   	// case-sensitive, unlike the lookups that use ToLower in this
				                   	// class.
				                   	foreach (Control control in cTreeHelper.FindChildren<Control>(App.oMainWindowReference))
				                   	{
				                   		if ((control != null) && (control.Name == sControlName))
				                   		{
				                   			// Only the first control whose Name equals
				                   			// sControlName exactly is changed, because of the
				                   			// break. Collapsed also gives up its layout space, and
				                   			// passing false for Hide makes the control Visible.
				                   			control.Visibility = Hide ? Visibility.Collapsed : Visibility.Visible;
				                   			break;
				                   		}
				                   	}
				                   });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Show Control method gets Exception.", ex);
			}
		}

		#endregion

		#region "Enable Disable"

		/// <summary>
		///     Enable/Disable elements in given container
		/// </summary>
		/// <param name="container"></param>
		/// <param name="bIsEnable"></param>
		internal static void SetEnableDisableContainer(object container, bool bIsEnable = false)
		{
			// Does nothing when container is null or is not a UIElement. There is no try/catch in
			// this method, so it does not log exceptions from the walk itself.
			if (container != null && container is UIElement)
			{
				cUIThread.UIThread(
					Application.Current.Dispatcher, () =>
					                                {
					                                	// Every UIElement child gets the same IsEnabled
					                                	// value, with no type filter and no exempt names. An
					                                	// element that was disabled before a call with true
					                                	// is therefore enabled as well.
					                                	foreach (UIElement uiElement in cTreeHelper.FindChildren<UIElement>(container as UIElement))
					                                	{
					                                		if (uiElement != null)
					                                		{
					                                			uiElement.IsEnabled = bIsEnable;
					                                		}
					                                	}
					                                });
			}
		}

		/// <summary>
		///     Enable/Disable Slider And Related Grids In Main Window
		/// </summary>
		/// <param name="bIsEnable"></param>
		internal static void EnableDisableOnSlider(bool bIsEnable = false)
		{
			cUIThread.UIThread(
				Application.Current.Dispatcher, () =>
				                                {
				                                	// Only grids with one of the five names below
				                                	// change, and the == comparison means the case must
				                                	// match exactly. In WPF, a Grid with IsEnabled false
				                                	// also disables the controls inside it.
				                                	foreach (Grid grid in cTreeHelper.FindChildren<Grid>(App.oMainWindowReference))
				                                	{
				                                		if (grid != null)
				                                		{
				                                			if (grid.Name == "SliderParentGrid"
				                                			    || grid.Name == "LogMessageViewTemplate"
				                                			    || grid.Name == "TreePPIGrid"
				                                			    || grid.Name == "GridTop"
				                                			    || grid.Name == "GridTopRow5")
				                                			{
				                                				grid.IsEnabled = bIsEnable;
				                                			}
				                                		}
				                                	}
				                                });
		}

		/// <summary>
		///     Enable/Disable controls in main window and given user control
		/// </summary>
		/// <param name="oUserControl"></param>
		/// <param name="bIsEnable"></param>
		internal static void SetEnableDisableControls(UserControl oUserControl, bool bIsEnable = false)
		{
			try
			{
				cUIThread.UIThread(Application.Current.Dispatcher,
				                   () =>
				                   {
				                   	// Follows the same two-pass pattern as the Window overload,
				                   	// but with five exempt names in the main-window pass, and the
				                   	// second pass walks the given UserControl.
				                   	foreach (Control oControl in cTreeHelper.FindChildren<Control>(App.oMainWindowReference))
				                   	{
				                   		if (oControl != null)
				                   		{
				                   			if (bIsEnable)
				                   			{
				                   				if (oControl.IsEnabled == false)
				                   				{
				                   					oControl.IsEnabled = bIsEnable;
				                   				}

				                   				SetTabControlStats(oControl, bIsEnable);
				                   			}
				                   			else
				                   			{
				                   				if (oControl.Name.ToLower().Equals("ToolTipAnypointSearch".ToLower()) == false &&
				                   				    oControl.Name.ToLower().Equals("ToolTipAnypointSearchButton".ToLower()) == false &&
				                   				    oControl.Name.ToLower().Equals("GridHorizontalFilterMoreIcon".ToLower()) == false &&
				                   				    oControl.Name.ToLower().Equals("GridHorizontalFilterCustomization".ToLower()) == false &&
				                   				    oControl.Name.ToLower().Equals("GridHorizontalFilterSettingButton".ToLower()) == false)
				                   				{
				                   					if (oControl is Button)
				                   					{
				                   						oControl.IsEnabled = bIsEnable;
				                   					}
				                   					else if (oControl is ComboBox)
				                   					{
				                   						oControl.IsEnabled = bIsEnable;
				                   					}

				                   					SetTabControlStats(oControl, bIsEnable);
				                   				}
				                   			}
				                   		}
				                   	}

				                   	// In the UserControl pass, disabling affects only Buttons and
				                   	// has no exempt names, while enabling restores every disabled
				                   	// control regardless of type.
				                   	foreach (Control oControl in cTreeHelper.FindChildren<Control>(oUserControl))
				                   	{
				                   		if (oControl != null)
				                   		{
				                   			if (bIsEnable)
				                   			{
				                   				if (oControl.IsEnabled == false)
				                   				{
				                   					oControl.IsEnabled = bIsEnable;
				                   				}
				                   			}
				                   			else
				                   			{
				                   				if (oControl is Button)
				                   				{
				                   					oControl.IsEnabled = bIsEnable;
				                   				}
				                   			}

				                   			SetTabControlStats(oControl, bIsEnable);
				                   		}
				                   	}
				                   });
			}
			catch (Exception ex)
			{
				GlobalObjects.oLogWriterNew.LogException("Set Control Enable Disable method gets Exception.", ex);
			}
		}
		#endregion

		#region "Parent control supporting functionality"

		/// <summary>
		///     Get Visual Children Of Given Type
		/// </summary>
		/// <param name="depObj"></param>
		internal static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
		{
			// A null start gives an empty sequence. The iterator is lazy, so the tree is read only
			// as the caller enumerates it.
			if (depObj != null)
			{
				// Walks depth-first: each child is tested, then its whole subtree is yielded
				// before the next sibling, and depObj itself is never returned. Example: a root
				// with children [Panel P, Button C], where P contains Button B, yields B and then
				// C for T = Button.
				for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
				{
					var child = VisualTreeHelper.GetChild(depObj, i);
					if ((child != null) && (child is T))
					{
						yield return (T)child;
					}

					foreach (var childOfChild in FindVisualChildren<T>(child))
					{
						yield return childOfChild;
					}
				}
			}
		}

		public static Window GetCorresponingWindow<T>(T viewModel)
		{
			try
			{
				// Returns the first window whose DataContext equals viewModel, using the
				// DataContext's own Equals. When none matches, First throws
				// InvalidOperationException, which is logged here and turned into a null result.
				return (from window in Application.Current.Windows.OfType<Window>()
				        where window.DataContext != null && window.DataContext.Equals(viewModel)
				        select window).First();
			}
			catch (Exception ex)
			{
				// The view model is appended by string concatenation, which uses its ToString. A
				// null view model adds nothing to the message.
				GlobalObjects.oLogWriterNew.LogException("GetCorresponingWindow method gets exception." + viewModel, ex);
				return null;
			}
		}

		#endregion
	}
}
