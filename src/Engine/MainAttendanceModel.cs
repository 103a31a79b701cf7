/*
 * Plain data shapes for attendance. One expert's day holds a list of punch rows and a summary of
 * punch in, punch out and time in seconds. A separate alert record carries login and logout
 * timestamps, an optional duration split into hours, minutes and seconds, and several log texts.
 */
using System.Collections.Generic;

namespace MeldeRix.Engine
{
    public class MainAttendanceModel
    {
        public string Expertid { get; set; }
        public string AttendanceDate { get; set; }
        /// <summary>
        /// Every field here and in each row is a string, including times, intervals and the in/out
        /// marker, so any parsing or arithmetic is left to the code that reads them.
        /// </summary>
        public List<AttendanceRowDataModel> Timeings { get; set; }

        public AttendanceSummaryModel Summary { get; set; }
    }

    public class AttendanceRowDataModel
    {
        public string Id { get; set; }
        public string PsychicId { get; set; }
        public string LocalTime { get; set; }
        public string ServerTime { get; set; }
        public string InOut { get; set; }
        public string Reason { get; set; }
        public string Interval { get; set; }
        public string ReasonType { get; set; }
    }

    public class AttendanceSummaryModel
    {
        public string PunchIn { get; set; }
        public string PunchOut { get; set; }
        public string TimeinSec { get; set; }
    }

    public class AttendanceAlert
    {
        public string psychicId { get; set; }
        public long loginTimestamp { get; set; }
        public long logoutTimestamp { get; set; }
        /// <summary>
        /// Nullable, so a missing duration part stays distinct from zero.
        /// </summary>
        public int? hours { get; set; }
        public int? minutes { get; set; }
        public int? seconds { get; set; }
        public long timestamp { get; set; }
        public string Path { get; set; }
        public string ChatLog { get; set; }
        public string NotificationLog { get; set; }
        public string CallLog { get; set; }
        public int? DeviceId { get; set; }
    }
}
