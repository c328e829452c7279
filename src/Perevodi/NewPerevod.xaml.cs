/*
 * Adds a new Perevod entry under a chosen person in Smenschiki.Xml. The constructor loads both XML
 * files from isolated storage. It fills listPicker1 with every SmenschikNazvanie and listPicker2
 * with the names of schedules that are marked GrafikSvoi "Y" and are not of GrafikTip "O".
 * Choosing a schedule reloads Grafiki.Xml and fills listPicker3 with that schedule's
 * BrigadaNazvanie values. Dobabit checks the dates, appends the element, rewrites Smenschiki.Xml
 * and goes back, and OnNavigatedFrom passes the saved name to a Perevodi page.
 */
using Microsoft.Phone.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using System.Globalization;

namespace Сменщик
{
    public partial class NewPerevod : PhoneApplicationPage
    {
        /// <summary>
        /// Reloaded from Grafiki.Xml by the constructor, listPicker2_SelectionChanged and Dobabit;
        /// each load replaces the previous document, and nothing here writes it back.
        /// </summary>
        XDocument GrafikiFail;
        /// <summary>
        /// Loaded by the constructor to fill listPicker1, then loaded again in Dobabit just before
        /// the new element is added, so the saved file is the stored contents plus one Perevod.
        /// </summary>
        XDocument SmenschikiFail;
        AppSettings settings = new AppSettings();
        Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];
        XElement newPerevod;
        /// <summary>
        /// Taken from the "name" query parameter; stays null when the page is opened without it.
        /// </summary>
        string ViborPerevod;
        /// <summary>
        /// Set only after a successful save; OnNavigatedFrom hands it on, so it is null if the page
        /// is left without saving.
        /// </summary>
        string PerevodiObnovlenie;
        DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;//Указывается текущий язык и регион
        DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;//Для записи в файл используем формат даты как на английском языке


        public NewPerevod()
        {
            InitializeComponent();

            //Задаем background темного фона взяв картинку из библиотеки Images
            if (darkBackgroundVisibility == System.Windows.Visibility.Visible)
            {
                ImageBrush myBacDar = new ImageBrush();
                myBacDar.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                myBacDar.Stretch = Stretch.None;
                LayoutRoot.Background = myBacDar;
            }
            else
            {
                ImageBrush myBacLi = new ImageBrush();
                myBacLi.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                myBacLi.Stretch = Stretch.None;
                LayoutRoot.Background = myBacLi;
            }


            //--- При загрузке datePicker2 прячем
            datePicker2.Opacity = 0;

            // The application bar is built in code: the first button runs Dobabit, the second
            // opens help through Spravka, and its opacity comes from settings.
            this.ApplicationBar = new ApplicationBar();
            this.ApplicationBar.IsVisible = true;
            this.ApplicationBar.IsMenuEnabled = true;
            this.ApplicationBar.Opacity = settings.AppBarOpacitySetting;

            ApplicationBarIconButton appBarButton1 = new ApplicationBarIconButton(new Uri("/Images/Sochranit.png", UriKind.Relative));
            appBarButton1.Text = Сменщик.AppResources.добавить;
            appBarButton1.Click += new EventHandler(Dobabit);

            ApplicationBarIconButton appBarButton2 = new ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            appBarButton2.Text = Сменщик.AppResources.справка;
            appBarButton2.Click += new EventHandler(Spravka);

            this.ApplicationBar.Buttons.Add(appBarButton1);
            this.ApplicationBar.Buttons.Add(appBarButton2);

            //---  XML Открываем файл в IsolatedStorage -- БД
            using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Open requires Smenschiki.Xml to exist already; the constructor does not
                // catch the exception that OpenFile throws otherwise.
                using (IsolatedStorageFileStream sr = myIsolatedStorage.OpenFile("Smenschiki.Xml", System.IO.FileMode.Open, FileAccess.Read))
                {
                    SmenschikiFail = XDocument.Load(sr);
                    //--- Заполняем listPicker1
                    //Если List<string> - необходимо подключить using System.Linq;
                    IEnumerable<XElement> alls = from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")//Наименование сменщика
                                                 select c;//дает все имена нод
                    // Iterating XElements as string uses XElement's explicit string conversion, so
                    // each item added is the element's text value.
                    foreach (string all in alls)
                    {
                        //Запись в ListPicker всех наименований нод сменщиков в файле Smenschiki.Xml
                        listPicker1.Items.Add(all);//Добавление выбранных данных в list
                    }
                    sr.Close();
                }
            }

