// Stand-in for Xamarin.Mac's NSWindowController, with a plain loader for the .xib files beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
    public class NSWindowController : NSObject
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly Dictionary<string, Type> ViewTypes = new Dictionary<string, Type>
        {
            ["view"] = typeof(NSView),
            ["textField"] = typeof(NSTextField),
            ["button"] = typeof(NSButton),
            ["imageView"] = typeof(NSImageView),
            ["progressIndicator"] = typeof(NSProgressIndicator),
        };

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

        // Makes the window, its views, outlets and actions of <windowNibName>.xib, with this controller as File's Owner.
        public NSWindowController(string windowNibName)
        {
            // AppKit's NSWindowController loads a compiled nib from the app bundle only when
            // Window is first needed. This stub instead parses the .xib beside the program at
            // once, inside the constructor.
            var nib = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, windowNibName + ".xib"));
            var objects = new Dictionary<string, NSObject> { ["-2"] = this };
            foreach (var element in nib.Descendants())
            {
                var name = element.Name.LocalName;
                if (name == "window")
                {
                    // Only class, title, id and nesting are read here; frames, styles and texts
                    // set in the xib are not applied, unlike AppKit's nib loading.
                    var type = GetType().Assembly.GetTypes().First(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == (string)element.Attribute("customClass"));
                    var window = (NSWindow)Activator.CreateInstance(type, new NSCoder());
                    window.Title = (string)element.Attribute("title");
                    objects[(string)element.Attribute("id")] = window;
                }
                else if (ViewTypes.ContainsKey(name))
                {
                    var view = (NSView)Activator.CreateInstance(ViewTypes[name]);
                    if ((string)element.Attribute("key") == "contentView")
                        ((NSWindow)objects[(string)element.Parent.Attribute("id")]).ContentView = view;
                    else
                        ((NSView)objects[(string)element.Parent.Parent.Attribute("id")]).AddSubview(view);
                    objects[(string)element.Attribute("id")] = view;
                }
            }

            foreach (var connection in nib.Descendants("connections").Elements())
            {
                var source = objects[(string)connection.Parent.Parent.Attribute("id")];
                if (connection.Name == "outlet" && source == this && (string)connection.Attribute("property") == "window")
                {
                    Window = (NSWindow)objects[(string)connection.Attribute("destination")];
                }
                else if (connection.Name == "outlet")
                {
                    source.GetType().GetProperty((string)connection.Attribute("property"), Members)
                        .SetValue(source, objects[(string)connection.Attribute("destination")]);
                }
                else
                {
                    var target = objects[(string)connection.Attribute("target")];
                    var action = target.GetType().GetMethods(Members)
                        .First(m => m.GetCustomAttribute<ActionAttribute>()?.Selector == (string)connection.Attribute("selector"));
                    ((NSButton)source).Activated += (sender, e) => action.Invoke(target, new object[] { source });
                }
            }

            foreach (var loaded in objects.Values)
                loaded.AwakeFromNib();
        }

        public NSWindow Window { get; set; }

        public void ShowWindow(NSObject sender)
        {
            Window.MakeKeyAndOrderFront(sender);
        }
    }
}
