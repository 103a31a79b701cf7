/*
 * Checks the tray menu, the log upload and the update download against the program's shared
 * GlobalObjects state. The collection attribute keeps these tests from running in parallel with
 * each other. The tray test swaps in a resource manager that reads the embedded resource file,
 * builds the tray, and hooks its three menu events into lists. It then checks which values the
 * clicks raise, first in the signed-out layout and then in the signed-in one. The upload and
 * update tests first read TestServer.Server, which starts the server once and sets the client and
 * the expert's details. They then compare the files the server received or served with what the
 * program reports.
 */
using ApiServer;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using MeldeRix.Models;
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Windows.Forms;
using Xunit;
using static MeldeRix.Engine.Base.cAppEnums;

namespace MeldeRix.Tests
{
    /// <summary>
    /// These tests set the shared tray, the expert's details and the log folder, so they run apart
    /// from the other tests.
    /// </summary>
    [CollectionDefinition("TrayAndFlows", DisableParallelization = true)]
    public class TrayAndFlowsCollection
    {
    }

    [Collection("TrayAndFlows")]
    public class TrayAndFlowsTests
    {
        /// <summary>
        /// The program's resources read straight from its embedded resource file. Under Mono the
        /// generated ResourceManager can't start: it reads the assembly's attributes, and two of
        /// them (ThemeInfo, AssemblyAssociatedContentFile) belong to WPF.
        /// </summary>
        private class cEmbeddedResources : ResourceManager
        {
            /// <summary>
            /// Built once from the resource stream; every lookup goes through it.
            /// </summary>
            private readonly ResourceSet oResourceSet;

            public cEmbeddedResources(Stream oStream)
            {
                // DeserializingResourceReader comes from System.Resources.Extensions and reads the
                // binary .resources format straight from the stream, without the
                // assembly-attribute lookup described above.
                oResourceSet = new ResourceSet(new System.Resources.Extensions.DeserializingResourceReader(oStream));
            }

            /// <summary>
            /// Only GetObject is overridden, and the culture argument is ignored, so this path
            /// always returns the neutral resource; a name not in the set gives null.
            /// </summary>
            public override object GetObject(string name, CultureInfo culture)
            {
                return oResourceSet.GetObject(name);
            }
        }

        /// <summary>
        /// Writes the replacement into the private static resourceMan field of the generated
        /// Resources class. The designer's ResourceManager property creates a manager only while
        /// that field is null, so later lookups use this one. It must run before ClsShellTray is
        /// built.
        /// </summary>
        private static void UseEmbeddedResources()
        {
            Assembly oProgram = typeof(GlobalObjects).Assembly;
            oProgram.GetType("MeldeRix.Properties.Resources")
                    .GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, new cEmbeddedResources(oProgram.GetManifestResourceStream("MeldeRix.Properties.Resources.resources")));
        }

        private static ToolStripItem Item(ToolStripItemCollection oItems, string sText)
        {
            // First throws when no item has that text, so a missing menu entry fails the test at
            // this point.
            return oItems.Cast<ToolStripItem>().First(x => x.Text == sText);
        }

        [Fact]
        public void TrayClicksRaiseTheirEventsInBothLayouts()
        {
            UseEmbeddedResources();
            // The constructor is expected to fill GlobalObjects.oShellTrayMenu and
            // oNotifyIconShellTray, which the test reads next.
            new ClsShellTray();
            try
            {
                var oMenu = GlobalObjects.oShellTrayMenu;
                var lstMenu = new System.Collections.Generic.List<eShellTrayMenuType>();
                var lstStatus = new System.Collections.Generic.List<eStatus>();
                var lstAlert = new System.Collections.Generic.List<eAlertMenuType>();
                // Each handler appends to its list, so the asserts below check the order in which
                // the events were raised.
                oMenu.eShellTrayMenu += t => lstMenu.Add(t);
                oMenu.eShellTrayStatusMenu += s => lstStatus.Add(s);
                oMenu.eShellTrayAlertMenu += a => lstAlert.Add(a);

                // Signed out, as the start builds it.
                ToolStripItemCollection oItems = GlobalObjects.oNotifyIconShellTray.ContextMenuStrip.Items;
                Assert.False(oMenu.IsExpertLoggedIn);
                Assert.DoesNotContain(oItems.Cast<ToolStripItem>(), x => x.Text == "Logout");
                Item(oItems, "Login").PerformClick();
                Item(oItems, "Send Logs").PerformClick();
                Assert.Equal(new[] { eShellTrayMenuType.Login, eShellTrayMenuType.SendLogs }, lstMenu.ToArray());

                // Signed in: the same menu rebuilt, the expert's name in its row.
                GlobalObjects.usr.DisplayName = "Asha Rao";
                // Passing true rebuilds the menu in the signed-in layout. The items are read again
                // on the next line because the icon is passed by ref.
                oMenu.CreateShellTrayMenuItems(ref GlobalObjects.oNotifyIconShellTray, true);
                oItems = GlobalObjects.oNotifyIconShellTray.ContextMenuStrip.Items;
                Assert.True(oMenu.IsExpertLoggedIn);
                Assert.Equal("Asha Rao", oMenu.oMenuItem_UserName.Text);
                Assert.DoesNotContain(oItems.Cast<ToolStripItem>(), x => x.Text == "Login");
                // Clearing this list leaves only the signed-in clicks; the status list is still
                // empty at this point.
                lstMenu.Clear();
                Item(oItems, "Logout").PerformClick();
                Item(oItems, "Chat History").PerformClick();
                Item(oItems, "Missed Chat").PerformClick();
                Item(oItems, "Application Update").PerformClick();
                // Submenu clicks raise the status and alert events rather than eShellTrayMenu, so
                // the list above gets only four entries.
                Item(((ToolStripMenuItem)Item(oItems, "Status")).DropDownItems, "Offline").PerformClick();
                Item(((ToolStripMenuItem)Item(oItems, "Alert")).DropDownItems, "Message").PerformClick();
                Assert.Equal(new[] { eShellTrayMenuType.Logout, eShellTrayMenuType.ChatHistory, eShellTrayMenuType.MissedCallChat, eShellTrayMenuType.Update }, lstMenu.ToArray());
                Assert.Equal(new[] { eStatus.Offline }, lstStatus.ToArray());
                Assert.Equal(new[] { eAlertMenuType.Message }, lstAlert.ToArray());

                // A reach-out brings an offline expert online through the tray's status, and
                // leaves an online one alone.
                GlobalObjects.oExpertStatus = eIcon_image.Offline;
                GlobalObjects.ExpertOnlineWhileReachout();
                GlobalObjects.oExpertStatus = eIcon_image.Online;
                GlobalObjects.ExpertOnlineWhileReachout();
                // Offline comes from the status submenu click; Online comes from the first
                // reach-out only, because the second one starts from Online.
                Assert.Equal(new[] { eStatus.Offline, eStatus.Online }, lstStatus.ToArray());
            }
            finally
            {
                // Resets the status and disposes the icon so that later tests don't meet this
                // test's tray.
                GlobalObjects.oExpertStatus = eIcon_image.Offline;
                GlobalObjects.DisposeIcon();
            }
        }

