namespace MeldeRix.Dictionaries
{
    /// <summary>
    /// Messages shown when an attachment can't be uploaded.
    /// </summary>
    public static class Dictionary
    {
        public const string ApplicationErrorMessage = "Something went wrong";
        public const string S_FP_UPLOAD_INCOMPLETE_TEXT = "The file could not be uploaded completely. Please try again.";
        public const string UPLOAD_ERROR_NO_CONNECTION = "The file could not be uploaded: there is no internet connection.";
    }
}
