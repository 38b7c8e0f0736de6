/*
 * Loads the TicketSubmitInProgressWindow nib and exposes its window under its own type, so callers
 * can reach Content and the progress bar methods without casting.
 */
using System;
using AppKit;
using Foundation;

namespace Tray_Mac
{
	[Register("TicketSubmitInProgressWindowController")]
	public class TicketSubmitInProgressWindowController : NSWindowController
	{
		public TicketSubmitInProgressWindowController (IntPtr handle) : base (handle)
		{
		}

        [Export("initWithCoder:")]
        public TicketSubmitInProgressWindowController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// The nib name passed to the base constructor makes the window come from that nib.
        /// </summary>
        public TicketSubmitInProgressWindowController () : base ("TicketSubmitInProgressWindow")
		{
		}

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
        
        //strongly typed window accessor
        public new TicketSubmitInProgressWindow Window
		{
			get {
				// The cast throws if the nib's window has another class, and it returns null when
				// no window is loaded.
				return (TicketSubmitInProgressWindow)base.Window;
			}
		}
	}
}