        [Fact]
        public void SendLogsZipsTheLogFilesToTheServersS3()
        {
            StubApiServer oServer = TestServer.Server;
            // A unique display name makes the zip pattern below match only this run's zip; Single
            // fails if there are none or several.
            GlobalObjects.usr.DisplayName = "expert-" + Guid.NewGuid().ToString("N");
            string sLog = Path.Combine(GlobalObjects.GetLogDirPath(), "trayflows-" + Guid.NewGuid().ToString("N") + ".log");
            // The "thread-" prefix marks this file as a thread log, which the upload is expected
            // to delete after zipping.
            string sThreadLog = Path.Combine(GlobalObjects.GetLogDirPath(), "thread-" + Guid.NewGuid().ToString("N") + ".log");
            File.WriteAllText(sLog, "expert log line");
            File.WriteAllText(sThreadLog, "thread log line");

            Assert.True(new BaseMethods().uploadLogs());

            // Path style: the bucket of the settings, then the log folder and the zip's name.
            string sFolder = Path.Combine(oServer.S3Folder, GlobalObjects.GetAwsS3Folder(), GlobalObjects.GetLogUploadFolderName());
            string sZip = Directory.GetFiles(sFolder, GlobalObjects.usr.DisplayName + "-*.zip").Single();
            using (ZipArchive oZip = ZipFile.OpenRead(sZip))
            {
                // Entries are matched by their ending because the name inside the zip may carry a
                // folder prefix.
                using (StreamReader oReader = new StreamReader(oZip.Entries.Single(x => x.FullName.EndsWith(Path.GetFileName(sLog))).Open()))
                {
                    Assert.Equal("expert log line", oReader.ReadToEnd());
                }
                Assert.Contains(oZip.Entries, x => x.FullName.EndsWith(Path.GetFileName(sThreadLog)));
            }
            // Thread logs are removed once zipped; the others stay.
            Assert.False(File.Exists(sThreadLog));
            Assert.True(File.Exists(sLog));
            File.Delete(sLog);

            // A file that isn't there is reported as not uploaded.
            Assert.False(new BaseMethods().Upload(GlobalObjects.GetLogDirPath(), GlobalObjects.GetLogUploadFolderName(), "missing-" + Guid.NewGuid().ToString("N") + ".zip", false));
        }

        [Fact]
        public void UpdateDownloadsTheInstallerTheDescriptorAnnounces()
        {
            StubApiServer oServer = TestServer.Server;
            string sDescriptor = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            Assert.Equal(eDownloadStatus.Success, new DownloadManager().DownloadFileFromURL(GlobalObjects.GetCDN_UpdateFileUrl(), sDescriptor));
            cAppUpdtr oDescriptor = new cAppUpdtr();
            // ReadTextFile fills the descriptor through ref; its length and hash are checked
            // against the installer below.
            Assert.True(GlobalObjects.ReadTextFile(ref oDescriptor, sDescriptor));
            File.Delete(sDescriptor);

            ExpertAppUpdate oAppUpdate = new ExpertAppUpdate();
            // DownloadExe saves the installer to DownlaodExePath and records the result in
            // oeDownloadStatus.
            oAppUpdate.DownloadExe();

            Assert.Equal(eDownloadStatus.Success, oAppUpdate.oeDownloadStatus);
            byte[] arrInstaller = File.ReadAllBytes(GlobalObjects.DownlaodExePath());
            Assert.Equal(oDescriptor.FileLength, arrInstaller.Length);
            using (MD5 oMd5 = MD5.Create())
            {
                // BitConverter gives upper-case, dash-separated bytes, for example "AB-0F";
                // removing the dashes and lower-casing gives "ab0f", the form the descriptor
                // holds.
                Assert.Equal(oDescriptor.Md5Hash, BitConverter.ToString(oMd5.ComputeHash(arrInstaller)).Replace("-", "").ToLowerInvariant());
            }
        }
    }
}
