/*
 * Holds a flag, false by default, and text describing an encountered issue.
 */
namespace MeldeRix
{
    internal class IssueFacedContent
    {
        public bool FacedIssue { get; set; } = false;

        public string Issue { get; set; }
    }
}
