/*
 * Draws the comparison panel for several workers in one of two modes, picked by whether
 * SchetchikNazatiiSravnenie is even or odd. The even mode builds a table, with one row per worker
 * and seven day columns starting at VremiaSravnenie. The odd mode builds a 24-hour timeline band
 * per worker for the date in datePicker3, and marks the current time when that date is today. Both
 * modes read their data the same way: ZaprosSravnenie fills shared page fields for one worker and
 * one date, the drawing code reads those fields, and Obnulenie is called afterwards. Every element
 * is a child of the Sravnenie panel, placed by its top-left margin.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media;
using System.Windows.Threading;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;
using System.Net.NetworkInformation;
using System.Windows.Shapes;

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Rebuilds the whole Sravnenie panel on every call. Call it after SmenschikiSravnenie, the
        /// row heights, the theme flags and VremiaSravnenie (table mode) or datePicker3 (timeline
        /// mode) are set.
        /// </summary>
        private void VivodSravnenie()
        {
            // Clears everything from the previous call, so each mode starts from an empty panel.
            Sravnenie.Children.Clear();
            // An even counter (remainder 0) selects the table and an odd one (remainder 1) selects
            // the timeline. A negative odd counter gives -1 in C#, which matches neither branch
            // and leaves the panel empty.
            SchetchikNazatiiSravnenieOstatok = SchetchikNazatiiSravnenie % 2;
            if (SchetchikNazatiiSravnenieOstatok == 0)
            {
                // One header row plus one row per worker. For example, 3 workers with
                // VisotaStrokGrafik 40 give 160 px.
                Sravnenie.Height = (SmenschikiSravnenie.Length + 1) * VisotaStrokGrafik;
                
                // Eight screen columns: the name column first, then seven day columns. The outer
                // variable steps across the columns (X) and the inner one steps down the rows (Y).
                double i = 8.0;
                // Date of the first day column. It moves forward only after a day column is
                // finished, so with a start on the 10th the columns show 10 to 16.
                DateTime nachalo = VremiaSravnenie;
                for (int row1 = 1; row1 <= i; row1++)
                {
                    // Row 1 is the header. Row k > 1 belongs to worker SmenschikiSravnenie[k - 2].
                    for (int col1 = 1; col1 <= (SmenschikiSravnenie.Length + 1); col1++)
                    {
                        Rectangle rect = new Rectangle();
                        // The 4 px taken off the height, together with the +2 offset in the
                        // margins, leaves a 2 px gap on each side of every cell.
                        rect.Height = VisotaStrokGrafik - 4;
                        rect.HorizontalAlignment = HorizontalAlignment.Left;
                        rect.VerticalAlignment = VerticalAlignment.Top;
                        // The cell outline is light grey on the dark theme and black on the white
                        // theme.
                        if (WhiteTheme == false)
                        {
                            rect.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            rect.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                        }
                        rect.StrokeThickness = 1;
                        TextBlock text = new TextBlock();
                        text.FontSize = 18.0;
                        //добавление ячеек календаря по порядку и проверка отсутствует ли пользователь в этот день (вывод значения)
                        if (row1 == 1)
                        {
                            // The first column is three cells wide, which is why the day columns
                            // further on are shifted by two extra cell widths.
                            rect.Width = VisotaStrokGrafik * 3 - 4;
                            rect.Margin = new Thickness((row1 - 1) * VisotaStrokGrafik + 2, (col1 - 1) * VisotaStrokGrafik + 2, 0, 0);
                            text.Width = VisotaStrokGrafik * 3;
                            // The top-left cell holds the date caption. Every other cell in this
                            // column holds the worker's name at col1 - 2.
                            if (col1 == 1)
                            {
                                text.Text = AppResources.дата;
                            }
                            else
                            {
                                text.Text = SmenschikiSravnenie[col1 - 2].ToString();
                            }
                            // Day-off colour: black, dark grey (50,50,50), or fully transparent on
                            // the dark theme, and white on the white theme. If the dark theme has
                            // any other setting value, no branch matches and the cell keeps no
                            // fill, so only its stroke shows.
                            if (settings.SvetVichodnoiSetting == "Black" & WhiteTheme == false)
                            {
                                rect.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                            }
                            else if (settings.SvetVichodnoiSetting == "Silver" & WhiteTheme == false)
                            {
                                rect.Fill = new SolidColorBrush(Color.FromArgb(255, 50, 50, 50));
                            }
                            else if (settings.SvetVichodnoiSetting == "Transparent" & WhiteTheme == false)
                            {
                                rect.Fill = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                            }
                            else if (WhiteTheme == true)
                            {
                                rect.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                            }
                            text.Margin = new Thickness((row1 - 1) * VisotaStrokGrafik + 2, (col1 - 1) * VisotaStrokGrafik + 2, 0, 0);
                        }
                        else
                        {
                            // Day columns are one cell wide. Column row1 starts at (row1 + 1)
                            // cells, so row1 = 2 lands at 3 * VisotaStrokGrafik + 2, just right of
                            // the 3-cell name column.
                            rect.Width = VisotaStrokGrafik - 4;
                            rect.Margin = new Thickness((row1 - 1 + 2) * VisotaStrokGrafik + 2, (col1 - 1) * VisotaStrokGrafik + 2, 0, 0);

                            text.Width = VisotaStrokGrafik - 4;
                            text.Margin = new Thickness((row1 - 1 + 2) * VisotaStrokGrafik + 2, (col1 - 1) * VisotaStrokGrafik + 2, 0, 0);
                            // The header row of a day column shows only the day of the month, on
                            // the day-off background.
                            if (col1 == 1)
                            {
                                // Only the day number is shown, so month and year changes inside
                                // the week are not visible.
                                text.Text = nachalo.Day.ToString();
                                if (settings.SvetVichodnoiSetting == "Black" & WhiteTheme == false)
                                {
                                    rect.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                                }
                                else if (settings.SvetVichodnoiSetting == "Silver" & WhiteTheme == false)
                                {
                                    rect.Fill = new SolidColorBrush(Color.FromArgb(255, 50, 50, 50));
                                }
                                else if (settings.SvetVichodnoiSetting == "Transparent" & WhiteTheme == false)
                                {
                                    rect.Fill = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                                }
                                else if (WhiteTheme == true)
                                {
                                    rect.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                                }
                            }
                            else
                            {
                                if (col1 != 1)
                                {
                                    // Loads this worker's data for this date into the shared
                                    // fields read below: ZaprosNePustoi, VichodnoiSegodnia, Tip,
                                    // the colour and name fields, Nazvanie and the holiday flags.
                                    // The check on col1 is always true inside this else branch.
                                    ZaprosSravnenie(nachalo, col1 - 2);
                                }

                                if (ZaprosNePustoi)
                                {
                                    // A working day with a Tip other than "O" gets the shift
                                    // colour and its short name. Otherwise the cell is painted in
                                    // the day-off colour and left without text.
                                    if (VichodnoiSegodnia == false & Tip != "O")
                                    {
                                        rect.Fill = new SolidColorBrush(Color.FromArgb(255, (byte)SmenaSvetRed, (byte)SmenaSvetGreen, (byte)SmenaSvetBlue));
                                        text.Text = SmenaKratkoe.ToString();
                                    }
                                    else
                                    if (settings.SvetVichodnoiSetting == "Black" & WhiteTheme == false)
                                    {
                                        rect.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                                    }
                                    else if (settings.SvetVichodnoiSetting == "Silver" & WhiteTheme == false)
                                    {
                                        rect.Fill = new SolidColorBrush(Color.FromArgb(255, 50, 50, 50));
                                    }
                                    else if (settings.SvetVichodnoiSetting == "Transparent" & WhiteTheme == false)
                                    {
                                        rect.Fill = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                                    }

                                    else if (WhiteTheme == true)
                                    {
                                        rect.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                                    }
                                    // The text is indented 15 px, clear of the 10 px markers drawn
                                    // at the cell's top-left corner.
                                    text.Padding = new Thickness(15, 0, 0, 0);
                                }
                                
                            }
                        }
                        // The rectangle goes in before the text and the markers, so the later
                        // children draw on top of it.
                        Sravnenie.Children.Add(rect);
                        text.Height = VisotaStrokGrafik;
                        text.TextAlignment = TextAlignment.Left;
                        Sravnenie.Children.Add(text);

                        //вывод праздников и выходных
                        if (Nazvanie == "Отгул")
                        {
                            // The dot markers for "Отгул" (green), "Отпуск" (light blue) and
                            // "Больничный" (red) share one 10 px spot, 7 px in from the cell
                            // corner. The X offset uses the day-column formula, and Nazvanie is
                            // read whatever ZaprosSravnenie last left in it.
                            Ellipse ellipse = new Ellipse();
                            ellipse.Height = 10;
                            ellipse.Width = 10;
                            ellipse.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 255, 0));
                            ellipse.Margin = new Thickness((row1 - 1 + 2) * VisotaStrokGrafik + 7, (col1 - 1) * VisotaStrokGrafik + 7, 0, 0);
                            Sravnenie.Children.Add(ellipse);
                        }
                        if (Nazvanie == "Отпуск")
                        {
                            Ellipse ellipse = new Ellipse();
                            ellipse.Height = 10;
                            ellipse.Width = 10;
                            ellipse.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 200, 255));
                            ellipse.Margin = new Thickness((row1 - 1 + 2) * VisotaStrokGrafik + 7, (col1 - 1) * VisotaStrokGrafik + 7, 0, 0);
                            Sravnenie.Children.Add(ellipse);
                        }
                        if (Nazvanie == "Больничный")
                        {
                            Ellipse ellipse = new Ellipse();
                            ellipse.Height = 10;
                            ellipse.Width = 10;
                            ellipse.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                            ellipse.Margin = new Thickness((row1 - 1 + 2) * VisotaStrokGrafik + 7, (col1 - 1) * VisotaStrokGrafik + 7, 0, 0);
                            Sravnenie.Children.Add(ellipse);
                        }
                        // A holiday day off gets a small red flag: an 8x10 red cloth and a 2x15
                        // pole, both anchored at the same corner point as the dots.
                        if (PrazdnichniiVichodnoiSegodnia == 1)
                        {
                            Rectangle rectangle4 = new Rectangle();
                            rectangle4.Height = 8;
                            rectangle4.Width = 10;
                            rectangle4.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                            rectangle4.Margin = new Thickness((row1 - 1 + 2) * VisotaStrokGrafik + 7, (col1 - 1) * VisotaStrokGrafik + 7, 0, 0);
                            Sravnenie.Children.Add(rectangle4);
                            Rectangle rectangle3 = new Rectangle();
                            rectangle3.Height = 15;
                            rectangle3.Width = 2;
                            rectangle3.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                            rectangle3.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                            rectangle3.Margin = new Thickness((row1 - 1 + 2) * VisotaStrokGrafik + 7, (col1 - 1) * VisotaStrokGrafik + 7, 0, 0);
                            Sravnenie.Children.Add(rectangle3);
                        }

                        // A holiday working day gets the same flag shape in light blue.
                        if (PrazdnichniiRabochiiSegodnia == 1)
                        {
                            Rectangle rectangle6 = new Rectangle();
                            rectangle6.Height = 8;
                            rectangle6.Width = 10;
                            rectangle6.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 200, 255));
                            rectangle6.Margin = new Thickness((row1 - 1 + 2) * VisotaStrokGrafik + 7, (col1 - 1) * VisotaStrokGrafik + 7, 0, 0);
                            Sravnenie.Children.Add(rectangle6);
                            Rectangle rectangle5 = new Rectangle();
                            rectangle5.Height = 15;
                            rectangle5.Width = 2;
                            rectangle5.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                            rectangle5.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 200, 255));
                            rectangle5.Margin = new Thickness((row1 - 1 + 2) * VisotaStrokGrafik + 7, (col1 - 1) * VisotaStrokGrafik + 7, 0, 0);
                            Sravnenie.Children.Add(rectangle5);
                        }

                        // The PrazdnichniiSegodnia flag draws the same red flag as a holiday day
                        // off.
                        if (PrazdnichniiSegodnia == 1)
                        {
                            Rectangle rectangle4 = new Rectangle();
                            rectangle4.Height = 8;
                            rectangle4.Width = 10;
                            rectangle4.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                            rectangle4.Margin = new Thickness((row1 - 1 + 2) * VisotaStrokGrafik + 7, (col1 - 1) * VisotaStrokGrafik + 7, 0, 0);
                            Sravnenie.Children.Add(rectangle4);
                            Rectangle rectangle3 = new Rectangle();
                            rectangle3.Height = 15;
                            rectangle3.Width = 2;
                            rectangle3.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                            rectangle3.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                            rectangle3.Margin = new Thickness((row1 - 1 + 2) * VisotaStrokGrafik + 7, (col1 - 1) * VisotaStrokGrafik + 7, 0, 0);
                            Sravnenie.Children.Add(rectangle3);
                        }

                        // Called once per cell, after every field set by ZaprosSravnenie has been
                        // read.
                        Obnulenie();
                    }
                    // The name column does not use a date, so the date moves only after a day
                    // column.
                    if (row1 != 1)
                    {
                        nachalo = nachalo.AddDays(1);
                    }
                }
            }
            else if (SchetchikNazatiiSravnenieOstatok == 1)
            {
                // Timeline mode always shows the date chosen in datePicker3 and stores it in
                // VremiaSravnenie. It reads .Value.Value, so the picker must hold a date.
                VremiaSravnenie = datePicker3.Value.Value;
                // At least six rows high, and more when the workers' bands and the time label under
                // them need it, as in the brigades' view.
                Sravnenie.Height = Math.Max(VisotaStrokSravnenie * 6, (VisotaStrokSravnenie + 20) * SmenschikiSravnenie.Length + 46);
                // A fixed 384 px width maps a whole day onto the panel.
                Sravnenie.Width = 384;
                // Top of the current worker's band. It is recomputed for each worker in the loop
                // below.
                int Visota = 15;
                //шкала времени
                Border border1 = new Border();
                // A transparent border covering the whole panel, added before the bands.
                border1.Height = Sravnenie.Height;
                border1.Width = Sravnenie.Width;
                border1.HorizontalAlignment = HorizontalAlignment.Left;
                border1.VerticalAlignment = VerticalAlignment.Top;
                border1.Margin = new Thickness(0, 0, 0, 0);
                border1.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                Sravnenie.Children.Add(border1);
                // Pixels per minute: 384 / 1440 ≈ 0.2667. So one hour is 16 px, and 08:00 falls at
                // 128 px.
                double ra = Sravnenie.Width / 1440.0;

                for (int smena = 1; smena <= SmenschikiSravnenie.Length; smena++)
                {
                    // Starts one day before the chosen date, so the three passes below cover the
                    // previous day, the chosen day and the next day.
                    DateTime nachalo = VremiaSravnenie.AddDays(-1);
                    // Bands are VisotaStrokSravnenie tall and repeat every VisotaStrokSravnenie +
                    // 20 px, starting at 30. For example, with a height of 40, worker 2's band
                    // starts at 90.
                    Visota = (VisotaStrokSravnenie + 20) * (smena - 1) + 30;
                    TextBlock txt1 = new TextBlock();
                    txt1.Text = SmenschikiSravnenie[smena-1].ToString();
                    txt1.FontSize = 18;
                    txt1.TextAlignment = TextAlignment.Left;
                    // The worker's name sits 22 px above their band, inside the 20 px gap between
                    // bands.
                    txt1.Margin = new Thickness(0, Visota - 22, 0, 0);
                    Sravnenie.Children.Add(txt1);
                    //ячейка для смен
                    Border border2 = new Border();
                    border2.Height = VisotaStrokSravnenie;
                    border2.Width = Sravnenie.Width;
                    border2.HorizontalAlignment = HorizontalAlignment.Left;
                    border2.VerticalAlignment = VerticalAlignment.Top;
                    border2.Margin = new Thickness(0, Visota, 0, 0);
                    // The band background uses the same day-off colour as the table cells, so time
                    // with no shift shows in that colour.
                    if (settings.SvetVichodnoiSetting == "Black" & WhiteTheme == false)
                    {
                        border2.Background = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                    }
                    else if (settings.SvetVichodnoiSetting == "Silver" & WhiteTheme == false)
                    {
                        border2.Background = new SolidColorBrush(Color.FromArgb(255, 50, 50, 50));
                    }
                    else if (settings.SvetVichodnoiSetting == "Transparent" & WhiteTheme == false)
                    {
                        border2.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                    }
                    else if (WhiteTheme == true)
                    {
                        border2.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                    }
                    Sravnenie.Children.Add(border2);
                    // 25 tick marks, one per hour including both midnights, placed i * 16 px from
                    // the left.
                    for (int i = 0; i <= 24; i++)
                    {
                        Border border3 = new Border();
                        // Every fourth hour (0, 4, ..., 24) gets a tall 10x2 tick. All other hours
                        // get a short 5x1 tick.
                        switch (i)
                        {
                            default:
                                border3.Height = 5;
                                border3.Width = 1;
                                break;
                            case 0:
                                border3.Height = 10;
                                border3.Width = 2;
                                break;
                            case 4:
                                border3.Height = 10;
                                border3.Width = 2;
                                break;
                            case 8:
                                border3.Height = 10;
                                border3.Width = 2;
                                break;
                            case 12:
                                border3.Height = 10;
                                border3.Width = 2;
                                break;
                            case 16:
                                border3.Height = 10;
                                border3.Width = 2;
                                break;
                            case 20:
                                border3.Height = 10;
                                border3.Width = 2;
                                break;
                            case 24:
                                border3.Height = 10;
                                border3.Width = 2;
                                break;
                        }
                        border3.HorizontalAlignment = HorizontalAlignment.Left;
                        border3.VerticalAlignment = VerticalAlignment.Top;
                        border3.Margin = new Thickness(i * ra * 60, Visota, 0, 0);
                        if (WhiteTheme == false)
                        {
                            border3.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            border3.Background = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                        }
                        Sravnenie.Children.Add(border3);

                    }
                    //вывод часов
                    DateTime date = DateTime.Now.Date;
                    // Seven hour labels every four hours, matching the tall ticks. Each is
                    // formatted as short time with myDTFI from today's date plus the hours.
                    for (int i4 = 0; i4 <= 6; i4++)
                    {
                        TextBlock txt = new TextBlock();
                        txt.Text = date.AddHours(i4 * 4).ToString("t", myDTFI);
                        txt.FontSize = 12;
                        txt.TextAlignment = TextAlignment.Left;
                        // Each label starts 13 px left of its tick at y = -2, so it sits above the
                        // first band. The same labels are added again on every pass of the worker
                        // loop.
                        txt.Margin = new Thickness(i4 * ra * 60 * 4 - 13, - 2, 0, 0);
                        Sravnenie.Children.Add(txt);
                    }

                    // Pass 1 draws the previous day's shift spilling into the chosen day. Pass 2
                    // draws the chosen day's own shift. Pass 3 draws the next day's shift as it
                    // appears on this band.
                    for (int i1 = 1; i1 <= 3; i1++)
                    {
                        // Refills the shared shift fields for this worker and the pass's date.
                        // nachalo moves forward one day at the end of each pass.
                        ZaprosSravnenie(nachalo, smena - 1);
                        int opacity = 255;
                        // Full opacity and a colour factor of 1 leave the shift colour unchanged.
                        // Lowering the factor would darken all three channels together before the
                        // byte casts.
                        double delenie = 1;
                        if (ZaprosNePustoi)
                        {
                            if (VichodnoiSegodnia == false & Tip != "O")
                            {
                                // On the previous day, a true SmenaKonetsGalochka draws a band
                                // from midnight to SmenaKonets, with the end time labelled near
                                // the band's bottom edge.
                                if (SmenaKonetsGalochka == "True" & i1 == 1)
                                {
                                    Border border1New = new Border();
                                    border1New.Height = VisotaStrokSravnenie;
                                    border1New.HorizontalAlignment = HorizontalAlignment.Left;
                                    border1New.VerticalAlignment = VerticalAlignment.Top;
                                    // DateTime.Parse of a time-only string fills in today's date.
                                    // So this difference is minutes since midnight only when
                                    // SmenaKonets also carries today's date.
                                    TimeSpan date12 = SmenaKonets - DateTime.Parse("12:00 AM");
                                    // Minutes are converted to pixels and rounded up. For example,
                                    // an end at 06:00 gives Ceiling(360 * 0.2667) = 96 px.
                                    border1New.Width = (int)Math.Ceiling(date12.TotalMinutes * ra);
                                    border1New.Margin = new Thickness(0, Visota, 0, 0);
                                    border1New.Background = new SolidColorBrush(Color.FromArgb((byte)opacity, (byte)(SmenaSvetRed * delenie), (byte)(SmenaSvetGreen * delenie), (byte)(SmenaSvetBlue * delenie)));
                                    Sravnenie.Children.Add(border1New);
                                    TextBlock txt3 = new TextBlock();
                                    txt3.Text = SmenaKonets.ToString("t", myDTFI);
                                    txt3.FontSize = 16;
                                    txt3.TextAlignment = TextAlignment.Left;
                                    // The end-time label is moved 20 px left of the band's right
                                    // edge.
                                    txt3.Margin = new Thickness((int)Math.Ceiling(date12.TotalMinutes * ra) - 20, VisotaStrokSravnenie + Visota - txt3.ActualHeight, 0, 0);
                                    Sravnenie.Children.Add(txt3);
                                }
                                Border borderSmena = new Border();
                                borderSmena.Height = VisotaStrokSravnenie;
                                borderSmena.HorizontalAlignment = HorizontalAlignment.Left;
                                borderSmena.VerticalAlignment = VerticalAlignment.Top;
                                TextBlock txtNachalo = new TextBlock();
                                TextBlock txt2 = new TextBlock();
                                // On the chosen day the four flag combinations decide the band.
                                // Start-only true: from midnight to the end. End-only true: from
                                // the start to the end of the day. Both false: from start to end.
                                // Both true: the whole day.
                                if (SmenaNachaloGalochka == "True" & SmenaKonetsGalochka == "False" & i1 == 2)
                                {
                                    // Both spans here are minutes from midnight to SmenaKonets:
                                    // one sets the band width, the other places the end label.
                                    TimeSpan date11 = SmenaKonets - DateTime.Parse("12:00 AM");
                                    TimeSpan date13 = SmenaKonets - DateTime.Parse("12:00 AM");
                                    borderSmena.Width = (int)Math.Ceiling(date11.TotalMinutes * ra);
                                    borderSmena.Margin = new Thickness(0, Visota, 0, 0);
                                    txt2.Text = SmenaKonets.ToString("t", myDTFI);
                                    txt2.FontSize = 16;
                                    txt2.TextAlignment = TextAlignment.Left;
                                    txt2.Margin = new Thickness((int)Math.Ceiling(date13.TotalMinutes * ra) - 20, VisotaStrokSravnenie + Visota - txt2.ActualHeight, 0, 0);
                                }
                                else if (SmenaNachaloGalochka == "False" & SmenaKonetsGalochka == "True" & i1 == 2)
                                {
                                    // Offset of the start time from midnight, which gives the
                                    // band's left edge.
                                    TimeSpan date11 = SmenaNachalo - DateTime.Parse("12:00:00 AM");
                                    // The band runs up to 23:59:59. For example, a start at 20:00
                                    // gives Ceiling(239.98 * 0.2667) = 64 px.
                                    TimeSpan date12 = DateTime.Parse("11:59:59 PM") - SmenaNachalo;
                                    borderSmena.Width = (int)Math.Ceiling(date12.TotalMinutes * ra);
                                    borderSmena.Margin = new Thickness((int)Math.Ceiling(date11.TotalMinutes * ra), Visota, 0, 0);
                                    txtNachalo.Text = SmenaNachalo.ToString("t", myDTFI);
                                    txtNachalo.FontSize = 16;
                                    txtNachalo.TextAlignment = TextAlignment.Left;
                                    txtNachalo.Margin = new Thickness((int)Math.Ceiling(date11.TotalMinutes * ra) - 20, Visota, 0, 0);
                                }
                                else if (SmenaNachaloGalochka == "False" & SmenaKonetsGalochka == "False" & i1 == 2)
                                {
                                    // Example: start 08:00, end 20:00. date11 is 480 min → 128 px
                                    // and date12 is 720 min → 192 px, so the band covers 128–320
                                    // px.
                                    TimeSpan date11 = SmenaNachalo - DateTime.Parse("12:00 AM");
                                    // The width comes straight from end minus start, so the end
                                    // must fall after the start on the same date for the width to
                                    // be positive.
                                    TimeSpan date12 = SmenaKonets - SmenaNachalo;
                                    borderSmena.Width = (int)Math.Ceiling(date12.TotalMinutes * ra);
                                    borderSmena.Margin = new Thickness((int)Math.Ceiling(date11.TotalMinutes * ra), Visota, 0, 0);
                                    txtNachalo.Text = SmenaNachalo.ToString("t", myDTFI);
                                    txtNachalo.FontSize = 16;
                                    txtNachalo.TextAlignment = TextAlignment.Left;
                                    txtNachalo.Margin = new Thickness((int)Math.Ceiling(date11.TotalMinutes * ra) - 20, Visota, 0, 0);
                                    txt2.Text = SmenaKonets.ToString("t", myDTFI);
                                    txt2.FontSize = 16;
                                    txt2.TextAlignment = TextAlignment.Left;
                                    // The end label sits at the band's right edge minus 20. With
                                    // the example above that is 128 + 192 - 20 = 300 px.
                                    txt2.Margin = new Thickness((int)Math.Ceiling(date12.TotalMinutes * ra) + (int)Math.Ceiling(date11.TotalMinutes * ra) - 20, VisotaStrokSravnenie + Visota - txt2.ActualHeight, 0, 0);
                                }
                                else if (SmenaNachaloGalochka == "True" & SmenaKonetsGalochka == "True" & i1 == 2)
                                {
                                    // Ceiling(1440 * ra) is the full 384 px band width.
                                    borderSmena.Width =(int)Math.Ceiling(1440 * ra);
                                    borderSmena.Margin = new Thickness(0, Visota, 0, 0);

                                }
                                // The colour is applied to borderSmena, and it is added to the
                                // panel on every pass together with both text blocks, whichever
                                // branch above ran.
                                borderSmena.Background = new SolidColorBrush(Color.FromArgb((byte)opacity, (byte)(SmenaSvetRed * delenie), (byte)(SmenaSvetGreen * delenie), (byte)(SmenaSvetBlue * delenie)));
                                Sravnenie.Children.Add(borderSmena);
                                Sravnenie.Children.Add(txtNachalo);
                                Sravnenie.Children.Add(txt2);

                                // On the next day, a true SmenaNachaloGalochka draws a band from
                                // SmenaNachalo to 23:59:59 and labels the start time.
                                if (SmenaNachaloGalochka == "True" & i1 == 3)
                                {
                                    Border border1New = new Border();
                                    border1New.Height = VisotaStrokSravnenie;
                                    // Uses the same midnight and end-of-day arithmetic as the
                                    // pass-2 end-only case, so the same date precondition holds.
                                    TimeSpan date11New = SmenaNachalo - DateTime.Parse("12:00:00 AM");
                                    TimeSpan date12New = DateTime.Parse("11:59:59 PM") - SmenaNachalo;
                                    border1New.Width = (int)Math.Ceiling(date12New.TotalMinutes * ra);
                                    border1New.Margin = new Thickness((int)Math.Ceiling(date11New.TotalMinutes * ra), Visota, 0, 0);
                                    border1New.Background = new SolidColorBrush(Color.FromArgb((byte)opacity, (byte)(SmenaSvetRed * delenie), (byte)(SmenaSvetGreen * delenie), (byte)(SmenaSvetBlue * delenie)));
                                    Sravnenie.Children.Add(border1New);
                                    TextBlock txt2New = new TextBlock();
                                    txt2New.Text = SmenaNachalo.ToString("t", myDTFI);
                                    txt2New.FontSize = 16;
                                    txt2New.TextAlignment = TextAlignment.Left;
                                    txt2New.Margin = new Thickness((int)Math.Ceiling(date11New.TotalMinutes * ra) - 20, Visota, 0, 0);
                                    Sravnenie.Children.Add(txt2New);
                                }
                            }
                            Obnulenie();
                        }
                        nachalo = nachalo.AddDays(1);
                    }
                    // A 1 px outline over the worker's band. It is added after the band's
                    // contents, so it draws on top of every shift fill.
                    Border border01 = new Border();
                    border01.Height = VisotaStrokSravnenie;
                    border01.Width = Sravnenie.Width;
                    border01.HorizontalAlignment = HorizontalAlignment.Left;
                    border01.VerticalAlignment = VerticalAlignment.Top;
                    border01.Margin = new Thickness(0, Visota, 0, 0);
                    border01.BorderThickness = new Thickness(1);
                    if (WhiteTheme == false)
                    {
                        border01.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                    }
                    else
                    {
                        border01.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                    }
                    Sravnenie.Children.Add(border01);
                }
                //вывод линии сегодня
                DateTime parsed1 = DateTime.Parse("12:00 AM");
                // Minutes since midnight now, positioning the current-time line. The time-only
                // parse gives today at 00:00.
                TimeSpan timenow = DateTime.Now - parsed1;
                // The now-line is drawn only when the chosen date is today.
                if (datePicker3.Value.Value.Date == DateTime.Now.Date)
                {
                    Rectangle rectangle = new Rectangle();
                    // Runs from the first band's top at 30 down to 2 px below the last band. For
                    // example, with 3 workers and a height of 40 it is 162 px, ending at 192.
                    rectangle.Height = (VisotaStrokSravnenie + 20) * SmenschikiSravnenie.Length - 18;
                    rectangle.Width = 4;
                    rectangle.RadiusX = 2;
                    rectangle.RadiusY = 2;
                    rectangle.HorizontalAlignment = HorizontalAlignment.Left;
                    rectangle.VerticalAlignment = VerticalAlignment.Top;
                    // The 4 px line is shifted 2 px left so it centres on the current minute. For
                    // example, at 06:00 its left edge is at 94.
                    rectangle.Margin = new Thickness((int)Math.Ceiling(timenow.TotalMinutes * ra) - 2, 30, 0, 0);
                    rectangle.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 255, 0));
                    Sravnenie.Children.Add(rectangle);
                    TextBlock txtNow = new TextBlock();
                    txtNow.Text = DateTime.Now.ToString("t", myDTFI);
                    txtNow.FontSize = 20;
                    txtNow.TextAlignment = TextAlignment.Left;
                    // The time label is centred under the line when half its width fits on both
                    // sides. Otherwise it is pinned to the left or right edge of the panel. It
                    // sits 16 px below the band stack, inside the 46 px margin kept in the height.
                    if ((int)Math.Ceiling(timenow.TotalMinutes * ra) > txtNow.ActualWidth / 2 & (Sravnenie.Width - (int)Math.Ceiling(timenow.TotalMinutes * ra) > txtNow.ActualWidth / 2))
                    {
                        txtNow.Margin = new Thickness((int)Math.Ceiling(timenow.TotalMinutes * ra) - txtNow.ActualWidth / 2, (VisotaStrokSravnenie + 20) * SmenschikiSravnenie.Length + 16, 0, 0);
                    }
                    else if ((int)Math.Ceiling(timenow.TotalMinutes * ra) <= txtNow.ActualWidth / 2)
                    {
                        // Near midnight at the start of the day, the label starts at x = 0 so it
                        // does not leave the panel on the left.
                        txtNow.Margin = new Thickness(0, (VisotaStrokSravnenie + 20) * SmenschikiSravnenie.Length + 16, 0, 0);
                    }
                    else if ((Sravnenie.Width - (int)Math.Ceiling(timenow.TotalMinutes * ra) <= txtNow.ActualWidth / 2))
                    {
                        // Near the end of the day, the label's right edge is aligned with the
                        // panel's 384 px width.
                        txtNow.Margin = new Thickness(Sravnenie.Width - txtNow.ActualWidth, (VisotaStrokSravnenie + 20) * SmenschikiSravnenie.Length + 16, 0, 0);
                    }
                    Sravnenie.Children.Add(txtNow);
                }
            }
        }
    }
}
