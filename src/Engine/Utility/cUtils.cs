using System.Drawing;

namespace MeldeRix.Engine.Utility
{
    public static class cUtils
    {
        /// <summary>
        /// The icon Windows shows for a file.
        /// </summary>
        public static Icon ExtractIcon(string sFileName)
        {
            return Icon.ExtractAssociatedIcon(sFileName);
        }
    }
}
