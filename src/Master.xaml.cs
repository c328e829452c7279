using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Tasks;

namespace Сменщик
{
    /// <summary>
    /// The wizard: a new schedule, a new coworker, then the holidays, one page each. The names
    /// those pages hand back are passed on to MainPage when the user returns there. The pages
    /// hand back null when nothing changed there, so the last name handed back is kept.
    /// </summary>
    public partial class Master : PhoneApplicationPage
    {
        AppSettings settings = new AppSettings();

        string grafik2, smenschik2, udalenie2;

        public Master()
        {
            InitializeComponent();

            // Only the dark theme shows the configured background image, as on the other pages.
            if ((Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible)
            {
                ImageBrush imgb = new ImageBrush();
                imgb.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                imgb.Stretch = Stretch.None;
                LayoutRoot.Background = imgb;
            }
        }

        public string GrafikilistPickerObnovlenie2 { get { return grafik2; } set { if (value != null) grafik2 = value; } }

        public string SmenschikilistPickerObnovlenie2 { get { return smenschik2; } set { if (value != null) smenschik2 = value; } }

        public string SmenschikilistPickerObnovlenieUdalenie2 { get { return udalenie2; } set { if (value != null) udalenie2 = value; } }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Grafiki/NewGrafik.xaml", UriKind.RelativeOrAbsolute));
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // The trial allows at most four coworkers, as on the coworkers page; the wizard has no
            // list, so the file is counted.
            LicenseInformation license = new LicenseInformation();
            using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream fileIn1 = myIsolatedStorage.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read))
            {
                if (license.IsTrial() && XDocument.Load(fileIn1).Element("Smenschiki").Elements("Smenschik").Count() >= 4)
                {
                    if (MessageBox.Show(AppResources.Количество_сменщиков_в_пробной_версии_программы_ограничено_четырьмя, AppResources.Внимание, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                        marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;
                        marketplaceDetailTask.ContentIdentifier = "00000000-0000-0000-0000-000000000000";
                        marketplaceDetailTask.Show();
                    }
                    return;
                }
            }
            NavigationService.Navigate(new Uri("/Smenschiki/NewSmenschik.xaml", UriKind.RelativeOrAbsolute));
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Prazdniki/Prazdniki.xaml", UriKind.RelativeOrAbsolute));
        }

        protected override void OnNavigatedFrom(NavigationEventArgs args)
        {
            if (args.Content is MainPage)
            {
                (args.Content as MainPage).GrafikilistPickerObnovlenie = GrafikilistPickerObnovlenie2;
                (args.Content as MainPage).SmenschikilistPickerObnovlenie = SmenschikilistPickerObnovlenie2;
                (args.Content as MainPage).SmenschikilistPickerObnovlenieUdalenie = SmenschikilistPickerObnovlenieUdalenie2;
            }
            base.OnNavigatedFrom(args);
        }
    }
}
