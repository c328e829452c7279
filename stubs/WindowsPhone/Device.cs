// The phone itself, as the stand-in has it: it starts the app, pumps its UI loop, and is the
// user's finger (tap, hold, type, pick, back) and eyes (what it prints). The start (stubs/Phone)
// and the tests drive the app through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    internal static class Tree
    {
        public static void Adopt(FrameworkElement parent, UIElement child)
        {
            var fe = child as FrameworkElement;
            if (fe != null) fe.Parent = parent;
        }

        public static IEnumerable<object> Children(object o)
        {
            var panel = o as Panel;
            if (panel != null) return panel.Children.ToList();
            var items = o as ItemsControl;
            if (items != null) return items.Containers.ToList();
            var cc = o as ContentControl;
            if (cc != null && cc.Content is UIElement) return new[] { cc.Content };
            var border = o as Border;
            if (border != null && border.Child != null) return new[] { border.Child };
            return new object[0];
        }

        public static IEnumerable<object> All(object root)
        {
            yield return root;
            foreach (var c in Children(root))
                foreach (var d in All(c)) yield return d;
        }

        public static void ApplyBindings(FrameworkElement fe)
        {
            foreach (var e in All(fe).OfType<FrameworkElement>()) Xaml.Bind(e);
        }

        public static void RaiseLoaded(FrameworkElement root)
        {
            foreach (var e in All(root).OfType<FrameworkElement>().ToList()) e.RaiseLoaded();
        }

        public static IEnumerable<FrameworkElement> Ancestors(FrameworkElement e)
        {
            for (DependencyObject o = e; o is FrameworkElement; o = ((FrameworkElement)o).Parent) yield return (FrameworkElement)o;
        }
    }

    public static class Device
    {
        static readonly Queue<string> answers = new Queue<string>();

        /// <summary>The frame the app made; the page on screen is its Content.</summary>
        public static PhoneApplicationFrame Frame { get; internal set; }
        public static PhoneApplicationPage Page { get { return Frame == null ? null : Frame.Content as PhoneApplicationPage; } }
        /// <summary>What the store answers for this app. A trial, unless a test's own call says otherwise.</summary>
        public static bool Trial { get; set; } = true;
        /// <summary>True when the user has turned the app's background agents off: adding a periodic task then throws, as on the phone.</summary>
        public static bool AgentsOff { get; set; }
        /// <summary>True once the user has left the app with the back key on its first page.</summary>
        public static bool Closed { get; private set; }
        /// <summary>Every line the phone has shown outside the page: message boxes, tasks, tiles, alarms.</summary>
        public static List<string> Said { get; } = new List<string>();
        /// <summary>Where the phone reads the user's answer to a question when no queued answer is left.</summary>
        public static Func<string, string> Asker { get; set; }

        public static void Say(string line) { Said.Add(line); Console.WriteLine(line); }

        /// <summary>Queues the user's answers (ok, cancel, an e-mail address) for the questions to come.</summary>
        public static void Answer(params string[] replies) { foreach (var r in replies) answers.Enqueue(r); }

        internal static string Ask(string prompt)
        {
            if (answers.Count > 0) return answers.Dequeue();
            if (Asker != null) return Asker(prompt);
            throw new InvalidOperationException("The phone was asked \"" + prompt + "\" and has no answer.");
        }

        /// <summary>Starts the app as the phone does: creates it, raises Launching, opens the first page.</summary>
        public static void Start(Func<Application> createApp, string uri = "/MainPage.xaml")
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
            Closed = false;
            Forget();
            createApp();
            if (PhoneApplicationService.Current != null) PhoneApplicationService.Current.RaiseLaunching();
            Frame.Navigate(new Uri(uri, UriKind.Relative));
            Pump();
        }

        /// <summary>Puts the phone back as it came from the shop: empty store, no alarms, no tiles, no app.</summary>
        public static void Reset()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication()) store.Remove();
            Forget();
            Said.Clear();
            answers.Clear();
            Frame = null;
            Trial = true;
            AgentsOff = false;
        }

        /// <summary>Drops what the last run held in memory (settings, scheduled actions, tiles, the UI loop); they are read again from the store.</summary>
        static void Forget()
        {
            IsolatedStorageSettings.Forget();
            ScheduledActionService.Forget();
            ShellTile.Forget();
            lock (Dispatcher.Ui.Queue) Dispatcher.Ui.Queue.Clear();
            Dispatcher.Ui.Timers.Clear();
        }

        /// <summary>A file the phone keeps for itself in the store beside the app's files, or null.</summary>
        internal static XElement Kept(string file)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(file)) return null;
                using (var stream = store.OpenFile(file, FileMode.Open)) return XElement.Load(stream);
            }
        }

        internal static void Keep(string file, XElement root)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = store.OpenFile(file, FileMode.Create)) root.Save(stream);
        }

        /// <summary>An attribute for a value that is set; none for null.</summary>
        internal static XAttribute Attribute(string name, object value) { return value == null ? null : new XAttribute(name, value); }

        /// <summary>Runs what the user did, then the UI loop until it is idle, as the phone does after a touch.</summary>
        public static void Run(Action action)
        {
            Invoke(action);
            Pump();
        }

        static void Invoke(Action action)
        {
            try { action(); }
            catch (Exception ex)
            {
                var app = Application.Current;
                if (app == null || !app.RaiseUnhandled(ex)) throw;
            }
        }

        /// <summary>Runs the UI loop's queued work, due timers and completions of pending web requests.</summary>
        public static void Pump()
        {
            var deadline = DateTime.Now.AddSeconds(30);
            while (true)
            {
                Action next = null;
                lock (Dispatcher.Ui.Queue) if (Dispatcher.Ui.Queue.Count > 0) next = Dispatcher.Ui.Queue.Dequeue();
                if (next != null) { Invoke(next); continue; }
                foreach (var t in Dispatcher.Ui.Timers.Where(t => t.IsEnabled && t.Due <= DateTime.Now).ToList()) Invoke(t.RaiseTick);
                if (Dispatcher.Ui.Outstanding > 0 && DateTime.Now < deadline) { Thread.Sleep(10); continue; }
                lock (Dispatcher.Ui.Queue) if (Dispatcher.Ui.Queue.Count > 0) continue;
                break;
            }
        }

        /// <summary>The visible elements of a tree, in the order they stand.</summary>
        public static IEnumerable<object> Visible(object root)
        {
            var ui = root as UIElement;
            if (ui != null && ui.Visibility != Visibility.Visible) yield break;
            yield return root;
            foreach (var c in Tree.Children(root))
                foreach (var d in Visible(c)) yield return d;
        }

        public static IEnumerable<IApplicationBarMenuItem> AppBar(PhoneApplicationPage page)
        {
            var bar = page.ApplicationBar;
            if (bar == null || !bar.IsVisible) return new IApplicationBarMenuItem[0];
            return bar.Buttons.OfType<IApplicationBarMenuItem>().Concat(bar.MenuItems.OfType<IApplicationBarMenuItem>());
        }

        /// <summary>The text an element shows, or null.</summary>
        public static string Text(object o)
        {
            if (o is TextBlock) return ((TextBlock)o).Text;
            if (o is TextBox) return ((TextBox)o).Text;
            if (o is ContentControl && ((ContentControl)o).Content is string) return (string)((ContentControl)o).Content;
            if (o is PivotItem && ((PivotItem)o).Header != null) return ((PivotItem)o).Header.ToString();
            if (o is PanoramaItem && ((PanoramaItem)o).Header != null) return ((PanoramaItem)o).Header.ToString();
            return null;
        }

        /// <summary>What the finger lands on: an app-bar item by its text, an element by its name, else by the text it shows.</summary>
        public static object Find(string nameOrText)
        {
            var page = Page;
            var item = AppBar(page).FirstOrDefault(b => b.Text == nameOrText);
            if (item != null) return item;
            var all = Visible(page).ToList();
            return all.OfType<FrameworkElement>().FirstOrDefault(e => e.Name == nameOrText)
                ?? all.FirstOrDefault(e => Text(e) == nameOrText)
                ?? (object)all.OfType<ItemsControl>().FirstOrDefault(c => c.Items.Any(i => !(i is UIElement) && Convert.ToString(i, CultureInfo.InvariantCulture) == nameOrText))
                ?? throw new InvalidOperationException("Nothing on the screen is called \"" + nameOrText + "\".");
        }

        static T Named<T>(string name) where T : class
        {
            var o = Find(name) as T;
            if (o == null) throw new InvalidOperationException("\"" + name + "\" is not a " + typeof(T).Name + ".");
            return o;
        }

        public static void Tap(string nameOrText)
        {
            var target = Find(nameOrText);
            Run(() =>
            {
                if (target is ApplicationBarMenuItem) { ((ApplicationBarMenuItem)target).PerformClick(); return; }
                if (target is ButtonBase) { ((ButtonBase)target).PerformClick(); return; }
                var list = target as Selector;
                if (list != null && !(list is ListPicker))
                {
                    int i = list.Items.Cast<object>().ToList().FindIndex(x => Convert.ToString(x, CultureInfo.InvariantCulture) == nameOrText);
                    if (i >= 0) { list.SelectedIndex = i; return; }
                }
                var fe = target as FrameworkElement;
                foreach (var a in Tree.Ancestors(fe).ToList())
                {
                    var owner = a.Parent as Selector;
                    if (owner != null && !(owner is Pivot) && owner.Containers.Contains(a)) { owner.SelectedIndex = owner.Containers.IndexOf(a); return; }
                }
                Gesture(fe, false);
            });
        }

        public static void Hold(string nameOrText)
        {
            var target = (FrameworkElement)Find(nameOrText);
            Run(() => Gesture(target, true));
        }

        /// <summary>A touch on an element: ManipulationStarted bubbles up from it, then the Tap (or Hold) gesture.</summary>
        static void Gesture(FrameworkElement source, bool hold)
        {
            var chain = Tree.Ancestors(source).ToList();
            var started = new ManipulationStartedEventArgs { OriginalSource = source };
            foreach (var e in chain) { e.RaiseManipulationStarted(e, started); if (started.Handled) break; }
            var g = new System.Windows.Input.GestureEventArgs { OriginalSource = source };
            foreach (var e in chain)
            {
                if (hold) e.RaiseHold(e, g); else e.RaiseTap(e, g);
                if (g.Handled) break;
            }
            foreach (var e in chain)
            {
                var l = GestureService.Listener(e);
                if (l != null && (hold ? l.RaiseHold(e, source) : l.RaiseTap(e, source))) break;
            }
        }

        public static void Type(string name, string text)
        {
            var box = Named<TextBox>(name);
            Run(() => box.Text = text);
        }

        public static void Pick(string name, string indexOrText)
        {
            var list = Named<Selector>(name);
            int i = list.Items.Cast<object>().ToList().FindIndex(x => Convert.ToString(x, CultureInfo.InvariantCulture) == indexOrText);
            if ((i < 0 && !int.TryParse(indexOrText, out i)) || i < 0 || i >= list.Items.Count) throw new InvalidOperationException(name + " has no item \"" + indexOrText + "\".");
            Run(() => list.SelectedIndex = i);
        }

        public static void Date(string name, DateTime date)
        {
            var picker = Named<DateTimePickerBase>(name);
            Run(() => picker.Value = date.Date + (picker is TimePicker && picker.Value.HasValue ? picker.Value.Value.TimeOfDay : TimeSpan.Zero));
        }

        public static void Time(string name, TimeSpan time)
        {
            var picker = Named<DateTimePickerBase>(name);
            Run(() => picker.Value = (picker.Value ?? DateTime.Now).Date + time);
        }

        /// <summary>The back key: the page may cancel it; on the first page it closes the app.</summary>
        public static void Back()
        {
            var page = Page;
            Run(() =>
            {
                var e = new System.ComponentModel.CancelEventArgs();
                page.BackKey(e);
                if (e.Cancel) return;
                if (Frame.CanGoBack) { Frame.GoBack(); return; }
                if (PhoneApplicationService.Current != null) PhoneApplicationService.Current.RaiseClosing();
                IsolatedStorageSettings.ApplicationSettings.Save();
                Closed = true;
            });
        }

        /// <summary>The Start key: the phone leaves the app, raising Deactivated, and saves its settings.</summary>
        public static void Leave()
        {
            Run(() =>
            {
                if (PhoneApplicationService.Current != null) PhoneApplicationService.Current.RaiseDeactivated();
                IsolatedStorageSettings.ApplicationSettings.Save();
            });
        }

        /// <summary>Writes one of the app's settings, as the phone's settings store keeps it.</summary>
        public static void Setting(string key, string value)
        {
            var settings = IsolatedStorageSettings.ApplicationSettings;
            object v = value;
            if (settings.Contains(key) && settings[key] != null && !(settings[key] is string))
                v = Convert.ChangeType(value, settings[key].GetType(), CultureInfo.InvariantCulture);
            else if (value == "True" || value == "False") v = value == "True";
            settings[key] = v;
            settings.Save();
        }
    }
}
