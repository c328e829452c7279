/*
 * Works out what a chosen work schedule gives one crew on one calendar date. It reads the schedule
 * picked in listPicker2 from the GrafikiFail XML and copies its settings and per-shift lists into
 * fields of MainPage. It then turns the pattern string into a day-by-crew table and picks a row by
 * one of three counting rules, chosen by Tip: "P" advances every calendar day, "N" advances only
 * on working days, and "PN" advances once per week. The result goes into shared fields: whether
 * the day is off, the shift's name, colour and start and end values. Callers read those fields
 * after the call.
 */
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using System.Windows.Threading;
using System.IO.IsolatedStorage;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Security.Cryptography;

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// DayOfKalendar is compared for exact equality with dates from the XML, so its time of day
        /// must match theirs (normally midnight). Brigada is the 1-based crew number and becomes
        /// column Brigada - 1 of TriGada. The method never returns a value. The flag fields it
        /// touches are only ever set to 1 or true here, never cleared, so a caller that needs fresh
        /// results must reset them before each call.
        /// </summary>
        private void ZaprosGrafik(DateTime DayOfKalendar, int Brigada)
        {
            // With nothing selected in listPicker2, the method returns without touching any field,
            // ZaprosNePustoi included.
            if (listPicker2.SelectedIndex != -1)
            {
                // Keeps every Grafik whose name matches the selected picker text and whose
                // GrafikOtschet start date, parsed with the my_en_US culture, is on or before the
                // requested date. The query is deferred, so it runs again each time it is
                // enumerated.
                var ZaprosGrafik =
                           from c in GrafikiFail.Descendants("Grafik")
                           where c.Element("GrafikNazvanie").Value == listPicker2.SelectedItem.ToString() && DateTime.Parse((string)c.Element("GrafikOtschet"), my_en_US) <= DayOfKalendar
                           select new
                           {
                               // Elements that occur once per schedule are held as XElement and
                               // converted further down. Each Elements chain flattens the matching
                               // children of all Smena (or Brigada) nodes into one sequence in
                               // document order, so position k in each sequence belongs to the
                               // k-th shift.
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
                               ZaprosSmenaNomer = c.Elements("Smeni").Elements("Smena").Elements("SmenaNomer"),
                               ZaprosSmenaKratkoe = c.Elements("Smeni").Elements("Smena").Elements("SmenaKratkoe"),
                               ZaprosSmenaNazvanie = c.Elements("Smeni").Elements("Smena").Elements("SmenaNazvanie"),
                               ZaprosSmenaSvet = c.Elements("Smeni").Elements("Smena").Elements("SmenaSvet"),
                               ZaprosSmenaNachalo = c.Elements("Smeni").Elements("Smena").Elements("SmenaNachalo"),
                               ZaprosSmenaKonets = c.Elements("Smeni").Elements("Smena").Elements("SmenaKonets"),
                               ZaprosSmenaNachaloGalochka = c.Elements("Smeni").Elements("Smena").Elements("SmenaNachaloGalochka"),
                               ZaprosSmenaKonetsGalochka = c.Elements("Smeni").Elements("Smena").Elements("SmenaKonetsGalochka"),
                               ZaprosDayBrigadaNomer = c.Elements("Brigadi").Elements("Brigada").Elements("BrigadaNomer"),
                               ZaprosDayBrigadaNazvanie = c.Elements("Brigadi").Elements("Brigada").Elements("BrigadaNazvanie"),
                               ZaprosOsobieDenDen = c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("Den"),
                               ZaprosOsobieDenSmenaNomer = c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNomer"),
                               ZaprosOsobieDenSmenaNachalo = c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNachalo"),
                               ZaprosOsobieDenSmenaKonets = c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaKonets"),
                               ZaprosOsobieDenSmenaNachaloGalochka = c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNachaloGalochka"),
                               ZaprosOsobieDenSmenaKonetsGalochka = c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaKonetsGalochka"),
                               ZaprosNedelnieVichodnie = c.Elements("NedelnieVichodnie").Elements("NedelnieVichodnoi")
                           };
                // Count runs the whole query, and the Last call below runs it a second time.
                if (ZaprosGrafik.Count() != 0)
                {
                    // A true value means the fields below describe a schedule for this date. An
                    // empty result sets it false in the else branch and changes nothing else.
                    ZaprosNePustoi = true;
                    // Last picks the matching entry that comes last in the file. If one name has
                    // several entries already started by this date, file order decides, not the
                    // latest start date.
                    var pp = ZaprosGrafik.Last();
                    Nazvanie = (string)pp.ZaprosNazvanie;
                    Opisanie = (string)pp.ZaprosOpisanie;
                    // The explicit XElement-to-int conversion throws on a missing element or on
                    // text that is not an integer. A missing string element gives null instead.
                    KolDnei = (int)pp.ZaprosKolDnei;
                    KolBrigad = (int)pp.ZaprosKolBrigad;
                    KolSmen = (int)pp.ZaprosKolSmen;
                    DenPoShablonu = (int)pp.ZaprosDenPoShablonu;
                    Tip = (string)pp.ZaprosTip;
                    Otschet = (string)pp.ZaprosOtschet;
                    // Massiv holds the rotation pattern as one string of single digits, which the
                    // TriGada table is built from below.
                    Massiv = (string)pp.ZaprosMassiv;
                    var SmenaKratkoeQuery = pp.ZaprosSmenaKratkoe;
                    // Every copy loop below follows the same pattern: it sizes the array by
                    // counting the sequence, then fills it in order. The array length therefore
                    // equals the number of matching XML elements, and index k stays tied to the
                    // k-th shift.
                    SmenaKratkoeM = new string[SmenaKratkoeQuery.Count<XElement>()];
                    int SmenaKolichestvo = 0;
                    foreach (var SmenaKratkoe in SmenaKratkoeQuery)
                    {
                        SmenaKratkoeM[SmenaKolichestvo] = (string)SmenaKratkoe;
                        SmenaKolichestvo++;
                    }
                    var SmenaNazvanieQuery = pp.ZaprosSmenaNazvanie;
                    SmenaNazvanieM = new string[SmenaNazvanieQuery.Count<XElement>()];
                    int SmenaKolichestvo1 = 0;
                    foreach (var SmenaNazvanie in SmenaNazvanieQuery)
                    {
                        SmenaNazvanieM[SmenaKolichestvo1] = (string)SmenaNazvanie;
                        SmenaKolichestvo1++;
                    }
                    var SmenaNomerQuery = pp.ZaprosSmenaNomer;
                    // SmenaNomer[k] is the 1-based shift number stored on the k-th Smena. Pattern
                    // digits select an entry here, and its value minus one then indexes the name,
                    // short-name, colour and time arrays.
                    SmenaNomer = new int[SmenaNomerQuery.Count<XElement>()];
                    int SmenaKolichestvo2 = 0;
                    foreach (var SmenaNomer1 in SmenaNomerQuery)
                    {
                        SmenaNomer[SmenaKolichestvo2] = (int)SmenaNomer1;
                        SmenaKolichestvo2++;
                    }

                    var SmenaSvetQuery = pp.ZaprosSmenaSvet;
                    // Each SmenaSvet value is a 1-based index into the SmenaSvetR, SmenaSvetG and
                    // SmenaSvetB colour component arrays.
                    SmenaSvet = new int[SmenaSvetQuery.Count<XElement>()];
                    int SmenaSvetKolichestvo2 = 0;
                    foreach (var SmenaSvet1 in SmenaSvetQuery)
                    {
                        SmenaSvet[SmenaSvetKolichestvo2] = (int)SmenaSvet1;
                        SmenaSvetKolichestvo2++;
                    }
                    // The three date lists are specific days off, holidays and working days. The
                    // branches below check each one against the requested date.
                    var DayVichodnieQuery = pp.ZaprosVichodnie;
                    DayVichodnie = new DateTime[DayVichodnieQuery.Count<XElement>()];
                    int DayVichodnieKolichestvo = 0;
                    foreach (var DayVichodnie1 in DayVichodnieQuery)
                    {
                        DayVichodnie[DayVichodnieKolichestvo] = (DateTime)DayVichodnie1;
                        DayVichodnieKolichestvo++;
                    }
                    var DayPrazdnichniiQuery = pp.ZaprosPrazdnichnii;
                    DayPrazdnichnie = new DateTime[DayPrazdnichniiQuery.Count<XElement>()];
                    int DayPrazdnichniiKolichestvo = 0;
                    foreach (var DayPrazdnichnii1 in DayPrazdnichniiQuery)
                    {
                        DayPrazdnichnie[DayPrazdnichniiKolichestvo] = (DateTime)DayPrazdnichnii1;
                        DayPrazdnichniiKolichestvo++;
                    }
                    var DayRabochiiQuery = pp.ZaprosRabochii;
                    DayRabochii = new DateTime[DayRabochiiQuery.Count<XElement>()];
                    int DayRabochiiKolichestvo = 0;
                    foreach (var DayRabochii1 in DayRabochiiQuery)
                    {
                        DayRabochii[DayRabochiiKolichestvo] = (DateTime)DayRabochii1;
                        DayRabochiiKolichestvo++;
                    }
                    var VichodnieDniNedelnieQuery = pp.ZaprosNedelnieVichodnie;
                    // These are weekday numbers in .NET DayOfWeek form, Sunday 0 to Saturday 6,
                    // compared with (int)DayOfKalendar.DayOfWeek.
                    VichodnieDniNedelnie = new int[VichodnieDniNedelnieQuery.Count<XElement>()];
                    int VichodnieDniNedelnie2 = 0;
                    foreach (var VichodnieDniNedelnie1 in VichodnieDniNedelnieQuery)
                    {
                        VichodnieDniNedelnie[VichodnieDniNedelnie2] = (int)VichodnieDniNedelnie1;
                        VichodnieDniNedelnie2++;
                    }
                    // Shift times, check-mark strings and special-day data are loaded only for
                    // types other than "O". For type "O" those arrays keep whatever an earlier
                    // call left in them, and none of the three branches below runs.
                    if (Tip != "O")
                    {
                        var SmenaNachaloQuery = pp.ZaprosSmenaNachalo;
                        SmenaNachaloM = new DateTime[SmenaNachaloQuery.Count<XElement>()];
                        int SmenaKolichestvo4 = 0;
                        foreach (var SmenaNachalo1 in SmenaNachaloQuery)
                        {
                            SmenaNachaloM[SmenaKolichestvo4] = (DateTime)SmenaNachalo1;
                            SmenaKolichestvo4++;
                        }
                        var SmenaKonetsQuery = pp.ZaprosSmenaKonets;
                        SmenaKonetsM = new DateTime[SmenaKonetsQuery.Count<XElement>()];
                        int SmenaKolichestvo5 = 0;
                        foreach (var SmenaKonets1 in SmenaKonetsQuery)
                        {
                            SmenaKonetsM[SmenaKolichestvo5] = (DateTime)SmenaKonets1;
                            SmenaKolichestvo5++;
                        }
                        var SmenaNachaloGalochkaQuery = pp.ZaprosSmenaNachaloGalochka;
                        SmenaNachaloGalochkaM = new string[SmenaNachaloGalochkaQuery.Count<XElement>()];
                        int SmenaKolichestvo6 = 0;
                        foreach (var SmenaNachaloGalochka1 in SmenaNachaloGalochkaQuery)
                        {
                            SmenaNachaloGalochkaM[SmenaKolichestvo6] = (string)SmenaNachaloGalochka1;
                            SmenaKolichestvo6++;
                        }

                        var SmenaKonetsGalochkaQuery = pp.ZaprosSmenaKonetsGalochka;
                        SmenaKonetsGalochkaM = new string[SmenaKonetsGalochkaQuery.Count<XElement>()];
                        int SmenaKolichestvo7 = 0;
                        foreach (var SmenaKonetsGalochka1 in SmenaKonetsGalochkaQuery)
                        {
                            SmenaKonetsGalochkaM[SmenaKolichestvo7] = (string)SmenaKonetsGalochka1;
                            SmenaKolichestvo7++;
                        }

                        var OsobieDenDenQuery = pp.ZaprosOsobieDenDen;
                        // The special-day day and shift-number values are kept as strings and
                        // later compared with ToString() output, not parsed.
                        OsobieDenDenM = new string[OsobieDenDenQuery.Count<XElement>()];
                        int SmenaKolichestvo8 = 0;
                        foreach (var OsobieDenDen1 in OsobieDenDenQuery)
                        {
                            OsobieDenDenM[SmenaKolichestvo8] = (string)OsobieDenDen1;
                            SmenaKolichestvo8++;
                        }

                        var OsobieDenSmenaNomerQuery = pp.ZaprosOsobieDenSmenaNomer;
                        OsobieDenSmenaNomerM = new string[OsobieDenSmenaNomerQuery.Count<XElement>()];
                        int SmenaKolichestvo9 = 0;
                        foreach (var OsobieDenSmenaNomer1 in OsobieDenSmenaNomerQuery)
                        {
                            OsobieDenSmenaNomerM[SmenaKolichestvo9] = (string)OsobieDenSmenaNomer1;
                            SmenaKolichestvo9++;
                        }

                        var OsobieDenSmenaNachaloQuery = pp.ZaprosOsobieDenSmenaNachalo;
                        OsobieDenSmenaNachaloM = new DateTime[OsobieDenSmenaNachaloQuery.Count<XElement>()];
                        int SmenaKolichestvo10 = 0;
                        foreach (var OsobieDenSmenaNachalo1 in OsobieDenSmenaNachaloQuery)
                        {
                            OsobieDenSmenaNachaloM[SmenaKolichestvo10] = (DateTime)OsobieDenSmenaNachalo1;
                            SmenaKolichestvo10++;
                        }

                        var OsobieDenSmenaKonetsQuery = pp.ZaprosOsobieDenSmenaKonets;
                        OsobieDenSmenaKonetsM = new DateTime[OsobieDenSmenaKonetsQuery.Count<XElement>()];
                        int SmenaKolichestvo11 = 0;
                        foreach (var OsobieDenSmenaKonets1 in OsobieDenSmenaKonetsQuery)
                        {
                            OsobieDenSmenaKonetsM[SmenaKolichestvo11] = (DateTime)OsobieDenSmenaKonets1;
                            SmenaKolichestvo11++;
                        }

                        var OsobieDenSmenaNachaloGalochkaQuery = pp.ZaprosOsobieDenSmenaNachaloGalochka;
                        OsobieDenSmenaNachaloGalochkaM = new string[OsobieDenSmenaNachaloGalochkaQuery.Count<XElement>()];
                        int SmenaKolichestvo12 = 0;
                        foreach (var OsobieDenSmenaNachaloGalochka1 in OsobieDenSmenaNachaloGalochkaQuery)
                        {
                            OsobieDenSmenaNachaloGalochkaM[SmenaKolichestvo12] = (string)OsobieDenSmenaNachaloGalochka1;
                            SmenaKolichestvo12++;
                        }

                        var OsobieDenSmenaKonetsGalochkaQuery = pp.ZaprosOsobieDenSmenaKonetsGalochka;
                        OsobieDenSmenaKonetsGalochkaM = new string[OsobieDenSmenaKonetsGalochkaQuery.Count<XElement>()];
                        int SmenaKolichestvo13 = 0;
                        foreach (var OsobieDenSmenaKonetsGalochka1 in OsobieDenSmenaKonetsGalochkaQuery)
                        {
                            OsobieDenSmenaKonetsGalochkaM[SmenaKolichestvo13] = (string)OsobieDenSmenaKonetsGalochka1;
                            SmenaKolichestvo13++;
                        }
                    }

                    // TriGada[row, crew] holds the pattern digit for one pattern row and one crew.
                    // Zero marks a day off, and 1 or more is a 1-based index into SmenaNomer.
                    TriGada = new int[KolDnei, KolBrigad];

                    // fff walks Massiv in row-major order, so cell [i, i1] reads character i *
                    // KolBrigad + i1. For example, KolDnei 4, KolBrigad 2 and Massiv "12002100"
                    // give rows (1,2), (0,0), (2,1), (0,0).
                    int fff = 0;
                    for (int i = 0; i < KolDnei; i++)
                    {
                        for (int i1 = 0; i1 < KolBrigad; i1++)
                        {
                            // Each character must be a decimal digit, because Convert.ToInt16 on a
                            // non-numeric string throws FormatException. Massiv needs at least
                            // KolDnei * KolBrigad characters, or the indexing runs past its end.
                            TriGada[i, i1] = System.Convert.ToInt16(Massiv[fff].ToString());
                            fff = fff + 1;
                        }
                    }

                    // Type "P" moves one pattern row per calendar day, counting weekends and
                    // listed dates the same. Listed dates here only set flags that pick
                    // special-day times; they never turn the day into a day off.
                    if (Tip == "P")
                    {
                        // DayOfKalendar.Ticks / TimeSpan.TicksPerDay is the number of whole days since 1
                        // January of year 1, because one day is 864,000,000,000 ticks.
                        // DenPoShablonu is 1-based, so a value of 1 adds no shift. For example,
                        // day number 738000 with DenPoShablonu 3 and KolDnei 4 gives (738000 + 2)
                        // % 4 = 2, so pattern row 2 is used.
                        NomDay = (int)(((DayOfKalendar.Ticks / TimeSpan.TicksPerDay) + (DenPoShablonu - 1)) % KolDnei);
                        // A zero digit for this crew and row marks a day off by pattern, and then
                        // no shift fields are filled.
                        if (TriGada[NomDay, Brigada - 1] != 0) { VichodnoiDenPoShablonu = 0; }
                        else { VichodnoiDenPoShablonu = 1; }
                        // Equality compares the full DateTime, ticks included, so a listed date
                        // matches only with the same time of day.
                        foreach (var item in DayVichodnie)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiSegodnia = 1;
                            }
                        }
                        foreach (var item in DayRabochii)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiRabochiiSegodnia = 1;
                            }
                        }
                        // This one pass sets both flags: PrazdnichniiSegodnia when the date itself
                        // is a holiday, and PredPrazdnichniiSegodnia when the next calendar day is
                        // one.
                        foreach (var item in DayPrazdnichnie)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiSegodnia = 1;
                            }
                            if (item == DayOfKalendar.AddDays(1)) { PredPrazdnichniiSegodnia = 1; }
                        }


                        if (VichodnoiDenPoShablonu == 0)
                        {
                            VichodnoiSegodnia = false;
                            // The lookup chain goes pattern digit d, then SmenaNomer[d - 1] =
                            // shift number s, then SmenaSvet[s - 1] = colour c, then SmenaSvetR[c
                            // - 1]. For example, d = 2 with SmenaNomer {3, 1} gives s = 1, so
                            // SmenaNazvanieM[0] is used, and SmenaSvet[0] = 5 reads component
                            // index 4.
                            SmenaSvetRed = (byte)SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                            SmenaSvetGreen = (byte)SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                            SmenaSvetBlue = (byte)SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                            SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                            SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                            // Every special-day entry is checked in order with no break, so when
                            // several entries match, the last one in the list sets the times. An
                            // entry counts only if its shift number equals the current shift's
                            // number.
                            for (int osd = 0; osd < OsobieDenDenM.Length; osd++)
                            {
                                // The first rule matches entries whose day value equals today's
                                // DayOfWeek number ("0" for Sunday to "6" for Saturday).
                                if (OsobieDenDenM[osd] == ((int)DayOfKalendar.DayOfWeek).ToString() && OsobieDenSmenaNomerM[osd] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString())
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                    SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
                                }
                                // Day value "7" matches when tomorrow is a listed holiday and
                                // today is not one.
                                if (OsobieDenDenM[osd] == "7" && OsobieDenSmenaNomerM[osd] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString() && PredPrazdnichniiSegodnia == 1 && !(PrazdnichniiSegodnia ==1))
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                    SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
                                }
                                // Day value "8" matches when today is in the specific-days-off
                                // list. Only the "P" branch has this rule.
                                if (OsobieDenDenM[osd] == "8" && OsobieDenSmenaNomerM[osd] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString() && PrazdnichniiVichodnoiSegodnia == 1)
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                    SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
                                }
                            }
                            // With no special-day match, the shift's normal start, end and
                            // check-mark values are used, indexed by shift number minus one.
                            // Because OsobiiDen is not cleared here, a true value left from an
                            // earlier call also skips this step.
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
                            // A day off by pattern leaves the shift name, colour and time fields
                            // as they were.
                            VichodnoiSegodnia = true;
                        }
                    }

                    // Type "N" moves the pattern only on working days. It counts days since the
                    // start date, subtracts weekly days off and listed days off, and adds back
                    // listed working days.
                    if (Tip == "N")
                    {
                        // Both counts include every listed date on or before the requested date,
                        // with no lower bound at the start date. A match on the date itself also
                        // sets today's flag.
                        int PrazdnichniiVichodnoiKolichestvo3 = 0;
                        foreach (var item in DayVichodnie)
                        {
                            if (item < DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiKolichestvo3 = PrazdnichniiVichodnoiKolichestvo3 + 1;
                            }
                            else if (item == DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiSegodnia = 1;
                                PrazdnichniiVichodnoiKolichestvo3 = PrazdnichniiVichodnoiKolichestvo3 + 1;
                            }
                        }
                        int PrazdnichniiRabochiiKolichestvo3 = 0;
                        foreach (var item in DayRabochii)
                        {
                            if (item < DayOfKalendar)
                            {
                                PrazdnichniiRabochiiKolichestvo3 = PrazdnichniiRabochiiKolichestvo3 + 1;
                            }
                            else if (item == DayOfKalendar)
                            {
                                PrazdnichniiRabochiiSegodnia = 1;
                                PrazdnichniiRabochiiKolichestvo3 = PrazdnichniiRabochiiKolichestvo3 + 1;
                            }
                        }
                        foreach (var item in DayPrazdnichnie)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiSegodnia = 1;
                            }
                            if (item == DayOfKalendar.AddDays(1)) { PredPrazdnichniiSegodnia = 1; }
                        }
                        // VichodnieDniNedelniePoisk becomes 1 when today's weekday is in the
                        // weekly days-off list. Like the other flags, it is not cleared in this
                        // method.
                        if (VichodnieDniNedelnie.Length > 0)
                        {
                            for (int Nedelnii = 0; Nedelnii < VichodnieDniNedelnie.Length; Nedelnii++)
                            {
                                if ((int)DayOfKalendar.DayOfWeek == VichodnieDniNedelnie[Nedelnii])
                                {
                                    VichodnieDniNedelniePoisk = 1;
                                }
                            }
                        }

                        // Because && binds tighter than ||, this reads as (not a weekly day off
                        // and not a listed day off) or a listed working day. So a listed working
                        // day overrides both kinds of day off.
                        if (VichodnieDniNedelniePoisk == 0 && PrazdnichniiVichodnoiSegodnia == 0 || PrazdnichniiRabochiiSegodnia == 1)
                        {
                            VichodnoiSegodnia = false;

                            // The query kept only schedules whose start date is on or before
                            // DayOfKalendar, so DayRaschet is never negative. NomNed is the number
                            // of whole weeks since the start.
                            TimeSpan DayRaschet = DayOfKalendar - DateTime.Parse(Otschet, my_en_US);
                            int NomNed = (int)Math.Floor(DayRaschet.TotalDays / 7);

                            int PrazdnichniiNelichie1 = 0;
                            // This for statement has no braces, so its body is the inner for loop.
                            // It walks the last partial week from start + NomNed*7 up to and
                            // including the requested date, counting days whose weekday is in the
                            // weekly list.
                            for (DateTime Prazdnichnii1 = DateTime.Parse(Otschet, my_en_US).AddDays(NomNed * 7);
                                Prazdnichnii1 <= DayOfKalendar;
                                Prazdnichnii1 = Prazdnichnii1.AddDays(1))

                                for (int Nedelnii = 0; Nedelnii < VichodnieDniNedelnie.Length; Nedelnii++)
                                {
                                    if ((int)Prazdnichnii1.DayOfWeek == VichodnieDniNedelnie[Nedelnii])
                                    {
                                        PrazdnichniiNelichie1 = PrazdnichniiNelichie1 + 1;
                                    }
                                }
                            // Adding full weeks times the list length to the partial-week count
                            // gives the number of weekly days off from the start through the date.
                            // A listed working day on a weekend is subtracted here and added back
                            // as a Rabochii count.
                            int PredPrazdnichniiNelichie = NomNed * VichodnieDniNedelnie.Length + PrazdnichniiNelichie1;
                            // For example, with a Monday start, weekly days off {0, 6}, no listed
                            // dates, DenPoShablonu 1 and KolDnei 5, the Wednesday of the next week
                            // gives TotalDays 9, NomNed 1, partial count 0 and weekly off 2. That
                            // makes (9 - 2) % 5 = 2. The modulo works on double and the cast to
                            // int drops any fraction.
                            NomDay = (int)((DayRaschet.TotalDays - PredPrazdnichniiNelichie - PrazdnichniiVichodnoiKolichestvo3 + PrazdnichniiRabochiiKolichestvo3 + DenPoShablonu - 1) % KolDnei);

                            if (TriGada[NomDay, Brigada - 1] != 0) { VichodnoiDenPoShablonu = 0; }
                            else { VichodnoiDenPoShablonu = 1; }
                            if (VichodnoiDenPoShablonu == 0)
                            {
                                SmenaSvetRed = (byte)SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaSvetGreen = (byte)SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaSvetBlue = (byte)SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                // Here only the day-of-week rule and the "7" rule apply. The "8"
                                // rule from the "P" branch is absent.
                                for (int osd = 0; osd < OsobieDenDenM.Length; osd++)
                                {
                                    if (OsobieDenDenM[osd] == ((int)DayOfKalendar.DayOfWeek).ToString() && OsobieDenSmenaNomerM[osd] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString())
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                        SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
                                    }
                                    if (OsobieDenDenM[osd] == "7" && OsobieDenSmenaNomerM[osd] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString() && PredPrazdnichniiSegodnia == 1 && !(PrazdnichniiSegodnia ==1))
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                        SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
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
                            // A weekly or listed day off counts as a day off without consulting
                            // the pattern at all.
                            VichodnoiSegodnia = true;
                        }
                    }

                    // Type "PN" moves one pattern row per week, and days off are handled the same
                    // way as in "N".
                    if (Tip == "PN")
                    {
                        foreach (var item in DayVichodnie)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiSegodnia = 1;
                            }
                        }
                        foreach (var item in DayRabochii)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiRabochiiSegodnia = 1;
                            }
                        }
                        foreach (var item in DayPrazdnichnie)
                        {
                            if (item == DayOfKalendar)
                            {
                                PrazdnichniiSegodnia = 1;
                            }
                            if (item == DayOfKalendar.AddDays(1)) { PredPrazdnichniiSegodnia = 1; }
                        }
                        if (VichodnieDniNedelnie.Length > 0)
                        {
                            for (int Nedelnii = 0; Nedelnii < VichodnieDniNedelnie.Length; Nedelnii++)
                            {
                                if ((int)DayOfKalendar.DayOfWeek == VichodnieDniNedelnie[Nedelnii])
                                {
                                    VichodnieDniNedelniePoisk = 1;
                                }
                            }
                        }

                        // This uses the same precedence as the "N" check: a listed working day
                        // overrides weekly and listed days off.
                        if (VichodnieDniNedelniePoisk == 0 && PrazdnichniiVichodnoiSegodnia == 0 || PrazdnichniiRabochiiSegodnia == 1)
                        {
                            VichodnoiSegodnia = false;
                            // Dividing the whole-day count by 7 gives a week number. Day 0 of
                            // DateTime is a Monday, so weeks run Monday to Sunday, and
                            // DenPoShablonu shifts the start by whole weeks. For example, day
                            // number 738000 with DenPoShablonu 2 and KolDnei 3 gives (738000 + 7)
                            // / 7 = 105429, and 105429 % 3 = 0, so row 0 is used.
                            NomDay = (int)(((DayOfKalendar.Ticks / TimeSpan.TicksPerDay) + ((DenPoShablonu - 1) * 7)) / 7) % KolDnei;
                            if (TriGada[NomDay, Brigada - 1] != 0) { VichodnoiDenPoShablonu = 0; }
                            else { VichodnoiDenPoShablonu = 1; }
                            if (VichodnoiDenPoShablonu == 0)
                            {
                                SmenaSvetRed = (byte)SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaSvetGreen = (byte)SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaSvetBlue = (byte)SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                // As in the "N" branch, only the day-of-week rule and the "7" rule
                                // are checked, and the last matching entry wins.
                                for (int osd = 0; osd < OsobieDenDenM.Length; osd++)
                                {
                                    if (OsobieDenDenM[osd] == ((int)DayOfKalendar.DayOfWeek).ToString() && OsobieDenSmenaNomerM[osd] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString())
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                        SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
                                    }
                                    if (OsobieDenDenM[osd] == "7" && OsobieDenSmenaNomerM[osd] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString() && PredPrazdnichniiSegodnia == 1 && !(PrazdnichniiSegodnia==1))
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[osd];
                                        SmenaKonets = OsobieDenSmenaKonetsM[osd];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[osd];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[osd];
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
                            // In "PN" a weekly or listed day off is reported as off regardless of
                            // the week's pattern row.
                            VichodnoiSegodnia = true;
                        }
                    }
                }
                else
                { ZaprosNePustoi = false; }
            }
        }
    }
}
