/*
 * Wraps the Windows Task Scheduler through TaskService, and on older systems the registry Run
 * keys, to create, look up, run and remove startup or timed tasks. SetSchedule builds a task from
 * a cTaskScheduleSettngs object, deletes any task with the same name in the root folder, then
 * registers the new one. Lookups by name, running and deleting work only on the root folder.
 * GetNextScheduleRun and GetScheduleDetails read back the task named by
 * GlobalObjects.GetScheduleName(). Most methods open their own TaskService inside a using block,
 * log any exception through GlobalObjects.oLogWriterNew and return a default (false, null or
 * Stopped) instead of throwing.
 */
using MeldeRix.Engine.Base;
using System;
using System.Linq;
using System.Security.Principal;
using System.ServiceProcess;
using Microsoft.Win32.TaskScheduler;
using System.Diagnostics;

namespace MeldeRix
{
    public class TaskScheduler
    {
        /// <summary>
        /// Sets the logon schedule.
        /// </summary>
        /// <param name="sScheduleName">Name of the s schedule.</param>
        /// <param name="sPath">The s path.</param>
        /// <param name="sParams">The s parameters.</param>
        /// <returns></returns>
        public bool SetLogonSchedule(string sScheduleName, string sPath, string sParams)
        {
            // Returns false for any arguments; a logon task is registered through SetSchedule with
            // oScheduleType set to Logon.
            return false;
        }
        /// <summary>
        /// Ares the tsk schd enabled.
        /// </summary>
        /// <returns></returns>
        public ServiceControllerStatus IsTaskSchedulerAvailable()
        {
            // If the service query throws, the logged failure leaves this at Stopped, so callers
            // see the same value for an error as for a stopped service.
            ServiceControllerStatus status = ServiceControllerStatus.Stopped;
            try
            {
                ServiceController schedulerService = new ServiceController("Task Scheduler");
                status = schedulerService.Status;
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException("TaskScheduler.IsTaskSchedulerAvailable()", e);
            }
            return status;
        }
        /// <summary>
        /// Deletes the schedule.
        /// </summary>
        /// <param name="ScheduleName">Name of the schedule.</param>
        public void DeleteSchedule(string ScheduleName, bool isLogon = false)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    // The name match here is exact and case-sensitive, unlike IsScheduleExists and
                    // RunSchedule; "Backup" will not delete "backup". isLogon is not read.
                    if (ts.RootFolder.GetTasks(null).Count(x => x.Name == ScheduleName) > 0)
                    {
                        ts.RootFolder.DeleteTask(ScheduleName);
                    }
                }
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException("TaskScheduler.DeleteSchedule()", e);
            }

        }
        /// <summary>
        /// Determines whether [is schedule exists] [the specified schedule name].
        /// </summary>
        /// <param name="ScheduleName">Name of the schedule.</param>
        /// <returns></returns>
        public bool IsScheduleExists(string ScheduleName, bool isLogon = false)
        {
            bool bExists = false;

            try
            {
                using (TaskService ts = new TaskService())
                {
                    // Both sides are lower-cased, so "Backup" matches "backup". A null
                    // ScheduleName throws inside the try, is logged, and the method returns false.
                    if (ts.RootFolder.GetTasks(null).Count(x => x.Name.ToLower() == ScheduleName.ToLower()) > 0)
                    {
                        // Returning from inside the using block still disposes the TaskService.
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException("TaskScheduler.IsScheduleExists()", e);
            }

            return bExists;
        }
        /// <summary>
        /// Sets the schedule.
        /// </summary>
        /// <param name="oSettings">The o settings.</param>
        /// <returns></returns>
        public bool SetSchedule(cTaskScheduleSettngs oSettings)
        {
            bool TaskCreated = false;
            try
            {
                // An explicit ScheduleName always wins; only a null name falls back to the
                // default.
                string schduleName = oSettings.ScheduleName ?? GlobalObjects.GetScheduleName();

                using (TaskService ts = new TaskService())
                {
                    TaskDefinition td = ts.NewTask();
                    // The trigger is copied from the settings property that matches oScheduleType.
                    switch (oSettings.oScheduleType)
                    {
                        case TaskTriggerType.Daily:
                            td.Triggers.Add(oSettings.dailyTrigger);
                            break;
                        case TaskTriggerType.Weekly:
                            td.Triggers.Add(oSettings.weeklyTrigger);
                            break;
                        case TaskTriggerType.Time:
                            td.Triggers.Add(oSettings.timeTrigger);
                            break;
                        default:
                            // Among the other trigger types only Logon adds a trigger. Any other
                            // type registers a task with no trigger, which starts only when run
                            // explicitly, for example through RunSchedule.
                            if (oSettings.oScheduleType == TaskTriggerType.Logon)
                            {
                                // Logon tasks take their default name from GetLogonScheduleName
                                // instead of GetScheduleName.
                                schduleName = oSettings.ScheduleName ?? GlobalObjects.GetLogonScheduleName();
                                // A fresh logon trigger is created here; the logonTrigger property
                                // of the settings is not used.
                                td.Triggers.Add(Trigger.CreateTrigger(TaskTriggerType.Logon));

                            }
                            break;
                    }
                    // Clearing the old task before registering replaces it outright instead of
                    // layering onto an existing definition. The lookup here is case-sensitive.
                    DeleteSchedule(schduleName);


                    // Major version 6 and above is Vista or later. On 5.x the description,
                    // battery, priority and principal settings are skipped and the task keeps the
                    // library defaults.
                    if (Environment.OSVersion.Version.Major > 5) //Windows Vista or Windows 7 or Windows 8 or Windows 8.1
                    {

                        td.RegistrationInfo.Description = oSettings.TaskDesc;
                        td.Settings.Priority = ProcessPriorityClass.Normal;
                        td.Settings.DisallowStartIfOnBatteries = false;
                        td.Settings.StopIfGoingOnBatteries = false;
                        // GetUserGroups yields the localized name of the built-in Users group.
                        td.Principal.GroupId = GetUserGroups();
                        td.Principal.LogonType = TaskLogonType.Group;

                        // This assignment is the one that takes effect. The task runs in the
                        // logged-on user's interactive session at the highest run level.
                        td.Principal.LogonType = TaskLogonType.InteractiveToken;
                        td.Principal.RunLevel = TaskRunLevel.Highest;
                    }

                    // The working directory is null, so none is set on the action.
                    td.Actions.Add(new ExecAction(oSettings.FileName, oSettings.Args, null));

                    // Registering under an existing name in the root folder creates or updates
                    // that task.
                    ts.RootFolder.RegisterTaskDefinition(schduleName, td);

                    // TaskCreated is reached only after registration returns, so any exception
                    // above leaves the result false.
                    TaskCreated = true;
                }

            }
            catch (Exception e)
            {
                // Logged with an empty source label, unlike the other methods.
                GlobalObjects.oLogWriterNew.LogException("", e);
            }
            return TaskCreated;
        }
        /// <summary>
        /// Runs the schedule.
        /// </summary>
        public void RunSchedule(String sScheduleName)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {

                    // The first case-insensitive match is taken. Run starts it immediately,
                    // whatever its triggers say; if nothing matches, nothing happens.
                    Task _task = ts.RootFolder.GetTasks(null).FirstOrDefault(x => x.Name.ToLower() == sScheduleName.ToLower());
                    if (_task != null)
                    {
                        _task.Run();
                    }
                }

            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException("TaskScheduler.RunSchedule()", e);
            }
        }

        /// <summary>
        /// Gets the user groups.
        /// </summary>
        /// <returns></returns>
        public string GetUserGroups()
        {
            // Resolving the well-known SID instead of hard-coding "Users" gives the right group
            // name on non-English Windows. An exception here is not caught in this method, but
            // SetSchedule catches it.
            var userGroup = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            return userGroup.Translate(typeof(NTAccount)).Value;
        }

        /// <summary>
        /// Creates the startup entry on xp.
        /// </summary>
        /// <param name="oSettings">The o settings.</param>
        /// <returns></returns>
        public bool CreateStartupEntryOnXP(cTaskScheduleSettngs oSettings, string sScheduleName)
        {
            bool IsCreated = false;

            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Creating XP startup..");
                // The value name is sScheduleName and the data is "FileName Args" joined by a
                // space, for example "C:\app.exe /start". Registry.SetValue creates the Run key if
                // it is missing. Writing under HKEY_LOCAL_MACHINE needs administrative rights.
                Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\Run", sScheduleName, String.Format("{0} {1}", oSettings.FileName, oSettings.Args));
                // The per-user entry is written as well unless DontcreateXpEntryOnCurrentUser is
                // set.
                if (!oSettings.DontcreateXpEntryOnCurrentUser)
                {
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run", sScheduleName, String.Format("{0} {1}", oSettings.FileName, oSettings.Args));
                }
                // The Run entries are written, so the startup entry exists.
                IsCreated = true;
                // True only when every write completed. If the HKCU write throws, the HKLM value
                // stays but the result is false.
                return IsCreated;
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException("TaskScheduler.CreateStartupEntryOnXP()", e);
            }

            return IsCreated;
        }

        /// <summary>
        /// Deletes the startup entry on xp.
        /// </summary>
        /// <returns></returns>
        public bool DeleteStartupEntryOnXP(string sScheduleName)
        {
            // The returned value stays false on both success and failure; IsStartupEntryOnXP
            // reports whether an entry remains.
            bool IsCreated = false;

            try
            {
                // Opened writable so values can be deleted. The result is null if the key does not
                // exist, which the null checks skip.
                Microsoft.Win32.RegistryKey Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
                if (Key != null)
                {
                    // With throwOnMissingValue set to false, an absent value is not an error, so
                    // deleting twice is harmless.
                    Key.DeleteValue(sScheduleName, false);
                }
                Key?.Close();

                Key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
                if (Key != null)
                {
                    Key.DeleteValue(sScheduleName, false);
                }
                Key?.Close();
                return IsCreated;
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException("TaskScheduler.DeleteStartupEntryOnXP()", e);
            }

            return IsCreated;
        }
        /// <summary>
        /// Determines whether [is startup entry on xp] [the specified s schedule name].
        /// </summary>
        /// <param name="sScheduleName">Name of the s schedule.</param>
        /// <returns></returns>
        public bool IsStartupEntryOnXP(string sScheduleName)
        {
            bool IsCreated = false;

            try
            {
                // HKLM is searched first, then HKCU. Value names are compared case-insensitively
                // and the first hit returns true.
                Microsoft.Win32.RegistryKey Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                if (Key != null && Key.GetValueNames().FirstOrDefault(x => x.ToLower() == sScheduleName.ToLower()) != null)
                {
                    return true;
                }
                Key?.Close();
                Key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
                if (Key != null && Key.GetValueNames().FirstOrDefault(x => x.ToLower() == sScheduleName.ToLower()) != null)
                {
                    return true;
                }
                Key?.Close();
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException("TaskScheduler.IsStartupEntryOnXP()", e);
            }

            return IsCreated;

        }

        public string GetNextScheduleRun()
        {
            string nextRunTime = null;

            try
            {
                using (TaskService ts = new TaskService())
                {
                    // Only the default-named task is read, matched by exact case.
                    Task _task = ts.RootFolder.GetTasks(null).FirstOrDefault(x => x.Name == GlobalObjects.GetScheduleName());
                    if (_task != null)
                    {
                        // ToLongDateString keeps the date only, in the current culture, and drops
                        // the time of day. The result is null when the task is absent or the call
                        // fails.
                        nextRunTime = _task.NextRunTime.ToLongDateString();
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("TaskScheduler.GetNextScheduleRun()", ex);
            }

            return nextRunTime;
        }

        public cTaskScheduleSettngs GetScheduleDetails()
        {
            cTaskScheduleSettngs scheduleRunDetails = null;

            try
            {
                using (TaskService ts = new TaskService())
                {
                    Task _task = ts.RootFolder.GetTasks(null).FirstOrDefault(x => x.Name == GlobalObjects.GetScheduleName());
                    if (_task != null)
                    {
                        // Only the first trigger is reflected. A task with no triggers still
                        // yields a non-null settings object with default values; only a missing
                        // task yields null.
                        var trigger = _task.Definition.Triggers.FirstOrDefault();
                        scheduleRunDetails = new cTaskScheduleSettngs();
                        if (trigger != null)
                        {
                            scheduleRunDetails.oScheduleType = trigger.TriggerType;
                            // The trigger's own text description is kept for display.
                            scheduleRunDetails.NextTaskRunDetails = trigger.ToString();
                            switch (trigger.TriggerType)
                            {
                                case TaskTriggerType.Logon:
                                    // A Logon trigger records only its type and description; no
                                    // trigger object is stored.
                                    break;
                                case TaskTriggerType.Daily:
                                    scheduleRunDetails.dailyTrigger = (DailyTrigger)trigger;
                                    break;
                                case TaskTriggerType.Time:
                                    scheduleRunDetails.timeTrigger = (TimeTrigger)trigger;
                                    break;
                                case TaskTriggerType.Weekly:
                                    scheduleRunDetails.weeklyTrigger = (WeeklyTrigger)trigger;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("TaskScheduler.GetScheduleDetails()", ex);
            }

            return scheduleRunDetails;
        }
    }


    /// <summary>
    /// Carries input for SetSchedule and CreateStartupEntryOnXP and output from GetScheduleDetails.
    /// Of the trigger properties, only the one matching oScheduleType is read or filled. The
    /// TaskScheduler class never reads logonTrigger.
    /// </summary>
    public class cTaskScheduleSettngs
    {
        public Microsoft.Win32.TaskScheduler.TaskTriggerType oScheduleType { get; set; }
        public LogonTrigger logonTrigger { get; set; }
        public DailyTrigger dailyTrigger { get; set; }
        public WeeklyTrigger weeklyTrigger { get; set; }
        public TimeTrigger timeTrigger { get; set; }

        public string FileName { get; set; }
        public string Args { get; set; }
        public string TaskDesc { get; set; }
        public string NextTaskRunDetails { get; set; }
        /// <summary>
        /// Null means the default name from GlobalObjects is used.
        /// </summary>
        public string ScheduleName { get; set; }

        /// <summary>
        /// When true, CreateStartupEntryOnXP writes only the HKEY_LOCAL_MACHINE Run entry.
        /// </summary>
        public bool DontcreateXpEntryOnCurrentUser { get; set; }
    }
}
