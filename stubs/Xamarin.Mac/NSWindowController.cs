// Stand-in for Xamarin.Mac's NSWindowController; it loads no nib yet.
using System;
using Foundation;

namespace AppKit
{
    public class NSWindowController : NSObject
    {
        public NSWindowController(NSWindow window)
        {
            Window = window;
        }

        public NSWindowController(IntPtr handle) : base(handle)
        {
        }

        public NSWindowController(NSCoder coder) : base(coder)
        {
        }

        public NSWindowController(string windowNibName)
        {
        }

        public NSWindow Window { get; set; }

        public void ShowWindow(NSObject sender)
        {
            Window.MakeKeyAndOrderFront(sender);
        }
    }
}
