/*
 * Keeps three XML documents in isolated storage and drives the calendar tab of the main page.
 * SozdanieFailovXML rebuilds the template, schedule and worker files from scratch.
 * GrafikiFailSmenschikiFail reloads the schedule and worker files into the page's shared document
 * fields, which ZagruzkalistPicker1_3 then reads to fill two pickers. OnNavigatedTo checks flags
 * set by other pages, then reloads pickers, alarms or the tile and clears each flag. The date
 * picker, the arrow buttons and the tap and hold gestures change VremiaKalendar or the tap
 * counter, and most of these paths end in a VivodKalendar redraw.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.IO;
using System.Xml;
using System.IO.IsolatedStorage;
using System.Xml.Linq;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        #region просмотр существующих файлов
        /// <summary>
        /// Both files must exist. If either is missing, neither field is reloaded, so GrafikiFail
        /// and SmenschikiFail keep whatever documents they held before, and callers such as
        /// ZagruzkalistPicker1_3 go on with those.
        /// </summary>
        void GrafikiFailSmenschikiFail()
        {
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The single & evaluates both FileExists calls instead of short-circuiting. The
                // result is the same as with && because the checks have no side effects.
                if (isf.FileExists("Grafiki.Xml") &
                    isf.FileExists("Smenschiki.Xml"))
                {
                    // The using blocks close each stream even when XDocument.Load throws on
                    // malformed XML; the XDocument has already read the whole stream into memory.
                    using (IsolatedStorageFileStream myIsolatedStorageFileStream = isf.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read))
                    {
                        GrafikiFail = XDocument.Load(myIsolatedStorageFileStream);
                    }

                    using (IsolatedStorageFileStream file1 = isf.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read))
                    {
                        SmenschikiFail = XDocument.Load(file1);
                    }
                }
                else
                {
                    // Only the message is shown here. No file is created and no field is changed.
                    MessageBox.Show(AppResources.Файлы_Grafiki_и_Smenschiki_не_создан);
                }
            }
        }
        #endregion

        #region создание файлов

        /// <summary>
        /// FileMode.Create truncates any existing Shabloni.Xml, Grafiki.Xml and Smenschiki.Xml, so
        /// every stored template, schedule and worker is replaced. Each document field must be
        /// assigned before the helpers that append to it run. NoviiShablon writes into ShabloniFail
        /// and VichodnoiGrafik into GrafikiFail, and both would find no root element otherwise.
        /// </summary>
        void SozdanieFailovXML()
        {
            ShabloniFail = new XDocument(
            
                new XDeclaration("1.0", "utf-8", "yes"),
                new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                new XElement("Shabloni"));

            // Arguments are number, name, description, day count, brigade count, shift count, type
            // and pattern. In every template below, the pattern has ShablonKolDnei ×
            // ShablonKolBrigad characters, for example 16 × 4 = 64 here and 4 × 4 = 16 for
            // template 2. No digit exceeds ShablonKolSmen.
            NoviiShablon("1", "3 смены 4 бригады", "Обычный 3-х сменный 4-х бригадный непрерывный 8-ми часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Сменная бригада работает 4 суток в одну смену, затем 48 часов отдыха, после 4 суток в другую смену и т. д. Обычно используют дополнительные выходные дни(отгулы) для соответствия количества отработанного времени законодательству",
                "16", "4", "3", "P", "0132103212301203120302132013231023102301032130213021312031020132");
            NoviiShablon("2", "Сутки-трое", "Сутки-трое. Обычный 1 сменный 4-х бригадный непрерывный 24-ти часовой график работы используется на рабочих местах предприятиий без интенсивного физического или морального труда. Например охранники. Сменная бригада работает сутки, затем 3-е суток отдыха и т. д.",
                "4", "4", "1", "P", "1000010000100001");
            NoviiShablon("3", "Сутки-двое", "Сутки-двое. Обычный 1 сменный 3-х бригадный непрерывный 24-ти часовой график работы используется на рабочих местах предприятиий без интенсивного физического или морального труда. Например охранники. Сменная бригада работает сутки, затем 2-е суток отдыха и т. д.",
                "3", "3", "1", "P", "010001100");
            NoviiShablon("4", "2 смены 4 бригады", "Железнодорожный график. Обычный 2-х сменный 4-х бригадный непрерывный 12-ти часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Сменная бригада работает первые сутки в одну смену, затем сутки отдыха , после сутки в другую смену, затем сутки отдыха и т. д. Дополнительные выходные дни(отгулы) не используются",
                "4", "4", "2", "P", "1200200100120120");
            NoviiShablon("5", "2 смены 4 бригады 2-й вариант", "Железнодорожный график. Обычный 2-х сменный 4-х бригадный непрерывный 12-ти часовой график работы используется на предприятиях, использующих круглосуточную работу без остановки производства. Сменная бригада работает первые сутки в одну смену, затем сутки отдыха , после сутки в другую смену, затем сутки отдыха и т. д. Дополнительные выходные дни(отгулы) не используются",
                 "4", "4", "2", "P", "2010010210200201");
            NoviiShablon("6", "3 смены 5 бригад", "Обычный 3-х сменный 5-ти бригадный непрерывный 8-ми или 6-ти часовой график работы используется на предприятиях с вредными условиями труда, использующих круглосуточную работу без остановки производства.",
                "15", "5", "3", "P", "301203002132001023010231020310200132100301203012301023010032130020310203120");
            NoviiShablon("7", "3 смены 5 бригад обратный", "Обычный 3-х сменный 5-ти бригадный непрерывный 8-ми или 6-ти часовой график работы с обратной очерёдностью смен используется на предприятиях с вредными условиями труда, использующих круглосуточную работу без остановки производства.",
                    "10", "5", "3", "P", "30120031021300210230012302100320013023100230130021");
            NoviiShablon("8", "1 смена 2 бригады по 2 суток", "Две бригады сменяют друг друга поочерёдно через двое суток",
                    "4", "2", "1", "P", "10100101");
            // The numbers are stored as the given strings, so the sequence 1–8, 10–15 is written
            // exactly as passed. Nothing in this method renumbers the templates.
            NoviiShablon("10", "2 смены 2 бригады", "2 бригады работают в 2 смены и поочерёдно сменяют друг друга каждый день, предоставляются недельные выходные и праздничные дни.На этом графике работают воспитатели в дедсадах и ряд других профессий",
                "2", "2", "2", "N", "1221");
            NoviiShablon("11", "3 смены 3 бригады", "3 бригады работают в 3 смены и поочерёдно сменяют друг друга каждый день, предоставляются недельные выходные и праздничные дни.",
               "3", "3", "3", "N", "123231312");
            NoviiShablon("12", "4 смены 4 бригады", "4 бригады работают в 4 смены и поочерёдно сменяют друг друга каждый день, предоставляются недельные выходные и праздничные дни.",
                "4", "4", "4", "N", "1234234134124123");
            NoviiShablon("13", "Дневной 1 смена", "Обычный недельный 1-но сменный график. На этом графике работают абсолютное большинство офисных работников, дневных служб, руководящий состав предприятий и т. д.",
                "1", "1", "1", "PN", "1");
            NoviiShablon("14", "Неделя через неделю", "Недельный 1-но сменный 2-х бригадный график с предоставлением выходной недели. На этом графике работают некоторые торговые предприятия и т. д.",
                "2", "2", "1", "PN", "1001");
            NoviiShablon("15", "Неделя 2 смены", "Недельный 2-х сменный 2-х бригадный график. На этом графике работают некоторые предприятия и т. д.",
                "2", "2", "2", "PN", "1221");

            // Each save opens its own store. The inner using disposes the stream before the store,
            // so the file is flushed and closed before the next file is written.
            using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream stream =
                isStore.OpenFile("Shabloni.Xml", System.IO.FileMode.Create))
                {
                    ShabloniFail.Save(stream);
                }
            }

            // Unlike the templates, the schedule file starts with three generated entries in
            // addition to its root.
            GrafikiFail = new XDocument(

            new XDeclaration("1.0", "utf-8", "yes"),
            new XComment("Создан " + DateTime.Now.ToLongTimeString()),
            new XElement("Grafiki"));

            // VichodnoiGrafik numbers each entry from the current count, so these three calls
            // produce GrafikNomer 1, 2 and 3 in this order.
            VichodnoiGrafik("Отгул", "о");
            VichodnoiGrafik("Больничный", "б");
            VichodnoiGrafik("Отпуск", "от");

            using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream stream =
                isStore.OpenFile("Grafiki.Xml", System.IO.FileMode.Create))
                {
                    GrafikiFail.Save(stream);
                }
            }

            // The worker file gets only the declaration, a comment and an empty Smenschiki root,
            // so no worker exists after a rebuild.
            SmenschikiFail = new XDocument(

                new XDeclaration("1.0", "utf-8", "yes"),
                new XComment("Создан " + DateTime.Now.ToLongTimeString()),
            new XElement("Smenschiki"));

            using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream stream =
                isStore.OpenFile("Smenschiki.Xml", System.IO.FileMode.Create))
                {
                    SmenschikiFail.Save(stream);
                }
            }

        }

        /// <summary>
        /// Builds one Shablon element with its children in a fixed order and appends it to the
        /// Shabloni root. The method needs ShabloniFail to already hold that root, otherwise
        /// Element returns null and Add throws. The newShablon field is overwritten on every call
        /// and ends up holding the last template added.
        /// </summary>
        void NoviiShablon(string ShablonNomer, string ShablonNazvanie, string ShablonOpisanie, string ShablonKolDnei, string ShablonKolBrigad, string ShablonKolSmen, string ShablonTip, string ShablonMassiv)
        {
            newShablon = new XElement("Shablon",
                new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                new XElement("ShablonNomer", ShablonNomer),
                new XElement("ShablonNazvanie", ShablonNazvanie),
                new XElement("ShablonOpisanie", ShablonOpisanie),
                new XElement("ShablonKolDnei", ShablonKolDnei),
                new XElement("ShablonKolBrigad", ShablonKolBrigad),
                new XElement("ShablonKolSmen", ShablonKolSmen),
                new XElement("ShablonTip", ShablonTip),
                new XElement("ShablonMassiv", ShablonMassiv));
            ShabloniFail.Element("Shabloni").Add(newShablon);
        }

        /// <summary>
        /// Builds a schedule of one day, one shift and one brigade, all named VichodnoiNazvanie.
        /// Its single shift has number "0" and the short label VichodnoiKratkoe, and the schedule
        /// has type "O" and template "0". GrafikNomer is the count of Grafik elements before this
        /// one is added, plus one. For example, on the third call two already exist, so the new
        /// entry gets 3.
        /// </summary>
        void VichodnoiGrafik(string VichodnoiNazvanie, string VichodnoiKratkoe)
        {
            newGrafik = new XElement("Grafik",
                new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                new XElement("GrafikNomer", GrafikiFail.Element("Grafiki").Elements("Grafik").Count() + 1),
                new XElement("GrafikNazvanie", VichodnoiNazvanie),
                new XElement("GrafikOpisanie", VichodnoiNazvanie),
                new XElement("GrafikKolDnei", "1"),
                new XElement("GrafikKolSmen", "1"),
                new XElement("GrafikKolBrigad", "1"),
                new XElement("GrafikDenPoShablonu", "1"),
                new XElement("GrafikTip", "O"),
                new XElement("GrafikShablon", "0"),
                new XElement("DaysVichodnoi"),
                new XElement("DaysPrazdnichnii"),
                new XElement("DaysRabochii"),
                new XElement("Brigadi",
                    new XElement("Brigada",
                        new XElement("BrigadaNomer", "1"),
                        new XElement("BrigadaNazvanie", VichodnoiNazvanie))),
                new XElement("Smeni",
                    new XElement("Smena",
                        new XElement("SmenaNomer", "0"),
                        new XElement("SmenaNazvanie", VichodnoiNazvanie),
                        new XElement("SmenaKratkoe", VichodnoiKratkoe),
                        new XElement("SmenaSvet", "3"),
                        new XElement("SmenaNachalo", ""),
                        new XElement("SmenaKonets", ""),
                        new XElement("SmenaNachaloGalochka", ""),
                        new XElement("SmenaKonetsGalochka", ""))));
            // Appending only after the element is built keeps the count above from including the
            // new entry.
            GrafikiFail.Element("Grafiki").Add(newGrafik);
        }
        #endregion

       
    
        /// <summary>
        /// The flags set by other pages are checked in a fixed order, and each is cleared after it
        /// is handled so the action runs only once per navigation back.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs args)
        {
            #region параметры приложения
            // SozdanieFailovXML also replaces the in-memory documents, so any later reload in this
            // method works on the fresh files.
            if (ResetBaza != null)
            {
                //зануляем все файлы
                SozdanieFailovXML();

                // PassSetting is incremented once for each handled reset.
                settings.PassSetting=settings.PassSetting+1;
                ResetBaza = null;
            }

            if (NastroikiFonObnovlenie != null)
            {
                ObnovlenieBackground();
                NastroikiFonObnovlenie=null;
            }
            // This flag is only cleared. No other work is done for it here.
            if (NastroikiLocalObnovlenie != null)
            {
                NastroikiLocalObnovlenie = null;
            }
            #endregion

            #region действия с графиками
            // The picker is reloaded first so that the returned name is in its Items before it is
            // selected.
            if (GrafikilistPickerObnovlenie != null)
            {
                ZagruzkalistPicker2();
                listPicker2.SelectedItem = GrafikilistPickerObnovlenie;
                GrafikilistPickerObnovlenie = null;
            }

            // After a deletion the list is only reloaded, and no item is selected explicitly.
            if (GrafikilistPickerObnovlenieUdalenie != null)
            {
                ZagruzkalistPicker2();
                GrafikilistPickerObnovlenieUdalenie = null;
            }
            #endregion

            #region действия с сменщиками
            if (SmenschikilistPickerObnovlenie != null)
            {
                ZagruzkalistPicker1_3();
                listPicker1.SelectedItem = SmenschikilistPickerObnovlenie;
                // The single & evaluates all three operands. When alarms are on and the edited
                // worker is the main one, the alarms are reset and the tile is refreshed here.
                // Because the next check also passes in that case, ZivoiTileObnovlenie then runs a
                // second time.
                if (settings.SmenschikOsnovnoiSetting != null &
                    settings.BudilnikVklucheniSetting &
                    settings.SmenschikOsnovnoiSetting == SmenschikilistPickerObnovlenie)
                {
                    BudilnikiReset();
                    ZivoiTileObnovlenie();
                }

                if (settings.SmenschikOsnovnoiSetting != null)
                {
                    ZivoiTileObnovlenie();
                }
                SmenschikilistPickerObnovlenie = null;
            }

            // After a worker is deleted, the tile is refreshed while a main worker is still set.
            // Otherwise the back of the pinned tile is blanked.
            if (SmenschikilistPickerObnovlenieUdalenie != null)
            {
                ZagruzkalistPicker1_3();
                if (settings.SmenschikOsnovnoiSetting != null )
                {
                    ZivoiTileObnovlenie();
                }
                else
                {
                    // Picks the first active tile whose navigation URI contains "TileID=2". When
                    // no such tile is pinned, FirstOrDefault returns null and nothing is updated.
                    ShellTile tile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("TileID=2"));
                    if (tile != null)
                    {
                        StandardTileData NewTileData =
                            new StandardTileData
                            {
                                BackContent = "",
                            };
                            // Only BackContent is set, to an empty string, which clears the back
                            // text.
                            tile.Update(NewTileData);
                    }
                }
                SmenschikilistPickerObnovlenieUdalenie = null;
            }
            #endregion

            // The base handler runs after all flags have been handled and cleared.
            base.OnNavigatedTo(args);

        }

        /// <summary>
        /// The tick redraws only when SchetchikNazatiiKalendarOstatok is 1. For any other value the
        /// tick does nothing.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs args)
        {
            if (SchetchikNazatiiKalendarOstatok == 1)
            {
                VivodKalendar(VisotaStrokKalendar, VremiaKalendar);
            }
        }

        /// <summary>
        /// The documents are reloaded from disk first, so the pickers reflect the saved worker file
        /// rather than any unsaved edits in memory.
        /// </summary>
        private void ZagruzkalistPicker1_3()
        {
            #region загрузка файлов
                GrafikiFailSmenschikiFail();
            #endregion

            var query =
             from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")
             select c;

            // Both pickers and the Sravnenie panel are cleared before refilling, so repeated calls
            // do not duplicate entries. The two lists receive the same names in document order.
            listPicker1.Items.Clear();
            listPicker3.Items.Clear();
            Sravnenie.Children.Clear();

            foreach (XElement c in query)
            {
                // The explicit string cast reads the element's text value. Workers with equal
                // names appear as separate, identical entries.
                string myName = (string)c;
                listPicker1.Items.Add(myName);
                listPicker3.Items.Add(myName);
            }
        }
        /// <summary>
        /// The calendar is redrawn before the shared selection is updated. A SelectedIndex of -1,
        /// for example after the lists are cleared, sets PublicVibranniiSmenschik to null.
        /// </summary>
        private void listPicker1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            VivodKalendar(VisotaStrokKalendar, VremiaKalendar);
            if (listPicker1.SelectedIndex != -1)
            {
                PublicVibranniiSmenschik = listPicker1.SelectedItem.ToString();
            }
            else
            {
                PublicVibranniiSmenschik = null;
            }
        }

        private void datePicker1_ValueChanged(object sender, DateTimeValueChangedEventArgs e)
        {
            // datePicker1.Value is nullable, and reading .Value requires that a date is set. The
            // "y" pattern with myDTFI shows only the year and month in the picker.
            VremiaKalendar = datePicker1.Value.Value;
            datePicker1.ValueStringFormat = VremiaKalendar.ToString("y", myDTFI);
            // The calendar is redrawn only while a worker is selected. Otherwise just the stored
            // date and the label change.
            if (listPicker1.SelectedIndex != -1)
            {
                VivodKalendar(VisotaStrokKalendar, VremiaKalendar);
            }
        }

        /// <summary>
        /// When SchetchikNazatiiKalendarOstatok is 0 the date moves back a month, and when it is 1
        /// it moves back a day. Any other value leaves the date unchanged. The new Value raises
        /// ValueChanged, which redraws the calendar. AddMonths clamps the day, so 31 March becomes
        /// 28 or 29 February.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            if (SchetchikNazatiiKalendarOstatok == 0)
            {
                datePicker1.Value = datePicker1.Value.Value.AddMonths(-1);
            }
            else if (SchetchikNazatiiKalendarOstatok == 1)
            {
                datePicker1.Value = datePicker1.Value.Value.AddDays(-1);
            }
        }

        /// <summary>
        /// This is the forward counterpart of button1_Click: a month when the remainder is 0, a day
        /// when it is 1. For example, 31 January moves to 28 or 29 February.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            if (SchetchikNazatiiKalendarOstatok == 0)
            {
                datePicker1.Value = datePicker1.Value.Value.AddMonths(1);
            }
            else if (SchetchikNazatiiKalendarOstatok == 1)
            {
                datePicker1.Value = datePicker1.Value.Value.AddDays(1);
            }
        }      
    
        /// <summary>
        /// Stores the Tag of the element the touch started on, or "" when it has none.
        /// GestureListener_Hold later reads this value.
        /// </summary>
        private void Kalendar_ManipulationStarted(object sender, System.Windows.Input.ManipulationStartedEventArgs e)
        {
            KalendarDataTag = "";
            if ((e.OriginalSource as FrameworkElement).Tag != null)
            {
                KalendarDataTag = (e.OriginalSource as FrameworkElement).Tag.ToString();
            }
        }

        /// <summary>
        /// Each tap counts as a press and redraws the calendar, but only while a worker is
        /// selected.
        /// </summary>
        private void GestureListener_Tap(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            if (listPicker1.SelectedIndex != -1)
            {
                SchetchikNazatiiKalendar = SchetchikNazatiiKalendar + 1;
                VivodKalendar(VisotaStrokKalendar, VremiaKalendar);
            }
        }

        /// <summary>
        /// A hold also increments the press counter and does nothing when no worker is selected.
        /// </summary>
        private void GestureListener_Hold(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            if (listPicker1.SelectedIndex != -1)
            {
                SchetchikNazatiiKalendar = SchetchikNazatiiKalendar + 1;
                // The single & evaluates both operands. When the counter becomes odd and the
                // touched cell had a Tag, the date picker jumps to that date, and its ValueChanged
                // handler redraws the calendar. For example, a counter of 4 becomes 5, which is
                // odd, so a tagged cell sets the date. From 5 it becomes 6, which is even, so the
                // calendar is simply redrawn.
                if (SchetchikNazatiiKalendar % 2 == 1 & KalendarDataTag != "")
                {
                    // The tag is parsed with the my_en_US culture, so it must use that culture's
                    // date format, or DateTime.Parse throws FormatException.
                    datePicker1.Value = DateTime.Parse(KalendarDataTag, my_en_US);
                }
                else
                {
                    VivodKalendar(VisotaStrokKalendar, VremiaKalendar);
                }
            }
        }
    }
}
