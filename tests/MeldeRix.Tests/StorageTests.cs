using ApiServer;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using MeldeRix.ViewModel;
using System;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using static MeldeRix.Engine.Base.cAppEnums;

namespace MeldeRix.Tests
{
    /// <summary>
    /// The storage tests share the UserStatus database, the update descriptor file and the server
    /// date offset, so they run apart from the other tests.
    /// </summary>
    [CollectionDefinition("Storage", DisableParallelization = true)]
    public class StorageCollection
    {
    }

    [Collection("Storage")]
    public class StorageTests
    {
        private static readonly Random oRandom = new Random();

        /// <summary>
        /// An expert id no other run has written, so each test reads only its own rows.
        /// </summary>
        private static int NewPsychicId()
        {
            return oRandom.Next(1000000, int.MaxValue);
        }

        private static DataTable ReadRows(string sTable, int nPsychicId)
        {
            string sDbPath = Path.Combine(GlobalObjects.GetMainDirectoryPath(), "UserStatus");
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + sDbPath))
            using (SQLiteCommand oCommand = new SQLiteCommand("Select * From " + sTable + " Where PsychicId = @PsychicId Order by Id", oConnection))
            {
                oCommand.Parameters.AddWithValue("@PsychicId", nPsychicId);
                oConnection.Open();
                DataTable oTable = new DataTable();
                oTable.Load(oCommand.ExecuteReader());
                return oTable;
            }
        }

        private static DateTime ReadDate(DataRow oRow)
        {
            return DateTime.ParseExact(Convert.ToString(oRow["Datetime"]), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void ChatCallAndAlertActivityIsRecordedForTheExpert()
        {
            int nPsychicId = NewPsychicId();
            GlobalObjects.tsServerTimeOffset = null;
            cUserStatus oUserStatus = new cUserStatus();

            // As the chat start, the call notice and the missed-invite alert record them.
            Assert.Equal(1, oUserStatus.SaveChatActivity(nPsychicId, "2026-12-14 10:00:00", "", 0, eInviteNotifierResult.ChatInitiated, "room-7", "client-7"));
            Assert.Equal(1, oUserStatus.SaveCallActivity(nPsychicId, "2026-12-14 10:05:00", "", eCallNotificationResult.CallOn, "call-7", "client-7"));
            Assert.Equal(1, oUserStatus.SaveNotificationActivity(nPsychicId, "2026-12-14 10:06:00", "2026-12-14 10:07:00", NotificationResponseType.MissesInviteAlertYes, eAlertMenuType.MissedInviteAlert));

            // With the server date unknown, the rows carry this machine's date.
            DataRow oChat = ReadRows("ChatActivity", nPsychicId).Rows.Cast<DataRow>().Single();
            Assert.Equal("ChatInitiated", oChat["ResponceType"]);
            Assert.Equal("room-7", oChat["RoomId"]);
            Assert.InRange(ReadDate(oChat), DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));

            DataRow oCall = ReadRows("CallActivity", nPsychicId).Rows.Cast<DataRow>().Single();
            Assert.Equal("CallOn", oCall["ResponceType"]);
            Assert.Equal("call-7", oCall["CallId"]);
            Assert.InRange(ReadDate(oCall), DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));

            DataRow oNotification = ReadRows("NotificationActivity", nPsychicId).Rows.Cast<DataRow>().Single();
            Assert.Equal("MissedInviteAlert", oNotification["AlertType"]);
            Assert.InRange(ReadDate(oNotification), DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(5));
        }

        [Fact]
        public void AttendanceAtStartAndLogoutGoesOnWithoutItsDatabase()
        {
            // Its database name and queries are hidden strings, so nothing is recorded, and the
            // start and the logout that call it go on.
            cAttendance oAttendance = new cAttendance();
            Assert.Equal(0, oAttendance.InsertAttendance(1001, eAttendance.PhysicOut, eLoginLogoutReason.Logout));
        }

        [Fact]
        public void ActivityIsStampedWithTheServerDateWhenItIsKnown()
        {
            int nPsychicId = NewPsychicId();
            GlobalObjects.tsServerTimeOffset = TimeSpan.FromDays(3);
            try
            {
                Assert.Equal(1, new cUserStatus().SaveChatActivity(nPsychicId, "", "", 12, eInviteNotifierResult.Accept, "room-8", "client-8"));
            }
            finally
            {
                GlobalObjects.tsServerTimeOffset = null;
            }
            DateTime dtStamp = ReadDate(ReadRows("ChatActivity", nPsychicId).Rows[0]);
            Assert.InRange(dtStamp, DateTime.UtcNow.AddDays(3).AddMinutes(-5), DateTime.UtcNow.AddDays(3).AddMinutes(5));
        }

        /// <summary>
        /// The descriptor as the update check fetches and reads it, with the installer saved to a
        /// new temporary file.
        /// </summary>
        private static cAppUpdtr DownloadDescriptor(StubApiServer oServer)
        {
            Assert.Equal(eDownloadStatus.Success, new DownloadManager().DownloadFileFromURL(GlobalObjects.GetCDN_UpdateFileUrl(), GlobalObjects.GetUpdateFileName()));
            cAppUpdtr oUpdate = new cAppUpdtr();
            Assert.True(GlobalObjects.ReadTextFile(ref oUpdate, GlobalObjects.GetUpdateFileName()));
            Assert.Equal(oServer.BaseUrl + "files/update/MeldeRixSetup.exe", oUpdate.UpgradeUrl);
            oUpdate.LocalSavePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exe");
            return oUpdate;
        }

        private static byte[] ServedInstaller(StubApiServer oServer)
        {
            return File.ReadAllBytes(Path.Combine(oServer.FilesFolder, "update", "MeldeRixSetup.exe"));
        }

        [Fact]
        public void UpdateDescriptorAndInstallerDownloadFromTheServer()
        {
            StubApiServer oServer = TestServer.Server;
            cAppUpdtr oUpdate = DownloadDescriptor(oServer);
            DownloadManager oDownloadManager = new DownloadManager();
            eDownloadStatus? oCompleted = null;
            oDownloadManager.DownloadCompleted += (oDone, oStatus) => oCompleted = oStatus;

            Assert.Equal(eDownloadStatus.Success, oDownloadManager.DownloadResumableFile(oUpdate, true, true));
            Assert.Equal(eDownloadStatus.Success, oCompleted);
            Assert.Equal(ServedInstaller(oServer), File.ReadAllBytes(oUpdate.LocalSavePath));
            File.Delete(oUpdate.LocalSavePath);

            // Each check fetches the descriptor again: finished downloads hand their connections
            // back, so later checks get through.
            for (int nCheck = 0; nCheck < 2; nCheck++)
            {
                Assert.Equal(eDownloadStatus.Success, oDownloadManager.DownloadFileFromURL(GlobalObjects.GetCDN_UpdateFileUrl(), GlobalObjects.GetUpdateFileName()));
            }
        }

        [Fact]
        public void InstallerDownloadResumesAfterACut()
        {
            StubApiServer oServer = TestServer.Server;
            cAppUpdtr oUpdate = DownloadDescriptor(oServer);
            byte[] arrInstaller = ServedInstaller(oServer);
            File.WriteAllBytes(oUpdate.LocalSavePath, arrInstaller.Take(8000).ToArray());
            DownloadManager oDownloadManager = new DownloadManager();
            long nRequested = 0;
            oDownloadManager.DownloadProgress += (nTotal, nDone) => nRequested = nTotal;

            Assert.Equal(eDownloadStatus.Success, oDownloadManager.DownloadResumableFile(oUpdate, true, true));
            // Only the missing part was asked for and appended.
            Assert.Equal(arrInstaller.Length - 8000, nRequested);
            Assert.Equal(arrInstaller, File.ReadAllBytes(oUpdate.LocalSavePath));
            File.Delete(oUpdate.LocalSavePath);
        }

        [Fact]
        public void InstallerWithAWrongMd5IsRefused()
        {
            cAppUpdtr oUpdate = DownloadDescriptor(TestServer.Server);
            oUpdate.Md5Hash = "00000000000000000000000000000000";
            DownloadManager oDownloadManager = new DownloadManager();
            eDownloadStatus? oCompleted = null;
            oDownloadManager.DownloadCompleted += (oDone, oStatus) => oCompleted = oStatus;

            Assert.Equal(eDownloadStatus.PartialDownload, oDownloadManager.DownloadResumableFile(oUpdate, true, true));
            Assert.Equal(eDownloadStatus.PartialDownload, oCompleted);
            File.Delete(oUpdate.LocalSavePath);
        }

        [Fact]
        public void DownloadWithoutAHashStillReportsItsCompletion()
        {
            cAppUpdtr oUpdate = DownloadDescriptor(TestServer.Server);
            oUpdate.Md5Hash = null;
            DownloadManager oDownloadManager = new DownloadManager();
            eDownloadStatus? oCompleted = null;
            oDownloadManager.DownloadCompleted += (oDone, oStatus) => oCompleted = oStatus;

            // Without the hash check (the method's default) the download still ends with its
            // completion event.
            Assert.Equal(eDownloadStatus.Success, oDownloadManager.DownloadResumableFile(oUpdate, true, false));
            Assert.Equal(eDownloadStatus.Success, oCompleted);
            File.Delete(oUpdate.LocalSavePath);
        }

        [Fact]
        public void UpdateWindowRunsNoInstallerWithAWrongMd5AndShowsTheFailure()
        {
            cAppUpdtr oUpdate = DownloadDescriptor(TestServer.Server);
            AppUpdateViewModel oViewModel = new AppUpdateViewModel();
            ManualResetEventSlim oFailed = new ManualResetEventSlim();
            oViewModel.PropertyChanged += (oSender, oArgs) => { if (oArgs.PropertyName == "UpdateHeading" && oViewModel.UpdateHeading.Contains("failed")) oFailed.Set(); };

            // A mandatory update starts its download as the window loads it.
            oViewModel.LoadAppAupdate(new MeldeRix.Engine.Upgrader.cUpgrade { UpgradeUrl = oUpdate.UpgradeUrl, LocalSavePath = oUpdate.LocalSavePath, FileLength = oUpdate.FileLength, Md5Hash = "00000000000000000000000000000000", IsMandtory = true });

            Assert.True(oFailed.Wait(TimeSpan.FromSeconds(30)));
            Assert.False(oViewModel.IsShowProgress);
            Assert.NotEqual("Finishing Update . . ", oViewModel.DownloadHeading);
            File.Delete(oUpdate.LocalSavePath);
        }

        [Fact]
        public void GlyphFontShipsAndItsFamiliesStayUsable()
        {
            // The tray's glyph font is read from the file shipped beside the program.
            using (Font oTrayFont = new cToolStripMenuItem().GetFontFamiliy())
            {
                Assert.NotEqual(FontFamily.GenericSansSerif.Name, oTrayFont.FontFamily.Name);
            }

            FontFamily oFamily = new cFontFile().LoadFontFile(File.ReadAllBytes(GlobalObjects.GetFontFilePath()));
            GC.Collect();
            GC.WaitForPendingFinalizers();
            using (Font oFont = new Font(oFamily, 12f))
            using (Bitmap oBitmap = new Bitmap(40, 40))
            using (Graphics oGraphics = Graphics.FromImage(oBitmap))
            {
                oGraphics.DrawString(" ", oFont, Brushes.Black, 0, 0);
            }
        }
    }
}
