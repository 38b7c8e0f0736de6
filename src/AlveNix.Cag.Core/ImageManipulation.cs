/*
 * Converts a System.Drawing image to an AppKit NSImage by saving it as PNG into a memory stream,
 * rewinding the stream, reading it back as an NSImage, and then setting its display size to the
 * given width and height.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using AppKit;
using CoreGraphics;

namespace AlveNix.Cag.Core
{
    public static class ImageManipulation
    {
        public static NSImage ImageToNSImage(Image image, int width, int height)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                var nsImage = NSImage.FromStream(stream);
                nsImage.Size = new CGSize(width, height);
                return nsImage;
            }
        }
    }
}
