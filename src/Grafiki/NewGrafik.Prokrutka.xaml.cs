/*
 * Runs a step-by-step entry wizard on the new-schedule page, one shift or one crew at a time. Each
 * Prokrutka method is called with 0 to reset its counter to 1 and lock its name box, and with 1 to
 * show the current item. Once the counter passes its total (KolSmen or KolBrigad), the method
 * hides that section's grid, sets its done flag and calls the matching summary method. For crews,
 * button4 saves the typed name and advances the counter before calling ProkrutkaBrigad(1) again.
 * The shift step also unlocks the check boxes that apply only to the first or last shift.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;


namespace Сменщик
{
    public partial class NewGrafik : PhoneApplicationPage
    {
        /// <summary>
        /// The final branch does not test the mode, so any non-zero call made after the counter has
        /// passed KolSmen ends the shift stage.
        /// </summary>
        private void ProkrutkaSmen(int NachaloVvodaSmen)
        {
            if (NachaloVvodaSmen == 0)
            {
                textBox2.Text = "";
                SchetchikSmen = 1;
                // The shift name box stays locked until a shift is shown, as the crew reset does
                // for its own box.
                this.textBox2.IsEnabled = false;
                
            }
            else if (NachaloVvodaSmen == 1 & SchetchikSmen <= KolSmen)
            {
                // Shift names default to the resource label plus the number, and the user may
                // overwrite the default in textBox2.
                textBlock4.Text = AppResources.смена_номер + " " + SchetchikSmen.ToString();
                textBox2.IsEnabled = true;
                textBox2.Text = AppResources.смена_номер + " " + SchetchikSmen.ToString(); 
                listPicker4.IsEnabled = true;
                listPicker5.IsEnabled = true;
                timePicker1.IsEnabled = true;
                timePicker2.IsEnabled = true;
                button3.Content = AppResources.следующая_смена;
                // The new shift's start time defaults to the end time still held in timePicker2
                // from the previous shift, so consecutive shifts follow on without a gap.
                timePicker1.Value = timePicker2.Value;
                // Every per-shift box is cleared so choices made for the previous shift do not
                // carry over.
                checkBox1.IsChecked = false;
                checkBox2.IsChecked = false;
                checkBox12.IsChecked = false;
                checkBox13.IsChecked = false;
                checkBox15.IsChecked = false;
                checkBox16.IsChecked = false;
                checkBox18.IsChecked = false;
                checkBox19.IsChecked = false;
                checkBox21.IsChecked = false;
                checkBox22.IsChecked = false;
                checkBox24.IsChecked = false;
                checkBox25.IsChecked = false;
                checkBox27.IsChecked = false;
                checkBox28.IsChecked = false;
                checkBox30.IsChecked = false; 
                checkBox31.IsChecked = false;
                checkBox33.IsChecked = false;
                checkBox34.IsChecked = false;
                checkBox36.IsChecked = false;
                checkBox37.IsChecked = false;
                // Boxes 1, 12, 15 … 36 apply only to the first shift. Each of 12 to 36 is unlocked
                // only when its paired option box (11, 14 … 35) is checked. Any later shift locks
                // the whole set.
                if (SchetchikSmen == 1)
                {
                    checkBox1.IsEnabled = true;
                    if (checkBox11.IsChecked == true) checkBox12.IsEnabled = true;
                    if (checkBox14.IsChecked == true) checkBox15.IsEnabled = true;
                    if (checkBox17.IsChecked == true) checkBox18.IsEnabled = true;
                    if (checkBox20.IsChecked == true) checkBox21.IsEnabled = true;
                    if (checkBox23.IsChecked == true) checkBox24.IsEnabled = true;
                    if (checkBox26.IsChecked == true) checkBox27.IsEnabled = true;
                    if (checkBox29.IsChecked == true) checkBox30.IsEnabled = true;
                    if (checkBox32.IsChecked == true) checkBox33.IsEnabled = true;
                    if (checkBox35.IsChecked == true) checkBox36.IsEnabled = true;
                }
                else
                {
                    checkBox1.IsEnabled = false;
                    checkBox12.IsEnabled = false;
                    checkBox15.IsEnabled = false;
                    checkBox18.IsEnabled = false;
                    checkBox21.IsEnabled = false;
                    checkBox24.IsEnabled = false;
                    checkBox27.IsEnabled = false;
                    checkBox30.IsEnabled = false;
                    checkBox33.IsEnabled = false;
                    checkBox36.IsEnabled = false;
                }
                // This mirrors the first-shift block with boxes 2, 13 … 37. For example, with
                // KolSmen = 3, shift 1 unlocks the first set, shift 2 locks both sets and shift 3
                // unlocks the last set. With KolSmen = 1, both sets unlock on the same step.
                if (SchetchikSmen == KolSmen)
                {
                    checkBox2.IsEnabled = true;
                    if (checkBox11.IsChecked == true) checkBox13.IsEnabled = true;
                    if (checkBox14.IsChecked == true) checkBox16.IsEnabled = true;
                    if (checkBox17.IsChecked == true) checkBox19.IsEnabled = true;
                    if (checkBox20.IsChecked == true) checkBox22.IsEnabled = true;
                    if (checkBox23.IsChecked == true) checkBox25.IsEnabled = true;
                    if (checkBox26.IsChecked == true) checkBox28.IsEnabled = true;
                    if (checkBox29.IsChecked == true) checkBox31.IsEnabled = true;
                    if (checkBox32.IsChecked == true) checkBox34.IsEnabled = true;
                    if (checkBox35.IsChecked == true) checkBox37.IsEnabled = true;
                    // This replaces the next-shift caption set above, so the last step reads as
                    // finishing.
                    button3.Content = AppResources.Готово;
                }
                else
                {
                    checkBox2.IsEnabled = false;
                    checkBox13.IsEnabled = false;
                    checkBox16.IsEnabled = false;
                    checkBox19.IsEnabled = false;
                    checkBox22.IsEnabled = false;
                    checkBox25.IsEnabled = false;
                    checkBox28.IsEnabled = false;
                    checkBox31.IsEnabled = false;
                    checkBox34.IsEnabled = false;
                    checkBox37.IsEnabled = false;
                }
                button3.IsEnabled = true;
            }
            else if (SchetchikSmen > KolSmen)
            {
                GridSmeni.Visibility = Visibility.Collapsed;
                // The flag is set before SvodkaSmeni runs, so the summary already sees the shift
                // stage as complete.
                ProkrutkaSmenGalochka = true;
                SvodkaSmeni();
            }
        }

        private void button4_Click(object sender, RoutedEventArgs e)
        {
            // The counter is 1-based, hence the index is SchetchikBrigad - 1. With KolBrigad = 2,
            // the first click stores at 0 and moves to crew 2. The second click stores at 1, and
            // the counter becomes 3, so ProkrutkaBrigad(1) closes the crew stage.
            BrigadaObhodNazvanie[SchetchikBrigad - 1] = textBox3.Text;
            SchetchikBrigad++;

            ProkrutkaBrigad(1);
        }

        private void ProkrutkaBrigad(int NachaloVvodaBrigad)
        {
            if (NachaloVvodaBrigad == 0)
            {
                SchetchikBrigad = 1;
                textBox3.Text = "";
                textBox3.IsEnabled = false;
                // The button is locked along with the box, so no name can be stored before the
                // first crew is shown.
                button4.IsEnabled = false;
            }
            else if (NachaloVvodaBrigad == 1 & SchetchikBrigad <= KolBrigad)
            {
                textBlock6.Text = AppResources.бригада_номер + " " + SchetchikBrigad.ToString();
                textBox3.IsEnabled = true;
                textBox3.Text = AppResources.бригада_номер + " " + SchetchikBrigad.ToString();
                button4.Content = AppResources.следующая_бригада;
                button4.IsEnabled = true;
                // The last crew's button reads Готово instead of the next-crew caption set just
                // above.
                if (SchetchikBrigad == KolBrigad) button4.Content = AppResources.Готово;
            }
            else if (SchetchikBrigad > KolBrigad)
            {
                // After the grid is hidden, the done flag is set before SvodkaBrigadi runs,
                // matching the shift stage.
                GridBrigadi.Visibility = Visibility.Collapsed;
                ProkrutkaBrigadGalochka = true;
                SvodkaBrigadi();
            }
        }
    }
}
