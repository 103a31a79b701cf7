/*
 * A plain data holder of thirteen strings: the caller's six personal fields, their concern, and
 * the same six for a partner.
 */
namespace MeldeRix.View
{
    /// <summary>
    /// A caller's or missed client's details as the caller-details windows show them.
    /// </summary>
    public class CallUserDetails
    {
        public string Name { get; set; }
        public string Gender { get; set; }
        public string MaritalStatus { get; set; }
        /// <summary>
        /// Dates and times are kept as text as received; nothing here parses or checks them.
        /// </summary>
        public string DateOfBirth { get; set; }
        public string TimeOfBirth { get; set; }
        public string CityStateCounty { get; set; }
        public string UserConcern { get; set; }
        /// <summary>
        /// The Partner fields mirror the caller's first six, for a second person.
        /// </summary>
        public string PartnerName { get; set; }
        public string PartnerGender { get; set; }
        public string PartnerMaritalStatus { get; set; }
        public string PartnerDateOfBirth { get; set; }
        public string PartnerTimeOfBirth { get; set; }
        public string PartnerCityStateCounty { get; set; }
    }
}
