using System;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace Сменщик
{
    /// <summary>
    /// The wizard: a new schedule, a new coworker, then the holidays, one page each. The names
    /// those pages hand back are passed on to MainPage when the user returns there.
    /// </summary>
    public partial class Master : PhoneApplicationPage
    {
        public Master()
        {
            InitializeComponent();
        }

        public string GrafikilistPickerObnovlenie2 { get; set; }

        public string SmenschikilistPickerObnovlenie2 { get; set; }

        public string SmenschikilistPickerObnovlenieUdalenie2 { get; set; }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Grafiki/NewGrafik.xaml", UriKind.RelativeOrAbsolute));
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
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
