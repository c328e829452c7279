/*
 * Lets the user keep hand-made working, non-working and holiday marks on their own schedules, and
 * merge a yearly calendar downloaded from a server into one schedule. The schedules live in
 * Grafiki.Xml in isolated storage. Each step of an action opens the file, loads it into the shared
 * GrafikiFail field, changes it, and saves it by recreating the file. After a change,
 * Smenschiki.Xml is read to see whether the main shift worker uses that schedule, and the changed
 * names are handed to MainPage or Master on leaving. ZagruzkaListBox1 rebuilds the visible list
 * and also refreshes VichodnieDniNedelnie and PerevodVremiaSozdania, which the handlers read
 * later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Resources;
using Microsoft.Phone.Info;
using System.Net;
using System.IO;
using System.Globalization;

namespace Сменщик
{
    public partial class Prazdniki : PhoneApplicationPage
    {
        /// <summary>
        /// Date format of the phone's current culture. It is used for every date shown to the user,
        /// so "dd MMMM yyyy" prints month names in the phone's language.
        /// </summary>
        System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
        /// <summary>
        /// Fixed en-US format used when writing dates into the XML and when parsing downloaded
        /// dates, so the stored text reads the same whatever the phone's culture.
        /// </summary>
        System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
        /// <summary>
        /// Supplies the background image path, app bar opacity, server base address (SaitSetting)
        /// and the main shift worker's name (SmenschikOsnovnoiSetting).
        /// </summary>
        AppSettings settings = new AppSettings();
        /// <summary>
        /// Taken from the theme resources. Visible means the phone is in the dark theme.
        /// </summary>
        Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];
        /// <summary>
        /// Shared document reloaded from storage at the start of almost every step. The save steps
        /// write whatever this field holds, so each save writes the document loaded and changed in
        /// the step just before it.
        /// </summary>
        XDocument GrafikiFail;
        /// <summary>
        /// Only read on this page, to look up the Perevod entries of shift workers.
        /// </summary>
        XDocument SmenschikiFail;
        /// <summary>
        /// Scratch element. It is rebuilt before every Add, so no element is attached to two
        /// parents.
        /// </summary>
        XElement newDay;
        /// <summary>
        /// Name of the schedule last changed on this page. It stays null until the first save and
        /// is passed out in OnNavigatedFrom.
        /// </summary>
        string GrafikiObnovlenie;
        /// <summary>
        /// Shift worker to refresh on the next page. It is set either to the main shift worker or
        /// to ViborPrazdnik, and it stays null if neither applies.
        /// </summary>
        string SmenschikiObnovlenie;
        /// <summary>
        /// Value of the "name" query parameter, set in OnNavigatedTo.
        /// </summary>
        string ViborPrazdnik;
        /// <summary>
        /// Dates behind the visible listBox1 items, rebuilt by ZagruzkaListBox1 and read by Udalit.
        /// </summary>
        DateTime[] PerevodVremiaSozdania;
        /// <summary>
        /// Weekly days off of the selected schedule as DayOfWeek numbers, or null when it has none.
        /// ZagruzkaListBox1 refreshes it whenever the list is rebuilt.
        /// </summary>
        int[] VichodnieDniNedelnie;
        /// <summary>
        /// Set only in HttpsCompleted, after a calendar merge, and handed to Master on leaving.
        /// </summary>
        string SmenschikiObnovlenieUdalenie;
        /// <summary>
        /// Builds the pickers, background and app bar. Strana and StranaKod are field initializers,
        /// so they are already filled when this body runs.
        /// </summary>
        public Prazdniki()
        {
            // Must run first, because everything below uses controls declared in XAML.
            InitializeComponent();
            // StackPanel2 holds the calendar download controls. It stays hidden until ZagruzkaXML
            // swaps it with StackPanel1.
            StackPanel2.Visibility = Visibility.Collapsed;
            // Fills the schedule picker before anything reads listPicker1.SelectedIndex. With no
            // schedules the index stays -1, and every action shows the "no schedules" message.
            ZagruzkalistPicker1();
            // Countries are added in the order of Strana. Because of that,
            // listPicker2.SelectedIndex can index StranaKod directly in Button1_Click.
            for (int i = 0; i <= Strana.Length - 1; i++)
            {
                listPicker2.Items.Add(Strana[i]);
            }

            // The year choices run from 2012 to next year. For example, in 2014 the list is 2012,
            // 2013, 2014, 2015.
            for (int i = 2012; i <= DateTime.Now.Year + 1; i++)
            {
                // Years are added as boxed int values. HttpsCompleted relies on this when it casts
                // listPicker3.SelectedItem back with (int).
                listPicker3.Items.Add(i);
            }
            // The background image is used only in the dark theme. The light theme gets a brush
            // with an empty relative address.
            if (darkBackgroundVisibility == Visibility.Visible)
            {
                // The image path comes from settings.FonSetting. Stretch.None draws it at its own
                // size instead of filling the page.
                ImageBrush myBrush1 = new ImageBrush();
                myBrush1.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                myBrush1.Stretch = Stretch.None;
                LayoutRoot.Background = myBrush1;
            }
            else
            {
                ImageBrush myBrush2 = new ImageBrush();
                myBrush2.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                myBrush2.Stretch = Stretch.None;
                LayoutRoot.Background = myBrush2;
            }
            // The app bar is built in code because the button texts come from AppResources.
            ApplicationBar = new ApplicationBar();
            // The bar is shown again after the download panel is closed in Button1_Click, because
            // ZagruzkaXML hides it.
            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = true;
            // Opacity comes from the user's settings, so the bar matches the other pages.
            ApplicationBar.Opacity = settings.AppBarOpacitySetting;
            // Icon paths are relative to the application package.
            ApplicationBarIconButton button1 = new ApplicationBarIconButton(new Uri("/Images/Rabochii.png", UriKind.Relative));
            button1.Text = AppResources.рабочий;
            button1.Click += new EventHandler(Rabochii);
            ApplicationBarIconButton button2 = new ApplicationBarIconButton(new Uri("/Images/Vichodnoi.png", UriKind.Relative));
            button2.Text = AppResources.нерабочий;
            button2.Click += new EventHandler(Vichodnoi);
            ApplicationBarIconButton button3 = new ApplicationBarIconButton(new Uri("/Images/Prazdnik.png", UriKind.Relative));
            button3.Text = AppResources.праздник;
            button3.Click += new EventHandler(Prazdnik);
            ApplicationBarIconButton button4 = new ApplicationBarIconButton(new Uri("/Images/Udalit.png", UriKind.Relative));
            button4.Text = AppResources.удалить;
            button4.Click += new EventHandler(Udalit);
            // The two menu items open the download panel and the help page.
            ApplicationBarMenuItem menuItem1 = new ApplicationBarMenuItem();
            menuItem1.Text = AppResources.загрузить_производ_календарь;
            menuItem1.Click += new EventHandler(ZagruzkaXML);
            ApplicationBarMenuItem menuItem2 = new ApplicationBarMenuItem();
            menuItem2.Text = AppResources.справка;
            menuItem2.Click += new EventHandler(Spravka);
            // Buttons appear in the order they are added: working day, non-working day, holiday,
            // delete.
            ApplicationBar.Buttons.Add(button1);
            ApplicationBar.Buttons.Add(button2);
            ApplicationBar.Buttons.Add(button3);
            ApplicationBar.Buttons.Add(button4);
            ApplicationBar.MenuItems.Add(menuItem1);
            ApplicationBar.MenuItems.Add(menuItem2);
        }
        public string SmenschikOsnovnoilistPickerObnovlenie2
        {
            get;
            set;
        }
        /// <summary>
        /// Marks the picked date as a working day ("R"). The date must not be before the schedule
        /// start, and it must fall on one of the schedule's weekly days off, when it has any. An
        /// existing entry for that date is removed first, after confirmation.
        /// </summary>
        private void Rabochii(object sender, EventArgs e)
        {
            // With no schedules in listPicker1 there is nothing to mark, so the action stops here
            // before any file is opened.
            if (listPicker1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.У_вас_нет_графиков, AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }
            // This first block only reads the schedule start date. The file is opened again for
            // each later step.
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Open fails when Grafiki.Xml does not exist. The stream is disposed by
                // hand, because the using statement only disposes the store.
                IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                GrafikiFail = XDocument.Load(GrafikiFailIs);
                // Starts at GrafikNazvanie and projects the parent's GrafikOtschet. The same three
                // filters select the schedule in every query on this page.
                var Grafiki =
                from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                where (string)c.Parent.Element("GrafikTip") != "O"
                where (string)c.Parent.Element("GrafikSvoi") == "Y"
                where (string)c.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                select new
                {
                    ZaprosOtschet = c.Parent.Element("GrafikOtschet"),
                };
                // When no schedule matches, the start-date check is skipped and the method goes on
                // to ask for confirmation.
                if (Grafiki.Count() != 0)
                {
                    var Zapros = Grafiki.First();
                    // GrafikOtschet is the schedule start date. Marks before it are refused,
                    // because the schedule is not tracked there.
                    if ((DateTime)Zapros.ZaprosOtschet > datePicker1.Value.Value.Date)
                    {
                        // The message names both dates in the phone's format so the user sees why
                        // the mark was refused.
                        MessageBox.Show(AppResources.Дата_начала_отслеживания_графика_ + "\n" + ((DateTime)Zapros.ZaprosOtschet).ToString("dd MMMM yyyy", myDTFI) + "\n" + AppResources.больше_даты_рабочего_дня + "\n" + datePicker1.Value.Value.Date.ToString("dd MMMM yyyy", myDTFI));
                        // The stream is closed before the early return, because the using block
                        // would not close it.
                        GrafikiFailIs.Dispose(); return;
                    }
                }
                GrafikiFailIs.Dispose();
            }
            // From here on, datePicker1.Value.Value assumes the picker has a date. The toolkit
            // DatePicker defaults to today.
            var result = MessageBox.Show(AppResources.Добавить_рабочий_день + " " + datePicker1.Value.Value.Date.ToString("dd MMMM yyyy", myDTFI), AppResources.Подтвердите, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                // Records that the user agreed to replace an existing entry for the same date.
                bool zamenitDen = false;
                using (IsolatedStorageFile isolatedStorage1 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Reloaded so the search for an existing entry sees the file as last saved.
                    IsolatedStorageFileStream GrafikiFailIs1 = isolatedStorage1.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs1);
                    // A deferred query over every Day of the schedule, in all three lists, whose
                    // DayData equals the picked date. Count and First below each run it again.
                    IEnumerable<XElement> Grafiki11 =
                        from c in GrafikiFail.Descendants("Day")
                        where (string)c.Parent.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        where (DateTime)c.Element("DayData") == datePicker1.Value.Value.Date
                        select c;
                    var Grafiki1 =
                        from c in Grafiki11
                        select new
                        {
                            ZaprosDayVremiaSozdania = c.Element("DayVremiaSozdania"),
                            ZaprosDayData = c.Element("DayData"),
                            ZaprosDayTip = c.Element("DayTip"),
                        };
                    // At most one existing entry per date is expected. Only the first is shown,
                    // but the removal below deletes all entries for the date.
                    if (Grafiki1.Count() != 0)
                    {
                        // First gives the earliest matching entry in document order, so with a "V"
                        // and a "PV" on one date the message names the one stored first.
                        var Zapros1 = Grafiki1.First();
                        string udalitDen = "";
                        // Maps the stored type code to a readable label for the confirmation text.
                        // Other codes leave the label blank.
                        if (Zapros1.ZaprosDayTip.Value == "R")
                        {
                            udalitDen = AppResources.рабочий_день;
                        }
                        else if (Zapros1.ZaprosDayTip.Value == "V")
                        {
                            udalitDen = AppResources.нерабочий_день;
                        }
                        else if (Zapros1.ZaprosDayTip.Value == "PV")
                        {
                            udalitDen = AppResources.праздничный_день;
                        }
                        // Shows the old entry's type, date and creation time so the user knows
                        // what would be lost.
                        var result1 = MessageBox.Show(AppResources.Удалить_ранее_созданный + " " + udalitDen + " " + ((DateTime)Zapros1.ZaprosDayData).ToString("dd MMMM yyyy", myDTFI) + "\n" + AppResources.Создан + " - " + ((DateTime)Zapros1.ZaprosDayVremiaSozdania).ToString("dd MMMM yyyy HH:mm", myDTFI) + ".", AppResources.Подтвердите, MessageBoxButton.OKCancel);
                        if (result1 == MessageBoxResult.OK)
                        {
                            zamenitDen = true;
                        }
                        else if (result1 == MessageBoxResult.Cancel)
                        {
                            // Cancelling the replacement aborts the whole operation, so the date
                            // is never marked twice.
                            GrafikiFailIs1.Dispose(); return;
                        }
                    }
                    GrafikiFailIs1.Dispose();
                }
                // Only an agreed replacement touches the file here. Without an existing entry the
                // method goes straight to the weekday check.
                if (zamenitDen)
                {
                    using (IsolatedStorageFile isolatedStorage2 = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // Loaded again because the old entries are removed from this fresh copy
                        // and then saved.
                        IsolatedStorageFileStream GrafikiFailIs2 = isolatedStorage2.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                        GrafikiFail = XDocument.Load(GrafikiFailIs2);
                        IEnumerable<XElement> Grafiki2 =
                           from c in GrafikiFail.Descendants("Day")
                           where (string)c.Parent.Parent.Element("GrafikTip") != "O"
                           where (string)c.Parent.Parent.Element("GrafikSvoi") == "Y"
                           where (string)c.Parent.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                           where (DateTime)c.Element("DayData") == datePicker1.Value.Value.Date
                           select c;
                        // The removal is saved at once, before the weekday check below. If that
                        // check then refuses the date, the old entry is still gone.
                        Grafiki2.Remove();
                        GrafikiFailIs2.Dispose();
                    }
                    using (IsolatedStorageFile isolatedStorage3 = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // FileMode.Create truncates the file, so the whole document is written
                        // anew.
                        IsolatedStorageFileStream GrafikiFailIs3 = isolatedStorage3.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write);
                        GrafikiFail.Save(GrafikiFailIs3);
                        GrafikiFailIs3.Dispose();
                    }
                    // Refreshes the list right after the removal. This also recomputes
                    // VichodnieDniNedelnie for the same schedule just before the check below uses
                    // it.
                    ZagruzkaListBox1();
                }
                // A working-day mark only makes sense on a weekly day off. Marking a date that is
                // already a working weekday is refused.
                if (VichodnieDniNedelnie != null)
                {
                    bool prinadlejitVichodnim = false;
                    for (int i = 0; i < VichodnieDniNedelnie.Length; i++)
                    {
                        // DayOfWeek is cast to 0 for Sunday through 6 for Saturday. For example,
                        // with weekly days off {6, 0}, a Saturday gives 6 and is accepted, while a
                        // Wednesday gives 3 and is refused.
                        if ((int)datePicker1.Value.Value.Date.DayOfWeek == VichodnieDniNedelnie[i])
                        {
                            prinadlejitVichodnim = true;
                        }
                    }
                    if (!prinadlejitVichodnim)
                    {
                        MessageBox.Show(datePicker1.Value.Value.Date.ToString("dd MMMM yyyy", myDTFI) + " " + AppResources.является_рабочим_днём_недели, AppResources.Ошибка, MessageBoxButton.OK);
                        return;
                    }
                }
                // Reloaded so the new entry is added to the document as saved after any removal.
                using (IsolatedStorageFile isolatedStorage4 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs4 = isolatedStorage4.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs4);
                    // Selects the Grafik element itself, so the new Day can be added under its
                    // DaysRabochii child.
                    IEnumerable<XElement> Grafiki4 =
                        from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                        where (string)c.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        select c.Parent;
                    // Dates are written with the en-US format so the stored text does not depend
                    // on the phone's culture. The entries are read back with the (DateTime) cast.
                    newDay = new XElement("Day",
                        new XElement("DayVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                        new XElement("DayData", datePicker1.Value.Value.Date.ToString(my_en_US)),
                        new XElement("DayTip", "R"));
                    // Single requires exactly one matching schedule, and the schedule must already
                    // have a DaysRabochii element to hold the new day.
                    Grafiki4.Single().Element("DaysRabochii").Add(newDay);
                    GrafikiFailIs4.Dispose();
                }
                // Writes the document that now contains the new "R" entry.
                using (IsolatedStorageFile isolatedStorage5 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs5 = isolatedStorage5.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write);
                    GrafikiFail.Save(GrafikiFailIs5);
                    GrafikiFailIs5.Dispose();
                    // Reported to MainPage or Master on leaving, so they reload this schedule.
                    GrafikiObnovlenie = listPicker1.SelectedItem.ToString();
                }
                // The shift worker file is read only to decide whether the main shift worker must
                // be refreshed.
                using (IsolatedStorageFile isolatedStorage6 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream SmenschikiFailIs6 = isolatedStorage6.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                    SmenschikiFail = XDocument.Load(SmenschikiFailIs6);
                    IEnumerable<XElement> Smenschiki6 =
                         from c in SmenschikiFail.Descendants("Perevod").Elements("PerevodGrafikNazvanie")
                         where c.Value == listPicker1.SelectedItem.ToString()
                         where c.Parent.Parent.Parent.Element("SmenschikNazvanie").Value == settings.SmenschikOsnovnoiSetting
                         select c.Parent;
                    // Count() runs the query again. The flag is set only when the main shift
                    // worker uses this schedule.
                    if (Smenschiki6.Count() != 0)
                    {
                        SmenschikiObnovlenie = settings.SmenschikOsnovnoiSetting;
                    }
                    SmenschikiFailIs6.Dispose();
                }
                // The success message is shown before the list is rebuilt.
                MessageBox.Show(AppResources.Сохранили);
                // Rebuilds the list so the new entry appears, newest date first.
                ZagruzkaListBox1();
            }
        }
        /// <summary>
        /// Marks the picked date as a non-working day ("V"). The rules mirror Rabochii, except that
        /// the date must not fall on a weekly day off.
        /// </summary>
        private void Vichodnoi(object sender, EventArgs e)
        {
            // Same guard as in Rabochii. Without a selected schedule no file is opened.
            if (listPicker1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.У_вас_нет_графиков, AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }
            // As in Rabochii, this block only checks the schedule start date against the picked
            // date.
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                GrafikiFail = XDocument.Load(GrafikiFailIs);
                var Grafiki =
                from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                where (string)c.Parent.Element("GrafikTip") != "O"
                where (string)c.Parent.Element("GrafikSvoi") == "Y"
                where (string)c.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                select new
                {
                    ZaprosOtschet = c.Parent.Element("GrafikOtschet"),
                };
                if (Grafiki.Count() != 0)
                {
                    var Zapros = Grafiki.First();
                    // A date before GrafikOtschet is refused. For example, a start date of 10
                    // March refuses a mark on 9 March but accepts 10 March, because only a
                    // strictly later start date blocks it.
                    if ((DateTime)Zapros.ZaprosOtschet > datePicker1.Value.Value.Date)
                    {
                        MessageBox.Show(AppResources.Дата_начала_отслеживания_графика_ + "\n" + ((DateTime)Zapros.ZaprosOtschet).ToString("dd MMMM yyyy", myDTFI) + "\n" + AppResources.больше_даты_нерабочего_дня + "\n" + datePicker1.Value.Value.Date.ToString("dd MMMM yyyy", myDTFI));
                        GrafikiFailIs.Dispose(); return;
                    }
                }
                GrafikiFailIs.Dispose();
            }
            // The rest of the method runs only after the user confirms.
            var result = MessageBox.Show(AppResources.Добавить_нерабочий_день + " " + datePicker1.Value.Value.Date.ToString("dd MMMM yyyy", myDTFI), AppResources.Подтвердите, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                bool zamenitDen = false;
                using (IsolatedStorageFile isolatedStorage1 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Looks for any existing entry on the picked date, of any type, in the
                    // selected schedule.
                    IsolatedStorageFileStream GrafikiFailIs1 = isolatedStorage1.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs1);
                    IEnumerable<XElement> Grafiki11 =
                        from c in GrafikiFail.Descendants("Day")
                        where (string)c.Parent.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        where (DateTime)c.Element("DayData") == datePicker1.Value.Value.Date
                        select c;
                    var Grafiki1 =
                        from c in Grafiki11
                        select new
                        {
                            ZaprosDayVremiaSozdania = c.Element("DayVremiaSozdania"),
                            ZaprosDayData = c.Element("DayData"),
                            ZaprosDayTip = c.Element("DayTip"),
                        };
                    // At most the first match is described to the user, but an agreed replacement
                    // removes every entry on that date.
                    if (Grafiki1.Count() != 0)
                    {
                        var Zapros1 = Grafiki1.First();
                        string udalitDen = "";
                        if (Zapros1.ZaprosDayTip.Value == "R")
                        {
                            udalitDen = AppResources.рабочий_день;
                        }
                        else if (Zapros1.ZaprosDayTip.Value == "V")
                        {
                            udalitDen = AppResources.нерабочий_день;
                        }
                        else if (Zapros1.ZaprosDayTip.Value == "PV")
                        {
                            udalitDen = AppResources.праздничный_день;
                        }
                        var result1 = MessageBox.Show(AppResources.Удалить_ранее_созданный + " " + udalitDen + " " + ((DateTime)Zapros1.ZaprosDayData).ToString("dd MMMM yyyy", myDTFI) + "\n" + AppResources.Создан + " - " + ((DateTime)Zapros1.ZaprosDayVremiaSozdania).ToString("dd MMMM yyyy HH:mm", myDTFI) + ".", AppResources.Подтвердите, MessageBoxButton.OKCancel);
                        if (result1 == MessageBoxResult.OK)
                        {
                            zamenitDen = true;
                        }
                        else if (result1 == MessageBoxResult.Cancel)
                        {
                            // Cancelling the replacement leaves the file untouched and stops the
                            // method.
                            GrafikiFailIs1.Dispose(); return;
                        }
                    }
                    GrafikiFailIs1.Dispose();
                }
                // The removal is saved before the weekday check, just as in Rabochii.
                if (zamenitDen)
                {
                    using (IsolatedStorageFile isolatedStorage2 = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        IsolatedStorageFileStream GrafikiFailIs2 = isolatedStorage2.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                        GrafikiFail = XDocument.Load(GrafikiFailIs2);
                        IEnumerable<XElement> Grafiki2 =
                           from c in GrafikiFail.Descendants("Day")
                           where (string)c.Parent.Parent.Element("GrafikTip") != "O"
                           where (string)c.Parent.Parent.Element("GrafikSvoi") == "Y"
                           where (string)c.Parent.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                           where (DateTime)c.Element("DayData") == datePicker1.Value.Value.Date
                           select c;
                        Grafiki2.Remove();
                        GrafikiFailIs2.Dispose();
                    }
                    using (IsolatedStorageFile isolatedStorage3 = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        IsolatedStorageFileStream GrafikiFailIs3 = isolatedStorage3.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write);
                        GrafikiFail.Save(GrafikiFailIs3);
                        GrafikiFailIs3.Dispose();
                    }
                    // Refreshes both the list and VichodnieDniNedelnie before the weekday test.
                    ZagruzkaListBox1();
                }
                // With no weekly days off, any date may be marked non-working.
                if (VichodnieDniNedelnie != null)
                {
                    bool prinadlejitVichodnim = false;
                    for (int i = 0; i < VichodnieDniNedelnie.Length; i++)
                    {
                        // For example, with weekly days off {6, 0}, a Sunday gives 0, matches, and
                        // the mark is refused below, while a Tuesday gives 2 and is accepted.
                        if ((int)datePicker1.Value.Value.Date.DayOfWeek == VichodnieDniNedelnie[i])
                        {
                            prinadlejitVichodnim = true;
                        }
                    }
                    // A non-working mark on a date that is already a weekly day off is refused.
                    if (prinadlejitVichodnim)
                    {
                        MessageBox.Show(datePicker1.Value.Value.Date.ToString("dd MMMM yyyy", myDTFI) + " " + AppResources.является_нерабочим_днём_недели, AppResources.Ошибка, MessageBoxButton.OK);
                        return;
                    }
                }
                // Reloads the saved document and adds the new "V" entry to it.
                using (IsolatedStorageFile isolatedStorage4 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs4 = isolatedStorage4.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs4);
                    IEnumerable<XElement> Grafiki4 =
                        from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                        where (string)c.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        select c.Parent;
                    newDay = new XElement("Day",
                        new XElement("DayVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                        new XElement("DayData", datePicker1.Value.Value.Date.ToString(my_en_US)),
                        new XElement("DayTip", "V"));
                    // Non-working marks are stored under DaysVichodnoi, which ZagruzkaListBox1
                    // also reads when it decides how a "PV" date is labelled.
                    Grafiki4.Single().Element("DaysVichodnoi").Add(newDay);
                    GrafikiFailIs4.Dispose();
                }
                using (IsolatedStorageFile isolatedStorage5 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs5 = isolatedStorage5.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write);
                    GrafikiFail.Save(GrafikiFailIs5);
                    GrafikiFailIs5.Dispose();
                    // Records the changed schedule for OnNavigatedFrom.
                    GrafikiObnovlenie = listPicker1.SelectedItem.ToString();
                }
                // Same lookup as in Rabochii. It decides whether the main shift worker is reported
                // for refresh.
                using (IsolatedStorageFile isolatedStorage6 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream SmenschikiFailIs6 = isolatedStorage6.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                    SmenschikiFail = XDocument.Load(SmenschikiFailIs6);
                    IEnumerable<XElement> Smenschiki6 =
                         from c in SmenschikiFail.Descendants("Perevod").Elements("PerevodGrafikNazvanie")
                         where c.Value == listPicker1.SelectedItem.ToString()
                         where c.Parent.Parent.Parent.Element("SmenschikNazvanie").Value == settings.SmenschikOsnovnoiSetting
                         select c.Parent;
                    if (Smenschiki6.Count() != 0)
                    {
                        SmenschikiObnovlenie = settings.SmenschikOsnovnoiSetting;
                    }
                    SmenschikiFailIs6.Dispose();
                }
                // Confirms the save, then the list is rebuilt.
                MessageBox.Show(AppResources.Сохранили);
                ZagruzkaListBox1();
            }
        }
        /// <summary>
        /// Marks the picked date as a holiday. On a weekly day off it is stored as "PV" only.
        /// Otherwise a type "P" schedule stores "PV" only, and other types ask whether to add a "V"
        /// entry as well.
        /// </summary>
        private void Prazdnik(object sender, EventArgs e)
        {

            // Same guard as the other mark handlers.
            if (listPicker1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.У_вас_нет_графиков, AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }
            // Holds the type of the selected schedule. It decides below whether the user is asked
            // about an extra "V" entry.
            string GrafikTip = "";
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                GrafikiFail = XDocument.Load(GrafikiFailIs);
                // Unlike the other handlers, this query also projects GrafikTip.
                var Grafiki =
                from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                where (string)c.Parent.Element("GrafikTip") != "O"
                where (string)c.Parent.Element("GrafikSvoi") == "Y"
                where (string)c.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                select new
                {
                    ZaprosOtschet = c.Parent.Element("GrafikOtschet"),
                    ZaprosGrafikTip = c.Parent.Element("GrafikTip"),
                };
                if (Grafiki.Count() != 0)
                {
                    var Zapros = Grafiki.First();
                    // Holidays follow the same start-date rule as the other marks.
                    if ((DateTime)Zapros.ZaprosOtschet > datePicker1.Value.Value.Date)
                    {
                        MessageBox.Show(AppResources.Дата_начала_отслеживания_графика_ + "\n" + ((DateTime)Zapros.ZaprosOtschet).ToString("dd MMMM yyyy", myDTFI) + "\n" + AppResources.больше_даты_праздничного_дня + "\n" + datePicker1.Value.Value.Date.ToString("dd MMMM yyyy", myDTFI));
                        GrafikiFailIs.Dispose(); return;
                    }
                    // GrafikTip stays "" if no schedule matched. That counts as not "P" below.
                    GrafikTip = (string)Zapros.ZaprosGrafikTip;
                }
                GrafikiFailIs.Dispose();
            }
            // Unlike Rabochii and Vichodnoi, a holiday mark has no weekday that refuses it. The
            // weekday only changes what is stored.
            var result = MessageBox.Show(AppResources.Добавить_праздничный_день + " " + datePicker1.Value.Value.Date.ToString("dd MMMM yyyy", myDTFI), AppResources.Подтвердите, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                bool zamenitDen = false;
                // Declared outside the weekday test, so it is still false when the schedule has no
                // weekly days off.
                bool prinadlejitVichodnim = false;
                using (IsolatedStorageFile isolatedStorage1 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Looks for any existing entry on the picked date before the holiday is added.
                    IsolatedStorageFileStream GrafikiFailIs1 = isolatedStorage1.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs1);
                    IEnumerable<XElement> Grafiki11 =
                        from c in GrafikiFail.Descendants("Day")
                        where (string)c.Parent.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        where (DateTime)c.Element("DayData") == datePicker1.Value.Value.Date
                        select c;
                    var Grafiki1 =
                        from c in Grafiki11
                        select new
                        {
                            ZaprosDayVremiaSozdania = c.Element("DayVremiaSozdania"),
                            ZaprosDayData = c.Element("DayData"),
                            ZaprosDayTip = c.Element("DayTip"),
                        };
                    if (Grafiki1.Count() != 0)
                    {
                        var Zapros1 = Grafiki1.First();
                        string udalitDen = "";
                        if (Zapros1.ZaprosDayTip.Value == "R")
                        {
                            udalitDen = AppResources.рабочий_день;
                        }
                        else if (Zapros1.ZaprosDayTip.Value == "V")
                        {
                            udalitDen = AppResources.нерабочий_день;
                        }
                        else if (Zapros1.ZaprosDayTip.Value == "PV")
                        {
                            udalitDen = AppResources.праздничный_день;
                        }
                        var result1 = MessageBox.Show(AppResources.Удалить_ранее_созданный + " " + udalitDen + " " + ((DateTime)Zapros1.ZaprosDayData).ToString("dd MMMM yyyy", myDTFI) + "\n" + AppResources.Создан + " - " + ((DateTime)Zapros1.ZaprosDayVremiaSozdania).ToString("dd MMMM yyyy HH:mm", myDTFI) + ".", AppResources.Подтвердите, MessageBoxButton.OKCancel);
                        if (result1 == MessageBoxResult.OK)
                        {
                            zamenitDen = true;
                        }
                        else if (result1 == MessageBoxResult.Cancel)
                        {
                            // Cancelling the replacement stops the method without saving anything.
                            GrafikiFailIs1.Dispose(); return;
                        }
                    }
                    GrafikiFailIs1.Dispose();
                }
                if (zamenitDen)
                {
                    // Removes every entry on the picked date, including a "V" and a "PV" stored
                    // together by an earlier holiday mark.
                    using (IsolatedStorageFile isolatedStorage2 = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        IsolatedStorageFileStream GrafikiFailIs2 = isolatedStorage2.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                        GrafikiFail = XDocument.Load(GrafikiFailIs2);
                        IEnumerable<XElement> Grafiki2 =
                           from c in GrafikiFail.Descendants("Day")
                           where (string)c.Parent.Parent.Element("GrafikTip") != "O"
                           where (string)c.Parent.Parent.Element("GrafikSvoi") == "Y"
                           where (string)c.Parent.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                           where (DateTime)c.Element("DayData") == datePicker1.Value.Value.Date
                           select c;
                        Grafiki2.Remove();
                        GrafikiFailIs2.Dispose();
                    }
                    using (IsolatedStorageFile isolatedStorage3 = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        IsolatedStorageFileStream GrafikiFailIs3 = isolatedStorage3.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write);
                        GrafikiFail.Save(GrafikiFailIs3);
                        GrafikiFailIs3.Dispose();
                    }
                    // Refreshes the list and VichodnieDniNedelnie before the weekday test below.
                    ZagruzkaListBox1();
                }
                // prinadlejitVichodnim stays false when the schedule has no weekly days off. Such
                // dates take the question path below.
                if (VichodnieDniNedelnie != null)
                {
                    prinadlejitVichodnim = false;
                    for (int i = 0; i < VichodnieDniNedelnie.Length; i++)
                    {
                        // For example, with weekly days off {0}, a holiday on Sunday sets the flag
                        // and is stored as "PV" only, while a holiday on Monday goes to the branch
                        // that may ask a question.
                        if ((int)datePicker1.Value.Value.Date.DayOfWeek == VichodnieDniNedelnie[i])
                        {
                            prinadlejitVichodnim = true;
                        }
                    }
                }
                // Reloads the saved document, and the new entries are added to this copy.
                using (IsolatedStorageFile isolatedStorage4 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs4 = isolatedStorage4.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs4);
                    IEnumerable<XElement> Grafiki4 =
                        from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                        where (string)c.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        select c.Parent;
                    // A holiday on a weekly day off already falls on a day off, so only the
                    // holiday entry is stored.
                    if (prinadlejitVichodnim)
                    {
                        newDay = new XElement("Day",
                        new XElement("DayVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                        new XElement("DayData", datePicker1.Value.Value.Date.ToString(my_en_US)),
                        new XElement("DayTip", "PV"));
                        Grafiki4.Single().Element("DaysPrazdnichnii").Add(newDay);
                    }
                    else
                    {
                        // Type "P" schedules skip the question and always store "PV" alone.
                        if (GrafikTip != "P")
                        {
                            // Answering OK stores both "V" and "PV" for the date. The list then
                            // shows a single holiday day-off line.
                            var result11 = MessageBox.Show("Является ли праздничный день выходными днём для вашего графика?", AppResources.Подтвердите, MessageBoxButton.OKCancel);
                            if (result11 == MessageBoxResult.OK)
                            {
                                // The "V" entry goes into DaysVichodnoi and the "PV" entry into
                                // DaysPrazdnichnii. ZagruzkaListBox1 pairs them by date.
                                newDay = new XElement("Day",
                                    new XElement("DayVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                                    new XElement("DayData", datePicker1.Value.Value.Date.ToString(my_en_US)),
                                    new XElement("DayTip", "V"));
                                Grafiki4.Single().Element("DaysVichodnoi").Add(newDay);
                                newDay = new XElement("Day",
                                    new XElement("DayVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                                    new XElement("DayData", datePicker1.Value.Value.Date.ToString(my_en_US)),
                                    new XElement("DayTip", "PV"));
                                Grafiki4.Single().Element("DaysPrazdnichnii").Add(newDay);
                            }
                            else
                            {
                                // Cancel stores the holiday without making it a day off.
                                newDay = new XElement("Day",
                                    new XElement("DayVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                                    new XElement("DayData", datePicker1.Value.Value.Date.ToString(my_en_US)),
                                    new XElement("DayTip", "PV"));
                                Grafiki4.Single().Element("DaysPrazdnichnii").Add(newDay);
                            }
                        }
                        else
                        {
                            // Type "P" schedules store only the holiday mark.
                            newDay = new XElement("Day",
                                new XElement("DayVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                                new XElement("DayData", datePicker1.Value.Value.Date.ToString(my_en_US)),
                                new XElement("DayTip", "PV"));
                            Grafiki4.Single().Element("DaysPrazdnichnii").Add(newDay);
                        }
                    }
                    // The stream is closed after the additions, and the document is saved in the
                    // next block.
                    GrafikiFailIs4.Dispose();
                }
                // Writes the document with the new holiday entries.
                using (IsolatedStorageFile isolatedStorage5 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs5 = isolatedStorage5.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write);
                    GrafikiFail.Save(GrafikiFailIs5);
                    GrafikiFailIs5.Dispose();
                    GrafikiObnovlenie = listPicker1.SelectedItem.ToString();
                }
                // Same main shift worker lookup as in the other mark handlers.
                using (IsolatedStorageFile isolatedStorage6 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream SmenschikiFailIs6 = isolatedStorage6.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                    SmenschikiFail = XDocument.Load(SmenschikiFailIs6);
                    IEnumerable<XElement> Smenschiki6 =
                         from c in SmenschikiFail.Descendants("Perevod").Elements("PerevodGrafikNazvanie")
                         where c.Value == listPicker1.SelectedItem.ToString()
                         where c.Parent.Parent.Parent.Element("SmenschikNazvanie").Value == settings.SmenschikOsnovnoiSetting
                         select c.Parent;
                    if (Smenschiki6.Count() != 0)
                    {
                        SmenschikiObnovlenie = settings.SmenschikOsnovnoiSetting;
                    }
                    SmenschikiFailIs6.Dispose();
                }
                // Confirms the save, then the list is rebuilt.
                MessageBox.Show(AppResources.Сохранили);
                ZagruzkaListBox1();
            }
        }
        /// <summary>
        /// Deletes every Day entry of the selected schedule whose date equals the chosen list item.
        /// A holiday stored as both "PV" and "V" is removed in one step.
        /// </summary>
        private void Udalit(object sender, EventArgs e)
        {
            // Deleting works from the list selection, not from the date picker.
            if (listBox1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.Выбирите_день + "!");
                return;
            }
            // The list index maps to a date only through PerevodVremiaSozdania, so it must be the
            // array built by the last ZagruzkaListBox1.
            var result = MessageBox.Show(AppResources.Удалить_ + " - " + PerevodVremiaSozdania[listBox1.SelectedIndex].ToString("dd MMMM yyyy", myDTFI) + ".\n", AppResources.Подтвердите, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                // Loads the file, removes the matching entries and keeps the changed document in
                // GrafikiFail for the save below.
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs);
                    // Matches by date only, so every type stored on that date is deleted. A hidden
                    // "V" paired with a shown "PV" goes as well.
                    IEnumerable<XElement> Grafiki =
                        from c in GrafikiFail.Descendants("Day")
                        where (string)c.Parent.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        where (DateTime)c.Element("DayData") == PerevodVremiaSozdania[listBox1.SelectedIndex]
                        select c;
                    // Remove on the query detaches all matches at once. Removing them one by one
                    // while enumerating would break the enumeration.
                    Grafiki.Remove();
                    GrafikiFailIs.Dispose();
                }
                // Writes the document without the removed entries.
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write);
                    GrafikiFail.Save(GrafikiFailIs);
                    GrafikiFailIs.Dispose();
                    // Records the changed schedule for OnNavigatedFrom.
                    GrafikiObnovlenie = listPicker1.SelectedItem.ToString();
                }
                // The main shift worker is reported for refresh only when one of their Perevod
                // entries uses this schedule.
                using (IsolatedStorageFile isolatedStorage1 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream SmenschikiFailIs = isolatedStorage1.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                    SmenschikiFail = XDocument.Load(SmenschikiFailIs);
                    IEnumerable<XElement> Smenschiki =
                        from c in SmenschikiFail.Descendants("Perevod").Elements("PerevodGrafikNazvanie")
                        where c.Value == listPicker1.SelectedItem.ToString()
                        where c.Parent.Parent.Parent.Element("SmenschikNazvanie").Value == settings.SmenschikOsnovnoiSetting
                        select c.Parent;
                    if (Smenschiki.Count() != 0)
                    {
                        SmenschikiObnovlenie = settings.SmenschikOsnovnoiSetting;
                    }
                    SmenschikiFailIs.Dispose();
                }
                // Reports the deletion, then the list and PerevodVremiaSozdania are rebuilt.
                MessageBox.Show(AppResources.Удалили);
                ZagruzkaListBox1();
            }
        }
        /// <summary>
        /// Opens the help page for this page.
        /// </summary>
        private void Spravka(object sender, EventArgs e)
        {
            // Passes "Prazdniki" as the name query parameter of the help page.
            NavigationService.Navigate(new Uri("/Spravka.xaml?name=Prazdniki", UriKind.RelativeOrAbsolute));
        }
        //----------- Загрузка рабочего календаря------------

        private void ZagruzkaXML(object sender, EventArgs e)
        {
            // Without a schedule there is nothing to merge the calendar into, so the panel is not
            // shown.
            if (listPicker1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.У_вас_нет_графиков, AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }
            // Swaps the list view for the download panel.
            StackPanel2.Visibility = Visibility.Visible;
            StackPanel1.Visibility = Visibility.Collapsed;
            // Hides the app bar while the panel is open, so the mark buttons cannot act on the
            // hidden list.
            ApplicationBar.IsVisible = false;
        }
        /// <summary>
        /// Confirms and starts the calendar download. The view is restored first, so both OK and
        /// Cancel return to the list.
        /// </summary>
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            StackPanel1.Visibility = Visibility.Visible;
            StackPanel2.Visibility = Visibility.Collapsed;
            ApplicationBar.IsVisible = true;
            // The ListPickers are expected to hold a selection here. listPicker2 and listPicker3
            // are filled in the constructor.
            var result = MessageBox.Show(AppResources.Загрузить_с_сервера_прозводственный_календарь_для_графика + " " + listPicker1.SelectedItem.ToString() + " " + AppResources.для + " " + listPicker2.SelectedItem.ToString() + " " + AppResources.на + " " + listPicker3.SelectedItem.ToString() + " " + AppResources.год + "?", AppResources.Подтвердите, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                // A new client is created for each request, and its completion handler is attached
                // before the download starts.
                WebClient webClient = new WebClient();
                webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(HttpsCompleted);
                // The year is taken as text for the address. HttpsCompleted reads the same picker
                // again as an int.
                string god = listPicker3.SelectedItem.ToString();
                // The request address is SaitSetting, then the year, an underscore, the country
                // code and ".xml". With year 2013 and the second country this is SaitSetting +
                // "2013_Ua.xml". HttpsCompleted receives the result on the UI thread, and only
                // after this handler has returned.
                webClient.DownloadStringAsync(new Uri(settings.SaitSetting + god + "_" + StranaKod[listPicker2.SelectedIndex] + ".xml"));
            }
        }
        /// <summary>
        /// Merges a downloaded yearly calendar into the selected schedule. Only days on or after
        /// the schedule's start date (GrafikOtschet) are taken. Moved days off and moved working
        /// days are copied only when the schedule's weekly days off are both Saturday and Sunday,
        /// or when its type is "P". Holidays are always copied.
        /// </summary>
        private void HttpsCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // Any network or server error, including a file that does not exist yet for that year,
            // ends up in the else branch with a message. Nothing is merged in that case.
            if (e.Error == null)
            {
                // XDocument.Parse throws if the server returns text that is not XML. The code
                // expects a root "Prazdniki" with children "DaysVichodnoi", "DaysRabochii" and
                // "DaysPrazdnichnii", each holding "Day" elements.
                XDocument ProizvodstvenniiKalendarXML = XDocument.Parse(e.Result);
                // This block removes the old days of the chosen year. The calendar is applied only
                // after this removal is saved.
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs);
                    // Filters by the year of DayData. For example, with 2014 chosen, every "R",
                    // "V" and "PV" entry of the schedule dated in 2014 is removed, including hand
                    // marks, while 2013 entries stay.
                    IEnumerable<XElement> Grafiki =
                        from c in GrafikiFail.Descendants("Day")
                        where (string)c.Parent.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        where ((DateTime)c.Element("DayData")).Year == (int)listPicker3.SelectedItem
                        select c;
                    // The existing days of that year in the chosen schedule are removed and saved
                    // only once the calendar has come, so a failed download keeps them.
                    Grafiki.Remove();
                    GrafikiFailIs.Dispose();
                }
                // Saves the document with the year's old entries removed.
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write);
                    GrafikiFail.Save(GrafikiFailIs);
                    GrafikiFailIs.Dispose();
                }
                // The start date and type are read after that save, from a fresh load.
                DateTime GrafikOtschet;
                string GrafikTip;
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs);
                    // Starts from GrafikOtschet, so the date is cast directly from the selected
                    // element.
                    var Grafiki =
                        from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikOtschet")
                        where (string)c.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        select new
                        {
                            ZaprosGrafikOtschet = (DateTime)c,
                            ZaprosGrafikTip = c.Parent.Element("GrafikTip"),
                        };
                    // First throws if no schedule with the selected name passes the type and owner
                    // filters.
                    var Zapros = Grafiki.First();
                    // GrafikOtschet limits every copied day below to dates on or after the
                    // schedule start.
                    GrafikOtschet = Zapros.ZaprosGrafikOtschet;
                    GrafikTip = (string)Zapros.ZaprosGrafikTip;
                    GrafikiFailIs.Dispose();
                }
                // These flags decide which parts of the calendar are merged. vihodnieRavni allows
                // moved days off and moved working days. zamenitViborPrazdnik also stores each
                // holiday as a non-working day.
                bool voskresenieUstanovleno = false;
                bool subbotaUstanovleno = false;
                bool vihodnieRavni = false;
                bool zamenitViborPrazdnik = false;
                // Three cases. Weekly days off present, then they are checked against Saturday and
                // Sunday. None and type not "P", then the user is warned and asked. None and type
                // "P", then no message is shown.
                if (VichodnieDniNedelnie != null)
                {
                    for (int i = 0; i < VichodnieDniNedelnie.Length; i++)
                    {
                        // DayOfWeek numbering puts Sunday at 0 and Saturday at 6. These are the
                        // only two values tested here.
                        if (VichodnieDniNedelnie[i] == 0)
                        {
                            voskresenieUstanovleno = true;
                        }
                        if (VichodnieDniNedelnie[i] == 6)
                        {
                            subbotaUstanovleno = true;
                        }
                    }
                    // The official calendar assumes a Saturday and Sunday weekend. Its moved days
                    // only fit a schedule with that weekend. Any other set of weekly days off gets
                    // only the holidays, after a warning.
                    if (voskresenieUstanovleno && subbotaUstanovleno)
                    {
                        vihodnieRavni = true;
                    }
                    else
                    {
                        MessageBox.Show(AppResources.Недельные_выходные_вашего_графика_не__соответствуют_суббота_и_воскресенье + "\n" + AppResources.Будут_установлены_только_праздничные_дни + " " + AppResources.Переносные_выходные_и_рабочие_дни_установите_самостоятельно, AppResources.Внимание, MessageBoxButton.OK);
                        var result11 = MessageBox.Show(AppResources.Являются_ли_праздничные_дни_выходными_днями_для_вашего_графика, AppResources.Подтвердите, MessageBoxButton.OKCancel);
                        // OK sets zamenitViborPrazdnik, which later adds a "V" copy for each
                        // holiday.
                        if (result11 == MessageBoxResult.OK)
                        {
                            zamenitViborPrazdnik = true;
                        }
                        else
                        {
                            zamenitViborPrazdnik = false;
                        }
                        vihodnieRavni = false;
                    }
                }
                else if (VichodnieDniNedelnie == null && GrafikTip != "P")
                {
                    MessageBox.Show(AppResources.В_вашем_графике_нет_недельных_выходных + "\n" + AppResources.Будут_установлены_только_праздничные_дни, AppResources.Внимание, MessageBoxButton.OK);
                    var result12 = MessageBox.Show(AppResources.Являются_ли_праздничные_дни_выходными_днями_для_вашего_графика, AppResources.Подтвердите, MessageBoxButton.OKCancel);
                    if (result12 == MessageBoxResult.OK)
                    {
                        zamenitViborPrazdnik = true;
                    }
                    else
                    {
                        zamenitViborPrazdnik = false;
                    }
                    vihodnieRavni = false;
                }
                // DateVichodnihRaznihGrafikov collects the dates of the downloaded days off from
                // the start date onward. It stays empty when none qualify.
                DateTime[] DateVichodnihRaznihGrafikov = new DateTime[0];
                var Prazdniki =
                        from c in ProizvodstvenniiKalendarXML.Element("Prazdniki").Element("DaysVichodnoi").Elements("Day")
                        where (DateTime)c.Element("DayData") >= GrafikOtschet.Date
                        select new
                        {
                            ZaprosDayVremiaSozdania = c.Element("DayVremiaSozdania"),
                            ZaprosDayData = c.Element("DayData"),
                            ZaprosDayTip = c.Element("DayTip"),
                        };
                if (Prazdniki.Count() != 0)
                {
                    DateVichodnihRaznihGrafikov = new DateTime[Prazdniki.Count()];
                    int q = 0;
                    foreach (var ObischiiZapros1 in Prazdniki)
                    {
                        DateVichodnihRaznihGrafikov[q] = (DateTime)ObischiiZapros1.ZaprosDayData;
                        q++;
                    }
                }
                // The .Value strings are copied as they are, so the stored date and creation-time
                // text keeps the server's format.
                var PraznikiCloud =
                        from c in ProizvodstvenniiKalendarXML.Element("Prazdniki").Element("DaysVichodnoi").Elements("Day")
                        where (DateTime)c.Element("DayData") >= GrafikOtschet.Date
                        select new
                        {
                            ZaprosDayVremiaSozdania = c.Element("DayVremiaSozdania").Value,
                            ZaprosDayData = c.Element("DayData").Value,
                            ZaprosDayTip = c.Element("DayTip").Value,
                        };
                // Loads the saved document and adds the moved days off from the calendar's
                // DaysVichodnoi.
                using (IsolatedStorageFile isolatedStorage1 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs = isolatedStorage1.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs);
                    // Selects the Grafik element of the chosen schedule. Each Single call below
                    // runs this query again.
                    IEnumerable<XElement> Grafiki =
                        from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                        where (string)c.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        select c.Parent;
                    // Moved days off go into DaysVichodnoi only for a Saturday and Sunday weekend
                    // or a type "P" schedule.
                    if (vihodnieRavni || GrafikTip == "P")
                    {
                        // When neither condition holds, this block loads and closes the file
                        // without changing it.
                        foreach (var ObischiiZapros1 in PraznikiCloud)
                        {
                            // Each element is rebuilt from the downloaded text, keeping the
                            // server's type code.
                            newDay = new XElement("Day",
                                new XElement("DayVremiaSozdania", ObischiiZapros1.ZaprosDayVremiaSozdania),
                                new XElement("DayData", ObischiiZapros1.ZaprosDayData),
                                new XElement("DayTip", ObischiiZapros1.ZaprosDayTip));
                            // Single throws unless exactly one schedule matches. Schedule names
                            // are expected to be unique among the user's own non-"O" schedules.
                            Grafiki.Single().Element("DaysVichodnoi").Add(newDay);
                        }
                    }
                    // Closes the read stream, and the next block saves the document.
                    GrafikiFailIs.Dispose();
                }
                // Saves the moved days off before the moved working days are loaded.
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write);
                    GrafikiFail.Save(GrafikiFailIs);
                    GrafikiFailIs.Dispose();
                    // Records the changed schedule for OnNavigatedFrom.
                    GrafikiObnovlenie = listPicker1.SelectedItem.ToString();
                    // ViborPrazdnik comes from the "name" query parameter. When the page was
                    // opened with one, that shift worker is reported back for refresh.
                    if (ViborPrazdnik != "")
                    {
                        SmenschikiObnovlenie = ViborPrazdnik;
                    }
                }
                // Moved working days from the calendar's DaysRabochii, limited to dates on or
                // after the schedule start.
                var RabochieCloud =
                        from c in ProizvodstvenniiKalendarXML.Element("Prazdniki").Element("DaysRabochii").Elements("Day")
                        where (DateTime)c.Element("DayData") >= GrafikOtschet.Date
                        select new
                        {
                            ZaprosDayVremiaSozdania = c.Element("DayVremiaSozdania").Value,
                            ZaprosDayData = c.Element("DayData").Value,
                            ZaprosDayTip = c.Element("DayTip").Value,
                        };
                // Reloads the just-saved document and adds the moved working days to it.
                using (IsolatedStorageFile isolatedStorage2 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs = isolatedStorage2.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs);
                    IEnumerable<XElement> Grafiki =
                        from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                        where (string)c.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        select c.Parent;
                    // Moved working days follow the same rule as moved days off above.
                    if (vihodnieRavni || GrafikTip == "P")
                    {
                        // Copies each downloaded working day into DaysRabochii with its text and
                        // type as received.
                        foreach (var ObischiiZapros1 in RabochieCloud)
                        {
                            newDay = new XElement("Day",
                                new XElement("DayVremiaSozdania", ObischiiZapros1.ZaprosDayVremiaSozdania),
                                new XElement("DayData", ObischiiZapros1.ZaprosDayData),
                                new XElement("DayTip", ObischiiZapros1.ZaprosDayTip));
                            Grafiki.Single().Element("DaysRabochii").Add(newDay);
                        }
                    }
                    GrafikiFailIs.Dispose();
                }
                // Saves the moved working days.
                using (IsolatedStorageFile isolatedStorage2 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs = isolatedStorage2.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write);
                    GrafikiFail.Save(GrafikiFailIs);
                    GrafikiFailIs.Dispose();
                    GrafikiObnovlenie = listPicker1.SelectedItem.ToString();
                    if (ViborPrazdnik != "")
                    {
                        SmenschikiObnovlenie = ViborPrazdnik;
                    }
                }
                // Holidays from the calendar's DaysPrazdnichnii, limited to dates on or after the
                // schedule start. They are copied whatever the flags say.
                var PraznikiCloud1 =
                        from c in ProizvodstvenniiKalendarXML.Element("Prazdniki").Element("DaysPrazdnichnii").Elements("Day")
                        where (DateTime)c.Element("DayData") >= GrafikOtschet.Date
                        select new
                        {
                            ZaprosDayVremiaSozdania = c.Element("DayVremiaSozdania").Value,
                            ZaprosDayData = c.Element("DayData").Value,
                            ZaprosDayTip = c.Element("DayTip").Value,
                        };
                // Reloads the saved document and adds the holidays, plus any "V" copies, to it.
                using (IsolatedStorageFile isolatedStorage3 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs = isolatedStorage3.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs);
                    IEnumerable<XElement> Grafiki =
                        from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                        where (string)c.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        select c.Parent;
                    // Holidays are always copied. When the user said holidays are days off for
                    // this schedule, a "V" copy with the same date is added too, except on the
                    // schedule's weekly days off, where a hand mark also stores only "PV". The
                    // list then shows that date once, as a holiday day off.
                    foreach (var ObischiiZapros1 in PraznikiCloud1)
                    {
                        newDay = new XElement("Day",
                            new XElement("DayVremiaSozdania", ObischiiZapros1.ZaprosDayVremiaSozdania),
                            new XElement("DayData", ObischiiZapros1.ZaprosDayData),
                            new XElement("DayTip", ObischiiZapros1.ZaprosDayTip));
                        Grafiki.Single().Element("DaysPrazdnichnii").Add(newDay);
                        // For example, with weekly days off {0} and the user answering OK, a
                        // holiday on Saturday (6) also gets a "V" copy, but a holiday on Sunday
                        // (0) stays "PV" only. With no weekly days off, every holiday gets the
                        // copy.
                        if (zamenitViborPrazdnik && (VichodnieDniNedelnie == null || !VichodnieDniNedelnie.Contains((int)DateTime.Parse(ObischiiZapros1.ZaprosDayData, my_en_US).DayOfWeek)))
                        {
                            newDay = new XElement("Day",
                                new XElement("DayVremiaSozdania", ObischiiZapros1.ZaprosDayVremiaSozdania),
                                new XElement("DayData", ObischiiZapros1.ZaprosDayData),
                                new XElement("DayTip", "V"));
                            Grafiki.Single().Element("DaysVichodnoi").Add(newDay);
                        }
                    }
                    GrafikiFailIs.Dispose();
                }
                // Saves the holidays. This is the last write of the merge.
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write);
                    GrafikiFail.Save(GrafikiFailIs);
                    GrafikiFailIs.Dispose();
                    GrafikiObnovlenie = listPicker1.SelectedItem.ToString();
                    if (ViborPrazdnik != "")
                    {
                        SmenschikiObnovlenie = ViborPrazdnik;
                    }
                    // Tells Master that days were replaced in bulk. It is passed on in
                    // OnNavigatedFrom.
                    SmenschikiObnovlenieUdalenie = "да";
                }
                // Same main shift worker check as in the mark handlers. It can overwrite a name
                // taken from ViborPrazdnik above.
                using (IsolatedStorageFile isolatedStorage4 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream SmenschikiFailIs4 = isolatedStorage4.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
                    SmenschikiFail = XDocument.Load(SmenschikiFailIs4);
                    // The main shift worker needs a refresh only if one of their Perevod entries
                    // points to this schedule. The lookup walks up three levels from
                    // PerevodGrafikNazvanie to reach SmenschikNazvanie.
                    IEnumerable<XElement> Smenschiki4 =
                         from c in SmenschikiFail.Descendants("Perevod").Elements("PerevodGrafikNazvanie")
                         where c.Value == listPicker1.SelectedItem.ToString()
                         where c.Parent.Parent.Parent.Element("SmenschikNazvanie").Value == settings.SmenschikOsnovnoiSetting
                         select c.Parent;
                    if (Smenschiki4.Count() != 0)
                    {
                        SmenschikiObnovlenie = settings.SmenschikOsnovnoiSetting;
                    }
                    SmenschikiFailIs4.Dispose();
                }
                // The list is rebuilt before the success message, so the merged days are already
                // shown behind it.
                ZagruzkaListBox1();
                MessageBox.Show(AppResources.Сохранили);
            }
            else
            {
                // Nothing was removed or saved in this case, because all file changes happen in
                // the success branch.
                MessageBox.Show(AppResources.Не_удалось_загрузить_с_сервера_прозводственный_календарь_на + " " + listPicker3.SelectedItem.ToString() + " " + AppResources.год_или_он_ещё_не_создан_на_этот_год);
            }
        }
        /// <summary>
        /// Changing the schedule rebuilds the list, which also reloads that schedule's weekly days
        /// off for the handlers.
        /// </summary>
        private void listPicker1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZagruzkaListBox1();
        }
        /// <summary>
        /// Only the user's own schedules (GrafikSvoi "Y") whose type is not "O" are offered. The
        /// same filter is repeated in every query, so the names shown here are the ones the
        /// handlers can find.
        /// </summary>
        private void ZagruzkalistPicker1()
        {
            // Cleared first, so calling this again does not add duplicate names.
            listPicker1.Items.Clear();
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                GrafikiFail = XDocument.Load(GrafikiFailIs);
                // Keeps the GrafikNazvanie elements of the user's own non-"O" schedules in
                // document order.
                IEnumerable<XElement> Grafiki =
                from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                where (string)c.Parent.Element("GrafikTip") != "O"
                where (string)c.Parent.Element("GrafikSvoi") == "Y"
                select c;
                foreach (var ObischiiZapros in Grafiki)
                {
                    // The string cast of the element gives its text, which is the schedule name
                    // the handlers later match on.
                    listPicker1.Items.Add((string)ObischiiZapros);
                }
                GrafikiFailIs.Dispose();
            }
        }
        /// <summary>
        /// Rebuilds listBox1 for the selected schedule and refreshes VichodnieDniNedelnie. It does
        /// nothing while no schedule is selected, for example when the user has no schedules.
        /// </summary>
        private void ZagruzkaListBox1()
        {
            if (listPicker1.SelectedIndex != -1)
            {
                // Cleared first, because the list is rebuilt from scratch after every change.
                listBox1.Items.Clear();
                //----------------- Выходной --------------------------------
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs);
                    // NedelnieVichodnoi elements sit two levels below Grafik, which is why the
                    // filters look at c.Parent.Parent.
                    var WeekenDa =
                        from c in GrafikiFail.Descendants("NedelnieVichodnoi")
                        where (string)c.Parent.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        select new
                        {
                            ZaprosNedelnieVichodnie = c,
                        };
                    // An empty set becomes null, not an empty array. The day handlers treat null
                    // as "no weekly days off", which skips their weekday checks.
                    if (WeekenDa.Count() != 0)
                    {
                        // The array is sized by a separate Count pass, and the foreach then runs
                        // the query again to fill it.
                        VichodnieDniNedelnie = new int[WeekenDa.Count()];
                        int q = 0;
                        foreach (var ObischiiZapros1 in WeekenDa)
                        {
                            // Each NedelnieVichodnoi value is a DayOfWeek number, 0 for Sunday to
                            // 6 for Saturday, as compared in the handlers.
                            VichodnieDniNedelnie[q] = (int)ObischiiZapros1.ZaprosNedelnieVichodnie;
                            q++;
                        }
                    }
                    else
                    {
                        VichodnieDniNedelnie = null;
                    }
                    GrafikiFailIs.Dispose();
                }
                //----------------- Массив выходных дней --------------------
                DateTime[] Vihodnoi = new DateTime[0];
                using (IsolatedStorageFile isolatedStorage1 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs1 = isolatedStorage1.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs1);
                    // This array holds the dates of "V" entries. It is used
                    // further down to tell whether a "PV" date is also a day off.
                    var Dni =
                        from c in GrafikiFail.Descendants("Day")
                        where (string)c.Parent.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        where (string)c.Element("DayTip") == "V"
                        orderby (DateTime)c.Element("DayData") descending
                        select new
                        {
                            ZaprosDayVremiaSozdania = c.Element("DayVremiaSozdania"),
                            ZaprosDayData = c.Element("DayData"),
                            ZaprosDayTip = c.Element("DayTip"),
                        };
                    if (Dni.Count() != 0)
                    {
                        // Fills the array with every "V" date of the schedule, newest first.
                        Vihodnoi = new DateTime[Dni.Count()];
                        int z = 0;
                        foreach (var ObischiiZapros1 in Dni)
                        {
                            Vihodnoi[z] = (DateTime)ObischiiZapros1.ZaprosDayData;
                            z++;
                        }
                    }
                    GrafikiFailIs1.Dispose();
                }
                //----------------- Массив праздничных дней --------------------
                DateTime[] Prazdnik = new DateTime[0];
                using (IsolatedStorageFile isolatedStorage2 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream GrafikiFailIs2 = isolatedStorage2.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                    GrafikiFail = XDocument.Load(GrafikiFailIs2);
                    // This array holds the dates of "PV" entries. It is used further down to hide
                    // a "V" entry on the same date, so a holiday that is also a day off shows as
                    // one line.
                    var Dni =
                        from c in GrafikiFail.Descendants("Day")
                        where (string)c.Parent.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        where (string)c.Element("DayTip") == "PV"
                        orderby (DateTime)c.Element("DayData") descending
                        select new
                        {
                            ZaprosDayVremiaSozdania = c.Element("DayVremiaSozdania"),
                            ZaprosDayData = c.Element("DayData"),
                            ZaprosDayTip = c.Element("DayTip"),
                        };
                    if (Dni.Count() != 0)
                    {
                        // Fills the array with every "PV" date of the schedule, newest first.
                        Prazdnik = new DateTime[Dni.Count()];
                        int z = 0;
                        foreach (var ObischiiZapros1 in Dni)
                        {
                            Prazdnik[z] = (DateTime)ObischiiZapros1.ZaprosDayData;
                            z++;
                        }
                    }
                    GrafikiFailIs2.Dispose();
                }

                
                    // Builds one list item per visible entry of the schedule, across all three
                    // lists.
                    using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        IsolatedStorageFileStream GrafikiFailIs = isolatedStorage.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                        GrafikiFail = XDocument.Load(GrafikiFailIs);
                        var
                        Grafiki =
                        from c in GrafikiFail.Descendants("Day")
                        where (string)c.Parent.Parent.Element("GrafikTip") != "O"
                        where (string)c.Parent.Parent.Element("GrafikSvoi") == "Y"
                        where (string)c.Parent.Parent.Element("GrafikNazvanie") == listPicker1.SelectedItem.ToString()
                        orderby (DateTime)c.Element("DayData") descending
                        select new
                        {
                            ZaprosDayVremiaSozdania = c.Element("DayVremiaSozdania"),
                            ZaprosDayData = c.Element("DayData"),
                            ZaprosDayTip = c.Element("DayTip"),
                        };
                        // With no entries the list stays empty, and PerevodVremiaSozdania is not
                        // rebuilt.
                        if (Grafiki.Count() != 0)
                        {
                        // PerevodVremiaSozdania is parallel to listBox1: element k is the date of
                        // list item k. The array is sized to all entries, but hidden "V" entries
                        // are skipped, so the slots after i stay at default(DateTime).
                        PerevodVremiaSozdania = new DateTime[Grafiki.Count()];
                        int i = 0;
                        foreach (var ObischiiZapros1 in Grafiki)
                        {
                        // Set when this entry is a "V" that shares its date with a "PV". Such an
                        // entry is built but never added to the list.
                        bool prinadlejatGraziku = false;
                        ListBoxItem listBoxItem = new ListBoxItem();
                        StackPanel stackPanel = new StackPanel();
                        // Top line of each item: the creation time, smaller and dimmed.
                        TextBlock tbd1 = new TextBlock()
                        {
                        Text = AppResources.Создан + " : " + ((DateTime)ObischiiZapros1.ZaprosDayVremiaSozdania).ToString("dd MMMM yyyy HH:mm", myDTFI),
                        Margin = new Thickness(0, 0, 0, 0),
                        FontSize = 20,
                        TextWrapping = TextWrapping.Wrap,
                        Opacity = 0.50
                        };
                        // Middle line: the day type label, filled in by the branches below.
                        TextBlock tbd2 = new TextBlock()
                        {
                        Margin = new Thickness(0, 0, 0, 0),
                        FontSize = 28,
                        TextWrapping = TextWrapping.Wrap
                        };
                        // Entries are listed newest date first because of the descending order.
                        // Unknown DayTip values get a blank type line.
                        if (ObischiiZapros1.ZaprosDayTip.Value == "R")
                        {
                        tbd2.Text = AppResources.рабочий_день;
                        }
                        else if (ObischiiZapros1.ZaprosDayTip.Value == "V")
                        {
                        // The loop runs j from 1 and reads j - 1, so it covers every element of
                        // Prazdnik.
                        for (int j = 1; j <= Prazdnik.Length; j++)
                        {
                        if (Prazdnik[j - 1] == (DateTime)ObischiiZapros1.ZaprosDayData)
                        {
                        prinadlejatGraziku = true;
                        }
                        }
                        tbd2.Text = AppResources.нерабочий_день;
                        }
                        else if (ObischiiZapros1.ZaprosDayTip.Value == "PV")
                        {
                        // For example, a date stored as both "V" and "PV" finds itself in
                        // Vihodnoi, so the "PV" line reads as a holiday day off, while its "V"
                        // twin is hidden by the branch above.
                        bool prinadlejit = false;
                        for (int j = 1; j <= Vihodnoi.Length; j++)
                        {
                        if (Vihodnoi[j - 1] == (DateTime)ObischiiZapros1.ZaprosDayData)
                        {
                        prinadlejit = true;
                        }
                        }
                        if (prinadlejit)
                        {
                        tbd2.Text = AppResources.праздничный_выходной_день;
                        }
                        else
                        {
                        tbd2.Text = AppResources.праздничный_день;
                        }
                        }
                        // Bottom line: the entry's own date in the phone's format.
                        TextBlock tbd3 = new TextBlock()
                        {
                        Text = ((DateTime)ObischiiZapros1.ZaprosDayData).ToString("dd MMMM yyyy", myDTFI),
                        Margin = new Thickness(0, 0, 0, 0),
                        FontSize = 24,
                        TextWrapping = TextWrapping.Wrap
                        };
                        // Empty 50-pixel spacer under each item.
                        Border border = new Border()
                        {
                        Height = 50,
                        Margin = new Thickness(0, 0, 0, 0),
                        };
                        // Only visible items advance i, which keeps list indexes and array indexes
                        // aligned for Udalit.
                        if (!prinadlejatGraziku)
                        {
                        stackPanel.Children.Add(tbd1);
                        stackPanel.Children.Add(tbd2);
                        stackPanel.Children.Add(tbd3);
                        stackPanel.Children.Add(border);
                        listBoxItem.Content = stackPanel;
                        listBox1.Items.Add(listBoxItem);
                        // Stores the date at the same index the new item got in listBox1.
                        PerevodVremiaSozdania[i] = ((DateTime)ObischiiZapros1.ZaprosDayData);
                        i++;
                        }
                        }
                        }
                                // Closes the read stream once every item has been built.
                                GrafikiFailIs.Dispose();
                    }
            }
            }
        /// <summary>
        /// An optional "name" query parameter sets ViborPrazdnik. Without it the field stays null,
        /// which passes the != "" checks in HttpsCompleted.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs args)
        {
            // Reads the query string of the address this page was opened with.
            IDictionary<string, string> info = NavigationContext.QueryString;
            if (info.ContainsKey("name"))
            {
                // Stored for HttpsCompleted, which reports this name for refresh after a calendar
                // merge.
                ViborPrazdnik = NavigationContext.QueryString["name"];
            }
            // The base call runs after the parameter is read.
            base.OnNavigatedTo(args);
        }
        /// <summary>
        /// Passes the changed schedule and shift worker names back to the page being opened, so it
        /// can reload its pickers. Null means nothing changed.
        /// </summary>
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs args)
        {
            // Only MainPage and Master receive the names. Leaving for any other page passes
            // nothing on.
            if (args.Content is MainPage)
            {
                (args.Content as MainPage).GrafikilistPickerObnovlenie = GrafikiObnovlenie;
                (args.Content as MainPage).SmenschikilistPickerObnovlenie = SmenschikiObnovlenie;
            }
            // Master also gets SmenschikiObnovlenieUdalenie, which is set only by a calendar
            // merge.
            if (args.Content is Master)
            {
                (args.Content as Master).GrafikilistPickerObnovlenie2 = GrafikiObnovlenie;
                (args.Content as Master).SmenschikilistPickerObnovlenie2 = SmenschikiObnovlenie;
                (args.Content as Master).SmenschikilistPickerObnovlenieUdalenie2 = SmenschikiObnovlenieUdalenie;
            }
            // The base call runs after the values are handed over.
            base.OnNavigatedFrom(args);
        }
        /// <summary>
        /// Country names shown in listPicker2, in the same order as StranaKod below. The picker
        /// index selects the code, so both arrays must stay the same length and keep the same
        /// order.
        /// </summary>
        string[] Strana = new string[] { AppResources.Россия, AppResources.Украина, AppResources.Беларусь, AppResources.Казахстан };
        /// <summary>
        /// Country codes used in the calendar file name on the server. For example, index 0 with
        /// year 2013 gives "2013_Ru.xml".
        /// </summary>
        string[] StranaKod = new string[] { "Ru", "Ua", "Bl", "Kz" };
    }
}