            //--- Заполняем listPicker2 списком графиков в которых мы указаны
            listPicker2.Items.Clear();
            using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream sr = myIsolatedStorage.OpenFile("Grafiki.Xml", System.IO.FileMode.Open, FileAccess.Read))
                {
                    GrafikiFail = XDocument.Load(sr);
                    // The GrafikTip test uses a string cast, so a Grafik with no GrafikTip element
                    // gives null and is kept; GrafikSvoi must be exactly "Y", and a missing
                    // element excludes the schedule.
                    IEnumerable<XElement> GrafikiAll = GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie").Where(c => (string)c.Parent.Element("GrafikTip") != "O").Where(c => (string)c.Parent.Element("GrafikSvoi") == "Y");//дает все имена нод
                    //Если список графиков пуст - выдать сообщение что нет графиков в которых сменщик участвует
                    if (GrafikiAll.Count() == 0)
                    {
                        MessageBox.Show(Сменщик.AppResources.У_вас_нет_графиков, Сменщик.AppResources.Ошибка, MessageBoxButton.OK);
                        // GoBack is queued until the page is shown, since the constructor has no
                        // NavigationService yet. A list with no schedules otherwise leaves
                        // listPicker2 empty, and Dobabit needs a selected schedule.
                        Dispatcher.BeginInvoke(() => NavigationService.GoBack());
                    }
                    else
                    {
                        //Если список графиков не пуст - заполняем listPicker2
                        foreach (string all in GrafikiAll)
                        {
                            listPicker2.Items.Add(all);//Добавление выбранных данных в list
                        }
                    }
                    sr.Close();
                }
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            //--- Если среди параметров перехода есть имя сменщика -- инициализируем
            if (NavigationContext.QueryString.ContainsKey("name"))
            {
                // This runs in Loaded rather than in the constructor because NavigationContext is
                // read from the page's navigation.
                ViborPerevod = NavigationContext.QueryString["name"];
            }
            if (listPicker1.SelectedIndex != -1)
            {
                listPicker1.SelectedItem = ViborPerevod;//Первоначальный выбор (выбор сменщика в предыдущей форме)
            }
        }

        private void listPicker2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Cleared first so that brigades from the previously chosen schedule do not stay in
            // the list.
            listPicker3.Items.Clear();

            using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream sr = myIsolatedStorage.OpenFile("Grafiki.Xml", System.IO.FileMode.Open, FileAccess.Read))
                {
                    GrafikiFail = XDocument.Load(sr);
                    // Each BrigadaNazvanie climbs three parents (Brigada, Brigadi, Grafik) to
                    // reach its schedule and compare GrafikNazvanie with the selected schedule
                    // name; two schedules with the same name would contribute both sets of
                    // brigades.
                    IEnumerable<XElement> GrafikiAll = GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("Brigadi").Elements("Brigada").Elements("BrigadaNazvanie").Where(c => c.Parent.Parent.Parent.Element("GrafikNazvanie").Value == listPicker2.SelectedItem.ToString()).Where(c => (string)c.Parent.Parent.Parent.Element("GrafikSvoi") == "Y");//дает все имена нод
                    foreach (string all in GrafikiAll)
                    {
                        listPicker3.Items.Add(all);//Добавление выбранных данных в list
                    }
                    sr.Close();
                }
            }

        }

        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {
            datePicker2.IsEnabled = true;
            datePicker2.Opacity = 1;
        }

        private void checkBox1_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking hides and disables datePicker2 again; Dobabit then ignores its value and
            // writes the far-future end instead.
            datePicker2.IsEnabled = false;
            datePicker2.Opacity = 0;
        }

        /// <summary>
        /// Validates first, returning before any write when either date check fails, and only then
        /// loads, appends and saves Smenschiki.Xml.
        /// </summary>
        private void Dobabit(object sender, EventArgs e)
        {
            //--- Проверяем правильность ввода дат -- начало перевода должно быть не меньше начала графика!
            using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream sr = myIsolatedStorage.OpenFile("Grafiki.Xml", System.IO.FileMode.Open, FileAccess.Read))
                {
                    GrafikiFail = XDocument.Load(sr);
                    // Uses the same filter as the constructor's listPicker2 query plus a name
                    // match, yielding the GrafikOtschet of the chosen schedule.
                    IEnumerable<XElement> GrafikiOtschet = GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikOtschet").Where(c => (string)c.Parent.Element("GrafikTip") != "O").Where(c => (string)c.Parent.Element("GrafikSvoi") == "Y").Where(c => (string)c.Parent.Element("GrafikNazvanie") == listPicker2.SelectedItem.ToString());
                    //Если список не пуст значит график найден — проверяем дату, иначе пропускаем проверку
                    if (GrafikiOtschet.Count() != 0)
                    {
                        // Single throws if two matching schedules share the name; the explicit
                        // DateTime conversion parses the element's text.
                        DateTime dataStart = (DateTime)GrafikiOtschet.Single();
                        // Example: a start date one day before the schedule's GrafikOtschet shows
                        // the error and returns, and the using blocks still close the stream.
                        if (dataStart > datePicker1.Value.Value)
                        {
                            MessageBox.Show(Сменщик.AppResources.Дата_начала_отслеживания_сменщика + " " + "\n" + datePicker1.Value.Value.ToString("dd MMMM yyyy", myDTFI) + "\n" + Сменщик.AppResources.меньше_даты_начала_отслеживания_графика + " " + "\n" + dataStart.ToString("dd MMMM yyyy", myDTFI), Сменщик.AppResources.Ошибка, MessageBoxButton.OK);
                            return;
                        }
                    }
                    sr.Close();
                }
            }



            //---Если checkBox1 отмечен -- читаем дату из datePicker2 и записываем её в файл, если нет записываем 31.12.9999 23:59:59

            string perevodVremiaKonets = "";

            // IsChecked is a bool?, so only an explicit false takes the open-ended branch; a null
            // state falls into the else branch and reads datePicker2.
            if (checkBox1.IsChecked == false)
            {
                // Written when no end date is chosen; it follows the same en-US pattern that
                // ToString(my_en_US) produces, so the parse below handles both branches alike.
                perevodVremiaKonets = "12/31/9999 11:59:59 PM";
            }
            else
            {
                //Важно записать в формате американском!
                perevodVremiaKonets = datePicker2.Value.Value.ToString(my_en_US);
            }

            //---- Сравнение дат "Начальная_дата_больше_конечной_даты"
            DateTime? dataStart1 = datePicker1.Value;
            // Both branches pass through the en-US string, so dataKonets is exactly what is stored
            // in PerevodVremiaKonets.
            DateTime dataKonets = DateTime.Parse(perevodVremiaKonets, my_en_US);//Дата окончания перевода
            // This compares a DateTime? with a DateTime using lifted comparison, so a null start
            // date makes the test false and shows no message.
            if (dataStart1 > dataKonets)
            {
                MessageBox.Show(Сменщик.AppResources.Начальная_дата_больше_конечной_даты, Сменщик.AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }

            //--- Добавляем перевод к сменщику
            using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream sr = myIsolatedStorage.OpenFile("Smenschiki.Xml", System.IO.FileMode.Open, FileAccess.Read))
                {
                    // Reading the file again here means entries saved since the constructor ran
                    // are kept when the document is written back.
                    SmenschikiFail = XDocument.Load(sr);

                    // Запрос для получения нужной позиции
                    IEnumerable<XElement> xes = from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik")
                                                where c.Element("SmenschikNazvanie").Value == listPicker1.SelectedItem.ToString()
                                                select c;
                    //Собираем элемент
                    newPerevod = new XElement("Perevod", new XElement("PerevodVremiaSozdania", DateTime.Now.ToString(my_en_US)), new XElement("PerevodVremiaNachalo", datePicker1.Value.Value.ToString(my_en_US)), new XElement("PerevodVremiaKonets", perevodVremiaKonets), new XElement("PerevodGrafikNazvanie", listPicker2.SelectedItem.ToString()), new XElement("SmenschikBrigada", listPicker3.SelectedItem.ToString()));
                    // Single requires exactly one Smenschik whose SmenschikNazvanie equals the
                    // selected name; the new Perevod is appended after any existing ones.
                    xes.Single().Element("Perevodi").Add(newPerevod);
                    sr.Close();
                }
            }


            //--- Записываем данные в файл
            using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Create replaces the previous file contents, and the whole in-memory
                // document is then saved over it.
                using (IsolatedStorageFileStream sr = myIsolatedStorage.OpenFile("Smenschiki.Xml", System.IO.FileMode.Create, FileAccess.Write))
                {
                    SmenschikiFail.Save(sr);//Записываем все, что накопилось в переменной
                    sr.Close();
                }

                // Recorded for OnNavigatedFrom, which runs after the GoBack below.
                PerevodiObnovlenie = listPicker1.SelectedItem.ToString();

                MessageBox.Show(Сменщик.AppResources.Сохранили);
            }


            //----
            //Возвращаемся на предыдущую страницу
            NavigationService.GoBack();
        }

        private void Spravka(object sender, EventArgs e)
        {
            // The query string passes NewPerevod as name to the Spravka.xaml page.
            NavigationService.Navigate(new Uri("/Spravka.xaml" + "?" + "name=" + "NewPerevod", UriKind.RelativeOrAbsolute));
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs args)
        {
            base.OnNavigatedTo(args);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs args)
        {
            // When the page being shown is a Perevodi, its PerevodilistPickerObnovlenie2 receives
            // the saved name before base handling runs.
            if (args.Content is Perevodi)
            {
                (args.Content as Perevodi).PerevodilistPickerObnovlenie2 = PerevodiObnovlenie;
            }

            base.OnNavigatedFrom(args);
        }

    }




}
