/*
 * Shows a database-reset page. When the page loads, it warns that the data must be reset and the
 * app restarted. Its button clears the app's isolated-storage settings and removes the alarms and
 * reminders that ScheduledActionService returns. The button also sets string flags, and
 * OnNavigatedFrom hands them to MainPage when the user moves on to that page. The constructor
 * picks the background image from the phone theme.
 */
namespace Сменщик
{
    using System;
    using System.Collections.Generic;
    using System.IO.IsolatedStorage;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Scheduler;
    using System.Windows.Media.Imaging;
    using System.Windows.Media;

    public partial class ErrorPage : PhoneApplicationPage
    {
        /// <summary>
        /// These five flags are copied into MainPage by OnNavigatedFrom and stay null until
        /// button1_Click sets them.
        /// </summary>
        string SmenschikOsnovnoiObnovlenie;
        string SmenschikiObnovlenieUdalenie;
        string GrafikiObnovlenie;
        string GrafikiObnovlenieUdalenie;
        string ResetBazaUdalenie;
        private IEnumerable<Reminder> reminders;
        private IEnumerable<Alarm> alarms;
        AppSettings settings = new AppSettings();
        /// <summary>
        /// This theme resource is Visible under the dark theme, and the constructor reads it to
        /// decide how to build the background brush.
        /// </summary>
        System.Windows.Visibility darkBackgroundVisibility =
      (System.Windows.Visibility)System.Windows.Application.Current.Resources["PhoneDarkThemeVisibility"];

        public static Exception Exception;
        public ErrorPage()
        {
            InitializeComponent();
            // Under the dark theme, the background is drawn unstretched from the image path held
            // in settings.FonSetting.
            if (darkBackgroundVisibility == System.Windows.Visibility.Visible)
            {
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(new Uri((settings.FonSetting), UriKind.Relative));
                brush.Stretch = Stretch.None;
                LayoutRoot.Background = brush;
            }
            else
            {
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                brush.Stretch = Stretch.None;
                LayoutRoot.Background = brush;
            }
                
            
        }



        protected override void OnNavigatedTo(NavigationEventArgs e)
        {

        }
        
        protected override void OnNavigatedFrom(NavigationEventArgs args)
        {

            // The flags are handed over only when the next page is MainPage; navigating to any
            // other page leaves them unused.
            if (args.Content is MainPage)
            {
                (args.Content as MainPage).SmenschikilistPickerObnovlenie = SmenschikOsnovnoiObnovlenie;
                (args.Content as MainPage).SmenschikilistPickerObnovlenieUdalenie = SmenschikiObnovlenieUdalenie;
                (args.Content as MainPage).GrafikilistPickerObnovlenie = GrafikiObnovlenie;
                (args.Content as MainPage).GrafikilistPickerObnovlenieUdalenie = GrafikiObnovlenieUdalenie;
                (args.Content as MainPage).ResetBaza = ResetBazaUdalenie;
              
            }


            base.OnNavigatedFrom(args);
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            settings.PassSetting = 0;
            // Clearing ApplicationSettings drops every stored application setting, not just the
            // password value assigned above.
            IsolatedStorageSettings.ApplicationSettings.Clear();
            GrafikiObnovlenie = null;
            // The update values are set to null and the deletion and reset flags are set to "да",
            // so MainPage receives them through OnNavigatedFrom.
            GrafikiObnovlenieUdalenie = "да";
            SmenschikOsnovnoiObnovlenie = null;
            SmenschikiObnovlenieUdalenie = "да";
            ResetBazaUdalenie = "да";

            // The name of each Alarm is projected and the alarm is removed by name. Reminders are
            // then removed the same way, so each alarm and reminder the service returned is
            // unscheduled.
            alarms = ScheduledActionService.GetActions<Alarm>();
            var Alarms_Actions = from Alarm r in alarms
                                 select r.Name;
            foreach (String c in Alarms_Actions)
            {
                ScheduledActionService.Remove(c);
            }
            reminders = ScheduledActionService.GetActions<Reminder>();
            var Reminders_Actions = from Reminder r in reminders
                                    select r.Name;
            foreach (String c in Reminders_Actions)
            {
                ScheduledActionService.Remove(c);
            }

           MessageBox.Show(AppResources.База_данных_перезагружена);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
        
            // The warning appears on each Loaded of the page, before the user can press the reset
            // button.
            MessageBox.Show(AppResources.Внимание_ПЕРЕЗАГРУЗКА_БАЗЫ_ДАННЫХ_ + "\n" + AppResources.Перезапустите_программу, AppResources.Ошибка, MessageBoxButton.OK);
        }
    }

}
