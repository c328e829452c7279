/*
 * Shows the phone's alarms in a list and creates new ones from the app bar's save button. On the
 * first pivot page it adds one alarm at the date and time the user picks. On the second it builds
 * shift alarms for the main worker over a number of days, read from two XML documents loaded from
 * isolated storage when the page is built. For each day, ZaprosKalendar finds the schedule that
 * applies, works out whether that day is a working day, and writes the shift's name and start into
 * shared fields. Dobabit reads those fields to place the alarm, and Obnulenie then clears them
 * before the next day. The three delete handlers remove one alarm, every alarm, or only the shift
 * alarms, and each then rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;

using Microsoft.Phone.Marketplace;

namespace Сменщик
{
    public partial class Budilniki : PhoneApplicationPage
    {
        public string SmenschikilistPickerObnovlenieUdalenie { get; set; }
        public string SmenschikilistPickerObnovlenie { get; set; }
        public string GrafikilistPickerObnovlenieUdalenie { get; set; }
        public string GrafikilistPickerObnovlenie { get; set; }
        public string PublicVibranniiSmenschik { get; set; }
        public string PublicVibranniiGrafik { get; set; }

        /// <summary>
        /// Formats alarm text in the phone's current culture with the "g" pattern, so the user sees
        /// the short date and time the way the phone shows them.
        /// </summary>
        private DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        /// <summary>
        /// Dates stored as text in the XML (period bounds and Otschet) are parsed with en-US rules,
        /// so the result does not depend on the phone's culture setting.
        /// </summary>
        private DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;

        /// <summary>
        /// Both documents are filled by GrafikiFailSmenschikiFail only when both files exist;
        /// otherwise they stay null and are still used by ZaprosKalendar.
        /// </summary>
        XDocument GrafikiFail;
        XDocument SmenschikiFail;

        /// <summary>
        /// Today's date at midnight, taken once when the page is built; it is the first day of the
        /// shift-alarm loop, and the day offsets are counted from it.
        /// </summary>
        private DateTime VremiaKalendar = DateTime.Now.Date;

        /// <summary>
        /// The per-day results of ZaprosKalendar. They are shared fields rather than return values,
        /// so Dobabit reads them right after each call and Obnulenie clears them before the next.
        /// </summary>
        int NomDay = 0;
        int KolDnei = 0;
        int KolBrigad = 0;
        int KolSmen = 0;
        int DenPoShablonu = 0;
        int Brigada = 0;
        string Nazvanie = "";
        string Opisanie = "";
        string Tip = "";
        string Massiv = "";
        string BrigadaNazvanieZapros = "";

        /// <summary>
        /// Flags that hold 0 or 1. ZaprosKalendar only ever sets them to 1, so they must be reset
        /// by Obnulenie between days.
        /// </summary>
        int VichodnoiDenPoShablonu = 0;
        int VichodnieDniNedelniePoisk = 0;
        int PrazdnichniiVichodnoiSegodnia = 0;
        int PrazdnichniiRabochiiSegodnia = 0;
        int PredPrazdnichniiSegodnia = 0;
        int PrazdnichniiSegodnia = 0;

        /// <summary>
        /// Shift arrays run in parallel, one entry per Smena element in document order, and are
        /// looked up by shift number minus one.
        /// </summary>
        int[] SmenaNomer;
        int[] SmenaSvet;
        int SmenaSvetRed = 0;
        int SmenaSvetGreen = 0;
        int SmenaSvetBlue = 0;
        /// <summary>
        /// Three parallel ten-entry colour tables, looked up by a shift's SmenaSvet value minus
        /// one, so colour values run from 1 to 10.
        /// </summary>
        int[] SmenaSvetR = { 255, 128, 0, 0, 165, 255, 255, 0, 255, 0};
        int[] SmenaSvetG = { 0, 0, 128, 255, 42, 192, 165, 0, 0, 128 };
        int[] SmenaSvetB = { 255, 128, 128, 0, 42, 203, 0, 255, 0, 0 };
        string[] SmenaNazvanieM;
        string SmenaNazvanie = "";
        string[] SmenaKratkoeM;
        string SmenaKratkoe = "";
        string Otschet = "";
        /// <summary>
        /// Start and end times of each regular shift. Only their time of day is used when the alarm
        /// is placed.
        /// </summary>
        DateTime[] SmenaNachaloM;
        DateTime[] SmenaKonetsM;
        DateTime SmenaNachalo;
        DateTime SmenaKonets;
        string[] SmenaNachaloGalochkaM;
        string[] SmenaKonetsGalochkaM;
        string SmenaNachaloGalochka = "";
        string SmenaKonetsGalochka = "";

        /// <summary>
        /// VichodnoiSegodnia marks the current day as a day off. OsobiiDen records that a
        /// special-day entry replaced the regular start. ZaprosNePustoi records that a schedule
        /// covered the day.
        /// </summary>
        private bool VichodnoiSegodnia = false;
        private bool OsobiiDen = false;
        private bool ZaprosNePustoi = false;
        /// <summary>
        /// Special-day entries from every shift, flattened into arrays that share one index, so a
        /// given position refers to the same entry in each array.
        /// </summary>
        string[] OsobieDenDenM;
        string[] OsobieDenSmenaNomerM;
        DateTime[] OsobieDenSmenaNachaloM;
        DateTime[] OsobieDenSmenaKonetsM;
        string[] OsobieDenSmenaNachaloGalochkaM;
        string[] OsobieDenSmenaKonetsGalochkaM;

        /// <summary>
        /// Weekly days off, held as DayOfWeek numbers (Sunday is 0), plus the schedule's listed
        /// extra days off, holidays and extra working days.
        /// </summary>
        int[] VichodnieDniNedelnie;
        DateTime[] DayVichodnie;
        DateTime[] DayPrazdnichnie;
        DateTime[] DayRabochii;

        /// <summary>
        /// Pattern table with KolDnei rows and KolBrigad columns. A cell of 0 means a day off for
        /// that brigade; any other value is a 1-based position in SmenaNomer.
        /// </summary>
        int[,] TriGada;

        private string[] SmenschikiSravnenie = {};

        /// <summary>
        /// The sorted alarm query the list box is bound to. Dobabit and the delete handlers also
        /// reuse it briefly to hold the raw alarm list.
        /// </summary>
        IEnumerable<Alarm> reminders;
        private AppSettings settings = new AppSettings();
        /// <summary>
        /// Read from the theme resources once; it picks the background branch in the constructor.
        /// </summary>
        private System.Windows.Visibility darkBackgroundVisibility = (System.Windows.Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];

        /// <summary>
        /// InitializeComponent must run first, because every later step touches controls such as
        /// LayoutRoot, the text boxes and ReminderListBox.
        /// </summary>
        public Budilniki()
        {
            InitializeComponent();
            // Loads both XML documents before anything can call ZaprosKalendar.
            GrafikiFailSmenschikiFail();

            // Under the dark theme the background image path comes from settings; it is drawn
            // unstretched.
            if (darkBackgroundVisibility == System.Windows.Visibility.Visible)
            {
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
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
            // The saved lead time is a TimeSpan string, so "01:30:00" fills the boxes with 1 and
            // 30. A string that TimeSpan.Parse cannot read throws here, while the page is being
            // built.
            textBox2.Text = TimeSpan.Parse(settings.BudilnikVremiaSetting).Hours.ToString();
            
            textBox3.Text = TimeSpan.Parse(settings.BudilnikVremiaSetting).Minutes.ToString();


            // The app bar is built in code, with its opacity taken from settings.
            ApplicationBar = new Microsoft.Phone.Shell.ApplicationBar();
            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = true;
            ApplicationBar.Opacity = settings.AppBarOpacitySetting;

            // The save button runs Dobabit, which decides from the selected pivot page which kind
            // of alarm to create; the help button runs Spravka.
            Microsoft.Phone.Shell.ApplicationBarIconButton button3 = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Images/Dobabit.png", UriKind.Relative));
            button3.Text = AppResources.сохранить;
            button3.Click += new EventHandler(Dobabit);
            Microsoft.Phone.Shell.ApplicationBarIconButton button4 = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            button4.Text = AppResources.справка;
            button4.Click += new EventHandler(Spravka);

            ApplicationBar.Buttons.Add(button3);
            ApplicationBar.Buttons.Add(button4);

            // Fills the list with the alarms already registered on the phone.
            ResetItemsList();
            ReminderListBox.ItemsSource = reminders;
        }

        /// <summary>
        /// Loads Grafiki.Xml and Smenschiki.Xml only when both exist; if one is missing it shows a
        /// message and leaves both documents unset.
        /// </summary>
        private void GrafikiFailSmenschikiFail()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The non-short-circuit & checks both files, and both must be present.
                if (storage.FileExists("Grafiki.Xml") & storage.FileExists("Smenschiki.Xml"))
                {
                    // The file is known to exist here, so OpenOrCreate with read access opens the
                    // existing file.
                    IsolatedStorageFileStream GrafikiStream = storage.OpenFile("Grafiki.Xml", FileMode.OpenOrCreate, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiStream);
                    IsolatedStorageFileStream SmenschikiStreamSmenschiki = storage.OpenFile("Smenschiki.Xml", FileMode.OpenOrCreate, FileAccess.Read);
                    SmenschikiFail = XDocument.Load(SmenschikiStreamSmenschiki);
                    // XDocument.Load reads the whole stream into memory, so the documents stay
                    // usable after the streams are disposed.
                    GrafikiStream.Dispose();
                    SmenschikiStreamSmenschiki.Dispose();
                }
                else
                {
                    MessageBox.Show(AppResources.Файлы_Grafiki_и_Smenschiki_не_создан);
                }
            }
        }

        /// <summary>
        /// Save handler. The selected pivot page picks the path: page 0 adds one alarm, page 1
        /// replaces all shift alarms. No other page index does anything.
        /// </summary>
        void Dobabit(object sender, EventArgs e)
        {
            // One alarm at the chosen date and time, lasting three minutes, with no repeat.
            if (pivot1.SelectedIndex == 0)
            {
                // A GUID string holds only hex digits and hyphens, so it never contains "Smennii".
                // The shift-only delete therefore leaves this alarm in place.
                string name = Guid.NewGuid().ToString();
                // Both pickers' values are cast directly, so an empty picker makes the cast fail.
                DateTime buday = (DateTime)datePicker1.Value;
                DateTime vremia = (DateTime)timePicker1.Value;
                // The date comes from one picker and the time of day from the other; a date of the
                // 5th and a time of 07:30 give 07:30 on the 5th.
                DateTime vremiaNachalo = buday.Date + vremia.TimeOfDay;
                // Rejects a start that is already past, before ScheduledActionService.Add is
                // called.
                if (vremiaNachalo < DateTime.Now)
                {
                    MessageBox.Show (AppResources.Время_будильника_должно_быть_в_будующем);
                    return;
                }
                // End is the start plus 3 minutes, so 23:58 ends at 00:01 on the next date.
                DateTime vremiaKonets = vremiaNachalo.AddMinutes(3);
                RecurrenceInterval povtorenie = RecurrenceInterval.None;
                Alarm kalendar = new Alarm(name);
                // The user's note, when present, goes on a second line under the formatted time.
                if (textBox1.Text != "")
                {
                    kalendar.Content = vremiaNachalo.ToString("g", myDTFI) + " \n" + textBox1.Text;
                }
                else
                {
                    kalendar.Content = vremiaNachalo.ToString("g", myDTFI);
                }
                kalendar.BeginTime = vremiaNachalo;
                kalendar.ExpirationTime = vremiaKonets;
                kalendar.RecurrenceType = povtorenie;

                // The sound is the relative path of the melody saved in settings.
                kalendar.Sound = new Uri(settings.BudilnikMelodiaSetting, UriKind.Relative);

                // Add the alarm to the phone.
                ScheduledActionService.Add(kalendar);
                MessageBox.Show(AppResources.Будильник + "\n" + kalendar.Content + "\n" + AppResources.сохранён);
                // Rebuilds the list so the new alarm shows up, ordered by start time.
                ResetItemsList();
                return;
            }
            else if (pivot1.SelectedIndex == 1)
            {
                // Shift alarms are refused while the app runs as a trial.
                LicenseInformation myprover = new LicenseInformation();
                if (myprover.IsTrial() == false)
                {
                    // ZaprosKalendar filters schedules by this main-worker name, so nothing can be
                    // built without it.
                    if (settings.SmenschikOsnovnoiSetting != null)
                    {
                        // The hour box must parse as an Int16. A non-number and an out-of-range
                        // value each get their own message and stop the save.
                        Int16 chasov;

                        try
                        {
                            chasov = Convert.ToInt16(textBox2.Text);
                        }
                        catch (FormatException)
                        {
                            MessageBox.Show(AppResources.Часы_должны_быть_целым_числом, AppResources.Ошибка, MessageBoxButton.OK);
                            return;
                        }
                        catch (OverflowException)
                        {
                            MessageBox.Show(AppResources.Превышение_допустимого_значения_для_часов, AppResources.Ошибка, MessageBoxButton.OK);
                            return;
                        }
                        // The lead time may be at most 5 hours; larger values stop the save before
                        // any alarm is touched.
                        if (chasov > 5)
                        {
                            MessageBox.Show(AppResources.Превышение_допустимого_значения_для_часов_более_5, AppResources.Ошибка, MessageBoxButton.OK);
                            return;
                        }

                        Int16 minut;

                        try
                        {
                            minut = Convert.ToInt16(textBox3.Text);
                        }
                        catch (FormatException)
                        {
                            MessageBox.Show(AppResources.Минуты_должны_быть_целым_числом, AppResources.Ошибка, MessageBoxButton.OK);
                            return;
                        }
                        catch (OverflowException)
                        {
                            MessageBox.Show(AppResources.Превышение_допустимого_значения_для_минут, AppResources.Ошибка, MessageBoxButton.OK);
                            return;
                        }
                        // Minutes above 59 stop the save, again before any existing alarm is
                        // removed.
                        if (minut > 59)
                        {
                            MessageBox.Show(AppResources.Превышение_допустимого_значения_для_минут_более_59, AppResources.Ошибка, MessageBoxButton.OK); 
                            return;
                        }
                        
                        
                        // Наводим порядок во времени Уведомлений - ОТКЛЮЧИТЬ ВСЕ СМЕННЫЕ УВЕДОМЛЕНИЯ
                        reminders = ScheduledActionService.GetActions<Alarm>();

                        // Selects only alarms whose names contain "Smennii", which is the prefix
                        // this method gives shift alarms; alarms with plain GUID names are kept.
                        IEnumerable<string> udalenie =
                           from r in reminders
                           where r.Name.Contains("Smennii")
                           select r.Name;

                        // The query is evaluated lazily, so the names are read here as each alarm
                        // is removed.
                        foreach (string s in udalenie)
                        {
                            ScheduledActionService.Remove(s);
                        }

                        ResetItemsList();
                        settings.BudilnikVremiaSetting = new TimeSpan((int)Convert.ToInt16(textBox2.Text), (int)Convert.ToInt16(textBox3.Text), 0).ToString();
                        // Повторяем для всех ячеек установим уведомления на период устанавливая мелодию
                        string smennii = "";
                        // Records the last day covered: today plus the period setting.
                        settings.BudilnikDataEndSetting = VremiaKalendar.AddDays ((double)settings.BudilnikPeriodSetting);

                        // The bound is inclusive, so a period of 7 gives 8 days, from today
                        // through today plus 7.
                        for (int i = 0; i <= settings.BudilnikPeriodSetting; i++)
                        {
                            // Fills the shared fields for that day. They are read right after this
                            // call and cleared by Obnulenie at the end of the iteration.
                            ZaprosKalendar(VremiaKalendar.AddDays ((double)i));
                            // An alarm is made only when a schedule covers the day, the day is not
                            // off, and the schedule type is not "O". For type "O" no start times
                            // are loaded.
                            if ((ZaprosNePustoi == true) & (VichodnoiSegodnia == false) & (Tip != "O"))
                            {
                                string name = "Smennii" + Guid.NewGuid().ToString();
                                DateTime buday = VremiaKalendar.AddDays((double)i);
                                // Alarm time is the day's date plus the shift's start time of day,
                                // minus the lead time. A start of 08:00 with a lead of 01:30 gives
                                // 06:30 the same day; a start of 01:00 with a lead of 02:00 gives
                                // 23:00 the day before.
                                DateTime vremiaNachalo = buday + SmenaNachalo.TimeOfDay - TimeSpan.Parse(settings.BudilnikVremiaSetting);
                                // When the shift's start flag string is "True", the alarm moves
                                // back one more day; a start of 22:00 with a lead of 1:00 on the
                                // 10th gives 21:00 on the 9th.
                                if (SmenaNachaloGalochka == "True")
                                {
                                        vremiaNachalo = vremiaNachalo.AddDays(-1);
                                }
                                DateTime vremiaKonets = vremiaNachalo.AddMinutes(3);
                                RecurrenceInterval povtorenie = RecurrenceInterval.None;
                                // Times already past are skipped without a message; this can
                                // happen for today's shift. The day's fields are still cleared
                                // below.
                                if (vremiaNachalo > DateTime.Now)
                                {
                                    Alarm kalendar = new Alarm(name);
                                    kalendar.Content = vremiaNachalo.ToString("g", myDTFI) + " \n" + AppResources.график + " - " + Nazvanie + " \n" + AppResources.смена + " - " + SmenaNazvanie;
                                    kalendar.BeginTime = vremiaNachalo;
                                    kalendar.ExpirationTime = vremiaKonets;
                                    kalendar.RecurrenceType = povtorenie;

                                    kalendar.Sound = new Uri(settings.BudilnikMelodiaSetting, UriKind.Relative);

                                    // Add the alarm to the phone.
                                    ScheduledActionService.Add(kalendar);
                                    // Collects each added time for the final summary, one per
                                    // line.
                                    smennii = smennii + vremiaNachalo.ToString("g", myDTFI) +" \n";
                                }
                            }
                            // Must run every day. ZaprosKalendar only sets flags to 1 and never
                            // clears them, so without this a holiday or day-off flag, or
                            // OsobiiDen, would carry into the following days.
                            Obnulenie();
                        }
                        ResetItemsList();
                        // Marks shift alarms as on in settings and records the end date once more.
                        settings.BudilnikVklucheniSetting = true;
                        settings.BudilnikDataEndSetting = VremiaKalendar.AddDays((double)settings.BudilnikPeriodSetting);
                        // Lists the created alarm times; the message is empty when every day was
                        // skipped.
                        MessageBox.Show(smennii);
                    }
                    else
                    {
                        MessageBox.Show(AppResources.Нет_основного_сменщика);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(AppResources.Сменные_будильники_доступны_только_в_платной_версии_программы);
                    return;
                }
            }
        }

        /// <summary>
        /// Opens the help page and passes this page's name in the query string.
        /// </summary>
        void Spravka(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Spravka.xaml?name=Budilniki", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Finds the schedule that covers DayOfKalendar for the main worker and fills the shared
        /// fields. It works out whether the day is off and, for a working day, the shift's name,
        /// colour, start, end and start/end flags. It needs Obnulenie to have run since the last
        /// call, and it changes nothing when no schedule matches.
        /// </summary>
        void ZaprosKalendar(DateTime DayOfKalendar)
        {
            // Takes the main worker's Perevod entries whose en-US parsed start and end dates
            // include the day (both ends inclusive) and joins each to the Grafik with the same
            // name. They are ordered by creation time, so Last() below picks the most recently
            // created entry when several overlap. The ordering uses the XElement DateTime cast,
            // which reads the XML date format rather than en-US.
            var num =
                    from r in SmenschikiFail.Descendants("Perevod")
                    where r.Parent.Parent.Element("SmenschikNazvanie").Value == settings.SmenschikOsnovnoiSetting
                    where DateTime.Parse((string)r.Element("PerevodVremiaNachalo"), my_en_US) <= DayOfKalendar & DateTime.Parse((string)r.Element("PerevodVremiaKonets"), my_en_US) >= DayOfKalendar
                    join c in GrafikiFail.Descendants("Grafik") on (string)r.Element("PerevodGrafikNazvanie") equals (string)c.Element("GrafikNazvanie")
                    select new { r, c } into a
                    orderby (DateTime)a.r.Element("PerevodVremiaSozdania")
                    select new
                    {
                        ZaprosNazvanie = a.c.Element("GrafikNazvanie"),
                        ZaprosOpisanie = a.c.Element("GrafikOpisanie"),
                        ZaprosKolDnei = a.c.Element("GrafikKolDnei"),
                        ZaprosKolSmen = a.c.Element("GrafikKolSmen"),
                        ZaprosKolBrigad = a.c.Element("GrafikKolBrigad"),
                        ZaprosDenPoShablonu = a.c.Element("GrafikDenPoShablonu"),
                        ZaprosTip = a.c.Element("GrafikTip"),
                        ZaprosOtschet = a.c.Element("GrafikOtschet"),
                        ZaprosMassiv = a.c.Element("GrafikShablon"),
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

            // With no match, every field keeps the value Obnulenie left, so ZaprosNePustoi stays
            // false and Dobabit makes no alarm for the day.
            if (num.Count() != 0)
            {
                ZaprosNePustoi = true;
                var response = num.Last();
                Nazvanie = (string)response.ZaprosNazvanie;
                Opisanie = (string)response.ZaprosOpisanie;
                // The explicit conversions from XElement throw when the element is missing or its
                // text is not a number.
                KolDnei = (int)response.ZaprosKolDnei;
                KolBrigad = (int)response.ZaprosKolBrigad;
                KolSmen = (int)response.ZaprosKolSmen;
                DenPoShablonu = (int)response.ZaprosDenPoShablonu;
                Tip = (string)response.ZaprosTip;
                Otschet = (string)response.ZaprosOtschet;
                Massiv = (string)response.ZaprosMassiv;
                BrigadaNazvanieZapros = (string)response.ZaprosBrigada;
                // Each loop copies a sequence into an array in document order. Arrays built from
                // Smena children line up by shift position, so each Smena is expected to carry
                // every one of these children.
                var repons1 = response.ZaprosSmenaKratkoe;
                SmenaKratkoeM = new string[repons1.Count()];
                int h = 0;
                foreach (XElement repons1get in repons1)
                {
                    SmenaKratkoeM[h] = (string)repons1get;
                    h++;
                }
                var repons2 = response.ZaprosSmenaNazvanie;
                SmenaNazvanieM = new string[repons2.Count()];
                int j = 0;
                foreach (XElement repons2get in repons2)
                {
                    SmenaNazvanieM[j] = (string)repons2get;
                    j++;
                }
                var repons3 = response.ZaprosSmenaNomer;
                SmenaNomer = new int[repons3.Count()];
                int k = 0;
                foreach (XElement repons3get in repons3)
                {
                    SmenaNomer[k] = (int)repons3get;
                    k++;
                }
                var repons4 = response.ZaprosSmenaSvet;
                SmenaSvet = new int[repons4.Count()];
                int l = 0;
                foreach (XElement repons4get in repons4)
                {
                    SmenaSvet[l] = (int)repons4get;
                    l++;
                }
                var repons7 = response.ZaprosVichodnie;
                DayVichodnie = new DateTime[repons7.Count()];
                int o = 0;
                foreach (XElement repons7get in repons7)
                {
                    DayVichodnie[o] = (DateTime)repons7get;
                    o++;
                }
                var repons8 = response.ZaprosPrazdnichnii;
                DayPrazdnichnie = new DateTime[repons8.Count()];
                int p = 0;
                foreach (XElement repons8get in repons8)
                {
                    DayPrazdnichnie[p] = (DateTime)repons8get;
                    p++;
                }
                var repons9 = response.ZaprosRabochii;
                DayRabochii = new DateTime[repons9.Count()];
                int q = 0;
                foreach (XElement repons9get in repons9)
                {
                    DayRabochii[q] = (DateTime)repons9get;
                    q++;
                }
                var repons10 = response.ZaprosNedelnieVichodnie;
                VichodnieDniNedelnie = new int[repons10.Count()];
                int n = 0;
                foreach (XElement repons10get in repons10)
                {
                    VichodnieDniNedelnie[n] = (int)repons10get;
                    n++;
                }
                // Start and end data are loaded only for types other than "O". For "O" these
                // arrays keep whatever an earlier call left in them.
                if (Tip != "O")
                {
                    var repons11 = response.ZaprosSmenaNachalo;
                    SmenaNachaloM = new DateTime[repons11.Count()];
                    int x = 0;
                    foreach (XElement repons11get in repons11)
                    {
                        SmenaNachaloM[x] = (DateTime)repons11get;
                        x++;
                    }
                    var repons12 = response.ZaprosSmenaKonets;
                    SmenaKonetsM = new DateTime[repons12.Count()];
                    int y = 0;
                    foreach (XElement repons12get in repons12)
                    {
                        SmenaKonetsM[y] = (DateTime)repons12get;
                        y++;
                    }
                    var repons13 = response.ZaprosSmenaNachaloGalochka;
                    SmenaNachaloGalochkaM = new string[repons13.Count()];
                    int z = 0;
                    foreach (XElement repons13get in repons13)
                    {
                        SmenaNachaloGalochkaM[z] = (string)repons13get;
                        z++;
                    }
                    var repons14 = response.ZaprosSmenaKonetsGalochka;
                    SmenaKonetsGalochkaM = new string[repons14.Count()];
                    int aa = 0;
                    foreach (XElement repons14get in repons14)
                    {
                        SmenaKonetsGalochkaM[aa] = (string)repons14get;
                        aa++;
                    }
                    // The special-day arrays pair up by position across all shifts, so every
                    // OsobieDen needs all six children for the indexes to agree.
                    var repons15 = response.ZaprosOsobieDenDen;
                    OsobieDenDenM = new string[repons15.Count()];
                    int ab = 0;
                    foreach (XElement repons15get in repons15)
                    {
                        OsobieDenDenM[ab] = (string)repons15get;
                        ab++;
                    }
                    var repons16 = response.ZaprosOsobieDenSmenaNomer;
                    OsobieDenSmenaNomerM = new string[repons16.Count()];
                    int ac = 0;
                    foreach (XElement repons16get in repons16)
                    {
                        OsobieDenSmenaNomerM[ac] = (string)repons16get;
                        ac++;
                    }
                    var repons17 = response.ZaprosOsobieDenSmenaNachalo;
                    OsobieDenSmenaNachaloM = new DateTime[repons17.Count()];
                    int ad = 0;
                    foreach (XElement repons17get in repons17)
                    {
                        OsobieDenSmenaNachaloM[ad] = (DateTime)repons17get;
                        ad++;
                    }
                    var repons18 = response.ZaprosOsobieDenSmenaKonets;
                    OsobieDenSmenaKonetsM = new DateTime[repons18.Count()];
                    int ae = 0;
                    foreach (XElement repons18get in repons18)
                    {
                        OsobieDenSmenaKonetsM[ae] = (DateTime)repons18get;
                        ae++;
                    }
                    var repons19 = response.ZaprosOsobieDenSmenaNachaloGalochka;
                    OsobieDenSmenaNachaloGalochkaM = new string[repons19.Count()];
                    int af = 0;
                    foreach (XElement repons19get in repons19)
                    {
                        OsobieDenSmenaNachaloGalochkaM[af] = (string)repons19get;
                        af++;
                    }
                    var repons20 = response.ZaprosOsobieDenSmenaKonetsGalochka;
                    OsobieDenSmenaKonetsGalochkaM = new string[repons20.Count()];
                    int ag = 0;
                    foreach (XElement repons20get in repons20)
                    {
                        OsobieDenSmenaKonetsGalochkaM[ag] = (string)repons20get;
                        ag++;
                    }
                }

                // Finds the number of the worker's brigade by matching the brigade name inside the
                // Grafik with the chosen name.
                var num5 =
                    from r in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("Brigadi").Elements("Brigada").Descendants("BrigadaNomer")
                    where r.Parent.Parent.Parent.Element("GrafikNazvanie").Value == Nazvanie
                    where r.Parent.Element("BrigadaNazvanie").Value == BrigadaNazvanieZapros
                    select r;
                // Single throws when no brigade, or more than one, matches.
                Brigada = (int)num5.Single();

                // Fills the pattern row by row from Massiv, one digit per cell, so Massiv needs at
                // least KolDnei × KolBrigad characters. With KolDnei 2, KolBrigad 2 and "1203",
                // day 0 is {1,2} and day 1 is {0,3}. Each cell can only hold a single digit.
                TriGada = new int[KolDnei, KolBrigad];
                int u = 0;
                for (int x = 0; x < KolDnei; x++)
                {
                    for (int y = 0; y < KolBrigad; y++)
                    {
                        TriGada[x, y] = Convert.ToInt16(Massiv[u].ToString());
                        u++;
                    }
                }

                // SHablon dney
                if (Tip == "P")
                {
                    // Type "P": days since DateTime.MinValue, plus DenPoShablonu − 1, modulo
                    // KolDnei. With day number 735000, DenPoShablonu 3 and KolDnei 4, (735000 + 2)
                    // % 4 = 2, so row 2 is used.
                    NomDay = (int)(((DayOfKalendar.Ticks / TimeSpan.TicksPerDay) + DenPoShablonu - 1) % KolDnei);
                    // A cell of 0 in the brigade's column (Brigada − 1) marks the day as off under
                    // the pattern.
                    if (TriGada[NomDay, Brigada - 1] != 0)
                    {
                        VichodnoiDenPoShablonu = 0;
                    }
                    else
                    {
                        VichodnoiDenPoShablonu = 1;
                    }
                    // Dates are compared for exact equality with a midnight date, so stored dates
                    // match only when they have no time part.
                    foreach (DateTime vhodnye in DayVichodnie)
                    {
                        if (vhodnye == DayOfKalendar)
                        {
                            PrazdnichniiVichodnoiSegodnia = 1;
                        }
                    }
                    foreach (DateTime vhodnye in DayRabochii)
                    {
                        if (vhodnye == DayOfKalendar)
                        {
                            PrazdnichniiRabochiiSegodnia = 1;
                        }
                    }
                    // Holidays set two flags: one when today is a holiday and one when tomorrow
                    // is.
                    foreach (DateTime vhodnye in DayPrazdnichnie)
                    {
                        if (vhodnye == DayOfKalendar)
                        {
                            PrazdnichniiSegodnia = 1;
                        }
                        if (vhodnye == DayOfKalendar.AddDays(1))
                        {
                            PredPrazdnichniiSegodnia = 1;
                        }
                    }
                    // For type "P" only the pattern decides whether the day is off. The extra
                    // day-off and working-day lists do not change it; the day-off flag is used
                    // only by special-day rule "8".
                    if (VichodnoiDenPoShablonu == 0)
                    {
                        VichodnoiSegodnia = false;
                        // Chain of lookups: the cell value c gives the shift number s =
                        // SmenaNomer[c − 1], s gives SmenaSvet[s − 1], and that value minus one
                        // picks the palette entry. With SmenaNomer {1,3,2} and cell 2, s is 3, so
                        // the third shift's name and short name are used.
                        SmenaSvetRed = SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                        SmenaSvetGreen = SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                        SmenaSvetBlue = SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                        SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                        SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                        // Checks every special-day entry without stopping early, so when several
                        // match, the last one in document order sets the start and end.
                        for (int osd = 0; osd < OsobieDenDenM.Length; osd++)
                        {
                            // Matches when the entry's Den equals today's DayOfWeek number (Sunday
                            // is "0") and the entry belongs to today's shift number.
                            if (OsobieDenDenM[osd] == ((int)DayOfKalendar.DayOfWeek).ToString() & OsobieDenSmenaNomerM[osd] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString())
                            {
                                OsobiiDen = true;
                                SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
                            }
                            // Den "7" applies on the day before a holiday, but not when today is
                            // itself a holiday.
                            if (OsobieDenDenM[osd] == "7" & OsobieDenSmenaNomerM[osd] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString() & PredPrazdnichniiSegodnia == 1 & PrazdnichniiSegodnia != 1)
                            {
                                OsobiiDen = true;
                                SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
                            }
                            // Den "8" applies on a listed extra day off. This check appears only
                            // in the "P" branch.
                            if (OsobieDenDenM[osd] == "8" & OsobieDenSmenaNomerM[osd] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString() & PrazdnichniiVichodnoiSegodnia == 1)
                            {
                                OsobiiDen = true;
                                SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
                            }
                        }
                        // With no special-day match, the shift's regular start, end and flags are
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
                        // Pattern day off: no shift fields are set, so Dobabit skips the day.
                        VichodnoiSegodnia = true;
                    }
                }
                // Kontsa SHablon dney

                // Nedelnii SHablon dney

                if (Tip == "N")
                {
                    // Type "N" counts the listed extra days off on or before today; the count
                    // takes those days out of the pattern's advance below.
                    int DayVichodnie1 = 0;
                    foreach (DateTime vhodnye in DayVichodnie)
                    {
                        if (vhodnye < DayOfKalendar)
                        {
                            DayVichodnie1++;
                        }
                        else
                        {
                            if (vhodnye == DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiSegodnia = 1;
                                DayVichodnie1 ++;
                            }
                        }
                    }
                    // Counts the listed extra working days on or before today; each one adds one
                    // step to the pattern's advance.
                    int DayRabochii1 = 0;
                    foreach (DateTime vhodnye in DayRabochii)
                    {
                        if (vhodnye < DayOfKalendar)
                        {
                            DayRabochii1++;
                        }
                        else
                        {
                            if (vhodnye == DayOfKalendar)
                            {
                                PrazdnichniiRabochiiSegodnia = 1;
                                DayRabochii1++;
                            }
                        }
                    }
                    // Sets the today-is-holiday and tomorrow-is-holiday flags, which feed
                    // special-day rule "7".
                    foreach (DateTime vhodnye in DayPrazdnichnie)
                    {
                        if (vhodnye == DayOfKalendar)
                        {
                            PrazdnichniiSegodnia = 1;
                        }
                        if (vhodnye == DayOfKalendar.AddDays(1))
                        {
                            PredPrazdnichniiSegodnia = 1;
                        }
                    }
                    // Sets a flag when today's weekday appears among the weekly days off.
                    if (VichodnieDniNedelnie.Length > 0)
                    {
                        for (int i = 0; i < VichodnieDniNedelnie.Length; i++)
                        {
                            if (DayOfKalendar.DayOfWeek == (DayOfWeek)VichodnieDniNedelnie[i])
                            {
                                VichodnieDniNedelniePoisk = 1;
                            }
                        }
                    }
                    // The day is worked if it is neither a weekly nor a listed day off, or if it
                    // is listed as an extra working day, which overrides both. A Saturday in
                    // DayRabochii is worked even when Saturday is a weekly day off.
                    if ((VichodnieDniNedelniePoisk == 0 && PrazdnichniiVichodnoiSegodnia == 0) || PrazdnichniiRabochiiSegodnia == 1)
                    {
                        VichodnoiSegodnia = false;
                        // Days elapsed since the reference date Otschet, parsed with en-US rules.
                        TimeSpan KolDnai = DayOfKalendar - DateTime.Parse(Otschet, my_en_US);
                        // Whole weeks since Otschet, rounded down, so −3 days gives −1 week and
                        // the count below starts 7 days before Otschet.
                        int NedeliPrimerno = (int)Math.Floor(KolDnai.TotalDays / 7);
                        int pribavka = 0;
                        // Counts weekly days off from the start of the current partial week up to
                        // and including today. With Otschet a Monday, today 9 days later on a
                        // Wednesday and weekly days off {0,6}, the loop runs Monday through
                        // Wednesday and finds none.
                        for (DateTime ost = DateTime.Parse(Otschet, my_en_US).AddDays(NedeliPrimerno * 7); ost <= DayOfKalendar; ost = ost.AddDays(1))
                        {
                            for (int i = 0; i < VichodnieDniNedelnie.Length; i++)
                            {
                                if (ost.DayOfWeek == (DayOfWeek)VichodnieDniNedelnie[i])
                                {
                                    pribavka = pribavka + 1;
                                }
                            }
                        }
                        // Weekly days off passed: one set per whole week plus the partial-week
                        // count. In the example above this is 1 × 2 + 0 = 2.
                        int otnimem = NedeliPrimerno * VichodnieDniNedelnie.Length + pribavka; 
                        // Only working days move the pattern forward. Weekly days off and extra
                        // days off are subtracted, and extra working days are added back. Example:
                        // 10 elapsed, otnimem 2, one extra day off, no extra working day,
                        // DenPoShablonu 1, KolDnei 5 gives (10 - 2 - 1 + 0 + 0) % 5 = 2. The remainder
                        // is brought into 0..KolDnei-1, so a date before Otschet counts back from it.
                        NomDay = (int)(((KolDnai.TotalDays - otnimem - DayVichodnie1 + DayRabochii1 + DenPoShablonu - 1) % KolDnei + KolDnei) % KolDnei);
                        // The row found only for working days is checked again in the brigade's
                        // column: a 0 cell still makes the day off.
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
                            // Type "N" applies only the weekday rule and rule "7". A listed day
                            // off never reaches this point, so there is no rule "8".
                            for (int osd = 0; osd < OsobieDenDenM.Length; osd++)
                            {
                                if (OsobieDenDenM[osd] == ((int)DayOfKalendar.DayOfWeek).ToString() & OsobieDenSmenaNomerM[osd] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString())
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                    SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
                                }
                                if (OsobieDenDenM[osd] == "7" & OsobieDenSmenaNomerM[osd] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString() & PredPrazdnichniiSegodnia == 1 & PrazdnichniiSegodnia != 1)
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                    SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
                                }
                            }
                            // Falls back to the regular start, end and flags of today's shift.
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
                // Kontsa Nedelnii Shablon

                // Smeshannii SHablon Mesyac i dni

                if (Tip == "PN")
                {
                    foreach (DateTime vhodnye in DayVichodnie)
                    {
                        if (vhodnye == DayOfKalendar)
                        {
                            PrazdnichniiVichodnoiSegodnia = 1;
                        }
                    }
                    foreach (DateTime vhodnye in DayRabochii)
                    {
                        if (vhodnye == DayOfKalendar)
                        {
                            PrazdnichniiRabochiiSegodnia = 1;
                        }
                    }
                    foreach (DateTime vhodnye in DayPrazdnichnie)
                    {
                        if (vhodnye == DayOfKalendar)
                        {
                            PrazdnichniiSegodnia = 1;
                        }
                        if (vhodnye == DayOfKalendar.AddDays(1))
                        {
                            PredPrazdnichniiSegodnia = 1;
                        }
                    }
                    // Type "PN" treats weekly and listed days off the same way as type "N", with
                    // DayRabochii overriding both.
                    if (VichodnieDniNedelnie.Length > 0)
                    {
                        for (int i = 0; i < VichodnieDniNedelnie.Length; i++)
                        {
                            if (DayOfKalendar.DayOfWeek == (DayOfWeek)VichodnieDniNedelnie[i])
                            {
                                VichodnieDniNedelniePoisk = 1;
                            }
                        }
                    }
                    if ((VichodnieDniNedelniePoisk == 0 && PrazdnichniiVichodnoiSegodnia == 0) || PrazdnichniiRabochiiSegodnia == 1)
                    {
                        VichodnoiSegodnia = false;
                        // Advances one pattern row per 7 days: (day number + (DenPoShablonu − 1) ×
                        // 7) / 7 in integer division, then modulo KolDnei. DateTime.MinValue is a
                        // Monday, so the row changes on Mondays. With day number 735000,
                        // DenPoShablonu 2 and KolDnei 3, 735007 / 7 = 105001 and 105001 % 3 = 1.
                        NomDay = ((int)((DayOfKalendar.Ticks / TimeSpan.TicksPerDay) + ((DenPoShablonu - 1) * 7)) / 7) % KolDnei; 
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
                            for (int osd = 0; osd < OsobieDenDenM.Length; osd++)
                            {
                                if (OsobieDenDenM[osd] == ((int)DayOfKalendar.DayOfWeek).ToString() & OsobieDenSmenaNomerM[osd] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString())
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                    SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
                                }
                                if (OsobieDenDenM[osd] == "7" & OsobieDenSmenaNomerM[osd] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString() & PredPrazdnichniiSegodnia == 1 & PrazdnichniiSegodnia != 1)
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                    SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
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
                // Kontsa Smeshannii Shablon Mesyac i dni
            }
        }

        /// <summary>
        /// Clears the scalar results and flags that ZaprosKalendar sets. The arrays, TriGada,
        /// SmenaNachalo, SmenaKonets and their flag strings are not cleared; they are overwritten
        /// the next time a schedule is found.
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
                        Tip = "";
                        Massiv = "";
                        BrigadaNazvanieZapros = "";
                        SmenaSvetRed = 0;
                        SmenaSvetGreen = 0;
                        SmenaSvetBlue = 0;
                        SmenaKratkoe = "";
                        SmenaNazvanie = "";
                        Otschet = "";
                        VichodnoiSegodnia = false;
                        OsobiiDen = false;
                        ZaprosNePustoi = false;

        }

        /// <summary>
        /// Builds a lazy query over the registered alarms, ordered by start time. The list box
        /// enumerates it when bound, and a new query is assigned each time so the list reads the
        /// current alarms.
        /// </summary>
        private void ResetItemsList()
        {
                        reminders = from pet in ScheduledActionService.GetActions<Alarm>()
                                    orderby pet.BeginTime
                                    select pet;

                        ReminderListBox.ItemsSource = reminders;
        }

        /// <summary>
        /// Asks for confirmation before removing one alarm; Cancel leaves everything as it is.
        /// </summary>
        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(AppResources.Удалить_будильник, AppResources.Подтвердите, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                // The clicked button's Tag holds the name of the alarm to remove.
                string udalenie = (string)((Button)sender).Tag;
                ScheduledActionService.Remove(udalenie);
                ResetItemsList();
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Removes every alarm after confirmation, one-off alarms included, then marks shift alarms
        /// as off.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(AppResources.Удалить_все_будильники, AppResources.Подтвердите, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                reminders = ScheduledActionService.GetActions<Alarm>();

                IEnumerable<string> udalenie =
                   from r in reminders
                   select r.Name;

                foreach (string s in udalenie)
                {
                    ScheduledActionService.Remove(s);
                }

                ResetItemsList();
                // Turns shift alarms off in settings even though the one-off alarms were removed
                // too.
                settings.BudilnikVklucheniSetting = false;
            }
            else
            {
                return;
            }
        }
        /// <summary>
        /// Removes only alarms whose names contain "Smennii", the shift alarms built in Dobabit,
        /// and keeps the one-off ones.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(AppResources.Удалить_сменные_будильники, AppResources.Подтвердите, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                // Takes the raw alarm list from the service; the name filter is applied lazily in
                // the foreach that removes them.
                reminders = ScheduledActionService.GetActions<Alarm>();

                IEnumerable<string> udalenie =
                   from r in reminders
                   where r.Name.Contains("Smennii")
                   select r.Name;

                foreach (string s in udalenie)
                {
                    ScheduledActionService.Remove(s);
                }
                ResetItemsList();
                // Marks shift alarms as off so the settings agree with the phone's remaining
                // alarms.
                settings.BudilnikVklucheniSetting = false;
            }
            else
            {
                return;
            }
        }
    }
}
