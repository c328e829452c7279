/*
 * Shows the user's own schedules from Grafiki.Xml in a list box, opens a separate page to add one,
 * and deletes the selected schedule along with every transfer in Smenschiki.Xml that names it.
 * Each change follows the same steps: load the XML file from isolated storage, remove the matching
 * elements in memory, then write the whole document back before rebuilding the list. The document
 * fields and the string members are shared between the delete handler and navigation. When the
 * user leaves for MainPage, those strings are passed on so it can tell which of its pickers to
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;
using System.Globalization;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;

namespace Сменщик
{
    public partial class Grafiki : PhoneApplicationPage
    {
        System.Globalization.DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        System.Globalization.DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;

        AppSettings settings = new AppSettings();

        /// <summary>
        /// Read once from the theme resources when the page is created. The constructor uses it to
        /// choose which background brush to build.
        /// </summary>
        Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];
        public Grafiki()
        {
            InitializeComponent();

            //fon

            if (darkBackgroundVisibility == Visibility.Visible)
            {
                //Светлый фон   
                ImageBrush myBrush = new ImageBrush();
                // The saved background setting is turned into a relative image URI. Stretch.None
                // draws the image at its natural size instead of scaling it to the page.
                myBrush.ImageSource = new BitmapImage(new Uri(settings.FonSetting.ToString(), UriKind.Relative));
                myBrush.Stretch = Stretch.None;
                LayoutRoot.Background = myBrush;
            }
            else
            {
                //Темный фон
                ImageBrush myBrush = new ImageBrush();
                myBrush.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                myBrush.Stretch = Stretch.None;
                LayoutRoot.Background = myBrush;
            }

            //ApplicationBar_прозрачность:
            this.ApplicationBar = new ApplicationBar();
            this.ApplicationBar.IsVisible = true;
            this.ApplicationBar.IsMenuEnabled = true;
            // The bar's opacity comes from the saved setting, so it matches whatever the user
            // chose elsewhere.
            this.ApplicationBar.Opacity = settings.AppBarOpacitySetting;

            //Кнопки

            ApplicationBarIconButton button2 = new ApplicationBarIconButton(new Uri("/Images/Dobabit.png", UriKind.Relative));
            button2.Text = AppResources.добавить;
            button2.Click += new EventHandler(Dobabit);

            ApplicationBarIconButton button1 = new ApplicationBarIconButton(new Uri("/Images/Udalit.png", UriKind.Relative));
            button1.Text = AppResources.удалить;
            button1.Click += new EventHandler(Udalit);

            ApplicationBarIconButton button5 = new ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            button5.Text = AppResources.справка;
            button5.Click += new EventHandler(Spravka);

            // The order of these Add calls sets the order of the buttons on the bar: add, delete,
            // help.
            this.ApplicationBar.Buttons.Add(button2);
            this.ApplicationBar.Buttons.Add(button1);
            this.ApplicationBar.Buttons.Add(button5);
        }

        /// <summary>
        /// Not assigned anywhere in this class. OnNavigatedFrom passes its current value to
        /// MainPage.GrafikilistPickerObnovlenie, so it stays null unless something outside sets it.
        /// </summary>
        public string GrafikilistPickerObnovlenie2
        {
            get;
            set;
        }

        /// <summary>
        /// Assigned only by Udalit, and only when the deleted schedule had a transfer under the
        /// main shift worker from settings. OnNavigatedFrom passes it on to MainPage.
        /// </summary>
        public string SmenschikOsnovnoilistPickerObnovlenie2
        {
            get;
            set;
        }

        //Кнопка добавить
        private void Dobabit(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Grafiki/NewGrafik.xaml", UriKind.RelativeOrAbsolute));
        }

        //Кнопка удалить
        private void Udalit(object sender, EventArgs e)
        {

            // With no selection, SelectedItem is null and the ToString calls below would throw, so
            // the method stops here with a prompt.
            if (listBox1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.Выберите_график + "!");
                return;
            }

            // Deletion needs two OK answers in a row. Choosing Cancel on the first dialog skips
            // the whole if block and simply ends the method.
            MessageBoxResult result = MessageBox.Show(AppResources.Удалить_график + " - " + listBox1.SelectedItem.ToString() + ".", AppResources.Подтвердите, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                MessageBoxResult result2 = MessageBox.Show(AppResources.Также_будут_удалены_привязанные_переводы, AppResources.Внимание, MessageBoxButton.OKCancel);
                if (result2 == MessageBoxResult.OK)
                {


                    using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        IsolatedStorageFileStream rawStream = isolatedStorage.OpenFile("Smenschiki.Xml",
                            System.IO.FileMode.Open, FileAccess.Read);

                        SmenschikiFail = XDocument.Load(rawStream);

                        // Walks up three levels from PerevodGrafikNazvanie to the element that
                        // holds SmenschikNazvanie. The result counts only transfers for this
                        // schedule that belong to the main shift worker.
                        var t = from c in SmenschikiFail.Descendants("Perevod").Elements("PerevodGrafikNazvanie")
                                where c.Value == listBox1.SelectedItem.ToString()
                                where c.Parent.Parent.Parent.Element("SmenschikNazvanie").Value == settings.SmenschikOsnovnoiSetting
                                select c;

                        // This pass only reads the file. Its single effect is to record the main
                        // worker's name, so MainPage knows that worker's transfers have changed.
                        if (t.Count() != 0)
                        {
                            SmenschikOsnovnoilistPickerObnovlenie2 = settings.SmenschikOsnovnoiSetting;
                        }

                        rawStream.Dispose();
                    }

                    using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        IsolatedStorageFileStream rawStream = isolatedStorage.OpenFile("Smenschiki.Xml",
                            System.IO.FileMode.Open, FileAccess.Read);

                        SmenschikiFail = XDocument.Load(rawStream);

                        // Unlike the check above, this match is not limited to one worker. Every
                        // Perevod with this schedule name is selected, whichever worker it sits
                        // under.
                        var b1 = from c in SmenschikiFail.Descendants("Perevod").Elements("PerevodGrafikNazvanie")
                                 where c.Value == listBox1.SelectedItem.ToString()
                                 select c.Parent;

                        // The Remove extension copies the matches into a list before detaching
                        // them, so removing elements while the query runs over the same document
                        // is fine.
                        b1.Remove();

                        rawStream.Dispose();
                    }

                    using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // FileMode.Create truncates the existing file, so the saved document fully
                        // replaces the old content instead of being written over part of it.
                        IsolatedStorageFileStream rawStream = isolatedStorage.OpenFile("Smenschiki.Xml",
                            System.IO.FileMode.Create, FileAccess.Write);

                        SmenschikiFail.Save(rawStream);
                        rawStream.Dispose();
                    }

                    using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        IsolatedStorageFileStream rawStream = isolatedStorage.OpenFile("Grafiki.Xml",
                           System.IO.FileMode.Open, FileAccess.Read);

                        GrafikiFail = XDocument.Load(rawStream);

                        // Only schedules marked GrafikSvoi "Y" are removed. If a Grafik has no
                        // GrafikSvoi element, the string cast gives null and that Grafik is kept.
                        var b2 = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                                    where c.Value == listBox1.SelectedItem.ToString()
                                    where (string)c.Parent.Element("GrafikSvoi") == "Y"
                                    select c.Parent;
                        
                        b2.Remove();

                        rawStream.Dispose();

                        // This field stays null until a deletion reaches this line.
                        // OnNavigatedFrom passes its value to
                        // MainPage.GrafikilistPickerObnovlenieUdalenie.
                        GrafikiObnovlenieUdalenie = "";
                    }

                    using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        IsolatedStorageFileStream rawStream = isolatedStorage.OpenFile("Grafiki.Xml",
                            System.IO.FileMode.Create, FileAccess.Write);

                        GrafikiFail.Save(rawStream);
                        rawStream.Dispose();
                    }

                    // Rebuilds the list from the file that was just saved. This removes the
                    // deleted name and clears the selection.
                    ZagruzkaListBox1();
                                      
                    return;
                }
                if (result2 == MessageBoxResult.Cancel)
                {
                    return;
                }

            }
        }


        /// <summary>
        /// Set by Udalit and read by OnNavigatedFrom.
        /// </summary>
        string GrafikiObnovlenieUdalenie;

        //кнопка справка
        private void Spravka(object sender, EventArgs e)
        {
           // The name query parameter tells the help page which topic to show.
           this.NavigationService.Navigate(new Uri("/Spravka.xaml?name=Grafiki", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Each load in Udalit or ZagruzkaListBox1 replaces these. Between a load and its save,
        /// they hold the only edited copy.
        /// </summary>
        XDocument GrafikiFail;
        XDocument SmenschikiFail;

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs args)
        {
            base.OnNavigatedTo(args);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires each time the page enters the visual tree, including on return from
            // another page, so the list is rebuilt on each of those visits.
            ZagruzkaListBox1();
        }

        /// <summary>
        /// Clears the list, then adds the names of schedules that have GrafikSvoi "Y" and a
        /// GrafikTip other than "O". A missing GrafikTip casts to null, so that schedule still
        /// passes the filter. For example, a Grafik with GrafikTip "O" and GrafikSvoi "Y" is left
        /// out.
        /// </summary>
        private void ZagruzkaListBox1()
        {
            listBox1.Items.Clear();
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsolatedStorageFileStream rawStream = isolatedStorage.OpenFile("Grafiki.Xml",
                   System.IO.FileMode.Open, FileAccess.Read);

                GrafikiFail = XDocument.Load(rawStream);

                var c = from d in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                        where (string)d.Parent.Element("GrafikTip") != "O"
                        where (string)d.Parent.Element("GrafikSvoi") == "Y"
                        select d;

                string r;
                foreach (var a in c)
                {
                    r = (string)a;
                    listBox1.Items.Add(r);
                }

                rawStream.Dispose();
            }
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs args)
        {
            // Reloads the list when the page being navigated to is NewGrafik, before that page
            // opens.
            if (args.Content is NewGrafik)
            {
                ZagruzkaListBox1();
            }
            // Gives MainPage the three values gathered here, so it can decide which of its lists
            // to refresh.
            if (args.Content is MainPage)
            {
                (args.Content as MainPage).GrafikilistPickerObnovlenie = GrafikilistPickerObnovlenie2;
                (args.Content as MainPage).GrafikilistPickerObnovlenieUdalenie = GrafikiObnovlenieUdalenie;
                (args.Content as MainPage).SmenschikilistPickerObnovlenie = SmenschikOsnovnoilistPickerObnovlenie2;

            }
            base.OnNavigatedFrom(args);
        }

    }
}
