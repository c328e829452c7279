/*
 * Lists the transfers stored for one colleague in the isolated-storage file Smenschiki.Xml and
 * lets the user add, edit or delete them. The constructor fills listPicker1 with colleague names
 * from the file. ZagruzkaListBox1 reads the file again and rebuilds listBox1 on each change of the
 * picked colleague, on each return from another page and after each deletion. It also fills
 * PerevodVremiaSozdania in the same order as the list rows, so a row's index gives the creation
 * time that identifies its transfer for editing and deletion. A deletion records the colleague
 * name in PerevodilistPickerObnovlenie2, which OnNavigatedFrom passes on to MainPage.
 */
using System;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Globalization;
using System.Windows;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using System.IO;

namespace Сменщик
{
    public partial class Perevodi : PhoneApplicationPage
    {
        //Global Variables
        //------------------------------------------------
        DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        /// <summary>
        /// Creation times are turned into text with this fixed format wherever they act as a key,
        /// in the query string for EditPerevod and in the match used for deletion, so the key text
        /// does not depend on the phone's culture.
        /// </summary>
        DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
        AppSettings settings = new AppSettings();
        XDocument SmenschikiFail;
        /// <summary>
        /// Holds either the colleague name read from the query string or the address of the page
        /// opened last; both uses share this one field.
        /// </summary>
        string ViborPerevod;
        /// <summary>
        /// Filled by ZagruzkaListBox1 so that entry i is the creation time of the transfer shown in
        /// row i of listBox1; Izmenit and Udalit depend on this match between index and row.
        /// </summary>
        DateTime[] PerevodVremiaSozdania;
        /// <summary>
        /// Read from the theme resources once, when the page is built; the constructor uses it to
        /// choose which background brush to set.
        /// </summary>
        Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];


