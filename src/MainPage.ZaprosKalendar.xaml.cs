/*
 * Works out, for one calendar day, which shift the schedule selected in listPicker1 gives on that
 * day and which reminders fall on it. Results go into MainPage fields, not a return value. The
 * code takes the latest-created transfer whose date range covers the day and joins it to its
 * schedule. It copies the schedule's XML into parallel arrays and decodes the template string into
 * the TriGada table. It then picks a template row (NomDay) by one of three counting rules chosen
 * by Tip. Shift name, colour and times are resolved through chained 1-based indexes, and finally
 * the phone's reminders for that day are gathered.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using System.IO.IsolatedStorage;
using System.Windows.Resources;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Fills fields for the day DayOfKalendar and returns nothing. Several flags in this method
        /// are only ever set to 1 or true, never back to 0 or false, so they keep whatever value
        /// they had on entry.
        /// </summary>
        public void ZaprosKalendar(DateTime DayOfKalendar)
        {
            // With nothing selected the whole method does nothing, including the reminder lookup,
            // and every field keeps its previous value.
            if (listPicker1.SelectedIndex != -1) //Если выбран график
            {
                //находим запрос из названия в списке
                var b = from r in SmenschikiFail.Descendants("Perevod")
                        where r.Parent.Parent.Element("SmenschikNazvanie").Value == listPicker1.SelectedItem.ToString()
                        //Проверяем, не выходит ли запрос за пределы текущей даты
                        where (DateTime.Parse((string)r.Element("PerevodVremiaNachalo"), my_en_US) <= DayOfKalendar)
                        & (DateTime.Parse((string)r.Element("PerevodVremiaKonets"), my_en_US) >= DayOfKalendar)
                        //Соеденение графика и переводов
                        join c in GrafikiFail.Descendants("Grafik")
                        on (string)r.Element("PerevodGrafikNazvanie") equals (string)c.Element("GrafikNazvanie")
                        //Выбираем дату добавления для того, чтобы выбрать ближайший перевод к нужной дате
                        orderby ((DateTime)r.Element("PerevodVremiaSozdania"))
                        select new
                        {
                            // The projection keeps raw XElements and element sequences, and
                            // conversion happens later. Each Smena child sequence is flattened
                            // over all Smena elements in document order, so position k in every
                            // resulting array refers to the same Smena only if each Smena has
                            // exactly one of each child.
                            ZaprosNazvanie = c.Element("GrafikNazvanie"),
                            ZaprosOpisanie = c.Element("GrafikOpisanie"),
                            ZaprosKolDnei = c.Element("GrafikKolDnei"),
                            ZaprosKolSmen = c.Element("GrafikKolSmen"),
                            ZaprosKolBrigad = c.Element("GrafikKolBrigad"),
                            ZaprosDenPoShablonu = c.Element("GrafikDenPoShablonu"),
                            ZaprosTip = c.Element("GrafikTip"),
                            ZaprosOtschet = c.Element("GrafikOtschet"),
                            ZaprosMassiv = c.Element("GrafikShablon"),
                            ZaprosVichodnie = c.Element("DaysVichodnoi").Elements("Day").Elements("DayData"),
                            ZaprosPrazdnichnii = c.Element("DaysPrazdnichnii").Elements("Day").Elements("DayData"),
                            ZaprosRabochii = c.Element("DaysRabochii").Elements("Day").Elements("DayData"),
                            ZaprosBrigada = r.Element("SmenschikBrigada"),
                            ZaprosSmenaNomer = c.Elements("Smeni").Elements("Smena").Elements("SmenaNomer"),
                            ZaprosSmenaKratkoe = c.Elements("Smeni").Elements("Smena").Elements("SmenaKratkoe"),
                            ZaprosSmenaNazvanie = c.Elements("Smeni").Elements("Smena").Elements("SmenaNazvanie"),
                            ZaprosSmenaSvet = c.Elements("Smeni").Elements("Smena").Elements("SmenaSvet"),
                            ZaprosSmenaNachalo = c.Elements("Smeni").Elements("Smena").Elements("SmenaNachalo"),
                            ZaprosSmenaKonets = c.Elements("Smeni").Elements("Smena").Elements("SmenaKonets"),
                            ZaprosSmenaNachaloGalochka = c.Elements("Smeni").Elements("Smena").Elements("SmenaNachaloGalochka"),
                            ZaprosSmenaKonetsGalochka = c.Elements("Smeni").Elements("Smena").Elements("SmenaKonetsGalochka"),
                            ZaprosOsobieDenDen = c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("Den"),
                            ZaprosOsobieDenSmenaNomer = c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNomer"),
                            ZaprosOsobieDenSmenaNachalo = c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNachalo"),
                            ZaprosOsobieDenSmenaKonets = c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaKonets"),
                            ZaprosOsobieDenSmenaNachaloGalochka = c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNachaloGalochka"),
                            ZaprosOsobieDenSmenaKonetsGalochka = c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaKonetsGalochka"),
                            ZaprosNedelnieVichodnie = c.Elements("NedelnieVichodnie").Elements("NedelnieVichodnoi"),
                        };
                // b is a deferred query, so Count() and Last() each run it again. Because the
                // query is ordered by PerevodVremiaSozdania ascending, Last() returns the most
                // recently created transfer covering the day. For example, with transfers created
                // at T1 < T2 that both cover the day, T2's schedule is used.
                if (b.Count() != 0)
                {
                    //запрос не пустой
                    ZaprosNePustoi = true;
                    //выбираем последний (наиболее подходящий и актуальный запрос)
                    var e = b.Last();

                    //сохраняем выбранные данные графика в локальные переменные
                    Nazvanie = (string)e.ZaprosNazvanie;
                    // The string casts give null for a missing element, so Opisanie, Tip, Otschet
                    // and the others become null rather than failing.
                    Opisanie = (string)e.ZaprosOpisanie;
                    // Explicit int conversion of an XElement throws when the element is missing or
                    // its text is not an integer. A schedule lacking GrafikKolDnei,
                    // GrafikKolBrigad, GrafikKolSmen or GrafikDenPoShablonu therefore aborts the
                    // method here.
                    KolDnei = (int)e.ZaprosKolDnei;
                    KolBrigad = (int)e.ZaprosKolBrigad;
                    KolSmen = (int)e.ZaprosKolSmen;
                    DenPoShablonu = (int)e.ZaprosDenPoShablonu;
                    Tip = (string)e.ZaprosTip;
                    Otschet = (string)e.ZaprosOtschet;
                    Massiv = (string)e.ZaprosMassiv;
                    BrigadaNazvanieZapros = (string)e.ZaprosBrigada;

                    // Each array below is sized by its sequence's Count() and filled in
                    // enumeration order, so the index of an entry matches its Smena's position in
                    // the schedule.
                    var x = e.ZaprosSmenaKratkoe;
                    SmenaKratkoeM = new string[x.Count()];
                    int rx1 = 0;
                    foreach (XElement d in x)
                    {
                        SmenaKratkoeM[rx1] = (string)d;
                        rx1++;
                    }
                    var x1 = e.ZaprosSmenaNazvanie;
                    SmenaNazvanieM = new string[x1.Count()];
                    int rx2 = 0;
                    foreach (XElement d in x1)
                    {
                        SmenaNazvanieM[rx2] = (string)d;
                        rx2++;
                    }
                    // SmenaNomer turns a template cell value t into a shift position: SmenaNomer[t
                    // - 1] is itself 1-based into SmenaNazvanieM, SmenaKratkoeM and the time
                    // arrays.
                    var x2 = e.ZaprosSmenaNomer;
                    SmenaNomer = new int[x2.Count()];
                    int rx3 = 0;
                    foreach (XElement d in x2)
                    {
                        SmenaNomer[rx3] = (int)d;
                        rx3++;
                    }
                    // SmenaSvet holds 1-based indexes into the SmenaSvetR, SmenaSvetG and
                    // SmenaSvetB colour component arrays.
                    var x3 = e.ZaprosSmenaSvet;
                    SmenaSvet = new int[x3.Count()];
                    int rx4 = 0;
                    foreach (XElement d in x3)
                    {
                        SmenaSvet[rx4] = (int)d;
                        rx4++;
                    }
                    // Three lists of individual dates: extra days off, holidays and extra working
                    // days. They are later compared with DayOfKalendar by exact DateTime equality.
                    var x4 = e.ZaprosVichodnie;
                    DayVichodnie = new DateTime[x4.Count()];
                    int rx5 = 0;
                    foreach (XElement d in x4)
                    {
                        DayVichodnie[rx5] = (DateTime)d;
                        rx5++;
                    }
                    var x5 = e.ZaprosPrazdnichnii;
                    DayPrazdnichnie = new DateTime[x5.Count()];
                    int rx6 = 0;
                    foreach (XElement d in x5)
                    {
                        DayPrazdnichnie[rx6] = (DateTime)d;
                        rx6++;
                    }
                    var x6 = e.ZaprosRabochii;
                    DayRabochii = new DateTime[x6.Count()];
                    int rx7 = 0;
                    foreach (XElement d in x6)
                    {
                        DayRabochii[rx7] = (DateTime)d;
                        rx7++;
                    }

                    // Weekly days off are stored as numbers compared with (int)DayOfWeek, where
                    // Sunday is 0 and Saturday is 6.
                    var x7 = e.ZaprosNedelnieVichodnie;
                    VichodnieDniNedelnie = new int[x7.Count()];
                    int rx8 = 0;
                    foreach (XElement d in x7)
                    {
                        VichodnieDniNedelnie[rx8] = (int)d;
                        rx8++;
                    }
                    // When Tip is "O", the shift time and special-day arrays are not refilled, so
                    // they keep the values of the previous call.
                    if (Tip != "O")
                    {


                        // These four arrays hold each shift's default start, end and the two
                        // Galochka strings. They are used when no special-day entry applies.
                        var x8 = e.ZaprosSmenaNachalo;
                        SmenaNachaloM = new DateTime[x8.Count()];
                        int rx9 = 0;
                        foreach (XElement d in x8)
                        {
                            SmenaNachaloM[rx9] = (DateTime)d;
                            rx9++;
                        }
                        var x9 = e.ZaprosSmenaKonets;
                        SmenaKonetsM = new DateTime[x9.Count()];
                        int rx10 = 0;
                        foreach (XElement d in x9)
                        {
                            SmenaKonetsM[rx10] = (DateTime)d;
                            rx10++;
                        }
                        var x10 = e.ZaprosSmenaNachaloGalochka;
                        SmenaNachaloGalochkaM = new string[x10.Count()];
                        int rx11 = 0;
                        foreach (XElement d in x10)
                        {
                            SmenaNachaloGalochkaM[rx11] = (string)d;
                            rx11++;
                        }
                        var x11 = e.ZaprosSmenaKonetsGalochka;
                        SmenaKonetsGalochkaM = new string[x11.Count()];
                        int rx12 = 0;
                        foreach (XElement d in x11)
                        {
                            SmenaKonetsGalochkaM[rx12] = (string)d;
                            rx12++;
                        }
                        // OsobieDen entries are flattened across all shifts into parallel arrays.
                        // Entry zz pairs OsobieDenDenM[zz] (a day code as text) with
                        // OsobieDenSmenaNomerM[zz] (a shift number as text). This pairing relies
                        // on every OsobieDen having each child once.
                        var x12 = e.ZaprosOsobieDenDen;
                        OsobieDenDenM = new string[x12.Count()];
                        int rx13 = 0;
                        foreach (XElement d in x12)
                        {
                            OsobieDenDenM[rx13] = (string)d;
                            rx13++;
                        }
                        var x13 = e.ZaprosOsobieDenSmenaNomer;
                        OsobieDenSmenaNomerM = new string[x13.Count()];
                        int rx14 = 0;
                        foreach (XElement d in x13)
                        {
                            OsobieDenSmenaNomerM[rx14] = (string)d;
                            rx14++;
                        }
                        var x14 = e.ZaprosOsobieDenSmenaNachalo;
                        OsobieDenSmenaNachaloM = new DateTime[x14.Count()];
                        int rx15 = 0;
                        foreach (XElement d in x14)
                        {
                            OsobieDenSmenaNachaloM[rx15] = (DateTime)d;
                            rx15++;
                        }
                        var x15 = e.ZaprosOsobieDenSmenaKonets;
                        OsobieDenSmenaKonetsM = new DateTime[x15.Count()];
                        int rx16 = 0;
                        foreach (XElement d in x15)
                        {
                            OsobieDenSmenaKonetsM[rx16] = (DateTime)d;
                            rx16++;
                        }
                        var x16 = e.ZaprosOsobieDenSmenaNachaloGalochka;
                        OsobieDenSmenaNachaloGalochkaM = new string[x16.Count()];
                        int rx17 = 0;
                        foreach (XElement d in x16)
                        {
                            OsobieDenSmenaNachaloGalochkaM[rx17] = (string)d;
                            rx17++;
                        }
                        var x17 = e.ZaprosOsobieDenSmenaKonetsGalochka;
                        OsobieDenSmenaKonetsGalochkaM = new string[x17.Count()];
                        int rx18 = 0;
                        foreach (XElement d in x17)
                        {
                            OsobieDenSmenaKonetsGalochkaM[rx18] = (string)d;
                            rx18++;
                        }

                    }

                    //Запрос для выбора номера бригады в этом графике
                    var c1 = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("Brigadi").Elements("Brigada").Descendants("BrigadaNomer")
                             where (c.Parent.Parent.Parent.Element("GrafikNazvanie").Value == Nazvanie)
                             where c.Parent.Element("BrigadaNazvanie").Value == BrigadaNazvanieZapros
                             select c;
                    // The brigade is matched by schedule name and by the brigade name stored on
                    // the transfer. Single() throws unless exactly one BrigadaNomer matches. The
                    // number is 1-based and later used as the column Brigada - 1 of TriGada.
                    Brigada = (int)c1.Single();

                    // Massiv is read row by row, one character per cell, into KolDnei rows by
                    // KolBrigad columns. For example, KolDnei 2, KolBrigad 3 and Massiv "120301"
                    // give row 0 = {1,2,0} and row 1 = {3,0,1}. Massiv needs at least
                    // KolDnei*KolBrigad characters.
                    TriGada = new int[KolDnei, KolBrigad];
                    int n = 0;
                    for (int i = 0; i < KolDnei; i++)
                    {
                        for (int j = 0; j < KolBrigad; j++)
                        {
                            // Each cell comes from one character, so cell values range from 0 to
                            // 9. A non-digit character makes Convert.ToInt16 throw a
                            // FormatException.
                            TriGada[i, j] = Convert.ToInt16((Massiv[n]).ToString());
                            n++;
                        }
                    }
                    // Under "P", the template rows repeat day after day with no regard to weekdays
                    // or listed dates.
                    if (Tip == "P") //"Подряд"
                    {
                        // Ticks / TicksPerDay counts whole days since DateTime.MinValue, and
                        // DenPoShablonu shifts the starting row. For example, a day count of
                        // 735002 with DenPoShablonu 3 and KolDnei 4 gives (735002 + 2) % 4 = 0,
                        // which is row 0.
                        NomDay = (int)((DayOfKalendar.Ticks / (TimeSpan.TicksPerDay) + DenPoShablonu - 1) % KolDnei);

                        // A cell value of 0 means the brigade is off that day. Any other value is
                        // a 1-based index into SmenaNomer.
                        if (TriGada[NomDay, Brigada - 1] != 0)
                        {
                            VichodnoiDenPoShablonu = 0;
                        }
                        else
                        {
                            VichodnoiDenPoShablonu = 1;
                        }
                        // Логика для смены
                        //--- Проверка
                        foreach (DateTime item in DayVichodnie)
                        {
                            // Matches only when the stored date, including its time part, equals
                            // DayOfKalendar exactly.
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiSegodnia = 1;
                            }
                        }
                        foreach (DateTime item in DayRabochii)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiRabochiiSegodnia = 1;
                            }
                        }
                        foreach (DateTime item in DayPrazdnichnie)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiSegodnia = 1;
                            }
                            // PredPrazdnichniiSegodnia marks that the following day is in the
                            // holiday list.
                            if (item == DayOfKalendar.AddDays(1))
                            {
                                PredPrazdnichniiSegodnia = 1;
                            }
                        }
                        // Lookup chain for a working day: the cell value t gives shift s =
                        // SmenaNomer[t - 1], then the colour index c = SmenaSvet[s - 1]. For
                        // example, t = 2, SmenaNomer = {3,1} and SmenaSvet = {4} give s = 1 and c
                        // = 4, so red comes from SmenaSvetR[3].
                        if (VichodnoiDenPoShablonu == 0)
                        {
                            VichodnoiSegodnia = false;
                            SmenaSvetRed = SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                            SmenaSvetGreen = SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                            SmenaSvetBlue = SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                            SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                            SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                            // Special-day entries are scanned in order. Each entry that matches
                            // overwrites the times set by an earlier match, so the last matching
                            // entry wins. OsobiiDen is only set to true here and is never reset in
                            // this method.
                            for (int zz = 0; zz < OsobieDenDenM.Length; zz++)
                            {
                                // A weekday entry matches when its day code equals today's
                                // DayOfWeek number and its shift number equals the shift s worked
                                // today.
                                if (OsobieDenDenM[zz] == ((int)DayOfKalendar.DayOfWeek).ToString() & OsobieDenSmenaNomerM[zz] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString())
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[zz];
                                    SmenaKonets = OsobieDenSmenaKonetsM[zz];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[zz];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[zz];
                                }
                                // Code "7" applies when tomorrow is a listed holiday but today is
                                // not.
                                if (OsobieDenDenM[zz] == "7" & OsobieDenSmenaNomerM[zz] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString() & PredPrazdnichniiSegodnia == 1 & !(PrazdnichniiSegodnia == 1))
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[zz];
                                    SmenaKonets = OsobieDenSmenaKonetsM[zz];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[zz];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[zz];
                                }
                                // Code "8" applies when today is in the extra days-off list. Only
                                // the "P" branch checks this code.
                                if (OsobieDenDenM[zz] == "8" & OsobieDenSmenaNomerM[zz] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString() & PrazdnichniiVichodnoiSegodnia == 1)
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[zz];
                                    SmenaKonets = OsobieDenSmenaKonetsM[zz];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[zz];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[zz];
                                }
                            }
                            // Without a matching special entry, the shift's default times at
                            // position s - 1 are used.
                            if (!OsobiiDen)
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

                    // Under "N", the template advances only on working days. The row is found by
                    // counting working days since the reference date Otschet.
                    if (Tip == "N") //"Неделя"
                    {
                        // Находим разницу между отчётом и сегодняшним днём
                        int ras1 = 0;
                        // ras1 counts extra days off up to and including today. Today's match also
                        // raises PrazdnichniiVichodnoiSegodnia. This assumes those dates do not
                        // fall on weekly days off, which are subtracted separately.
                        foreach (DateTime item in DayVichodnie)
                        {
                            if (item < DayOfKalendar)
                            {
                                ras1++;
                            }
                            else
                                if (item == DayOfKalendar)
                                {
                                    PrazdnichniiVichodnoiSegodnia = 1;
                                    ras1++;
                                }
                        }
                        int ras2 = 0;
                        // ras2 counts extra working days up to and including today. These are
                        // added back, because they fall on days that would otherwise be skipped.
                        foreach (DateTime item in DayRabochii)
                        {
                            if (item < DayOfKalendar)
                            {
                                ras2++;
                            }
                            else
                                if (item == DayOfKalendar)
                                {
                                    PrazdnichniiRabochiiSegodnia = 1;
                                    ras2++;
                                }
                        }
                        foreach (DateTime item in DayPrazdnichnie)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiSegodnia = 1;
                            }
                            if (item == DayOfKalendar.AddDays(1))
                            {
                                PredPrazdnichniiSegodnia = 1;
                            }
                        }
                        //находим, выходной ли сегодня человек или смена
                        if (VichodnieDniNedelnie.Length > 0)
                        {
                            // VichodnieDniNedelniePoisk becomes 1 when today's weekday is one of
                            // the weekly days off. It is never reset to 0 here.
                            for (int z = 0; z < VichodnieDniNedelnie.Length; z++)
                            {
                                if ((int)DayOfKalendar.DayOfWeek == VichodnieDniNedelnie[z])
                                {
                                    VichodnieDniNedelniePoisk = 1;
                                }
                            }
                        }
                        // & binds tighter than ||, so the day is worked if it is neither a weekly
                        // nor a listed day off, or if it is listed as an extra working day
                        // regardless of both.
                        if (VichodnieDniNedelniePoisk == 0 & PrazdnichniiVichodnoiSegodnia == 0 || PrazdnichniiRabochiiSegodnia == 1)
                        {
                            VichodnoiSegodnia = false;
                            // ras is the whole-day distance from Otschet, parsed with my_en_US, to
                            // today. Week is the number of complete weeks in it, rounded down.
                            TimeSpan ras = DayOfKalendar - DateTime.Parse(Otschet, my_en_US);
                            int Week = (int)(Math.Floor(ras.TotalDays / 7));
                            int ras5 = 0;
                            // ras5 counts weekly days off in the partial last week, from Otschet +
                            // Week*7 up to and including today.
                            for (DateTime i = DateTime.Parse(Otschet, my_en_US).AddDays(Week * 7); i <= DayOfKalendar; i = i.AddDays(1))
                            {
                                for (int z = 0; z < VichodnieDniNedelnie.Length; z++)
                                {
                                    if ((int)i.DayOfWeek == VichodnieDniNedelnie[z])
                                    {
                                        ras5++;
                                    }
                                }
                            }
                            // ras6 is the total number of weekly days off, and the row is then
                            // computed from days minus days off plus working overrides, modulo
                            // KolDnei. For example, 10 days after Otschet (a Monday), with weekly
                            // days off {6,0}, KolDnei 5 and DenPoShablonu 1, the values are Week
                            // 1, ras5 0 and ras6 2, giving (10 - 2) % 5 = row 3. The added KolDnei
                            // then modulo again keeps dates before Otschet in range: -3 gives (-3
                            // + 5) % 5 = 2.
                            int ras6 = Week * VichodnieDniNedelnie.Length + ras5;
                            //проверка на выходной


                            NomDay = (int)(((ras.TotalDays - ras6 - ras1 + ras2 + DenPoShablonu - 1) % KolDnei + KolDnei) % KolDnei);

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
                                // Unlike "P", only the weekday and "7" special-day codes are
                                // checked in this branch.
                                for (int zz = 0; zz < OsobieDenDenM.Length; zz++)
                                {
                                    if (OsobieDenDenM[zz] == ((int)DayOfKalendar.DayOfWeek).ToString() & OsobieDenSmenaNomerM[zz] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString())
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[zz];
                                        SmenaKonets = OsobieDenSmenaKonetsM[zz];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[zz];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[zz];
                                    }
                                    if (OsobieDenDenM[zz] == "7" & OsobieDenSmenaNomerM[zz] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString() & PredPrazdnichniiSegodnia == 1 & !(PrazdnichniiSegodnia == 1))
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[zz];
                                        SmenaKonets = OsobieDenSmenaKonetsM[zz];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[zz];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[zz];
                                    }
                                }
                                if (!OsobiiDen)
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
                    // Under "PN", the brigade's row advances once per seven-day block counted from
                    // DateTime.MinValue, which is a Monday. Weekly and listed days off are checked
                    // first, as in "N".
                    if (Tip == "PN") //"Подряд и неделя"
                    {
                        // Логика для смены
                        //--- Проверка
                        foreach (DateTime item in DayVichodnie)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiSegodnia = 1;
                            }
                        }
                        foreach (DateTime item in DayRabochii)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiRabochiiSegodnia = 1;
                            }
                        }
                        foreach (DateTime item in DayPrazdnichnie)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiSegodnia = 1;
                            }
                            if (item == DayOfKalendar.AddDays(1))
                            {
                                PredPrazdnichniiSegodnia = 1;
                            }
                        }
                        if (VichodnieDniNedelnie.Length > 0)
                        {
                            for (int z = 0; z < VichodnieDniNedelnie.Length; z++)
                            {
                                if ((int)DayOfKalendar.DayOfWeek == VichodnieDniNedelnie[z])
                                {
                                    VichodnieDniNedelniePoisk = 1;
                                }
                            }
                        }
                        if (VichodnieDniNedelniePoisk == 0 & PrazdnichniiVichodnoiSegodnia == 0 || PrazdnichniiRabochiiSegodnia == 1)
                        {
                            VichodnoiSegodnia = false;
                            // Integer division by 7 turns the day count into a week count, and
                            // DenPoShablonu - 1 shifts the starting row by whole weeks. For
                            // example, a day count of 700 with DenPoShablonu 2 and KolDnei 3 gives
                            // (700 + 7) / 7 = 101, and 101 % 3 = row 2.
                            NomDay = (int)((DayOfKalendar.Ticks / (TimeSpan.TicksPerDay) + (DenPoShablonu - 1) * 7) / 7) % KolDnei;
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
                                // As in "N", the "8" special-day code is not checked here.
                                for (int zz = 0; zz < OsobieDenDenM.Length; zz++)
                                {
                                    if (OsobieDenDenM[zz] == ((int)DayOfKalendar.DayOfWeek).ToString() & OsobieDenSmenaNomerM[zz] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString())
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[zz];
                                        SmenaKonets = OsobieDenSmenaKonetsM[zz];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[zz];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[zz];
                                    }
                                    if (OsobieDenDenM[zz] == "7" & OsobieDenSmenaNomerM[zz] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString() & PredPrazdnichniiSegodnia == 1 & !(PrazdnichniiSegodnia == 1))
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[zz];
                                        SmenaKonets = OsobieDenSmenaKonetsM[zz];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[zz];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[zz];
                                    }
                                }
                                if (!OsobiiDen)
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
                //если запрос пуст
                else
                {
                    // No transfer covers the day, so none of the schedule fields above are updated
                    // on this call.
                    ZaprosNePustoi = false;
                }
                //Напоминания
                //Открываем уже созданные напоминания
                reminders =
                    from r in ScheduledActionService.GetActions<Microsoft.Phone.Scheduler.Reminder>()
                    orderby r.BeginTime
                    select r;
                //Выводим только тех, кто имеет сегодняшние даты
                var zapros2 = from c in reminders
                              where c.BeginTime.Date == DayOfKalendar
                              select c.BeginTime;
                // The comparison uses BeginTime.Date, so it only matches when DayOfKalendar has no
                // time of day. With no reminders, ZaprosZametkiNePustoi and the reminder arrays
                // are left as they were.
                if (zapros2.Count() != 0)
                {
                    ZaprosZametkiNePustoi = true;
                    ZametkiNachaloM = new DateTime[zapros2.Count()];
                    int rx1 = 0;
                    foreach (DateTime d in zapros2)
                    {
                        ZametkiNachaloM[rx1] = d;
                        rx1++;
                    }
                }
                // Titles are selected with the same filter and BeginTime ordering as the start
                // times, so ZametkiTitleM[k] belongs to the reminder at ZametkiNachaloM[k].
                var zapros3 = from c in reminders
                              where c.BeginTime.Date == DayOfKalendar
                              select c.Title;
                if (zapros3.Count() != 0)
                {
                    ZametkiTitleM = new string[zapros3.Count()];
                    int rx2 = 0;
                    foreach (string d in zapros3)
                    {
                        ZametkiTitleM[rx2] = d;
                        rx2++;
                    }
                }
                // Content follows the same filter and order, which keeps ZametkiContentM aligned
                // index by index with the start time and title arrays.
                var zapros4 = from c in reminders
                              where c.BeginTime.Date == DayOfKalendar
                              select c.Content;
                if (zapros4.Count() != 0)
                {
                    ZametkiContentM = new string[zapros4.Count()];
                    int rx3 = 0;
                    foreach (string d in zapros4)
                    {
                        ZametkiContentM[rx3] = d;
                        rx3++;
                    }
                }
            }
        }
    }
}
