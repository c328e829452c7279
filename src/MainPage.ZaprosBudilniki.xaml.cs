/*
 * Works out what the schedule assigned to the entry named by settings.SmenschikOsnovnoiSetting
 * says about one calendar day, and gathers that day's reminders; every result is left in fields of
 * the page. ZaprosBudilniki first finds the Perevod whose period covers the day and joins it by
 * name to its Grafik in GrafikiFail. It copies the Grafik's values and per-Smena lists into fields
 * and arrays, then builds a day-by-Brigada pattern grid from the template string. Depending on Tip
 * being P, N or PN, it turns the date into a grid row and decides whether the day is off. For a
 * working day it picks the shift's colour, names and times, with special-day overrides. Finally it
 * copies the phone's scheduled reminders for that date into three parallel arrays.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Xml.Linq;
using System.Windows.Resources;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Tasks;

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        public void ZaprosBudilniki(DateTime DayOfKalendar)
        {
          // Everything, including the reminder lookup at the end, is skipped when
          // settings.SmenschikOsnovnoiSetting is null, and all result fields keep their earlier
          // values.
          if (settings.SmenschikOsnovnoiSetting != null)
          {
              // Keeps Perevod elements whose grandparent's SmenschikNazvanie matches the setting
              // and whose PerevodVremiaNachalo..PerevodVremiaKonets range, parsed with my_en_US,
              // includes the day at both ends. A missing value gives null, which DateTime.Parse
              // rejects with an exception. The join drops a Perevod with no Grafik of that name
              // and repeats it once for each Grafik sharing the name. Sorting by
              // PerevodVremiaSozdania puts the newest-created match last. The Smena lists are
              // flattened over all Smena elements in document order, so index i means the same
              // Smena in every list only if each Smena has exactly one of each child.
              var budilniki = SmenschikiFail.Descendants("Perevod").

                  Where(r => r.Parent.Parent.Element("SmenschikNazvanie").Value == settings.SmenschikOsnovnoiSetting).

                  Where(r => DateTime.Parse((string)r.Element("PerevodVremiaNachalo"), my_en_US) <= DayOfKalendar &

                      DateTime.Parse((string)r.Element("PerevodVremiaKonets"), my_en_US) >= DayOfKalendar).

                  Join(GrafikiFail.Descendants("Grafik"), r => (string)r.Element("PerevodGrafikNazvanie"), c =>

                      (string)c.Element("GrafikNazvanie"), (r, c) => new { r, c }).OrderBy(a => (DateTime)a.r.Element("PerevodVremiaSozdania")).

                  Select(a => new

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
                      Vichodnie = a.c.Element("DaysVichodnoi").Elements("Day").Elements("DayData"),
                      Prazdnichnii = a.c.Element("DaysPrazdnichnii").Elements("Day").Elements("DayData"),
                      Rabochii = a.c.Element("DaysRabochii").Elements("Day").Elements("DayData"),
                      BrigadazapisNazvanie = a.r.Element("SmenschikBrigada"),
                      SmenaNomer = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaNomer"),
                      SmenaKratkoe = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaKratkoe"),
                      SmenaNazvanie = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaNazvanie"),
                      SmenaSvet = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaSvet"),
                      SmenaNachalo = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaNachalo"),
                      SmenaKonets = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaKonets"),
                      SmenaNachaloGalochka = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaNachaloGalochka"),
                      SmenaKonetsGalochka = a.c.Elements("Smeni").Elements("Smena").Elements("SmenaKonetsGalochka"),
                      OsobieDenDen = a.c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("Den"),
                      OsobieDenSmenaNomer = a.c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNomer"),
                      OsobieDenSmenaNachalo = a.c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNachalo"),
                      OsobieDenSmenaKonets = a.c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaKonets"),
                      OsobieDenSmenaNachaloGalochka = a.c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaNachaloGalochka"),
                      OsobieDenSmenaKonetsGalochka = a.c.Elements("Smeni").Elements("Smena").Elements("OsobieDen").Elements("SmenaKonetsGalochka"),
                      VichodnieDniNedelnie = a.c.Elements("NedelnieVichodnie").Elements("NedelnieVichodnoi")
                  }

                  );
              // The query is deferred, so Count here and Last below each run it again over both
              // XML files.
              if (budilniki.Count() != 0)
              {
                  ZaprosNePustoi = true;

                  // When several Perevod periods cover the day, the ordering above makes the
                  // newest-created one win.
                  var budilnik = budilniki.Last();
                  //запись обычных свойств
                  Nazvanie = (string)budilnik.GrafikNazvanie;
                  Opisanie = (string)budilnik.GrafikOpisanie;
                  // Casting an XElement to int throws when the element is missing or not a number;
                  // the string casts yield null for a missing element instead.
                  KolDnei = (int)budilnik.GrafikKolDnei;
                  KolBrigad = (int)budilnik.GrafikKolBrigad;
                  KolSmen = (int)budilnik.GrafikKolSmen;
                  DenPoShablonu = (int)budilnik.GrafikDenPoShablonu;
                  Tip = (string)budilnik.GrafikTip;
                  Otschet = (string)budilnik.GrafikOtschet;
                  Massiv = (string)budilnik.GrafikShablon;
                  // Name of the Brigada column taken from the Perevod; it is used below to look up
                  // that column's number inside the Grafik.
                  BrigadaNazvanieZapros = (string)budilnik.BrigadazapisNazvanie;

                  //запись массивов во временные массивы
                  var po1 = budilnik.SmenaKratkoe;
                  // Each list is copied into a fresh array sized by Count, which enumerates the
                  // sequence once more; positions follow document order.
                  SmenaKratkoeM = new string[po1.Count()];
                  int f1 = 0;
                  foreach (var p in po1)
                  {
                      SmenaKratkoeM[f1] = (string)p;
                      f1++;
                  }

                  var po2 = budilnik.SmenaNazvanie;
                  SmenaNazvanieM = new string[po2.Count()];
                  int f2 = 0;
                  foreach (var p in po2)
                  {
                      SmenaNazvanieM[f2] = (string)p;
                      f2++;
                  }

                  var po3 = budilnik.SmenaNomer;
                  // SmenaNomer and SmenaSvet hold 1-based numbers; the lookups below subtract 1 to
                  // turn them into array indexes.
                  SmenaNomer = new int[po3.Count()];
                  int f3 = 0;
                  foreach (var p in po3)
                  {
                      SmenaNomer[f3] = (int)p;
                      f3++;
                  }

                  var po4 = budilnik.SmenaSvet;
                  SmenaSvet = new int[po4.Count()];
                  int f4 = 0;
                  foreach (var p in po4)
                  {
                      SmenaSvet[f4] = (int)p;
                      f4++;
                  }

                  var po5 = budilnik.Vichodnie;
                  // DayData values are cast using the XML date format, not my_en_US. The three
                  // date lists are later compared with the day by exact equality, so a time part
                  // on either side prevents a match.
                  DayVichodnie = new DateTime[po5.Count()];
                  int f5 = 0;
                  foreach (var p in po5)
                  {
                      DayVichodnie[f5] = (DateTime)p;
                      f5++;
                  }

                  var po6 = budilnik.Prazdnichnii;
                  DayPrazdnichnie = new DateTime[po6.Count()];
                  int f6 = 0;
                  foreach (var p in po6)
                  {
                      DayPrazdnichnie[f6] = (DateTime)p;
                      f6++;
                  }

                  var po7 = budilnik.Rabochii;
                  DayRabochii = new DateTime[po7.Count()];
                  int f7 = 0;
                  foreach (var p in po7)
                  {
                      DayRabochii[f7] = (DateTime)p;
                      f7++;
                  }

                  var po8 = budilnik.VichodnieDniNedelnie;
                  // Weekly days off are stored as DayOfWeek numbers, 0 for Sunday to 6 for
                  // Saturday, matching the casts used in the N and PN branches.
                  VichodnieDniNedelnie = new int[po8.Count()];
                  int f8 = 0;
                  foreach (var p in po8)
                  {
                      VichodnieDniNedelnie[f8] = (int)p;
                      f8++;
                  }

                  //Если записи нет,то не пытаемся
                  if (Tip != "O")
                  {
                      // When Tip is O these arrays are not rebuilt. They are read only in the P, N
                      // and PN branches, which that Tip never enters.
                      var po9 = budilnik.SmenaNachalo;
                      SmenaNachaloM = new DateTime[po9.Count()];
                      int f9 = 0;
                      foreach (var p in po9)
                      {
                          SmenaNachaloM[f9] = (DateTime)p;
                          f9++;
                      }

                      var po10 = budilnik.SmenaKonets;
                      SmenaKonetsM = new DateTime[po10.Count()];
                      int f10 = 0;
                      foreach (var p in po10)
                      {
                          SmenaKonetsM[f10] = (DateTime)p;
                          f10++;
                      }

                      var po11 = budilnik.SmenaNachaloGalochka;
                      SmenaNachaloGalochkaM = new string[po11.Count()];
                      int f11 = 0;
                      foreach (var p in po11)
                      {
                          SmenaNachaloGalochkaM[f11] = (string)p;
                          f11++;
                      }

                      var po12 = budilnik.SmenaKonetsGalochka;
                      SmenaKonetsGalochkaM = new string[po12.Count()];
                      int f12 = 0;
                      foreach (var p in po12)
                      {
                          SmenaKonetsGalochkaM[f12] = (string)p;
                          f12++;
                      }

                      // OsobieDen entries are flattened across every Smena. All six OsobieDen
                      // lists must line up entry by entry, or index z below mixes values from
                      // different entries.
                      var po13 = budilnik.OsobieDenDen;
                      OsobieDenDenM = new string[po13.Count()];
                      int f13 = 0;
                      foreach (var p in po13)
                      {
                          OsobieDenDenM[f13] = (string)p;
                          f13++;
                      }

                      var po14 = budilnik.OsobieDenSmenaNomer;
                      OsobieDenSmenaNomerM = new string[po14.Count()];
                      int f14 = 0;
                      foreach (var p in po14)
                      {
                          OsobieDenSmenaNomerM[f14] = (string)p;
                          f14++;
                      }

                      var po15 = budilnik.OsobieDenSmenaNachalo;
                      OsobieDenSmenaNachaloM = new DateTime[po15.Count()];
                      int f15 = 0;
                      foreach (var p in po15)
                      {
                          OsobieDenSmenaNachaloM[f15] = (DateTime)p;
                          f15++;
                      }

                      var po16 = budilnik.OsobieDenSmenaKonets;
                      OsobieDenSmenaKonetsM = new DateTime[po16.Count()];
                      int f16 = 0;
                      foreach (var p in po16)
                      {
                          OsobieDenSmenaKonetsM[f16] = (DateTime)p;
                          f16++;
                      }

                      var po17 = budilnik.OsobieDenSmenaNachaloGalochka;
                      OsobieDenSmenaNachaloGalochkaM = new string[po17.Count()];
                      int f17 = 0;
                      foreach (var p in po17)
                      {
                          OsobieDenSmenaNachaloGalochkaM[f17] = (string)p;
                          f17++;
                      }

                      var po18 = budilnik.OsobieDenSmenaKonetsGalochka;
                      OsobieDenSmenaKonetsGalochkaM = new string[po18.Count()];
                      int f18 = 0;
                      foreach (var p in po18)
                      {
                          OsobieDenSmenaKonetsGalochkaM[f18] = (string)p;
                          f18++;
                      }

                  }

                  // Walks Grafik/Brigadi/Brigada/BrigadaNomer and keeps the number whose Grafik
                  // has the name in Nazvanie and whose Brigada has the name in
                  // BrigadaNazvanieZapros. Single throws InvalidOperationException when no Brigada
                  // matches or more than one does.
                  var brigada = GrafikiFail.
                      Element("Grafiki").Elements("Grafik").Elements("Brigadi").
                      Elements("Brigada").Descendants("BrigadaNomer").Where(c => c.Parent.Parent.Parent.Element("GrafikNazvanie").Value == Nazvanie).
                      Where(c => c.Parent.Element("BrigadaNazvanie").Value == BrigadaNazvanieZapros).Single();

                  // Brigada is 1-based; every grid read below uses Brigada - 1 as the column.
                  Brigada = (int)brigada;

                  // Massiv is read row by row, day first, one character per cell. For example,
                  // KolDnei 2, KolBrigad 3 and Massiv "120012" give rows [1,2,0] and [0,1,2].
                  // Massiv must hold at least KolDnei * KolBrigad characters.
                  TriGada = new int[KolDnei, KolBrigad];
                  int m = 0;
                  for (int i = 0; i < KolDnei; i++)
                  {
                      for (int j = 0; j < KolBrigad; j++)
                      {
                          // Turning one character into a string and parsing it limits each cell to
                          // a single digit, 0 to 9; any other character makes Convert.ToInt16
                          // throw FormatException.
                          TriGada[i, j] = Convert.ToInt16(Massiv[m].ToString());
                          m++;
                      }
                  }
                  if (Tip == "P")
                  {
                      // Ticks / TicksPerDay is the whole number of days since 1 January of year 1,
                      // so each calendar day moves one row along the cycle. Example: with KolDnei
                      // 4 and DenPoShablonu 3, a day number divisible by 4 gives (0 + 3 - 1) % 4 =
                      // 2. The next day gives row 3, then row 0.
                      NomDay = (int)(((DayOfKalendar.Ticks / TimeSpan.TicksPerDay) + DenPoShablonu - 1) % KolDnei);
                      // In this branch only the pattern cell decides the day off. Extra days off
                      // and moved workdays just set the flags used by the special-day checks.
                      if (TriGada[NomDay, Brigada - 1] != 0)
                      { VichodnoiDenPoShablonu = 0; }
                      else { VichodnoiDenPoShablonu = 1; }
                      // PredPrazdnichniiSegodnia is raised when the following date is in
                      // DayPrazdnichnie; PrazdnichniiSegodnia is raised when the day itself is.
                      foreach (var e in DayVichodnie)
                      { if (e == DayOfKalendar) { PrazdnichniiVichodnoiSegodnia = 1; }; }
                      foreach (var e in DayRabochii)
                      { if (e == DayOfKalendar) { PrazdnichniiRabochiiSegodnia = 1; }; }
                      foreach (var e in DayPrazdnichnie)
                      {
                          if (e == DayOfKalendar) { PrazdnichniiSegodnia = 1; }
                          if (e == DayOfKalendar.AddDays(1)) { PredPrazdnichniiSegodnia = 1; };
                      }
                      // On a working day the colour, full name and short name come from the shift
                      // number in the cell; the start and end values are chosen after the
                      // special-day search.
                      if (VichodnoiDenPoShablonu == 0)
                      {
                          VichodnoiSegodnia = false;
                          // Pattern cell to shift number to colour index, all 1-based, hence each
                          // "- 1". A cell of 0 means a day off and is never used here because the
                          // check above has already taken that path. Every value must fall within its
                          // array, or an IndexOutOfRangeException is thrown.
                          SmenaSvetRed = SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                          SmenaSvetGreen = SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                          SmenaSvetBlue = SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                          SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                          SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                          // Every entry is checked, and later matches overwrite earlier ones, so
                          // the last matching entry in the list decides the times and flags.
                          for (int z = 0; z < OsobieDenDenM.Length; z++)
                          {
                              // The weekday number is compared as text, so an entry with Den "1"
                              // applies on Mondays, and only when its SmenaNomer equals the shift
                              // number in today's cell.
                              if (OsobieDenDenM[z] == ((int)DayOfKalendar.DayOfWeek).ToString() &
                                  OsobieDenSmenaNomerM[z] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString())
                              {
                                  OsobiiDen = true; SmenaNachalo = OsobieDenSmenaNachaloM[z]; SmenaKonets = OsobieDenSmenaKonetsM[z];
                                  SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[z]; SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[z];
                              }
                              // Den "7" applies on a day whose next date is in DayPrazdnichnie,
                              // unless the day itself is in that list.
                              if (OsobieDenDenM[z] == "7" &
                                  OsobieDenSmenaNomerM[z] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString() & PredPrazdnichniiSegodnia == 1 &
                                  !(PrazdnichniiSegodnia == 1))
                              {
                                  OsobiiDen = true; SmenaNachalo = OsobieDenSmenaNachaloM[z]; SmenaKonets = OsobieDenSmenaKonetsM[z];
                                  SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[z]; SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[z];
                              }
                              // Den "8" applies on a date listed in DayVichodnie; of the three
                              // branches, only this one checks it.
                              if (OsobieDenDenM[z] == "8" &
                                  OsobieDenSmenaNomerM[z] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString() &
                                  PrazdnichniiVichodnoiSegodnia == 1)
                              {
                                  OsobiiDen = true; SmenaNachalo = OsobieDenSmenaNachaloM[z]; SmenaKonets = OsobieDenSmenaKonetsM[z];
                                  SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[z]; SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[z];
                              }
                          }
                          // With no matching special entry, the shift's own start and end values
                          // and flags are used.
                          if (OsobiiDen == false)
                          {
                              SmenaNachalo = SmenaNachaloM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                              SmenaKonets = SmenaKonetsM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                              SmenaNachaloGalochka = SmenaNachaloGalochkaM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                              SmenaKonetsGalochka = SmenaKonetsGalochkaM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                          }
                      }
                      else { VichodnoiSegodnia = true; }
                  }
                  if (Tip == "N")
                  {

                      int vInd = 0, rInd = 0;
                      // vInd counts extra days off on or before this day, and rInd counts moved
                      // workdays the same way; both feed the index below. Every entry is
                      // checked, so the lists need not be sorted.
                      foreach (var vichodnoi in DayVichodnie)
                      {
                          // Dates after the day are not counted, so they do not move the cycle for
                          // this day.
                          if (vichodnoi < DayOfKalendar)
                          {
                              vInd++;
                          }
                          else
                              if (vichodnoi == DayOfKalendar)
                              {
                                  PrazdnichniiVichodnoiSegodnia = 1;
                                  vInd++;
                              }
                      }

                      foreach (var rabochii in DayRabochii)
                      {
                          if (rabochii < DayOfKalendar)
                          {
                              rInd++;
                          }
                          else
                              if (rabochii == DayOfKalendar)
                              {
                                  PrazdnichniiRabochiiSegodnia = 1;
                                  rInd++;
                              }
                      }

                      foreach (var e in DayPrazdnichnie)
                      {
                          if (e == DayOfKalendar) { PrazdnichniiSegodnia = 1; }
                          if (e == DayOfKalendar.AddDays(1)) { PredPrazdnichniiSegodnia = 1; };
                      }
                      if (VichodnieDniNedelnie.Length > 0)
                      {
                          for (int l = 0; l < VichodnieDniNedelnie.Length; l++)
                          {
                              // Marks the day as a weekly day off when its DayOfWeek number
                              // appears in the list.
                              if ((int)DayOfKalendar.DayOfWeek == VichodnieDniNedelnie[l])
                              { VichodnieDniNedelniePoisk = 1; };
                          }
                      }
                      // The day is worked if it is neither a weekly nor an extra day off, or if it
                      // is a moved workday, which overrides both. For example, a Saturday in
                      // VichodnieDniNedelnie that is also in DayRabochii is worked.
                      if ((VichodnieDniNedelniePoisk == 0 & PrazdnichniiVichodnoiSegodnia == 0) || (PrazdnichniiRabochiiSegodnia == 1))
                      {
                          VichodnoiSegodnia = false;
                          // Otschet is the reference date of the cycle. For earlier days raznica
                          // is negative and Math.Floor makes nedel negative too, so the loop below
                          // still starts on the right weekday boundary: three days before a Monday
                          // Otschet gives nedel -1.
                          var raznica = (DayOfKalendar - DateTime.Parse(Otschet, my_en_US));
                          int nedel = (int)Math.Floor(raznica.TotalDays / 7);
                          int vihodnikpriotscheteProsh = 0;

                          // Counts weekly days off in the partial week from the start of the last
                          // whole week up to and including this day; the sum below adds the whole weeks
                          // at VichodnieDniNedelnie.Length each.
                          for (DateTime pr = DateTime.Parse(Otschet, my_en_US).AddDays(nedel * 7);
                              pr <= DayOfKalendar; pr = pr.AddDays(1))
                          {
                              for (int r = 0; r < VichodnieDniNedelnie.Length; r++)
                              {
                                  if ((int)pr.DayOfWeek == VichodnieDniNedelnie[r])
                                  {
                                      vihodnikpriotscheteProsh++;
                                  }
                              }
                          }
                          // Whole weeks add VichodnieDniNedelnie.Length days off each. With two
                          // weekly days off and nedel 3 that is 6, plus any found in the partial
                          // week.
                          int vihodnikpriotscheteProshPred = (nedel * VichodnieDniNedelnie.Length) + vihodnikpriotscheteProsh;

                          // Example: Otschet is a Monday, weekly days off are 6 and 0, there are
                          // no extra or moved days, DenPoShablonu is 1 and KolDnei is 4. The
                          // Wednesday nine days later has nedel 1 and no days off in the partial
                          // week, so 9 - 2 = 7 worked days precede it, giving row 7 % 4 = 3.
                          // Adding KolDnei before the second % keeps the row non-negative for days
                          // before Otschet.
                          NomDay = (int)(((raznica.TotalDays - vihodnikpriotscheteProshPred - vInd + rInd + DenPoShablonu - 1) % KolDnei + KolDnei) % KolDnei);
                          // A 0 cell still makes the day off here, even though the weekly and
                          // extra lists already let it through.
                          if (TriGada[NomDay, Brigada - 1] != 0)
                          { VichodnoiDenPoShablonu = 0; }
                          else { VichodnoiDenPoShablonu = 1; }
                          if (VichodnoiDenPoShablonu == 0)
                          {
                              SmenaSvetRed = SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                              SmenaSvetGreen = SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                              SmenaSvetBlue = SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                              SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                              SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                              // Only weekday and Den "7" entries are checked in this branch; a Den
                              // "8" entry is never applied here.
                              for (int z = 0; z < OsobieDenDenM.Length; z++)
                              {
                                  if (OsobieDenDenM[z] == ((int)DayOfKalendar.DayOfWeek).ToString() &
                                      OsobieDenSmenaNomerM[z] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString())
                                  {
                                      OsobiiDen = true; SmenaNachalo = OsobieDenSmenaNachaloM[z]; SmenaKonets = OsobieDenSmenaKonetsM[z];
                                      SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[z]; SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[z];
                                  }
                                  if (OsobieDenDenM[z] == "7" &
                                      OsobieDenSmenaNomerM[z] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString() &
                                      PredPrazdnichniiSegodnia == 1 &
                                      !(PrazdnichniiSegodnia == 1))
                                  {
                                      OsobiiDen = true; SmenaNachalo = OsobieDenSmenaNachaloM[z]; SmenaKonets = OsobieDenSmenaKonetsM[z];
                                      SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[z]; SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[z];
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
                          else { VichodnoiSegodnia = true; }
                      }
                      else
                      {
                          VichodnoiSegodnia = true;
                      }
                  }

                  // Weekly, extra and moved days decide whether the day is off, as in the N
                  // branch. Unlike there, they do not shift the pattern row.
                  if (Tip == "PN")
                  {
                      foreach (var e in DayVichodnie)
                      { if (e == DayOfKalendar) { PrazdnichniiVichodnoiSegodnia = 1; }; }
                      foreach (var e in DayRabochii)
                      { if (e == DayOfKalendar) { PrazdnichniiRabochiiSegodnia = 1; }; }
                      foreach (var e in DayPrazdnichnie)
                      {
                          if (e == DayOfKalendar) { PrazdnichniiSegodnia = 1; }
                          if (e == DayOfKalendar.AddDays(1)) { PredPrazdnichniiSegodnia = 1; };
                      }
                      if (VichodnieDniNedelnie.Length > 0)
                      {
                          for (int l = 0; l < VichodnieDniNedelnie.Length; l++)
                          {
                              if ((int)DayOfKalendar.DayOfWeek == VichodnieDniNedelnie[l])
                              { VichodnieDniNedelniePoisk = 1; };
                          }
                      }
                      if ((VichodnieDniNedelniePoisk == 0 & PrazdnichniiVichodnoiSegodnia == 0) || (PrazdnichniiRabochiiSegodnia == 1))
                      {
                          VichodnoiSegodnia = false;
                          // Integer division by 7 changes the row once per week instead of once
                          // per day, and (DenPoShablonu - 1) * 7 shifts the start by whole weeks.
                          // Day number 0 is a Monday, so each row spans Monday to Sunday. Example,
                          // with KolDnei 3 and DenPoShablonu 1: day numbers 0 to 6 use row 0, 7 to
                          // 13 use row 1, and 21 to 27 use row 0 again.
                          NomDay = (int)((DayOfKalendar.Ticks / TimeSpan.TicksPerDay + (DenPoShablonu - 1) * 7) / 7) % KolDnei;
                          if (TriGada[NomDay, Brigada - 1] != 0)
                          { VichodnoiDenPoShablonu = 0; }
                          else { VichodnoiDenPoShablonu = 1; }
                          if (VichodnoiDenPoShablonu == 0)
                          {
                              VichodnoiSegodnia = false;
                              SmenaSvetRed = SmenaSvetR[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                              SmenaSvetGreen = SmenaSvetG[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                              SmenaSvetBlue = SmenaSvetB[SmenaSvet[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1] - 1];
                              SmenaKratkoe = SmenaKratkoeM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                              SmenaNazvanie = SmenaNazvanieM[SmenaNomer[TriGada[NomDay, Brigada - 1] - 1] - 1];
                              // As in the N branch, only weekday and Den "7" special entries are
                              // looked at.
                              for (int z = 0; z < OsobieDenDenM.Length; z++)
                              {
                                  if (OsobieDenDenM[z] == ((int)DayOfKalendar.DayOfWeek).ToString() &
                                      OsobieDenSmenaNomerM[z] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString())
                                  {
                                      OsobiiDen = true; SmenaNachalo = OsobieDenSmenaNachaloM[z]; SmenaKonets = OsobieDenSmenaKonetsM[z];
                                      SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[z]; SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[z];
                                  }
                                  if (OsobieDenDenM[z] == "7" &
                                      OsobieDenSmenaNomerM[z] == SmenaNomer[TriGada[NomDay, Brigada - 1] - 1].ToString() &
                                      PredPrazdnichniiSegodnia == 1 &
                                      !(PrazdnichniiSegodnia == 1))
                                  {
                                      OsobiiDen = true; SmenaNachalo = OsobieDenSmenaNachaloM[z]; SmenaKonets = OsobieDenSmenaKonetsM[z];
                                      SmenaNachaloGalochka = OsobieDenSmenaNachaloGalochkaM[z]; SmenaKonetsGalochka = OsobieDenSmenaKonetsGalochkaM[z];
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
                          else { VichodnoiSegodnia = true; }
                      }
                      else
                      {
                          VichodnoiSegodnia = true;
                      }
                  }
              }
              else 
              { ZaprosNePustoi = false; }

              // Reads the app's scheduled Reminder actions sorted by BeginTime and keeps the
              // sorted sequence in the reminders field; the three queries below all start from it.
              reminders = ScheduledActionService.GetActions<Microsoft.Phone.Scheduler.Reminder>().OrderBy(pet => pet.BeginTime);

              // BeginTime.Date has no time part, so reminders match only when DayOfKalendar is
              // itself a midnight value.
              var budilki = reminders.

                  Where(c => c.BeginTime.Date == DayOfKalendar).Select(c => c.BeginTime);

              if (budilki.Count() != 0)
              {
                  ZaprosZametkiNePustoi = true;

                  // Start times, titles and contents come from three queries with the same filter
                  // and the same stable sort. Index i in ZametkiNachaloM, ZametkiTitleM and
                  // ZametkiContentM therefore refers to one reminder, provided the set of
                  // reminders does not change between the queries.
                  ZametkiNachaloM = new DateTime[budilki.Count()];
                  int f1 = 0;
                  foreach (var prom in budilki)
                  {
                      ZametkiNachaloM[f1] = prom;
                      f1++;
                  }
              }
              var budilki1 = reminders.Where(c => c.BeginTime.Date == DayOfKalendar).
                  Select(c => c.Title);

              // The filter is the same as above, so this count matches the one used for
              // ZametkiNachaloM.
              if (budilki1.Count() != 0)
              {
                  ZametkiTitleM = new string[budilki1.Count()];
                  int f1 = 0;
                  foreach (var prom in budilki1)
                  {
                      ZametkiTitleM[f1] = prom;
                      f1++;
                  }
              }

              var budilki2 = reminders.Where(c => c.BeginTime.Date == DayOfKalendar).
                  Select(c => c.Content);

              if (budilki2.Count() != 0)
              {
                  // Contents fill the third parallel array in the same BeginTime order as the
                  // start times and titles.
                  ZametkiContentM = new string[budilki2.Count()];
                  int f1 = 0;
                  foreach (var prom in budilki2)
                  {
                      ZametkiContentM[f1] = prom;
                      f1++;
                  }
              }
          }
        }
    }
}
