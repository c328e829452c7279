/*
 * Works out, for one date and one entry of SmenschikiSravnenie, which Grafik applies and what that
 * date holds in it: either a day off, or a shift with its name, short name, colour and start and
 * end times. It filters Perevod records in SmenschikiFail by owner name and by a date range that
 * covers the date, joins them to Grafik records in GrafikiFail by name, and keeps the one with the
 * latest PerevodVremiaSozdania. The chosen Grafik's values and Smena lists are copied into page
 * fields, the template string Massiv is unpacked into the day-by-brigade table TriGada, and the
 * brigade number is looked up. Tip then decides how the template row NomDay is found: "P" by
 * calendar day, "N" by working day counted from Otschet, "PN" by week. Results are left in shared
 * fields such as VichodnoiSegodnia, SmenaNazvanie and SmenaNachalo rather than returned.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Xml.Linq;
using System.Windows.Resources;
using Microsoft.Phone.Shell;

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// DayOfKalendar is compared to stored dates with exact DateTime equality, so its time of
        /// day must match theirs for holiday and working-day lists to hit. LBNomer must be a valid
        /// index into SmenschikiSravnenie. Nothing is returned; callers read ZaprosNePustoi and the
        /// fields written below.
        /// </summary>
        private void ZaprosSravnenie(DateTime DayOfKalendar, int LBNomer)
        {
            // When listPicker3 has no items the whole method is skipped, and ZaprosNePustoi is not
            // written at all, so it keeps its previous value.
            if (listPicker3.Items.Count().Equals(0) == false)
            {
                // c is a Perevod element at any depth; its grandparent must carry
                // SmenschikNazvanie equal to the chosen entry's text, and .Value throws if that
                // element is missing. The date test is inclusive at both ends. Because it uses a
                // non-short-circuit &, both dates are parsed with my_en_US for every row. The join
                // pairs each Perevod with every Grafik of the same name, so duplicate names give
                // duplicate rows. The ascending orderby puts the newest creation time last. The
                // query is deferred and runs again on each Count() and Last().
                var sravnenieZapros = from c in SmenschikiFail.Descendants("Perevod")
                                      where c.Parent.Parent.Element("SmenschikNazvanie").Value.Equals(SmenschikiSravnenie[LBNomer].ToString())
                                      where DateTime.Parse((string)c.Element("PerevodVremiaNachalo"), my_en_US) <= DayOfKalendar
                                            &
                                            DateTime.Parse((string)c.Element("PerevodVremiaKonets"), my_en_US) >= DayOfKalendar
                                      join g1 in GrafikiFail.Descendants("Grafik")
                                      on (string)c.Element("PerevodGrafikNazvanie") equals (string)g1.Element("GrafikNazvanie")
                                      orderby (DateTime)c.Element("PerevodVremiaSozdania")
                                      select new
                                      {
                                          // The anonymous object holds XElement references and
                                          // lazy sequences, not converted values; the casts happen
                                          // below. The Smena sequences are flattened over all
                                          // Smena elements in document order, so position k in
                                          // each list matches the k-th Smena only when every Smena
                                          // has each child exactly once. ZaprosBrigada comes from
                                          // the Perevod record c, not from the Grafik g1.
                                          ZaprosNazvanie = g1.Element("GrafikNazvanie"),
                                          ZaprosOpisanie = g1.Element("GrafikOpisanie"),
                                          ZaprosKolDnei = g1.Element("GrafikKolDnei"),
                                          ZaprosKolSmen = g1.Element("GrafikKolSmen"),
                                          ZaprosKolBrigad = g1.Element("GrafikKolBrigad"),
                                          ZaprosDenPoShablonu = g1.Element("GrafikDenPoShablonu"),
                                          ZaprosTip = g1.Element("GrafikTip"),
                                          ZaprosOtschet = g1.Element("GrafikOtschet"),
                                          ZaprosMassiv = g1.Element("GrafikShablon"),
                                          ZaprosVichodnie = g1.Element("DaysVichodnoi").Elements("Day").Elements("DayData"),
                                          ZaprosPrazdnichnii = g1.Element("DaysPrazdnichnii").Elements("Day").Elements("DayData"),
                                          ZaprosRabochii = g1.Element("DaysRabochii").Elements("Day").Elements("DayData"),
                                          ZaprosBrigada = c.Element("SmenschikBrigada"),
                                          ZaprosSmenaNomer = g1.Elements("Smeni").Elements("Smena").Elements("SmenaNomer"),
                                          ZaprosSmenaKratkoe = g1.Elements("Smeni").Elements("Smena").Elements("SmenaKratkoe"),
                                          ZaprosSmenaNazvanie = g1.Elements("Smeni").Elements("Smena").Elements("SmenaNazvanie"),
                                          ZaprosSmenaSvet = g1.Elements("Smeni").Elements("Smena").Elements("SmenaSvet"),
                                          ZaprosSmenaNachalo = g1.Elements("Smeni").Elements("Smena").Elements("SmenaNachalo"),
                                          ZaprosSmenaKonets = g1.Elements("Smeni").Elements("Smena").Elements("SmenaKonets"),
                                          ZaprosSmenaNachaloGalochka = g1.Elements("Smeni").Elements("Smena").Elements("SmenaNachaloGalochka"),
                                          ZaprosSmenaKonetsGalochka = g1.Elements("Smeni").Elements("Smena").Elements("SmenaKonetsGalochka"),
                                          ZaprosOsobieDenDen = g1.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("Den"),
                                          ZaprosOsobieDenSmenaNomer = g1.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNomer"),
                                          ZaprosOsobieDenSmenaNachalo = g1.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNachalo"),
                                          ZaprosOsobieDenSmenaKonets = g1.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaKonets"),
                                          ZaprosOsobieDenSmenaNachaloGalochka = g1.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNachaloGalochka"),
                                          ZaprosOsobieDenSmenaKonetsGalochka = g1.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaKonetsGalochka"),
                                          ZaprosNedelnieVichodnie = g1.Elements("NedelnieVichodnie").Elements("NedelnieVichodnoi"),
                                      };
                // Count() executes the whole query; any match means at least one Perevod is active
                // on the date.
                if (sravnenieZapros.Count().Equals(0) == false)
                {
                    // Set before the fields are filled so callers know the values below belong to
                    // this date.
                    ZaprosNePustoi = true;
                    // Last() executes the query again and takes the row with the greatest
                    // PerevodVremiaSozdania; OrderBy is stable, so among equal times the one later
                    // in the document wins.
                    var sravnenieZaprosLast = sravnenieZapros.Last();
                    // The (string) casts give null when an element is absent, while the (int)
                    // casts throw if the element is absent or not an integer, so KolDnei,
                    // KolBrigad, KolSmen and DenPoShablonu must exist in every Grafik.
                    Nazvanie = (string)sravnenieZaprosLast.ZaprosNazvanie;
                    Opisanie = (string)sravnenieZaprosLast.ZaprosOpisanie;
                    KolDnei = (int)sravnenieZaprosLast.ZaprosKolDnei;
                    KolBrigad = (int)sravnenieZaprosLast.ZaprosKolBrigad;
                    KolSmen = (int)sravnenieZaprosLast.ZaprosKolSmen;
                    DenPoShablonu = (int)sravnenieZaprosLast.ZaprosDenPoShablonu;
                    // Tip selects the branch further down; only "P", "N" and "PN" compute a day,
                    // and "O" also skips loading times and special days.
                    Tip = (string)sravnenieZaprosLast.ZaprosTip;
                    // Otschet is a date string that only the "N" branch reads, parsing it with
                    // my_en_US.
                    Otschet = (string)sravnenieZaprosLast.ZaprosOtschet;
                    // Massiv is read one character per cell when TriGada is built, so each
                    // character must be a digit.
                    Massiv = (string)sravnenieZaprosLast.ZaprosMassiv;
                    // BrigadaNazvanieZapros is matched against BrigadaNazvanie of the chosen
                    // Grafik to find the brigade number.
                    BrigadaNazvanieZapros = (string)sravnenieZaprosLast.ZaprosBrigada;

                    // Each block turns a lazy sequence into an array: Count() sizes it and foreach
                    // fills it in document order, so the sequence is walked twice. The arrays are
                    // zero-based, while the numbers stored in the data are one-based, hence the "-
                    // 1" seen in every lookup below.
                    var zaprosSmenaKratkoe = sravnenieZaprosLast.ZaprosSmenaKratkoe;
                    SmenaKratkoeM = new string[zaprosSmenaKratkoe.Count()];
                    int SmenaKratkoeMTEMP = 0;
                    foreach (var item in zaprosSmenaKratkoe)
                    {
                        SmenaKratkoeM[SmenaKratkoeMTEMP] = (string)item;
                        SmenaKratkoeMTEMP++;
                    }
                    var zaprosSmenaNazvanie = sravnenieZaprosLast.ZaprosSmenaNazvanie;
                    SmenaNazvanieM = new string[zaprosSmenaNazvanie.Count()];
                    int SmenaNazvanieMTEMP = 0;
                    foreach (var item in zaprosSmenaNazvanie)
                    {
                        SmenaNazvanieM[SmenaNazvanieMTEMP] = (string)item;
                        SmenaNazvanieMTEMP++;
                    }
                    // SmenaNomer maps a TriGada cell value v to a shift number as SmenaNomer[v -
                    // 1]; that number again is one-based.
                    var zaprosSmenaNomer = sravnenieZaprosLast.ZaprosSmenaNomer;
                    SmenaNomer = new int[zaprosSmenaNomer.Count()];
                    int SmenaNomerTEMP = 0;
                    foreach (var item in zaprosSmenaNomer)
                    {
                        SmenaNomer[SmenaNomerTEMP] = (int)item;
                        SmenaNomerTEMP++;
                    }
                    // SmenaSvet holds, per shift, a one-based index into SmenaSvetR, SmenaSvetG
                    // and SmenaSvetB.
                    var zaprosSmenaSvet = sravnenieZaprosLast.ZaprosSmenaSvet;
                    SmenaSvet = new int[zaprosSmenaSvet.Count()];
                    int SmenaSvetTEMP = 0;
                    foreach (var item in zaprosSmenaSvet)
                    {
                        SmenaSvet[SmenaSvetTEMP] = (int)item;
                        SmenaSvetTEMP++;
                    }
                    // DayVichodnie, DayPrazdnichnie and DayRabochii hold the DayData dates of
                    // every Day under the three lists; they are matched against DayOfKalendar and,
                    // in "N", counted.
                    var zaprosVichodnie = sravnenieZaprosLast.ZaprosVichodnie;
                    DayVichodnie = new DateTime[zaprosVichodnie.Count()];
                    int DayVichodnieTemp = 0;
                    foreach (var item in zaprosVichodnie)
                    {
                        DayVichodnie[DayVichodnieTemp] = (DateTime)item;
                        DayVichodnieTemp++;
                    }
                    var zaprosPrazdnichnii = sravnenieZaprosLast.ZaprosPrazdnichnii;
                    DayPrazdnichnie = new DateTime[zaprosPrazdnichnii.Count()];
                    int DayPrazdnichnieTemp = 0;
                    foreach (var item in zaprosPrazdnichnii)
                    {
                        DayPrazdnichnie[DayPrazdnichnieTemp] = (DateTime)item;
                        DayPrazdnichnieTemp++;
                    }
                    var zaprosRabochii = sravnenieZaprosLast.ZaprosRabochii;
                    DayRabochii = new DateTime[zaprosRabochii.Count()];
                    int DayRabochiiTemp = 0;
                    foreach (var item in zaprosRabochii)
                    {
                        DayRabochii[DayRabochiiTemp] = (DateTime)item;
                        DayRabochiiTemp++;
                    }
                    // VichodnieDniNedelnie values are compared with (int)DayOfWeek, so 0 means
                    // Sunday and 6 means Saturday.
                    var zaprosNedelnieVichodnie = sravnenieZaprosLast.ZaprosNedelnieVichodnie;
                    VichodnieDniNedelnie = new int[zaprosNedelnieVichodnie.Count()];
                    int VichodnieDniNedelnieTemp = 0;
                    foreach (var item in zaprosNedelnieVichodnie)
                    {
                        VichodnieDniNedelnie[VichodnieDniNedelnieTemp] = (int)item;
                        VichodnieDniNedelnieTemp++;
                    }
                    // For Tip "O" the time, checkmark and OsobieDen arrays are not rebuilt and
                    // keep whatever they held before. The "P", "N" and "PN" branches all pass this
                    // test, so they always see freshly loaded arrays.
                    if (Tip != "O")
                    {
                        var zaprosSmenaNachalo = sravnenieZaprosLast.ZaprosSmenaNachalo;
                        SmenaNachaloM = new DateTime[zaprosSmenaNachalo.Count()];
                        int SmenaNachaloMTemp = 0;
                        foreach (var item in zaprosSmenaNachalo)
                        {
                            SmenaNachaloM[SmenaNachaloMTemp] = (DateTime)item;
                            SmenaNachaloMTemp++;
                        }
                        var zaprosSmenaKonets = sravnenieZaprosLast.ZaprosSmenaKonets;
                        SmenaKonetsM = new DateTime[zaprosSmenaKonets.Count()];
                        int SmenaKonetsMTemp = 0;
                        foreach (var item in zaprosSmenaKonets)
                        {
                            SmenaKonetsM[SmenaKonetsMTemp] = (DateTime)item;
                            SmenaKonetsMTemp++;
                        }
                        // The Galochka arrays are copied as strings and handed on unchanged to
                        // SmenaNachaloGalochka and SmenaKonetsGalochka.
                        var zaprosSmenaNachaloGalochka = sravnenieZaprosLast.ZaprosSmenaNachaloGalochka;
                        SmenaNachaloGalochkaM = new string[zaprosSmenaNachaloGalochka.Count()];
                        int SmenaNachaloGalochkaMTemp = 0;
                        foreach (var item in zaprosSmenaNachaloGalochka)
                        {
                            SmenaNachaloGalochkaM[SmenaNachaloGalochkaMTemp] = (string)item;
                            SmenaNachaloGalochkaMTemp++;
                        }
                        var zaprosSmenaKonetsGalochka = sravnenieZaprosLast.ZaprosSmenaKonetsGalochka;
                        SmenaKonetsGalochkaM = new string[zaprosSmenaKonetsGalochka.Count()];
                        int SmenaKonetsGalochkaMTemp = 0;
                        foreach (var item in zaprosSmenaKonetsGalochka)
                        {
                            SmenaKonetsGalochkaM[SmenaKonetsGalochkaMTemp] = (string)item;
                            SmenaKonetsGalochkaMTemp++;
                        }
                        // Den and SmenaNomer of special days are kept as text because they are
                        // compared with strings: a weekday number "0" to "6", or "7" and "8".
                        var zaprosOsobieDenDen = sravnenieZaprosLast.ZaprosOsobieDenDen;
                        OsobieDenDenM = new string[zaprosOsobieDenDen.Count()];
                        int OsobieDenDenMTemp = 0;
                        foreach (var item in zaprosOsobieDenDen)
                        {
                            OsobieDenDenM[OsobieDenDenMTemp] = (string)item;
                            OsobieDenDenMTemp++;
                        }
                        var zaprosOsobieDenSmenaNomer = sravnenieZaprosLast.ZaprosOsobieDenSmenaNomer;
                        OsobieDenSmenaNomerM = new string[zaprosOsobieDenSmenaNomer.Count()];
                        int OsobieDenSmenaNomerMTemp = 0;
                        foreach (var item in zaprosOsobieDenSmenaNomer)
                        {
                            OsobieDenSmenaNomerM[OsobieDenSmenaNomerMTemp] = (string)item;
                            OsobieDenSmenaNomerMTemp++;
                        }
                        // The special-day arrays are parallel: entry i3 of each belongs to the
                        // same OsobieDen element only if every one has all five children.
                        var zaprosOsobieDenSmenaNachalo = sravnenieZaprosLast.ZaprosOsobieDenSmenaNachalo;
                        OsobieDenSmenaNachaloM = new DateTime[zaprosOsobieDenSmenaNachalo.Count()];
                        int OsobieDenSmenaNachaloMTemp = 0;
                        foreach (var item in zaprosOsobieDenSmenaNachalo)
                        {
                            OsobieDenSmenaNachaloM[OsobieDenSmenaNachaloMTemp] = (DateTime)item;
                            OsobieDenSmenaNachaloMTemp++;
                        }
                        var zaprosOsobieDenSmenaKonets = sravnenieZaprosLast.ZaprosOsobieDenSmenaKonets;
                        OsobieDenSmenaKonetsM = new DateTime[zaprosOsobieDenSmenaKonets.Count()];
                        int OsobieDenSmenaKonetsMTemp = 0;
                        foreach (var item in zaprosOsobieDenSmenaKonets)
                        {
                            OsobieDenSmenaKonetsM[OsobieDenSmenaKonetsMTemp] = (DateTime)item;
                            OsobieDenSmenaKonetsMTemp++;
                        }
                        var zaprosOsobieDenSmenaNachaloGalochka = sravnenieZaprosLast.ZaprosOsobieDenSmenaNachaloGalochka;
                        OsobieDenSmenaNachaloGalochkaM = new string[zaprosOsobieDenSmenaNachaloGalochka.Count()];
                        int OsobieDenSmenaNachaloGalochkaMTemp = 0;
                        foreach (var item in zaprosOsobieDenSmenaNachaloGalochka)
                        {
                            OsobieDenSmenaNachaloGalochkaM[OsobieDenSmenaNachaloGalochkaMTemp] = (string)item;
                            OsobieDenSmenaNachaloGalochkaMTemp++;
                        }
                        var zaprosOsobieDenSmenaKonetsGalochka = sravnenieZaprosLast.ZaprosOsobieDenSmenaKonetsGalochka;
                        OsobieDenSmenaKonetsGalochkaM = new string[zaprosOsobieDenSmenaKonetsGalochka.Count()];
                        int OsobieDenSmenaKonetsGalochkaMTemp = 0;
                        foreach (var item in zaprosOsobieDenSmenaKonetsGalochka)
                        {
                            OsobieDenSmenaKonetsGalochkaM[OsobieDenSmenaKonetsGalochkaMTemp] = (string)item;
                            OsobieDenSmenaKonetsGalochkaMTemp++;
                        }
                    }


                    // c is a BrigadaNomer; c.Parent is its Brigada and c.Parent.Parent.Parent the
                    // owning Grafik. Descendants also finds BrigadaNomer nested deeper inside a
                    // Brigada, and such elements would have different parents.
                    var brigadaZapros = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("Brigadi").Elements("Brigada").Descendants("BrigadaNomer")
                                        where c.Parent.Parent.Parent.Element("GrafikNazvanie").Value.Equals(Nazvanie)
                                        where c.Parent.Element("BrigadaNazvanie").Value.Equals(BrigadaNazvanieZapros)
                                        select c;
                    // Single() throws when no brigade or more than one brigade matches the name
                    // pair. Brigada is one-based and selects column Brigada - 1 of TriGada.
                    Brigada = (int)brigadaZapros.Single();

                    // считываем массив смен с каждой и записываем в двумерный массив
                    TriGada = new int[KolDnei, KolBrigad];
                    // b walks Massiv row by row, so cell [i, j] reads Massiv[i * KolBrigad + j].
                    // For example, KolDnei 2, KolBrigad 3 and Massiv "120012" give rows {1, 2, 0}
                    // and {0, 1, 2}. Massiv shorter than KolDnei * KolBrigad throws
                    // IndexOutOfRangeException.
                    int b = 0;
                    for (int i = 0; i < KolDnei; i++)
                    {
                        for (int j = 0; j < KolBrigad; j++)
                        {
                            // A cell is one digit, so a cell can name at most nine positions in
                            // SmenaNomer; 0 marks a day off for that brigade.
                            TriGada[i, j] = Convert.ToInt16(Massiv[b].ToString());
                            b += 1;
                        }
                    }

                    // "P": the template moves on by one row every calendar day, days off included.
                    if (Tip == "P")
                    {
                        // Ticks / TicksPerDay is the whole-day count since 1 January of year 1;
                        // adding DenPoShablonu - 1 shifts the phase. For example, day 738000 with
                        // DenPoShablonu 1 and KolDnei 4 gives 738000 % 4 = 0, so row 0, and the
                        // next day gives row 1. The count is never negative, so the remainder
                        // stays in 0..KolDnei-1.
                        NomDay = (int)((DayOfKalendar.Ticks / TimeSpan.TicksPerDay + DenPoShablonu - 1) % KolDnei);
                        // A zero cell is a template day off for this brigade;
                        // VichodnoiDenPoShablonu 0 means a working day.
                        if (TriGada[NomDay, Brigada - 1] != 0)
                        {
                            VichodnoiDenPoShablonu = 0;
                        }
                        else
                        {
                            VichodnoiDenPoShablonu = 1;
                        }
                        // These loops only ever set the flags to 1. In this branch they do not
                        // change whether the day is worked; they feed the special-day rules below.
                        foreach (DateTime d in DayVichodnie)
                        {
                            if (d == DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiSegodnia = 1;
                            }
                        }
                        foreach (DateTime d in DayRabochii)
                        {
                            if (d == DayOfKalendar)
                            {
                                PrazdnichniiRabochiiSegodnia = 1;
                            }
                        }
                        foreach (DateTime d in DayPrazdnichnie)
                        {
                            if (d == DayOfKalendar)
                            {
                                PrazdnichniiSegodnia = 1;
                            }
                            // PredPrazdnichniiSegodnia marks the day before a listed holiday,
                            // which triggers the "7" special-day rule.
                            if (d == DayOfKalendar.AddDays(1))
                            {
                                PredPrazdnichniiSegodnia = 1;
                            }
                        }
                        if (VichodnoiDenPoShablonu == 0)
                        {
                            VichodnoiSegodnia = false;
                            // The lookups chain three one-based steps: cell value v, then shift
                            // number s = SmenaNomer[v - 1], then colour index SmenaSvet[s - 1]
                            // into the three colour arrays. For example, v 2 with SmenaNomer {1,
                            // 3, 2} gives s 3, so the name is SmenaNazvanieM[2]. A stored 0 or a
                            // value past an array's end throws IndexOutOfRangeException.
                            SmenaSvetRed = SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                            SmenaSvetGreen = SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                            SmenaSvetBlue = SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                            SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                            SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                            // Every OsobieDen entry is checked and a later match overwrites an
                            // earlier one, so the last matching entry wins. Every rule also needs
                            // the entry's SmenaNomer text to equal s. Den matches today's weekday
                            // number; "7" matches the day before a holiday that is not itself a
                            // holiday; "8" matches a date listed in DayVichodnie.
                            for (int i3 = 0; i3 < OsobieDenDenM.Length; i3++)
                            {
                                if (OsobieDenDenM[i3] == ((int)DayOfKalendar.DayOfWeek).ToString() &
                                    OsobieDenSmenaNomerM[i3] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString())
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[i3];
                                    SmenaKonets = OsobieDenSmenaKonetsM[i3];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i3];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i3];
                                }
                                if ((OsobieDenDenM[i3] == "7" & OsobieDenSmenaNomerM[i3] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString()) &
                                    (PredPrazdnichniiSegodnia == 1 & PrazdnichniiSegodnia != 1))
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[i3];
                                    SmenaKonets = OsobieDenSmenaKonetsM[i3];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i3];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i3];
                                }
                                if ((OsobieDenDenM[i3] == "8" & OsobieDenSmenaNomerM[i3] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString()) &
                                    (PrazdnichniiVichodnoiSegodnia == 1))
                                {
                                    OsobiiDen = true;
                                    SmenaNachalo = OsobieDenSmenaNachaloM[i3];
                                    SmenaKonets = OsobieDenSmenaKonetsM[i3];
                                    SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i3];
                                    SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i3];
                                }
                            }
                            // With no special entry matched, the times and checkmarks come from
                            // the shift's own entries at index s - 1.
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
                            // On a template day off only VichodnoiSegodnia is written; shift name,
                            // colour and times keep their earlier values.
                            VichodnoiSegodnia = true;
                        }
                    }

                    // "N": the template moves on only on working days, so the row is found by
                    // counting elapsed days from Otschet and taking away days off.
                    if (Tip == "N")
                    {
                        // Counts every DayVichodnie date on or before today, from any time, not
                        // only those after Otschet; it also flags today when listed.
                        int VichodnoiPrazdPered = 0;
                        foreach (DateTime d in DayVichodnie)
                        {
                            if (d < DayOfKalendar)
                            {
                                VichodnoiPrazdPered += 1;
                            }
                            else if (d == DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiSegodnia = 1;
                                VichodnoiPrazdPered += 1;
                            }
                        }

                        // Listed working days on or before today are counted so they can be added
                        // back, since they use up a template row.
                        int RabochieiPrazdnichnii = 0;
                        foreach (DateTime d in DayRabochii)
                        {
                            if (d < DayOfKalendar)
                            {
                                RabochieiPrazdnichnii += 1;
                            }
                            else if (d == DayOfKalendar)
                            {
                                PrazdnichniiRabochiiSegodnia = 1;
                                RabochieiPrazdnichnii += 1;
                            }
                        }

                        foreach (DateTime d in DayPrazdnichnie)
                        {
                            if (d == DayOfKalendar)
                            {
                                PrazdnichniiSegodnia = 1;
                            }
                            if (d == DayOfKalendar.AddDays(1))
                            {
                                PredPrazdnichniiSegodnia = 1;
                            }
                        }

                        // VichodnieDniNedelniePoisk is only set to 1 here, and it marks today as a
                        // weekly day off.
                        if (VichodnieDniNedelnie.Length > 0)
                        {
                            for (int i = 0; i < VichodnieDniNedelnie.Length; i++)
                            {
                                if ((int)DayOfKalendar.DayOfWeek == VichodnieDniNedelnie[i])
                                {
                                    VichodnieDniNedelniePoisk = 1;
                                }
                            }
                        }

                        // & binds tighter than ||, so this reads (not a weekly day off and not a
                        // listed day off) or a listed working day. A listed working day therefore
                        // overrides both, as with a Saturday in the weekly list that is also in
                        // DayRabochii.
                        if (VichodnieDniNedelniePoisk == 0 & PrazdnichniiVichodnoiSegodnia == 0 || PrazdnichniiRabochiiSegodnia == 1)
                        {
                            VichodnoiSegodnia = false;
                            // Cycle is the count of whole weeks since Otschet; Math.Floor makes it
                            // negative for earlier dates, as in 3 days before Otschet giving Cycle
                            // -1.
                            var TimeDifferent = DayOfKalendar - DateTime.Parse(Otschet, my_en_US);
                            int Cycle = (int)Math.Floor(TimeDifferent.TotalDays / 7);
                            int VichodnieRasch = 0;
                            // Starts at Otschet + 7 * Cycle, which is never after today, and walks
                            // through today inclusive, so it covers at most seven days and counts
                            // weekly days off in the partial week.
                            for (DateTime d = DateTime.Parse(Otschet, my_en_US).AddDays(Cycle * 7); d <= DayOfKalendar; d = d.AddDays(1))
                            {
                                for (int i = 0; i < VichodnieDniNedelnie.Length; i++)
                                {
                                    if ((int)d.DayOfWeek == VichodnieDniNedelnie[i])
                                    {
                                        VichodnieRasch += 1;
                                    }
                                }
                            }
                            // Weekly days off from Otschet through today: a full list's worth for
                            // each whole week plus those found in the partial week.
                            int VichodnieDa = Cycle * VichodnieDniNedelnie.Length + VichodnieRasch;
                            // Template index = elapsed days − weekly days off − listed days off up
                            // to today + listed working days up to today, plus the DenPoShablonu
                            // phase. For example, with Otschet on a Monday, the date 10 days later
                            // (a Thursday), weekly days off {6, 0}, DenPoShablonu 1 and KolDnei 5:
                            // Cycle 1, VichodnieDa 2, index (10 − 2 + 0) % 5 = 3, which matches
                            // the 8 weekdays worked before that Thursday. The remainder is brought
                            // into 0..KolDnei-1, so a date before Otschet counts back from it.
                            NomDay = (int)(((TimeDifferent.TotalDays - VichodnieDa - VichodnoiPrazdPered + RabochieiPrazdnichnii + DenPoShablonu - 1) % KolDnei + KolDnei) % KolDnei);
                            // Same test as in "P": a zero cell is a template day off for the
                            // brigade.
                            if (TriGada[NomDay, Brigada - 1] != 0)
                            {
                                VichodnoiDenPoShablonu = 0;
                            }
                            else
                            {
                                VichodnoiDenPoShablonu = 1;
                            }

                            // The shift lookups are the same three-step chain as in "P".
                            if (VichodnoiDenPoShablonu == 0)
                            {
                                SmenaSvetRed = SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaSvetGreen = SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaSvetBlue = SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                // This scan applies only the weekday and "7" special-day rules,
                                // and the last matching entry wins.
                                for (int i3 = 0; i3 < OsobieDenDenM.Length; i3++)
                                {
                                    if (OsobieDenDenM[i3] == ((int)DayOfKalendar.DayOfWeek).ToString() &
                                        OsobieDenSmenaNomerM[i3] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString())
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[i3];
                                        SmenaKonets = OsobieDenSmenaKonetsM[i3];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i3];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i3];
                                    }
                                    if ((OsobieDenDenM[i3] == "7" & OsobieDenSmenaNomerM[i3] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString()) &
                                        (PredPrazdnichniiSegodnia == 1 & PrazdnichniiSegodnia != 1))
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[i3];
                                        SmenaKonets = OsobieDenSmenaKonetsM[i3];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i3];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i3];
                                    }
                                }
                                // Default times and checkmarks of shift s when no special entry
                                // matched.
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
                                // A template day off; the shift fields are not touched.
                                VichodnoiSegodnia = true;
                            }
                        }
                        else
                        {
                            // A weekly or listed day off without a listed working day; NomDay is
                            // not recalculated on this path.
                            VichodnoiSegodnia = true;
                        }
                    }

                    // "PN": the calendar decides days off as in "N", and the template moves on by
                    // one row per week.
                    if (Tip == "PN")
                    {
                        // The same exact-date flags as in the other branches; nothing is counted
                        // here.
                        foreach (DateTime d in DayVichodnie)
                        {
                            if (d == DayOfKalendar)
                            {
                                PrazdnichniiVichodnoiSegodnia = 1;
                            }
                        }

                        foreach (DateTime d in DayRabochii)
                        {
                            if (d == DayOfKalendar)
                            {
                                PrazdnichniiRabochiiSegodnia = 1;
                            }
                        }

                        foreach (DateTime d in DayPrazdnichnie)
                        {
                            if (d == DayOfKalendar)
                            {
                                PrazdnichniiSegodnia = 1;
                            }
                            if (d == DayOfKalendar.AddDays(1))
                            {
                                PredPrazdnichniiSegodnia = 1;
                            }
                        }

                        if (VichodnieDniNedelnie.Length > 0)
                        {
                            for (int i = 0; i < VichodnieDniNedelnie.Length; i++)
                            {
                                if ((int)DayOfKalendar.DayOfWeek == VichodnieDniNedelnie[i])
                                {
                                    VichodnieDniNedelniePoisk = 1;
                                }
                            }
                        }

                        // Same precedence as in "N": a listed working day overrides weekly and
                        // listed days off.
                        if (VichodnieDniNedelniePoisk == 0 & PrazdnichniiVichodnoiSegodnia == 0 || PrazdnichniiRabochiiSegodnia == 1)
                        {
                            VichodnoiSegodnia = false;
                            // Integer division by 7 gives a week number; day 0 (1 January of year
                            // 1) is a Monday, so the row changes each Monday. DenPoShablonu - 1
                            // shifts by whole weeks. For example, day 738000 gives week 105428,
                            // row 0 with KolDnei 2; with DenPoShablonu 2 it becomes week 105429,
                            // row 1.
                            NomDay = (int)((DayOfKalendar.Ticks / TimeSpan.TicksPerDay + (DenPoShablonu - 1) * 7) / 7 % KolDnei);
                            if (TriGada[NomDay, Brigada - 1] != 0)
                            {
                                VichodnoiDenPoShablonu = 0;
                            }
                            else
                            {
                                VichodnoiDenPoShablonu = 1;
                            }

                            // On a working cell the shift name, short name and colour use the same
                            // one-based chain as the other branches.
                            if (VichodnoiDenPoShablonu == 0)
                            {
                                VichodnoiSegodnia = false;
                                SmenaSvetRed = SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaSvetGreen = SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaSvetBlue = SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                                SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                                // Only the weekday and "7" special-day rules are checked here; the
                                // last match wins.
                                for (int i3 = 0; i3 < OsobieDenDenM.Length; i3++)
                                {
                                    if (OsobieDenDenM[i3] == ((int)DayOfKalendar.DayOfWeek).ToString() &
                                        OsobieDenSmenaNomerM[i3] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString())
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[i3];
                                        SmenaKonets = OsobieDenSmenaKonetsM[i3];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i3];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i3];
                                    }
                                    if ((OsobieDenDenM[i3] == "7" & OsobieDenSmenaNomerM[i3] == (SmenaNomer[TriGada[NomDay, Brigada - 1] - 1]).ToString()) &
                                        (PredPrazdnichniiSegodnia == 1 & PrazdnichniiSegodnia != 1))
                                    {
                                        OsobiiDen = true;
                                        SmenaNachalo = OsobieDenSmenaNachaloM[i3];
                                        SmenaKonets = OsobieDenSmenaKonetsM[i3];
                                        SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[i3];
                                        SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[i3];
                                    }
                                }
                                // No special entry matched, so the shift's own start, end and
                                // checkmarks apply.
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
                                // The week's template row has a zero for this brigade, so the day
                                // is off and the shift fields keep earlier values.
                                VichodnoiSegodnia = true;
                            }
                        }
                        else
                        {
                            // A calendar day off, decided before any template row is looked at.
                            VichodnoiSegodnia = true;
                        }
                    }
                }
                else
                {
                    // No active Perevod for this date; every other field keeps the value it had
                    // before the call.
                    ZaprosNePustoi = false;
                }
            }
        }
    }
}
