/*
 * Adds a dated Perevod entry under one chosen Smenschik in Smenschiki.Xml. The constructor loads
 * Smenschiki.Xml and Grafiki.Xml from isolated storage. It fills listPicker1 with every
 * SmenschikNazvanie and listPicker2 with only the GrafikNazvanie values whose GrafikTip is "O",
 * and leaves the page if there are none of those. Changing datePicker1 copies its date into
 * datePicker2. The Dobabit app bar button checks the range, appends the entry, rewrites the file
 * and goes back, after which OnNavigatedFrom hands the chosen name to a Vihodnie page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;


namespace Сменщик
{
    public partial class NewVihodnoi : PhoneApplicationPage
    {
        private DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        /// <summary>
        /// Dates written into the XML use this en-US format rather than the device culture, so the
        /// stored text has the same layout on every phone.
        /// </summary>
        private DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
        /// <summary>
        /// Loaded once in the constructor and used only to fill listPicker2.
        /// </summary>
        private XDocument GrafikiFail;
        /// <summary>
        /// The constructor loads this to fill listPicker1; Dobabit reloads it from the file before
        /// editing, so the save writes the file's current contents plus the new entry.
        /// </summary>
        private XDocument SmenschikiFail;
        XElement newPerevod;
        /// <summary>
        /// Set from the query parameter name in OnNavigatedTo.
        /// </summary>
        private String ViborVichodnoi;
        /// <summary>
        /// Set by Dobabit only after a successful save; it stays null if the user leaves without
        /// adding, and is passed on in OnNavigatedFrom.
        /// </summary>
        private String VihodnieObnovlenie;

        AppSettings settings = new AppSettings(); // класс из AppSettings.cs
        Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];// для контроля цветовой темы 

        public NewVihodnoi()
        {
            InitializeComponent();
            //Если светлая тема = белый фон, если темная тема = черный фон
            if (darkBackgroundVisibility == Visibility.Visible)
            {
                // Dark theme: the background image path comes from settings.FonSetting and is
                // drawn unscaled.
                var myBrush = new ImageBrush();
                myBrush.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                myBrush.Stretch = Stretch.None;
                LayoutRoot.Background = myBrush;
            }
            else
            {

                var myBrush1 = new ImageBrush();
                myBrush1.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                myBrush1.Stretch = Stretch.None;
                LayoutRoot.Background = myBrush1;

            }

            // The app bar is built in code: one button saves through Dobabit, the other opens the
            // Spravka page with name=NewVihodnoi in its query string.
            ApplicationBar = new Microsoft.Phone.Shell.ApplicationBar();
            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = true;
            ApplicationBar.Opacity = settings.AppBarOpacitySetting;  // класс из AppSettings.cs

            // Create a new button and set the text value to the localized string from AppResources.
            var ButtonDobabit = new ApplicationBarIconButton(new Uri("/Images/Sochranit.png", UriKind.Relative));
            ButtonDobabit.Text = AppResources.добавить;
            ButtonDobabit.Click += new EventHandler(Dobabit);

            // New справка button
            var ButtonSpravka = new ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            ButtonSpravka.Text = AppResources.справка;
            ButtonSpravka.Click += new EventHandler(Spravka);

            ApplicationBar.Buttons.Add(ButtonDobabit);
            ApplicationBar.Buttons.Add(ButtonSpravka);

            //Открытие файла БД и заполнение List
            using (var BD_Smenschiki = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // OpenOrCreate with read access creates a missing file empty, and XDocument.Load
                // then fails on it because an empty stream has no root element.
                using (IsolatedStorageFileStream rawStream_BD_Smenschiki = BD_Smenschiki.OpenFile("Smenschiki.Xml", FileMode.OpenOrCreate, FileAccess.Read))
                {
                    SmenschikiFail = XDocument.Load(rawStream_BD_Smenschiki);
                }
                var SmenschikiNazavanie = from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")
                                          select c;

                foreach (XElement SmenschikiItemNazvanie in SmenschikiNazavanie)
                {
                    // The string cast on an XElement takes its text value, so the picker holds
                    // plain names that Dobabit later compares against.
                    listPicker1.Items.Add((String)SmenschikiItemNazvanie);
                }

            }

            //Открытие файла БД и заполнение List
            listPicker2.Items.Clear();
            using (var fileProvider = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream rawStream = fileProvider.OpenFile("Grafiki.Xml", FileMode.OpenOrCreate, FileAccess.Read))
                {
                    GrafikiFail = XDocument.Load(rawStream);
                }
                // только графики выходных
                var Grafiki_Nazvanie = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                                       where (String)c.Parent.Element("GrafikTip") == "O"
                                       select c;
                // With no schedules of type "O" there is nothing to pick. After the message, the
                // back navigation is queued on the dispatcher so it runs after the constructor has
                // returned.
                if (Grafiki_Nazvanie.Count() == 0)
                {
                    MessageBox.Show(AppResources.У_вас_нет_графиков, AppResources.Ошибка, MessageBoxButton.OK);
                    Dispatcher.BeginInvoke(() => NavigationService.GoBack());
                }
                else
                {
                    foreach (XElement GrafikiListNazvnie in Grafiki_Nazvanie)
                    {
                        listPicker2.Items.Add((String)GrafikiListNazvnie);
                    }
                }

            }
        }

        //Реакция на изменение даты начала
        private void datePicker1_ValueChanged(object sender, DateTimeValueChangedEventArgs e)
        {
            // Установка даты окончания
            datePicker2.Value = datePicker1.Value;
        }
                   

        //Кнопка добавить выходные
        void Dobabit(object sender, EventArgs e)
        {
            DateTime? vvod_nachalo = datePicker1.Value;
            DateTime? vvod_konec = datePicker2.Value;

            // Both values are nullable, so if either is null the lifted comparison is false and
            // the error branch runs. Equal dates, a one-day range, pass the check.
            if (vvod_konec >= vvod_nachalo)
            {
                using (var Smenschiki = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream rawStream_Smenschiki = Smenschiki.OpenFile("Smenschiki.Xml", FileMode.OpenOrCreate, FileAccess.Read);
                    SmenschikiFail = XDocument.Load(rawStream_Smenschiki);                    

                    // Single needs exactly one Smenschik whose SmenschikNazvanie equals the
                    // selected name; none or duplicates throw InvalidOperationException. The match
                    // must also already hold a Perevodi element for the Add below.
                    var Sozd_Perevod = from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik")
                                       where c.Element("SmenschikNazvanie").Value == listPicker1.SelectedItem.ToString()
                                       select c;

                    // The creation time, start and end are stored as en-US month/day/year text
                    // with a 12-hour clock, whatever the device culture is.
                    newPerevod = new XElement("Perevod",
                               new XElement("PerevodVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                               new XElement("PerevodVremiaNachalo", datePicker1.Value.Value.ToString(my_en_US)),
                               new XElement("PerevodVremiaKonets", datePicker2.Value.Value.ToString(my_en_US)),
                               new XElement("PerevodGrafikNazvanie", listPicker2.SelectedItem.ToString()),
                               new XElement("SmenschikBrigada", listPicker2.SelectedItem.ToString())
                                   );

                    (Sozd_Perevod.Single().Element("Perevodi")).Add(newPerevod);

                    rawStream_Smenschiki.Dispose();
                }

                using (var Smenschiki = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // FileMode.Create truncates the existing file, so the whole in-memory
                    // document, now including the new Perevod, replaces its contents.
                    IsolatedStorageFileStream rawStream_Smenschiki = Smenschiki.OpenFile("Smenschiki.Xml", FileMode.Create, FileAccess.Write);
                    SmenschikiFail.Save(rawStream_Smenschiki);
                    rawStream_Smenschiki.Dispose();

                    // This must be assigned before GoBack below, because OnNavigatedFrom reads it
                    // during that navigation.
                    VihodnieObnovlenie = listPicker1.SelectedItem.ToString();                    
                }
                
                NavigationService.GoBack();
            }
            else
            {
                // Reached when the end date is earlier than the start or when either picker has no
                // value. Nothing is written in that case.
                MessageBox.Show(AppResources.Начальная_дата_больше_конечной_даты, AppResources.Ошибка, MessageBoxButton.OK);
            }
        }

        //Кнопка Справка
        private void Spravka(object sender, EventArgs e)
        {
            // переход на страницу справки
            NavigationService.Navigate(new Uri("/Spravka.xaml?name=NewVihodnoi", UriKind.RelativeOrAbsolute));
        }


        #region "OnNavigated"


        // Start, event capture when entering a page
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs args)
        {
            // Достаем параметры из QueryString
            IDictionary<string, string> ImportData = this.NavigationContext.QueryString;
            // Проверка наличия параметра с таким же именем в QueryString
            if (ImportData.ContainsKey("name"))
            {
                // Without a name parameter the field keeps its earlier value, which is null on
                // first entry, and the selection step below then assigns that value.
                ViborVichodnoi = this.NavigationContext.QueryString["name"];
            }

            // если индекс листа не равен -1 
            if (listPicker1.SelectedIndex != -1)
            {
                // перенесем имя в лист
                listPicker1.SelectedItem = ViborVichodnoi;
            }

            base.OnNavigatedTo(args);
        }

         //When user leaves page, to save/transfer information to other pages.
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs args)
        {          
            // Reference to another page stateless of this class instance
            if (args.Content is Vihodnie)
            {                
                (args.Content as Vihodnie).VihodnielistPickerObnovlenie2 = VihodnieObnovlenie;                
            }
            
            // The name is handed over only when the destination is a Vihodnie page; any other
            // destination, such as the Spravka page, receives nothing.
            base.OnNavigatedFrom(args);
        }

        #endregion
    }
}
