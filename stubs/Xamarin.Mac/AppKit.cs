// Stand-in for Xamarin.Mac's AppKit views: they draw nothing and keep what is set.
using System;
using System.IO;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    [Flags]
    public enum NSWindowStyle { Titled = 1, Closable = 2 }
    public enum NSBackingStore { Buffered = 2 }
    public enum NSWindowLevel { Floating = 3 }
    public enum NSWindowTitleVisibility { Visible }
    [Flags]
    public enum NSViewResizingMask { WidthSizable = 2, HeightSizable = 16 }
    public enum NSTextAlignment { Right = 1 }
    public enum NSProgressIndicatorStyle { Bar }
    public enum NSLineBreakMode { ByWordWrapping }
    public enum NSImageCacheMode { Never = 3 }
    public enum NSImageScale { ProportionallyUpOrDown = 3 }

    public class NSColor : NSObject
    {
        public static NSColor LabelColor { get; } = new NSColor();
        public static NSColor SecondaryLabelColor { get; } = new NSColor();
        public static NSColor SystemRedColor { get; } = new NSColor();
        public CGColor CGColor { get; } = new CGColor();

        /// <summary>
        /// In this stub the components are ignored and a new blank color is returned, whereas
        /// AppKit's FromRgb gives a color with those components.
        /// </summary>
        public static NSColor FromRgb(nfloat red, nfloat green, nfloat blue) => new NSColor();
    }

    public class NSFont : NSObject
    {
        /// <summary>
        /// In this stub the size is ignored, while AppKit returns the system font at that point
        /// size.
        /// </summary>
        public static NSFont SystemFontOfSize(nfloat fontSize) => new NSFont();
        public static NSFont BoldSystemFontOfSize(nfloat fontSize) => new NSFont();
    }

    public class NSImage : NSObject
    {
        public CGSize Size { get; set; }
        public NSImageCacheMode CacheMode { get; set; }

        // Reads the size from a PNG's header; nothing here decodes the pixels.
        public static NSImage FromStream(Stream stream)
        {
            var header = new BinaryReader(stream).ReadBytes(24);
            return new NSImage { Size = new CGSize(BigEndian(header, 16), BigEndian(header, 20)) };
        }

        private static int BigEndian(byte[] bytes, int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
    }

    public class NSCell : NSObject
    {
        public bool Wraps { get; set; }
        public bool UsesSingleLineMode { get; set; }
    }

    public class NSView : NSObject
    {
        private NSView[] _subviews = new NSView[0];

        public CGRect Frame { get; set; }
        public bool Hidden { get; set; }
        public NSViewResizingMask AutoresizingMask { get; set; }
        public CALayer Layer { get; private set; }
        public NSView[] Subviews => _subviews;

        public bool WantsLayer
        {
            get { return Layer != null; }
            set { Layer = value ? Layer ?? new CALayer() : null; }
        }

        public void AddSubview(NSView view)
        {
            Array.Resize(ref _subviews, _subviews.Length + 1);
            _subviews[_subviews.Length - 1] = view;
        }
    }

    public class NSTextField : NSView
    {
        public bool Editable { get; set; }
        public bool Bordered { get; set; }
        public bool Selectable { get; set; }
        public bool DrawsBackground { get; set; }
        public NSFont Font { get; set; }
        public NSColor TextColor { get; set; }
        public NSLineBreakMode LineBreakMode { get; set; }
        public NSCell Cell { get; } = new NSCell();
        public string StringValue { get; set; } = string.Empty;
        public NSTextAlignment Alignment { get; set; }
    }

    public class NSButton : NSView
    {
        public string Title { get; set; }
        public event EventHandler Activated;

        public void PerformClick(NSObject sender)
        {
            Activated?.Invoke(this, EventArgs.Empty);
        }
    }

    public class NSImageView : NSView
    {
        public NSImage Image { get; set; }
        public NSImageScale ImageScaling { get; set; }
    }

    public class NSProgressIndicator : NSView
    {
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double DoubleValue { get; set; }
        public bool Indeterminate { get; set; }
        public NSProgressIndicatorStyle Style { get; set; }
        public bool UsesThreadedAnimation { get; set; }

        /// <summary>
        /// These are empty in this stub. In AppKit, StartAnimation starts the indicator's animation
        /// and StopAnimation stops it.
        /// </summary>
        public void StartAnimation(NSObject sender)
        {
        }

        public void StopAnimation(NSObject sender)
        {
        }
    }

    public class NSWindow : NSObject
    {
        /// <summary>
        /// This stub keeps only the rectangle, whereas AppKit also applies the style mask, such as
        /// the title bar and close button.
        /// </summary>
        public NSWindow(CGRect contentRect, NSWindowStyle style, NSBackingStore backing, bool deferCreation)
        {
            Frame = contentRect;
        }

        public NSWindow(IntPtr handle) : base(handle)
        {
        }

        public NSWindow(NSCoder coder) : base(coder)
        {
        }

        public event EventHandler WillClose;
        public string Title { get; set; }
        public bool ReleasedWhenClosed { get; set; }
        public NSWindowLevel Level { get; set; }
        public CGSize MinSize { get; set; }
        public bool TitlebarAppearsTransparent { get; set; }
        public NSWindowTitleVisibility TitleVisibility { get; set; }
        public NSView ContentView { get; set; }
        public CGRect Frame { get; private set; }
        public bool IsVisible { get; private set; }

        /// <summary>
        /// This stub ignores the display flag; in AppKit, true redraws the window's views at once.
        /// </summary>
        public void SetFrame(CGRect frame, bool display)
        {
            Frame = frame;
        }

        // There is no screen to center on.
        public void Center()
        {
        }

        public void MakeKeyAndOrderFront(NSObject sender)
        {
            IsVisible = true;
        }

        public void PerformClose(NSObject sender)
        {
            Close();
        }

        public void Close()
        {
            WillClose?.Invoke(this, EventArgs.Empty);
            IsVisible = false;
        }
    }
}
