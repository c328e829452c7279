/*
 * Fills two stack panels on the NewGrafik page with read-only text rows. SvodkaBrigadi lists the
 * entries of BrigadaObhodNazvanie in stackPanel11, but only while ProkrutkaBrigadGalochka is set.
 * SvodkaVichodnie lists one resource string in stackPanel13 for each checked box among checkBox3
 * to checkBox9. Each method clears its panel before adding rows, so calling it again rebuilds the
 * list instead of appending duplicates.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;

namespace Сменщик
{
    public partial class NewGrafik : PhoneApplicationPage
    {
        /// <summary>
        /// Ten lowercase color names, held once for the whole type because the field is static.
        /// </summary>
        private static readonly String[] AccentColors 
            = new String[] { "magenta", "purple", "teal", "lime", "brown", "pink", "orange", "blue", "red", "green" };

        /// <summary>
        /// Adds one row per index from 0 to KolBrigad - 1. BrigadaObhodNazvanie must hold at least
        /// KolBrigad entries, because each index is read directly, and a null entry would throw on
        /// ToString.
        /// </summary>
        private void SvodkaBrigadi()
        {
            // When the flag is false, nothing is touched and stackPanel11 keeps whatever rows it
            // already had.
            if (ProkrutkaBrigadGalochka)
            {
                stackPanel11.Children.Clear();
                // A KolBrigad of zero or less leaves the panel empty after the clear.
                for (int i = 0; i < KolBrigad; i++)
                {
                    // Each row is a horizontal StackPanel holding one wrapping TextBlock, the same
                    // shape that SvodkaVichodnie uses.
                    StackPanel sp1 = new StackPanel();
                    sp1.Orientation = Orientation.Horizontal;
                    TextBlock txt1 = new TextBlock();
                    txt1.Text = BrigadaObhodNazvanie[i].ToString();
                    txt1.TextWrapping = TextWrapping.Wrap;
                    sp1.Children.Add(txt1);
                    stackPanel11.Children.Add(sp1);
                }
            }
        }

        /// <summary>
        /// Unlike SvodkaBrigadi, this method clears unconditionally, so with no boxes checked
        /// stackPanel13 ends up empty. Rows always follow the fixed order checkBox3 through
        /// checkBox9, whatever order the boxes were ticked in.
        /// </summary>
        private void SvodkaVichodnie()
        {
            stackPanel13.Children.Clear();
            // IsChecked is a nullable bool, so comparing it with true treats both false and null
            // (indeterminate) as unchecked.
            if (checkBox3.IsChecked == true) // понедельник
            {
                StackPanel sp1 = new StackPanel();
                sp1.Orientation = Orientation.Horizontal;
                TextBlock txt1 = new TextBlock();
                txt1.Text = AppResources.понедельник;
                txt1.TextWrapping = TextWrapping.Wrap;
                sp1.Children.Add(txt1);
                stackPanel13.Children.Add(sp1);
            }
            if (checkBox4.IsChecked == true) // вторник
            {
                StackPanel sp1 = new StackPanel();
                sp1.Orientation = Orientation.Horizontal;
                TextBlock txt1 = new TextBlock();
                txt1.Text = AppResources.вторник;
                txt1.TextWrapping = TextWrapping.Wrap;
                sp1.Children.Add(txt1);
                stackPanel13.Children.Add(sp1);
            }
            if (checkBox5.IsChecked == true) // среда
            {
                StackPanel sp1 = new StackPanel();
                sp1.Orientation = Orientation.Horizontal;
                TextBlock txt1 = new TextBlock();
                txt1.Text = AppResources.среда;
                txt1.TextWrapping = TextWrapping.Wrap;
                sp1.Children.Add(txt1);
                stackPanel13.Children.Add(sp1);
            }
            if (checkBox6.IsChecked == true) // четверг
            {
                StackPanel sp1 = new StackPanel();
                sp1.Orientation = Orientation.Horizontal;
                TextBlock txt1 = new TextBlock();
                txt1.Text = AppResources.четверг;
                txt1.TextWrapping = TextWrapping.Wrap;
                sp1.Children.Add(txt1);
                stackPanel13.Children.Add(sp1);
            }
            if (checkBox7.IsChecked == true) // пятница
            {
                StackPanel sp1 = new StackPanel();
                sp1.Orientation = Orientation.Horizontal;
                TextBlock txt1 = new TextBlock();
                txt1.Text = AppResources.пятница;
                txt1.TextWrapping = TextWrapping.Wrap;
                sp1.Children.Add(txt1);
                stackPanel13.Children.Add(sp1);
            }
            if (checkBox8.IsChecked == true) // суббота
            {
                StackPanel sp1 = new StackPanel();
                sp1.Orientation = Orientation.Horizontal;
                TextBlock txt1 = new TextBlock();
                txt1.Text = AppResources.суббота;
                txt1.TextWrapping = TextWrapping.Wrap;
                sp1.Children.Add(txt1);
                stackPanel13.Children.Add(sp1);
            }
            if (checkBox9.IsChecked == true) // воскресенье
            {
                StackPanel sp1 = new StackPanel();
                sp1.Orientation = Orientation.Horizontal;
                TextBlock txt1 = new TextBlock();
                txt1.Text = AppResources.воскресенье;
                txt1.TextWrapping = TextWrapping.Wrap;
                sp1.Children.Add(txt1);
                stackPanel13.Children.Add(sp1);
            }
        }
    }
}
