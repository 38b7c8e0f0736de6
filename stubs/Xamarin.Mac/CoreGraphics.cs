// Stand-in for Xamarin.Mac's CoreGraphics and CoreAnimation: plain values, nothing is drawn.
using System;

namespace CoreGraphics
{
    public struct CGRect
    {
        public CGRect(nfloat x, nfloat y, nfloat width, nfloat height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public nfloat X { get; }
        public nfloat Y { get; }
        public nfloat Width { get; }
        public nfloat Height { get; }
    }

    public struct CGSize
    {
        public CGSize(nfloat width, nfloat height)
        {
            Width = width;
            Height = height;
        }

        public nfloat Width { get; }
        public nfloat Height { get; }
    }

    /// <summary>
    /// This is empty in the stub, whereas the real CGColor holds a color space and components.
    /// </summary>
    public class CGColor
    {
    }
}

namespace CoreAnimation
{
    public class CALayer
    {
        public CoreGraphics.CGColor BackgroundColor { get; set; }
    }
}
