using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Linq;
using WindowsPhone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the app on an emptied phone, as the phone's start does, and reads back its files.</summary>
    public static class Phone
    {
        /// <summary>A first start: the store emptied, the given answers queued for the first-run questions.</summary>
        public static void FirstStart(params string[] answers)
        {
            Device.Reset();
            Device.Answer(answers);
            Device.Start(() => new Сменщик.App());
        }

        /// <summary>The first start with the demo installed and the tile and wizard offers declined.</summary>
        public static void StartWithDemo() { FirstStart("ok", "cancel", "cancel"); }

        public static XDocument File(string name)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = store.OpenFile(name, FileMode.Open))
                return XDocument.Load(stream);
        }

        /// <summary>Changes one of the phone's files before the page that reads it is opened.</summary>
        public static void Rewrite(string name, Action<XDocument> change)
        {
            var doc = File(name);
            change(doc);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = store.OpenFile(name, FileMode.Create))
                doc.Save(stream);
        }

        public static T Page<T>() where T : class
        {
            var page = Device.Page as T;
            Assert.True(page != null, "the screen shows " + Device.Page?.GetType().Name + ", not " + typeof(T).Name);
            return page;
        }

        public static bool Said(string part) { return Device.Said.Any(s => s.Contains(part)); }
    }
}
