// Stand-in for the phone's shell (Microsoft.Phone.Shell): the application bar, the app's lifetime
// events and the Start screen's tiles. Tiles are kept in memory and what the Start screen would
// show is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using WindowsPhone;

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBarMenuItem
    {
        string Text { get; set; }
        bool IsEnabled { get; set; }
        event EventHandler Click;
    }

    public interface IApplicationBarIconButton : IApplicationBarMenuItem
    {
        Uri IconUri { get; set; }
    }

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        bool IsMenuEnabled { get; set; }
        double Opacity { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    public class ApplicationBarMenuItem : IApplicationBarMenuItem
    {
        public ApplicationBarMenuItem() { IsEnabled = true; }
        public ApplicationBarMenuItem(string text) : this() { Text = text; }
        public string Text { get; set; }
        public bool IsEnabled { get; set; }
        public event EventHandler Click;
        internal void PerformClick() { if (IsEnabled && Click != null) Click(this, EventArgs.Empty); }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem, IApplicationBarIconButton
    {
        public ApplicationBarIconButton() { }
        public ApplicationBarIconButton(Uri iconUri) { IconUri = iconUri; }
        public Uri IconUri { get; set; }
    }

    public class ApplicationBar : IApplicationBar
    {
        public ApplicationBar() { IsVisible = true; IsMenuEnabled = true; Opacity = 1; }
        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        public double Opacity { get; set; }
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
    }

    public static class SystemTray
    {
        public static bool IsVisible { get; set; }
    }

    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }

    /// <summary>The app's lifetime: the phone raises these as it starts, leaves and closes the app.</summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; private set; }
        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
#pragma warning disable CS0067 // App.xaml joins them; the stand-in never sends the app to the background.
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
#pragma warning restore CS0067

        internal void RaiseLaunching() { if (Launching != null) Launching(this, new LaunchingEventArgs()); }
        internal void RaiseClosing() { if (Closing != null) Closing(this, new ClosingEventArgs()); }
    }

    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public int? Count { get; set; }
        public Uri BackgroundImage { get; set; }
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
    }

    /// <summary>A tile on the Start screen; the first is the app's own.</summary>
    public sealed class ShellTile
    {
        static readonly List<ShellTile> tiles = new List<ShellTile> { new ShellTile { NavigationUri = new Uri("/", UriKind.Relative) } };
        public Uri NavigationUri { get; private set; }
        public string Title { get; private set; }
        public string BackContent { get; private set; }
        public static IEnumerable<ShellTile> ActiveTiles { get { return tiles.ToList(); } }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            if (tiles.Any(t => t.NavigationUri.OriginalString == navigationUri.OriginalString))
                throw new InvalidOperationException("Tiles can only be created when the application is in the foreground");
            var tile = new ShellTile { NavigationUri = navigationUri };
            tiles.Add(tile);
            tile.Apply(initialData, "pinned");
        }

        public void Update(ShellTileData data) { Apply(data, "updated"); }

        public void Delete()
        {
            if (this == tiles[0]) throw new InvalidOperationException("The application tile cannot be deleted");
            tiles.Remove(this);
            Device.Say("[tile] unpinned " + NavigationUri);
        }

        void Apply(ShellTileData data, string what)
        {
            if (data.Title != null) Title = data.Title;
            var standard = data as StandardTileData;
            if (standard != null && standard.BackContent != null) BackContent = standard.BackContent;
            Device.Say("[tile] " + what + " " + NavigationUri + " Title " + Title + " Back " + BackContent);
        }

        internal static void Reset() { tiles.RemoveRange(1, tiles.Count - 1); }
    }

    public enum UpdateInterval { EveryHour, EveryDay, EveryWeek, EveryMonth }

    public class ShellTileSchedule
    {
        public ShellTileSchedule() { }
        public ShellTileSchedule(ShellTile tileId) { }
        public UpdateInterval Interval { get; set; }
        public DateTime StartTime { get; set; }
        public void Start() { Device.Say("[tile schedule] started"); }
        public void Stop() { Device.Say("[tile schedule] stopped"); }
    }
}
