/*
 * Writes log lines through log4net. Each named logger's rolling file appender is built the first
 * time that logger is used, and the logger is then cached in a field. Log serves the main file and
 * WriteFirebaseLogVerbose serves a separate one. Every public method catches its own failures, so
 * a logging error never reaches the caller.
 */
using MeldeRix.Engine.Base;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System;
using System.IO;

namespace MeldeRix.Engine.Utility
{
    /// <summary>
    /// The program's log: a .log file under GlobalObjects.GetLogDirPath() that rolls over at 5 MB
    /// (five backups kept), written through log4net. Firebase traffic goes to a file of its own.
    /// </summary>
    public class cAppLogger
    {
        /// <summary>
        /// Both start null; GetLog fills each on first use and returns the cached value after that.
        /// </summary>
        private ILog oLog;
        private ILog oFirebaseLog;

        private ILog GetLog(ref ILog oLogger, string sName, string sFileName)
        {
            if (oLogger == null)
            {
                Hierarchy oHierarchy = (Hierarchy)LogManager.GetRepository(typeof(cAppLogger).Assembly);
                Logger oRoot = oHierarchy.GetLogger(sName) as Logger;
                // Appenders are added only to a logger that has none, so setting it up again does
                // not write every line twice.
                if (oRoot.Appenders.Count == 0)
                {
                    PatternLayout oLayout = new PatternLayout("%date [%thread] %-5level - %message%newline");
                    oLayout.ActivateOptions();
                    // MinimalLock opens the file only for each write, so other processes can open
                    // it between writes.
                    RollingFileAppender oAppender = new RollingFileAppender
                    {
                        File = Path.Combine(GlobalObjects.GetLogDirPath(), sFileName),
                        AppendToFile = true,
                        RollingStyle = RollingFileAppender.RollingMode.Size,
                        MaxSizeRollBackups = 5,
                        MaximumFileSize = "5MB",
                        StaticLogFileName = true,
                        LockingModel = new FileAppender.MinimalLock(),
                        Layout = oLayout
                    };
                    // log4net applies these options only after ActivateOptions, which is why the
                    // layout above is activated too.
                    oAppender.ActivateOptions();
                    oRoot.AddAppender(oAppender);
                    // With additivity off, lines stay out of the root logger's appenders, and each
                    // logger writes only to its own file.
                    oRoot.Additivity = false;
                    // Level.All lets through the Debug lines that WriteLogVerbose and
                    // WriteFirebaseLogVerbose write.
                    oRoot.Level = log4net.Core.Level.All;
                    oHierarchy.Configured = true;
                }
                oLogger = LogManager.GetLogger(typeof(cAppLogger).Assembly, sName);
            }
            return oLogger;
        }

        private ILog Log { get { return GetLog(ref oLog, "MeldeRix", "MeldeRix.log"); } }

        /// <summary>
        /// The message is formatted only when arguments are given, so a message with braces is
        /// written as it is; an exception among the arguments is appended to the line.
        /// </summary>
        private static string Format(string sMessage, object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return sMessage;
            }
            string sLine;
            try
            {
                sLine = string.Format(sMessage ?? "", args);
            }
            catch (FormatException)
            {
                // A template that doesn't match its arguments, such as "a {1}" with one argument,
                // falls back to the message followed by the arguments joined by spaces.
                sLine = sMessage + " " + string.Join(" ", args);
            }
            foreach (object oArg in args)
            {
                if (oArg is Exception ex)
                {
                    // Any exception argument is added with its full ToString, stack trace
                    // included, even when the template already used it.
                    sLine += Environment.NewLine + ex;
                }
            }
            return sLine;
        }

        public void LogException(string sMessage, Exception ex = null)
        {
            try
            {
                // The exception goes in as a separate argument, so log4net writes its details
                // below the message; a null ex writes only the message.
                Log.Error(sMessage, ex);
            }
            catch (Exception)
            {
            }
        }

        public void WriteLogVerbose(string sMessage, params object[] args)
        {
            try
            {
                Log.Debug(Format(sMessage, args));
            }
            catch (Exception)
            {
            }
        }

        public void WriteFirebaseLogVerbose(string sMessage, params object[] args)
        {
            try
            {
                GetLog(ref oFirebaseLog, "Firebase", "Firebase.log").Debug(Format(sMessage, args));
            }
            catch (Exception)
            {
            }
        }

        public void LogInfo(string sMessage)
        {
            try
            {
                Log.Info(sMessage);
            }
            catch (Exception)
            {
            }
        }

        public void LogWrite(string sMessage)
        {
            // Passes no arguments, so the text is never treated as a format string.
            WriteLogVerbose(sMessage);
        }
    }
}
