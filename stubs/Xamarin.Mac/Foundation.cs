// Stand-in for Xamarin.Mac's Foundation: there is no Objective-C runtime behind these objects.
using System;

namespace Foundation
{
    public class NSObject : IDisposable
    {
        public NSObject()
        {
        }

        public NSObject(IntPtr handle)
        {
        }

        public NSObject(NSCoder coder)
        {
        }

        public virtual void AwakeFromNib()
        {
        }

        // There is no main run loop here: the action runs at once, on the caller's thread.
        public void BeginInvokeOnMainThread(Action action)
        {
            action();
        }

        /// <summary>
        /// The stub releases nothing. Xamarin.Mac's Dispose drops the native object's reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class NSCoder : NSObject
    {
    }

    public class NSAutoreleasePool : NSObject
    {
    }

    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string selector)
        {
        }
    }

    public class OutletAttribute : Attribute
    {
    }

    public class ActionAttribute : Attribute
    {
        public ActionAttribute(string selector)
        {
            Selector = selector;
        }

        public string Selector { get; }
    }
}
