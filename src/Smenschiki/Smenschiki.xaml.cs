/*
 * Shows the names stored in Smenschiki.Xml in isolated storage and lets the user add one, delete
 * the selected one, or open help. On load it first checks Grafiki.Xml for at least one Grafik
 * whose GrafikTip is not "O" and whose GrafikSvoi is "Y"; if there is none, it shows an error and
 * goes back. A deletion rewrites the file, reloads the list and records a flag. When leaving for
 * MainPage, that flag and SmenschikilistPickerObnovlenie2 are handed to MainPage. Both files are
 * opened with FileMode.Open, which throws if the file does not exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Marketplace;

namespace Сменщик
{
    public partial class Smenschiki : PhoneApplicationPage
    {
        /// <summary>
        /// SmenschikiFail holds the most recently loaded copy of Smenschiki.Xml. Udalit edits it in
        /// memory and saves it, and ZagruzkaListBox1 then replaces it with a fresh load.
        /// </summary>
        XDocument SmenschikiFail, GrafikiFail;

        AppSettings settings = new AppSettings();

        /// <summary>
        /// Starts as null. Udalit sets it to "" after the in-memory removal and to "да" only after
        /// the save finishes, so if the save throws it stays "".
        /// </summary>
        string SmenschikiObnovlenieUdalenie;

        /// <summary>
        /// Read once, when the field is initialized, so a theme change while the page instance is
        /// alive is not picked up.
        /// </summary>
        System.Windows.Visibility darkBackgroundVisibility = (System.Windows.Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];

        public Smenschiki()
        {
            InitializeComponent();

            // In the dark theme the background image comes from settings.FonSetting and is drawn
            // at its natural size without stretching.
            if (darkBackgroundVisibility == Visibility.Visible)
            {
                ImageBrush imgb = new ImageBrush();
                imgb.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                imgb.Stretch = Stretch.None;
                LayoutRoot.Background = imgb;
            }
            else
            {
                ImageBrush imgb = new ImageBrush();
                imgb.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                imgb.Stretch = Stretch.None;
                LayoutRoot.Background = imgb;
            }

            //ApplicationBar
            this.ApplicationBar = new ApplicationBar();
            this.ApplicationBar.IsVisible = true; //показывать панель меню или нет
            this.ApplicationBar.IsMenuEnabled = true; // enable the extra menu with extra commands
            this.ApplicationBar.Opacity = settings.AppBarOpacitySetting;

            // The buttons are added in the order add, delete, help, and the application bar shows
            // them left to right in that order.
            ApplicationBarIconButton settButton = new ApplicationBarIconButton(new System.Uri("/Images/Dobabit.png", UriKind.Relative));
            settButton.Text = AppResources.добавить;
            settButton.Click += new EventHandler(Dobabit);

            ApplicationBarIconButton udalitButton = new ApplicationBarIconButton(new System.Uri("/Images/Udalit.png", UriKind.Relative));
            udalitButton.Text = AppResources.удалить;
            udalitButton.Click += new EventHandler(Udalit);

            ApplicationBarIconButton spravkaButton = new ApplicationBarIconButton(new System.Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            spravkaButton.Text = AppResources.справка;
            spravkaButton.Click += new EventHandler(Spravka);

            ApplicationBar.Buttons.Add(settButton);
            ApplicationBar.Buttons.Add(udalitButton);
            ApplicationBar.Buttons.Add(spravkaButton);
        }

        /// <summary>
        /// Its value is passed on to MainPage.SmenschikilistPickerObnovlenie in OnNavigatedFrom.
        /// </summary>
        public String SmenschikilistPickerObnovlenie2
        {
            get;
            set;
        }

        //Кнопка добавить
        private void Dobabit(object sender, EventArgs e)
        {
            LicenseInformation license = new LicenseInformation();
            // A full license navigates straight to the add page. A trial license is limited by the
            // number of rows in listBox1, which mirrors the file after each ZagruzkaListBox1 call.
            if (license.IsTrial() == false)
            {
                NavigationService.Navigate(new Uri("/Smenschiki/NewSmenschik.xaml", UriKind.Relative));
            }
            else
            {
                // Example: with 3 names the trial navigates to the add page, but with 4 it shows
                // the limit message. OK opens the store detail page for the fixed content
                // identifier, and Cancel just returns.
                if (listBox1.Items.Count >= 4)
                {
                    MessageBoxResult result1 = MessageBox.Show(AppResources.Количество_сменщиков_в_пробной_версии_программы_ограничено_четырьмя, AppResources.Внимание, MessageBoxButton.OKCancel);
                    if (result1 == MessageBoxResult.OK)
                    {
                        MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                        marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;
                        marketplaceDetailTask.ContentIdentifier = "00000000-0000-0000-0000-000000000000";
                        marketplaceDetailTask.Show();
                        return;
                    }
                    if (result1 == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }
                else
                {
                    NavigationService.Navigate(new Uri("/Smenschiki/NewSmenschik.xaml", UriKind.Relative));
                }
            }
            return;
        }

        //Кнопка удалить
        private void Udalit(object sender, EventArgs e)
        {
            // With nothing selected, the method shows a prompt and stops before any file access.
            if (listBox1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.Выберите_сменщика+"!");
                return;
            }

            MessageBoxResult result1 = MessageBox.Show(AppResources.Удалить_сменщика+" - " + listBox1.SelectedItem.ToString(), AppResources.Подтвердите, MessageBoxButton.OKCancel);
            // если нажали ОК
            if (result1 == MessageBoxResult.OK)
            {
                // Loads the file and removes every Smenschik element whose SmenschikNazvanie text
                // equals the selected name, so duplicate names are all removed together.
                using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream fileIn13 = myIsolatedStorage.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);

                    SmenschikiFail = XDocument.Load(fileIn13);

                    IEnumerable<XElement> s2 = from r2 in SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")
                                               where r2.Value == listBox1.SelectedItem.ToString()
                                               select r2.Parent;

                    s2.Remove();

                    // The read stream is disposed here so that the file can be reopened for
                    // writing in the next block.
                    fileIn13.Dispose();

                    SmenschikiObnovlenieUdalenie = "";
                }

                using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // FileMode.Create truncates the existing file before the edited document is
                    // written.
                    IsolatedStorageFileStream fileIn13 = myIsolatedStorage.OpenFile("Smenschiki.Xml", FileMode.Create, FileAccess.Write);

                    SmenschikiFail.Save(fileIn13);

                    fileIn13.Dispose();

                    SmenschikiObnovlenieUdalenie = "да";
                }

                // The list has not been reloaded yet, so SelectedItem still holds the deleted name
                // for this comparison. If that name was the main one, the setting is cleared to
                // null.
                if (listBox1.SelectedItem.ToString() == settings.SmenschikOsnovnoiSetting)
                {
                    settings.SmenschikOsnovnoiSetting = null;
                    MessageBox.Show(AppResources.Удалили_основного_сменщика);                    
                }

                // This reload runs after the comparison because Items.Clear drops the selection,
                // which would leave SelectedItem null.
                ZagruzkaListBox1();

                return;
            }
            // если нажали отмена
            if (result1 == MessageBoxResult.Cancel)
            {
                return;
            }
        }

        //Обработчик нажатия кнопки Справка
        private void Spravka(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Spravka.xaml?name=Smenschiki", UriKind.Relative));
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs args)
        {
            base.OnNavigatedTo(args);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsolatedStorageFileStream fileIn1 = myIsolatedStorage.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);

                GrafikiFail = XDocument.Load(fileIn1);

                // A missing GrafikTip element casts to null, which is not equal to "O", so it
                // passes the first test. A missing GrafikSvoi also casts to null, which fails the
                // "Y" test.
                IEnumerable<XElement> s3 = from r3 in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                                           where (string)r3.Parent.Element("GrafikTip") != "O"
                                           where (string)r3.Parent.Element("GrafikSvoi") == "Y"
                                           select r3;

                // GoBack only queues the navigation back. The stream is still disposed afterwards,
                // and the list is still loaded.
                if (s3.Count() == 0)
                {
                    MessageBox.Show(AppResources.У_вас_нет_графиков, AppResources.Ошибка, MessageBoxButton.OK);
                    NavigationService.GoBack();
                }

                fileIn1.Dispose();
            }

            ZagruzkaListBox1();
        }

        /// <summary>
        /// Refills listBox1 with the text of each SmenschikNazvanie in file order. A duplicate name
        /// appears twice, and a Smenschik without that element adds no row.
        /// </summary>
        private void ZagruzkaListBox1()
        {
            listBox1.Items.Clear();

            using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsolatedStorageFileStream fileIn1 = myIsolatedStorage.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                SmenschikiFail = XDocument.Load(fileIn1);

                IEnumerable<XElement> s1 = from r1 in SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")
                                           select r1;

                foreach (XElement zap in s1)
                {
                    listBox1.Items.Add((string)zap);
                }

                fileIn1.Dispose();
            }
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs args)
        {
            // The values are handed over only when the destination page is MainPage, and this
            // happens before the base call.
            if (args.Content is MainPage)
            {
                (args.Content as MainPage).SmenschikilistPickerObnovlenie = SmenschikilistPickerObnovlenie2;
                (args.Content as MainPage).SmenschikilistPickerObnovlenieUdalenie = SmenschikiObnovlenieUdalenie;
            }
            base.OnNavigatedFrom(args);
        }
    }
}
