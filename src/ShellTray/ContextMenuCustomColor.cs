/*
 * Supplies the colours a ToolStrip professional renderer reads when it draws the tray menu; each
 * override returns one fixed colour.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MeldeRix.ShellTray
{
    /// <summary>
    /// The tray menu's colours: a plain white menu with a light highlight.
    /// </summary>
    public class ContextMenuCustomColor : ProfessionalColorTable
    {
        /// <summary>
        /// Fill of the item under the pointer; the next line gives its outline in a slightly deeper
        /// tint.
        /// </summary>
        public override Color MenuItemSelected { get { return Color.FromArgb(230, 238, 248); } }
        public override Color MenuItemBorder { get { return Color.FromArgb(200, 214, 232); } }
        public override Color MenuBorder { get { return Color.Gainsboro; } }
        public override Color ToolStripDropDownBackground { get { return Color.White; } }
        /// <summary>
        /// All three gradient stops are white, so the image margin shows as a flat strip matching
        /// the background.
        /// </summary>
        public override Color ImageMarginGradientBegin { get { return Color.White; } }
        public override Color ImageMarginGradientMiddle { get { return Color.White; } }
        public override Color ImageMarginGradientEnd { get { return Color.White; } }
    }
}
