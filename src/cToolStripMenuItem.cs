/*
 * Draws a fixed-size, owner-painted menu item in one of two modes chosen at construction: an
 * application-name header or a regular command row. The constructor sets size, colors and font.
 * For rows only, it also attaches MouseEnter and MouseLeave handlers that flip bMousehover and
 * BackColor. OnPaint reads bMousehover to choose between the hover and the normal row drawing.
 * Rows draw their Text beside a glyph string, sFontSting, in a font that GetFontFamiliy loads from
 * a font file. Paint errors are logged through GlobalObjects and swallowed.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using MeldeRix.Properties;
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Reflection;
using System.Windows.Forms;

public class cToolStripMenuItem : ToolStripMenuItem
{
    /// <summary>
    /// Set only by the mouse handlers, which the constructor attaches to rows alone, so header
    /// items keep it false.
    /// </summary>
    private bool bMousehover;

    /// <summary>
    /// Set by the constructor and read by OnPaint to choose the header drawing path over the row
    /// path.
    /// </summary>
    public bool bIsAppName;

    /// <summary>
    /// When true together with bIsDrawLine, the non-hover row path adds a bottom rule that starts
    /// at left+29, past the glyph column.
    /// </summary>
    public bool isHorizontal;

    /// <summary>
    /// Set from the constructor's bIsBoldRequired argument; GetFontFamiliy then sizes the glyph
    /// font at 13.5 instead of 12 before passing it through cDPIHelper.GetDPIDependentSize.
    /// </summary>
    public bool isLargeIcon;

    /// <summary>
    /// Builds the glyph font from the file at GlobalObjects.GetFontFilePath, taking the first
    /// family in the collection. The generic sans-serif fallback is created first, so a missing or
    /// unreadable file, or an empty collection, logs the exception and still returns a usable font.
    /// A new collection is built on every call, and OnPaint calls this for each row it paints.
    /// </summary>
    public Font GetFontFamiliy()
    {
        Font font = new Font(FontFamily.GenericSansSerif, cDPIHelper.GetDPIDependentSize(12.0));
        try
        {
            PrivateFontCollection privateFontCollection = new PrivateFontCollection();
            privateFontCollection.AddFontFile(GlobalObjects.GetFontFilePath());
            if (isLargeIcon)
            {
                font = new Font(privateFontCollection.Families[0], cDPIHelper.GetDPIDependentSize(13.5));
            }
            else
            {
                font = new Font(privateFontCollection.Families[0], cDPIHelper.GetDPIDependentSize(12.0));
            }
        }
        catch (Exception ex)
        {
            GlobalObjects.oLogWriterNew.LogException("Error while setting font", ex);
        }
        return font;
    }

    /// <summary>
    /// Glyph text drawn in the GetFontFamiliy font at left+3, top+10, ahead of the item Text; it is
    /// empty by default, so nothing shows until a caller sets it.
    /// </summary>
    public string sFontSting = string.Empty;

    /// <summary>
    /// Setting this false stops every separator rule the row paths draw; the header path ignores
    /// it.
    /// </summary>
    public bool bIsDrawLine = true;

    private Color oColorApp = Color.White;

    /// <summary>
    /// Same value as oColorNormal, so rules drawn with it stand out only over the hover fill.
    /// </summary>
    private Color oLineColor = Color.White;

    private Color oColorNormal = Color.White;

    /// <summary>
    /// Used both as BackColor while hovered and for the full-rectangle fill in the hover paint
    /// path.
    /// </summary>
    private Color oColorHover = Color.FromArgb(255, 229, 246);

    /// <summary>
    /// Plain item with text and image that sets none of the sizing, colors or hover handlers, so
    /// bMousehover stays false and OnPaint always takes the non-hover row path with default field
    /// values.
    /// </summary>
    public cToolStripMenuItem(string sString, Image oImage)
        : base(sString, oImage)
    {
    }

    /// <summary>
    /// AutoSize is turned off first so the fixed Size values below are kept: 240x60 for a header,
    /// 240x1 for a separator, 240x40 otherwise. bIsSeperator changes only the height; such an item
    /// still gets hover handlers and the row paint path.
    /// </summary>
    public cToolStripMenuItem(bool bIsAppName = false, bool isHorizontal = false, bool bIsSeperator = false, bool bIsBoldRequired = false)
    {
        this.bIsAppName = bIsAppName;
        this.isHorizontal = isHorizontal;
        AutoSize = false;
        ForeColor = Color.Black;
        DisplayStyle = ToolStripItemDisplayStyle.Image;
        Padding = new Padding(0, 2, 0, 2);
        if (bIsAppName)
        {
            Size = new Size(240, 60);
            BackColor = oColorApp;
            Font = new Font(FontFamily.GenericSansSerif, cDPIHelper.GetDPIDependentSize(12.0), FontStyle.Bold);
        }
        else
        {
            if (bIsSeperator)
            {
                Size = new Size(240, 1);
            }
            else
            {
                Size = new Size(240, 40);
            }
            BackColor = oColorNormal;
            Font = new Font(FontFamily.GenericSansSerif, cDPIHelper.GetDPIDependentSize(12.0));
            // bIsBoldRequired only enlarges the glyph font; the row's own Font stays regular 12.
            isLargeIcon = bIsBoldRequired;
            // Handlers are attached only here, so a header never changes color or takes the hover
            // path.
            MouseEnter += cToolStripMenuItem_MouseEnter;
            MouseLeave += cToolStripMenuItem_MouseLeave;
        }
    }

    /// <summary>
    /// Restores the normal colors; the next repaint then takes the non-hover path.
    /// </summary>
    private void cToolStripMenuItem_MouseLeave(object sender, EventArgs e)
    {
        bMousehover = false;
        ForeColor = Color.Black;
        BackColor = oColorNormal;
    }

    private void cToolStripMenuItem_MouseEnter(object sender, EventArgs e)
    {
        bMousehover = true;
        ForeColor = Color.Black;
        BackColor = oColorHover;
    }

    /// <summary>
    /// Both paths let the base class draw first, then fill over the content rectangle, covering
    /// that output, before drawing their own icon, image, text and rules.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        try
        {
            if (bIsAppName)
            {
                e.Graphics.TextRenderingHint = TextRenderingHint.SystemDefault;
                if (Image != null)
                {
                    // Filled before base.OnPaint so the base image is drawn over the header color.
                    e.Graphics.FillRectangle(new SolidBrush(oColorApp), new Rectangle(ContentRectangle.Left, ContentRectangle.Top, ContentRectangle.Width, ContentRectangle.Height));
                }
                base.OnPaint(e);
                Graphics graphics = e.Graphics;
                // Covers the base output, so the header's contents come only from the branches
                // below.
                e.Graphics.FillRectangle(new SolidBrush(oColorApp), new Rectangle(ContentRectangle.Left, ContentRectangle.Top, ContentRectangle.Width, ContentRectangle.Height));
                // Font assignments in this path replace the item's Font property, so the size last
                // set here carries into later paints and into the generic text branch further
                // down.
                if (Text.ToLower() == "MeldeRix".ToLower() || Text.ToLower() == "MeldeRix".ToLower())
                {
                    Font = new Font(FontFamily.GenericSansSerif, cDPIHelper.GetDPIDependentSize(16.0), FontStyle.Bold);
                    graphics.DrawIcon(Resources.MeldeRix, new Rectangle(ContentRectangle.Left + 15, ContentRectangle.Top + 10, 35, 35));
                    graphics.DrawImage(Resources.ShellTrayHeader, new Rectangle(ContentRectangle.Left + 52, ContentRectangle.Top + 15, 170, 30));
                    Font = new Font(FontFamily.GenericSansSerif, cDPIHelper.GetDPIDependentSize(8.0), FontStyle.Bold | FontStyle.Italic);
                    string text = "Version - ";
                    // The line is built from the executing assembly's version and
                    // GlobalObjects.GetBuildType, then drawn at x = content width minus 180, y =
                    // top + 44, near the lower right of the 60-pixel header.
                    text = text + Assembly.GetExecutingAssembly().GetName().Version.ToString() + " (";
                    text = text + GlobalObjects.GetBuildType();
                    graphics.DrawString(text, Font, Brushes.Black, new Point(ContentRectangle.Width - 180, ContentRectangle.Top + 44));
                }
                // Shows the icon and header image with no text at all.
                if (Text.ToLower() == "Empty".ToLower())
                {
                    graphics.DrawIcon(Resources.MeldeRix, new Rectangle(ContentRectangle.Left + 15, ContentRectangle.Top + 10, 35, 35));
                    graphics.DrawImage(Resources.ShellTrayHeader, new Rectangle(ContentRectangle.Left + 52, ContentRectangle.Top + 15, 170, 30));
                }
                // Matched as a case-insensitive substring, so any text containing it is drawn at
                // 14 points near the top-left corner.
                if (Text.ToLower().Contains("Need Setup".ToLower()))
                {
                    Font = new Font(FontFamily.GenericSansSerif, cDPIHelper.GetDPIDependentSize(14.0), FontStyle.Regular);
                    graphics.DrawString(Text, Font, Brushes.Black, new Point(ContentRectangle.Left, ContentRectangle.Top + 8));
                }
                // Any other header text, such as the signed-in expert's name, is written as it is.
                else if (!string.IsNullOrEmpty(Text) && Text.ToLower() != "MeldeRix".ToLower() && Text.ToLower() != "Empty".ToLower())
                {
                    graphics.DrawString(Text, Font, Brushes.Black, new Point(ContentRectangle.Left + 15, ContentRectangle.Top + 20));
                }
            }
            else
            {
                // Rows use ClearType grid fitting, unlike the header's system default.
                e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                if (Image != null)
                {
                    e.Graphics.FillRectangle(new SolidBrush(oColorNormal), new Rectangle(ContentRectangle.Left, ContentRectangle.Top, ContentRectangle.Width, ContentRectangle.Height));
                }
                base.OnPaint(e);
                Graphics graphics = e.Graphics;
                // Imageless rows get a rule one pixel above the bottom edge here; the hover path
                // may draw the same rule again.
                if (Image == null && bIsDrawLine)
                {
                    graphics.DrawLine(new Pen(oLineColor), new Point(ContentRectangle.Left, ContentRectangle.Bottom - 1), new Point(ContentRectangle.Right, ContentRectangle.Bottom - 1));
                }
                // The hover path fills the whole content rectangle with the hover color, then
                // draws Text at left+35, top+8 so it sits to the right of the glyph column.
                if (bMousehover)
                {
                    e.Graphics.FillRectangle(new SolidBrush(oColorHover), new Rectangle(ContentRectangle.Left, ContentRectangle.Top, ContentRectangle.Width, ContentRectangle.Height));
                    graphics.DrawString(Text, Font, Brushes.Black, new Point(ContentRectangle.Left + 35, ContentRectangle.Top + 8));
                    // Every branch of this chain draws sFontSting at the same point with the same
                    // font; only the brush differs: green for *Ace Enable, gray for *Hide Icon,
                    // hot pink for all other branches.
                    if (Text.ToLower() == "*Ace Enable".ToLower())
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.Green, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    else if (Text.ToLower() == "*Hide Icon".ToLower())
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.Gray, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    else if (Text.ToLower() == "*Chat".ToLower())
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.HotPink, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    else if (Text.ToLower() == "ACE Start")
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.HotPink, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    else if (Text.ToLower() == "Logout")
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.HotPink, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    else if (Text.ToLower() == "Load Cart")
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.HotPink, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    else if (Text.ToLower() == "Clear Cart")
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.HotPink, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    else if (Text.ToLower() == "Sample IDs")
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.HotPink, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    else if (Text.ToLower() == "Get Price")
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.HotPink, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    else if (Text.ToLower().Contains("Ace Market"))
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.HotPink, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    else
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.HotPink, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    // Drawn after the fill because the hover fill covered any earlier rule.
                    if (bIsDrawLine)
                    {
                        graphics.DrawLine(new Pen(oLineColor), new Point(ContentRectangle.Left, ContentRectangle.Bottom - 1), new Point(ContentRectangle.Right, ContentRectangle.Bottom - 1));
                    }
                }
                else
                {
                    // The non-hover path repaints the normal fill, then uses the same text and
                    // glyph layout as the hover path.
                    e.Graphics.FillRectangle(new SolidBrush(oColorNormal), new Rectangle(ContentRectangle.Left, ContentRectangle.Top, ContentRectangle.Width, ContentRectangle.Height));
                    if (Text.ToLower().Contains("Ace Market"))
                    {
                        graphics.DrawString(Text, Font, Brushes.Black, new Point(ContentRectangle.Left + 35, ContentRectangle.Top + 8));
                    }
                    else
                    {
                        graphics.DrawString(Text, Font, Brushes.Black, new Point(ContentRectangle.Left + 35, ContentRectangle.Top + 8));
                    }
                    // Same color choice as the hover chain, narrowed to green, gray or hot pink.
                    if (Text.ToLower() == "*Ace Enable".ToLower())
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.Green, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    else if (Text.ToLower() == "*Hide Icon".ToLower())
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.Gray, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    else
                    {
                        graphics.DrawString(sFontSting, GetFontFamiliy(), Brushes.HotPink, new Point(ContentRectangle.Left + 3, ContentRectangle.Top + 10));
                    }
                    if (bIsDrawLine)
                    {
                        // Vertical rule at fixed x = 30 from y 0 to 240, using fixed coordinates
                        // rather than ContentRectangle, between the glyph at left+3 and the text
                        // at left+35.
                        e.Graphics.DrawLine(new Pen(new SolidBrush(oLineColor)), new Point(30, 0), new Point(30, 240));
                        if (isHorizontal)
                        {
                            Pen oLine = new Pen(new SolidBrush(oLineColor));
                            // Starts at left+29 so the horizontal rule meets the vertical one
                            // instead of crossing the glyph column.
                            e.Graphics.DrawLine(oLine, new Point(ContentRectangle.Left + 29, ContentRectangle.Bottom - 1), new Point(ContentRectangle.Right, ContentRectangle.Bottom - 1));
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Painting errors are logged and swallowed, leaving whatever was drawn so far rather
            // than letting the exception escape the paint event.
            GlobalObjects.oLogWriterNew.LogException("Error while painting control", ex);
        }
    }
}
