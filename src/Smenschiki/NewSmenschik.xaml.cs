/*
 * Page that adds a new record to Smenschiki.Xml, tied to one graph and brigade taken from
 * Grafiki.Xml. The constructor fills the graph picker from Grafiki.Xml, the Loaded handler leaves
 * the page when that picker is empty, and choosing a graph refills the brigade picker. The Add
 * button validates the name and start date, appends a Smenschik element and rewrites the whole
 * file. It then stores the new name in SmenschikiObnovlenie, which OnNavigatedFrom hands to the
 * Smenschiki or Master page being returned to.
 */
using System;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Resources;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Globalization;

namespace Сменщик
{
    public partial class NewSmenschik : PhoneApplicationPage
    {
        //xml документ
        XDocument GrafikiFail;
        /// <summary>
        /// Last loaded copy of Smenschiki.Xml; Dobabit adds the new element to it and saves this
        /// same document back.
        /// </summary>
        XDocument SmenschikiFail;
        /// <summary>
        /// Built in Dobabit and used only there.
        /// </summary>
        XElement newSmenschik;
        /// <summary>
        /// Name of the record just saved, or null; OnNavigatedFrom passes it on to the previous
        /// page.
        /// </summary>
        string SmenschikiObnovlenie;
        /// <summary>
        /// Current-culture format, used for the dates shown in the error message; my_en_US is used
        /// for the dates written to the XML.
        /// </summary>
        System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
        System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
        AppSettings settings = new AppSettings();
        //тема обычная или тёмная
        System.Windows.Visibility darkBackgroundVisibility = (System.Windows.Visibility)(Application.Current.Resources["PhoneDarkThemeVisibility"]);
        //конструктор
        public NewSmenschik()
        {
            InitializeComponent();
            //если тёмный фон
            if (darkBackgroundVisibility == Visibility.Visible)
            {
                //для фоновой картинки
                ImageBrush myBrush = new ImageBrush();
                // The path comes from FonSetting, so a changed setting shows on the next page
                // construction.
                myBrush.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                myBrush.Stretch = Stretch.None;
                LayoutRoot.Background = myBrush;
            }
            else
            {
                ImageBrush myBrush = new ImageBrush();
                // In the light theme the image source is an empty relative Uri.
                myBrush.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                myBrush.Stretch = Stretch.None;
                LayoutRoot.Background = myBrush;
            };
            //создаём панель управления
            ApplicationBar = new ApplicationBar();
            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = true;
            // Opacity comes from AppBarOpacitySetting, which is 0.7 unless changed.
            ApplicationBar.Opacity = settings.AppBarOpacitySetting;
            //создаём и привязывем кнопки к команде
            ApplicationBarIconButton ABIB1 = new ApplicationBarIconButton(new Uri("/Images/Sochranit.png", UriKind.Relative));
            ABIB1.Text = AppResources.добавить;
            ABIB1.Click += new EventHandler(Dobabit);
            ApplicationBarIconButton ABIB2 = new ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            ABIB2.Text = AppResources.справка;
            ABIB2.Click += new EventHandler(Spravka);
            //добавляем кнопки
            ApplicationBar.Buttons.Add(ABIB1);
            ApplicationBar.Buttons.Add(ABIB2);
            // The graph picker is filled only here, once per page instance; the brigade picker is
            // filled later from its selection.
            listPickerGrafiki.Items.Clear();
            //передохранилище
            using (IsolatedStorageFile isoFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                //читаем файл oxml
                IsolatedStorageFileStream oFileStream = isoFile.OpenFile("Grafiki.Xml", System.IO.FileMode.Open, System.IO.FileAccess.Read);
                GrafikiFail = XDocument.Load(oFileStream);
                // Only graphs whose GrafikTip is not "O" and whose GrafikSvoi is "Y" are offered.
                // Dobabit repeats the same two filters, so the two places must change together.
                var query = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                            where ((string)c.Parent.Element("GrafikTip")) != "O"
                            where ((string)c.Parent.Element("GrafikSvoi")) == "Y"
                            select c;
                // With no matching graph the constructor stops before adding items, and the empty
                // picker is what makes the Loaded handler show an error and go back. The using
                // block still disposes isoFile on this return.
                if (query.Count() == 0)
                {
                    oFileStream.Dispose();
                    return;
                }
                foreach (XElement oElement in query)
                {
                    listPickerGrafiki.Items.Add((string)oElement);
                }
            oFileStream.Dispose(); };
        }



