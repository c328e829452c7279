/*
 * Runs when the main page loads. On first launch it offers to add demo schedules and shift workers
 * to the two XML files in isolated storage, then offers a live tile and the wizard page. On every
 * load it may re-add alarms and re-register the tile's background agent. The demo path reads the
 * in-memory GrafikiFail and SmenschikiFail documents to check for name clashes and to number the
 * new entries. It then reloads each document from its file, appends the new elements and writes
 * the file back. Worker transfers point at schedules and brigades by name, so the schedules
 * written here must carry exactly those names.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Handles the page's Loaded event. It can run more than once per app session, so the
        /// first-launch block is guarded by PerviiZapusk, while the alarm and agent checks after it
        /// run on every load.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Only while PerviiZapusk is true. It is cleared at the end of this block, so a
            // completed first run is not repeated.
            if (PerviiZapusk)
            {
                // One OK/Cancel dialog built from three resource strings joined by newlines. OK
                // takes the demo path; Cancel only shows a reminder, and both then reach the
                // wizard prompt.
                MessageBoxResult ZagruzkaTri = MessageBox.Show(AppResources.Спасибо_за_установку_нашего_приложения + "\n" + AppResources.Это_первый_запуск_программы + "\n" + AppResources.Установить_демонстрационный_пример_для_лучшего_понимания, AppResources.Здравствуйте, MessageBoxButton.OKCancel);
                if (ZagruzkaTri == MessageBoxResult.OK)
                {
                    // Collects every schedule name in the in-memory document. Transfers look
                    // schedules up by name, so the demo must not add a name that already exists.
                    var GrafikiTwo = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                                     select c;
                    foreach (var GrafikDva in GrafikiTwo)
                    {
                        string NazvanieDva = (string)GrafikDva;
                        // These are the three names the demo schedules below use. A match on any
                        // one stops the whole demo.
                        if (NazvanieDva == "Дневной" || NazvanieDva == "Воспитатели" || NazvanieDva == "Железнодорожный")
                        {
                            MessageBox.Show(AppResources.График_с_именем + " " + NazvanieDva + " " + AppResources.уже_существует_Удалите_этот_график, AppResources.Ошибка, MessageBoxButton.OK);
                            // Returns from the whole Loaded handler, not only the demo branch. The
                            // wizard prompt, the PerviiZapusk reset and the alarm and agent checks
                            // are all skipped on this load, so the welcome dialog appears again on
                            // the next load.
                            return;
                        }
                    }
                    // Same clash check for shift workers, against the two demo worker names added
                    // below.
                    var SmenschikiTwo = from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")
                                        select c;
                    foreach (var SmenschikDva in SmenschikiTwo)
                    {
                        string SmenschikNazvanie = (string)SmenschikDva;
                        if (SmenschikNazvanie == "Марина" || SmenschikNazvanie == "Александр")
                        {
                            MessageBox.Show(AppResources.Сменщик_с_именем + " " + SmenschikNazvanie + " " + AppResources.уже_существует_Удалите_этого_сменщика, AppResources.Ошибка, MessageBoxButton.OK);
                            // Leaves the handler just as the schedule clash above does, and is
                            // checked only after all schedule names passed, so the files are still
                            // untouched.
                            return;
                        }
                    }
                    // First demo schedule: one brigade and one shift. Its number is the current
                    // schedule count plus one, and the next two use plus two and plus three from
                    // the same count, so with two existing schedules they become 3, 4 and 5.
                    // GrafikOtschet is text for the first day of the current month: month 3 gives
                    // "3/1/", then the year and " 12:00:00 AM", with no leading zero on the month.
                    XElement Grafik = new XElement("Grafik",
                        new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                            new XElement("GrafikNomer", GrafikiFail.Element("Grafiki").Elements("Grafik").Count() + 1),
                            new XElement("GrafikNazvanie", "Дневной"),
                            new XElement("GrafikOpisanie", "Дневной"),
                            new XElement("GrafikKolDnei", "1"),
                            new XElement("GrafikKolSmen", "1"),
                            new XElement("GrafikKolBrigad", "1"),
                            new XElement("GrafikDenPoShablonu", "1"),
                            new XElement("GrafikTip", "PN"),
                            new XElement("GrafikSvoi", "Y"),
                            new XElement("GrafikOtschet", DateTime.Now.Month + "/1/" + DateTime.Now.Year + " 12:00:00 AM"),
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
                                            new XElement("Den", "5"),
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
                                            new XElement("SmenaKonetsGalochka", "False")))),
                            new XElement("NedelnieVichodnie",
                                new XElement("NedelnieVichodnoi", "6"),
                                new XElement("NedelnieVichodnoi", "0")));
                    // Second demo schedule: two brigades and two shifts, with OsobieDen entries
                    // only under shift 2. Its name is the one the first demo worker's open-ended
                    // transfer refers to.
                    XElement GrafikTri = new XElement("Grafik",
                        new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                            new XElement("GrafikNomer", GrafikiFail.Element("Grafiki").Elements("Grafik").Count() + 2),
                            new XElement("GrafikNazvanie", "Воспитатели"),
                            new XElement("GrafikOpisanie", "Воспитатели"),
                            new XElement("GrafikKolDnei", "2"),
                            new XElement("GrafikKolSmen", "2"),
                            new XElement("GrafikKolBrigad", "2"),
                            new XElement("GrafikDenPoShablonu", "1"),
                            new XElement("GrafikTip", "N"),
                            new XElement("GrafikSvoi", "Y"),
                            new XElement("GrafikOtschet", DateTime.Now.Month + "/1/" + DateTime.Now.Year + " 12:00:00 AM"),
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
                                        new XElement("SmenaKonetsGalochka", "False")),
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
                                            new XElement("SmenaKonetsGalochka", "False")))),
                            new XElement("NedelnieVichodnie",
                                new XElement("NedelnieVichodnoi", "6"),
                                new XElement("NedelnieVichodnoi", "0")));
                    // Third demo schedule: four brigades and two shifts. Shift 2 runs from 8:00 PM
                    // to 8:00 AM, crossing midnight, and is the only shift here with
                    // SmenaKonetsGalochka set to True. Unlike the other two demos, its
                    // NedelnieVichodnie element is empty.
                    XElement GrafikChetir = new XElement("Grafik",
                        new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                            new XElement("GrafikNomer", GrafikiFail.Element("Grafiki").Elements("Grafik").Count() + 3),
                            new XElement("GrafikNazvanie", "Железнодорожный"),
                            new XElement("GrafikOpisanie", "Железнодорожный"),
                            new XElement("GrafikKolDnei", "4"),
                            new XElement("GrafikKolSmen", "2"),
                            new XElement("GrafikKolBrigad", "4"),
                            new XElement("GrafikDenPoShablonu", "1"),
                            new XElement("GrafikTip", "P"),
                            new XElement("GrafikSvoi", "Y"),
                            new XElement("GrafikOtschet", DateTime.Now.Month + "/1/" + DateTime.Now.Year + " 12:00:00 AM"),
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
                                        new XElement("SmenaKonetsGalochka", "False")),
                                new XElement("Smena",
                                    new XElement("SmenaNomer", "2"),
                                        new XElement("SmenaNazvanie", "Смена № 2"),
                                        new XElement("SmenaKratkoe", "н"),
                                        new XElement("SmenaSvet", "8"),
                                        new XElement("SmenaNachalo", "8:00 PM"),
                                        new XElement("SmenaKonets", "8:00 AM"),
                                        new XElement("SmenaNachaloGalochka", "False"),
                                        new XElement("SmenaKonetsGalochka", "True"))),
                            new XElement("NedelnieVichodnie"));
                    // The file is opened with FileMode.Open, so Grafiki.Xml must already exist; if
                    // it is missing, opening it throws and nothing is written.
                    using (var userStore = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var userFileRead = userStore.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read))
                    {
                        // Replaces the in-memory document with the file's contents before adding.
                        // The GrafikNomer values were already computed from the earlier in-memory
                        // copy.
                        GrafikiFail = XDocument.Load(userFileRead);
                        GrafikiFail.Element("Grafiki").Add(Grafik);
                        GrafikiFail.Element("Grafiki").Add(GrafikTri);
                        // The three schedules are appended in this order, so file order matches
                        // their consecutive numbers.
                        GrafikiFail.Element("Grafiki").Add(GrafikChetir);
                    }
                    // Writing uses a second, separate open. The read stream has already been
                    // disposed, and FileMode.Create truncates the file, so the saved document
                    // replaces the old contents completely.
                    using (var userStore = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var userFile = userStore.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write))
                    {
                        GrafikiFail.Save(userFile);
                    }
                    // First demo worker with two transfers. The first runs from the first of this
                    // month to "12/31/9999 11:59:59 PM", which is DateTime.MaxValue to the second,
                    // so it has no real end. The second covers days 12 to 23 of the current month
                    // on another schedule.
                    XElement Smenschik = new XElement("Smenschik",
                        new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                            new XElement("SmenschikNomer", SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Count() + 1),
                            new XElement("SmenschikNazvanie", "Марина"),
                            new XElement("Perevodi",
                                new XElement("Perevod",
                                    new XElement("PerevodVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                                        new XElement("PerevodVremiaNachalo", DateTime.Now.Month + "/1/" + DateTime.Now.Year + " 12:00:00 AM"),
                                        new XElement("PerevodVremiaKonets", "12/31/9999 11:59:59 PM"),
                                        new XElement("PerevodGrafikNazvanie", "Воспитатели"),
                                        new XElement("SmenschikBrigada", "Бригада № 1")),
                                new XElement("Perevod",
                                        new XElement("PerevodVremiaSozdania", DateTime.Now.AddSeconds(1).ToString(my_en_US)),
                                        new XElement("PerevodVremiaNachalo", DateTime.Now.Month + "/12/" + DateTime.Now.Year + " 12:00:00 AM"),
                                        new XElement("PerevodVremiaKonets", DateTime.Now.Month + "/23/" + DateTime.Now.Year + " 12:00:00 AM"),
                                        new XElement("PerevodGrafikNazvanie", "Дневной"),
                                        new XElement("SmenschikBrigada", "Бригада № 1"))));
                    // Second demo worker. Both transfers use the four-brigade schedule: first
                    // brigade 1 with no end, then days 12 to 23 in "Бригада № 4", a brigade name
                    // only that schedule defines.
                    XElement SmenschikTri = new XElement("Smenschik",
                        new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                            new XElement("SmenschikNomer", SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Count() + 2),
                            new XElement("SmenschikNazvanie", "Александр"),
                            new XElement("Perevodi",
                                new XElement("Perevod",
                                    new XElement("PerevodVremiaSozdania", DateTime.Now.ToString(my_en_US)),
                                        new XElement("PerevodVremiaNachalo", DateTime.Now.Month + "/1/" + DateTime.Now.Year + " 12:00:00 AM"),
                                        new XElement("PerevodVremiaKonets", "12/31/9999 11:59:59 PM"),
                                        new XElement("PerevodGrafikNazvanie", "Железнодорожный"),
                                        new XElement("SmenschikBrigada", "Бригада № 1")),
                                new XElement("Perevod",
                                        new XElement("PerevodVremiaSozdania", DateTime.Now.AddSeconds(1).ToString(my_en_US)),
                                        new XElement("PerevodVremiaNachalo", DateTime.Now.Month + "/12/" + DateTime.Now.Year + " 12:00:00 AM"),
                                        new XElement("PerevodVremiaKonets", DateTime.Now.Month + "/23/" + DateTime.Now.Year + " 12:00:00 AM"),
                                        new XElement("PerevodGrafikNazvanie", "Железнодорожный"),
                                        new XElement("SmenschikBrigada", "Бригада № 4"))));
                    // Same read-append-then-rewrite sequence as for Grafiki.Xml, with the same
                    // need for the file to exist already. Worker numbers come from the in-memory
                    // count taken before this reload.
                    using (var userStore = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var userFileRead = userStore.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read))
                    {
                        SmenschikiFail = XDocument.Load(userFileRead);
                        // Worker elements are added only after the schedules they name have been
                        // saved, so a failure here leaves no transfer pointing at a missing
                        // schedule.
                        SmenschikiFail.Element("Smenschiki").Add(Smenschik);
                        SmenschikiFail.Element("Smenschiki").Add(SmenschikTri);
                    }
                    // FileMode.Create truncates Smenschiki.Xml before the updated document is
                    // saved into it.
                    using (var userStore = IsolatedStorageFile.GetUserStoreForApplication())
                    using (var userFile = userStore.OpenFile("Smenschiki.Xml", FileMode.Create, FileAccess.Write))
                    {
                        SmenschikiFail.Save(userFile);
                    }
                    // Set only after both files are saved, so the flag is never true when the demo
                    // data failed to write.
                    settings.DemoPrimerSetting = true;
                    // Makes the first demo worker the main worker. The alarm check below requires
                    // this setting to be non-null.
                    settings.SmenschikOsnovnoiSetting = "Марина";
                    // Both list loaders run after the files and settings have changed, so they
                    // read the new demo data.
                    ZagruzkalistPicker1_3();
                    ZagruzkalistPicker2();
                    MessageBox.Show(AppResources.Ознакомиться_с_демонстрационным_примером_вы_можете_);
                    // The live-tile offer is skipped on low-memory devices, matching the agent
                    // block at the end of the handler.
                    if (!LowMemoryHelper.IsLowMemDevice)
                    {
                        MessageBoxResult ZagruzkaNula = MessageBox.Show(AppResources.Установить_живую_иконку_приложения_, AppResources.Подтвердите, MessageBoxButton.OKCancel);
                        if (ZagruzkaNula == MessageBoxResult.OK)
                        {
                            // Runs only on OK; declining shows where the tile can be set later.
                            ZivoiTile();
                        }
                        else
                        {
                            MessageBox.Show(AppResources.Вы_можете_установить_живую_иконку_);
                        }
                    }
                }
                else
                {
                    MessageBox.Show(AppResources.Вы_можете_установить_демонстрационный_пример_в_любое_время);
                }
                // Reached after either demo choice, but not after a name clash. OK opens the
                // wizard page.
                MessageBoxResult ZagruzkaOne = MessageBox.Show(AppResources.Вы_можете_запустить_страницу_мастера_ + "\n" + AppResources.Открыть_страницу_мастера, AppResources.Подтвердите, MessageBoxButton.OKCancel);
                if (ZagruzkaOne == MessageBoxResult.OK)
                {
                    // Navigate does not leave this method, so the statements below still run
                    // before the page changes.
                    NavigationService.Navigate(new Uri("/Master.xaml", UriKind.RelativeOrAbsolute));
                }
                // Cleared even when the wizard is opened, so the welcome dialogs are not shown on
                // later loads.
                PerviiZapusk = false;
            }
            // The non-short-circuit & evaluates both sides, with the same result as &&. Alarms
            // count only when a main worker is set and alarms are turned on.
            bool BudilnikTekush = settings.SmenschikOsnovnoiSetting != null & settings.BudilnikVklucheniSetting;
            DateTime BudilnikZavershit = settings.BudilnikDataEndSetting;
            DateTime Segodnia = DateTime.Now.Date;
            // Re-adds alarms when the stored end date falls on or before today plus period minus
            // two days. With a period of 14 the limit is today plus 12: an end 10 days away
            // triggers a refresh, while one 13 days away does not. A period of 2 compares against
            // today, and 1 against yesterday.
            if (BudilnikTekush & (BudilnikZavershit <= Segodnia.AddDays(settings.BudilnikPeriodSetting - 2)))
            {
                BudilnikiDobavit();
            }
            // The agent block runs on every load, but only on devices that are not low-memory.
            if (!LowMemoryHelper.IsLowMemDevice)
            {
                // This task object is used only for its Name in the lookups.
                PeriodicTask ZivTail = new PeriodicTask("PeriodicAgent");
                // True only when an agent with this name is registered but not currently
                // scheduled. When no agent is found at all, the block does nothing.
                if (ScheduledActionService.Find(ZivTail.Name) != null && !ScheduledActionService.Find(ZivTail.Name).IsScheduled)
                {
                    // A fresh task under the same name replaces the unscheduled one.
                    PeriodicTask ZivTileObnovi = new PeriodicTask("PeriodicAgent");
                    // A PeriodicTask needs a Description before it can be added, or Add throws.
                    ZivTileObnovi.Description = "Обновление живой иконки";
                    if (ScheduledActionService.Find(ZivTileObnovi.Name) != null)
                    {
                        // Add fails when an action with the same name is still registered, so the
                        // old one is removed first.
                        ScheduledActionService.Remove(ZivTileObnovi.Name);
                    }
                    // Add throws when the user has turned the app's background agents off or the
                    // phone's agent limit is reached; the tile is then refreshed without it.
                    try { ScheduledActionService.Add(ZivTileObnovi); }
                    catch (InvalidOperationException) { }
                    // Refreshes the tile right away, whether or not the agent was added.
                    ZivoiTileObnovlenie();
                }
            }
        }
    }
}
