namespace MeldeRix.View
{
    /// <summary>
    /// Ok is value 0, so a result that was never set reads as Ok.
    /// </summary>
    public enum eCommonMessageDialogResult
    {
        Ok,
        Yes,
        No,
        Cancel
    }
}
