namespace MeldeRix.View
{
    /// <summary>
    /// Ok is value 0, so a dialog type that was never set reads as Ok.
    /// </summary>
    public enum eCommonMessageDialogType
    {
        Ok,
        YesNo,
        YesNoCancel
    }
}