        /// <summary>
        /// Runs after construction. An empty graph picker means nothing can be added, so the page
        /// sets SmenschikiObnovlenie to null, which OnNavigatedFrom then passes on, and goes back.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
         {if (listPickerGrafiki.Items.Count() == 0)
             {MessageBox.Show(AppResources.У_вас_нет_графиков, AppResources.Ошибка, MessageBoxButton.OK);
              SmenschikiObnovlenie = null;
              this.NavigationService.GoBack();
             }         }


        /// <summary>
        /// Re-reads Grafiki.Xml on each selection change and lists the brigade names of the
        /// selected graph. The brigade picker is cleared first so that entries of the earlier graph
        /// do not remain.
        /// </summary>
        private void listPicker1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            listPickerBrigadi.Items.Clear();
            //передохранилище
            using (IsolatedStorageFile isoFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                //читаем файл xml
                IsolatedStorageFileStream wFileStream = isoFile.OpenFile("Grafiki.Xml", System.IO.FileMode.Open, System.IO.FileAccess.Read);
                GrafikiFail = XDocument.Load(wFileStream);
                // The three Parent steps climb from BrigadaNazvanie through Brigada and Brigadi to
                // its Grafik, whose name and GrafikSvoi flag are tested; GrafikTip is not checked
                // here.
                var query = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("Brigadi").Elements("Brigada").Elements("BrigadaNazvanie")
                            where c.Parent.Parent.Parent.Element("GrafikNazvanie").Value == listPickerGrafiki.SelectedItem.ToString()
                            where ((string)c.Parent.Parent.Parent.Element("GrafikSvoi")) == "Y"
                            select c;
                foreach (XElement oElement in query)
                {
                    listPickerBrigadi.Items.Add((string)oElement);
                }
            wFileStream.Dispose(); }
        }

