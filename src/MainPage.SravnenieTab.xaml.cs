/*
 * Runs the comparison tab: a date picker, step buttons, a list of up to five picked items, a clear
 * button and a tap on the panel. Date changes are stored in VremiaSravnenie, shown through myDTFI
 * and redrawn by VivodSravnenie when the list is non-empty. The step buttons only set
 * datePicker3.Value, so redrawing happens through datePicker3_ValueChanged.
 */
#region

using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Linq;

#endregion

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {

        private void datePicker3_ValueChanged(object sender, DateTimeValueChangedEventArgs e)
        {
            // Value.Value needs the picker to hold a date.
            VremiaSravnenie = datePicker3.Value.Value;
            datePicker3.ValueStringFormat = VremiaSravnenie.ToString("dd MMMM yyyy", myDTFI);
            if (SmenschikiSravnenie.Length != 0)
                VivodSravnenie();

        }

        private void button5_Click(object sender, RoutedEventArgs e)
        {
            // 0 steps by a week, 1 by a day; other values leave the date unchanged.
            if (SchetchikNazatiiSravnenieOstatok == 0)
            {
                datePicker3.Value = datePicker3.Value.Value.AddDays(-7d);
            }
            else
                if (SchetchikNazatiiSravnenieOstatok == 1)
                    datePicker3.Value = datePicker3.Value.Value.AddDays(-1d);
        }

        private void button6_Click(object sender, RoutedEventArgs e)
        {
            if (SchetchikNazatiiSravnenieOstatok == 0)
                datePicker3.Value = datePicker3.Value.Value.AddDays(7d);
            else
                if (SchetchikNazatiiSravnenieOstatok == 1)
                    datePicker3.Value = datePicker3.Value.Value.AddDays(1d);
        }

        private void button7_Click(object sender, RoutedEventArgs e)
        {
            // Needs a selection and fewer than five entries, so the list never exceeds five.
            if (listPicker3.SelectedIndex != -1 && SmenschikiSravnenie.Length < 5)
            {

                // Grows by one, e.g. two entries give a three-slot copy, with the selected item
                // placed at index 2 before copying back.
                String[] SmenschikiSravnenieTemporarie = new string[(SmenschikiSravnenie.Count<string>()) + 1];
                for (int i = 0; i < SmenschikiSravnenie.Length; i++)
                {
                    SmenschikiSravnenieTemporarie[i] = SmenschikiSravnenie[i];
                }
                SmenschikiSravnenieTemporarie[SmenschikiSravnenieTemporarie.Length - 1] = listPicker3.SelectedItem.ToString();
                SmenschikiSravnenie = new String[SmenschikiSravnenieTemporarie.Length];

                for (int i = 0; i < SmenschikiSravnenie.Length; i++)
                {
                    SmenschikiSravnenie[i] = SmenschikiSravnenieTemporarie[i];
                }
                VivodSravnenie();
            }
        }

        private void button8_Click(object sender, RoutedEventArgs e)
        {
            // An empty list makes date changes skip the redraw.
            SmenschikiSravnenie = new String[0];
            Sravnenie.Children.Clear();
        }



        private void Sravnenie_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            if (listPicker3.SelectedIndex != -1)
            {
                // Each tap raises the counter before redrawing, and only while an item is
                // selected.
                SchetchikNazatiiSravnenie++;
                VivodSravnenie();
            }
        }
    }
}
