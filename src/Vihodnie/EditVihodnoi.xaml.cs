/*
 * Edits one Perevod record of a shift worker stored in Smenschiki.Xml. OnNavigatedTo reads the
 * worker name and the record's creation time from the query string. On the first Loaded,
 * ZaprosPerevoda finds that record, the graph picker is filled from Grafiki.Xml, and the date
 * pickers are set. The save button checks the dates, reloads the file, overwrites the record's
 * elements in memory and rewrites the whole file. After a save, OnNavigatedFrom passes the worker
 * name back to the Vihodnie page.
 */
namespace Сменщик
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Xml.Linq;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using Microsoft.Phone.Controls;
    using System.Globalization;
    using System.Windows.Navigation;
    using Microsoft.Phone.Shell;




    public partial class EditVihodnoi : PhoneApplicationPage
    {

        /// <summary>
        /// Dates are shown in the current culture but stored and parsed in en-US format, so the
        /// text saved in the file has the same form under any phone culture.
        /// </summary>
        private DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        private DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
        private XDocument GrafikiFail;
        private string GrafikNazvanie = "";
        private string VremiaNachalo = "";
        private string VremiaKonets = "";
        private XDocument SmenschikiFail;
        private string smenschik;
        private string vihodnoi;
        /// <summary>
        /// Set to 1 after the first Loaded, so a later Loaded, such as on returning from the help
        /// page, does not reload stored values over unsaved edits.
        /// </summary>
        int a;
        /// <summary>
        /// Stays null unless Dobabit saves; OnNavigatedFrom passes it to Vihodnie.
        /// </summary>
        string VihodnieObnovlenie;
        private string SmenschikBrigada = "";

        AppSettings settings = new AppSettings();
        System.Windows.Visibility darkBackgroundVisibility =
        (System.Windows.Visibility)System.Windows.Application.Current.Resources["PhoneDarkThemeVisibility"];

        public EditVihodnoi()
        {
            InitializeComponent();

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


            // The application bar is built in code with a save button wired to Dobabit and a help
            // button wired to Spravka; its opacity comes from settings.
            ApplicationBar = new ApplicationBar();
            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = true;
            ApplicationBar.Opacity = settings.AppBarOpacitySetting;


            ApplicationBarIconButton btnZapros = new ApplicationBarIconButton(new Uri("/Images/Sochranit.png", UriKind.Relative));
            btnZapros.Text = AppResources.добавить;
            btnZapros.Click += new EventHandler(Dobabit);

            ApplicationBarIconButton btnSpravka = new ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            btnSpravka.Text = AppResources.справка;
            btnSpravka.Click += new EventHandler(Spravka);


            ApplicationBar.Buttons.Add(btnZapros);
            ApplicationBar.Buttons.Add(btnSpravka);

        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (a == 0)
            {
                // ZaprosPerevoda must run first because it fills the GrafikNazvanie, VremiaNachalo
                // and VremiaKonets fields, which the picker selection and both date parses below
                // read.
                ZaprosPerevoda();
                ZagruzkalistPicker2();
                // Stored times are en-US text, for example "3/15/2014 8:00:00 AM", so they are
                // parsed with the en-US format rather than the current culture.
                datePicker1.Value = DateTime.Parse(VremiaNachalo, my_en_US);
                 datePicker2.Value = DateTime.Parse(VremiaKonets, my_en_US);
                a = 1;
            }
        }

        private void ZagruzkalistPicker2()
        {
            listPicker2.Items.Clear();



            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsolatedStorageFileStream GrafikIsolatedStorageFile = store.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                GrafikiFail = XDocument.Load(GrafikIsolatedStorageFile);

                // Only Grafik elements whose GrafikTip child equals "O" contribute their
                // GrafikNazvanie to the picker.
                var GrafikNazvanie = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                                     where (string)c.Parent.Element("GrafikTip") == "O"
                                     select c;
                // If no graph matches, a message is shown and the page navigates back.
                if (GrafikNazvanie.Count() == 0)
                {
                    MessageBox.Show(AppResources.У_вас_нет_графиков, AppResources.Ошибка, MessageBoxButton.OK);
                    GrafikIsolatedStorageFile.Dispose();
                    NavigationService.GoBack();
                }
                else
                {
                    foreach (string c in GrafikNazvanie)
                    {
                        listPicker2.Items.Add(c);
                    }
                    // The local query variable shadows the GrafikNazvanie field, so this. selects
                    // the field that holds the graph name of the record being edited.
                    listPicker2.SelectedItem = this.GrafikNazvanie;
                    GrafikIsolatedStorageFile.Dispose();
                }
            }
        }

        private void ZaprosPerevoda()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsolatedStorageFileStream SmenschikIsolatedStorageFile = store.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                SmenschikiFail = XDocument.Load(SmenschikIsolatedStorageFile);


                // A Perevod matches when the SmenschikNazvanie of its grandparent equals the
                // worker name and its PerevodVremiaSozdania equals the creation time from the
                // query string. Single throws unless exactly one record matches.
                var Zapros = from c in SmenschikiFail.Descendants("Perevod")
                             where c.Parent.Parent.Element("SmenschikNazvanie").Value.Equals(smenschik.ToString())
                             where c.Element("PerevodVremiaSozdania").Value.Equals(vihodnoi.ToString())
                             select new
                             {
                                 ZaprosGrafikNazvanie = c.Element("PerevodGrafikNazvanie"),
                                 ZaprosVremiaNachalo = c.Element("PerevodVremiaNachalo"),
                                 ZaprosVremiaKonets = c.Element("PerevodVremiaKonets"),
                                 ZaprosSmenschikBrigada = c.Element("SmenschikBrigada"),

                             };
                var Rez = Zapros.Single();
                // Casting an XElement to string gives null when that element is missing.
                GrafikNazvanie = (string)Rez.ZaprosGrafikNazvanie;
                VremiaNachalo = (string)Rez.ZaprosVremiaNachalo;
                VremiaKonets = (string)Rez.ZaprosVremiaKonets;
                SmenschikBrigada = (string)Rez.ZaprosSmenschikBrigada;
                SmenschikIsolatedStorageFile.Dispose();
            }
        }
        protected override void OnNavigatedTo(NavigationEventArgs args)
        {
            IDictionary<string, string> query = this.NavigationContext.QueryString;

            // Both keys must be present. The creation time is shown in textBlock1, converted from
            // en-US text into the current culture's format.
            if (query.ContainsKey("smenschik") & query.ContainsKey("vihodnoi"))
            {
                this.smenschik = query["smenschik"];
                this.vihodnoi = query["vihodnoi"];
                PageTitle.Text = smenschik;
                this.textBlock1.Text = DateTime.Parse(vihodnoi, my_en_US).ToString(myDTFI);

            }
            base.OnNavigatedTo(args);
        }
        protected override void OnNavigatedFrom(NavigationEventArgs args)
        {
            // Only Vihodnie receives the update value; leaving for the help page hands nothing
            // over.
            if (args.Content is Vihodnie)
            {
                (args.Content as Vihodnie).VihodnielistPickerObnovlenie2 = VihodnieObnovlenie;
            }
            base.OnNavigatedFrom(args);
        }

        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {
            // The checkbox only enables and shows or hides datePicker2; the picker's value is
            // saved either way.
            datePicker2.IsEnabled = true;
            datePicker2.Opacity = 1;
        }

        private void checkBox1_Unchecked(object sender, RoutedEventArgs e)
        {
            datePicker2.IsEnabled = false;
            datePicker2.Opacity = 0;
        }

        private void Dobabit(object sender, EventArgs e)
        {
            // A start date later than the end date stops the save with a message and leaves the
            // file unchanged.
            if (datePicker1.Value > datePicker2.Value)
            {
                MessageBox.Show(AppResources.Начальная_дата_больше_конечной_даты, AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }
            else
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream SmenschikIsolatedStorageFile = store.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                    SmenschikiFail = XDocument.Load(SmenschikIsolatedStorageFile);


                    // The file is read again rather than reusing the copy loaded earlier, and the
                    // same query as in ZaprosPerevoda finds the record to change.
                    var Zapros = from c in SmenschikiFail.Descendants("Perevod")
                                 where c.Parent.Parent.Element("SmenschikNazvanie").Value.Equals(smenschik.ToString())
                                 where c.Element("PerevodVremiaSozdania").Value.Equals(vihodnoi.ToString())
                                 select new
                                 {
                                     ZaprosGrafikNazvanie = c.Element("PerevodGrafikNazvanie"),
                                     ZaprosVremiaNachalo = c.Element("PerevodVremiaNachalo"),
                                     ZaprosVremiaKonets = c.Element("PerevodVremiaKonets"),
                                     ZaprosSmenschikBrigada = c.Element("SmenschikBrigada"),
   
                                 };
                    var Rez = Zapros.Single();
                    // The selected graph name and both dates, as en-US text, are written into the
                    // matched elements of the in-memory document; the picker's selection also goes
                    // into SmenschikBrigada.
                    Rez.ZaprosGrafikNazvanie.Value = this.listPicker2.SelectedItem.ToString();
                    Rez.ZaprosVremiaNachalo.Value = datePicker1.Value.Value.ToString(my_en_US);
                    Rez.ZaprosVremiaKonets.Value = datePicker2.Value.Value.ToString(my_en_US);
                    Rez.ZaprosSmenschikBrigada.Value = this.listPicker2.SelectedItem.ToString();


                    SmenschikIsolatedStorageFile.Dispose();
                }

                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {

                    // The read stream is disposed first. FileMode.Create then truncates the
                    // existing file, so the saved document replaces all of its old content.
                    IsolatedStorageFileStream SmenschikIsolatedStorageFile = store.OpenFile("Smenschiki.Xml", System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    SmenschikiFail.Save(SmenschikIsolatedStorageFile);



                    SmenschikIsolatedStorageFile.Dispose();
                }

                // Setting the worker name before GoBack lets OnNavigatedFrom pass it to Vihodnie.
                VihodnieObnovlenie = smenschik;
                NavigationService.GoBack();
            }
        }

        private void Spravka(object sender, EventArgs e)
        {
            // The help page receives this page's name in its query string.
            NavigationService.Navigate(new Uri("/Spravka.xaml?name=EditVihodnoi", UriKind.Relative));
        }

        private void datePicker1_ValueChanged(object sender, DateTimeValueChangedEventArgs e)
        {
            // Any change to the start date copies it to the end date, so right after the change
            // the two are equal and the date check in Dobabit passes.
            datePicker2.Value = datePicker1.Value;
        }
    }
}