        //Constructor
        //------------------------------------------------
        public Perevodi()
        {
            // Must come first: listPicker1 and LayoutRoot stay null until InitializeComponent
            // looks them up, and both are used in the lines below.
            InitializeComponent();
            ZagruzkalistPicker1();

            if (darkBackgroundVisibility == Visibility.Visible)
            {
                ImageBrush EveningBrush = new ImageBrush();
                // In the dark theme the background image path comes from the stored FonSetting.
                EveningBrush.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative)); ;
                EveningBrush.Stretch = Stretch.None;
                LayoutRoot.Background = EveningBrush;

            }

            else
            {
                ImageBrush MorningBrush = new ImageBrush();
                MorningBrush.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                MorningBrush.Stretch = Stretch.None;
                LayoutRoot.Background = MorningBrush;
            }

            // The bar is built in code so that its opacity can follow the stored
            // AppBarOpacitySetting and its labels can come from AppResources.
            ApplicationBar = new ApplicationBar();
            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = true;
            ApplicationBar.Opacity = settings.AppBarOpacitySetting;

            ApplicationBarIconButton AppBarDobabit = new ApplicationBarIconButton(new Uri("/Images/Dobabit.png", UriKind.Relative));
            AppBarDobabit.Text = AppResources.добавить;
            AppBarDobabit.Click += new EventHandler(Dobabit);

            ApplicationBarIconButton AppBarIzmenit = new ApplicationBarIconButton(new Uri("/Images/Izmenit.png", UriKind.Relative));
            AppBarIzmenit.Text = AppResources.изменить;
            AppBarIzmenit.Click += new EventHandler(Izmenit);

            ApplicationBarIconButton AppBarUdalit = new ApplicationBarIconButton(new Uri("/Images/Udalit.png", UriKind.Relative));
            AppBarUdalit.Text = AppResources.удалить;
            AppBarUdalit.Click += new EventHandler(Udalit);

            ApplicationBarIconButton AppBarSpravka = new ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            AppBarSpravka.Text = AppResources.справка;
            AppBarSpravka.Click += new EventHandler(Spravka);

            // Buttons appear on the bar in the order they are added here; the bar holds at most
            // four icon buttons.
            ApplicationBar.Buttons.Add(AppBarDobabit);
            ApplicationBar.Buttons.Add(AppBarIzmenit);
            ApplicationBar.Buttons.Add(AppBarUdalit);
            ApplicationBar.Buttons.Add(AppBarSpravka);
        }

        /// <summary>
        /// Stays null until a deletion sets it to the picked colleague's name; OnNavigatedFrom
        /// hands whatever it holds to MainPage.
        /// </summary>
        public string PerevodilistPickerObnovlenie2 { get; set; }


        //ButtonClick
        //------------------------------------------------
        void Dobabit(Object sender, EventArgs e)
        {
            // The picked colleague's name is escaped so that spaces or characters such as & cannot
            // break the query string read by NewPerevod.
            ViborPerevod = "/Perevodi/NewPerevod.xaml?name=" + Uri.EscapeDataString(listPicker1.SelectedItem.ToString());
            NavigationService.Navigate(new Uri(ViborPerevod, UriKind.RelativeOrAbsolute));
        }
        void Izmenit(Object sender, EventArgs e)
        {
            // SelectedIndex is -1 when no row is selected, and then there is no creation time to
            // pass on.
            if (listBox1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.Выберите_перевод + "!");
                return;
            }
            // The transfer is named by its creation time in en-US form, for example "3/5/2014
            // 2:07:00 PM", taken from the array entry with the same index as the selected row.
            ViborPerevod = "/Perevodi/EditPerevod.xaml?smenschik=" + Uri.EscapeDataString(listPicker1.SelectedItem.ToString()) + "&perevod=" + PerevodVremiaSozdania[listBox1.SelectedIndex].ToString(my_en_US);
            NavigationService.Navigate(new Uri(ViborPerevod, UriKind.RelativeOrAbsolute));
        }
        void Udalit(Object sender, EventArgs e)
        {
            if (listBox1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.Выберите_перевод + "!");
                return;
            }
            else
            {
                // The confirmation shows the time in the phone's own culture; only the matching
                // done below uses the en-US text.
                MessageBoxResult result = MessageBox.Show(AppResources.Удалить_перевод + " - " + PerevodVremiaSozdania[listBox1.SelectedIndex].ToString("dd MMMM yyyy HH:mm",myDTFI), AppResources.Подтвердите, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    using (var isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // The whole document is read into SmenschikiFail, the matching Perevod
                        // elements are removed in memory, and the reading stream is closed before
                        // the file is opened again for writing.
                        IsolatedStorageFileStream fileStream = isoStore.OpenFile("Smenschiki.Xml", System.IO.FileMode.Open, FileAccess.Read);
                        SmenschikiFail = XDocument.Load(fileStream);
                        // A transfer is matched by its creation time written in en-US form. This
                        // must be the same text the file stores, or nothing is removed. Only the
                        // selected colleague's Perevod with that value is deleted.
                        var zapros = from c in SmenschikiFail.Descendants("Perevod").Elements("PerevodVremiaSozdania") where c.Value == PerevodVremiaSozdania[listBox1.SelectedIndex].ToString(my_en_US) where c.Parent.Parent.Parent.Element("SmenschikNazvanie").Value == listPicker1.SelectedItem.ToString() select c.Parent;
                        zapros.Remove();
                        fileStream.Dispose();
                    }

                    using (var isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // FileMode.Create empties the existing file, so the saved document
                        // replaces the old content in full.
                        IsolatedStorageFileStream fileStream = isoStore.OpenFile("Smenschiki.Xml", System.IO.FileMode.Create, FileAccess.Write);
                        SmenschikiFail.Save(fileStream);
                        fileStream.Dispose();
                        // Recording the name tells MainPage, through OnNavigatedFrom, which
                        // colleague's data changed.
                        PerevodilistPickerObnovlenie2 = listPicker1.SelectedItem.ToString();
                    }
                    // The list is rebuilt from the file just saved, which also rebuilds
                    // PerevodVremiaSozdania so that indexes match the rows again.
                    ZagruzkaListBox1();
                }
                else
                    return;
            }
        }
        void Spravka(Object sender, EventArgs e)
        {
            // The name argument tells the help page which topic to show.
            NavigationService.Navigate(new Uri("/Spravka.xaml?name=Perevodi", UriKind.RelativeOrAbsolute));
        }




        //Navigating Overloads
        //------------------------------------------------
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs args)
        {
            IDictionary<string, string> queryString = this.NavigationContext.QueryString;
            if (queryString.ContainsKey("name"))
            {
                // When it is present, the name is kept so the picker can be set to that colleague
                // below.
                ViborPerevod = NavigationContext.QueryString["name"];
            }

            // The stored name is applied only once the picker already has a selection, and only
            // on the way in: on a return the picker keeps the colleague picked here, and ViborPerevod
            // may then hold the address of the page that was opened.
            if (listPicker1.SelectedIndex != -1 && args.NavigationMode != System.Windows.Navigation.NavigationMode.Back)
            {
                // Setting SelectedItem raises SelectionChanged, and that handler reloads listBox1
                // for the new colleague.
                listPicker1.SelectedItem = ViborPerevod;
            }
            // On a return from NewPerevod or EditPerevod the transfers are read again, since that
            // page may have changed the file.
            if (args.NavigationMode == System.Windows.Navigation.NavigationMode.Back)
            {
                ZagruzkaListBox1();
            }
            base.OnNavigatedTo(args);
        }


        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs args)
        {
            // args.Content is the page being navigated to, so the value is passed only when that
            // page is MainPage.
            if (args.Content is MainPage)
            {
                (args.Content as MainPage).SmenschikilistPickerObnovlenie = PerevodilistPickerObnovlenie2;
            }
            base.OnNavigatedFrom(args);
        }




        //Other Functions
        //------------------------------------------------
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs after the constructor has filled the picker; with no colleagues in the file
            // there is nothing to list, so the user is told so and sent back.
            if (listPicker1.Items.Count() == 0)
            {
                MessageBox.Show(AppResources.У_вас_нет_сменщиков, AppResources.Ошибка, MessageBoxButton.OK);
                NavigationService.GoBack();
            }
        }

        private void listPicker1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each change of colleague reloads the transfers from the file.
            ZagruzkaListBox1();
        }


        void ZagruzkalistPicker1()
        {
            // Cleared first, so calling this again does not add the names a second time.
            listPicker1.Items.Clear();
            using (var isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsolatedStorageFileStream fileStream = isoStore.OpenFile("Smenschiki.Xml", System.IO.FileMode.Open, FileAccess.Read);
                SmenschikiFail = XDocument.Load(fileStream);

                // One picker entry is made for each Smenschik element under the root Smenschiki
                // element, using the text of its SmenschikNazvanie child.
                var zapros = from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie") select c;
                foreach (XElement PerevodNazvanieSmenschika in zapros)
                {
                    listPicker1.Items.Add((string)PerevodNazvanieSmenschika);
                }
                
                fileStream.Dispose();
            }
        }

        void ZagruzkaListBox1()
        {
            // With no colleague picked, nothing is done, and both listBox1 and
            // PerevodVremiaSozdania keep their old content.
            if (listPicker1.SelectedIndex != -1)
            {
                listBox1.Items.Clear(); 
                using (var isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream fileStream = isoStore.OpenFile("Smenschiki.Xml", System.IO.FileMode.Open, FileAccess.Read);
                    SmenschikiFail = XDocument.Load(fileStream);

                    // A Perevod belongs to the colleague whose SmenschikNazvanie is a child of the
                    // Perevod's grandparent; the same nesting is used by the deletion query in
                    // Udalit.
                    var zapros = from c in SmenschikiFail.Descendants("Perevod") where c.Parent.Parent.Element("SmenschikNazvanie").Value == listPicker1.SelectedItem.ToString() select c;
                    // Transfers whose schedule name is one of the three listed values are left
                    // out, and the rest are sorted newest first by creation time. The query is
                    // lazy, so Count and the foreach below each run it again over the loaded
                    // document.
                    var results = from c2 in zapros where c2.Element("PerevodGrafikNazvanie").Value != "Отгул" where c2.Element("PerevodGrafikNazvanie").Value != "Больничный" where c2.Element("PerevodGrafikNazvanie").Value != "Отпуск" orderby (DateTime)c2.Element("PerevodVremiaSozdania") descending select new { ZaprosVremiaSozdania = c2.Element("PerevodVremiaSozdania"), ZaprosVremiaNachalo = c2.Element("PerevodVremiaNachalo"), ZaprosVremiaKonets = c2.Element("PerevodVremiaKonets"), ZaprosGrafikNazvanie = c2.Element("PerevodGrafikNazvanie"), ZaprosGrafikBrigada = c2.Element("SmenschikBrigada") };
                    if (results.Count() != 0)
                    {
                      
                            int i = 0;
                            // The array is sized to the number of rows, and i goes up by one for
                            // each row added, so array position and row index stay equal.
                            PerevodVremiaSozdania = new DateTime[results.Count()];
                            foreach (var w in results)
                            {
                                // The XElement cast parses the stored text into a DateTime, which
                                // Izmenit and Udalit later format again in en-US form to match the
                                // file.
                                PerevodVremiaSozdania[i] = (DateTime)w.ZaprosVremiaSozdania;

                                ListBoxItem item = new ListBoxItem();
                                StackPanel sp = new StackPanel();

                                TextBlock perevodvremiasozdaniatext = new TextBlock();
                                perevodvremiasozdaniatext.Text = AppResources.Создан + " : " + ((DateTime)w.ZaprosVremiaSozdania).ToString("dd MMMM yyyy HH:mm",myDTFI);
                                perevodvremiasozdaniatext.Margin = new Thickness(0, 0, 0, 0);
                                perevodvremiasozdaniatext.FontSize = 20;
                                perevodvremiasozdaniatext.TextWrapping = TextWrapping.Wrap;
                                perevodvremiasozdaniatext.Opacity = 0.5f;
                                sp.Children.Add(perevodvremiasozdaniatext);

                                TextBlock grafiknazvaniietext = new TextBlock();
                                // The second line shows the schedule name and the crew taken from
                                // the SmenschikBrigada element of the same Perevod.
                                grafiknazvaniietext.Text = w.ZaprosGrafikNazvanie.Value + " - " + w.ZaprosGrafikBrigada.Value;
                                grafiknazvaniietext.Margin = new Thickness(0, 0, 0, 0);
                                grafiknazvaniietext.FontSize = 28;
                                grafiknazvaniietext.TextWrapping = TextWrapping.Wrap;
                                sp.Children.Add(grafiknazvaniietext);

                                TextBlock data = new TextBlock();
                                // An end time of DateTime.MaxValue marks a transfer with no end.
                                // It is stored as the text "12/31/9999 11:59:59 PM", which is
                                // compared as stored, and shown as the unlimited text rather than
                                // a date.
                                if (w.ZaprosVremiaKonets.Value != "12/31/9999 11:59:59 PM")
                                {
                                    data.Text = ((DateTime)w.ZaprosVremiaNachalo).ToString("dd MMMM yyyy",myDTFI) + " - " + ((DateTime)w.ZaprosVremiaKonets).ToString("dd MMMM yyyy",myDTFI);
                                }
                                else
                                {
                                    data.Text = ((DateTime)w.ZaprosVremiaNachalo).ToString("dd MMMM yyyy",myDTFI) + " - " + AppResources.Неограничено;
                                }
                                data.Margin = new Thickness(0, 0, 0, 0);
                                data.FontSize = 24;
                                data.TextWrapping = TextWrapping.Wrap;
                                sp.Children.Add(data);

                                // An empty 50-pixel border works as spacing below each transfer in
                                // the list.
                                Border borrr = new Border();
                                borrr.Height = 50;
                                borrr.Margin = new Thickness(0, 0, 0, 0);
                                sp.Children.Add(borrr);

                                item.Content = sp;
                                listBox1.Items.Add(item);
                                i++;

                            }
                        
                    }
                    // The reading stream is closed in every case, including when no transfer
                    // matched and listBox1 was left empty.
                    fileStream.Dispose();
                }
            }
        }
     }
}
