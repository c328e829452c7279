/*
 * Builds the main panorama's background, reads the language entry from the settings XML, registers
 * a periodic background agent and keeps a pinned live tile whose back text announces the next
 * shift end or shift start. ZivoiTile pins the tile when it is missing, and ZivoiTileObnovlenie
 * rewrites the text of a tile that is already pinned. Both compute the text the same way: for each
 * date they call ZaprosBudilniki, read the instance fields it leaves (ZaprosNePustoi,
 * VichodnoiSegodnia, Tip, SmenaNachalo, SmenaKonets and the two Galochka strings), and call
 * Obnulenie before moving to the next date. Nothing tile-related runs on low-memory devices.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using System.IO;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using System.Linq;
using System.Xml.Linq;
using System.ComponentModel;
using Microsoft.Phone.Tasks;
using System.Collections.Generic;

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Assigns a new ImageBrush to MainPanorama on every call, so each call replaces the
        /// previous background. When darkBackgroundVisibility is Visible, the image comes from the
        /// relative path held in settings.FonSetting.
        /// </summary>
        private void ObnovlenieBackground()
        {
            if (darkBackgroundVisibility==Visibility.Visible)
            {
                var brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                MainPanorama.Background = brush;
            }
            else
            {
                var brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                MainPanorama.Background = brush;
            }
        }
        /// <summary>
        /// Reloads Nastroiki.Xml from isolated storage into the NastroikiFail field, so later
        /// readers of that field see the file as stored now. FileMode.Open makes the call throw if
        /// the file has not been written yet.
        /// </summary>
        private void ObnovlenieLanguage()
        {
            using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                var fs = storage.OpenFile("Nastroiki.Xml", FileMode.Open, FileAccess.Read);
                NastroikiFail= XDocument.Load(fs);
                // The query is deferred and only runs when Single is called on it below.
                var NastroikiZapros = from c in NastroikiFail.Element("Nastroiki").Elements("Language")
                                      select new
                        {                             
                            ZaprosLanguage = c.Value,
                        };
                // Single throws unless the root Nastroiki element has exactly one Language child;
                // both zero and several fail.
                var sample = NastroikiZapros.Single();
                string Language = sample.ZaprosLanguage;
                fs.Dispose();
            }
        }
        /// <summary>
        /// Registers the periodic agent, then either pins a new tile with freshly computed back
        /// text or schedules the existing tile. On low-memory devices the whole body is skipped.
        /// </summary>
        private void ZivoiTile()
        {
            
            if (MainPage.LowMemoryHelper.IsLowMemDevice == false)
            {
                PeriodicTask periodicTask = new PeriodicTask("PeriodicAgent");
                periodicTask.Description = "Обновление живой иконки";

                // Add throws for a name that is already registered, so any existing agent with
                // this name is removed first and this call's task replaces it.
                if (ScheduledActionService.Find(periodicTask.Name) != null)
                {
                    ScheduledActionService.Remove("PeriodicAgent");
                }
                // Add also throws when the user has turned the app's background agents off or
                // the phone's agent limit is reached; the tile is pinned all the same.
                try { ScheduledActionService.Add(periodicTask); }
                catch (InvalidOperationException) { }
                // Tiles are recognised only by "TileID=2" in their navigation URI. This is the
                // marker put into the URI when the tile is created below, so it tells whether this
                // method has already pinned one.
                ShellTile oliveTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("TileID=2"));


                string NadpisTile = "";

                if (oliveTile == null)
                {
                    // The first pass looks at three days starting yesterday. If today is the 10th,
                    // t=1 queries the 9th, t=2 the 10th and t=3 the 11th.
                    DateTime PerviiDen = DateTime.Now.Date.AddDays(-1);
                    Boolean YesSlePustogo = false;
                    // Later matches overwrite NadpisTile, so if several days qualify the text from the
                    // last matching day wins.
                    for (int t = 1; t <= 3; t++)
                    {                        
                        // Every test below reads fields set by this query for PerviiDen, so they
                        // must come after it and before Obnulenie.
                        ZaprosBudilniki(PerviiDen);
                        if (ZaprosNePustoi == true)
                        {
                            // Only a day that is not a day off and whose Tip is not "O" can set
                            // end-of-shift text.
                            if (VichodnoiSegodnia == false && Tip != "O")
                            {
                                // For yesterday's record (t=1), an end flag of "True" with an end
                                // time still in the future gives "end today".
                                if (SmenaKonetsGalochka == "True" && t == 1 && SmenaKonets > DateTime.Now)
                                {
                                    NadpisTile = AppResources.конец_смены_сегодня_в + " " + SmenaKonets.ToString("t", myDTFI);
                                    YesSlePustogo = true;
                                }
                                // For today's record (t=2), the chain picks one case from the two
                                // flag strings. Only the "True"/"True" case adds no time check.
                                if (SmenaNachaloGalochka == "True" && SmenaKonetsGalochka == "False" && t == 2 && SmenaKonets > DateTime.Now)
                                {
                                    NadpisTile = AppResources.конец_смены_сегодня_в + " " + SmenaKonets.ToString("t", myDTFI);
                                    YesSlePustogo = true;
                                }
                                else if (SmenaNachaloGalochka == "False" && SmenaKonetsGalochka == "True" && t == 2 && SmenaNachalo < DateTime.Now)
                                {
                                    NadpisTile = AppResources.конец_смены_завтра_в + " " + SmenaKonets.ToString("t", myDTFI);
                                    YesSlePustogo = true;
                                }
                                else if (SmenaNachaloGalochka == "False" && SmenaKonetsGalochka == "False" && t == 2 && SmenaNachalo < DateTime.Now && SmenaKonets > DateTime.Now)
                                {
                                    NadpisTile = AppResources.конец_смены_сегодня_в + " " + SmenaKonets.ToString("t", myDTFI);
                                    YesSlePustogo = true;
                                }
                                else if (SmenaNachaloGalochka == "True" && SmenaKonetsGalochka == "True" && t == 2)
                                {
                                    NadpisTile = AppResources.конец_смены_завтра_в + " " + SmenaKonets.ToString("t", myDTFI);
                                    YesSlePustogo = true;
                                }

                                // For tomorrow's record (t=3), a start flag of "True" with a start
                                // time already passed gives "end tomorrow".
                                if (SmenaNachaloGalochka == "True" && SmenaNachalo < DateTime.Now && t == 3)
                                {
                                    NadpisTile = AppResources.конец_смены_завтра_в + " " + SmenaKonets.ToString("t", myDTFI);
                                    YesSlePustogo = true;
                                }
                            }
                        }
                        // Runs after every day, including days whose query came back empty, so the
                        // next day's query starts from a fresh state.
                        Obnulenie();
                        PerviiDen = PerviiDen.AddDays(1);                      
                    }
                    // Reached only when no end-of-shift text was found. It searches forward for
                    // the next shift start.
                    Boolean ObshiiBudilniki = false;
                    if (YesSlePustogo == false)
                    {                        
                        DateTime PerviiDenObshii = DateTime.Now.Date;
                        int NombudObshiiBudilnika = 1;
                        // The scan covers at most 35 days starting today and stops at the first
                        // working day with a non-empty query. On a stop, PerviiDenObshii is left
                        // on that date.
                        for (int t = 1; t <= 35; t++)
                        {                            
                            ZaprosBudilniki(PerviiDenObshii);
                            if (ZaprosNePustoi == true)
                            {
                                if (VichodnoiSegodnia == false && Tip != "O")
                                {
                                    // Today's shift is passed over when its end flag is "False"
                                    // and its end time has already gone, so a finished shift is
                                    // not announced as upcoming.
                                    if (PerviiDenObshii.Date == DateTime.Now.Date && SmenaKonetsGalochka == "False" && SmenaKonets <= DateTime.Now)
                                    {
                                        ObshiiBudilniki = false;
                                        PerviiDenObshii = PerviiDenObshii.AddDays(1);
                                        NombudObshiiBudilnika++;
                                        Obnulenie();
                                    }
                                    else
                                    {
                                        // Leaving the loop without calling Obnulenie keeps the
                                        // found day's fields in place for the text built below.
                                        // They are only cleared at the Obnulenie after the
                                        // if/else.
                                        ObshiiBudilniki = true;
                                        break;
                                    }                                    
                                }
                                else
                                {
                                    // Days off and type "O" advance the scan; so does a day the
                                    // query comes back empty for.
                                    PerviiDenObshii = PerviiDenObshii.AddDays(1);
                                    NombudObshiiBudilnika++;                                    
                                    Obnulenie();
                                }
                            }
                            else { PerviiDenObshii = PerviiDenObshii.AddDays(1); NombudObshiiBudilnika++; }
                        }
                        if (ObshiiBudilniki == true)
                        {
                            // After a break, this check sees the found day's fields, so it holds
                            // by construction.
                            if (VichodnoiSegodnia == false && Tip != "O")
                            {
                                // With a start flag of "True", the start is reported on the day
                                // before the found date. Today the 10th and found the 11th: the
                                // 10th equals today, giving "today at". Found the 12th gives
                                // "tomorrow". Found the 20th gives the month-day of the 19th.
                                if (SmenaNachaloGalochka == "True")
                                {
                                    if (PerviiDenObshii.AddDays(-1).Date == DateTime.Now.Date)
                                    {
                                        NadpisTile = AppResources.начало_смены_сегодня_в + " " + SmenaNachalo.ToString("t", myDTFI);
                                    }
                                    else if (PerviiDenObshii.AddDays(-2).Date == DateTime.Now.Date)
                                    {
                                        NadpisTile = AppResources.начало_смены_завтра_в + " " + SmenaNachalo.ToString("t", myDTFI);
                                    }
                                    else
                                    {
                                        // "m" is the month-day pattern and "t" the short time
                                        // pattern of myDTFI. The " в " between them is literal
                                        // text.
                                        NadpisTile = AppResources.начало_смены + " " + PerviiDenObshii.AddDays(-1).Date.ToString("m", myDTFI) + " в " + SmenaNachalo.ToString("t", myDTFI);
                                    }
                                }
                                else if (SmenaNachaloGalochka == "False")
                                {
                                    if (PerviiDenObshii.Date == DateTime.Now.Date)
                                    {
                                        NadpisTile = AppResources.начало_смены_сегодня_в + " " + SmenaNachalo.ToString("t", myDTFI);
                                    }
                                    else if (PerviiDenObshii.AddDays(-1).Date == DateTime.Now.Date)
                                    {
                                        NadpisTile = AppResources.начало_смены_завтра_в + " " + SmenaNachalo.ToString("t", myDTFI);
                                    }
                                    else
                                    {
                                        NadpisTile = AppResources.начало_смены + " " + PerviiDenObshii.Date.ToString("m", myDTFI) + " в " + SmenaNachalo.ToString("t", myDTFI);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // No working day with a non-empty query turned up within 35 days, so
                            // the tile shows the fixed "more than a month" text.
                            NadpisTile = AppResources.до_начала_смены_1_месяца;
                        }                        
                        Obnulenie();
                    }
                    // Whatever the scans produced, the back text is blanked when
                    // SmenschikOsnovnoiSetting is null.
                    if (settings.SmenschikOsnovnoiSetting == null)
                    {
                        NadpisTile = "";
                    }

                    // The front shows Background.png under the app title, and the back shows the
                    // computed text.
                    StandardTileData NewTileData = new StandardTileData
                    {
                        BackgroundImage = new Uri("/Background.png", UriKind.Relative),
                        Title = AppResources.СМЕНЩИК,
                        BackContent = NadpisTile,
                        BackTitle = AppResources.СМЕНЩИК
                    };
                    // The URI carries TileID=2, which is what the lookup above matches on later
                    // calls.
                    ShellTile.Create(new Uri("/MainPage.xaml?TileID=2", UriKind.Relative), NewTileData);
                }
                else
                {
                    // When the tile already exists, the only tile step is a ShellTileSchedule for
                    // it, set to start five seconds from now with an hourly interval.
                    var add = new ShellTileSchedule(oliveTile);
                    add.StartTime = DateTime.Now.AddSeconds(5);
                    add.Interval = UpdateInterval.EveryHour;
                }
            }
        }
        /// <summary>
        /// Recomputes the back text with the same two passes as ZivoiTile and writes it into the
        /// tile that is already pinned. It does nothing if no TileID=2 tile exists, and it
        /// registers no agent.
        /// </summary>
        private void ZivoiTileObnovlenie()
        {        
            if (MainPage.LowMemoryHelper.IsLowMemDevice == false)
            {
                ShellTile oliveTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("TileID=2"));

                string NadpisTile = "";
                
                if (oliveTile != null)
                {
                    // Three-day pass, from yesterday to tomorrow, with the same per-day tests as
                    // in ZivoiTile.
                    DateTime PerviiDen = DateTime.Now.Date.AddDays(-1);
                    Boolean YesSlePustogo = false;
                    for (int t = 1; t <= 3; t++)
                    {                        
                        ZaprosBudilniki(PerviiDen);
                        if (ZaprosNePustoi == true)
                        {
                            if (VichodnoiSegodnia == false && Tip != "O")
                            {
                                if (SmenaKonetsGalochka == "True" && t == 1 && SmenaKonets > DateTime.Now)
                                {
                                    NadpisTile = AppResources.конец_смены_сегодня_в + " " + SmenaKonets.ToString("t", myDTFI);
                                    YesSlePustogo = true;
                                }
                                // The same one-of-four choice for today's record as in ZivoiTile,
                                // keyed on the two flag strings.
                                if (SmenaNachaloGalochka == "True" && SmenaKonetsGalochka == "False" && t == 2 && SmenaKonets > DateTime.Now)
                                {
                                    NadpisTile = AppResources.конец_смены_сегодня_в + " " + SmenaKonets.ToString("t", myDTFI);
                                    YesSlePustogo = true;
                                }
                                else if (SmenaNachaloGalochka == "False" && SmenaKonetsGalochka == "True" && t == 2 && SmenaNachalo < DateTime.Now)
                                {
                                    NadpisTile = AppResources.конец_смены_завтра_в + " " + SmenaKonets.ToString("t", myDTFI);
                                    YesSlePustogo = true;
                                }
                                else if (SmenaNachaloGalochka == "False" && SmenaKonetsGalochka == "False" && t == 2 && SmenaNachalo < DateTime.Now && SmenaKonets > DateTime.Now)
                                {
                                    NadpisTile = AppResources.конец_смены_сегодня_в + " " + SmenaKonets.ToString("t", myDTFI);
                                    YesSlePustogo = true;
                                }
                                else if (SmenaNachaloGalochka == "True" && SmenaKonetsGalochka == "True" && t == 2)
                                {
                                    NadpisTile = AppResources.конец_смены_завтра_в + " " + SmenaKonets.ToString("t", myDTFI);
                                    YesSlePustogo = true;
                                }

                                if (SmenaNachaloGalochka == "True" && SmenaNachalo < DateTime.Now && t == 3)
                                {
                                    NadpisTile = AppResources.конец_смены_завтра_в + " " + SmenaKonets.ToString("t", myDTFI);
                                    YesSlePustogo = true;
                                }
                            }
                        }
                        // Obnulenie runs after every day's fields have been read and before the
                        // next query.
                        Obnulenie();
                        PerviiDen = PerviiDen.AddDays(1);                        
                    }
                    Boolean ObshiiBudilniki = false;
                    if (YesSlePustogo == false)
                    {                       
                        DateTime PerviiDenObshii = DateTime.Now.Date;
                        int NombudObshiiBudilnika = 1;
                        // Forward scan of at most 35 days from today. A break leaves
                        // PerviiDenObshii and the fields on the first working day found.
                        for (int t = 1; t <= 35; t++)
                        {                            
                            ZaprosBudilniki(PerviiDenObshii);
                            if (ZaprosNePustoi == true)
                            {
                                if (VichodnoiSegodnia == false && Tip != "O")
                                {
                                    // A shift whose end flag is "False" and whose end has already
                                    // passed today is skipped, and the scan moves on to tomorrow.
                                    if (PerviiDenObshii.Date == DateTime.Now.Date && SmenaKonetsGalochka == "False" && SmenaKonets <= DateTime.Now)
                                    {
                                        ObshiiBudilniki = false;
                                        PerviiDenObshii = PerviiDenObshii.AddDays(1);
                                        NombudObshiiBudilnika++;
                                        Obnulenie();
                                    }
                                    else
                                    {
                                        ObshiiBudilniki = true;
                                        break;
                                    }                                    
                                }
                                else
                                {
                                    PerviiDenObshii = PerviiDenObshii.AddDays(1);
                                    NombudObshiiBudilnika++;                                    
                                    Obnulenie();
                                }
                            }
                            else { PerviiDenObshii = PerviiDenObshii.AddDays(1); NombudObshiiBudilnika++; }
                        }
                        if (ObshiiBudilniki == true)
                        {
                            if (VichodnoiSegodnia == false && Tip != "O")
                            {
                                // With a start flag of "True", the reported day is the one before
                                // the found date, as in ZivoiTile.
                                if (SmenaNachaloGalochka == "True")
                                {
                                    if (PerviiDenObshii.AddDays(-1).Date == DateTime.Now.Date)
                                    {
                                        NadpisTile = AppResources.начало_смены_сегодня_в + " " + SmenaNachalo.ToString("t", myDTFI);
                                    }
                                    else if (PerviiDenObshii.AddDays(-2).Date == DateTime.Now.Date)
                                    {
                                        NadpisTile = AppResources.начало_смены_завтра_в + " " + SmenaNachalo.ToString("t", myDTFI);
                                    }
                                    else
                                    {
                                        NadpisTile = AppResources.начало_смены + " " + PerviiDenObshii.AddDays(-1).Date.ToString("m", myDTFI) + " в " + SmenaNachalo.ToString("t", myDTFI);
                                    }
                                }
                                else if (SmenaNachaloGalochka == "False")
                                {
                                    // With a start flag of "False", the reported day is the found
                                    // date itself.
                                    if (PerviiDenObshii.Date == DateTime.Now.Date)
                                    {
                                        NadpisTile = AppResources.начало_смены_сегодня_в + " " + SmenaNachalo.ToString("t", myDTFI);
                                    }
                                    else if (PerviiDenObshii.AddDays(-1).Date == DateTime.Now.Date)
                                    {
                                        NadpisTile = AppResources.начало_смены_завтра_в + " " + SmenaNachalo.ToString("t", myDTFI);
                                    }
                                    else
                                    {
                                        NadpisTile = AppResources.начало_смены + " " + PerviiDenObshii.Date.ToString("m", myDTFI) + " в " + SmenaNachalo.ToString("t", myDTFI);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Fallback text when the 35-day scan found no working day.
                            NadpisTile = AppResources.до_начала_смены_1_месяца;
                        }                        
                        Obnulenie();
                    }
                    // A null SmenschikOsnovnoiSetting blanks the back text here too.
                    if (settings.SmenschikOsnovnoiSetting == null)
                    {
                        NadpisTile = "";
                    }

                    // BackgroundImage is left unset. ShellTile.Update keeps the current value of
                    // any property left null, so the image from creation stays.
                    StandardTileData NewTileData = new StandardTileData
                    {                        
                        Title = AppResources.СМЕНЩИК,
                        BackContent = NadpisTile,
                        BackTitle = AppResources.СМЕНЩИК
                    };
                    // Replaces the title and back content of the pinned tile in place, without
                    // re-pinning it.
                    oliveTile.Update(NewTileData);
                }
            }            
        }
    }
}
