/*
 * Builds a plain-text list of one worker's shifts over a chosen date range and hands it to the
 * phone's SMS or e-mail composer, but only outside trial mode. Worker names come from
 * Smenschiki.Xml and schedule templates from Grafiki.Xml in isolated storage, both held as
 * XDocuments. TextVivod walks the range one day at a time. For each day, ZaprosKalendar picks the
 * newest assignment covering that day, loads its template into fields and decides whether the day
 * is off and which times apply; TextVivod then appends lines and Obnulenie clears the per-day
 * state. Results pass only through fields, so that call order must hold.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Xml.Linq;
using System.IO.IsolatedStorage;
using System.Globalization;
using System.IO;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Net.NetworkInformation;
namespace Сменщик.Otpravka
{
    public partial class Otpravka : PhoneApplicationPage
    {
        /// <summary>
        /// Format for every date and time written into the outgoing text, taken from a CultureInfo
        /// created from the current culture's name, so month names and the short time pattern
        /// follow the phone's language.
        /// </summary>
        DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        /// <summary>
        /// Fixed en-US format for parsing the Perevod start and end dates and the template's
        /// Otschet string, so stored text reads the same whatever the phone's culture; the DateTime
        /// casts on XElement elsewhere read XML date format instead.
        /// </summary>
        DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
        /// <summary>
        /// Loaded from isolated storage in the constructor and only read afterwards; ZaprosKalendar
        /// queries them for every day of the range.
        /// </summary>
        XDocument GrafikiFail;
        XDocument SmenschikiFail;

        /// <summary>
        /// Zero-based row of TriGada for the queried day, computed by a different formula for each
        /// template type in ZaprosKalendar.
        /// </summary>
        int NomDay;
        int KolDnei;
        int KolBrigad;
        int KolSmen;
        int DenPoShablonu;
        int Brigada;
        /// <summary>
        /// 1 when the grid cell for the day is zero, meaning a day off by the template, else 0.
        /// </summary>
        int VichodnoiDenPoShablonu;
        /// <summary>
        /// These ints act as 0/1 flags for the current day: ZaprosKalendar only ever sets them to 1
        /// and Obnulenie returns them to 0, so they must be cleared between days.
        /// </summary>
        int VichodnieDniNedelniePoisk;
        int PrazdnichniiVichodnoiSegodnia;
        int PrazdnichniiRabochiiSegodnia;
        int PredPrazdnichniiSegodnia;
        int PrazdnichniiSegodnia;
        /// <summary>
        /// Start date of the N-type count, kept as text and parsed with en-US rules each time it is
        /// used.
        /// </summary>
        string Otschet;

        string Nazvanie = "";
        string Opisanie = "";
        string Tip = "";
        /// <summary>
        /// Template grid as a digit string read row by row, KolBrigad digits for each of KolDnei
        /// days.
        /// </summary>
        string Massiv = "";
        /// <summary>
        /// Brigade name from the chosen Perevod record, used to look up the brigade's number in the
        /// template.
        /// </summary>
        string BrigadaNazvanieZapros = "";

        /// <summary>
        /// Colour component tables with ten entries each; the same position across the three arrays
        /// gives one red, green and blue triple, picked by a shift's colour number minus one.
        /// </summary>
        int[] SmenaSvetR = new[] { 255, 128, 0, 0, 165, 255, 255, 0, 255, 0 };
        int[] SmenaSvetG = new[] { 0, 0, 128, 255, 42, 192, 165, 0, 0, 128 };
        int[] SmenaSvetB = new[] { 255, 128, 128, 0, 42, 203, 0, 255, 0, 0 };

        string[] SmenschikiSravnenie = new string[0];

        /// <summary>
        /// Results read by TextVivod: VichodnoiSegodnia marks a day off, OsobiiDen marks that a
        /// special-day row replaced the shift times, and ZaprosNePustoi marks that an assignment
        /// covered the day.
        /// </summary>
        bool VichodnoiSegodnia;
        bool OsobiiDen;
        bool ZaprosNePustoi;

        /// <summary>
        /// The shift arrays below are filled from a template's Smeni/Smena children in document
        /// order, so one index refers to one Smena only while every Smena carries each child
        /// exactly once.
        /// </summary>
        int[] SmenaNomer;
        string[] SmenaNazvanieM;
        string SmenaNazvanie;//для вывода
        string[] SmenaKratkoeM;
        string SmenaKratkoe;
        DateTime[] SmenaNachaloM;
        DateTime[] SmenaKonetsM;
        /// <summary>
        /// Start and end of the chosen shift and their checkbox strings; TextVivod prints the times
        /// with the short time pattern and adds a marker when a string equals "True".
        /// </summary>
        DateTime SmenaNachalo;
        DateTime SmenaKonets;
        string[] SmenaNachaloGalochkaM;
        string[] SmenaKonetsGalochkaM;
        string SmenaNachaloGalochka;
        string SmenaKonetsGalochka;
        /// <summary>
        /// Special-day rows flattened from every Smena's OsobieDen and aligned by index: Den holds
        /// a DayOfWeek number 0 to 6 or one of the values "7" and "8" tested in ZaprosKalendar, and
        /// SmenaNomer the shift it applies to.
        /// </summary>
        string[] OsobieDenDenM;
        string[] OsobieDenSmenaNomerM;
        DateTime[] OsobieDenSmenaNachaloM;
        DateTime[] OsobieDenSmenaKonetsM;
        string[] OsobieDenSmenaNachaloGalochkaM;
        string[] OsobieDenSmenaKonetsGalochkaM;
        int[] SmenaSvet;
        int SmenaSvetRed;
        int SmenaSvetGreen;
        int SmenaSvetBlue;
        /// <summary>
        /// DayOfWeek numbers, 0 for Sunday through 6 for Saturday, that count as weekly days off in
        /// the N and PN types.
        /// </summary>
        int[] VichodnieDniNedelnie;
        /// <summary>
        /// Dated lists from the template: DayVichodnie dates make an N or PN day off, DayRabochii
        /// dates make one a working day, and DayPrazdnichnie dates drive the Den "7" rule. All are
        /// matched by exact DateTime equality, time of day included.
        /// </summary>
        DateTime[] DayVichodnie;
        DateTime[] DayPrazdnichnie;
        DateTime[] DayRabochii;

        /// <summary>
        /// Grid with KolDnei rows and KolBrigad columns; a cell of 0 means a day off and any other
        /// digit k is a 1-based slot into SmenaNomer.
        /// </summary>
        int[,] TriGada;

        AppSettings settings = new AppSettings();

        /// <summary>
        /// Read once from the application's theme resources when the page is created; the
        /// constructor picks the background from it.
        /// </summary>
        Visibility darkBackgroundVisibility =
        (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];

        public string SmenschikilistPickerObnovlenieUdalenie { get; set; }
        public string SmenschikilistPickerObnovlenie { get; set; }
        public string GrafikilistPickerObnovlenieUdalenie { get; set; }
        public string GrafikilistPickerObnovlenie { get; set; }
        public string PublicVibranniiSmenschik { get; set; }
        public string PublicVibranniiGrafik { get; set; }

        /// <summary>
        /// Outgoing text built by TextVivod and read by sms and email_Completed.
        /// </summary>
        string stroka = "";
        public Otpravka()

        {
            // ZagruzkalistPicker1 fills the name picker before the documents are loaded; both read
            // Smenschiki.Xml, and the later call replaces SmenschikiFail with a new load alongside
            // Grafiki.Xml.
            InitializeComponent();
            ZagruzkalistPicker1();
            GrafikiFailSmenschikiFail();
            // In the dark theme the background image path comes from settings.FonSetting; in both
            // branches the brush is not stretched, so the image keeps its own pixel size.
            if (darkBackgroundVisibility == Visibility.Visible)
            {
                ImageBrush myBrushFonSetting = new ImageBrush();
                myBrushFonSetting.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                myBrushFonSetting.Stretch = Stretch.None;
                LayoutRoot.Background = myBrushFonSetting;
            }
            else
            {
                ImageBrush myBrushFonSetting = new ImageBrush();
                myBrushFonSetting.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                myBrushFonSetting.Stretch = Stretch.None;
                LayoutRoot.Background = myBrushFonSetting;
            }
            // The application bar is built in code, with its opacity from settings, and gets three
            // buttons in the order SMS, e-mail, help.
            ApplicationBar = new ApplicationBar();

            // определяет надо ли показывать кнопку Application
            ApplicationBar.IsVisible = true;

            // Определяет надо ли выводить текст определенный "AppBarMenuItem" которые связанны ApplicationBar.
            ApplicationBar.IsMenuEnabled = true;
            ApplicationBar.Opacity = settings.AppBarOpacitySetting;
            //Добавляет IconButtons
            ApplicationBarIconButton appButton0;
            appButton0 = new ApplicationBarIconButton(new Uri("/Images/sms.png", UriKind.Relative));
            appButton0.Text = AppResources.смс;
            appButton0.Click += sms;

            ApplicationBarIconButton appButton1;
            appButton1 = new ApplicationBarIconButton(new Uri("/Images/email.png", UriKind.Relative));
            appButton1.Text = AppResources.почта;
            appButton1.Click += mail;

            ApplicationBarIconButton appButton3;
            appButton3 = new ApplicationBarIconButton(new Uri("/Images/Spravka.png", UriKind.Relative));
            appButton3.Text = AppResources.справка;
            appButton3.Click += Spravka;

            ApplicationBar.Buttons.Add(appButton0);
            ApplicationBar.Buttons.Add(appButton1);
            ApplicationBar.Buttons.Add(appButton3);
        }
        /// <summary>
        /// Sends the schedule by SMS: outside trial mode it checks that a worker is selected and
        /// that the range is not reversed, builds stroka and opens the SMS composer with it as the
        /// body; in trial mode it offers the Marketplace page instead.
        /// </summary>
        private void sms(object sender, EventArgs e)
        {
            var license = new LicenseInformation();
            if (license.IsTrial() == false)
            {
                // SelectedIndex -1 means nothing is selected; TextVivod reads SelectedItem, so it
                // must not run then.
                if (listPicker1.SelectedIndex == -1)
                {
                    MessageBox.Show(AppResources.У_вас_нет_сменщиков, AppResources.Ошибка, MessageBoxButton.OK);
                    return;
                }
                // Equal dates pass and give a one-day range.
                if (datePicker1.Value > datePicker2.Value)
                {
                    MessageBox.Show(AppResources.Начальная_дата_больше_конечной_даты, AppResources.Ошибка, MessageBoxButton.OK);
                    return;
                }
                TextVivod();
                SmsComposeTask smsComposeTask = new SmsComposeTask();
                smsComposeTask.Body = stroka;
                smsComposeTask.Show();
            }
            else
            {
                // Only an OK answer opens the Marketplace details page for the identifier set on
                // the task; Cancel just returns.
                MessageBoxResult result = MessageBox.Show(AppResources.Отправка_СМС_с_графиками_работы_сменщиков, AppResources.Внимание, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                    marketplaceDetailTask.ContentIdentifier = "00000000-0000-0000-0000-000000000000"; //Сменщик
                    marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;
                    marketplaceDetailTask.Show();
                }
            }
        }
        /// <summary>
        /// E-mail counterpart of sms with the same checks, but it first lets the user pick an
        /// address, and the message is composed in email_Completed.
        /// </summary>
        private void mail(object sender, EventArgs e)
        {
            var license = new LicenseInformation();
            if (license.IsTrial() == false)
            {
                if (listPicker1.SelectedIndex == -1)
                {
                    MessageBox.Show(AppResources.У_вас_нет_сменщиков, AppResources.Ошибка, MessageBoxButton.OK);
                    return;
                }
                if (datePicker1.Value > datePicker2.Value)
                {
                    MessageBox.Show(AppResources.Начальная_дата_больше_конечной_даты, AppResources.Ошибка, MessageBoxButton.OK);
                    return;
                }
                // The text is built here and again in email_Completed; the second build is the one
                // sent, from the picker values at that moment.
                TextVivod();
                EmailAddressChooserTask emailAddressChooserTask = new EmailAddressChooserTask();
                emailAddressChooserTask.Completed += email_Completed;
                emailAddressChooserTask.Show();
            }
            else
            {
                MessageBoxResult result = MessageBox.Show(AppResources.Отправка_Email_с_графиками_работы_сменщиков, AppResources.Внимание, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                    marketplaceDetailTask.ContentIdentifier = "00000000-0000-0000-0000-000000000000"; //Сменщик
                    marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;
                    marketplaceDetailTask.Show();
                }
            }
        }
        /// <summary>
        /// Runs when the address chooser returns; any result other than OK, such as the user
        /// backing out, sends nothing.
        /// </summary>
        void email_Completed(object sender, EmailResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                TextVivod();
                EmailComposeTask emailComposeTask = new EmailComposeTask();
                emailComposeTask.To = e.Email;
                emailComposeTask.Body = stroka;
                emailComposeTask.Subject = AppResources.СМЕНЩИК;
                emailComposeTask.Show();
            }
        }
        void Opublikovat(object sender, EventArgs e)
        {
            if (listPicker1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.У_вас_нет_сменщиков, AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }
            if (datePicker1.Value > datePicker2.Value)
            {
                MessageBox.Show(AppResources.Начальная_дата_больше_конечной_даты, AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }

        }
        /// <summary>
        /// Opens the help page, passing name=Otpravka in the query string.
        /// </summary>
        void Spravka(object sender, EventArgs e)//Кнопка Справка
        {
            NavigationService.Navigate(new Uri("/Spravka.xaml?name=Otpravka", UriKind.RelativeOrAbsolute));
        }





        /// <summary>
        /// Builds stroka: the selected worker's name first, then for each covered working date a
        /// date-and-shift-name line and a times line, each pair followed by a blank line. Days off,
        /// dates with no covering assignment and templates of Tip "O" add nothing.
        /// </summary>
        void TextVivod()
        {
            stroka = "";
            stroka = listPicker1.SelectedItem.ToString()+"\n";
            // Both picker values are nullable and cast here; AddDays keeps the time of day, so the
            // time part of datePicker1 is carried into every date passed to ZaprosKalendar and its
            // equality tests.
            for (DateTime day = (DateTime)datePicker1.Value; day <= (datePicker2.Value); day = day.AddDays(1))
            {
                ZaprosKalendar(day);
                // ZaprosKalendar leaves its answer only in fields, so they are read right after
                // the call and before Obnulenie clears them.
                if (ZaprosNePustoi == true && VichodnoiSegodnia == false && Tip != "O")

                {
                    // "dd MMM" gives a two-digit day and abbreviated month, such as "05 Mar" in
                    // English, followed by the shift name.
                    stroka = stroka + day.ToString("dd MMM", myDTFI) + " " + SmenaNazvanie + "\n";
                    stroka += SmenaNachalo.ToString("t", myDTFI);
                    // The checkbox strings are compared as text, so only exactly "True" adds a
                    // marker. A shift from 20:00 to 08:00 with only the end string "True" prints,
                    // in a 24-hour culture, "20:00-08:00" and then the AppResources.след text.
                    if (SmenaNachaloGalochka == "True")
                    {
                        stroka = stroka + " " + AppResources.предыд;
                    }
                    stroka = stroka + "-" + SmenaKonets.ToString("t", myDTFI);
                    if (SmenaKonetsGalochka == "True")
                    {
                        stroka = stroka + " " + AppResources.след;
                    }
                    stroka += "\n"+"\n";
                }
                // Clears the per-day flags; without it a holiday or special-day flag raised for
                // one date would also apply to every later date in the loop.
                Obnulenie();
            }
        }
        /// <summary>
        /// Reloads both XML documents, but only when both files exist; the non-short-circuit &amp;
        /// evaluates both FileExists calls and gives the same result as &amp;&amp; here. If either
        /// file is missing, a message is shown and neither field is assigned by this call.
        /// </summary>
        void GrafikiFailSmenschikiFail()
        {
            using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (appStorage.FileExists("Grafiki.Xml")
                        & appStorage.FileExists("Smenschiki.Xml"))
                {
                    using (IsolatedStorageFileStream fStream1 = appStorage.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read))
                    {
                        GrafikiFail = XDocument.Load(fStream1);
                    }
                    using (IsolatedStorageFileStream fStream1 = appStorage.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read))
                    {
                        SmenschikiFail = XDocument.Load(fStream1);
                    }
                }
                else
                {
                    MessageBox.Show(AppResources.Файлы_Grafiki_и_Smenschiki_не_создан);
                }
            }
        }
        /// <summary>
        /// Fills listPicker1 with the text of each SmenschikNazvanie in document order.
        /// ZaprosKalendar later matches records by this text, so two workers with the same name
        /// would both match.
        /// </summary>
        void ZagruzkalistPicker1()//загружаем название в listPicker1
        {
            listPicker1.Items.Clear();
            using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream fStream1 = appStorage.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read))
                {
                    SmenschikiFail = XDocument.Load(fStream1);
                }
            }
            var z = from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")
                    select c;
            foreach (XElement b in z)
            {
                listPicker1.Items.Add((string)b);
            }
        }
        /// <summary>
        /// Works out the selected worker's shift for one date and leaves the result in fields. It
        /// finds every Perevod of that worker whose date range contains the date, joins each with
        /// the Grafik of the same name and keeps the one created last. The template's arrays and
        /// grid are loaded, the row for the date comes from the formula for Tip "P", "N" or "PN",
        /// and the cell in the worker's brigade column decides between a day off and a shift. Any
        /// other Tip loads data but sets no shift.
        /// </summary>
        public void ZaprosKalendar(DateTime DayOfKalendar)
        {

            // With no selection nothing is computed and every field keeps its earlier value.
            if (listPicker1.SelectedIndex != -1)
            {
                // Perevod elements sit two levels below a Smenschik, hence Parent.Parent. Both
                // range ends are inclusive, and the bounds are parsed with en-US rules on every
                // evaluation of the query.
                var d = from r in SmenschikiFail.Descendants("Perevod")
                        where r.Parent.Parent.Element("SmenschikNazvanie").Value == listPicker1.SelectedItem.ToString()
                        where DateTime.Parse((string)r.Element("PerevodVremiaNachalo"), my_en_US) <= DayOfKalendar &
                              DateTime.Parse((string)r.Element("PerevodVremiaKonets"), my_en_US) >= DayOfKalendar
                        select r;
                // A Perevod whose template name matches no Grafik drops out of the join; sorting
                // by creation time puts the newest assignment last.
                var f = from r in d
                        join c in GrafikiFail.Descendants("Grafik")
                        on (string)r.Element("PerevodGrafikNazvanie") equals (string)c.Element("GrafikNazvanie")
                        orderby (DateTime)r.Element("PerevodVremiaSozdania") select new { r, c };
                // The projection only gathers element sequences; the Smeni, OsobieDen and day
                // lists stay lazy until the loops below enumerate them.
                var g = from a in f select new
                {
                    GrafikNazvanie = a.c.Element("GrafikNazvanie"),
                    GrafikOpisanie = a.c.Element("GrafikOpisanie"),
                    GrafikKolDnei = a.c.Element("GrafikKolDnei"),
                    GrafikKolSmen = a.c.Element("GrafikKolSmen"),
                    GrafikKolBrigad = a.c.Element("GrafikKolBrigad"),
                    GrafikDenPoShablonu = a.c.Element("GrafikDenPoShablonu"),
                    GrafikTip = a.c.Element("GrafikTip"),
                    GrafikOtschet = a.c.Element("GrafikOtschet"),
                    GrafikShablon = a.c.Element("GrafikShablon"),
                    ZaprosVichodnie = a.c.Element("DaysVichodnoi").Elements("Day").Elements("DayData"),
                    ZaprosPrazdnichnii = a.c.Element("DaysPrazdnichnii").Elements("Day").Elements("DayData"),
                    ZaprosRabochii = a.c.Element("DaysRabochii").Elements("Day").Elements("DayData"),
                    ZaprosBrigada = a.r.Element("SmenschikBrigada"),
                    ZaprosSmenaNomer = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaNomer"),
                    ZaprosSmenaKratkoe = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaKratkoe"),
                    ZaprosSmenaNazvanie = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaNazvanie"),
                    ZaprosSmenaSvet = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaSvet"),
                    ZaprosSmenaNachalo = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaNachalo"),
                    ZaprosSmenaKonets = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaKonets"),
                    ZaprosSmenaNachaloGalochka = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaNachaloGalochka"),
                    ZaprosSmenaKonetsGalochka = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaKonetsGalochka"),
                    ZaprosOsobieDenDen = a.c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("Den"),
                    ZaprosOsobieDenSmenaNomer = a.c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNomer"),
                    ZaprosOsobieDenSmenaNachalo = a.c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNachalo"),
                    ZaprosOsobieDenSmenaKonets = a.c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaKonets"),
                    ZaprosOsobieDenSmenaNachaloGalochka = a.c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNachaloGalochka"),
                    ZaprosOsobieDenSmenaKonetsGalochka = a.c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaKonetsGalochka"),
                    ZaprosNedelnieVichodnie = a.c.Elements("NedelnieVichodnie").Elements("NedelnieVichodnoi")

                };
                // Count() and Last() each run the whole query again, date parsing included.
                if (g.Count() != 0)
                {
                    ZaprosNePustoi = true;
                    // When several assignments cover the date, the one with the latest
                    // PerevodVremiaSozdania wins.
                    var h = g.Last();
                    Nazvanie = (string)h.GrafikNazvanie;
                    Opisanie = (string)h.GrafikOpisanie;
                    // The explicit int casts need each element present and numeric; a missing
                    // element makes the cast throw.
                    KolDnei = (int)h.GrafikKolDnei;
                    KolBrigad = (int)h.GrafikKolBrigad;
                    KolSmen = (int)h.GrafikKolSmen;
                    DenPoShablonu = (int)h.GrafikDenPoShablonu;
                    Tip = (string)h.GrafikTip;
                    Otschet = (string)h.GrafikOtschet;
                    Massiv = (string)h.GrafikShablon;
                    BrigadaNazvanieZapros = (string)h.ZaprosBrigada;

                    // Each loop sizes an array by Count() and copies the values in document order,
                    // its counter tracking the array position.
                    var ZaprosSmenaKratkoeM = h.ZaprosSmenaKratkoe;
                    SmenaKratkoeM = new string[ZaprosSmenaKratkoeM.Count()];
                    int ZaprosSmenaKratkoex = 0;
                    foreach (XElement ZaprosSmenaKratkoe in ZaprosSmenaKratkoeM)
                    {
                        SmenaKratkoeM[ZaprosSmenaKratkoex] = (string)ZaprosSmenaKratkoe;
                        ZaprosSmenaKratkoex++;
                    }
                    var ZaprosSmenaNazvanieM = h.ZaprosSmenaNazvanie;
                    SmenaNazvanieM = new string[ZaprosSmenaNazvanieM.Count()];
                    int ZaprosSmenaNazvaniex = 0;
                    foreach (XElement ZaprosSmenaNazvanie in ZaprosSmenaNazvanieM)
                    {
                        SmenaNazvanieM[ZaprosSmenaNazvaniex] = (string)ZaprosSmenaNazvanie;
                        ZaprosSmenaNazvaniex++;
                    }

                    // SmenaNomer[i] is the shift number of the i-th Smena; the grid's digits index
                    // this array, and its values index the name, short name, time and colour
                    // arrays, each time after subtracting one.
                    var ZaprosSmenaNomerM = h.ZaprosSmenaNomer;
                    SmenaNomer = new int[ZaprosSmenaNomerM.Count()];
                    int ZaprosSmenaNomerx = 0;
                    foreach (XElement ZaprosSmenaNomer in ZaprosSmenaNomerM)
                    {
                        SmenaNomer[ZaprosSmenaNomerx] = (int)ZaprosSmenaNomer;
                        ZaprosSmenaNomerx++;
                    }
                    // SmenaSvet[i] is the 1-based colour number of the i-th Smena, used as a
                    // position in the three component tables after subtracting one, so it must lie
                    // in 1..10.
                    var ZaprosSmenaSvetM = h.ZaprosSmenaSvet;
                    SmenaSvet = new int[ZaprosSmenaSvetM.Count()];
                    int ZaprosSmenaSvetx = 0;
                    foreach (XElement ZaprosSmenaSvet in ZaprosSmenaSvetM)
                    {
                        SmenaSvet[ZaprosSmenaSvetx] = (int)ZaprosSmenaSvet;
                        ZaprosSmenaSvetx++;
                    }

                    // Day lists use the XElement DateTime cast, which expects XML date format
                    // rather than the en-US text used for the Perevod bounds.
                    var VichodnieM = h.ZaprosVichodnie;
                    DayVichodnie = new DateTime[VichodnieM.Count()];
                    int d1 = 0;
                    foreach (XElement Vichodnie in VichodnieM)
                    {
                        DayVichodnie[d1] = (DateTime)Vichodnie;
                        d1++;
                    }
                    var PrazdnichniiM = h.ZaprosPrazdnichnii;
                    DayPrazdnichnie = new DateTime[PrazdnichniiM.Count()];
                    int d2 = 0;
                    foreach (XElement Prazdnichnii in PrazdnichniiM)
                    {
                        DayPrazdnichnie[d2] = (DateTime)Prazdnichnii;
                        d2++;
                    }
                    var RabochiiM = h.ZaprosRabochii;
                    DayRabochii = new DateTime[RabochiiM.Count()];
                    int d3 = 0;
                    foreach (XElement Rabochii in RabochiiM)
                    {
                        DayRabochii[d3] = (DateTime)Rabochii;
                        d3++;
                    }
                    // Weekly days off as DayOfWeek numbers; an empty list means no weekday is off
                    // by itself.
                    var NedelnieVichodnieM = h.ZaprosNedelnieVichodnie;
                    VichodnieDniNedelnie = new int[NedelnieVichodnieM.Count()];
                    int d4 = 0;
                    foreach (XElement NedelnieVichodnie in NedelnieVichodnieM)
                    {
                        VichodnieDniNedelnie[d4] = (int)NedelnieVichodnie;
                        d4++;
                    }
                    // Times, checkbox strings and special-day rows are loaded only for a Tip other
                    // than "O", the same cases in which TextVivod prints times.
                    if (Tip !="O")
                    {
                        var ZaprosSmenaNachaloM = h.ZaprosSmenaNachalo;
                        SmenaNachaloM = new DateTime[ZaprosSmenaNachaloM.Count()];
                        int d5 = 0;
                        foreach (XElement ZaprosSmenaNachalo in ZaprosSmenaNachaloM)
                        {
                            SmenaNachaloM[d5] = (DateTime)ZaprosSmenaNachalo;
                            d5++;
                        }
                        var ZaprosSmenaKonetsM = h.ZaprosSmenaKonets;
                        SmenaKonetsM = new DateTime[ZaprosSmenaKonetsM.Count()];
                        int d6 = 0;
                        foreach (XElement ZaprosSmenaKonets in ZaprosSmenaKonetsM)
                        {
                            SmenaKonetsM[d6] = (DateTime)ZaprosSmenaKonets;
                            d6++;
                        }
                        var ZaprosSmenaNachaloGalochkaM = h.ZaprosSmenaNachaloGalochka;
                        SmenaNachaloGalochkaM = new string[ZaprosSmenaNachaloGalochkaM.Count()];
                        int d7 = 0;
                        foreach (XElement ZaprosSmenaNachaloGalochka in ZaprosSmenaNachaloGalochkaM)
                        {
                            SmenaNachaloGalochkaM[d7] = (string)ZaprosSmenaNachaloGalochka;
                            d7++;
                        }
                        var ZaprosSmenaKonetsGalochkaM = h.ZaprosSmenaKonetsGalochka;
                        SmenaKonetsGalochkaM = new string[ZaprosSmenaKonetsGalochkaM.Count()];
                        int d8 = 0;
                        foreach (XElement ZaprosSmenaKonetsGalochka in ZaprosSmenaKonetsGalochkaM)
                        {
                            SmenaKonetsGalochkaM[d8] = (string)ZaprosSmenaKonetsGalochka;
                            d8++;
                        }
                        // The six OsobieDen arrays stay aligned only while every OsobieDen element
                        // carries each of its children once.
                        var ZaprosOsobieDenDenM = h.ZaprosOsobieDenDen;
                        OsobieDenDenM = new string[ZaprosOsobieDenDenM.Count()];
                        int d9 = 0;
                        foreach (XElement ZaprosOsobieDenDen in ZaprosOsobieDenDenM)
                        {
                            OsobieDenDenM[d9] = (string)ZaprosOsobieDenDen;
                            d9++;
                        }
                        var ZaprosOsobieDenSmenaNomerM = h.ZaprosOsobieDenSmenaNomer;
                        OsobieDenSmenaNomerM = new string[ZaprosOsobieDenSmenaNomerM.Count()];
                        int d10 = 0;
                        foreach (XElement OsobieDenSmenaNomer in ZaprosOsobieDenSmenaNomerM)
                        {
                            OsobieDenSmenaNomerM[d10] = (string)OsobieDenSmenaNomer;
                            d10++;
                        }
                        var ZaprosOsobieDenSmenaNachaloM = h.ZaprosOsobieDenSmenaNachalo;
                        OsobieDenSmenaNachaloM = new DateTime[ZaprosOsobieDenSmenaNachaloM.Count()];
                        int d11 = 0;
                        foreach (XElement ZaprosOsobieDenSmenaNachalo in ZaprosOsobieDenSmenaNachaloM)
                        {
                            OsobieDenSmenaNachaloM[d11] = (DateTime)ZaprosOsobieDenSmenaNachalo;
                            d11++;
                        }
                        var ZaprosOsobieDenSmenaKonetsM = h.ZaprosOsobieDenSmenaKonets;
                        OsobieDenSmenaKonetsM = new DateTime[ZaprosOsobieDenSmenaKonetsM.Count()];
                        int d12 = 0;
                        foreach (XElement ZaprosOsobieDenSmenaKonets in ZaprosOsobieDenSmenaKonetsM)
                        {
                            OsobieDenSmenaKonetsM[d12] = (DateTime)ZaprosOsobieDenSmenaKonets;
                            d12++;
                        }
                        var ZaprosOsobieDenSmenaNachaloGalochkaM = h.ZaprosOsobieDenSmenaNachaloGalochka;
                        OsobieDenSmenaNachaloGalochkaM = new string[ZaprosOsobieDenSmenaNachaloGalochkaM.Count()];
                        int d13 = 0;
                        foreach (XElement ZaprosOsobieDenSmenaNachaloGalochka in ZaprosOsobieDenSmenaNachaloGalochkaM)
                        {
                            OsobieDenSmenaNachaloGalochkaM[d13] = (string)ZaprosOsobieDenSmenaNachaloGalochka;
                            d13++;
                        }
                        var ZaprosOsobieDenSmenaKonetsGalochkaM = h.ZaprosOsobieDenSmenaKonetsGalochka;
                        OsobieDenSmenaKonetsGalochkaM = new string[ZaprosOsobieDenSmenaKonetsGalochkaM.Count()];
                        int d14 = 0;
                        foreach (XElement ZaprosOsobieDenSmenaKonetsGalochka in ZaprosOsobieDenSmenaKonetsGalochkaM)
                        {
                            OsobieDenSmenaKonetsGalochkaM[d14] = (string)ZaprosOsobieDenSmenaKonetsGalochka;
                            d14++;
                        }
                    }


                    // BrigadaNomer sits under Brigada, Brigadi and Grafik, hence three Parent
                    // steps to reach GrafikNazvanie.
                    var k = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("Brigadi").Elements("Brigada").Descendants("BrigadaNomer")
                            where c.Parent.Parent.Parent.Element("GrafikNazvanie").Value == Nazvanie
                            where c.Parent.Element("BrigadaNazvanie").Value == BrigadaNazvanieZapros
                            select c;
                    // Single() throws unless exactly one brigade of that name exists in the chosen
                    // template. The number is 1-based and becomes the grid column as Brigada - 1.
                    Brigada = (int)k.Single();
                    // Fills the grid row by row from Massiv, one digit per cell, so Massiv needs
                    // at least KolDnei times KolBrigad digit characters. With KolDnei 3, KolBrigad
                    // 2 and Massiv "120021", row 0 is [1,2], row 1 is [0,0] and row 2 is [2,1].
                    TriGada = new int[KolDnei, KolBrigad];
                    int pozicia = 0;
                    for (int i = 0; i < KolDnei; i++)/*Заполняем двумерный массив*/
                    {
                        for (int j = 0; j < KolBrigad; j++)
                        {
                            TriGada[i, j] = Convert.ToInt16(Massiv[pozicia].ToString());
                            pozicia++;
                        }
                    }

                    if (Tip == "P") //если стандартный
                    {
                        // Ticks / TicksPerDay is the whole number of days since 1 January of year
                        // 1, so the row advances by one each calendar day and wraps every KolDnei
                        // days, with DenPoShablonu shifting the phase. With day number 738001,
                        // DenPoShablonu 2 and KolDnei 4, (738001 + 1) % 4 = 2, so row 2.
                        NomDay = (int)(((DayOfKalendar.Ticks / TimeSpan.TicksPerDay + DenPoShablonu - 1) % KolDnei));
                        if (TriGada[NomDay, Brigada - 1] != 0)
                        {
                            VichodnoiDenPoShablonu = 0;
                        }
                        else
                        {
                            VichodnoiDenPoShablonu = 1;
                        }
                        // In this branch the DayVichodnie and DayPrazdnichnie flags only feed the
                        // Den "8" and "7" rules below; whether the date is off comes from the grid
                        // cell alone.
                        foreach (DateTime Day in DayVichodnie)
                        {
                            if (Day == DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiSegodnia = 1;
                            }
                        }
                        foreach (DateTime Day in DayRabochii)
                        {
                            if (Day == DayOfKalendar)
                            {
                                PrazdnichniiRabochiiSegodnia = 1;
                            }
                        }
                        // Each DayPrazdnichnie entry is compared with both the date and the next
                        // day, marking the holiday itself and the day before it.
                        foreach (DateTime Day in DayPrazdnichnie)
                        {
                            if (Day == DayOfKalendar)
                            {
                                PrazdnichniiSegodnia = 1;
                            }
                            if (Day == DayOfKalendar.AddDays(1))
                            {
                                PredPrazdnichniiSegodnia = 1;
                            }
                        }
                        if (VichodnoiDenPoShablonu == 0)
                        {
                            VichodnoiSegodnia = false;
                            // The cell value k gives the shift number m = SmenaNomer[k-1], and m
                            // picks everything else at m-1. With k = 2 and SmenaNomer [1,3,2], m
                            // is 3, so the name is SmenaNazvanieM[2]; if SmenaSvet[2] is 5, the
                            // colour comes from position 4 of each component table.
                            SmenaSvetRed = SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                            SmenaSvetGreen = SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                            SmenaSvetBlue = SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                            SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                            SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                            // Special-day rows for the same shift number can replace the default
                            // times. The loop does not stop at a match, so when several rows
                            // match, the last one wins. Only the times and checkbox strings
                            // change; name and colour stay.
                            for (int n = 0; n < OsobieDenDenM.Length; n++)
                            {
                                // A Den equal to the weekday number, 0 for Sunday to 6 for
                                // Saturday, applies on that weekday; the number is compared as
                                // text.
                                if (OsobieDenDenM[n] == ((int)DayOfKalendar.DayOfWeek).ToString()
                                    & OsobieDenSmenaNomerM[n] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString())
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[n];
                                    SmenaKonets = OsobieDenSmenaKonetsM[n];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[n];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[n];
                                }
                                // Den "7" applies on the day before a DayPrazdnichnie date unless
                                // the day is itself in DayPrazdnichnie; it can never equal a
                                // weekday number, so it does not overlap the test above.
                                if (OsobieDenDenM[n] == "7"
                                & OsobieDenSmenaNomerM[n] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString()
                                    & PredPrazdnichniiSegodnia == 1 & PrazdnichniiSegodnia != 1)
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[n];
                                    SmenaKonets = OsobieDenSmenaKonetsM[n];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[n];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[n];
                                }
                                // Den "8" applies on a DayVichodnie date; of the three template
                                // types, only this one tests it.
                                if (OsobieDenDenM[n] == "8"
                                & OsobieDenSmenaNomerM[n] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString()
                                    & PrazdnichniiVichodnoiSegodnia == 1)
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[n];
                                    SmenaKonets = OsobieDenSmenaKonetsM[n];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[n];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[n];
                                }
                            }
                            // When no row matched, the shift's own times and checkbox strings are
                            // used.
                            if (OsobiiDen == false)
                            {
                                SmenaNachalo = SmenaNachaloM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                SmenaKonets = SmenaKonetsM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                SmenaNachaloGalochka = SmenaNachaloGalochkaM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                SmenaKonetsGalochka = SmenaKonetsGalochkaM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                            }
                        }
                        else
                        {
                            VichodnoiSegodnia = true;
                        }
                    }
                    if (Tip == "N") //если наглядный
                    {
                        // Counts DayVichodnie entries up to and including the date; interwal is
                        // subtracted from the elapsed days below so these days do not advance the
                        // grid.
                        int interwal = 0;
                        foreach (DateTime Day in DayVichodnie)
                        {
                            if (Day < DayOfKalendar)
                            {
                                interwal++;
                            }
                            else if (Day == DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiSegodnia = 1;
                                interwal++;
                            }
                        }
                        // Counts DayRabochii entries up to and including the date; podrabot is
                        // added back so each such working day advances the grid by one.
                        int podrabot = 0;
                        foreach (DateTime Day in DayRabochii)
                        {
                            if (Day < DayOfKalendar)
                            {
                                podrabot++;
                            }
                            else if (Day == DayOfKalendar)
                            {
                                PrazdnichniiRabochiiSegodnia = 1;
                                podrabot++;
                            }
                        }
                        foreach (DateTime Day in DayPrazdnichnie)
                        {
                            if (Day == DayOfKalendar)
                            {
                                PrazdnichniiSegodnia = 1;
                            }
                            if (Day == DayOfKalendar.AddDays(1))
                            {
                                PredPrazdnichniiSegodnia = 1;
                            }
                        }
                        // Sets the weekly-off flag when the date's DayOfWeek number appears in
                        // VichodnieDniNedelnie.
                        if (VichodnieDniNedelnie.Length > 0)
                        {
                            for (int p = 0; p < VichodnieDniNedelnie.Length; p++)
                            {
                                if ((int)DayOfKalendar.DayOfWeek == VichodnieDniNedelnie[p])
                                {
                                    VichodnieDniNedelniePoisk = 1;
                                }
                            }
                        }
                        // A DayRabochii date is always a working day; otherwise the date is off
                        // when it is a weekly day off or a DayVichodnie date. Only working days
                        // reach the grid.
                        if ((VichodnieDniNedelniePoisk == 0 & PrazdnichniiVichodnoiSegodnia == 0) || PrazdnichniiRabochiiSegodnia == 1)
                        {
                            VichodnoiSegodnia = false;
                            // Elapsed time from Otschet to the date; a date before Otschet gives a
                            // negative span.
                            var ttt = DayOfKalendar - DateTime.Parse(Otschet, my_en_US);
                            // Whole weeks from Otschet, rounded down, so negative for earlier
                            // dates.
                            int NedelyEstkol = (int)Math.Floor(ttt.TotalDays / 7);
                            int Col = 0;
                            // Counts weekly days off from Otschet plus NedelyEstkol weeks through
                            // the date, both ends included. With Otschet on a Monday, Saturday and
                            // Sunday off and the date nine days later on a Wednesday, NedelyEstkol
                            // is 1 and the loop covers Monday to Wednesday, so Col is 0.
                            for (DateTime newday = DateTime.Parse(Otschet, my_en_US).AddDays(NedelyEstkol * 7); newday <= DayOfKalendar; newday = newday.AddDays(1))
                            {
                                for (int p = 0; p < VichodnieDniNedelnie.Length; p++)
                                {
                                    if ((int)newday.DayOfWeek == VichodnieDniNedelnie[p])
                                    {
                                        Col++;
                                    }
                                }
                            }
                            // Each full week adds one day off per listed weekday. In the example
                            // above Col3 = 1 × 2 + 0 = 2; with no holidays, DenPoShablonu 1 and
                            // KolDnei 5 the row is (9 - 2) % 5 = 2.
                            int Col3 = NedelyEstkol * VichodnieDniNedelnie.Length + Col;
                            // Elapsed days minus weekly days off, minus holiday days off up to
                            // today (interwal), plus moved working days up to today (podrabot),
                            // shifted by DenPoShablonu - 1, then taken modulo the template length.
                            // TotalDays is a double, so the cast truncates after the modulo. The
                            // remainder is brought into 0..KolDnei-1, so a date before Otschet counts
                            // back from it.
                            NomDay = (int)(((ttt.TotalDays - Col3 - interwal + podrabot + DenPoShablonu - 1) % KolDnei + KolDnei) % KolDnei);
                            if (TriGada[NomDay, Brigada - 1] != 0)
                            {
                                VichodnoiDenPoShablonu = 0;
                            }
                            else
                            {
                                VichodnoiDenPoShablonu = 1;
                            }
                            if (VichodnoiDenPoShablonu == 0)
                            {
                                SmenaSvetRed = SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaSvetGreen = SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaSvetBlue = SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                // The cell lookup matches the P branch, but this special-day loop
                                // tests only the weekday and Den "7" rules.
                                for (int n = 0; n < OsobieDenDenM.Length; n++)
                                {
                                    if (OsobieDenDenM[n] == ((int)DayOfKalendar.DayOfWeek).ToString()
                                        & OsobieDenSmenaNomerM[n] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString())
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[n];
                                        SmenaKonets = OsobieDenSmenaKonetsM[n];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[n];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[n];
                                    }
                                    if (OsobieDenDenM[n] == "7"
                                    & OsobieDenSmenaNomerM[n] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString()
                                        & PredPrazdnichniiSegodnia == 1 & PrazdnichniiSegodnia != 1)
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[n];
                                        SmenaKonets = OsobieDenSmenaKonetsM[n];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[n];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[n];
                                    }
                                }
                                if (OsobiiDen == false)
                                {
                                    SmenaNachalo = SmenaNachaloM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                    SmenaKonets = SmenaKonetsM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                    SmenaNachaloGalochka = SmenaNachaloGalochkaM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                    SmenaKonetsGalochka = SmenaKonetsGalochkaM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                }
                            }
                            else
                            {
                                VichodnoiSegodnia = true;
                            }
                        }
                        else
                        {
                            // Weekly or DayVichodnie day off with no DayRabochii entry for the
                            // date.
                            VichodnoiSegodnia = true;
                        }
                    }
                    if (Tip == "PN") //если поочерёдный
                    {

                        // Day-off rules match the N branch, but the grid row below comes from the
                        // calendar alone, not from a count of working days.
                        foreach (DateTime Day in DayVichodnie)
                        {
                            if (Day == DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiSegodnia = 1;
                            }
                        }
                        foreach (DateTime Day in DayRabochii)
                        {
                            if (Day == DayOfKalendar)
                            {
                                PrazdnichniiRabochiiSegodnia = 1;
                            }
                        }

                        foreach (DateTime Day in DayPrazdnichnie)
                        {
                            if (Day == DayOfKalendar)
                            {
                                PrazdnichniiSegodnia = 1;
                            }
                            if (Day == DayOfKalendar.AddDays(1))
                            {
                                PredPrazdnichniiSegodnia = 1;
                            }
                        }
                        if (VichodnieDniNedelnie.Length > 0)
                        {
                            for (int p = 0; p < VichodnieDniNedelnie.Length; p++)
                            {
                                if ((int)DayOfKalendar.DayOfWeek == VichodnieDniNedelnie[p])
                                {
                                    VichodnieDniNedelniePoisk = 1;
                                }
                            }
                        }
                        if ((VichodnieDniNedelniePoisk == 0 & PrazdnichniiVichodnoiSegodnia == 0) || PrazdnichniiRabochiiSegodnia == 1)
                        {
                            VichodnoiSegodnia = false;
                            // Integer division by 7 groups day numbers into blocks of seven, and
                            // one grid row serves a whole block; day 0, 1 January of year 1, is a
                            // Monday, so blocks run Monday to Sunday, and DenPoShablonu shifts by
                            // whole blocks. With day number 700, DenPoShablonu 2 and KolDnei 2,
                            // (700 + 7) / 7 = 101 and 101 % 2 = 1, so row 1 for that week.
                            NomDay = (int)(((DayOfKalendar.Ticks / TimeSpan.TicksPerDay + (DenPoShablonu - 1) * 7) / 7) % KolDnei);
                            if (TriGada[NomDay, Brigada - 1] != 0)
                            {
                                VichodnoiDenPoShablonu = 0;
                            }
                            else
                            {
                                VichodnoiDenPoShablonu = 1;
                            }
                            if (VichodnoiDenPoShablonu == 0)
                            {
                                VichodnoiSegodnia = false;
                                SmenaSvetRed = SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaSvetGreen = SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaSvetBlue = SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                // As in the N branch, only the weekday and Den "7" rules are
                                // tested here.
                                for (int n = 0; n < OsobieDenDenM.Length; n++)
                                {
                                    if (OsobieDenDenM[n] == ((int)DayOfKalendar.DayOfWeek).ToString()
                                        & OsobieDenSmenaNomerM[n] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString())
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[n];
                                        SmenaKonets = OsobieDenSmenaKonetsM[n];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[n];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[n];
                                    }
                                    if (OsobieDenDenM[n] == "7"
                                    & OsobieDenSmenaNomerM[n] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString()
                                        & PredPrazdnichniiSegodnia == 1 & PrazdnichniiSegodnia != 1)
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[n];
                                        SmenaKonets = OsobieDenSmenaKonetsM[n];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[n];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[n];
                                    }
                                }
                                if (OsobiiDen == false)
                                {
                                    SmenaNachalo = SmenaNachaloM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                    SmenaKonets = SmenaKonetsM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                    SmenaNachaloGalochka = SmenaNachaloGalochkaM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                    SmenaKonetsGalochka = SmenaKonetsGalochkaM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                }
                            }
                            else
                            {
                                VichodnoiSegodnia = true;
                            }
                        }
                        else
                        {
                            VichodnoiSegodnia = true;
                        }
                    }
                }
                else
                {
                    // No assignment covers the date, so TextVivod skips it.
                    ZaprosNePustoi = false;
                }
            }
        }

        /// <summary>
        /// Resets every per-day scalar to its starting value; TextVivod calls it after each date.
        /// Arrays are not touched, since ZaprosKalendar rebuilds the ones it reads from the
        /// template for each covered date.
        /// </summary>
        void Obnulenie()
        {
            KolDnei = 0;
            KolBrigad = 0;
            KolSmen = 0;
            DenPoShablonu = 0;
            Brigada = 0;
            NomDay = 0;
            VichodnoiDenPoShablonu = 0;
            PrazdnichniiVichodnoiSegodnia = 0;
            PrazdnichniiRabochiiSegodnia = 0;
            VichodnieDniNedelniePoisk = 0;
            PredPrazdnichniiSegodnia = 0;
            PrazdnichniiSegodnia = 0;
            Nazvanie = "";
            Opisanie = "";
            Massiv = "";
            Tip = "";
            BrigadaNazvanieZapros = "";
            SmenaSvetRed = 0;
            SmenaSvetGreen = 0;
            SmenaSvetBlue = 0;
            SmenaKratkoe = "";
            SmenaNazvanie = "";
            Otschet = "";
            VichodnoiSegodnia = false;
            ZaprosNePustoi = false;
            OsobiiDen = false;
        }
    }
}
