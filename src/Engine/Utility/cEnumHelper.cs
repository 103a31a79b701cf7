using MeldeRix.Engine.Base;
using System;
using System.Linq;

namespace MeldeRix.Engine.Utility
{
    public static class cEnumHelper
    {
        /// <summary>
        /// The [Title] of an enum value (a route, a label), or its name when it has none.
        /// </summary>
        public static string TitleOf(Enum oValue)
        {
            var oField = oValue.GetType().GetField(oValue.ToString());
            var oTitle = oField?.GetCustomAttributes(typeof(TitleAttribute), false).OfType<TitleAttribute>().FirstOrDefault();
            return oTitle != null ? oTitle.Value : oValue.ToString();
        }
    }
}
