// Stand-in for Xamarin.Mac's NSApplication: Run waits, with no event loop, until Terminate is called.
using System.Threading;
using Foundation;

namespace AppKit
{
    public class NSApplication : NSObject
    {
        private readonly ManualResetEventSlim _terminated = new ManualResetEventSlim();

        public static NSApplication SharedApplication { get; private set; }

        public static void Init()
        {
            SharedApplication = new NSApplication();
        }

        public void Run()
        {
            _terminated.Wait();
        }

        /// <summary>
        /// The stub only wakes Run. AppKit's Terminate ends the process.
        /// </summary>
        public void Terminate(NSObject sender)
        {
            _terminated.Set();
        }
    }
}
