namespace MeldeRix.Engine.Utility
{
    /// <summary>
    /// Each value has a leading and a trailing space, so it can be joined straight into a column
    /// definition.
    /// </summary>
    public struct SQLiteDbType
    {
        public const string INTEGER = " INTEGER ";
        /// <summary>
        /// NUMERIC maps to the SQLite REAL type, not to NUMERIC.
        /// </summary>
        public const string NUMERIC = " REAL ";
        public const string BOOLEAN = " BOOLEAN ";
        public const string DATE = " DATE ";
        public const string TEXT = " TEXT ";
    }
}
