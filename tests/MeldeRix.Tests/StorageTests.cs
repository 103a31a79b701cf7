/*
 * Tests the storage work under the windows. It covers activity rows in the UserStatus SQLite
 * database, the update descriptor and installer downloads from the shared test server, and the
 * update window's reply to a bad hash. It also covers the glyph font, the zip, gzip and XML
 * helpers, and path and hidden-file checks. Database tests write rows under a new random expert id
 * and read back only that id. Download tests fetch the descriptor first, then save the installer
 * to a new temp file and delete it at the end. Internal helpers are reached by reflection through
 * CallInternal.
 */
using ApiServer;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using MeldeRix.Engine.ZipUtils;
using MeldeRix.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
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
        /// <summary>
        /// One shared generator, so ids drawn within a run come from one sequence.
        /// </summary>
        private static readonly Random oRandom = new Random();

        /// <summary>
        /// An expert id no other run has written, so each test reads only its own rows.
        /// </summary>
        private static int NewPsychicId()
        {
            // The upper bound of Next is exclusive, so ids run from 1000000 to int.MaxValue - 1,
            // above the 1001 other tests use.
            return oRandom.Next(1000000, int.MaxValue);
        }

        private static DataTable ReadRows(string sTable, int nPsychicId)
        {
            // The database file UserStatus sits in the program's main directory, the same file the
            // code under test writes.
            string sDbPath = Path.Combine(GlobalObjects.GetMainDirectoryPath(), "UserStatus");
            // A table name can't be bound as a parameter, so sTable is joined into the text, while
            // the expert id is bound. Order by Id returns rows in insert order.
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + sDbPath))
            using (SQLiteCommand oCommand = new SQLiteCommand("Select * From " + sTable + " Where PsychicId = @PsychicId Order by Id", oConnection))
            {
                oCommand.Parameters.AddWithValue("@PsychicId", nPsychicId);
                oConnection.Open();
                DataTable oTable = new DataTable();
                // Load reads every row before the reader and connection are disposed, so the table
                // stays usable after return.
                oTable.Load(oCommand.ExecuteReader());
                return oTable;
            }
        }

        private static DateTime ReadDate(DataRow oRow)
        {
            // The Datetime column is read as text. ParseExact throws unless it has exactly the
            // yyyy-MM-dd HH:mm:ss form, so this also checks the stored format.
            return DateTime.ParseExact(Convert.ToString(oRow["Datetime"]), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void ChatCallAndAlertActivityIsRecordedForTheExpert()
        {
            int nPsychicId = NewPsychicId();
            // The offset is shared by the Storage tests, so it is cleared here rather than relying
            // on an earlier test.
            GlobalObjects.tsServerTimeOffset = null;
            cUserStatus oUserStatus = new cUserStatus();

            // As the chat start, the call notice and the missed-invite alert record them.
            Assert.Equal(1, oUserStatus.SaveChatActivity(nPsychicId, "2026-12-14 10:00:00", "", 0, eInviteNotifierResult.ChatInitiated, "room-7", "client-7"));
            Assert.Equal(1, oUserStatus.SaveCallActivity(nPsychicId, "2026-12-14 10:05:00", "", eCallNotificationResult.CallOn, "call-7", "client-7"));
            Assert.Equal(1, oUserStatus.SaveNotificationActivity(nPsychicId, "2026-12-14 10:06:00", "2026-12-14 10:07:00", NotificationResponseType.MissesInviteAlertYes, eAlertMenuType.MissedInviteAlert));

            // With the server date unknown, the rows carry this machine's date.
            DataRow oChat = ReadRows("ChatActivity", nPsychicId).Rows.Cast<DataRow>().Single();
            // The result enum is stored by name, so ChatInitiated appears as text.
            Assert.Equal("ChatInitiated", oChat["ResponceType"]);
            Assert.Equal("room-7", oChat["RoomId"]);
            // The given date string is not what is stored: the stamp is the machine's local time
            // within five minutes.
            Assert.InRange(ReadDate(oChat), DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));

            DataRow oCall = ReadRows("CallActivity", nPsychicId).Rows.Cast<DataRow>().Single();
            Assert.Equal("CallOn", oCall["ResponceType"]);
            Assert.Equal("call-7", oCall["CallId"]);
            Assert.InRange(ReadDate(oCall), DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));

            DataRow oNotification = ReadRows("NotificationActivity", nPsychicId).Rows.Cast<DataRow>().Single();
            Assert.Equal("MissedInviteAlert", oNotification["AlertType"]);
            // This stamp is checked against UTC time, while the chat and call rows are checked
            // against local time.
            Assert.InRange(ReadDate(oNotification), DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(5));
        }

        [Fact]
        public void AttendanceAtStartAndLogoutGoesOnWithoutItsDatabase()
        {
            // Its database name and queries are hidden strings, so nothing is recorded, and the
            // start and the logout that call it go on.
            cAttendance oAttendance = new cAttendance();
            // No row is recorded, yet the call returns 0 without throwing.
            Assert.Equal(0, oAttendance.InsertAttendance(1001, eAttendance.PhysicOut, eLoginLogoutReason.Logout));
        }

        [Fact]
        public void ActivityIsStampedWithTheServerDateWhenItIsKnown()
        {
            int nPsychicId = NewPsychicId();
            // Example: with an offset of three days, the stored stamp is UTC now plus three days,
            // whatever the empty date argument says.
            GlobalObjects.tsServerTimeOffset = TimeSpan.FromDays(3);
            try
            {
                Assert.Equal(1, new cUserStatus().SaveChatActivity(nPsychicId, "", "", 12, eInviteNotifierResult.Accept, "room-8", "client-8"));
            }
            finally
            {
                // Reset in finally so later tests see the server date as unknown, even if the save
                // throws.
                GlobalObjects.tsServerTimeOffset = null;
            }
            DateTime dtStamp = ReadDate(ReadRows("ChatActivity", nPsychicId).Rows[0]);
            // The stamp must fall within five minutes of UTC now plus the three-day offset.
            Assert.InRange(dtStamp, DateTime.UtcNow.AddDays(3).AddMinutes(-5), DateTime.UtcNow.AddDays(3).AddMinutes(5));
        }

        /// <summary>
        /// The descriptor as the update check fetches and reads it, with the installer saved to a
        /// new temporary file.
        /// </summary>
        private static cAppUpdtr DownloadDescriptor(StubApiServer oServer)
        {
            // The descriptor is fetched from the CDN URL to the file name the update check uses,
            // and then read from that file.
            Assert.Equal(eDownloadStatus.Success, new DownloadManager().DownloadFileFromURL(GlobalObjects.GetCDN_UpdateFileUrl(), GlobalObjects.GetUpdateFileName()));
            cAppUpdtr oUpdate = new cAppUpdtr();
            Assert.True(GlobalObjects.ReadTextFile(ref oUpdate, GlobalObjects.GetUpdateFileName()));
            // The descriptor points at the installer under the test server's own base URL.
            Assert.Equal(oServer.BaseUrl + "files/update/MeldeRixSetup.exe", oUpdate.UpgradeUrl);
            // A fresh temp path per call, so no two tests share a half-written installer.
            oUpdate.LocalSavePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exe");
            return oUpdate;
        }

        private static byte[] ServedInstaller(StubApiServer oServer)
        {
            // The installer bytes as the server serves them from its files folder, for
            // byte-by-byte comparison.
            return File.ReadAllBytes(Path.Combine(oServer.FilesFolder, "update", "MeldeRixSetup.exe"));
        }

        [Fact]
        public void UpdateDescriptorAndInstallerDownloadFromTheServer()
        {
            StubApiServer oServer = TestServer.Server;
            cAppUpdtr oUpdate = DownloadDescriptor(oServer);
            DownloadManager oDownloadManager = new DownloadManager();
            eDownloadStatus? oCompleted = null;
            // The handler keeps the last status raised, so the test can check that the event fired
            // and what it carried.
            oDownloadManager.DownloadCompleted += (oDone, oStatus) => oCompleted = oStatus;

            Assert.Equal(eDownloadStatus.Success, oDownloadManager.DownloadResumableFile(oUpdate, true, true));
            Assert.Equal(eDownloadStatus.Success, oCompleted);
            // The saved file must match the served installer byte for byte.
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
            // Only the first 8000 bytes are written, standing for a download cut part way.
            File.WriteAllBytes(oUpdate.LocalSavePath, arrInstaller.Take(8000).ToArray());
            DownloadManager oDownloadManager = new DownloadManager();
            long nRequested = 0;
            // The total reported by progress is the number of bytes asked of the server for this
            // resumed download.
            oDownloadManager.DownloadProgress += (nTotal, nDone) => nRequested = nTotal;

            // Example: for an installer of N bytes with 8000 already on disk, the request must
            // cover N - 8000 bytes.
            Assert.Equal(eDownloadStatus.Success, oDownloadManager.DownloadResumableFile(oUpdate, true, true));
            // Only the missing part was asked for and appended.
            Assert.Equal(arrInstaller.Length - 8000, nRequested);
            // The part already on disk and the appended rest together must equal the served
            // installer.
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

            // With the hash check on, a mismatch comes back as PartialDownload.
            Assert.Equal(eDownloadStatus.PartialDownload, oDownloadManager.DownloadResumableFile(oUpdate, true, true));
            // The completion event carries the same PartialDownload status as the return value.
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
            // The event fires with Success even though no hash was compared.
            Assert.Equal(eDownloadStatus.Success, oCompleted);
            File.Delete(oUpdate.LocalSavePath);
        }

        [Fact]
        public void UpdateWindowRunsNoInstallerWithAWrongMd5AndShowsTheFailure()
        {
            cAppUpdtr oUpdate = DownloadDescriptor(TestServer.Server);
            AppUpdateViewModel oViewModel = new AppUpdateViewModel();
            ManualResetEventSlim oFailed = new ManualResetEventSlim();
            // The failure shows only as an UpdateHeading change containing "failed", and this
            // handler turns that into a signal.
            oViewModel.PropertyChanged += (oSender, oArgs) => { if (oArgs.PropertyName == "UpdateHeading" && oViewModel.UpdateHeading.Contains("failed")) oFailed.Set(); };

            // A mandatory update starts its download as the window loads it.
            oViewModel.LoadAppAupdate(new MeldeRix.Engine.Upgrader.cUpgrade { UpgradeUrl = oUpdate.UpgradeUrl, LocalSavePath = oUpdate.LocalSavePath, FileLength = oUpdate.FileLength, Md5Hash = "00000000000000000000000000000000", IsMandtory = true });

            // The test waits up to 30 seconds on the signal instead of reading the heading at
            // once.
            Assert.True(oFailed.Wait(TimeSpan.FromSeconds(30)));
            // The progress bar is hidden again after the failure.
            Assert.False(oViewModel.IsShowProgress);
            // The heading never reached the finishing text shown once the installer runs.
            Assert.NotEqual("Finishing Update . . ", oViewModel.DownloadHeading);
            File.Delete(oUpdate.LocalSavePath);
        }

        [Fact]
        public void GlyphFontShipsAndItsFamiliesStayUsable()
        {
            // The tray's glyph font is read from the file shipped beside the program.
            using (Font oTrayFont = new cToolStripMenuItem().GetFontFamiliy())
            {
                // A generic sans-serif family would mean the shipped font file was not used.
                Assert.NotEqual(FontFamily.GenericSansSerif.Name, oTrayFont.FontFamily.Name);
            }

            // The family is built from the font file's bytes in memory.
            FontFamily oFamily = new cFontFile().LoadFontFile(File.ReadAllBytes(GlobalObjects.GetFontFilePath()));
            // Collecting and running finalizers before drawing would free anything not kept alive
            // behind the family, so the draw below tests that it stays usable.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            using (Font oFont = new Font(oFamily, 12f))
            using (Bitmap oBitmap = new Bitmap(40, 40))
            using (Graphics oGraphics = Graphics.FromImage(oBitmap))
            {
                // Drawing throws if the family's font data is no longer valid; a space is enough
                // to load it.
                oGraphics.DrawString(" ", oFont, Brushes.Black, 0, 0);
            }
        }

        private static string NewFolder()
        {
            string sFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }

        /// <summary>
        /// Calls one of the program's internal helpers by name and number of arguments.
        /// </summary>
        private static object CallInternal(Type oType, object oTarget, string sMethod, params object[] args)
        {
            // Single throws when no method, or more than one, has this name and argument count.
            // Static methods take a null target, and failures inside come back wrapped in
            // TargetInvocationException.
            return oType.GetMethods(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance)
                .Single(m => m.Name == sMethod && m.GetParameters().Length == args.Length).Invoke(oTarget, args);
        }

        [Fact]
        public void ZipExtractionReportsAFailedOrMissingArchive()
        {
            string sFolder = NewFolder();
            string sZip = Path.Combine(sFolder, "logs.zip");
            // The writer is disposed before the archive, so the entry is complete when the archive
            // writes its directory.
            using (ZipArchive oArchive = new ZipArchive(File.Create(sZip), ZipArchiveMode.Create))
            using (StreamWriter oWriter = new StreamWriter(oArchive.CreateEntry("docs/a.txt").Open()))
                oWriter.Write("text");
            string sOut = Path.Combine(sFolder, "out");
            Directory.CreateDirectory(sOut);

            // Without making folders the entry can't be written, and the call says so.
            Assert.False((bool)CallInternal(typeof(cZipUtils), null, "ExtractSpecificItem", sZip, sOut, "a.txt", false, true));
            // The entry is found by its bare name a.txt but written with its folder, under
            // out\docs.
            Assert.True((bool)CallInternal(typeof(cZipUtils), null, "ExtractSpecificItem", sZip, sOut, "a.txt", true, true));
            Assert.Equal("text", File.ReadAllText(Path.Combine(sOut, "docs", "a.txt")));

            // An archive cut short, or none at all, is not reported as extracted.
            File.WriteAllBytes(sZip, File.ReadAllBytes(sZip).Take(20).ToArray());
            // Only 20 bytes of the archive are kept, so it can't be read, and the call returns
            // false instead of throwing.
            Assert.False((bool)CallInternal(typeof(cZipUtils), null, "ExtractZipFile", sZip, sOut, true, true));
            Assert.False((bool)CallInternal(typeof(cZipUtils), null, "ExtractZipFile", sZip + ".none", sOut, true, true));
            // A missing archive makes single-item extraction return false as well.
            Assert.False((bool)CallInternal(typeof(cZipUtils), null, "ExtractSpecificItem", sZip + ".none", sOut, "a.txt", true, true));
        }

        [Fact]
        public void ArchiveWithAMixedCaseExtensionIsTakenForExtraction()
        {
            string sFolder = NewFolder();
            // The extension is in mixed letter case; the file is empty, as only the constructor's
            // handling of the name is tested.
            string sSource = Path.Combine(sFolder, "pack.caseEncrypted");
            File.WriteAllText(sSource, "");
            // The extractor type is internal, so it is looked up by name in the program's
            // assembly.
            Type oExtractor = typeof(cZipUtils).Assembly.GetType("MeldeRix.Engine.ZipUtils.cFileExtractor");
            // The constructor takes the item name, the source and the destination folder, and it
            // must accept this source without throwing.
            Assert.NotNull(Activator.CreateInstance(oExtractor, "setup.inf", sSource, Path.Combine(sFolder, "out")));
        }

        [Fact]
        public void GzipArchiveRoundTripsAndOneCutShortInANameWritesNothing()
        {
            string sFolder = NewFolder();
            File.WriteAllText(Path.Combine(sFolder, "a.txt"), "first file");
            string sArchive = Path.Combine(NewFolder(), "logs.gz");
            // The whole folder is packed into one .gz file; null is passed for the third argument.
            cGzipCompression.CompressDirectory(sFolder, sArchive, null);
            string sOut = Path.Combine(NewFolder(), "out");
            cGzipCompression.DecompressToDirectory(sArchive, sOut, null);
            Assert.Equal("first file", File.ReadAllText(Path.Combine(sOut, "a.txt")));

            // A name of five characters of which the archive holds only "ab".
            using (GZipStream oZip = new GZipStream(File.Create(sArchive), CompressionMode.Compress))
            {
                // BitConverter writes the length 5 as a four-byte int in this machine's byte
                // order.
                oZip.Write(BitConverter.GetBytes(5), 0, sizeof(int));
                // The name is UTF-16, so five characters need 10 bytes, but only the 4 bytes of
                // "ab" follow.
                oZip.Write(Encoding.Unicode.GetBytes("ab"), 0, 4);
            }
            sOut = Path.Combine(NewFolder(), "out");
            cGzipCompression.DecompressToDirectory(sArchive, sOut, null);
            // The short name stops decompression before even the output folder is created.
            Assert.False(Directory.Exists(sOut));
        }

        [Fact]
        public void InvalidPathCharacterIsFoundAnywhereInThePath()
        {
            cFileSystemHelper oHelper = new cFileSystemHelper();
            // True means the path holds an invalid character; it is placed in the middle rather
            // than at either end.
            Assert.True((bool)CallInternal(typeof(cFileSystemHelper), oHelper, "ValidatePath", "logs" + Path.GetInvalidPathChars()[0] + "a.txt"));
            Assert.False((bool)CallInternal(typeof(cFileSystemHelper), oHelper, "ValidatePath", Path.Combine("logs", "a.txt")));
        }

        [Fact]
        public void HiddenFilesAreDroppedAndAFileGoneMeanwhileIsKept()
        {
            string sFolder = NewFolder();
            // gone.txt is never created, standing for a file deleted after it was listed.
            string sHidden = Path.Combine(sFolder, ".hidden"), sShown = Path.Combine(sFolder, "shown.txt"), sGone = Path.Combine(sFolder, "gone.txt");
            File.WriteAllText(sHidden, "");
            File.SetAttributes(sHidden, FileAttributes.Hidden);
            File.WriteAllText(sShown, "");
            List<string> lstFiles = new List<string> { sHidden, sShown, sGone };

            // The list is changed in place; the false argument is passed as it stands.
            CallInternal(typeof(cScanExclusion), new cScanExclusion(), "ExludeAllHiddenFile", false, lstFiles);
            // Only the hidden file is dropped, the others keep their order, and the missing file
            // is not removed.
            Assert.Equal(new[] { sShown, sGone }, lstFiles);
        }

        [Fact]
        public void AppendKeepsStoredItemsAndLeavesAnUnreadableFileAsItIs()
        {
            string sXml = Path.Combine(NewFolder(), "items.xml");
            cSerializeData oSerializer = new cSerializeData();
            // The first write creates the file with one item.
            Assert.True(oSerializer.SerializeObjToXML2(new[] { "first" }, sXml));
            // The true flag appends to the stored items rather than replacing them.
            Assert.True(oSerializer.SerializeObjToXML2(new[] { "second" }, sXml, true));
            // Items are sorted before comparing, so the test does not depend on the order they are
            // stored in.
            Assert.Equal(new[] { "first", "second" }, oSerializer.DeserializeObjectFromXMLColl<string>(sXml).OrderBy(x => x));

            // A file cut short is not replaced by the new items alone.
            string sCut = File.ReadAllText(sXml);
            // Half of the XML is kept, which leaves the file unreadable.
            sCut = sCut.Substring(0, sCut.Length / 2);
            File.WriteAllText(sXml, sCut);
            // Appending to an unreadable file fails and returns false.
            Assert.False(oSerializer.SerializeObjToXML2(new[] { "third" }, sXml, true));
            // The cut file is left exactly as it was, not overwritten with the new item alone.
            Assert.Equal(sCut, File.ReadAllText(sXml));
        }
    }
}
