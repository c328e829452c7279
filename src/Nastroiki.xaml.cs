/*
 * Settings page: the user picks a background, a main colleague, a day-off colour and alarm
 * options, and the page can also pin a live tile, install or remove a demo data set and reset
 * stored settings. The constructor loads Grafiki.Xml and Smenschiki.Xml from isolated storage into
 * two XDocuments and fills the list pickers from them and from fixed arrays, and Dobabit writes
 * the chosen values back into AppSettings. ZaprosKalendar works out, for one date, which schedule,
 * shift and times apply to the main colleague, and leaves its answer in the class fields.
 * Obnulenie has to run between calls, because ZaprosKalendar only ever sets several of those
 * fields and never clears them. button9_Click uses this pair to write the tile's back text about
 * the next shift, and the string fields ending in Obnovlenie or Udalenie collect change markers
 * that OnNavigatedFrom hands to MainPage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using System.Xml.Linq;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Info;

namespace Сменщик
{
    public partial class Nastroiki : PhoneApplicationPage
    {
         /// <summary>
         /// Format of the current culture, used only to print shift times and dates for the tile
         /// text.
         /// </summary>
         private System.Globalization.DateTimeFormatInfo myDTFI;
         /// <summary>
         /// Fixed en-US format. Dates in the XML files are written in this form, such as "M/1/yyyy
         /// 12:00:00 AM", and are parsed back with it, so stored data reads the same under any
         /// phone culture.
         /// </summary>
         private System.Globalization.DateTimeFormatInfo my_en_US;
         DateTime VremiaKalendar = DateTime.Now.Date;
           DateTime VremiaGrafik=DateTime.Now.Date;
           DateTime VremiaSravnenie = DateTime.Now.Date;
        /// <summary>
        /// The fields from here down hold ZaprosKalendar's answer for the last date it was asked
        /// about: the schedule name and description, the type code (P, N, PN or O), the pattern
        /// string and the brigade name taken from the transfer. Obnulenie resets them to empty
        /// strings.
        /// </summary>
        string Nazvanie = "";
        /// <summary>
        /// Base date of the schedule as an en-US string. Only the N branch parses it, to count days
        /// from it.
        /// </summary>
        string Otschet;
        string Opisanie = "";
        string Tip = "";
        string Massiv = "";
        string BrigadaNazvanieZapros = "";
        /// <summary>
        /// True when the queried date is a day off for the main colleague. button9_Click ignores
        /// such dates when it looks for a shift.
        /// </summary>
        bool VichodnoiSegodnia;
            /// <summary>
            /// In-memory copies of the two XML files. Every edit reloads the file from storage
            /// first and then saves the whole document back.
            /// </summary>
            XDocument GrafikiFail;
            XDocument SmenschikiFail;

            /// <summary>
            /// NomDay is the row of the pattern that applies to the date, in 0..KolDnei-1. The int
            /// fields named ...Segodnia and VichodnieDniNedelniePoisk are 0/1 markers:
            /// ZaprosKalendar only ever sets them to 1, and Obnulenie sets them back to 0.
            /// </summary>
            int NomDay;
            int KolDnei; int KolBrigad; int KolSmen; int DenPoShablonu; int Brigada; int VichodnoiDenPoShablonu; int VichodnieDniNedelniePoisk; int PrazdnichniiVichodnoiSegodnia; int PrazdnichniiRabochiiSegodnia; int PredPrazdnichniiSegodnia; int PrazdnichniiSegodnia;
            /// <summary>
            /// True when some transfer of the main colleague covers the queried date, so the other
            /// result fields are meaningful.
            /// </summary>
            bool ZaprosNePustoi;
            /// <summary>
            /// Set once an OsobieDen override has supplied the times. It stops the default shift
            /// times from replacing them afterwards.
            /// </summary>
            bool OsobiiDen;  
            /// <summary>
            /// Per-shift arrays in the order of the Smena elements, indexed by shift number minus
            /// one. The OsobieDen arrays are flattened across all shifts and stay aligned by index,
            /// so each OsobieDen element is expected to carry all six children.
            /// </summary>
            int[] SmenaNomer;
            string[] SmenaNazvanieM; string SmenaNazvanie;
            string[] SmenaKratkoeM; string SmenaKratkoe;
            DateTime[] SmenaNachaloM; DateTime[] SmenaKonetsM;
            DateTime SmenaNachalo; DateTime SmenaKonets;
            string[] SmenaNachaloGalochkaM; string[] SmenaKonetsGalochkaM;
            string SmenaNachaloGalochka; string SmenaKonetsGalochka;
            string[] OsobieDenDenM; string[] OsobieDenSmenaNomerM; DateTime[] OsobieDenSmenaNachaloM; DateTime[] OsobieDenSmenaKonetsM; string[] OsobieDenSmenaNachaloGalochkaM; string[] OsobieDenSmenaKonetsGalochkaM;
            /// <summary>
            /// SmenaSvet holds each shift's colour number. The three tables below have ten entries
            /// each and are indexed by colour number minus one, so colour numbers run from 1 to 10.
            /// </summary>
            int[] SmenaSvet; int SmenaSvetRed, SmenaSvetGreen, SmenaSvetBlue;
            int[] SmenaSvetR = { 255, 128, 0, 0, 165, 255, 255, 0, 255, 0};
            int[] SmenaSvetG = { 0, 0, 128, 255, 42, 192, 165, 0, 0, 128 };
            int[] SmenaSvetB = { 255, 128, 128, 0, 42, 203, 0, 255, 0, 0 };
            /// <summary>
            /// VichodnieDniNedelnie holds weekly days off as DayOfWeek integers (0 is Sunday). The
            /// three date arrays hold the schedule's extra days off, holidays and extra working
            /// days.
            /// </summary>
            int[] VichodnieDniNedelnie;      
            DateTime[] DayVichodnie;
            DateTime[] DayPrazdnichnie;
            DateTime[] DayRabochii;
            /// <summary>
            /// Pattern grid [day row, brigade column]. A 0 cell means a day off, and any other
            /// digit is a 1-based position in SmenaNomer.
            /// </summary>
            int[,] TriGada;
              /// <summary>
              /// MassivPut and MassivNazvanie are parallel: picker item i shows MassivNazvanie[i],
              /// and Dobabit saves MassivPut[i]. The constructor looks up the saved path here to
              /// find the index to select.
              /// </summary>
              string[] MassivPut = {"", "/Images/PanoramaBackground.png","/Images/33_400х800.png", "/Images/Rose_800.jpg", "/Images/24133_800.jpg", "/Images/shutterstock_10393402_400х800.jpg"};
              string[] MassivNazvanie = { "None", "Default", "Black", "Rose", "Flours", "Sky" };
              string[] MassivSvetVichodnoi = {"Black", "Silver", "Transparent"};
              /// <summary>
              /// Four melody paths, which matches the loop bound 0..3 that fills listPicker5.
              /// </summary>
              string[] MassivMelodia = { "/Audio/Ring01.wma", "/Audio/Ring02.wma", "/Audio/Ring03.wma", "/Audio/Ring04.wma" };
              /// <summary>
              /// Change markers. They stay null unless an action sets them, and OnNavigatedFrom
              /// copies them onto MainPage so that page knows what to refresh.
              /// </summary>
              string BackgroundObnovlenie;
              string SmenschikOsnovnoiObnovlenie; string SmenschikiObnovlenieUdalenie;
              string GrafikiObnovlenie; string GrafikiObnovlenieUdalenie;
              string ResetBazaUdalenie;
              
              /// <summary>
              /// Settings wrapper that every handler reads and writes.
              /// </summary>
              AppSettings settings = new AppSettings();

        
        /// <summary>
        /// Filled only in button1_Click, where every alarm and reminder is removed.
        /// </summary>
        private IEnumerable<Reminder> reminders;
        private IEnumerable<Alarm> alarms;

        Visibility darkBackgroundVisibility;

        /// <summary>
        /// True under the light theme. The background and day-off colour pickers then hold a single
        /// "White" item, and Dobabit skips saving both.
        /// </summary>
        bool WhiteTheme;


        /// <summary>
        /// Builds the page. InitializeComponent has to run before any picker, button or LayoutRoot
        /// is touched, and GrafikiFailSmenschikiFail has to load GrafikiFail before ZaprosKalendar
        /// or the demo install reads it.
        /// </summary>
        public Nastroiki()
        {
            // A new CultureInfo built from the current culture's name, so time formatting follows
            // the phone's region setting.
            myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
            my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
            // The theme is read from the PhoneDarkThemeVisibility resource: Visible means dark,
            // anything else counts as light.
            darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];
            InitializeComponent();
            // Under the dark theme the saved FonSetting path becomes the page background.
            // Stretch.None draws the image at its own size without scaling.
            if (darkBackgroundVisibility == Visibility.Visible)
            {
                WhiteTheme = false;
                ImageBrush a = new ImageBrush();
                a.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                a.Stretch = Stretch.None;
                LayoutRoot.Background = a;
            }
            else
            {
                WhiteTheme = true;
                ImageBrush a = new ImageBrush();
                a.ImageSource =
                    new BitmapImage(new Uri("", UriKind.Relative));
                a.Stretch = Stretch.None;
                LayoutRoot.Background = a;
            }

            
            // On low-memory devices the tile button is hidden, and the tile lookup further down is
            // skipped as well.
            if (LowMemoryHelper.IsLowMemDevice)
            {
                button9.Visibility = Visibility.Collapsed;
            }
            else
            {
                button9.Visibility = Visibility.Visible;
            }
            // Loads both XML files into memory, or shows a message when either file is absent.
            GrafikiFailSmenschikiFail();
            // element stays -1 when the saved FonSetting matches no path in MassivPut, and then
            // nothing is selected.
            int element=-1;
            if (!WhiteTheme)
            {
                for (int i = 0; i < MassivNazvanie.Length; i++)
                {
                    listPicker1.Items.Add(MassivNazvanie[i]);
                    if (MassivPut[i] == settings.FonSetting)
                    {
                        element = i;
                    }
                }
                listPicker1.SelectedIndex = element;
            }
            else
            {
                listPicker1.Items.Add("White");
            }
            
            // Fills listPicker3 with an empty first entry followed by every colleague name in file
            // order. Dobabit reads index 0, the empty entry, as no main colleague.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {

                    IsolatedStorageFileStream isfs = store.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                    SmenschikiFail = XDocument.Load(isfs);
                    var wT =
                    from c in
                    SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")
                    select c;
                    listPicker3.Items.Add("");
                    foreach (var tw in wT)
                    {
                        listPicker3.Items.Add((string)tw);
                    }
                    isfs.Dispose();
            }
            // The picker always has at least the empty entry here, so with no saved main colleague
            // index 0 is selected.
            if (settings.SmenschikOsnovnoiSetting!=null)
            {
                listPicker3.SelectedItem = settings.SmenschikOsnovnoiSetting;
            }
            else if (listPicker3.Items.Count != 0)
            {
                listPicker3.SelectedIndex = 0;
            }

            if (!WhiteTheme)
            {
                // The colour picker lists the three MassivSvetVichodnoi names, and the saved name
                // is selected by matching its text.
                for (int i = 0; i < MassivSvetVichodnoi.Length; i++)
                {
                    listPicker2.Items.Add(MassivSvetVichodnoi[i]);
                }
                listPicker2.SelectedItem = settings.SvetVichodnoiSetting;
            }
            else
            {
                listPicker2.Items.Add("White");
            }

            // Alarm period choices 10 through 30 inclusive, 21 items stored as strings. The saved
            // number is matched as text.
            for (int i = 10; i <= 30; i++)
            {
                listPicker4.Items.Add(i.ToString());
            }
            listPicker4.SelectedItem = settings.BudilnikPeriodSetting.ToString();
            for (int i = 0; i <= 3; i++)
            {
                listPicker5.Items.Add(MassivMelodia[i]);
            }
            listPicker5.SelectedItem = settings.BudilnikMelodiaSetting;
            if (!LowMemoryHelper.IsLowMemDevice)
            {
                // The pinned tile is recognised by "TileID=2" in its navigation URI, the same
                // marker that button9_Click puts into ShellTile.Create. The result sets the
                // button's label to pin or unpin.
                ShellTile tileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("TileID=2"));
                if (tileToFind == null)
                    button9.Content = AppResources.Установить_иконку_на_рабочий_стол;
                else
                    button9.Content = AppResources.Удалить_иконку_с_рабочего_стола;
            }
            
            // The demo button's label follows DemoPrimerSetting, and button10_Click flips both
            // together.
            if (settings.DemoPrimerSetting)
            { button10.Content = AppResources.Удалить_демо_пример; }
                else if (!settings.DemoPrimerSetting) { button10.Content = AppResources.Установить_демо_пример; }


            // The application bar is built in code, with the save button and the help button, and
            // its opacity comes from the settings.
            ApplicationBar = new ApplicationBar();
            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = true;

            ApplicationBar.Opacity = settings.AppBarOpacitySetting;

            ApplicationBarIconButton Sohranit = new ApplicationBarIconButton(new Uri("/Images/Sochranit.png", UriKind.Relative));
            Sohranit.Text = AppResources.добавить;
            // Clicking the save icon runs Dobabit, which writes every picker's value into the
            // settings.
            Sohranit.Click += new EventHandler(Dobabit);

            ApplicationBarIconButton Spravka = new ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            Spravka.Text =AppResources.справка;
            Spravka.Click += new EventHandler(Spravka_Click);

            ApplicationBar.Buttons.Add(Sohranit);
            ApplicationBar.Buttons.Add(Spravka);
        }

        /// <summary>
        /// Loads both XML files only when both exist. Otherwise it shows a message and leaves
        /// GrafikiFail and SmenschikiFail as they were, which is null on the first call.
        /// </summary>
        private void GrafikiFailSmenschikiFail()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (IsolatedStorageFile.GetUserStoreForApplication().FileExists("Grafiki.Xml") & IsolatedStorageFile.GetUserStoreForApplication().FileExists("Smenschiki.Xml"))
                {
                    IsolatedStorageFileStream isfs = store.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(isfs);
                    IsolatedStorageFileStream isfs1 = store.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                    SmenschikiFail = XDocument.Load(isfs1);
                    isfs.Dispose();
                    isfs1.Dispose();
                }
                else
                {
                    MessageBox.Show(AppResources.Файлы_Grafiki_и_Smenschiki_не_создан);
                }
            }
        }

        /// <summary>
        /// Saves the picker choices into the settings. The background choice is also applied at
        /// once to LayoutRoot, and BackgroundObnovlenie is set so MainPage can redraw its own
        /// background.
        /// </summary>
        private void Dobabit(object sender, System.EventArgs e)
        {            
        if (!WhiteTheme)
            {
                if (listPicker1.SelectedIndex != -1)
                {
                    BackgroundObnovlenie = "да";
                    settings.FonSetting = MassivPut[listPicker1.SelectedIndex];

                    ImageBrush _shopImage1 = new ImageBrush();
                    _shopImage1.ImageSource =
                        new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                    _shopImage1.Stretch = Stretch.None;
                    LayoutRoot.Background = _shopImage1;
                }
       }

                // Index 0 is the empty entry. Choosing it clears the main colleague and raises the
                // deletion marker, and any other choice stores the name and raises the update
                // marker.
                if (listPicker3.SelectedIndex != 0)
                {
                   SmenschikOsnovnoiObnovlenie = listPicker3.SelectedItem.ToString();
                    settings.SmenschikOsnovnoiSetting = listPicker3.SelectedItem.ToString();
                }
                else
                {
                    settings.SmenschikOsnovnoiSetting = null; SmenschikiObnovlenieUdalenie = "да";
                }
            // The day-off colour is saved only under the dark theme, and only when something is
            // selected.
            if (!WhiteTheme)
            {
                    if (listPicker2.SelectedIndex != -1)
                    {
                        settings.SvetVichodnoiSetting = listPicker2.SelectedItem.ToString();
                    }
            }

            // The picker holds strings such as "15", which are converted to a number for the alarm
            // period setting.
            settings.BudilnikPeriodSetting = Convert.ToInt16(listPicker4.SelectedItem);
            settings.BudilnikMelodiaSetting = listPicker5.SelectedItem.ToString();
            MessageBox.Show(AppResources.Сохранили);
        }

        
        /// <summary>
        /// Pins or unpins the live tile, depending on whether a tile with TileID=2 already exists.
        /// Nothing happens on low-memory devices, where the button is hidden anyway.
        /// </summary>
        private void button9_Click(object sender, RoutedEventArgs e)
        {
            if (!LowMemoryHelper.IsLowMemDevice)
            {
                ShellTile tileToFind = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("TileID=2"));

                if (tileToFind == null)
                {
                    // Pinning also registers the periodic background task named "PeriodicAgent".
                    PeriodicTask periodicTask = new PeriodicTask("PeriodicAgent");
                    periodicTask.Description = "Обновление живой иконки";

                    // An existing task with the same name is removed first, because
                    // ScheduledActionService.Add refuses a name that is already registered.
                    if (ScheduledActionService.Find(periodicTask.Name) != null)
                        ScheduledActionService.Remove("PeriodicAgent");

                    // Add also throws when the user has turned the app's background agents off or
                    // the phone's agent limit is reached; the tile is pinned all the same.
                    try { ScheduledActionService.Add(periodicTask); }
                    catch (InvalidOperationException) { }

                    ShellTile activeTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("TileID=2"));

                    // r collects the tile's back text. It stays empty when no shift text is built,
                    // and it is forced empty at the end when there is no main colleague.
                    string r = "";
                    if (activeTile == null)
                    {
                        // Looks at yesterday, today and tomorrow in turn (i = 1, 2, 3), so that a
                        // shift crossing midnight is caught. Obnulenie runs after each date
                        // because ZaprosKalendar keeps its results in fields. i4 records that some
                        // branch wrote a shift-end text.
                        DateTime y = DateTime.Now.Date.AddDays(-1);
                        bool i4 = false;
                        for (int i = 1; i <= 3; i++)
                        {
                            ZaprosKalendar(y);
                            // Only dates that have a transfer, are not days off and use a schedule
                            // type other than O can give a shift-end text.
                            if (ZaprosNePustoi & !VichodnoiSegodnia & Tip!="O")
                            {
                                // Yesterday's shift counts only when its KonetsGalochka is "True"
                                // and the stored end time is still ahead of the current time.
                                if (SmenaKonetsGalochka == "True" & i == 1 & SmenaKonets > DateTime.Now)
                                { r = AppResources.конец_смены_сегодня_в+" " + SmenaKonets.ToString("t", myDTFI); i4 = true; }
                                // Today's shift is tested against each combination of the two
                                // flags in turn. With both flags "True" a text is written without
                                // any time test.
                                if (SmenaNachaloGalochka == "True" & SmenaKonetsGalochka == "False" & i == 2 & SmenaKonets > DateTime.Now) 
                                { r = AppResources.конец_смены_сегодня_в + " " + SmenaKonets.ToString("t", myDTFI); i4 = true; }
                                else
                                    if (SmenaNachaloGalochka == "False" & SmenaKonetsGalochka == "True" & i == 2 & SmenaNachalo < DateTime.Now)
                                    { r = AppResources.конец_смены_завтра_в + " " + SmenaKonets.ToString("t", myDTFI); i4 = true; }
                                else
                                    if (SmenaNachaloGalochka == "False" & SmenaKonetsGalochka == "False" & i == 2 & SmenaNachalo < DateTime.Now & SmenaKonets > DateTime.Now)
                                    { r = AppResources.конец_смены_сегодня_в + " " + SmenaKonets.ToString("t", myDTFI); i4 = true; }
                                else
                                    if (SmenaNachaloGalochka == "True" & SmenaKonetsGalochka == "True" & i == 2)
                                    { r = AppResources.конец_смены_завтра_в + " " + SmenaKonets.ToString("t", myDTFI); i4 = true; }
                                // Tomorrow's shift counts only when its NachaloGalochka is "True"
                                // and its stored start time has already passed.
                                if (SmenaNachaloGalochka == "True" & SmenaNachalo < DateTime.Now & i == 3)
                                { r = AppResources.конец_смены_завтра_в + " " + SmenaKonets.ToString("t", myDTFI); i4 = true; }
                            }
                            Obnulenie();
                            y = y.AddDays(1);
                        }
                        // With no shift end found, the code searches up to 35 days from today for
                        // the next working date. z stops on the first working date, and i3 records
                        // whether one was found.
                        bool i3 = false;
                        if (!i4)
                        {
                            DateTime z = DateTime.Now.Date;
                            int f = 1;
                            for (int i1 = 1; i1 <= 35; i1++)
                            {
                                ZaprosKalendar(z);
                                if (ZaprosNePustoi)
                                {
                                    if (!VichodnoiSegodnia & Tip!="O")
                                    {
                                        // Today is skipped when its shift does not carry into the
                                        // next day (KonetsGalochka "False") and its end time has
                                        // already passed, so a finished shift is not reported.
                                        if (z.Date == DateTime.Now.Date & SmenaKonetsGalochka == "False" & SmenaKonets <= DateTime.Now)
                                        {
                                            i3 = false; z = z.AddDays(1); f++;
                                            Obnulenie();
                                        }
                                        else
                                        {
                                            i3 = true; break;
                                        }
                                    }
                                    else
                                    {
                                         z = z.AddDays(1); f++;
                                        Obnulenie();
                                    }
                                }
                                else { z = z.AddDays(1); f++; }
                            }
                            // ZaprosKalendar's results for the date the search stopped on are
                            // still in the fields here, because the loop breaks before Obnulenie
                            // runs.
                            if (i3)
                            {
                                if (!VichodnoiSegodnia & Tip != "O")
                                {
                                    // With NachaloGalochka "True", the start is taken to fall on
                                    // the day before z. For example, if z is two days ahead, z
                                    // minus one is tomorrow, so the tomorrow text is used. If z is
                                    // further ahead, the text shows the month and day of z minus
                                    // one.
                                    if (SmenaNachaloGalochka == "True")
                                    {
                                        if (z.AddDays(-1).Date == DateTime.Now.Date)
                                        { r = AppResources.начало_смены_сегодня_в + " " + SmenaNachalo.ToString("t", myDTFI); }
                                        else if (z.AddDays(-2).Date == DateTime.Now.Date)
                                        { r = AppResources.начало_смены_завтра_в + " " + SmenaNachalo.ToString("t", myDTFI); }
                                        else
                                        { r = AppResources.начало_смены + " " + z.AddDays(-1).Date.ToString("m", myDTFI) + " в " + SmenaNachalo.ToString("t", myDTFI); }

                                    }
                                    else if (SmenaNachaloGalochka == "False")
                                    {
                                        // With NachaloGalochka "False", the start falls on z
                                        // itself: z equal to today gives the today text, z equal
                                        // to tomorrow gives the tomorrow text, and any later z
                                        // gives the month and day of z.
                                        if (z.Date == DateTime.Now.Date)
                                        { r = AppResources.начало_смены_сегодня_в + " " + SmenaNachalo.ToString("t", myDTFI); }
                                        else if (z.AddDays(-1).Date == DateTime.Now.Date)
                                        { r = AppResources.начало_смены_завтра_в + " " + SmenaNachalo.ToString("t", myDTFI); }
                                        else
                                        { r = AppResources.начало_смены + " " + z.Date.ToString("m", myDTFI) + " в " + SmenaNachalo.ToString("t", myDTFI); }
                                    }
                                }
                            }
                            else { r = AppResources.до_начала_смены_1_месяца; }
                            // Clears the fields that the last ZaprosKalendar call left behind.
                            Obnulenie();
                        }
                        // With no main colleague, ZaprosKalendar does nothing, so the back of the
                        // tile is left blank.
                        if (settings.SmenschikOsnovnoiSetting == null) { r = ""; }
                        StandardTileData NewTileData = new StandardTileData
                        {
                            BackgroundImage = new Uri("/Background.png", UriKind.Relative),
                            Title = AppResources.СМЕНЩИК,
                            BackContent = r,
                            BackTitle = AppResources.СМЕНЩИК
                        };
                        // The TileID=2 query marks this tile so the constructor and this handler
                        // can find it again in ShellTile.ActiveTiles.
                        ShellTile.Create(new Uri("/MainPage.xaml?TileID=2", UriKind.Relative), NewTileData);
                    }
                    else
                    {
                        ShellTileSchedule a = new ShellTileSchedule(activeTile);
                        a.StartTime = DateTime.Now.AddSeconds(20);
                        a.Interval = UpdateInterval.EveryHour;
                    }
                    button9.Content = AppResources.Удалить_иконку_с_рабочего_стола;
                }
                else
                {
                    // Unpinning deletes the tile and removes the periodic task under the same name
                    // used when pinning.
                    tileToFind.Delete();
                    PeriodicTask periodicTask = new PeriodicTask("PeriodicAgent");
                    periodicTask.Description = "Обновление живой иконки";

                    if (ScheduledActionService.Find(periodicTask.Name) != null)
                        ScheduledActionService.Remove("PeriodicAgent");


                    button9.Content = AppResources.Установить_иконку_на_рабочий_стол;
                }
            }
        }

        /// <summary>
        /// Opens the help page, with name=Nastroiki in the query string.
        /// </summary>
        private void Spravka_Click(object sender, System.EventArgs e)
        { NavigationService.Navigate(new Uri("/Spravka.xaml?name=Nastroiki", UriKind.RelativeOrAbsolute)); }

        /// <summary>
        /// Removes or installs the demo data set, depending on DemoPrimerSetting, and asks for
        /// confirmation first. Both paths rewrite Grafiki.Xml and Smenschiki.Xml, set the refresh
        /// markers for MainPage and rebuild listPicker3.
        /// </summary>
        private void button10_Click(object sender, RoutedEventArgs e)
        {
            if (settings.DemoPrimerSetting)
            {
                MessageBoxResult res = MessageBox.Show(AppResources.При_удалении_также_будут_удалены_переводы_созданные_на_основе_графиков_демострационного_примера+"\n"+AppResources.Удалить_демонстрационный_пример, AppResources.Внимание, MessageBoxButton.OKCancel);
                if (res == MessageBoxResult.OK)
                {
                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        IsolatedStorageFileStream isfs = store.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                        SmenschikiFail = XDocument.Load(isfs);

                        // First, every colleague's transfers that point to any of the three demo
                        // schedule names are removed. This runs before the schedules themselves
                        // are deleted, so no transfer is left pointing at a schedule that is gone.
                        var removePziR =
                        from c in
                        SmenschikiFail.Descendants("Perevod").Elements("PerevodGrafikNazvanie")
                         where (c.Value == "Дневной" || c.Value == "Воспитатели" || c.Value == "Железнодорожный")
                        select c.Parent;
                        removePziR.Remove();
                        isfs.Dispose();

                        // FileMode.Create truncates the file, so the edited document replaces the
                        // old content completely.
                        IsolatedStorageFileStream isfsa = store.OpenFile("Smenschiki.Xml", FileMode.Create, FileAccess.Write);
                        SmenschikiFail.Save(isfsa);
                        isfsa.Dispose();
                        
                        IsolatedStorageFileStream isfs2 = store.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                        GrafikiFail = XDocument.Load(isfs2);

                        // Only demo-named schedules whose GrafikSvoi is "Y" are deleted, and that
                        // is the value the demo install writes.
                        var removePzi =
                        from c in
                        GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                        where (c.Value == "Дневной" || c.Value == "Воспитатели" || c.Value == "Железнодорожный") && ((string)c.Parent.Element("GrafikSvoi")) == "Y"
                        select c.Parent;
                        removePzi.Remove();
                        isfs2.Dispose();

                        IsolatedStorageFileStream isfs2a = store.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write);
                        GrafikiFail.Save(isfs2a);
                        isfs2a.Dispose();

                        IsolatedStorageFileStream isfs1 = store.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                        SmenschikiFail = XDocument.Load(isfs1);

                        // Next, the two demo colleagues are removed by name, together with all
                        // their transfers.
                        var removeAlexander =
                        from c in
                        SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")
                        where (c.Value == "Марина" || c.Value == "Александр")
                        select c.Parent;
                        removeAlexander.Remove();
                        isfs1.Dispose();

                        IsolatedStorageFileStream isfs1a = store.OpenFile("Smenschiki.Xml", FileMode.Create, FileAccess.Write);
                        SmenschikiFail.Save(isfs1a);
                        isfs1a.Dispose();
                        

                        // When the main colleague was one of the demo colleagues, the setting is
                        // cleared and the user is told.
                        if (settings.SmenschikOsnovnoiSetting == "Марина" || settings.SmenschikOsnovnoiSetting == "Александр")
                        { settings.SmenschikOsnovnoiSetting = null; MessageBox.Show(AppResources.Удалили_основного_сменщика); }

                        settings.DemoPrimerSetting = false;
                        button10.Content = "Установить демо пример";
                        // Both deletion markers are raised, so MainPage reloads its schedule and
                        // colleague lists.
                        GrafikiObnovlenie = null; GrafikiObnovlenieUdalenie = "да";
                        SmenschikOsnovnoiObnovlenie = null; SmenschikiObnovlenieUdalenie = "да";


                        // The colleague picker is rebuilt from the saved file, again with the
                        // empty entry first, so it reflects the removals.
                        listPicker3.Items.Clear(); listPicker3.Items.Add("");

                       IsolatedStorageFileStream isfsa1 = store.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                        SmenschikiFail = XDocument.Load(isfsa1);

                        var wT =
                           from c in
                           SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")
                           select c;
                       
                        if (wT.Count() != 0)
                        {
                            
                            foreach (var tw in wT)
                            {  
                                listPicker3.Items.Add((string)tw);
                            }

                        }
                        isfsa1.Dispose();
                        if (settings.SmenschikOsnovnoiSetting != null)
                        {
                        listPicker3.SelectedItem = settings.SmenschikOsnovnoiSetting;
                        }
                        else if (listPicker3.Items.Count != 0)
                        {
                        // With no main colleague the empty first entry is selected.
                        listPicker3.SelectedIndex = 0;
                        }
                        MessageBox.Show(AppResources.Демонстрационный_пример_удалён);
                    }
                }
            }
            else if (!settings.DemoPrimerSetting)
            {
                // Before anything is written, the install checks for clashes. If a schedule or
                // colleague with a demo name already exists, it stops with a message and leaves
                // both files untouched.
                MessageBoxResult res = MessageBox.Show(AppResources.Установить_демонстрационный_пример , AppResources.Внимание, MessageBoxButton.OKCancel);
                if (res == MessageBoxResult.OK)
                {
                    var F = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                            select c;
                    foreach (var item in F)
                    {
                        string Ff = (string)item;
                        if (Ff == "Дневной" || Ff == "Воспитатели" || Ff == "Железнодорожный")
                        {
                            MessageBox.Show(AppResources.График_с_именем+" " + Ff.ToString() +" " + AppResources.уже_существует_Удалите_этот_график, AppResources.Ошибка, MessageBoxButton.OK);
                            return;
                        }
                    }

                    var C = from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")
                            select c;
                    foreach (var item in C)
                    {
                        string Cc = (string)item;
                        if (Cc == "Марина" || Cc == "Александр")
                        {
                            MessageBox.Show(AppResources.Сменщик_с_именем + " " + Cc.ToString() + " " + AppResources.уже_существует_Удалите_этого_сменщика, AppResources.Ошибка, MessageBoxButton.OK);
                            return;
                        }
                    }

                    // First demo schedule, type PN, with one pattern day, one shift and one
                    // brigade, pattern "1". Every week is alike: the shift runs on each day that
                    // is not a weekly day off, which here are DayOfWeek 6 and 0. It has shorter
                    // times on Den 5 and on Den 7, the day before a holiday.
                    XElement example = new XElement("Grafik",
                                            new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                                            new XElement("GrafikNomer", (from c in GrafikiFail.Element("Grafiki").Elements("Grafik")
                                                                         select c).Count() + 1),
                                            new XElement("GrafikNazvanie", "Дневной"),
                                            new XElement("GrafikOpisanie", "Дневной"),
                                            new XElement("GrafikKolDnei", "1"),
                                            new XElement("GrafikKolSmen", "1"),
                                            new XElement("GrafikKolBrigad", "1"),
                                            new XElement("GrafikDenPoShablonu", "1"),
                                            new XElement("GrafikTip", "PN"),
                                            new XElement("GrafikSvoi", "Y"),
                                            new XElement("GrafikOtschet", DateTime.Now.Month.ToString() + "/1/" + DateTime.Now.Year.ToString()+" 12:00:00 AM"),
                                            new XElement("GrafikShablon", "1"),
                                            new XElement("DaysVichodnoi"),
                                            new XElement("DaysPrazdnichnii"),
                                            new XElement("DaysRabochii"),
                                            new XElement("Brigadi",
                                              new XElement("Brigada",
                                                 new XElement("BrigadaNomer", "1"),
                                                 new XElement("BrigadaNazvanie", "Бригада № 1"))),
                                            new XElement("Smeni",
                                                new XElement("Smena",
                                                    new XElement("SmenaNomer", "1"),
                                                    new XElement("SmenaNazvanie", "Смена № 1"),
                                                    new XElement("SmenaKratkoe", "c"),
                                                    new XElement("SmenaSvet", "1"),
                                                    new XElement("SmenaNachalo", "8:00 AM"),
                                                    new XElement("SmenaKonets", "5:00 PM"),
                                                    new XElement("SmenaNachaloGalochka", "False"),
                                                    new XElement("SmenaKonetsGalochka", "False"),
                                                    new XElement("OsobieDen",
                                                      new XElement("Den", "5"),           //Den недели,           DayOfWeek
                                                      new XElement("SmenaNomer", "1"),
                                                      new XElement("SmenaNachalo", "8:00 AM"),
                                                      new XElement("SmenaKonets", "4:00 PM"),
                                                      new XElement("SmenaNachaloGalochka", "False"),
                                                      new XElement("SmenaKonetsGalochka", "False")),
                                                    new XElement("OsobieDen",
                                                      new XElement("Den", "7"),
                                                      new XElement("SmenaNomer", "1"),
                                                      new XElement("SmenaNachalo", "8:00 AM"),
                                                      new XElement("SmenaKonets", "3:00 PM"),
                                                      new XElement("SmenaNachaloGalochka", "False"),
                                                      new XElement("SmenaKonetsGalochka", "False"))
                                                            )
                                            ),
                                            new XElement("NedelnieVichodnie",
                                                new XElement("NedelnieVichodnoi", "6"),
                                                new XElement("NedelnieVichodnoi", "0"))
                                            );

                    // Second demo schedule, type N, with two pattern days and two brigades.
                    // Pattern "1221" gives rows "12" and "21", so the two brigades swap shifts 1
                    // and 2 on alternate working days. Shift 2 ends earlier on Den 5 and Den 7.
                    XElement example1 = new XElement("Grafik",
                                            new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                                            new XElement("GrafikNomer", (from c in GrafikiFail.Element("Grafiki").Elements("Grafik")
                                                                         select c).Count() + 2),
                                            new XElement("GrafikNazvanie", "Воспитатели"),
                                            new XElement("GrafikOpisanie", "Воспитатели"),
                                            new XElement("GrafikKolDnei", "2"),
                                            new XElement("GrafikKolSmen", "2"),
                                            new XElement("GrafikKolBrigad", "2"),
                                            new XElement("GrafikDenPoShablonu", "1"),
                                            new XElement("GrafikTip", "N"),
                                            new XElement("GrafikSvoi", "Y"),
                                            new XElement("GrafikOtschet", DateTime.Now.Month.ToString() + "/1/" + DateTime.Now.Year.ToString() + " 12:00:00 AM"),
                                            new XElement("GrafikShablon", "1221"),
                                            new XElement("DaysVichodnoi"),
                                            new XElement("DaysPrazdnichnii"),
                                            new XElement("DaysRabochii"),
                                            new XElement("Brigadi",
                                                 new XElement("Brigada",
                                                         new XElement("BrigadaNomer", "1"),
                                                         new XElement("BrigadaNazvanie", "Бригада № 1")),
                                                    new XElement("Brigada",
                                                         new XElement("BrigadaNomer", "2"),
                                                         new XElement("BrigadaNazvanie", "Бригада № 2"))),
                                            new XElement("Smeni",
                                                new XElement("Smena",
                                                    new XElement("SmenaNomer", "1"),
                                                    new XElement("SmenaNazvanie", "Смена № 1"),
                                                    new XElement("SmenaKratkoe", "у"),
                                                    new XElement("SmenaSvet", "10"),
                                                    new XElement("SmenaNachalo", "7:00 AM"),
                                                    new XElement("SmenaKonets", "2:00 PM"),
                                                    new XElement("SmenaNachaloGalochka", "False"),
                                                    new XElement("SmenaKonetsGalochka", "False")
                                                    ),
                                                    new XElement("Smena",
                                                    new XElement("SmenaNomer", "2"),
                                                    new XElement("SmenaNazvanie", "Смена № 2"),
                                                    new XElement("SmenaKratkoe", "д"),
                                                    new XElement("SmenaSvet", "7"),
                                                    new XElement("SmenaNachalo", "2:00 PM"),
                                                    new XElement("SmenaKonets", "7:00 PM"),
                                                    new XElement("SmenaNachaloGalochka", "False"),
                                                    new XElement("SmenaKonetsGalochka", "False"),                                                    
                                                      new XElement("OsobieDen",
                                                            new XElement("Den", "5"),
                                                            new XElement("SmenaNomer", "2"),
                                                            new XElement("SmenaNachalo", "2:00 PM"),
                                                            new XElement("SmenaKonets", "6:00 PM"),
                                                            new XElement("SmenaNachaloGalochka", "False"),
                                                            new XElement("SmenaKonetsGalochka", "False")),
                                                          new XElement("OsobieDen",
                                                            new XElement("Den", "7"),
                                                            new XElement("SmenaNomer", "2"),
                                                            new XElement("SmenaNachalo", "2:00 PM"),
                                                            new XElement("SmenaKonets", "6:00 PM"),
                                                            new XElement("SmenaNachaloGalochka", "False"),
                                                            new XElement("SmenaKonetsGalochka", "False"))
                                                    )
                                            ),
                                          new XElement("NedelnieVichodnie",
                                            new XElement("NedelnieVichodnoi", "6"),
                                            new XElement("NedelnieVichodnoi", "0"))
                                            );

                    // Third demo schedule, type P, with four days and four brigades. Pattern
                    // "1200200100120120" gives rows 1200, 2001, 0012 and 0120, so brigade 1
                    // (column 0) works shift 1, then shift 2, then has two days off. Shift 2 runs
                    // from evening to morning, and its KonetsGalochka is "True".
                    XElement example2 = new XElement("Grafik",
                                              new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                                              new XElement("GrafikNomer", (from c in GrafikiFail.Element("Grafiki").Elements("Grafik")
                                                                           select c).Count() + 3),
                                              new XElement("GrafikNazvanie", "Железнодорожный"),
                                              new XElement("GrafikOpisanie", "Железнодорожный"),
                                              new XElement("GrafikKolDnei", "4"),
                                              new XElement("GrafikKolSmen", "2"),
                                              new XElement("GrafikKolBrigad", "4"),
                                              new XElement("GrafikDenPoShablonu", "1"),
                                              new XElement("GrafikTip", "P"),
                                              new XElement("GrafikSvoi", "Y"),
                                              new XElement("GrafikOtschet", DateTime.Now.Month.ToString() + "/1/" + DateTime.Now.Year.ToString() + " 12:00:00 AM"),
                                              new XElement("GrafikShablon", "1200200100120120"),
                                              new XElement("DaysVichodnoi"),
                                              new XElement("DaysPrazdnichnii"),
                                              new XElement("DaysRabochii"),
                                                 new XElement("Brigadi",
                                                         new XElement("Brigada",
                                                                 new XElement("BrigadaNomer", "1"),
                                                                 new XElement("BrigadaNazvanie", "Бригада № 1")),
                                                            new XElement("Brigada",
                                                                 new XElement("BrigadaNomer", "2"),
                                                                 new XElement("BrigadaNazvanie", "Бригада № 2")),
                                                            new XElement("Brigada",
                                                                 new XElement("BrigadaNomer", "3"),
                                                                 new XElement("BrigadaNazvanie", "Бригада № 3")),
                                                            new XElement("Brigada",
                                                                 new XElement("BrigadaNomer", "4"),
                                                                 new XElement("BrigadaNazvanie", "Бригада № 4"))),
                                              new XElement("Smeni",
                                                    new XElement("Smena",
                                                        new XElement("SmenaNomer", "1"),
                                                        new XElement("SmenaNazvanie", "Смена № 1"),
                                                        new XElement("SmenaKratkoe", "д"),
                                                        new XElement("SmenaSvet", "7"),
                                                        new XElement("SmenaNachalo", "8:00 AM"),
                                                        new XElement("SmenaKonets", "8:00 PM"),
                                                        new XElement("SmenaNachaloGalochka", "False"),
                                                        new XElement("SmenaKonetsGalochka", "False")
                                                        ),
                                                    new XElement("Smena",
                                                        new XElement("SmenaNomer", "2"),
                                                        new XElement("SmenaNazvanie", "Смена № 2"),
                                                        new XElement("SmenaKratkoe", "н"),
                                                        new XElement("SmenaSvet", "8"),
                                                        new XElement("SmenaNachalo", "8:00 PM"),
                                                        new XElement("SmenaKonets", "8:00 AM"),
                                                        new XElement("SmenaNachaloGalochka", "False"),
                                                        new XElement("SmenaKonetsGalochka", "True")
                                                    )
                                              ),
                                              new XElement("NedelnieVichodnie"));

                    // This store is opened without a using block and is disposed near the end of
                    // the install branch, together with store1.
                    IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
                    using (IsolatedStorageFileStream isfs = store.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read))
                    {
                        GrafikiFail = XDocument.Load(isfs);
                        // The file is reloaded before the three schedules are appended, and the
                        // whole document is then written back.
                        GrafikiFail.Element("Grafiki").Add(example); GrafikiFail.Element("Grafiki").Add(example1); GrafikiFail.Element("Grafiki").Add(example2);
                    }
                    using (IsolatedStorageFileStream isfsa = store.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write))
                    {
                        GrafikiFail.Save(isfsa);
                    }


                    // First demo colleague. The first transfer is open-ended from the first of the
                    // month, since 12/31/9999 11:59:59 PM is just under DateTime.MaxValue. The
                    // second covers the 12th to the 23rd and is stamped one second later.
                    // ZaprosKalendar sorts by that stamp and uses the last match, so on the 15th
                    // the second transfer's schedule applies.
                    XElement example4 = new XElement("Smenschik",
                                          new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                                          new XElement("SmenschikNomer", (from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik")
                                                                          select c).Count() + 1),
                                          new XElement("SmenschikNazvanie", "Марина"), new XElement("Perevodi",
                                              new XElement("Perevod",
                                                  new XElement("PerevodVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                                                  new XElement("PerevodVremiaNachalo", DateTime.Now.Month.ToString() + "/1/" + DateTime.Now.Year.ToString()+" 12:00:00 AM"),
                                                  new XElement("PerevodVremiaKonets", "12/31/9999 11:59:59 PM"),
                                                  new XElement("PerevodGrafikNazvanie", "Воспитатели"),
                                                  new XElement("SmenschikBrigada", "Бригада № 1")
                                                      ),
                                             new XElement("Perevod",
                                                  new XElement("PerevodVremiaSozdania", DateTime.Now.AddSeconds(1).ToString(my_en_US)),
                                                  new XElement("PerevodVremiaNachalo", DateTime.Now.Month.ToString() + "/12/" + DateTime.Now.Year.ToString() + " 12:00:00 AM"),
                                                  new XElement("PerevodVremiaKonets", DateTime.Now.Month.ToString() + "/23/" + DateTime.Now.Year.ToString() + " 12:00:00 AM"),
                                                  new XElement("PerevodGrafikNazvanie", "Дневной"),
                                                  new XElement("SmenschikBrigada", "Бригада № 1")
                                                      )
                                                  )
                                              );


                    // Second demo colleague. Both transfers use the third schedule, and the
                    // later-stamped one moves the colleague from Brigada 1 to Brigada 4 between
                    // the 12th and the 23rd.
                    XElement example5 = new XElement("Smenschik",
                                          new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                                          new XElement("SmenschikNomer", (from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik")
                                                                          select c).Count() + 2),
                                          new XElement("SmenschikNazvanie", "Александр"), new XElement("Perevodi",
                                              new XElement("Perevod",
                                                  new XElement("PerevodVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                                                  new XElement("PerevodVremiaNachalo", DateTime.Now.Month.ToString() + "/1/" + DateTime.Now.Year.ToString() + " 12:00:00 AM"),
                                                  new XElement("PerevodVremiaKonets", "12/31/9999 11:59:59 PM"),
                                                  new XElement("PerevodGrafikNazvanie", "Железнодорожный"),
                                                  new XElement("SmenschikBrigada", "Бригада № 1")
                                                      ),
                                             new XElement("Perevod",
                                                  new XElement("PerevodVremiaSozdania", DateTime.Now.AddSeconds(1).ToString(my_en_US)),
                                                  new XElement("PerevodVremiaNachalo", DateTime.Now.Month.ToString() + "/12/" + DateTime.Now.Year.ToString() + " 12:00:00 AM"),
                                                  new XElement("PerevodVremiaKonets", DateTime.Now.Month.ToString() + "/23/" + DateTime.Now.Year.ToString() + " 12:00:00 AM"),
                                                  new XElement("PerevodGrafikNazvanie", "Железнодорожный"),
                                                  new XElement("SmenschikBrigada", "Бригада № 4")
                                                      )
                                                  ));

                    IsolatedStorageFile store1 = IsolatedStorageFile.GetUserStoreForApplication();
                    using (IsolatedStorageFileStream isfs1 = store1.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read))
                    {
                        SmenschikiFail = XDocument.Load(isfs1);
                        SmenschikiFail.Element("Smenschiki").Add(example4); SmenschikiFail.Element("Smenschiki").Add(example5);
                    }

                    using (IsolatedStorageFileStream isfs1a = store1.OpenFile("Smenschiki.Xml", FileMode.Create, FileAccess.Write))
                    {
                        SmenschikiFail.Save(isfs1a);
                    }
                    // After install, the first demo colleague becomes the main colleague and the
                    // update marker carries that name to MainPage.
                    settings.DemoPrimerSetting = true;
                    settings.SmenschikOsnovnoiSetting = "Марина";
                    
                    button10.Content = AppResources.Удалить_демо_пример;
                    GrafikiObnovlenie = null; GrafikiObnovlenieUdalenie = "да";
                    SmenschikOsnovnoiObnovlenie = "Марина"; SmenschikiObnovlenieUdalenie = null;

                    

                   // The picker is rebuilt from the saved file so the two new names appear, and
                   // the new main colleague is selected below.
                   listPicker3.Items.Clear(); listPicker3.Items.Add("");

                        using (IsolatedStorageFileStream isfsa1 = store.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read))
                        {
                            SmenschikiFail = XDocument.Load(isfsa1);
                        }

                        var wT =
                           from c in
                           SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")
                           select c;
                       
                        if (wT.Count() != 0)
                        {
                            
                            foreach (var tw in wT)
                            {  
                                listPicker3.Items.Add((string)tw);
                            }

                        }
                        store.Dispose(); store1.Dispose();
                    
                    
                    if (settings.SmenschikOsnovnoiSetting != null)
                    {
                        listPicker3.SelectedItem = settings.SmenschikOsnovnoiSetting;
                    }
                    else if (listPicker3.Items.Count != 0)
                    {
                        listPicker3.SelectedIndex = 0;
                    }

                    MessageBox.Show(AppResources.Демонстрационный_пример_установлен);
                }
            }
        }
        /// <summary>
        /// When navigation leads to MainPage, the change markers collected on this page are copied
        /// onto it. Markers that were never set are passed as null.
        /// </summary>
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs args)
        {
            MainPage mainPage = args.Content as MainPage;
            if (mainPage != null){
                mainPage.NastroikiFonObnovlenie = BackgroundObnovlenie;
                mainPage.SmenschikilistPickerObnovlenie = SmenschikOsnovnoiObnovlenie;
                mainPage.SmenschikilistPickerObnovlenieUdalenie = SmenschikiObnovlenieUdalenie;
                mainPage.GrafikilistPickerObnovlenie = GrafikiObnovlenie;
                mainPage.GrafikilistPickerObnovlenieUdalenie = GrafikiObnovlenieUdalenie;
                mainPage.ResetBaza = ResetBazaUdalenie;
         }
            // Call the base class implementation last.
            base.OnNavigatedFrom(args);
        }

        /// <summary>
        /// Finds the schedule state of the main colleague on one date and writes it into the class
        /// fields instead of returning it. The caller must run Obnulenie between calls, because 0/1
        /// markers and OsobiiDen are set here but never cleared. With no main colleague, nothing is
        /// touched.
        /// </summary>
        public void ZaprosKalendar(DateTime DayOfKalendar)
        {
            if (settings.SmenschikOsnovnoiSetting != null)
            {
                // Picks the main colleague's transfers whose start and end dates include the date,
                // and joins each one by schedule name to its Grafik. They are ordered by creation
                // stamp, so the newest matching transfer decides the schedule. A transfer naming a
                // missing schedule drops out of the join.
                var Zapros =
                from r in SmenschikiFail.Descendants("Perevod")
                where r.Parent.Parent.Element("SmenschikNazvanie").Value == settings.SmenschikOsnovnoiSetting
                where DateTime.Parse((string)r.Element("PerevodVremiaNachalo"), my_en_US) <= DayOfKalendar & DateTime.Parse((string)r.Element("PerevodVremiaKonets"), my_en_US) >= DayOfKalendar
                join c in GrafikiFail.Descendants("Grafik") on (string)r.Element("PerevodGrafikNazvanie") equals (string)c.Element("GrafikNazvanie")
                orderby (DateTime)r.Element("PerevodVremiaSozdania")
                select new
                {
                    ZaprosNazvanie = c.Element("GrafikNazvanie"),
                    ZaprosOpisanie = c.Element("GrafikOpisanie"),
                    ZaprosKolDnei = c.Element("GrafikKolDnei"),
                    ZaprosKolSmen = c.Element("GrafikKolSmen"),
                    ZaprosKolBrigad = c.Element("GrafikKolBrigad"),
                    ZaprosDenPoShablonu = c.Element("GrafikDenPoShablonu"),
                    ZaprosTip = c.Element("GrafikTip"),
                    ZaprosOtschet = c.Element("GrafikOtschet"),
                    ZaprosMassiv = c.Element("GrafikShablon"),
                    ZaprosVichodnie =       from m in c.Element("DaysVichodnoi").Elements("Day").Elements("DayData") select m,
                    ZaprosPrazdnichnii =    from m in c.Element("DaysPrazdnichnii").Elements("Day").Elements("DayData") select m,
                    ZaprosRabochii =        from m in c.Element("DaysRabochii").Elements("Day").Elements("DayData") select m,
                    ZaprosBrigada = r.Element("SmenschikBrigada"),
                    ZaprosSmenaNomer =          from m in c.Elements("Smeni").Elements("Smena").Elements("SmenaNomer") select m,
                    ZaprosSmenaKratkoe =        from m in c.Elements("Smeni").Elements("Smena").Elements("SmenaKratkoe") select m,
                    ZaprosSmenaNazvanie =       from m in c.Elements("Smeni").Elements("Smena").Elements("SmenaNazvanie") select m,
                    ZaprosSmenaSvet =           from m in c.Elements("Smeni").Elements("Smena").Elements("SmenaSvet") select m,
                    ZaprosSmenaNachalo =        from m in c.Elements("Smeni").Elements("Smena").Elements("SmenaNachalo") select m,
                    ZaprosSmenaKonets =         from m in c.Elements("Smeni").Elements("Smena").Elements("SmenaKonets") select m,
                    ZaprosSmenaNachaloGalochka = from m in c.Elements("Smeni").Elements("Smena").Elements("SmenaNachaloGalochka") select m,
                    ZaprosSmenaKonetsGalochka = from m in c.Elements("Smeni").Elements("Smena").Elements("SmenaKonetsGalochka") select m,
                    ZaprosOsobieDenDen =        from m in c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("Den") select m,
                    ZaprosOsobieDenSmenaNomer = from m in c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNomer") select m,
                    ZaprosOsobieDenSmenaNachalo = from m in c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNachalo") select m,
                    ZaprosOsobieDenSmenaKonets = from m in c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaKonets") select m,
                    ZaprosOsobieDenSmenaNachaloGalochka = from m in c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNachaloGalochka") select m,
                    ZaprosOsobieDenSmenaKonetsGalochka = from m in c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaKonetsGalochka") select m,
                    ZaprosNedelnieVichodnie =   from m in c.Elements("NedelnieVichodnie").Elements("NedelnieVichodnoi") select m,
                };


                // With no matching transfer, ZaprosNePustoi is set to false and the other fields
                // keep whatever they held.
                if (Zapros.Count() != 0)
                {
                    ZaprosNePustoi = true;

                    // The last row in creation order wins when transfers overlap.
                    var ZaprosPoslednii = Zapros.Last();

                    Nazvanie = (string)ZaprosPoslednii.ZaprosNazvanie;
                    Opisanie = (string)ZaprosPoslednii.ZaprosOpisanie;
                    // The explicit XElement casts need the elements to exist and to hold integers.
                    // Otherwise they throw, as XElement conversions do.
                    KolDnei = (int)ZaprosPoslednii.ZaprosKolDnei;
                    KolBrigad = (int)ZaprosPoslednii.ZaprosKolBrigad;
                    KolSmen = (int)ZaprosPoslednii.ZaprosKolSmen;
                    DenPoShablonu = (int)ZaprosPoslednii.ZaprosDenPoShablonu;
                    Tip = (string)ZaprosPoslednii.ZaprosTip;
                    Otschet = (string)ZaprosPoslednii.ZaprosOtschet;
                    Massiv = (string)ZaprosPoslednii.ZaprosMassiv;
                    BrigadaNazvanieZapros = (string)ZaprosPoslednii.ZaprosBrigada;
                    var ZaprosSmenaKratkoe1 = ZaprosPoslednii.ZaprosSmenaKratkoe;
                    // Each query result is copied into an array sized by Count(), keeping the
                    // order of the Smena elements in the file.
                    SmenaKratkoeM = new string[ZaprosSmenaKratkoe1.Count()];
                    int i0 = 0;
                    foreach (var tt in ZaprosSmenaKratkoe1)
                    {
                        SmenaKratkoeM[i0] = (string)tt;
                        i0 = i0 + 1;
                    }
                    var ZaprosSmenaNazvanie1 = ZaprosPoslednii.ZaprosSmenaNazvanie;

                    SmenaNazvanieM = new string[ZaprosSmenaNazvanie1.Count()];
                    int i1 = 0;
                    foreach (var tt in ZaprosSmenaNazvanie1)
                    {
                        SmenaNazvanieM[i1] = (string)tt;
                        i1 = i1 + 1;
                    }
                    var ZaprosSmenaNomer1 =     ZaprosPoslednii.ZaprosSmenaNomer;

                    SmenaNomer = new int[ZaprosSmenaNomer1.Count()];
                    int i2 = 0;
                    foreach (var tt in ZaprosSmenaNomer1)
                    {
                        SmenaNomer[i2] = (int)tt;
                        i2 = i2 + 1;
                    }

                    var ZaprosSmenaSvet1 =      ZaprosPoslednii.ZaprosSmenaSvet;

                    SmenaSvet = new int[ZaprosSmenaSvet1.Count()];
                    int i3 = 0;
                    foreach (var tt in ZaprosSmenaSvet1)
                    {
                        SmenaSvet[i3] = (int)tt;
                        i3 = i3 + 1;
                    }

                    var ZaprosVichodnie1 =      ZaprosPoslednii.ZaprosVichodnie;

                    // The extra day, holiday and working day lists are read as DateTime values,
                    // and further down they are compared with the date by exact equality.
                    DayVichodnie = new DateTime[ZaprosVichodnie1.Count()];
                    int i4 = 0;
                    foreach (var tt in ZaprosVichodnie1)
                    {
                        DayVichodnie[i4] = (DateTime)tt;
                        i4 = i4 + 1;
                    }

                    var ZaprosPrazdnichnii1 =   ZaprosPoslednii.ZaprosPrazdnichnii;

                    DayPrazdnichnie = new DateTime[ZaprosPrazdnichnii1.Count()];
                    int i5 = 0;
                    foreach (var tt in ZaprosPrazdnichnii1)
                    {
                        DayPrazdnichnie[i5] = (DateTime)tt;
                        i5 = i5 + 1;
                    }

                    var ZaprosRabochii1 =       ZaprosPoslednii.ZaprosRabochii;

                    DayRabochii = new DateTime[ZaprosRabochii1.Count()];
                    int i55 = 0;
                    foreach (var tt in ZaprosRabochii1)
                    {
                        DayRabochii[i55] = (DateTime)tt;
                        i55 = i55 + 1;
                    }

                    var ZaprosNedelnieVichodnie1 =ZaprosPoslednii.ZaprosNedelnieVichodnie;

                    VichodnieDniNedelnie = new int[ZaprosNedelnieVichodnie1.Count()];
                    int i66 = 0;
                    foreach (var tt in ZaprosNedelnieVichodnie1)
                    {
                        VichodnieDniNedelnie[i66] = (int)tt;
                        i66 = i66 + 1;
                    }

                    // Type O schedules skip loading shift times and OsobieDen data, and none of
                    // the P, N or PN branches below handles that type.
                    if (Tip != "O")
                    {
                        var ZaprosSmenaNachalo1 =   ZaprosPoslednii.ZaprosSmenaNachalo;

                        SmenaNachaloM = new DateTime[ZaprosSmenaNachalo1.Count()];
                        int i7 = 0;
                        foreach (var tt in ZaprosSmenaNachalo1)
                        {
                            SmenaNachaloM[i7] = (DateTime)tt;
                            i7 = i7 + 1;
                        }
                        var ZaprosSmenaKonets1 =    ZaprosPoslednii.ZaprosSmenaKonets;

                        SmenaKonetsM = new DateTime[ZaprosSmenaKonets1.Count()];
                        int i8 = 0;
                        foreach (var tt in ZaprosSmenaKonets1)
                        {
                            SmenaKonetsM[i8] = (DateTime)tt;
                            i8 = i8 + 1;
                        }
                        var ZaprosSmenaNachaloGalochka1 = ZaprosPoslednii.ZaprosSmenaNachaloGalochka;

                        SmenaNachaloGalochkaM = new string[ZaprosSmenaNachaloGalochka1.Count()];
                        int i9 = 0;
                        foreach (var tt in ZaprosSmenaNachaloGalochka1)
                        {
                            SmenaNachaloGalochkaM[i9] = (string)tt;
                            i9 = i9 + 1;
                        }
                        var ZaprosSmenaKonetsGalochka1 = ZaprosPoslednii.ZaprosSmenaKonetsGalochka;

                        SmenaKonetsGalochkaM = new string[ZaprosSmenaKonetsGalochka1.Count()];
                        int i10 = 0;
                        foreach (var tt in ZaprosSmenaKonetsGalochka1)
                        {
                            SmenaKonetsGalochkaM[i10] = (string)tt;
                            i10 = i10 + 1;
                        }

                        var ZaprosOsobieDenDen1 =   ZaprosPoslednii.ZaprosOsobieDenDen;

                        OsobieDenDenM = new string[ZaprosOsobieDenDen1.Count()];
                        int i11 = 0;
                        foreach (var tt in ZaprosOsobieDenDen1)
                        {
                            OsobieDenDenM[i11] = (string)tt;
                            i11 = i11 + 1;
                        }

                        var ZaprosOsobieDenSmenaNomer1 = ZaprosPoslednii.ZaprosOsobieDenSmenaNomer;

                        OsobieDenSmenaNomerM = new string[ZaprosOsobieDenSmenaNomer1.Count()];
                        int i12 = 0;
                        foreach (var tt in ZaprosOsobieDenSmenaNomer1)
                        {
                            OsobieDenSmenaNomerM[i12] = (string)tt;
                            i12 = i12 + 1;
                        }

                        var ZaprosOsobieDenSmenaNachalo1 = ZaprosPoslednii.ZaprosOsobieDenSmenaNachalo;

                        OsobieDenSmenaNachaloM = new DateTime[ZaprosOsobieDenSmenaNachalo1.Count()];
                        int i13 = 0;
                        foreach (var tt in ZaprosOsobieDenSmenaNachalo1)
                        {
                            OsobieDenSmenaNachaloM[i13] = (DateTime)tt;
                            i13 = i13 + 1;
                        }

                        var ZaprosOsobieDenSmenaKonets1 = ZaprosPoslednii.ZaprosOsobieDenSmenaKonets;

                        OsobieDenSmenaKonetsM = new DateTime[ZaprosOsobieDenSmenaKonets1.Count()];
                        int i14 = 0;
                        foreach (var tt in ZaprosOsobieDenSmenaKonets1)
                        {
                            OsobieDenSmenaKonetsM[i14] = (DateTime)tt;
                            i14 = i14 + 1;
                        }

                        var ZaprosOsobieDenSmenaNachaloGalochka1 = ZaprosPoslednii.ZaprosOsobieDenSmenaNachaloGalochka;

                        OsobieDenSmenaNachaloGalochkaM = new string[ZaprosOsobieDenSmenaNachaloGalochka1.Count()];
                        int i15 = 0;
                        foreach (var tt in ZaprosOsobieDenSmenaNachaloGalochka1)
                        {
                            OsobieDenSmenaNachaloGalochkaM[i15] = (string)tt;
                            i15 = i15 + 1;
                        }

                        var ZaprosOsobieDenSmenaKonetsGalochka1 = ZaprosPoslednii.ZaprosOsobieDenSmenaKonetsGalochka;

                        OsobieDenSmenaKonetsGalochkaM = new string[ZaprosOsobieDenSmenaKonetsGalochka1.Count()];
                        int i16 = 0;
                        foreach (var tt in ZaprosOsobieDenSmenaKonetsGalochka1)
                        {
                            OsobieDenSmenaKonetsGalochkaM[i16] = (string)tt;
                            i16 = i16 + 1;
                        }
                    }

                // Finds the number of the transfer's brigade by matching the brigade name inside
                // the selected schedule.
                var BrigadiGrafik =
                    from c in
                    GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("Brigadi").Elements("Brigada").Descendants("BrigadaNomer")
                    where c.Parent.Parent.Parent.Element("GrafikNazvanie").Value == Nazvanie
                    where c.Parent.Element("BrigadaNazvanie").Value == BrigadaNazvanieZapros
                    select c;

                // Single requires exactly one match, so a brigade name that is missing or appears
                // twice in the schedule throws here.
                Brigada = (int)(from n in BrigadiGrafik select n).Single();

                // The grid holds one digit per cell, read row by row from the pattern string. For
                // example, "1221" with KolDnei 2 and KolBrigad 2 gives [0,0]=1, [0,1]=2, [1,0]=2
                // and [1,1]=1. The string needs at least KolDnei×KolBrigad digit characters.
                TriGada = new int[KolDnei, KolBrigad];
         
                int s=0;
                for (int j1 = 0; j1 < KolDnei; j1++)
                {
                    for (int j2 = 0; j2 < KolBrigad; j2++)
                    {
                        TriGada[j1,j2] = Convert.ToInt16(Convert.ToString(Massiv[s]));
                        s++;
                    }
                }

                // Type P: the pattern advances on every calendar day, with no regard to weekends.
                if (Tip == "P")
                {
                    // The divisor equals TimeSpan.TicksPerDay, so the first term is the day number
                    // since 1 January 0001. For example, day number 737000 with DenPoShablonu 1
                    // and KolDnei 4 gives (737000 + 0) % 4 = 0, so row 0 applies, and the next day
                    // gives row 1.
                    NomDay = (int)((DayOfKalendar.Ticks / (24L * 60L * 60L * 1000L * 10000L) + DenPoShablonu - 1) % KolDnei);

                    // A 0 cell is a day off for the brigade, and anything else is a working day.
                    // Brigada is 1-based, so the column is Brigada - 1.
                    if (TriGada[NomDay, (Brigada - 1)]!= 0)
                    { VichodnoiDenPoShablonu = 0; }
                    else { VichodnoiDenPoShablonu = 1; }

                    
                    // Marks whether the date is an extra day off or an extra working day, whether
                    // it is a holiday, and whether tomorrow is a holiday. In this branch these
                    // markers only choose override times; they do not make the date a day off.
                    foreach (var item in DayVichodnie)
                    {
                        if (item == DayOfKalendar) { PrazdnichniiVichodnoiSegodnia = 1; }
                    }
                    foreach (var item in DayRabochii)
                    {
                        if (item == DayOfKalendar) { PrazdnichniiRabochiiSegodnia = 1; }
                    }
                    foreach (var item in DayPrazdnichnie)
                    {
                        if (item == DayOfKalendar) { PrazdnichniiSegodnia = 1; }
                        if (item == DayOfKalendar.AddDays(1)) { PredPrazdnichniiSegodnia = 1; }
                    }
                    

                    // Working day: the colour, name and short code come from the shift number the
                    // cell points to.
                    if (VichodnoiDenPoShablonu == 0)
                    {
                        VichodnoiSegodnia = false;

                        // The index chain goes cell value, then shift number, then colour number.
                        // In the second demo, row 0 of brigade 1 holds 1, SmenaNomer[0] is 1 and
                        // SmenaSvet[0] is 10, so the colour tables are read at index 9.
                        SmenaSvetRed = SmenaSvetR[(SmenaSvet[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1] - 1)];
                        SmenaSvetGreen = SmenaSvetG[(SmenaSvet[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1] - 1)];
                        SmenaSvetBlue = SmenaSvetB[(SmenaSvet[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1] - 1)];
                        SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                        SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                        // Scans every OsobieDen entry of the chosen shift. Den equal to the date's
                        // DayOfWeek number overrides the times, and since later matches overwrite
                        // earlier ones, the last match in file order wins.
                        for (int i = 0; i < OsobieDenDenM.Length; i++)
                        {
                            if (OsobieDenDenM[i] == ((int)DayOfKalendar.DayOfWeek).ToString() & OsobieDenSmenaNomerM[i] == SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1].ToString())
                            {
                                OsobiiDen = true;
                                SmenaNachalo = OsobieDenSmenaNachaloM[i];
                                SmenaKonets = OsobieDenSmenaKonetsM[i];
                                SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i];
                                SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i];
                            }
                            // Den "7" applies on the day before a holiday, as long as the date
                            // itself is not a holiday.
                            if (OsobieDenDenM[i] == "7" & OsobieDenSmenaNomerM[i] == SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1].ToString() & PredPrazdnichniiSegodnia == 1 & PrazdnichniiSegodnia != 1)
                            {
                                OsobiiDen = true;
                                SmenaNachalo = OsobieDenSmenaNachaloM[i];
                                SmenaKonets = OsobieDenSmenaKonetsM[i];
                                SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i];
                                SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i];
                            }
                            // Den "8" applies when the date is listed among the extra days off.
                            // Only this P branch checks it.
                            if (OsobieDenDenM[i] == "8" & OsobieDenSmenaNomerM[i] == SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1].ToString() & PrazdnichniiVichodnoiSegodnia == 1)
                            {
                                OsobiiDen = true;
                                SmenaNachalo = OsobieDenSmenaNachaloM[i];
                                SmenaKonets = OsobieDenSmenaKonetsM[i];
                                SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i];
                                SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i];
                            }
                        }
                        // Without an override, the shift's default start, end and flags are used.
                        if (!OsobiiDen)
                        {
                            SmenaNachalo = SmenaNachaloM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                            SmenaKonets = SmenaKonetsM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                            SmenaNachaloGalochka = SmenaNachaloGalochkaM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                            SmenaKonetsGalochka = SmenaKonetsGalochkaM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                        }
                    }
                    else { VichodnoiSegodnia = true; }
                }

                // Type N: only working days advance the pattern. Weekly days off and extra days
                // off are skipped, and extra working days are added.
                if (Tip == "N")
                {
                    // i77 counts the extra days off dated up to and including the date, and sets
                    // the marker when one falls on the date itself.
                    int i77 = 0;
                    foreach (var item in DayVichodnie)
                    {
                        if (item < DayOfKalendar) { i77=i77+1;}
                        else if (item == DayOfKalendar) { PrazdnichniiVichodnoiSegodnia = 1;i77=i77+1; }
                    }
                    // i78 counts the extra working days dated up to and including the date, the
                    // same way.
                    int i78 = 0;
                    foreach (var item in DayRabochii)
                    {
                        if (item < DayOfKalendar) { i78=i78+1;}
                        else if (item == DayOfKalendar) { PrazdnichniiRabochiiSegodnia = 1; i78=i78+1;}
                    }

                    foreach (var item in DayPrazdnichnie)
                    {
                        if (item == DayOfKalendar) { PrazdnichniiSegodnia = 1; }
                        if (item == DayOfKalendar.AddDays(1)) { PredPrazdnichniiSegodnia = 1; }
                    }
                    // Marks the date when its weekday is one of the weekly days off. An empty list
                    // never marks it.
                    if (VichodnieDniNedelnie.Length > 0)
                    {
                        for (int i6 = 0; i6 < VichodnieDniNedelnie.Length; i6++)
                        {
                            if ((int)DayOfKalendar.DayOfWeek == VichodnieDniNedelnie[i6])
                            { VichodnieDniNedelniePoisk = 1; }
                        }
                    }
                    // The date is a working day when it is neither a weekly nor an extra day off,
                    // or when it is listed as an extra working day, which wins over both.
                    if ((VichodnieDniNedelniePoisk == 0 & PrazdnichniiVichodnoiSegodnia == 0) || PrazdnichniiRabochiiSegodnia == 1)
                    {
                        VichodnoiSegodnia = false;

                       // The difference from the base date is a TimeSpan. Both values are whole
                       // dates here, so TotalDays is a whole number.
                       var raznicaiipr = DayOfKalendar - (DateTime.Parse(Otschet, my_en_US));

                    //проверка выходных дней в урезанной неделе после деления на 7 дней, которого не было, а также, не был задействован сегодняшний день недели, 
                  

                    int schetajsipr = 0;
                      // Counts the weekly days off in the partial week, from the base date plus
                      // the full weeks up to and including the date. The full weeks contribute
                      // VichodnieDniNedelnie.Length days off each, in schet.
                      for (DateTime nini = (DateTime.Parse(Otschet, my_en_US)).AddDays((int)Math.Floor(raznicaiipr.TotalDays / 7) * 7); 
                          nini <= DayOfKalendar; 
                          nini = nini.AddDays(1))
                        {
                            for (int a = 0; a < VichodnieDniNedelnie.Length; a++)
                            {
                                if ((int)nini.DayOfWeek == VichodnieDniNedelnie[a])
                                { schetajsipr = schetajsipr + 1; }
                            }
                        }

                    int schet = (((int)Math.Floor(raznicaiipr.TotalDays / 7) * (VichodnieDniNedelnie.Length)) + schetajsipr);
                    // For type "N" only working days move the pattern. The day offset from Otschet
                    // is reduced by the weekly days off counted in schet. It is also reduced by
                    // the extra holiday days off up to this date (i77) and raised by the extra
                    // working days (i78). For example, Otschet is a Monday, the weekly days off
                    // are 6 and 0, and the date is the Wednesday nine days later. Then schet = 1*2
                    // + 0 = 2 and NomDay = (9 - 2) % KolDnei, which is 1 when KolDnei = 2. The
                    // remainder is brought into 0..KolDnei-1, so a date before Otschet counts back.
                    NomDay = (int)(((raznicaiipr.TotalDays - schet - i77 + i78 + DenPoShablonu - 1) % KolDnei + KolDnei) % KolDnei);

                    // From here on the cell lookup works as in type P. No Den "8" override is
                    // checked in this branch.
                    if (TriGada[NomDay, (Brigada - 1)] !=0)
                    { VichodnoiDenPoShablonu = 0; }
                    else { VichodnoiDenPoShablonu = 1; }
                    if (VichodnoiDenPoShablonu == 0)
                    {
                        SmenaSvetRed = SmenaSvetR[(SmenaSvet[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1] - 1)];
                        SmenaSvetGreen = SmenaSvetG[(SmenaSvet[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1] - 1)];
                        SmenaSvetBlue = SmenaSvetB[(SmenaSvet[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1] - 1)];
                        SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                        SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                        for (int i = 0; i < OsobieDenDenM.Length; i++)
                        {
                            if (OsobieDenDenM[i] == ((int)DayOfKalendar.DayOfWeek).ToString() & OsobieDenSmenaNomerM[i] == SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1].ToString())
                            {
                                OsobiiDen = true;
                                SmenaNachalo = OsobieDenSmenaNachaloM[i];
                                SmenaKonets = OsobieDenSmenaKonetsM[i];
                                SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i];
                                SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i];
                            }
                            if (OsobieDenDenM[i] == "7" & OsobieDenSmenaNomerM[i] == SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1].ToString() & PredPrazdnichniiSegodnia == 1 & PrazdnichniiSegodnia != 1)
                            {
                                OsobiiDen = true;
                                SmenaNachalo = OsobieDenSmenaNachaloM[i];
                                SmenaKonets = OsobieDenSmenaKonetsM[i];
                                SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i];
                                SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i];
                            }
                        }
                        if (!OsobiiDen)
                        {
                            SmenaNachalo = SmenaNachaloM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                            SmenaKonets = SmenaKonetsM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                            SmenaNachaloGalochka = SmenaNachaloGalochkaM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                            SmenaKonetsGalochka = SmenaKonetsGalochkaM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                        }
                    }
                    else { VichodnoiSegodnia = true; }
                    }
                    else { VichodnoiSegodnia = true; }
                }

                // Type PN: the pattern advances once per week, and only on working days of that
                // week is a shift looked up.
                if (Tip == "PN")
                {
                    foreach (var item in DayVichodnie)
                    {
                        if (item == DayOfKalendar) { PrazdnichniiVichodnoiSegodnia = 1; }
                    }
                    foreach (var item in DayRabochii)
                    {
                        if (item == DayOfKalendar) { PrazdnichniiRabochiiSegodnia = 1; }
                    }

                    foreach (var item in DayPrazdnichnie)
                    {
                        if (item == DayOfKalendar) { PrazdnichniiSegodnia = 1; }
                        if (item == DayOfKalendar.AddDays(1)) { PredPrazdnichniiSegodnia = 1; }
                    }
                    if (VichodnieDniNedelnie.Length > 0)
                    {
                        for (int i6 = 0; i6 < VichodnieDniNedelnie.Length; i6++)
                        {
                            if ((int)DayOfKalendar.DayOfWeek == VichodnieDniNedelnie[i6])
                            { VichodnieDniNedelniePoisk = 1; }
                        }
                    }
                    // Same working-day test as in type N: an extra working day wins over weekly
                    // and extra days off.
                    if ((VichodnieDniNedelniePoisk == 0 & PrazdnichniiVichodnoiSegodnia == 0) || PrazdnichniiRabochiiSegodnia == 1)
                    {
                        VichodnoiSegodnia = false;
                          // Day number since 1 January 0001, which is a Monday, divided by 7 gives
                          // a week index, so each row covers Monday to Sunday. DenPoShablonu
                          // shifts it in whole weeks. For example, day 737000 with DenPoShablonu 1
                          // gives 105285, and % 2 gives row 1. With DenPoShablonu 2 the day
                          // becomes 737007, giving 105286 and row 0.
                          NomDay = ((int)(DayOfKalendar.Ticks / (TimeSpan.TicksPerDay) + (DenPoShablonu - 1)*7) / (7)) % KolDnei;
                        if (TriGada[NomDay, (Brigada-1)] !=0)
                        { VichodnoiDenPoShablonu = 0; }
                        else { VichodnoiDenPoShablonu = 1;  }
                        if (VichodnoiDenPoShablonu == 0)
                        {
                            VichodnoiSegodnia = false;
                            SmenaSvetRed = SmenaSvetR[(SmenaSvet[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1] - 1)];
                            SmenaSvetGreen = SmenaSvetG[(SmenaSvet[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1] - 1)];
                            SmenaSvetBlue = SmenaSvetB[(SmenaSvet[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1] - 1)];
                            SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                            SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                            for (int i = 0; i < OsobieDenDenM.Length; i++)
                            {
                                if(OsobieDenDenM[i]==((int)DayOfKalendar.DayOfWeek).ToString() & OsobieDenSmenaNomerM[i] == SmenaNomer[TriGada[NomDay, (Brigada-1)]-1].ToString())
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[i];
                                    SmenaKonets = OsobieDenSmenaKonetsM[i];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i];
                                }
                                if (OsobieDenDenM[i] == "7" & OsobieDenSmenaNomerM[i] == SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1].ToString() & PredPrazdnichniiSegodnia == 1 & PrazdnichniiSegodnia != 1)
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[i];
                                    SmenaKonets = OsobieDenSmenaKonetsM[i];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i];
                                }   
                            }
                            if (!OsobiiDen)
                            {
                                SmenaNachalo = SmenaNachaloM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                                SmenaKonets = SmenaKonetsM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                                SmenaNachaloGalochka = SmenaNachaloGalochkaM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                                SmenaKonetsGalochka = SmenaKonetsGalochkaM[SmenaNomer[TriGada[NomDay, (Brigada - 1)] - 1] - 1];
                            }
                        }
                        else { VichodnoiSegodnia = true; }
                    }
                    else { VichodnoiSegodnia = true; }
                }
                }

                else { ZaprosNePustoi = false; }
            }
        }

        /// <summary>
        /// Puts ZaprosKalendar's scalar results and markers back to zero, empty or false. Without
        /// it, a holiday or override marker from one date would carry into the next query. The
        /// arrays are not cleared here; the next query replaces them.
        /// </summary>
        private void Obnulenie()
        {
            KolDnei = 0;                KolBrigad = 0;              KolSmen = 0;
            DenPoShablonu = 0;          Brigada = 0;                NomDay = 0;
            VichodnoiDenPoShablonu = 0; PrazdnichniiVichodnoiSegodnia = 0; PrazdnichniiRabochiiSegodnia = 0;
            VichodnieDniNedelniePoisk = 0; PredPrazdnichniiSegodnia = 0;   PrazdnichniiSegodnia = 0;
            Nazvanie = "";              Opisanie = "";              Massiv = "";
            Tip = "";                   BrigadaNazvanieZapros = "";
            SmenaSvetRed = 0;           SmenaSvetGreen = 0;         SmenaSvetBlue = 0;
            SmenaKratkoe = "";          SmenaNazvanie = "";         Otschet = "";
            VichodnoiSegodnia = false;  ZaprosNePustoi = false;     OsobiiDen = false;
        }


        /// <summary>
        /// After confirmation, resets stored data. Every application setting is cleared, the demo
        /// button label is reset, every marker is raised so MainPage reloads, and every scheduled
        /// alarm and reminder is removed by name.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult res = MessageBox.Show(AppResources.При_перезагрузке_будут_удалены_все_пользовательские_данные+"\n"+AppResources.Перезагрузить_базу_данных, AppResources.Внимание, MessageBoxButton.OKCancel);
            if (res == MessageBoxResult.OK)
            {
                // PassSetting is set to 0 just before
                // IsolatedStorageSettings.ApplicationSettings.Clear empties the whole settings
                // store.
                settings.PassSetting = 0;
                IsolatedStorageSettings.ApplicationSettings.Clear();
                button10.Content = AppResources.Установить_демо_пример;
                GrafikiObnovlenie = null; GrafikiObnovlenieUdalenie = "да";
                SmenschikOsnovnoiObnovlenie = null; SmenschikiObnovlenieUdalenie = "да";
                // ResetBazaUdalenie is set only here. It reaches MainPage as its ResetBaza field.
                ResetBazaUdalenie = "да";
                // Alarms are removed one by one through their names, since
                // ScheduledActionService.Remove takes a name.
                alarms = ScheduledActionService.GetActions<Alarm>();
                IEnumerable<string> chHoursStrings = alarms.Select(r => r.Name);
                foreach (string hStr in chHoursStrings)
                {
                    ScheduledActionService.Remove(hStr);
                }

                // Reminders are removed the same way as the alarms above.
                reminders = ScheduledActionService.GetActions<Reminder>();
                IEnumerable<string> rHoursStrings = reminders.Select(r => r.Name);
                foreach (string hStr in rHoursStrings)
                {
                    ScheduledActionService.Remove(hStr);
                }
            MessageBox.Show(AppResources.База_данных_перезагружена);
            }
        }

        /// <summary>
        /// Decides once, in the static constructor, whether the device counts as low-memory. The
        /// constructor and button9_Click use this to hide and skip the live tile feature.
        /// </summary>
        public static class LowMemoryHelper
        {
            public static bool IsLowMemDevice { get; set; }

            static LowMemoryHelper()
            {
                try
                {
                    // ApplicationWorkingSetLimit is the per-application memory limit in bytes,
                    // read through DeviceExtendedProperties.
                    long limit = (long)DeviceExtendedProperties.GetValue("ApplicationWorkingSetLimit");
                    // The threshold is 99 MiB minus 9 MiB, which is 90 MiB (94,371,840 bytes). Any
                    // lower limit marks the device as low-memory.
                    if (limit < (99 * 1024 * 1024) - (9 * 1024 * 1024))
                    {
                        IsLowMemDevice = true;
                    }
                    else
                    {
                        IsLowMemDevice = false;
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // When the property cannot be read and ArgumentOutOfRangeException is thrown,
                    // the device is treated as not low-memory.
                    IsLowMemDevice = false;
                }
            }
        }
    }
}
