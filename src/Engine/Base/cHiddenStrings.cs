// Stand-ins of the program's hidden strings. The strings themselves are not part of this source:
// each decoder decodes nothing and gives back an empty string, and each label constant holds its
// own name.

namespace SG9KiyIbtdgGDf12qr
{
    /// <summary>
    /// tE1kD1vbB ignores nId and returns string.Empty, so every caller gets "" whatever id it
    /// passes.
    /// </summary>
    public static class z2jc63fLkugS1X8Q9N
    {
        public static string tE1kD1vbB(int nId)
        {
            return string.Empty;
        }
    }
}

namespace Obfuscator
{
    public static class Strings
    {
        /// <summary>
        /// Decode likewise returns string.Empty for every nId.
        /// </summary>
        public static string Decode(int nId)
        {
            return string.Empty;
        }
    }
}

public static class Seed
{
    /// <summary>
    /// LoadRes returns string.Empty for every nId; the argument is never read.
    /// </summary>
    public static string LoadRes(int nId)
    {
        return string.Empty;
    }
}

namespace MeldeRix.Engine.Base
{
    /// <summary>
    /// Each constant's value equals its own name, so Col17 is "Col17". The numbers skip values, so
    /// only the listed members exist.
    /// </summary>
    public static class cLabelsArray
    {
        public const string Col1 = "Col1";
        public const string Col4 = "Col4";
        public const string Col8 = "Col8";
        public const string Col17 = "Col17";
        public const string Col26 = "Col26";
        public const string Col39 = "Col39";
        public const string Col49 = "Col49";
        public const string Col54 = "Col54";
        public const string Col55 = "Col55";
        public const string Col56 = "Col56";
        public const string Col57 = "Col57";
        public const string Col60 = "Col60";
        public const string Col61 = "Col61";
        public const string Col100 = "Col100";
        public const string Col103 = "Col103";
        public const string Col167 = "Col167";
        public const string Col180 = "Col180";
        public const string Col192 = "Col192";
        public const string Col205 = "Col205";
        public const string Col210 = "Col210";
        public const string Col215 = "Col215";
        public const string Col216 = "Col216";
        public const string Col218 = "Col218";
        public const string Col229 = "Col229";
        public const string Col238 = "Col238";
        public const string Col239 = "Col239";
        public const string Col240 = "Col240";
        public const string Col312 = "Col312";
        public const string Col370 = "Col370";
        public const string Col373 = "Col373";
        public const string Col376 = "Col376";
        public const string Col377 = "Col377";
    }
}
