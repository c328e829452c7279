/*
 * Keeps the day rows of the schedule form consistent as the user ticks boxes. Each day row has a
 * main check box: ticking it turns on the row's two time pickers and, depending on the shared
 * counters SchetchikSmen and KolSmen, its two flag check boxes; clearing it turns all four off. A
 * second group of check boxes, checkBox3 to checkBox9, each locks or unlocks one row's main box.
 * Every toggle in that group then calls SvodkaSmeni and SvodkaVichodnie in that order.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Ink;
using System.IO.IsolatedStorage;
using System.Windows.Controls.Primitives;


using System.Windows.Media.Animation;


using System.Windows.Resources;

namespace Сменщик
{
    public partial class NewGrafik : PhoneApplicationPage
    {
        /// <summary>
        /// Clearing a row's main box only disables its controls. It leaves their IsChecked states
        /// and picker values untouched, so re-ticking the row brings back the earlier entries.
        /// </summary>
        private void checkBox14_Unchecked(object sender, RoutedEventArgs e)
        {
            

            timePicker5.IsEnabled = false;
            checkBox15.IsEnabled = false;
            timePicker6.IsEnabled = false;
            checkBox16.IsEnabled = false;

        }

        /// <summary>
        /// Ticking the row always enables both time pickers, but each flag box has its own
        /// condition, so the four controls can end up in mixed states.
        /// </summary>
        private void checkBox17_Checked(object sender, RoutedEventArgs e)
        {



            timePicker7.IsEnabled = true;

            // The first flag box is offered only when SchetchikSmen is exactly 1. For example,
            // with SchetchikSmen = 2 it stays disabled even though its row is active.
            if(SchetchikSmen==1)
	        {
            checkBox18.IsEnabled = true;
            }
            else
	        {
            checkBox18.IsEnabled = false;
            }

            timePicker8.IsEnabled = true;

            // The second flag box is offered only when SchetchikSmen equals KolSmen. With
            // SchetchikSmen = 1 and KolSmen = 1 both flag boxes open; with KolSmen = 3 only the
            // first one does.
            if(SchetchikSmen==KolSmen)
	        {
            checkBox19.IsEnabled = true;
            }
            else
	        {
            checkBox19.IsEnabled = false;
            }
            
            
        }

        /// <summary>
        /// Mirrors the Checked handler by switching off all four controls unconditionally, whatever
        /// SchetchikSmen and KolSmen hold.
        /// </summary>
        private void checkBox17_Unchecked(object sender, RoutedEventArgs e)
        {

            


            timePicker7.IsEnabled = false;
            checkBox18.IsEnabled = false;
            timePicker8.IsEnabled = false;
            checkBox19.IsEnabled = false;

        }

        /// <summary>
        /// Same rule as checkBox17_Checked for the next row: timePicker9 and timePicker10 are
        /// always enabled, checkBox21 only when SchetchikSmen is 1, and checkBox22 only when
        /// SchetchikSmen equals KolSmen.
        /// </summary>
        private void checkBox20_Checked(object sender, RoutedEventArgs e)
        {


            timePicker9.IsEnabled = true;
            
            if (SchetchikSmen == 1)
            {
                checkBox21.IsEnabled = true;
            }
            else
            {
                checkBox21.IsEnabled = false;
            }
            
            timePicker10.IsEnabled = true;

            if (SchetchikSmen == KolSmen)
            {
                checkBox22.IsEnabled = true;
            }
            else
            {
                checkBox22.IsEnabled = false;
            }
            
        }

        private void checkBox20_Unchecked(object sender, RoutedEventArgs e)
        {
            timePicker9.IsEnabled = false;
            checkBox21.IsEnabled = false;
            timePicker10.IsEnabled = false;
            checkBox22.IsEnabled = false;
        }

        /// <summary>
        /// The counters are read at the moment of the click. If SchetchikSmen or KolSmen change
        /// later, the flag boxes keep the enablement set here until this row is toggled again.
        /// </summary>
        private void checkBox23_Checked(object sender, RoutedEventArgs e)
        {


            timePicker11.IsEnabled = true;

            if (SchetchikSmen == 1)
            {
                checkBox24.IsEnabled = true;
            }
            else
            {
                checkBox24.IsEnabled = false;
            }
            
            timePicker12.IsEnabled = true;

            if (SchetchikSmen == KolSmen)
            {
                checkBox25.IsEnabled = true;
            }
            else
            {
                checkBox25.IsEnabled = false;
            }
        }

        private void checkBox23_Unchecked(object sender, RoutedEventArgs e)
        {


            timePicker11.IsEnabled = false;
            checkBox24.IsEnabled = false;
            timePicker12.IsEnabled = false;
            checkBox25.IsEnabled = false;

        }

        /// <summary>
        /// Same pattern for timePicker13 and timePicker14 with flag boxes checkBox27 and
        /// checkBox28.
        /// </summary>
        private void checkBox26_Checked(object sender, RoutedEventArgs e)
        {


            timePicker13.IsEnabled = true;

            if (SchetchikSmen == 1)
            {
                checkBox27.IsEnabled = true;
            }
            else
            {
                checkBox27.IsEnabled = false;
            }


            timePicker14.IsEnabled = true;

            if (SchetchikSmen == KolSmen)
            {
                checkBox28.IsEnabled = true;
            }
            else
            {
                checkBox28.IsEnabled = false;
            }
        }

        private void checkBox26_Unchecked(object sender, RoutedEventArgs e)
        {


            timePicker13.IsEnabled = false;
            checkBox27.IsEnabled = false;
            timePicker14.IsEnabled = false;
            checkBox28.IsEnabled = false;

        }

        /// <summary>
        /// Same pattern for timePicker15 and timePicker16 with flag boxes checkBox30 and
        /// checkBox31.
        /// </summary>
        private void checkBox29_Checked(object sender, RoutedEventArgs e)
        {


            timePicker15.IsEnabled = true;

            if (SchetchikSmen == 1)
            {
                checkBox30.IsEnabled = true;
            }
            else
            {
                checkBox30.IsEnabled = false;
            }


            timePicker16.IsEnabled = true;
            
            if (SchetchikSmen == KolSmen)
            {
                checkBox31.IsEnabled = true;
            }
            else
            {
                checkBox31.IsEnabled = false;
            }
        }

        private void checkBox29_Unchecked(object sender, RoutedEventArgs e)
        {


            timePicker15.IsEnabled = false;
            checkBox30.IsEnabled = false;
            timePicker16.IsEnabled = false;
            checkBox31.IsEnabled = false;

        }

        /// <summary>
        /// Same pattern for timePicker17 and timePicker18 with flag boxes checkBox33 and
        /// checkBox34.
        /// </summary>
        private void checkBox32_Checked(object sender, RoutedEventArgs e)
        {


            timePicker17.IsEnabled = true;

            if (SchetchikSmen == 1)
            {
                checkBox33.IsEnabled = true;
            }
            else
            {
                checkBox33.IsEnabled = false;
            }
            
            timePicker18.IsEnabled = true;

            if (SchetchikSmen == KolSmen)
            {
                checkBox34.IsEnabled = true;
            }
            else
            {
                checkBox34.IsEnabled = false;
            }
        }

        private void checkBox32_Unchecked(object sender, RoutedEventArgs e)
        {


            timePicker17.IsEnabled = false;
            checkBox33.IsEnabled = false;
            timePicker18.IsEnabled = false;
            checkBox34.IsEnabled = false;

        }

        /// <summary>
        /// Same pattern for timePicker19 and timePicker20 with flag boxes checkBox36 and
        /// checkBox37.
        /// </summary>
        private void checkBox35_Checked(object sender, RoutedEventArgs e)
        {


            timePicker19.IsEnabled = true;
            
            if (SchetchikSmen == 1)
            {
                checkBox36.IsEnabled = true;
            }
            else
            {
                checkBox36.IsEnabled = false;
            }
            
            timePicker20.IsEnabled = true;

            if (SchetchikSmen == KolSmen)
            {
                checkBox37.IsEnabled = true;
            }
            else
            {
                checkBox37.IsEnabled = false;
            }
        }

        private void checkBox35_Unchecked(object sender, RoutedEventArgs e)
        {


            timePicker19.IsEnabled = false;
            checkBox36.IsEnabled = false;
            timePicker20.IsEnabled = false;
            checkBox37.IsEnabled = false;

        }

        /// <summary>
        /// Ticking checkBox3 locks its row's main box, checkBox11. Only IsEnabled changes, so a row
        /// that was already ticked stays ticked and its pickers stay active.
        /// </summary>
        private void checkBox3_Checked(object sender, RoutedEventArgs e)
        {


            checkBox11.IsEnabled = false;
            // The lock is changed before the two calls run. Every handler in this group calls
            // SvodkaSmeni first and SvodkaVichodnie second.
            SvodkaSmeni();
            SvodkaVichodnie();
        }

        /// <summary>
        /// Unchecking re-enables the row's main box without ticking it, so the row's pickers keep
        /// whatever enablement they already had.
        /// </summary>
        private void checkBox3_Unchecked(object sender, RoutedEventArgs e)
        {


            checkBox11.IsEnabled = true;
            SvodkaSmeni();
            SvodkaVichodnie();
        }

        /// <summary>
        /// The lock mapping advances in steps of three: checkBox4 locks checkBox14, checkBox5 locks
        /// checkBox17, and so on up to checkBox9 locking checkBox29.
        /// </summary>
        private void checkBox4_Checked(object sender, RoutedEventArgs e)
        {


            checkBox14.IsEnabled = false;
            SvodkaSmeni();
            SvodkaVichodnie();

        }

        private void checkBox4_Unchecked(object sender, RoutedEventArgs e)
        {


            checkBox14.IsEnabled = true;
            SvodkaSmeni();
            SvodkaVichodnie();

        }

        /// <summary>
        /// checkBox5 locks and unlocks checkBox17, whose own handlers govern timePicker7 and
        /// timePicker8.
        /// </summary>
        private void checkBox5_Checked(object sender, RoutedEventArgs e)
        {


            checkBox17.IsEnabled = false;
            SvodkaSmeni();
            SvodkaVichodnie();
        }

        private void checkBox5_Unchecked(object sender, RoutedEventArgs e)
        {


            checkBox17.IsEnabled = true;
            SvodkaSmeni();
            SvodkaVichodnie();
        }

        /// <summary>
        /// checkBox6 locks and unlocks checkBox20, the main box for timePicker9 and timePicker10.
        /// </summary>
        private void checkBox6_Checked(object sender, RoutedEventArgs e)
        {


            checkBox20.IsEnabled = false;
            SvodkaSmeni();
            SvodkaVichodnie();
        }

        private void checkBox6_Unchecked(object sender, RoutedEventArgs e)
        {


            checkBox20.IsEnabled = true;
            SvodkaSmeni();
            SvodkaVichodnie();
        }

        /// <summary>
        /// checkBox7 locks and unlocks checkBox23, the main box for timePicker11 and timePicker12.
        /// </summary>
        private void checkBox7_Checked(object sender, RoutedEventArgs e)
        {


            checkBox23.IsEnabled = false;
            SvodkaSmeni();
            SvodkaVichodnie();
        }

        private void checkBox7_Unchecked(object sender, RoutedEventArgs e)
        {


            checkBox23.IsEnabled = true;
            SvodkaSmeni();
            SvodkaVichodnie();
        }

        /// <summary>
        /// checkBox8 locks and unlocks checkBox26, the main box for timePicker13 and timePicker14.
        /// </summary>
        private void checkBox8_Checked(object sender, RoutedEventArgs e)
        {


            checkBox26.IsEnabled = false;
            SvodkaSmeni();
            SvodkaVichodnie();
        }

        private void checkBox8_Unchecked(object sender, RoutedEventArgs e)
        {


            checkBox26.IsEnabled = true;
            SvodkaSmeni();
            SvodkaVichodnie();
        }

        /// <summary>
        /// checkBox9 locks and unlocks checkBox29, the main box for timePicker15 and timePicker16.
        /// </summary>
        private void checkBox9_Checked(object sender, RoutedEventArgs e)
        {


            checkBox29.IsEnabled = false;
            SvodkaSmeni();
            SvodkaVichodnie();
        }

        /// <summary>
        /// Each Unchecked partner repeats the same two calls, so every toggle in either direction
        /// reruns SvodkaSmeni and SvodkaVichodnie once each.
        /// </summary>
        private void checkBox9_Unchecked(object sender, RoutedEventArgs e)
        {


            checkBox29.IsEnabled = true;
            SvodkaSmeni();
            SvodkaVichodnie();
        }


    }
}
