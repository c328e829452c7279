/*
 * Saves the form for one shift into the page's parallel per-shift arrays when the save button is
 * pressed. The slot written is SchetchikSmen - 1, a counter shared with the rest of the page. The
 * main start and end times are checked and stored first. Then each of nine variants (Monday to
 * Sunday, the day before a holiday and the holiday) is either checked and stored or cleared. A
 * failed check shows a message and returns before the counter moves, so the next press writes the
 * same slot again; after a full pass the counter advances and the page scrolls back to the top.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;

namespace Сменщик
{
    public partial class NewGrafik : PhoneApplicationPage
    {
        /// <summary>
        /// Runs top to bottom with one early return per check; values written before a failing
        /// check stay in the slot, and the next successful press overwrites them.
        /// </summary>
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            
            // A comparison of the two nullable times is false if either picker is empty. Ticking
            // checkBox1 or checkBox2 skips the comparison, so a span such as 22:00 to 06:00 is
            // accepted only when one of them is ticked.
            if (timePicker1.Value < timePicker2.Value || checkBox1.IsChecked == true || checkBox2.IsChecked == true)
            {
            // SchetchikSmen is one-based: with the counter at 1 every array below is written at
            // index 0. After a successful save it becomes 2, so the next shift lands at index 1.
            SmenaObhodNazvanie[SchetchikSmen - 1] = textBox2.Text;
            // The pattern captures only the first character of the text, and only if it is a
            // letter, digit or underscore.
            Regex smKratk = new Regex(@"^(?<SmenaObhodKratkoe>\w{1})");            
            // The selected item is read through ToString, so its text form is what counts: an item
            // whose text is "Night" stores "N".
            SmenaObhodKratkoe[SchetchikSmen - 1] = smKratk.Match(listPicker4.SelectedItem.ToString()).Result("${SmenaObhodKratkoe}");
            // The position in listPicker5 is stored as a one-based string, so the third entry
            // (index 2) is saved as "3".
            SmenaObhodSvet[SchetchikSmen - 1] = (listPicker5.SelectedIndex + 1).ToString();
            // Times are kept as strings in the "t" short time pattern of the provider in my_en_US
            // rather than the current culture, so the stored text does not depend on the phone's
            // language setting.
            SmenaObhodNachalo[SchetchikSmen - 1] = timePicker1.Value.Value.ToString("t", my_en_US);
            SmenaObhodKonets[SchetchikSmen - 1] = timePicker2.Value.Value.ToString("t", my_en_US);
            // The two ticks are stored with the times; they are also what let the check above pass
            // when the start is not before the end.
            SmenaObhodNachaloGalochka[SchetchikSmen - 1] = checkBox1.IsChecked.Value;
            SmenaObhodKonetsGalochka[SchetchikSmen - 1] = checkBox2.IsChecked.Value;
            }//if(timePicker1.Value<timePicker2.Value)
            else
            {
                // Nothing after this runs for this press: the counter stays put and no day variant
                // is written or cleared.
                MessageBox.Show(AppResources.Время_начала_смены_больше_времени_конца_смены , AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }
            //заполнение понедельника
            if ((checkBox11.IsChecked == true) && (checkBox10.IsChecked == true))
            {
                // The same rule as for the main times, with checkBox12 and checkBox13 skipping the
                // comparison. This block is reached only when Monday's box checkBox11 and
                // checkBox10 are both ticked.
                if (timePicker3.Value < timePicker4.Value || checkBox12.IsChecked == true || checkBox13.IsChecked == true)
                {
                // Uses the same format and provider as the main times, so Monday strings have the
                // same form as the main ones.
                SmenaPonedelnikObhodNachalo[SchetchikSmen - 1] = timePicker3.Value.Value.ToString("t", my_en_US);
                SmenaPonedelnikObhodKonets[SchetchikSmen - 1] = timePicker4.Value.Value.ToString("t", my_en_US);
                SmenaPonedelnikObhodNachaloGalochka[SchetchikSmen - 1] = checkBox12.IsChecked.Value;
                SmenaPonedelnikObhodKonetsGalochka[SchetchikSmen - 1] = checkBox13.IsChecked.Value;
                }//if(timePicker3.Value<timePicker4.Value)
                else
                {
                    MessageBox.Show(AppResources.Время_начала_смены_больше_времени_конца_смены_в_понедельник, AppResources.Ошибка, MessageBoxButton.OK);
                    // Returning here leaves the main fields written above already in this slot,
                    // but the counter does not move.
                    return;
                }
            }//понедельник заполнен
            else
            {
                // The slot may still hold Monday values from an earlier press that failed a later
                // check, so clearing to null and false removes them. When checkBox10 is unticked,
                // this branch runs for all nine variants, whatever their own boxes say.
                SmenaPonedelnikObhodNachalo[SchetchikSmen - 1] = null;
                SmenaPonedelnikObhodKonets[SchetchikSmen - 1] = null;
                SmenaPonedelnikObhodNachaloGalochka[SchetchikSmen - 1] = false;
                SmenaPonedelnikObhodKonetsGalochka[SchetchikSmen - 1] = false;
            }
            //заполнение вторника
            if ((checkBox14.IsChecked == true) && (checkBox10.IsChecked == true))
            {
                // Tuesday follows the Monday pattern: checkBox14 together with checkBox10 opens
                // the block, and checkBox15 or checkBox16 skips the time comparison.
                if (timePicker5.Value < timePicker6.Value || checkBox15.IsChecked == true || checkBox16.IsChecked == true)
                {
                SmenaVtornikObhodNachalo[SchetchikSmen - 1] = timePicker5.Value.Value.ToString("t", my_en_US);
                SmenaVtornikObhodKonets[SchetchikSmen - 1] = timePicker6.Value.Value.ToString("t", my_en_US);
                SmenaVtornikObhodNachaloGalochka[SchetchikSmen - 1] = checkBox15.IsChecked.Value;
                SmenaVtornikObhodKonetsGalochka[SchetchikSmen - 1] = checkBox16.IsChecked.Value;
                }//if(timePicker5.Value<timePicker6.Value)
                else
                {
                    MessageBox.Show(AppResources.Время_начала_смены_больше_времени_конца_смены_во_вторник, AppResources.Ошибка, MessageBoxButton.OK);
                    // A Tuesday failure returns after Monday has already been stored or cleared
                    // for this slot.
                    return;
                }
            }//вторник заполнен
            else
            {
                SmenaVtornikObhodNachalo[SchetchikSmen - 1] = null;
                SmenaVtornikObhodKonets[SchetchikSmen - 1] = null;
                SmenaVtornikObhodNachaloGalochka[SchetchikSmen - 1] = false;
                SmenaVtornikObhodKonetsGalochka[SchetchikSmen - 1] = false;
            }
            //заполнение среды
            if ((checkBox17.IsChecked == true) && (checkBox10.IsChecked == true))
            {
                // Wednesday uses timePicker7 and timePicker8, with checkBox17 as its own box and
                // checkBox18 and checkBox19 as the ticks that skip the comparison.
                if (timePicker7.Value < timePicker8.Value || checkBox18.IsChecked == true || checkBox19.IsChecked == true)
                {
                SmenaSredaObhodNachalo[SchetchikSmen - 1] = timePicker7.Value.Value.ToString("t", my_en_US);
                SmenaSredaObhodKonets[SchetchikSmen - 1] = timePicker8.Value.Value.ToString("t", my_en_US);
                SmenaSredaObhodNachaloGalochka[SchetchikSmen - 1] = checkBox18.IsChecked.Value;
                SmenaSredaObhodKonetsGalochka[SchetchikSmen - 1] = checkBox19.IsChecked.Value;
                }//if(timePicker7.Value<timePicker8.Value)
                else
                {
                    MessageBox.Show(AppResources.Время_начала_смены_больше_времени_конца_смены_в_среду, AppResources.Ошибка, MessageBoxButton.OK);
                    return;
                }
            }//среда заполнен
            else
            {
                SmenaSredaObhodNachalo[SchetchikSmen - 1] = null;
                SmenaSredaObhodKonets[SchetchikSmen - 1] = null;
                SmenaSredaObhodNachaloGalochka[SchetchikSmen - 1] = false;
                SmenaSredaObhodKonetsGalochka[SchetchikSmen - 1] = false;
            }

            //заполнение четверга
            if ((checkBox20.IsChecked == true) && (checkBox10.IsChecked == true))
            {
                // Thursday uses timePicker9 and timePicker10, checkBox20 as its own box, and
                // checkBox21 and checkBox22 as the ticks that skip the comparison.
                if (timePicker9.Value < timePicker10.Value || checkBox21.IsChecked == true || checkBox22.IsChecked == true)
                {
                SmenaChetvergObhodNachalo[SchetchikSmen - 1] = timePicker9.Value.Value.ToString("t", my_en_US);
                SmenaChetvergObhodKonets[SchetchikSmen - 1] = timePicker10.Value.Value.ToString("t", my_en_US);
                SmenaChetvergObhodNachaloGalochka[SchetchikSmen - 1] = checkBox21.IsChecked.Value;
                SmenaChetvergObhodKonetsGalochka[SchetchikSmen - 1] = checkBox22.IsChecked.Value;
                }//if(timePicker9.Value<timePicker10.Value)
                else
                {
                    MessageBox.Show(AppResources.Время_начала_смены_больше_времени_конца_смены_в_четверг, AppResources.Ошибка, MessageBoxButton.OK);
                    return;
                }
            }//четверг заполнен
            else
            {
                SmenaChetvergObhodNachalo[SchetchikSmen - 1] = null;
                SmenaChetvergObhodKonets[SchetchikSmen - 1] = null;
                SmenaChetvergObhodNachaloGalochka[SchetchikSmen - 1] = false;
                SmenaChetvergObhodKonetsGalochka[SchetchikSmen - 1] = false;
            }
            
            //заполнение пятницы
            if ((checkBox23.IsChecked == true) && (checkBox10.IsChecked == true))
            {
                // Friday uses timePicker11 and timePicker12, checkBox23 as its own box, and
                // checkBox24 and checkBox25 as the ticks that skip the comparison.
                if (timePicker11.Value < timePicker12.Value || checkBox24.IsChecked == true || checkBox25.IsChecked == true)
                {
                SmenaPiatnisaObhodNachalo[SchetchikSmen - 1] = timePicker11.Value.Value.ToString("t", my_en_US);
                SmenaPiatnisaObhodKonets[SchetchikSmen - 1] = timePicker12.Value.Value.ToString("t", my_en_US);
                SmenaPiatnisaObhodNachaloGalochka[SchetchikSmen - 1] = checkBox24.IsChecked.Value;
                SmenaPiatnisaObhodKonetsGalochka[SchetchikSmen - 1] = checkBox25.IsChecked.Value;
                }//if(timePicker11.Value<timePicker12.Value)
                else
                {
                    MessageBox.Show(AppResources.Время_начала_смены_больше_времени_конца_смены_в_пятницу, AppResources.Ошибка, MessageBoxButton.OK);
                    return;
                }
            }//пятница заполнен
            else
            {
                SmenaPiatnisaObhodNachalo[SchetchikSmen - 1] = null;
                SmenaPiatnisaObhodKonets[SchetchikSmen - 1] = null;
                SmenaPiatnisaObhodNachaloGalochka[SchetchikSmen - 1] = false;
                SmenaPiatnisaObhodKonetsGalochka[SchetchikSmen - 1] = false;
            }

            //заполнение субботы
            if ((checkBox26.IsChecked == true) && (checkBox10.IsChecked == true))
            {
                // Saturday uses timePicker13 and timePicker14, checkBox26 as its own box, and
                // checkBox27 and checkBox28 as the ticks that skip the comparison.
                if (timePicker13.Value < timePicker14.Value || checkBox27.IsChecked == true || checkBox28.IsChecked == true)
                {
                SmenaSubbotaObhodNachalo[SchetchikSmen - 1] = timePicker13.Value.Value.ToString("t", my_en_US);
                SmenaSubbotaObhodKonets[SchetchikSmen - 1] = timePicker14.Value.Value.ToString("t", my_en_US);
                SmenaSubbotaObhodNachaloGalochka[SchetchikSmen - 1] = checkBox27.IsChecked.Value;
                SmenaSubbotaObhodKonetsGalochka[SchetchikSmen - 1] = checkBox28.IsChecked.Value;
                }//if(timePicker13.Value<timePicker14.Value)
                else
                {
                    MessageBox.Show(AppResources.Время_начала_смены_больше_времени_конца_смены_в_субботу, AppResources.Ошибка, MessageBoxButton.OK);
                    return;
                }
            }//суббота заполнен
            else
            {
                SmenaSubbotaObhodNachalo[SchetchikSmen - 1] = null;
                SmenaSubbotaObhodKonets[SchetchikSmen - 1] = null;
                SmenaSubbotaObhodNachaloGalochka[SchetchikSmen - 1] = false;
                SmenaSubbotaObhodKonetsGalochka[SchetchikSmen - 1] = false;
            }

            //заполнение воскресенья
            if ((checkBox29.IsChecked == true) && (checkBox10.IsChecked == true))
            {
                // Sunday uses timePicker15 and timePicker16, checkBox29 as its own box, and
                // checkBox30 and checkBox31 as the ticks that skip the comparison.
                if (timePicker15.Value < timePicker16.Value || checkBox30.IsChecked == true || checkBox31.IsChecked == true)
                {
                SmenaVoskresenieObhodNachalo[SchetchikSmen - 1] = timePicker15.Value.Value.ToString("t", my_en_US);
                SmenaVoskresenieObhodKonets[SchetchikSmen - 1] = timePicker16.Value.Value.ToString("t", my_en_US);
                SmenaVoskresenieObhodNachaloGalochka[SchetchikSmen - 1] = checkBox30.IsChecked.Value;
                SmenaVoskresenieObhodKonetsGalochka[SchetchikSmen - 1] = checkBox31.IsChecked.Value;
                }//if(timePicker15.Value<timePicker16.Value)
                else
                {
                    MessageBox.Show(AppResources.Время_начала_смены_больше_времени_конца_смены_в_воскресенье, AppResources.Ошибка, MessageBoxButton.OK);
                    return;
                }
            }//воскресенье заполнен
            else
            {
                SmenaVoskresenieObhodNachalo[SchetchikSmen - 1] = null;
                SmenaVoskresenieObhodKonets[SchetchikSmen - 1] = null;
                SmenaVoskresenieObhodNachaloGalochka[SchetchikSmen - 1] = false;
                SmenaVoskresenieObhodKonetsGalochka[SchetchikSmen - 1] = false;
            }

            //заполнение предпраздничного дня
            if ((checkBox32.IsChecked == true) && (checkBox10.IsChecked == true))
            {
                // The day before a holiday is handled like the weekdays, with timePicker17 and
                // timePicker18, checkBox32 as its own box, and checkBox33 and checkBox34 as the
                // ticks that skip the comparison.
                if (timePicker17.Value < timePicker18.Value || checkBox33.IsChecked == true || checkBox34.IsChecked == true)
                {
                SmenaPredprazdnikObhodNachalo[SchetchikSmen - 1] = timePicker17.Value.Value.ToString("t", my_en_US);
                SmenaPredprazdnikObhodKonets[SchetchikSmen - 1] = timePicker18.Value.Value.ToString("t", my_en_US);
                SmenaPredprazdnikObhodNachaloGalochka[SchetchikSmen - 1] = checkBox33.IsChecked.Value;
                SmenaPredprazdnikObhodKonetsGalochka[SchetchikSmen - 1] = checkBox34.IsChecked.Value;
                }//if(timePicker17.Value<timePicker18.Value)
                else
                {
                    MessageBox.Show(AppResources.Время_начала_смены_больше_времени_конца_смены_в_предпраздничный_день, AppResources.Ошибка, MessageBoxButton.OK);
                    return;
                }
            }//предпраздничный заполнен
            else
            {
                SmenaPredprazdnikObhodNachalo[SchetchikSmen - 1] = null;
                SmenaPredprazdnikObhodKonets[SchetchikSmen - 1] = null;
                SmenaPredprazdnikObhodNachaloGalochka[SchetchikSmen - 1] = false;
                SmenaPredprazdnikObhodKonetsGalochka[SchetchikSmen - 1] = false;
            }

            //заполнение праздничного
            if ((checkBox35.IsChecked == true) && (checkBox10.IsChecked == true))
            {
                // The holiday variant is the last check; timePicker19 and timePicker20 are
                // compared unless checkBox36 or checkBox37 is ticked, and checkBox35 with
                // checkBox10 opens the block.
                if (timePicker19.Value < timePicker20.Value || checkBox36.IsChecked == true || checkBox37.IsChecked == true)
                {
                SmenaPrazdnikObhodNachalo[SchetchikSmen - 1] = timePicker19.Value.Value.ToString("t", my_en_US);
                SmenaPrazdnikObhodKonets[SchetchikSmen - 1] = timePicker20.Value.Value.ToString("t", my_en_US);
                SmenaPrazdnikObhodNachaloGalochka[SchetchikSmen - 1] = checkBox36.IsChecked.Value;
                SmenaPrazdnikObhodKonetsGalochka[SchetchikSmen - 1] = checkBox37.IsChecked.Value;
                }//if(timePicker19.Value<timePicker20.Value)
                else
                {
                    MessageBox.Show(AppResources.Время_начала_смены_больше_времени_конца_смены_в_праздничный_день, AppResources.Ошибка, MessageBoxButton.OK);
                    return;
                }
            }//праздничный заполнен
            else
            {
                // Cleared in the same way as the other variants, so after a full pass each of the
                // nine is either freshly stored or null and false for this slot.
                SmenaPrazdnikObhodNachalo[SchetchikSmen - 1] = null;
                SmenaPrazdnikObhodKonets[SchetchikSmen - 1] = null;
                SmenaPrazdnikObhodNachaloGalochka[SchetchikSmen - 1] = false;
                SmenaPrazdnikObhodKonetsGalochka[SchetchikSmen - 1] = false;
            }

            //переход к следующей смене
            SchetchikSmen++;
            
            // The counter was advanced on the line above, so this call runs with it already
            // pointing past the slot just saved.
            ProkrutkaSmen(1);
            // Moves ScrollViewer1 back to offset 0, so the form is shown from its top for the next
            // shift.
            ScrollViewer1.ScrollToVerticalOffset(0);
            
        }
        
        
    }


}
