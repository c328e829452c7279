// The start: does the phone's part and no more. It starts the app as the phone does, prints the
// page on the screen after each command and reads the user's commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using WindowsPhone;

static class Program
{
    const string Help = "commands: tap NAME|TEXT, hold NAME|TEXT, type NAME TEXT, pick NAME INDEX|TEXT, date NAME yyyy-MM-dd, time NAME HH:mm, back, setting Sait URL, ok, cancel, quit";

    static int Main()
    {
        Device.Asker = prompt => Next() ?? "cancel";
        Device.Start(() => new Сменщик.App());
        Print();
        string line;
        while (!Device.Closed && (line = Next()) != null)
        {
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            try { Do(line); }
            catch (Exception ex) { Console.WriteLine("[phone] " + ex.Message); }
            if (!Device.Closed) Print();
        }
        // quit, or the end of the input: the user leaves the app as the Start key does.
        if (!Device.Closed) Device.Leave();
        return 0;
    }

    /// <summary>The user's next line; blank lines and # comments are skipped.</summary>
    static string Next()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line != "" && !line.StartsWith("#")) return line;
        }
        return null;
    }

    static void Do(string line)
    {
        string[] w = line.Split(new[] { ' ' }, 2);
        string rest = w.Length > 1 ? w[1] : "";
        string[] two = rest.Split(new[] { ' ' }, 2);
        string arg = two.Length > 1 ? two[1] : "";
        switch (w[0])
        {
            case "tap": Device.Tap(rest); break;
            case "hold": Device.Hold(rest); break;
            case "type": Device.Type(two[0], arg); break;
            case "pick": Device.Pick(two[0], arg); break;
            case "date": Device.Date(two[0], DateTime.ParseExact(arg, "yyyy-MM-dd", CultureInfo.InvariantCulture)); break;
            case "time": Device.Time(two[0], TimeSpan.ParseExact(arg, "hh\\:mm", CultureInfo.InvariantCulture)); break;
            case "back": Device.Back(); break;
            case "setting":
                // Only the site's address: the app's other settings are made on its pages, behind its trial checks.
                if (two[0] == "Sait") Device.Setting(two[0], arg); else Console.WriteLine("[phone] only the site's address can be set: setting Sait URL");
                break;
            case "ok": case "cancel": Console.WriteLine("[phone] no question is open"); break;
            default: Console.WriteLine(Help); break;
        }
    }

    /// <summary>One line per visible control: type, name, what it shows; then the app bar.</summary>
    static void Print()
    {
        var page = Device.Page;
        if (page == null) return;
        Console.WriteLine("=== " + page.GetType().Name + " " + Device.Frame.Source);
        foreach (var o in Device.Visible(page))
        {
            string s = Describe(o);
            if (s != null) Console.WriteLine("  " + s);
        }
        foreach (var b in Device.AppBar(page))
            Console.WriteLine("  [app bar] " + b.Text + (b.IsEnabled ? "" : " (disabled)"));
    }

    static string Describe(object o)
    {
        var fe = o as FrameworkElement;
        if (fe == null) return null;
        string name = string.IsNullOrEmpty(fe.Name) ? "" : " " + fe.Name;
        string type = o.GetType().Name;
        string state = (o is Control && !((Control)o).IsEnabled) ? " (disabled)" : "";
        string colour = Colour(o);
        if (o is TextBlock) return ((TextBlock)o).Text == "" && colour == "" ? null : type + name + " \"" + ((TextBlock)o).Text + "\"" + colour;
        if (o is TextBox) return type + name + " \"" + ((TextBox)o).Text + "\"" + state;
        if (o is ToggleButton) return type + name + " \"" + ((ToggleButton)o).Content + "\" " + (((ToggleButton)o).IsChecked == true ? "[x]" : "[ ]") + state;
        if (o is Button) return type + name + (((Button)o).Content is string ? " \"" + ((Button)o).Content + "\"" : "") + state;
        if (o is DateTimePickerBase) return type + name + " " + ((DateTimePickerBase)o).ValueString + state;
        if (o is ListPicker)
        {
            var p = (ListPicker)o;
            return type + name + " [" + string.Join(" | ", p.Items.Cast<object>()) + "] selected: " + p.SelectedItem + state;
        }
        if (o is ListBox)
        {
            var l = (ListBox)o;
            var strings = l.Items.Cast<object>().Where(i => !(i is UIElement)).ToList();
            return type + name + (l.ItemTemplate == null && strings.Count > 0 ? " [" + string.Join(" | ", strings) + "]" : "") + (l.SelectedIndex >= 0 ? " selected: " + l.SelectedIndex : "");
        }
        if (o is PivotItem || o is PanoramaItem) return "-- " + Device.Text(o) + " --";
        if (o is ProgressBar) return type + name;
        if (colour != "") return type + name + colour;
        if (fe.Name == "") return null;
        return o is Panel || o is ContentControl || o is ItemsControl || o is WebBrowser ? type + name + (o is WebBrowser ? " " + ((WebBrowser)o).Source : "") : null;
    }

    static string Colour(object o)
    {
        Brush b = o is Panel ? ((Panel)o).Background : o is Border ? ((Border)o).Background : o is Shape ? ((Shape)o).Fill
            : o is TextBlock ? ((TextBlock)o).Foreground : null;
        var solid = b as SolidColorBrush;
        return solid == null ? "" : " " + (o is TextBlock ? "colour " : "background ") + solid.Color;
    }
}
