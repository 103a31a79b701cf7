/*
 * Picks an icon from a file and turns icons or bitmaps into strings for display. Widths of 32,
 * then 24, then 16 pixels are preferred from IconHelper.ExtractAllIcons, with cUtils.ExtractIcon
 * as the fallback. IconToBase64String and CreateIconFromImage save a PNG under a random name in
 * GlobalObjects.oAppSettings.IconSavePath and return a data-URI style prefix followed by that
 * file's path. ImageToBase64String instead embeds the actual encoded bytes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security;
using MeldeRix.Engine.Base;
using TAFactory.IconPack;

namespace MeldeRix.Engine.Utility
{
    public class cIconExtractor
    {
        /// <summary>
        /// Returns null for a null name or when every source fails. An exception from IconHelper
        /// falls back to cUtils.ExtractIcon, and a failure there is swallowed.
        /// </summary>
        public static Icon GetIconFromFile(string sFileName)
        {
            Icon icon = null;
            try
            {
                if (sFileName != null)
                {
                    List<Icon> icos = IconHelper.ExtractAllIcons(sFileName);

                    if (icos.Count > 0)
                    {
                        // Widths are tried in the order 32, 24, 16. A file whose icons have only
                        // other sizes, such as 48, gets the cUtils fallback instead.
                        icon = icos.FirstOrDefault(x => x.Width == 32);

                        if (icon == null)
                        {
                            icon = icos.FirstOrDefault(x => x.Width == 24);
                        }

                        if (icon == null)
                        {
                            icon = icos.FirstOrDefault(x => x.Width == 16);
                        }
                    }

                    if (icon == null)
                    {
                        icon = cUtils.ExtractIcon(sFileName);
                    }
                    return icon;
                }
            }
            catch (Exception)
            {
                try
                {
                    return cUtils.ExtractIcon(sFileName);
                }
                catch (Exception)
                {

                }
            }

            return icon;
        }

        /// <summary>
        /// Uses the same selection as GetIconFromFile but returns the string from
        /// IconToBase64String. It returns null when sFileName is null or no icon is found.
        /// </summary>
        public static string GetBase64StringforIcon(string sFileName)
        {
            string strImage = null;
            try
            {
                Icon icon = null;
                if (sFileName != null)
                {
                    List<Icon> icos = IconHelper.ExtractAllIcons(sFileName);

                    if (icos.Count > 0)
                    {
                        icon = icos.FirstOrDefault(x => x.Width == 32);

                        if (icon == null)
                        {
                            icon = icos.FirstOrDefault(x => x.Width == 24);
                        }

                        if (icon == null)
                        {
                            icon = icos.FirstOrDefault(x => x.Width == 16);
                        }
                    }

                    if (icon != null)
                    {
                        strImage = IconToBase64String(icon);
                    }
                    else
                    {
                        icon = cUtils.ExtractIcon(sFileName);
                    }

                    if (icon != null)
                    {
                        strImage = IconToBase64String(icon);
                    }
                }
            }
            catch (Exception)
            {
                try
                {
                    Icon icon = cUtils.ExtractIcon(sFileName);
                    if (icon != null)
                    {
                        strImage = IconToBase64String(icon);
                    }
                }
                catch (Exception)
                {

                }
            }

            return strImage;
        }

        public static string IconToBase64String(Icon image)
        {
            var base64String = string.Empty;

            //You can save the converted image into file system
            string randomFilePath = Path.Combine(GlobalObjects.oAppSettings.IconSavePath,Path.GetFileNameWithoutExtension(Path.GetRandomFileName())+".png");

            // The icon is first resized to 32x32, then converted through its handle into a bitmap
            // that can be saved as PNG.
            using (var oIcon = new Icon(image, new Size(32, 32)))
            using (var oBitmap = Bitmap.FromHicon(oIcon.Handle))
            {
                oBitmap.Save(randomFilePath, ImageFormat.Png);
            }

            // The result is the prefix followed by the file path with backslashes turned into
            // forward slashes, not encoded image bytes. For example, C:\icons\k3.png gives
            // data:image/png;base64,C:/icons/k3.png.
            return @"data:image/png;base64," + randomFilePath.Replace(@"\", "/");
        }

        public string ImageToBase64String(Image image, ImageFormat format)
        {
            MemoryStream ms = new MemoryStream();

            // The image is encoded in its own RawFormat. The format parameter only fills the MIME
            // text, so ImageFormat.Png writes data:image/Png whatever the bytes actually are.
            image.Save(ms, image.RawFormat);

            var base64String = Convert.ToBase64String(ms.ToArray());

            ms.Close();

            return string.Format("data:image/{0};base64,{1}", format, base64String);
        }
        public static String CreateIconFromImage(Bitmap oBitmap)
        {
            string sImageFilePath = "";
            try
            {

                string randomFilePath = Path.Combine(GlobalObjects.oAppSettings.IconSavePath, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".png");

                // The bitmap is scaled to 24x24 before saving. On failure the error is logged and
                // an empty string is returned.
                Bitmap finalBitmap = new Bitmap(oBitmap, new Size(24, 24));
                finalBitmap.Save(randomFilePath, ImageFormat.Png);

                sImageFilePath = @"data:image/png;base64," + randomFilePath.Replace(@"\", "/");
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("CreateAndSaveIconFromImage", ex);
            }

            return sImageFilePath;
        }


    }
}
