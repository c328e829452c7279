/*
 * Manages notes stored as one-off system reminders. The constructor sets the background in the
 * same way as the other pages and builds an application bar with add and help buttons. It then
 * fills the list from ScheduledActionService. Dobabit joins the picked date and time, rejects
 * moments in the past, registers a new Reminder under a fresh GUID name and reloads the list.
 * deleteButton_Click asks for confirmation and removes a reminder by the name held in the button's
 * Tag. ResetItemsList has to run after every add or remove, because the list only reflects the
 * service when it is requeried.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;

namespace Сменщик
{
    public partial class Zametki : PhoneApplicationPage
    {
        // Получение форматной информации текущего культурного контекста,
        // заменяем введенное на локализованное время
        private DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;

        // Получение форматной информации о культурном контексте en-US
        private DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;

        AppSettings settings = new AppSettings();
        Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];

        public Zametki()
        {
            InitializeComponent();

            if (darkBackgroundVisibility == Visibility.Visible)
            {
                ImageBrush myBrushBackgroundImage1 = new ImageBrush();
                myBrushBackgroundImage1.ImageSource =
                    new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                myBrushBackgroundImage1.Stretch = Stretch.None;
                LayoutRoot.Background = myBrushBackgroundImage1;
            }
            else
            {
                ImageBrush myBrushBackgroundImage2 = new ImageBrush();
                myBrushBackgroundImage2.ImageSource =
                    new BitmapImage(new Uri("", UriKind.Relative));
                myBrushBackgroundImage2.Stretch = Stretch.None;
                LayoutRoot.Background = myBrushBackgroundImage2;
            }

            //Устанавливаем кнопки Appbar
            this.ApplicationBar = new ApplicationBar();
            this.ApplicationBar.IsVisible = true;
            this.ApplicationBar.IsMenuEnabled = true;
            // An opacity below 1 lets the page content show through the bar.
            this.ApplicationBar.Opacity = settings.AppBarOpacitySetting;

            ApplicationBarIconButton appbarButtonDobabit =
                new ApplicationBarIconButton(new Uri("/Images/Dobabit.png", UriKind.Relative));
            appbarButtonDobabit.Text = AppResources.добавить;
            appbarButtonDobabit.Click += new EventHandler(Dobabit);

            ApplicationBarIconButton appbarButtonSpravka =
                new ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            appbarButtonSpravka.Text = AppResources.справка;
            appbarButtonSpravka.Click += new EventHandler(Spravka);

            this.ApplicationBar.Buttons.Add(appbarButtonDobabit);
            this.ApplicationBar.Buttons.Add(appbarButtonSpravka);

            // The list is loaded last, so the page opens already showing the reminders that exist.
            ResetItemsList();
        }

        private void Dobabit(Object sender, EventArgs e)
        {
            // The service keys actions by name and Add throws InvalidOperationException for a
            // duplicate name, so a new GUID gives each note a unique key; the delete handler later
            // removes the reminder by this same name.
            string title = Guid.NewGuid().ToString();
            DateTime beginTime;

            // Value is nullable, so casting a null picker value throws InvalidOperationException.
            DateTime DateDataBegin = (DateTime) datePicker1.Value;
            DateTime TimeDataBegin = (DateTime) timePicker1.Value;

            // The date comes only from datePicker1 and the time of day only from timePicker1. For
            // example, a picked day combined with a time of 14:30 gives that day at 14:30.
            beginTime = DateDataBegin.Date + TimeDataBegin.TimeOfDay;

            // Проверка выбранных отображаемых значений времени за предел настоящего времени
            if (beginTime < DateTime.Now)
            {
                MessageBox.Show(AppResources.Заметка_должна_быть_в_будующем);
                return;
            }

            // The reminder expires six hours after it begins; a begin time of 22:00 expires at
            // 04:00 the next day.
            DateTime expirationTime = beginTime.AddHours(6);

            if (expirationTime < beginTime)
            {
                MessageBox.Show(AppResources.Начальное_время_должно_быть_меньше_конечного);
                return;
            }

            RecurrenceInterval recurrence = RecurrenceInterval.None;
            Uri navigateUri = new Uri("/Zametki/ZametkaZametka.xaml", UriKind.Relative);

            Reminder reminder = new Reminder(title);

            // An empty title or content falls back to the begin time in the culture's "g" pattern
            // (short date plus short time).
            if (textBox1.Text != "")
            {
                reminder.Title = textBox1.Text;
            } else
            {
                reminder.Title = beginTime.ToString("g", myDTFI);
            }

            if (textBox2.Text != "")
            {
                reminder.Content = textBox2.Text;
            }
            else
            {
                reminder.Content = beginTime.ToString("g", myDTFI);
            }
            reminder.BeginTime = beginTime;
            reminder.ExpirationTime = expirationTime;
            reminder.RecurrenceType = recurrence;

            // Registers the reminder with the system, which raises it at BeginTime.
            ScheduledActionService.Add(reminder);

            ResetItemsList();

            MessageBox.Show(AppResources.Заметка_добавлена);
        }
        private void Spravka(Object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Spravka.xaml?name=Zametki", UriKind.RelativeOrAbsolute));
        }

        // Перезагружаем список лембд и назначаем их списку ItemsSource
        IEnumerable<Reminder> reminders;
        void ResetItemsList()
        {
            // The LINQ query is deferred, so every enumeration by the list box queries the service
            // again; reminders come out earliest first.
            reminders = from pet in ScheduledActionService.GetActions<Reminder>()
                        orderby pet.BeginTime
                        select pet;
            ReminderListBox.ItemsSource = reminders;
        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            // Only OK goes on to delete; Cancel or dismissing the box leaves everything unchanged.
            MessageBoxResult result = MessageBox.Show(AppResources.Удалить_заметку,
                AppResources.Подтвердите, MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                // Получаем значение тэга кнопки, который говорит нам,
                // какую запись будем удалять
                string name = (string)((Button)sender).Tag;
                ScheduledActionService.Remove(name);

                // Обновляем список записей. Без этого действия
                // пользователь будет видеть устаревший список.
                ResetItemsList();
            }
            else
            {
                return;
            }

        }
    }
}