        /// <summary>
        /// Add handler, run in this order: check that the name is filled, check the start date
        /// against the graph's start, reject a name already in Smenschiki.Xml, append the record,
        /// save, then update settings and go back. Each early return leaves both files unchanged.
        /// </summary>
        private void Dobabit(object sender, EventArgs e)
        {
            if (textBox1.Text == "") { MessageBox.Show(AppResources.Введите_имя_сменщика, AppResources.Ошибка, MessageBoxButton.OK); return; }
            //передохранилище
            using (IsolatedStorageFile isoFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                //читаем файл xml
                IsolatedStorageFileStream oFileStream = isoFile.OpenFile("Grafiki.Xml", System.IO.FileMode.Open, System.IO.FileAccess.Read);
                GrafikiFail = XDocument.Load(oFileStream);
                // Finds the GrafikOtschet of the selected graph under the same filters as the
                // picker.
                var query2 = (from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikOtschet")
                              where ((string)c.Parent.Element("GrafikTip")) != "O"
                              where ((string)c.Parent.Element("GrafikSvoi")) == "Y"
                              where (string)c.Parent.Element("GrafikNazvanie") == listPickerGrafiki.SelectedItem.ToString()
                              select c);
                    // If the graph is no longer found, the handler returns without a message.
                    if (query2.Count() == 0) { oFileStream.Dispose(); return; }
                // Single throws when more than one graph matches the selected name. The explicit
                // DateTime conversion parses the element's text.
                var query2vremia = (DateTime)query2.Single();
                // For example, a graph starting on 10 March with a chosen date of 5 March is
                // rejected, and both dates are shown; equal dates pass. A null picker value makes
                // the lifted comparison false, so that case passes as well.
                if (query2vremia > datePicker1.Value)
                { MessageBox.Show(AppResources.Дата_начала_отслеживания_сменщика + "\n" + datePicker1.Value.Value.ToString("dd MMMM yyyy", myDTFI) + "\n" + AppResources.меньше_даты_начала_отслеживания_графика + "\n" + query2vremia.ToString("dd MMMM yyyy", myDTFI), AppResources.Ошибка, MessageBoxButton.OK); oFileStream.Dispose(); return; }
                oFileStream.Dispose(); }
            //передохранилище
            using (IsolatedStorageFile isoFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                //читаем файл xml
                IsolatedStorageFileStream oFileStream = isoFile.OpenFile("Smenschiki.Xml", System.IO.FileMode.Open, System.IO.FileAccess.Read);
                SmenschikiFail = XDocument.Load(oFileStream);
                var query = (from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie") 
                             select c);
                // Names are compared with ==, so the check is exact and case-sensitive: "Ivan" and
                // "ivan" count as different names.
                foreach (XElement oElement in query)
                {
                    var vsesmenschiki = (string)oElement;
                    if (vsesmenschiki == textBox1.Text)
                    { MessageBox.Show(AppResources.Сменщик_с_таким_именем_уже_существует, AppResources.Ошибка, MessageBoxButton.OK); oFileStream.Dispose(); return; }
                }
                // The number is the count of existing Smenschik elements plus one; for example, 3
                // existing records give SmenschikNomer 4. The single Perevod holds the creation
                // time and the start date in en-US form plus a fixed end of 12/31/9999 11:59:59
                // PM, so the stored dates share one format whatever the device culture.
                newSmenschik = new XElement("Smenschik",
                     new XComment("Создан " + DateTime.Now), new XElement("SmenschikNomer", (SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Count() + 1)), new XElement("SmenschikNazvanie", textBox1.Text),
                     new XElement("Perevodi", new XElement("Perevod", new XElement("PerevodVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                     new XElement("PerevodVremiaNachalo", datePicker1.Value.Value.ToString(my_en_US)), new XElement("PerevodVremiaKonets", "12/31/9999 11:59:59 PM"),
                     new XElement("PerevodGrafikNazvanie", listPickerGrafiki.SelectedItem.ToString()), new XElement("SmenschikBrigada", listPickerBrigadi.SelectedItem.ToString()))));
                SmenschikiFail.Element("Smenschiki").Add(newSmenschik);
            oFileStream.Dispose(); }
            //сохранохранилище
            using (IsolatedStorageFile isoFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                //записываем файл xml
                IsolatedStorageFileStream oFileStream = isoFile.OpenFile("Smenschiki.Xml", System.IO.FileMode.Create, System.IO.FileAccess.Write);
                SmenschikiFail.Save(oFileStream);
                oFileStream.Dispose();
            // Set only after the save, so the previous page is told about a name that is already
            // in the file.
            SmenschikiObnovlenie = textBox1.Text;
            MessageBox.Show(AppResources.Сохранили); }
            // When the checkbox is ticked, the new name also becomes SmenschikOsnovnoiSetting,
            // which AppSettings saves at once.
            if (checkBox1.IsChecked.Value)
            { settings.SmenschikOsnovnoiSetting = textBox1.Text; }
            this.NavigationService.GoBack();
        }
        /// <summary>
        /// Opens the help page with name=NewSmenschik in the query string.
        /// </summary>
        private void Spravka(object sender, EventArgs e)
        {NavigationService.Navigate(new Uri("/Spravka.xaml?name=NewSmenschik", UriKind.RelativeOrAbsolute)); }











        protected override void OnNavigatedTo(NavigationEventArgs args)
        {base.OnNavigatedTo(args);}

        /// <summary>
        /// Runs whenever the page is left. Only the Smenschiki and Master pages receive
        /// SmenschikiObnovlenie, through their SmenschikilistPickerObnovlenie2 property; other
        /// destinations get nothing.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs args)
        {
            if (args.Content is Smenschiki) { (args.Content as Smenschiki).SmenschikilistPickerObnovlenie2 = SmenschikiObnovlenie; }
            if (args.Content is Master) { (args.Content as Master).SmenschikilistPickerObnovlenie2 = SmenschikiObnovlenie; }
            base.OnNavigatedFrom(args);
        }



    }
}
