/*
 * Handles the main page's menu list and the upkeep of shift alarms on the phone's scheduler. A
 * menu tap navigates to the matching page, passing the coworker picked in listPicker1 to the
 * days-off, transfers and holidays pages. Both alarm methods work one day at a time: they call
 * ZaprosBudilniki for a date, read the fields it leaves set (ZaprosNePustoi, VichodnoiSegodnia,
 * Tip, SmenaNachalo, Nazvanie, SmenaNazvanie, SmenaNachaloGalochka), maybe add an alarm, then call
 * Obnulenie before the next day. BudilnikiReset rebuilds every alarm, while BudilnikiDobavit only
 * extends past the end date the last run stored in settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.Windows.Resources;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Scheduler;
using System.Linq;
using System.Collections.Generic;

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        #region

        /// <summary>
        /// Each menu index maps to one page, so reordering the list's items in XAML means
        /// reordering these cases.
        /// </summary>
        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (listBox1.SelectedIndex)
            {
                // Вихідні
                case 0:
                          {
                              string NavHref;
                              // A selected coworker's name is passed, escaped, in the query string so
                              // the page opens on it; with nothing picked the page opens without a name.
                              if (listPicker1.SelectedIndex != -1) 
                                  NavHref = "/Vihodnie/Vihodnie.xaml?name=" + Uri.EscapeDataString(listPicker1.SelectedItem.ToString());
                              else 
                                  NavHref = "/Vihodnie/Vihodnie.xaml";
                              NavigationService.Navigate(new Uri(NavHref, UriKind.RelativeOrAbsolute));
                          }
                    break;
                // Переводи
                case 1:
                    {
                        string NavHref;
                        if (listPicker1.SelectedIndex != -1)
                            NavHref = "/Perevodi/Perevodi.xaml?name=" + Uri.EscapeDataString(listPicker1.SelectedItem.ToString());
                        else
                            NavHref = "/Perevodi/Perevodi.xaml";

                        NavigationService.Navigate(new Uri(NavHref, UriKind.RelativeOrAbsolute));                          
                    }
                    break;
                // Будильники
                case 2:
                    NavigationService.Navigate(new Uri("/Budilniki/Budilniki.xaml", UriKind.RelativeOrAbsolute));                     
                    break;
                // Мои заметки
                case 3:
                    NavigationService.Navigate(new Uri("/Zametki/Zametki.xaml", UriKind.RelativeOrAbsolute));                     
                    break;
                // Сменщики
                case 4:
                    NavigationService.Navigate(new Uri("/Smenschiki/Smenschiki.xaml", UriKind.RelativeOrAbsolute));                    
                    break;
                // Мои графики
                case 5:
                    NavigationService.Navigate(new Uri("/Grafiki/Grafiki.xaml", UriKind.RelativeOrAbsolute));                    
                    break;
                case 6:
                    NavigationService.Navigate(new Uri("/Shabloni/Shabloni.xaml", UriKind.RelativeOrAbsolute));                     
                    break;
                case 7:
                    NavigationService.Navigate(new Uri("/Master.xaml", UriKind.RelativeOrAbsolute));                     
                    break;
                case 8:
                    {
                        string NavHref;
                        if (listPicker1.SelectedIndex != -1)
                            NavHref = "/Prazdniki/Prazdniki.xaml?name=" + Uri.EscapeDataString(listPicker1.SelectedItem.ToString());
                        else
                            NavHref = "/Prazdniki/Prazdniki.xaml";

                        NavigationService.Navigate(new Uri(NavHref, UriKind.RelativeOrAbsolute));                          
                    }
                    break;
                // Оправка графика на почту
                case 9:
                    NavigationService.Navigate(new Uri("/Otpravka/Otpravka.xaml", UriKind.RelativeOrAbsolute));                     
                    break;
                // Настойки
                case 10:
                    NavigationService.Navigate(new Uri("/Nastroiki.xaml", UriKind.RelativeOrAbsolute));                     
                    break;
                // Справка
                case 11:
                    // The help page is told which page it was opened from, here the main page.
                    NavigationService.Navigate(new Uri("/Spravka.xaml?name=" + "Main", UriKind.RelativeOrAbsolute));                     
                    break;
                // О программе
                case 12:
                    NavigationService.Navigate(new Uri("/OProgramme.xaml", UriKind.RelativeOrAbsolute));                     
                    break;
            }

            // Clearing the selection lets the same item be tapped again; the resulting
            // SelectionChanged call sees index -1, which matches no case and does nothing.
            listBox1.SelectedIndex = -1;
        }


        #endregion


        /// <summary>
        /// Deletes every alarm whose name contains "Smennii", then schedules alarms again for today
        /// through today plus BudilnikPeriodSetting days, and shows a message when done.
        /// </summary>
        private void BudilnikiReset()
        {
            alarms = ScheduledActionService.GetActions<Alarm>();

            var r = from s in alarms
                    where s.Name.Contains("Smennii") == true
                    select s.Name;

            foreach (var h in r)
                ScheduledActionService.Remove(h);

            VremiaKalendar = DateTime.Now.Date;

            // The bound is inclusive, so a period of 7 covers 8 days, i = 0 through 7.
            for (int i = 0; i <= settings.BudilnikPeriodSetting; i++)
            {
                ZaprosBudilniki(VremiaKalendar.AddDays(i));
                // An alarm is made only when the query found a shift for the day, the day is not a
                // day off and Tip is not "O".
                if (ZaprosNePustoi == true && VichodnoiSegodnia == false && Tip != "O")
                {
                    // The "Smennii" prefix lets both removal queries find this app's alarms, and
                    // the Guid keeps each name unique.
                    string Name = "Smennii" + Guid.NewGuid();

                    DateTime VremiaSmenkiDate = VremiaKalendar.AddDays(i);

                    // Example: a shift starting at 08:00 with BudilnikVremiaSetting "01:30" gives
                    // 06:30 that day; TimeSpan.Parse throws if the setting is not a valid time
                    // span.
                    DateTime VremiaBuld = VremiaSmenkiDate + SmenaNachalo.TimeOfDay - TimeSpan.Parse(settings.BudilnikVremiaSetting);

                    // When this flag is "True", the alarm moves to the same clock time on the
                    // previous day, e.g. 06:30 the day before.
                    if (SmenaNachaloGalochka == "True")
                        VremiaBuld = VremiaBuld.AddDays(-1);

                    // Each alarm expires three minutes after it is due and never repeats.
                    DateTime VremiaSmerti = VremiaBuld.AddMinutes(3);
                    RecurrenceInterval PovtorenieIntrervala = RecurrenceInterval.None;

                    // Alarm times that have already passed are skipped, e.g. today's alarm when
                    // the method runs after it was due.
                    if (VremiaBuld > DateTime.Now)
                    {

                    Alarm alarm = new Alarm(Name);

                    alarm.Content = VremiaBuld.ToString("g", myDTFI) + " \n" + AppResources.график + " - " + Nazvanie + " \n" + AppResources.смена + " - " + SmenaNazvanie;

                    alarm.BeginTime = VremiaBuld;
                    alarm.ExpirationTime = VremiaSmerti;
                    alarm.RecurrenceType = PovtorenieIntrervala;
                    alarm.Sound = new Uri(settings.BudilnikMelodiaSetting, UriKind.Relative);

                    ScheduledActionService.Add(alarm);
                    }
                }
                // Runs after every day, whether or not an alarm was added, so values from one
                // day's query do not carry into the next.
                Obnulenie();
            }

            // BudilnikiDobavit reads this date to know which days already have alarms.
            settings.BudilnikDataEndSetting = VremiaKalendar.AddDays(settings.BudilnikPeriodSetting);

            MessageBox.Show(AppResources.Будильники_обновлены);
        }

        /// <summary>
        /// Incremental version of BudilnikiReset with no message: it removes only alarms whose
        /// start time has passed and adds alarms only for days after the stored end date. Example:
        /// a reset two days ago with a period of 7 stored today+5, so now only i = 6 and 7 get new
        /// alarms.
        /// </summary>
        private void BudilnikiDobavit()
        {
            VremiaKalendar = DateTime.Now.Date;

            alarms = ScheduledActionService.GetActions<Alarm>();

            var r = from s in alarms
                    where s.Name.Contains("Smennii") == true && s.BeginTime < DateTime.Now
                    select s.Name;

            foreach (var h in r)
                ScheduledActionService.Remove(h);

            for (int i = 0; i <= settings.BudilnikPeriodSetting; i++)
            {
                ZaprosBudilniki(VremiaKalendar.AddDays(i));
                // The date test is strict, so the stored end day itself, which already got its
                // alarm in the earlier run, is not added twice.
                if (ZaprosNePustoi == true && VichodnoiSegodnia == false && (Tip != "O" & VremiaKalendar.AddDays(i) > settings.BudilnikDataEndSetting))
                {
                    String Name = "Smennii" + Guid.NewGuid();

                    DateTime VremiaSmenkiDate = VremiaKalendar.AddDays(i);

                    DateTime VremiaBuld = VremiaSmenkiDate + SmenaNachalo.TimeOfDay - TimeSpan.Parse(settings.BudilnikVremiaSetting);
                    if (SmenaNachaloGalochka == "True")
                        VremiaBuld = VremiaBuld.AddDays(-1);
                    DateTime VremiaSmerti = VremiaBuld.AddMinutes(3);
                    RecurrenceInterval PovtorenieIntrervala = RecurrenceInterval.None;


                    if (VremiaBuld > DateTime.Now)
                    {
                        Alarm alarm = new Alarm(Name);

                        alarm.Content = VremiaBuld.ToString("g", myDTFI) + " \n" + AppResources.график + " - " + Nazvanie + " \n" + AppResources.смена + " - " + SmenaNazvanie;

                        alarm.BeginTime = VremiaBuld;
                        alarm.ExpirationTime = VremiaSmerti;
                        alarm.RecurrenceType = PovtorenieIntrervala;
                        alarm.Sound = new Uri(settings.BudilnikMelodiaSetting, UriKind.Relative);

                        ScheduledActionService.Add(alarm);
                    }
                }
                Obnulenie();
            }

            // Moves the stored end date forward so the next call starts after this run's last day.
            settings.BudilnikDataEndSetting = VremiaKalendar.AddDays(settings.BudilnikPeriodSetting);
        }
    }
}
