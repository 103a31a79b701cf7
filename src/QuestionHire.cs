using System;

namespace MeldeRix
{
    /// <summary>
    /// Serializable so pending question offers can be persisted between runs.
    /// </summary>
    [Serializable]
    public class QuestionHire
    {
        /// <summary>
        /// Psychic Who has been sent question
        /// </summary>
        public int PsychicId;
        /// <summary>
        /// Client Id who has asked question
        /// </summary>
        public int ClientId;
        /// <summary>
        /// Client Name who has asked question
        /// </summary>
        public string ClientName;
        /// <summary>
        /// Date when Question is asked
        /// </summary>
        public DateTime QuestionDate;
        /// <summary>
        /// Date when Psychic have to accept or reject question
        /// </summary>
        public DateTime RespondDate;
        /// <summary>
        /// Time Remaining to response to the Question.
        /// </summary>
        public DateTime RemainingTime;
        /// <summary>
        /// Actual Question price.
        /// </summary>
        public decimal hirePrice;
        /// <summary>
        /// Description of the question.
        /// </summary>
        public string Question;
        /// <summary>
        /// Category of Question{Love, Catrer etc}
        /// </summary>
        public int QuestionCategory;
        /// <summary>
        /// Number of times notification received for this question
        /// </summary>
        public int NotificationCount;
        /// <summary>
        /// Together with NextNotificationTime this spaces repeated notifications for the same
        /// question.
        /// </summary>
        public DateTime LastNotificationTime;
        public DateTime NextNotificationTime;
        /// <summary>
        /// Identifies the offer that this hire belongs to.
        /// </summary>
        public int offerId;
    }
}
