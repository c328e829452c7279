using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.Windows.Resources;
using System.Windows.Threading;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using System.Globalization;



namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        #region Переменные
        // Создание файлов данных приложения //
        //=====================================================================================================================//
        #region Переменные XML файлов
        //= GRAFIK =//
        XDocument GrafikiFail;
        XElement newGrafik;
        //= SHABLON =//
        XDocument ShabloniFail;
        XElement newShablon;
        //= SMENSCHIKI =//
        XDocument SmenschikiFail;
        //= NASTROIKI =//
        XDocument NastroikiFail;
        #endregion
        //=====================================================================================================================//

        AppSettings settings = new AppSettings();

        #region Переменные для расчетов
        int NomDay;        //=== номер дня по шаблону ===//
        int KolDnei;       //=== полное количество дней в шаблоне ===//
        int KolBrigad;     //=== полное количество бригад в шаблоне ===//
        int KolSmen;       //=== полное количество смен в шаблоне ===//
        int DenPoShablonu; //=== 1 день по шаблону ===//
        int Brigada;       //=== номер бригады в выбранном шаблоне ===//
        int VichodnoiDenPoShablonu;                        //=== возвращаемое значение проверки даты по шаблону ===//
        int VichodnieDniNedelniePoisk;                     //=== для методов - поиск выходных дней ===//
        int PrazdnichniiVichodnoiSegodnia;                 //=== был ли праздничный выходной в этот день ===//
        int PrazdnichniiRabochiiSegodnia;                  //=== был ли праздничный рабочий в этот день ===//
        int PredPrazdnichniiSegodnia;                      //=== был ли предпраздничный в этот день ===//
        int PrazdnichniiSegodnia;                          //=== был ли праздничный день в этот день ===//
        string Otschet;                                    //=== отсчет по конкретному шаблону ===//
        bool VichodnoiSegodnia;                            //=== был ли выходной сегодня или нет ===//
        bool ZaprosNePustoi;                               //=== был ли выбран хоть какой-то шаблон или нет ===//
        /// <summary>
        /// Starts false so a day counts as having a shift transfer only after one is found for it.
        /// </summary>
        bool OsobiiDen = false;                            //=== был ли в этот день перенос смен ===//
        bool ZaprosZametkiNePustoi;                        //=== были ли найдены заметки или нет ===//
        #endregion

        #region Массивы для смен
        int[] SmenaNomer;                          //=== массив: номер смены в шаблоне ===//
        string[] SmenaNazvanieM;                   //=== массив: полное название смены
        string SmenaNazvanie;                      //=== название смены (7 ЧАСОВ УЧ. УЧ.F.)
        string[] SmenaKratkoeM;                    //=== массив: короткое название смены
        string SmenaKratkoe;                       //=== короткое название смены (У, Н)
        DateTime[] SmenaNachaloM;                  //=== массив: начало смены
        DateTime[] SmenaKonetsM;                   //=== массив: конец смены
        DateTime SmenaNachalo;                     //=== время начала смены
        DateTime SmenaKonets;                      //=== время конца смены
        string[] SmenaNachaloGalochkaM;            //=== массив: начало смены с галочкой
        string[] SmenaKonetsGalochkaM;             //=== массив: конец смены с галочкой
        string SmenaNachaloGalochka;               //=== начало смены с галочкой
        string SmenaKonetsGalochka;                //=== конец смены с галочкой
        #endregion
        #region Массивы для переноса смен
        string[] OsobieDenDenM;                    //=== массив: выпавшие перенесенные дни
        string[] OsobieDenSmenaNomerM;             //=== массив: смена перенесенного дня
        DateTime[] OsobieDenSmenaNachaloM;         //=== массив: начало смены перенесенного дня 
        DateTime[] OsobieDenSmenaKonetsM;          //=== массив: конец смены перенесенного дня
        string[] OsobieDenSmenaNachaloGalochkaM;   //=== массив: начало смены перенесенного дня с галочкой
        string[] OsobieDenSmenaKonetsGalochkaM;    //=== массив: конец смены перенесенного дня с галочкой
        #endregion
        #region Массивы для бригад
        int[] BrigadaNomer;                        //=== массив: номер бригады в шаблоне ===//
        string[] BrigadaNazvanie;                  //=== массив: название бригады ===//
        string BrigadaNazvanieZapros = "";         //=== название вводимой другой бригады ===//
        #endregion
        #region Массивы для свойств
        string Nazvanie = "";                      //=== название свойства графика ===//    
        string Opisanie = "";                      //=== описание свойства графика ===//  
        string Tip = "";                           //=== тип свойства графика (Начало, Конец) ===//
        string Massiv = "";                        //=== массив свойств (MainLineChartMassiv,...) ===//
        #endregion

        #region Массивы для цветов смен
        int[] SmenaSvet;                           //=== массив: номер смены для раскраски ячеек календаря ===//
        /// <summary>
        /// The three arrays are read together by index as red, green and blue of one colour, so
        /// they must keep the same length and order; ten entries give ten distinct shift colours.
        /// </summary>
        int[] SmenaSvetR = { 255, 128,   0,   0, 165, 255, 255,   0, 255,   0 };
        int[] SmenaSvetG = {   0,   0, 128, 255,  42, 192, 165,   0,   0, 128 };
        int[] SmenaSvetB = { 255, 128, 128,   0,  42, 203,   0, 255,   0,   0 };
        int SmenaSvetRed;
        int SmenaSvetGreen;
        int SmenaSvetBlue;
        #endregion
        #region Массивы выходных дней
        int[] VichodnieDniNedelnie;                // выходные дни недели
        DateTime[] DayVichodnie;                   // выбранные выходные дни
        DateTime[] DayPrazdnichnie;                // выбранные праздники
        DateTime[] DayRabochii;                    // выбранные рабочие дни
        #endregion

        /// <summary>
        /// Two-dimensional table used in the Three Pairs rota and auto-rotation calculations.
        /// </summary>
        int[,] TriGada;                            // массив для расчета Три Пары График и Авторотации

        #region Переменные для создания кнопок
        /// <summary>
        /// Row heights and cell width are in pixels and set the size of the buttons built for each
        /// page; changing them changes how many rows fit on screen.
        /// </summary>
        int VisotaStrokKalendar = 45;              // высота каждой строки на странице Календаря
        int VisotaStrokGrafik = 39;                // высота каждой строки на странице Графика
        int VisotaStrokSravnenie = 32;             // высота каждой строки на странице Сравнения
        int ShirinaIacheikiKalendar = 55;          // ширина каждой ячейки на странице Календаря
        int VisotaShapki = 30;                     // высота шапки panel
        #endregion

        #region Количество нажатий для переключателей кол-ва дней
        /// <summary>
        /// Each page keeps its own press count and remainder for its day-count switch, so switching
        /// on one page does not affect the others.
        /// </summary>
        int SchetchikNazatiiKalendar = 0;
        int SchetchikNazatiiKalendarOstatok = 0;
        int SchetchikNazatiiGrafik = 0;
        int SchetchikNazatiiGrafikOstatok = 0;
        int SchetchikNazatiiSravnenie = 0;
        int SchetchikNazatiiSravnenieOstatok = 0;
        #endregion

        #region Переменные для страниц
        public string SmenschikilistPickerObnovlenieUdalenie { get; set; }    // выбранный смен. выбранный в Обновление/Удаление
        public string SmenschikilistPickerObnovlenie { get; set; }            // выбранный смен. выбранной в Обновление
        public string GrafikilistPickerObnovlenieUdalenie { get; set; }       // выбранный графиков выбранной в Обновление/Удаление
        public string GrafikilistPickerObnovlenie { get; set; }               // выбранный графиков выбранной в Обновление
        public string PublicVibranniiSmenschik { get; set; }                  // выбранный смен. для выбранного графика
        public string PublicVibranniiGrafik { get; set; }                     // выбранный графиков для просмотра
        public string NastroikiFonObnovlenie { get; set; }                    // выбранный фон приложения
        public string NastroikiLocalObnovlenie { get; set; }                  // выбранный язык приложения
        public string ResetBaza { get; set; }                                 // сброс базы данных до начальных значений
        bool WhiteTheme;                                                      // тема Темная - White
        string KalendarDataTag = "";
        #endregion

        #region Переменные для расчета смен по времени и графического отображения календаря
        string[] DniNedeli = new string[] { AppResources.ПН, AppResources.ВТ, AppResources.СР, AppResources.ЧТ, AppResources.ПТ, AppResources.СБ, AppResources.ВС }; // дни недели
        /// <summary>
        /// The current culture is rebuilt by name to get a separate DateTimeFormatInfo; my_en_US
        /// fixes English formatting where a stable, culture-independent text is needed.
        /// </summary>
        System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
        System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
        /// <summary>
        /// All three views start on today's date at midnight and move independently of each other.
        /// </summary>
        DateTime VremiaKalendar = System.DateTime.Now.Date;           // выбранный период на календаре
        DateTime VremiaGrafik = System.DateTime.Now.Date;             // выбранный период графика для детального расчета    
        DateTime VremiaSravnenie = System.DateTime.Now.Date;          // выбранный период графика для просмотра
        /// <summary>
        /// Starts empty so the comparison has no coworkers until some are chosen, and loops over it
        /// do nothing at first.
        /// </summary>
        string[] SmenschikiSravnenie = new string[] { };              // выбранные сменщики для сравнения
        #endregion

        #region Переменные для напоминаний
        /// <summary>
        /// Starts true, so scheduled background agents are treated as allowed until something sets
        /// it otherwise.
        /// </summary>
        public bool agentsAreEnabled = true;
        #endregion

        /// <summary>
        /// Read once when the page is built, so a theme change while the page is alive is not
        /// picked up until the page is created again.
        /// </summary>
        Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];

        /// <summary>
        /// Set only when the data files were created on this launch, marking the very first start.
        /// </summary>
        bool PerviiZapusk;
        #endregion

        #region Список напоминаний и будильников
        IEnumerable<Reminder> reminders;
        IEnumerable<Alarm> alarms;
        #endregion

        #region Переменные для заметок
        DateTime[] ZametkiNachaloM;
        string[] ZametkiTitleM;
        string[] ZametkiContentM;
        #endregion

        public MainPage()
        {
            InitializeComponent();

            // PhoneDarkThemeVisibility is Visible under the dark theme, so this branch keeps the
            // light-coloured stock button images and uses the user's chosen background picture.
            if (darkBackgroundVisibility == Visibility.Visible)
            {

                WhiteTheme = false;
                ImageBrush FonImage = new ImageBrush();
                // FonSetting is used as a relative path into the app package; a value that names
                // no file leaves the panorama without an image rather than failing here.
                FonImage.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                MainPanorama.Background = FonImage;
                
            }
            else
            {
                
                
                // Under the light theme the background picture is replaced and every button and
                // icon is switched to the black image set, so they stay readable on a light page.
                WhiteTheme = true;

                ImageBrush ImageBrush2 = new ImageBrush();
                // An empty relative URI gives a brush with no picture, so the panorama shows no
                // background image in the light theme regardless of FonSetting.
                ImageBrush2.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                MainPanorama.Background = ImageBrush2;

                ImageBrush Nazad = new ImageBrush();
                Nazad.ImageSource = new BitmapImage(new Uri("/Images/black/Nazad.png", UriKind.Relative));
                button1.Background = Nazad;
                button3.Background = Nazad;
                button5.Background = Nazad;

                ImageBrush Vpered = new ImageBrush();
                Vpered.ImageSource = new BitmapImage(new Uri("/Images/black/Vpered.png", UriKind.Relative));
                button2.Background = Vpered;
                button4.Background = Vpered;
                button6.Background = Vpered;

                ImageBrush Vvod = new ImageBrush();
                Vvod.ImageSource = new BitmapImage(new Uri("/Images/black/Vvod.png", UriKind.Relative));
                button7.Background = Vvod;

                ImageBrush Obnovit = new ImageBrush();
                Obnovit.ImageSource = new BitmapImage(new Uri("/Images/black/Obnovit.png", UriKind.Relative));
                button8.Background = Obnovit;
                //==============================//

                Image1.Source = new BitmapImage(new Uri("/Images/black/flag.png", UriKind.Relative));
                Image2.Source = new BitmapImage(new Uri("/Images/black/shuffle.png", UriKind.Relative));
                Image3.Source = new BitmapImage(new Uri("/Images/black/clock.png", UriKind.Relative));
                Image4.Source = new BitmapImage(new Uri("/Images/black/Notes.png", UriKind.Relative));
                Image5.Source = new BitmapImage(new Uri("/Images/black/people31.png", UriKind.Relative));
                Image6.Source = new BitmapImage(new Uri("/Images/black/DNDN.png", UriKind.Relative));
                Image7.Source = new BitmapImage(new Uri("/Images/black/1235.png", UriKind.Relative));
                Image8.Source = new BitmapImage(new Uri("/Images/black/Hand.png", UriKind.Relative));
                Image9.Source = new BitmapImage(new Uri("/Images/black/present.png", UriKind.Relative));

                Image11.Source = new BitmapImage(new Uri("/Images/black/Settings.png", UriKind.Relative));
                Image12.Source = new BitmapImage(new Uri("/Images/black/Spravka.png", UriKind.Relative));
                Image13.Source = new BitmapImage(new Uri("/Images/black/Informasia.png", UriKind.Relative));

                Image14.Source = new BitmapImage(new Uri("/Images/black/OtpravitBlack.png", UriKind.Relative));

            }

            // таймер для обновления плиток //
            DispatcherTimer myTimer2 = new DispatcherTimer();
            // The timer runs for the life of the page and is never stopped here, so every ten
            // seconds OnTimerTick fires on the UI thread; raising the interval slows tile refresh,
            // lowering it adds UI-thread work.
            myTimer2.Interval = TimeSpan.FromSeconds(10);
            myTimer2.Tick += new EventHandler(OnTimerTick);
            myTimer2.Start();


            // PassSetting is zero only before the first constructor run ever completes, so the XML
            // data files are created once; it is incremented on every launch, so any later start
            // skips creation and relies on the files already in isolated storage.
            if (settings.PassSetting == 0)
            {
                SozdanieFailovXML();
                PerviiZapusk = true;
            }
            // The counter is bumped after the check, not before, so the first launch sees zero;
            // moving this above the check would skip file creation entirely.
            settings.PassSetting++;



            // Files must be loaded before the background, date pickers and list pickers below,
            // because those read rotas and coworkers from the loaded documents.
            GrafikiFailSmenschikiFail();

            ObnovlenieBackground();

            // инициализация значения когда только запустили окно //
            datePicker1.Value = VremiaKalendar;
            datePicker2.Value = VremiaGrafik;
            // ValueStringFormat is set to an already formatted date, so the picker shows this
            // fixed text, in the current culture's month names, until the value and format are set
            // again.
            datePicker2.ValueStringFormat = VremiaGrafik.ToString("dd MMMM yyyy", myDTFI);
            datePicker3.Value = VremiaSravnenie;
            datePicker3.ValueStringFormat = VremiaSravnenie.ToString("dd MMMM yyyy", myDTFI);

            // начальная загрузка List Picker //
            ZagruzkalistPicker1_3();

            // устанавливаем выбранный графики в Листы
            if (settings.SmenschikOsnovnoiSetting != null)
            { listPicker1.SelectedItem = settings.SmenschikOsnovnoiSetting; listPicker3.SelectedItem = settings.SmenschikOsnovnoiSetting; }

            // The second list picker is loaded only after the selection is restored on pickers one
            // and three, keeping its order after them.
            ZagruzkalistPicker2();

        }
    }
}
