/*
 * Redraws the Kalendar panel from scratch, either as a month grid or as a 24-hour timeline for one
 * day, chosen by the parity of SchetchikNazatiiKalendar. Each day's data is fetched by calling
 * ZaprosKalendar with that date. The results come back through shared fields such as
 * ZaprosNePustoi, VichodnoiSegodnia, Tip, the Smena values and the Zametki arrays, and these are
 * read before Obnulenie is called and the next date is fetched. Every shape and label is placed by
 * a top-left Margin inside Kalendar, and children added later draw over earlier ones, so the order
 * of the Add calls sets the layering. Colours come from WhiteTheme, settings.SvetVichodnoiSetting
 * and the SmenaSvet components.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// VisotaStrok is the height in pixels of one grid row in the month view and of the
        /// timeline bar in the day view. Vremia picks the month or the day to show. Kalendar is
        /// emptied first, so every call rebuilds all of its children rather than adding to the
        /// previous drawing.
        /// </summary>
        private void VivodKalendar(int VisotaStrok, DateTime Vremia)
        {
            // Метод заполнения Календаря
            Kalendar.Children.Clear();
            // An even counter selects the month grid and an odd one selects the day timeline. C#
            // keeps the sign of the dividend in %, so a negative odd counter gives -1. In that
            // case neither branch runs and Kalendar stays empty.
            SchetchikNazatiiKalendarOstatok = SchetchikNazatiiKalendar % 2;
            if (SchetchikNazatiiKalendarOstatok == 0)
            {
                // In month mode the date picker's text shows only month and year, using the "y"
                // year-month pattern of myDTFI.
                datePicker1.ValueStringFormat = VremiaKalendar.ToString("y", myDTFI);
                // Это месячный календарь
                int b;
                double a;
                int d=0;
                // d is the number of cells before the first of the month in a Monday-first week.
                // Vremia.AddDays(-Vremia.Day + 1) is the first day of Vremia's month, and its day
                // name maps Monday to 0 through Sunday to 6. DayOfWeek.ToString returns the enum
                // name, so the English cases match in any culture. For a month starting on Sunday,
                // d = 6 and the 1st lands in the seventh column.
                switch (Vremia.AddDays(-Vremia.Day + 1).DayOfWeek.ToString())
                {
                    case "Monday":
                        d = 0;
                        break;
                    case "Tuesday":
                        d = 1;
                        break;
                    case "Wednesday":
                        d = 2;
                        break;
                    case "Thursday":
                        d = 3;
                        break;
                    case "Friday":
                        d = 4;
                        break;
                    case "Saturday":
                        d = 5;
                        break;
                    case "Sunday":
                        d = 6;
                        break;
                }
                // The month length plus the offset and one gives the cell count used to size the
                // grid. For a 31-day month starting on Wednesday (d = 2), p = 34.
                var p = DateTime.DaysInMonth(Vremia.Year, Vremia.Month) + d+1;
                // Number of grid rows, rounding the cell count up to whole weeks. With p = 34, 34
                // / 7.0 = 4.86, which rounds up to 5. A 28-day month starting on Monday gives p =
                // 29 and also 5 rows, with the fifth row holding only next-month days.
                int Strok = (int) (Math.Ceiling(p/7.0));
                // The panel grows with the row count. VisotaShapki leaves a header strip above the
                // first row, where the weekday names are drawn at the end.
                Kalendar.Height = VisotaStrok*Strok + VisotaShapki;

                // Added first, so it sits under everything else. Its brush has zero alpha, so it
                // is invisible. Unlike a missing background, a transparent brush still takes part
                // in hit testing, so taps anywhere over six rows land on the panel. Its height is
                // fixed at six rows whatever Strok is.
                Border VnedrenieOsnovi = new Border();
                VnedrenieOsnovi.Height = VisotaStrok*6;
                VnedrenieOsnovi.Width = Kalendar.Width;
                VnedrenieOsnovi.HorizontalAlignment = HorizontalAlignment.Left;
                VnedrenieOsnovi.VerticalAlignment = VerticalAlignment.Top;
                VnedrenieOsnovi.Margin = new Thickness(0, 0, 0, 0);
                VnedrenieOsnovi.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                Kalendar.Children.Add(VnedrenieOsnovi);

                // Start of the grid: the Monday on or before the 1st, found by stepping back d
                // days from the first of the month. With d = 2 this is two days before the 1st, in
                // the previous month. With d = 0 it is the 1st itself.
                DateTime VremiaPop = Vremia.AddDays(-Vremia.Day + 1).AddDays(-d);
                {
                    // First pass: walks the grid row by row and column by column, one day per
                    // cell, and lays down only the cell backgrounds. Everything from the second
                    // pass is then drawn above them.
                    for (int i = 1; i <= Strok; i++)
                    {
                        for (int j = 1; j <= 7; j++)
                        { // ФОН
                            // Loads the day's record into the shared fields, and ZaprosNePustoi
                            // then tells whether anything came back. A day without a record gets
                            // no background and, in the second pass, no cell at all. VremiaPop
                            // still advances, so the following days keep their columns.
                            ZaprosKalendar(VremiaPop);
                            if (ZaprosNePustoi)
                            {
                                // Days outside the shown month are still drawn, but with alpha b =
                                // 0 and factor a = 0. This makes their fills and text invisible
                                // while keeping their grid positions. Days of the shown month get
                                // b = 255 and a = 1.
                                if (Vremia.Month != VremiaPop.Month)
                                {
                                    b = 0;
                                    a = 0;
                                }
                                else
                                {
                                    b = 255;
                                    a = 1;
                                }
                                Rectangle FonStrok = new Rectangle();
                                // Each shape is 4 pixels smaller than its cell and offset by 2,
                                // leaving a 2-pixel gap on every side between neighbouring cells.
                                FonStrok.Height = VisotaStrok - 4;
                                FonStrok.Width = ShirinaIacheikiKalendar - 4;
                                FonStrok.HorizontalAlignment = HorizontalAlignment.Left;
                                FonStrok.VerticalAlignment = VerticalAlignment.Top;
                                // Cell origin: column j - 1 times the cell width across, and row i
                                // - 1 times the row height down, below the header. If
                                // ShirinaIacheikiKalendar were 54, VisotaStrok 60 and VisotaShapki
                                // 30, row 2 column 3 would start at (108 + 2, 60 + 30 + 2) = (110,
                                // 92).
                                FonStrok.Margin = new Thickness((j - 1)*ShirinaIacheikiKalendar + 2,
                                    (i - 1)*VisotaStrok + VisotaShapki + 2, 0, 0);
                                // Under the dark theme the background colour follows the setting:
                                // "Black" gives black, "Silver" gives dark grey (50, 50, 50), and
                                // "Transparent" gives nothing visible. Under the white theme it is
                                // always white. With the dark theme and any other setting value,
                                // no branch matches and the rectangle has no Fill.
                                if (settings.SvetVichodnoiSetting == "Black" & !WhiteTheme)
                                {
                                    FonStrok.Fill = new SolidColorBrush(Color.FromArgb((byte) b, 0, 0, 0));
                                }
                                else if (settings.SvetVichodnoiSetting == "Silver" & !WhiteTheme)
                                {
                                    FonStrok.Fill = new SolidColorBrush(Color.FromArgb((byte) b, 50, 50, 50));
                                }
                                else if (settings.SvetVichodnoiSetting == "Transparent" & !WhiteTheme)
                                {
                                    FonStrok.Fill = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                                }
                                else if (WhiteTheme)
                                {
                                    FonStrok.Fill = new SolidColorBrush(Color.FromArgb((byte) b, 255, 255, 255));
                                }

                                // Backgrounds go in during this first pass so that outlines,
                                // numbers and markers from the second pass draw above them.
                                Kalendar.Children.Add(FonStrok);
                            }
                            // Called after every day, before the next day is loaded.
                            Obnulenie();
                            // Advances even for days without data, so each date stays tied to its
                            // cell position.
                            VremiaPop = VremiaPop.AddDays(1);
                        }
                    }
                    // The second pass restarts from the same Monday, so each cell's outline,
                    // number and markers fall on the background drawn for the same date.
                    VremiaPop = Vremia.AddDays(-Vremia.Day + 1).AddDays(-d);

                    for (int i = 1; i <= Strok; i++)
                    {
                        for (int j = 1; j <= 7; j++)
                        {
                            ZaprosKalendar(VremiaPop);
                            if (ZaprosNePustoi)
                            {
                                // Same visibility rule as in the first pass: cells of other months
                                // get zero alpha and zero colour factor.
                                if (Vremia.Month != VremiaPop.Month)
                                {
                                    b = 0;
                                    a = 0;
                                }
                                else
                                {
                                    b = 255;
                                    a = 1;
                                }
                                // СТРОКА
                                Rectangle Strok1 = new Rectangle();
                                Strok1.Height = VisotaStrok - 4;
                                Strok1.Width = ShirinaIacheikiKalendar - 4;
                                Strok1.HorizontalAlignment = HorizontalAlignment.Left;
                                Strok1.VerticalAlignment = VerticalAlignment.Top;
                                Strok1.Margin = new Thickness((j - 1)*ShirinaIacheikiKalendar + 2,
                                    (i - 1)*VisotaStrok + VisotaShapki + 2, 0, 0);
                                // Cell outline: light grey on the dark theme and black on the
                                // white one, hidden for other months through alpha b.
                                if (!WhiteTheme)
                                {
                                    Strok1.Stroke = new SolidColorBrush(Color.FromArgb((byte) b, 230, 230, 230));
                                }
                                else
                                {
                                    Strok1.Stroke = new SolidColorBrush(Color.FromArgb((byte) b, 0, 0, 0));
                                }
                                Strok1.StrokeThickness = 1;
                                // Закраска выходных
                                if (VichodnoiSegodnia == false & Tip != "O")
                                {
                                    // Working days are filled with the shift colour. Each channel
                                    // is multiplied by a, so with a = 0 the colour is black as
                                    // well as fully transparent. Off days, and records whose Tip
                                    // is "O", keep only the background from the first pass.
                                    Strok1.Fill = new SolidColorBrush(Color.FromArgb((byte) b,
                                        (byte) (SmenaSvetRed*a),
                                        (byte) (SmenaSvetGreen*a), (byte) (SmenaSvetBlue*a)));
                                }
                                // Зеленая рамка сегодня
                                Rectangle Strok2 = new Rectangle();

                                // Strok2 is created for every cell, but it only gets size, stroke
                                // and position when the cell's date equals today's date. Otherwise
                                // the empty rectangle is still added and draws nothing. The today
                                // frame covers the whole cell, including the 2-pixel gap, with a
                                // 6-pixel green stroke.
                                if (DateTime.Now.Date == VremiaPop.Date)
                                {
                                    Strok2.Height = VisotaStrok;
                                    Strok2.Width = ShirinaIacheikiKalendar;
                                    Strok2.HorizontalAlignment = HorizontalAlignment.Left;
                                    Strok2.VerticalAlignment = VerticalAlignment.Top;
                                    Strok2.Margin = new Thickness((j - 1)*ShirinaIacheikiKalendar,
                                        (i - 1)*VisotaStrok + VisotaShapki, 0, 0);
                                    Strok2.Stroke = new SolidColorBrush(Color.FromArgb((byte) b, 0, 255, 0));
                                    Strok2.StrokeThickness = 6;
                                }

                                TextBlock Strok3 = new TextBlock();
                                if (Vremia.Month == VremiaPop.Month)
                                {
                                    // Only days of the shown month get a Tag, which is the date
                                    // text formatted with my_en_US. For neighbouring-month days
                                    // the Tag stays unset.
                                    Strok3.Tag = VremiaPop.Date.ToString(my_en_US);
                                }

                                Strok3.Text = VremiaPop.Day.ToString();
                                // Opacity a hides the numbers of other months' days.
                                Strok3.Opacity = a;
                                Strok3.Height = VisotaStrok;
                                Strok3.Width = ShirinaIacheikiKalendar;
                                Strok3.FontSize = 20;
                                Strok3.TextAlignment = TextAlignment.Left;
                                Strok3.Margin = new Thickness((j - 1)*ShirinaIacheikiKalendar,
                                    (i - 1)*VisotaStrok + VisotaShapki, 0, 0);
                                // The padding moves the number 20 pixels right of the cell edge,
                                // keeping the top-left corner free for the markers drawn below at
                                // offset 7.
                                Strok3.Padding = new Thickness(20, 0, 0, 10);

                                // Add order sets the layering: the filled outline, then today's
                                // frame, then the number on top.
                                Kalendar.Children.Add(Strok1);
                                Kalendar.Children.Add(Strok2);
                                Kalendar.Children.Add(Strok3);
                                // Черточки событий
                                if (Vremia.Month == VremiaPop.Month)
                                {
                                    // Markers are drawn only for days of the shown month, so b is
                                    // always 255 here. The three absence types are matched on the
                                    // Nazvanie text and drawn as 12-pixel dots at the same spot, 7
                                    // pixels in from the cell's top-left corner: green, light blue
                                    // and red. Nazvanie holds a single value, so at most one dot
                                    // is drawn per day.
                                    if (Nazvanie == "Отгул")
                                    {
                                        Ellipse Sob2 = new Ellipse();
                                        Sob2.Height = 12;
                                        Sob2.Width = 12;
                                        Sob2.Fill = new SolidColorBrush(Color.FromArgb((byte) b, 0, 255, 0));
                                        Sob2.Margin = new Thickness(
                                            (j - 1)*ShirinaIacheikiKalendar + 7,
                                            (i - 1)*VisotaStrok + VisotaShapki + 7, 0, 0);
                                        Kalendar.Children.Add(Sob2);
                                    }
                                    if (Nazvanie == "Отпуск")
                                    {
                                        Ellipse Sob3 = new Ellipse();
                                        Sob3.Height = 12;
                                        Sob3.Width = 12;
                                        Sob3.Fill = new SolidColorBrush(Color.FromArgb((byte) b, 0, 200, 255));
                                        Sob3.Margin = new Thickness(
                                            (j - 1)*ShirinaIacheikiKalendar + 7,
                                            (i - 1)*VisotaStrok + VisotaShapki + 7, 0, 0);
                                        Kalendar.Children.Add(Sob3);
                                    }
                                    if (Nazvanie == "Больничный")
                                    {
                                        Ellipse Sob4 = new Ellipse();
                                        Sob4.Height = 12;
                                        Sob4.Width = 12;
                                        Sob4.Fill = new SolidColorBrush(Color.FromArgb((byte) b, 255, 0, 0));
                                        Sob4.Margin = new Thickness(
                                            (j - 1)*ShirinaIacheikiKalendar + 7,
                                            (i - 1)*VisotaStrok + VisotaShapki + 7, 0, 0);
                                        Kalendar.Children.Add(Sob4);
                                    }
                                    // Each holiday flag is a 15 by 8 coloured rectangle plus a
                                    // 2-pixel-wide, 15-pixel-tall pole at the same corner, with
                                    // the pole outlined in light grey. Red marks
                                    // PrazdnichniiVichodnoiSegodnia and PrazdnichniiSegodnia, and
                                    // light blue marks PrazdnichniiRabochiiSegodnia. The three
                                    // flags share one position and are tested independently with
                                    // == 1, so when several are set they stack, with the last
                                    // added on top.
                                    if (PrazdnichniiVichodnoiSegodnia == 1)
                                    {

                                        Rectangle Sob5 = new Rectangle();
                                        Sob5.Height = 8;
                                        Sob5.Width = 15;
                                        Sob5.Fill = new SolidColorBrush(Color.FromArgb((byte) b, 255, 0, 0));
                                        Sob5.Margin = new Thickness(
                                            (j - 1)*ShirinaIacheikiKalendar + 7,
                                            (i - 1)*VisotaStrok + VisotaShapki + 7, 0, 0);
                                        Kalendar.Children.Add(Sob5);
                                        Rectangle Sob6 = new Rectangle();
                                        Sob6.Height = 15;
                                        Sob6.Width = 2;
                                        Sob6.Stroke = new SolidColorBrush(Color.FromArgb((byte) b, 230, 230, 230));
                                        Sob6.Fill = new SolidColorBrush(Color.FromArgb((byte) b, 255, 0, 0));
                                        Sob6.Margin = new Thickness(
                                            (j - 1)*ShirinaIacheikiKalendar + 7,
                                            (i - 1)*VisotaStrok + VisotaShapki + 7, 0, 0);
                                        Kalendar.Children.Add(Sob6);

                                    }
                                    if (PrazdnichniiRabochiiSegodnia == 1)
                                    {

                                        Rectangle Sob7 = new Rectangle();
                                        Sob7.Height = 8;
                                        Sob7.Width = 15;
                                        Sob7.Fill = new SolidColorBrush(Color.FromArgb((byte) b, 0, 200, 255));
                                        Sob7.Margin = new Thickness(
                                            (j - 1)*ShirinaIacheikiKalendar + 7,
                                            (i - 1)*VisotaStrok + VisotaShapki + 7, 0, 0);
                                        Kalendar.Children.Add(Sob7);
                                        Rectangle Sob8 = new Rectangle();
                                        Sob8.Height = 15;
                                        Sob8.Width = 2;
                                        Sob8.Stroke = new SolidColorBrush(Color.FromArgb((byte) b, 230, 230, 230));
                                        Sob8.Fill = new SolidColorBrush(Color.FromArgb((byte) b, 0, 200, 255));
                                        Sob8.Margin = new Thickness(
                                            (j - 1)*ShirinaIacheikiKalendar + 7,
                                            (i - 1)*VisotaStrok + VisotaShapki + 7, 0, 0);
                                        Kalendar.Children.Add(Sob8);

                                    }
                                    if (PrazdnichniiSegodnia == 1)
                                    {

                                        Rectangle Sob9 = new Rectangle();
                                        Sob9.Height = 8;
                                        Sob9.Width = 15;
                                        Sob9.Fill = new SolidColorBrush(Color.FromArgb((byte) b, 255, 0, 0));
                                        Sob9.Margin = new Thickness(
                                            (j - 1)*ShirinaIacheikiKalendar + 7,
                                            (i - 1)*VisotaStrok + VisotaShapki + 7, 0, 0);
                                        Kalendar.Children.Add(Sob9);
                                        Rectangle Sob10 = new Rectangle();
                                        Sob10.Height = 15;
                                        Sob10.Width = 2;
                                        Sob10.Stroke = new SolidColorBrush(Color.FromArgb((byte) b, 230, 230, 230));
                                        Sob10.Fill = new SolidColorBrush(Color.FromArgb((byte) b, 255, 0, 0));
                                        Sob10.Margin = new Thickness(
                                            (j - 1)*ShirinaIacheikiKalendar + 7,
                                            (i - 1)*VisotaStrok + VisotaShapki + 7, 0, 0);
                                        Kalendar.Children.Add(Sob10);
                                    }
                                    // Черточка с заметками
                                    if (ZaprosZametkiNePustoi)
                                    {
                                        Image img1 = new Image();
                                        // When the day has notes, the DZametki.png image from the
                                        // app's resources is placed 19 pixels below the marker row
                                        // and 6 pixels in from the left edge of the cell.
                                        Uri resourceUri1 = new Uri("/Images/DZametki.png", UriKind.Relative);
                                        BitmapImage source1 = new BitmapImage(resourceUri1);
                                        img1.Stretch = System.Windows.Media.Stretch.Fill;
                                        img1.Source = source1;
                                        img1.Margin = new Thickness((j - 1)*ShirinaIacheikiKalendar + 6,
                                            (i - 1)*VisotaStrok + VisotaShapki + 7 + 19, 0, 0);
                                        img1.Opacity = a;
                                        Kalendar.Children.Add(img1);
                                    }
                                }
                            }
                            Obnulenie();
                            VremiaPop = VremiaPop.AddDays(1);
                        }
                    }
                }
                // The weekday header is drawn only when listPicker1 has a selection. DniNedeli
                // must hold at least seven names, with index 0 for Monday to match the column
                // order set by d.
                if (listPicker1.SelectedIndex != -1)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        TextBlock DniAnons = new TextBlock();
                        DniAnons.Text = DniNedeli[i];
                        DniAnons.Width = ShirinaIacheikiKalendar;
                        DniAnons.FontSize = 20;
                        DniAnons.TextAlignment = TextAlignment.Left;
                        DniAnons.Margin = new Thickness(i*ShirinaIacheikiKalendar, 0, 0, 0);
                        Kalendar.Children.Add(DniAnons);
                    }
                }
            }
            else if (SchetchikNazatiiKalendarOstatok == 1 & listPicker1.SelectedIndex != -1)
            {
                // The day view runs only on an odd counter with a listPicker1 selection. With no
                // selection, Kalendar stays empty after the Clear. The picker's text shows the
                // full date with day, month name and year.
                datePicker1.ValueStringFormat = VremiaKalendar.ToString("dd MMMM yyyy", myDTFI);
                //  Это суточный календарь
                int b;
                double a;
                // Minutes in a day: the 384-pixel width stands for 1440 minutes from midnight to
                // midnight.
                int osotsutkis = 1440;
                // The loop below visits three days: the day before Vremia, Vremia itself, and the
                // day after. This lets shifts that cross midnight be drawn from their neighbouring
                // days.
                DateTime VremiaPop = Vremia.AddDays(-1);
                // Fixed size of six rows high and 384 pixels wide, unlike the month grid, which
                // sizes itself to its rows.
                Kalendar.Height = VisotaStrok*6;
                Kalendar.Width = 384;
                // Set when the countdown loop finds a shift running now. If it stays false, the
                // search for the next shift runs instead.
                bool RabotaShapki = false;
                // Top offset of the timeline bar, leaving room above it for the hour labels drawn
                // at y = 0.
                int MinNachala = 15;
                Border VnedrenieOsnovi = new Border();
                VnedrenieOsnovi.Height = VisotaStrok*6;
                VnedrenieOsnovi.Width = Kalendar.Width;
                VnedrenieOsnovi.HorizontalAlignment = HorizontalAlignment.Left;
                VnedrenieOsnovi.VerticalAlignment = VerticalAlignment.Top;
                VnedrenieOsnovi.Margin = new Thickness(0, 0, 0, 0);
                VnedrenieOsnovi.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                Kalendar.Children.Add(VnedrenieOsnovi);
                StackPanel ZamesFon = new StackPanel();
                // The notes list starts below the bar, its time labels, the clock and the
                // countdown text: VisotaStrok + 15 * 2 + 65.
                ZamesFon.Margin = new Thickness(0, (VisotaStrok + MinNachala*2 + 40+25), 0, 0);
                ZamesFon.HorizontalAlignment = HorizontalAlignment.Left;
                Kalendar.Children.Add(ZamesFon);
                // Pixels per minute: 384 / 1440 ≈ 0.2667, so one hour is 16 pixels and 08:00 (480
                // minutes) sits at x ≈ 128. Kalendar.Width is set to 384 just above, so this ratio
                // is fixed.
                double ra = Kalendar.Width/osotsutkis;
                {
                    // РИСОВАНИЕ ФОНА ОТ ПОЛНОЧИ ДО ПОЛНОЧИ
                    Border Fon1 = new Border();
                    Fon1.Height = VisotaStrok;
                    Fon1.Width = Kalendar.Width;
                    Fon1.HorizontalAlignment = HorizontalAlignment.Left;
                    Fon1.VerticalAlignment = VerticalAlignment.Top;
                    Fon1.Margin = new Thickness(0, MinNachala, 0, 0);
                    // The full-width bar behind the shifts uses the same colour rules as the month
                    // cells, but it is fully opaque for Black, Silver and the white theme.
                    if (settings.SvetVichodnoiSetting == "Black" & !WhiteTheme)
                    {
                        Fon1.Background = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                    }
                    else if (settings.SvetVichodnoiSetting == "Silver" & !WhiteTheme)
                    {
                        Fon1.Background = new SolidColorBrush(Color.FromArgb(255, 50, 50, 50));
                    }
                    else if (settings.SvetVichodnoiSetting == "Transparent" & !WhiteTheme)
                    {
                        Fon1.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                    }
                    else if (WhiteTheme)
                    {
                        Fon1.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                    }

                    // Fon1 is added before any shift bar, so the bars draw over it.
                    Kalendar.Children.Add(Fon1);
                    // One pass per day, starting from the day before Vremia: i = 1 is the day
                    // before, 2 is the shown day, and 3 is the day after. Each branch below tests
                    // i, so only the part of a neighbouring day's shift that falls on the shown
                    // day is drawn.
                    for (int i = 1; i <= 3; i++)
                    {
                        ZaprosKalendar(VremiaPop);
                        if (ZaprosNePustoi)
                        {
                            // The day view always draws fully opaque, and b and a keep the same
                            // roles as in the month grid.
                            b = 255;
                            a = 1;
                            if (VichodnoiSegodnia == false & Tip != "O")
                            {
                                // Рисование фона смены с ПОЛНОЧИ
                                // Красный фон до конца смены
                                if (SmenaKonetsGalochka == "True" & i == 1)
                                {
                                    Border FonKrasniiDoKonca = new Border();
                                    FonKrasniiDoKonca.Height = VisotaStrok;
                                    FonKrasniiDoKonca.HorizontalAlignment = HorizontalAlignment.Left;
                                    FonKrasniiDoKonca.VerticalAlignment = VerticalAlignment.Top;
                                    // On the previous day, SmenaKonetsGalochka "True" is treated
                                    // as that shift ending on the shown day, so the bar runs from
                                    // x = 0 to the end time. The span is measured from
                                    // DateTime.Parse("12:00 AM"), which carries the current date.
                                    // With an end time of 08:00, the width is 480 min × 0.2667 ≈
                                    // 128 pixels.
                                    TimeSpan SmenaDlina = (SmenaKonets - DateTime.Parse("12:00 AM"));
                                    FonKrasniiDoKonca.Width =
                                        (int) (Math.Ceiling((SmenaDlina).TotalMinutes*ra));
                                    FonKrasniiDoKonca.Margin = new Thickness(0, MinNachala, 0, 0);
                                    FonKrasniiDoKonca.Background =
                                        new SolidColorBrush(Color.FromArgb((byte) (b), (byte) (SmenaSvetRed*a),
                                            (byte) (SmenaSvetGreen*a), (byte) (SmenaSvetBlue*a)));
                                    Kalendar.Children.Add(FonKrasniiDoKonca);
                                    TextBlock PodpisDoKonca = new TextBlock();
                                    PodpisDoKonca.Text = SmenaKonets.ToString("t", myDTFI);
                                    PodpisDoKonca.FontSize = 18;
                                    PodpisDoKonca.TextAlignment = TextAlignment.Left;
                                    // The end-time label sits just under the bar, 20 pixels left
                                    // of the bar's end; with the 08:00 example that is about x =
                                    // 108.
                                    PodpisDoKonca.Margin = new Thickness(
                                        (int) (Math.Ceiling((SmenaDlina).TotalMinutes*ra) - 20),
                                        (VisotaStrok + MinNachala), 0, 0);
                                    Kalendar.Children.Add(PodpisDoKonca);
                                }

                                //****************** РИСОВАНИЕ ФОНА СМЕНЫ
                                {
                                    // FonSmeni is created and added with the shift colour on every
                                    // pass. Only on the shown day (i = 2) does one of the branches
                                    // below give it a width and a position. On the other passes it
                                    // has no Width and no child.
                                    Border FonSmeni = new Border();
                                    FonSmeni.Height = VisotaStrok;
                                    FonSmeni.HorizontalAlignment = HorizontalAlignment.Left;
                                    FonSmeni.VerticalAlignment = VerticalAlignment.Top;
                                    // ЗАКРАСКА РАБОЧЕГО ВРЕМЕНИ
                                    // обычный день
                                    if (SmenaNachaloGalochka == "True" & SmenaKonetsGalochka == "False" & i == 2)
                                    {
                                        // SmenaNachaloGalochka "True" with SmenaKonetsGalochka
                                        // "False" is drawn as a shift that began the day before.
                                        // The shown day is painted from midnight to SmenaKonets
                                        // and labelled only with the end time. SmenaDoKonca and
                                        // SmenaDlina hold the same span.
                                        TimeSpan SmenaDoKonca = SmenaKonets - DateTime.Parse("12:00 AM");
                                        TimeSpan SmenaDlina = SmenaKonets - DateTime.Parse("12:00 AM");
                                        FonSmeni.Width = (int) (Math.Ceiling((SmenaDlina).TotalMinutes*ra));
                                        FonSmeni.Margin = new Thickness(0, MinNachala, 0, 0);
                                        TextBlock PodpisDoKonca = new TextBlock();
                                        PodpisDoKonca.Text = SmenaKonets.ToString("t", myDTFI);
                                        PodpisDoKonca.FontSize = 18;
                                        PodpisDoKonca.TextAlignment = TextAlignment.Left;
                                        PodpisDoKonca.Margin = new Thickness(
                                            (int) (Math.Ceiling((SmenaDoKonca).TotalMinutes*ra) - 20),
                                            (VisotaStrok + MinNachala), 0, 0);
                                        Kalendar.Children.Add(PodpisDoKonca);
                                    }
                                        // день заканчивается в полночь
                                    else if (SmenaNachaloGalochka == "False" & SmenaKonetsGalochka == "True" & i == 2)
                                    {
                                        // Start flag "False" with end flag "True" is drawn as a
                                        // shift that starts on the shown day and runs past
                                        // midnight, so the bar goes from SmenaNachalo to 23:59:59.
                                        // With a start of 20:00, x is about 320 and the width is
                                        // ceil(239.98 min × ra) = 64 pixels, reaching the right
                                        // edge.
                                        TimeSpan SmenaNachalo1 = SmenaNachalo - DateTime.Parse("12:00:00 AM");
                                        TimeSpan SmenaDlina = DateTime.Parse("11:59:59 PM") - SmenaNachalo;
                                        FonSmeni.Width = (int) (Math.Ceiling((SmenaDlina).TotalMinutes*ra));
                                        FonSmeni.Margin = new Thickness(
                                            (int) (Math.Ceiling((SmenaNachalo1).TotalMinutes*ra)), MinNachala, 0, 0);
                                        TextBlock PodpisOtNachala = new TextBlock();
                                        PodpisOtNachala.Text = SmenaNachalo.ToString("t", myDTFI);
                                        PodpisOtNachala.FontSize = 18;
                                        PodpisOtNachala.TextAlignment = TextAlignment.Left;
                                        PodpisOtNachala.Margin = new Thickness(
                                            (int) (Math.Ceiling((SmenaNachalo1).TotalMinutes*ra) - 20),
                                            (VisotaStrok + MinNachala), 0, 0);
                                        Kalendar.Children.Add(PodpisOtNachala);
                                    }
                                        // день начался в полночь
                                    else if (SmenaNachaloGalochka == "False" & SmenaKonetsGalochka == "False" & i == 2)
                                    {
                                        // With both flags "False", the shift starts and ends on
                                        // the shown day. For 08:00 to 20:00, the start is at about
                                        // x = 128 and the width is about 192 pixels. The start
                                        // label then sits at about 108 and the end label at 128 +
                                        // 192 - 20 = 300.
                                        TimeSpan SmenaNachalo1 = SmenaNachalo - DateTime.Parse("12:00 AM");
                                        TimeSpan SmenaDlina = SmenaKonets - SmenaNachalo;
                                        FonSmeni.Width = (int) (Math.Ceiling((SmenaDlina).TotalMinutes*ra));
                                        FonSmeni.Margin = new Thickness(
                                            (int) (Math.Ceiling((SmenaNachalo1).TotalMinutes*ra)), MinNachala, 0, 0);
                                        TextBlock PodpisOtNachala = new TextBlock();
                                        PodpisOtNachala.Text = SmenaNachalo.ToString("t", myDTFI);
                                        PodpisOtNachala.FontSize = 18;
                                        PodpisOtNachala.TextAlignment = TextAlignment.Left;
                                        PodpisOtNachala.Margin = new Thickness(
                                            (int) (Math.Ceiling((SmenaNachalo1).TotalMinutes*ra) - 20),
                                            (VisotaStrok + MinNachala), 0, 0);
                                        Kalendar.Children.Add(PodpisOtNachala);

                                        TextBlock PodpisDoKonca = new TextBlock();
                                        PodpisDoKonca.Text = SmenaKonets.ToString("t", myDTFI);
                                        PodpisDoKonca.FontSize = 18;
                                        PodpisDoKonca.TextAlignment = TextAlignment.Left;
                                        PodpisDoKonca.Margin = new Thickness(
                                            (int) (Math.Ceiling((SmenaDlina).TotalMinutes*ra) +
                                                   (int) (Math.Ceiling((SmenaNachalo1).TotalMinutes*ra)) - 20),
                                            (VisotaStrok + MinNachala), 0, 0);
                                        Kalendar.Children.Add(PodpisDoKonca);
                                    }
                                        // смена идет постоянно
                                    else if (SmenaNachaloGalochka == "True" & SmenaKonetsGalochka == "True" & i == 2)
                                    {
                                        // With both flags "True", the shift covers the whole shown
                                        // day, so the bar spans 1440 × ra = 384 pixels, the full
                                        // width, with no time labels.
                                        FonSmeni.Width = (int) (Math.Ceiling(osotsutkis*ra));
                                        FonSmeni.Margin = new Thickness(0, MinNachala, 0, 0);
                                    }
                                    FonSmeni.Background = new SolidColorBrush(Color.FromArgb((byte) (b),
                                        (byte) (SmenaSvetRed*a),
                                        (byte) (SmenaSvetGreen*a), (byte) (SmenaSvetBlue*a)));
                                    Kalendar.Children.Add(FonSmeni);
                                    // Красный фон после смены
                                    if (SmenaNachaloGalochka == "True" & i == 3)
                                    {
                                        // For the day after, SmenaNachaloGalochka "True" is
                                        // treated as that shift starting on the shown day. The
                                        // part from SmenaNachalo to 23:59:59 is painted and the
                                        // start time is labelled. This mirrors the previous-day
                                        // case at the left edge.
                                        Border FonKrasniiNewDay = new Border();
                                        FonKrasniiNewDay.Height = VisotaStrok;
                                        TimeSpan SmenaNachalo1 = SmenaNachalo - DateTime.Parse("12:00:00 AM");
                                        TimeSpan SmenaDlina = DateTime.Parse("11:59:59 PM") - SmenaNachalo;
                                        FonKrasniiNewDay.Width =
                                            (int) (Math.Ceiling((SmenaDlina).TotalMinutes*ra));
                                        FonKrasniiNewDay.Margin = new Thickness(
                                            (int) (Math.Ceiling((SmenaNachalo1).TotalMinutes*ra)), MinNachala,
                                            0, 0);
                                        FonKrasniiNewDay.Background =
                                            new SolidColorBrush(Color.FromArgb((byte) (b),
                                                (byte) (SmenaSvetRed*a),
                                                (byte) (SmenaSvetGreen*a), (byte) (SmenaSvetBlue*a)));
                                        Kalendar.Children.Add(FonKrasniiNewDay);
                                        TextBlock PodpisOtNachala = new TextBlock();
                                        PodpisOtNachala.Text = SmenaNachalo.ToString("t", myDTFI);
                                        PodpisOtNachala.FontSize = 18;
                                        PodpisOtNachala.TextAlignment = TextAlignment.Left;
                                        PodpisOtNachala.Margin = new Thickness(
                                            (int) (Math.Ceiling((SmenaNachalo1).TotalMinutes*ra) - 20),
                                            (VisotaStrok + MinNachala), 0, 0);
                                        Kalendar.Children.Add(PodpisOtNachala);
                                    }
                                }
                            }
                            // Закончилась проверка на "Сегодня Перерыв"
                            // ГАЛОЧКА ЗАМЕТКИ В БЛОКЕ БУДУЩЕГО
                            if (ZaprosZametkiNePustoi)
                            {
                                // Notes are listed for the shown day (i = 2) and, further below,
                                // for the day after when it is tomorrow. For the shown day, each
                                // note's start time marks the bar with the DZametki.png image at x
                                // = minutes × ra − 20, with its top 15 pixels above the bar's
                                // bottom edge.
                                if (i == 2)
                                {
                                    // Only the TimeOfDay of each entry is used, so the date part
                                    // of ZametkiNachaloM does not affect the position.
                                    for (int u = 0; u < ZametkiNachaloM.Length; u++)
                                    {
                                        //***************** Черточка заметок
                                        {
                                            TimeSpan Zamestka1 = ZametkiNachaloM[u].TimeOfDay;
                                            Image img1 = new Image();
                                            Uri resourceUri1 = new Uri("/Images/DZametki.png", UriKind.Relative);
                                            BitmapImage source1 = new BitmapImage(resourceUri1);
                                            img1.Stretch = System.Windows.Media.Stretch.Fill;
                                            img1.Source = source1;
                                            img1.Margin = new Thickness(
                                                (int)Math.Ceiling((Zamestka1).TotalMinutes*ra) - 20,
                                                (VisotaStrok + MinNachala) - 15, 0, 0);
                                            Kalendar.Children.Add(img1);
                                        }
                                    }
                                    TextBlock Title = new TextBlock();
                                    Title.TextAlignment = TextAlignment.Left;
                                    Title.HorizontalAlignment = HorizontalAlignment.Left;
                                    Title.Opacity = 0.7;
                                    // The heading is the localized word for today when the shown
                                    // day is today; otherwise it is the date followed by a colon.
                                    // The comparison is between whole DateTime values, so it
                                    // matches only when VremiaPop carries no time of day, which
                                    // means only when Vremia itself has none.
                                    if (VremiaPop == DateTime.Now.Date)
                                    {
                                        Title.Text = AppResources.Сегодня;
                                    }
                                    else
                                    {
                                        Title.Text = VremiaPop.ToString("dd MMMM yyyy", myDTFI) + ":";
                                    }
                                    ZamesFon.Children.Add(Title);
                                    // One line per note: the hour and minute as plain numbers,
                                    // followed by the title. Titles are counted from ZametkiTitleM
                                    // while times come from ZametkiNachaloM at the same index, so
                                    // ZametkiNachaloM needs at least as many entries as
                                    // ZametkiTitleM.
                                    for (int u = 0; u <= ZametkiTitleM.Length - 1; u++)
                                    {
                                        TextBlock Zamestka = new TextBlock();
                                        Zamestka.TextAlignment = TextAlignment.Left;
                                        Zamestka.HorizontalAlignment = HorizontalAlignment.Left;
                                        Zamestka.Text = ZametkiNachaloM[u].TimeOfDay.Hours + ":" +
                                                        ZametkiNachaloM[u].TimeOfDay.Minutes + " " +
                                                        ZametkiTitleM[u];
                                        ZamesFon.Children.Add(Zamestka);
                                    }
                                }
                                // Notes for the day after are listed only when that day is
                                // tomorrow by the device clock, under the localized word for
                                // tomorrow. They get no markers on the bar, because markers are
                                // drawn only when i = 2.
                                if ((ZaprosZametkiNePustoi & i == 3) & (VremiaPop == DateTime.Now.Date.AddDays(1)))
                                {
                                    TextBlock Title = new TextBlock();
                                    Title.TextAlignment = TextAlignment.Left;
                                    Title.Opacity = 0.7;
                                    Title.HorizontalAlignment = HorizontalAlignment.Left;
                                    Title.Text = AppResources.Завтра;
                                    ZamesFon.Children.Add(Title);
                                    for (int u = 0; u <= ZametkiTitleM.Length - 1; u++)
                                    {
                                        TextBlock Zamestka = new TextBlock();
                                        Zamestka.TextAlignment = TextAlignment.Left;
                                        Zamestka.HorizontalAlignment = HorizontalAlignment.Left;
                                        Zamestka.Text = ZametkiNachaloM[u].TimeOfDay.Hours + ":" +
                                                        ZametkiNachaloM[u].TimeOfDay.Minutes + " " +
                                                        ZametkiTitleM[u];
                                        ZamesFon.Children.Add(Zamestka);
                                    }
                                }
                            }
                            // Obnulenie is called only for days that had a record, after all their
                            // fields have been read. VremiaPop advances in every case, so the
                            // three passes stay on consecutive days.
                            Obnulenie();
                        }
                        VremiaPop = VremiaPop.AddDays(1);
                    }
                    // ЛИНИЯ ТЕКУЩЕГО ВРЕМЕНИ И ВРЕМЯ
                    Border Shap1 = new Border();
                    // A 1-pixel frame over the bar, white on the dark theme and black on the white
                    // one. It is added after the shifts, so it is drawn on top of them.
                    Shap1.Height = VisotaStrok;
                    Shap1.Width = Kalendar.Width;
                    Shap1.HorizontalAlignment = HorizontalAlignment.Left;
                    Shap1.VerticalAlignment = VerticalAlignment.Top;
                    Shap1.Margin = new Thickness(0, MinNachala, 0, 0);
                    Shap1.BorderThickness = new Thickness(1);
                    if (!WhiteTheme)
                    {
                        Shap1.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                    }
                    else
                    {
                        Shap1.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                    }
                    Kalendar.Children.Add(Shap1);
                    // САМОЕ МЕЛКОЕ
                    for (int i = 0; i <= 24; i++)
                    {
                        Border ShapSam1 = new Border();
                        // There are 25 tick marks hung from the top of the bar, one per hour from
                        // 0 to 24. Every fourth hour gets a 10-pixel-tall, 2-pixel-wide tick; the
                        // other hours get a 5-pixel, 1-pixel-wide one.
                        if (i == 0 | i == 4 | i == 8 | i == 12 | i == 16 | i == 20 | i == 24)
                        {
                            ShapSam1.Height = 10;
                            ShapSam1.Width = 2;
                        }
                        else
                        {
                            ShapSam1.Height = 5;
                            ShapSam1.Width = 1;
                        }
                        ShapSam1.HorizontalAlignment = HorizontalAlignment.Left;
                        ShapSam1.VerticalAlignment = VerticalAlignment.Top;
                        // x = hour × 60 × ra = hour × 16 pixels, so hour 24 lands on the right
                        // edge at 384.
                        ShapSam1.Margin = new Thickness(i*ra*60, MinNachala, 0, 0);
                        if (!WhiteTheme)
                        {
                            ShapSam1.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            ShapSam1.Background = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                        }
                        Kalendar.Children.Add(ShapSam1);
                    }
                    // Seven labels every four hours, formatted with the short time pattern of
                    // myDTFI starting from today's midnight. The seventh label, 24 hours on,
                    // prints as midnight again. Only the time part is shown, so the choice of date
                    // does not show in the text.
                    DateTime VremiaPop1 = DateTime.Now.Date;
                    for (int i = 0; i <= 6; i++)
                    {
                        TextBlock ShapTextSam1 = new TextBlock();
                        ShapTextSam1.Text = (VremiaPop1.AddHours(i*4)).ToString("t", myDTFI);
                        ShapTextSam1.FontSize = 12;
                        ShapTextSam1.TextAlignment = TextAlignment.Left;
                        // Each label sits above the bar at y = 0, 13 pixels left of its tick: i ×
                        // 64 − 13. So 04:00 is at x = 51, and the first label starts at −13,
                        // partly off the left edge.
                        ShapTextSam1.Margin = new Thickness((i*ra*60)*4 - 13, 0, 0, 0);
                        Kalendar.Children.Add(ShapTextSam1);
                    }
                    // Time since midnight of the current date, because DateTime.Parse of a
                    // time-only string takes today's date.
                    TimeSpan Zelenaya = DateTime.Now - DateTime.Parse("12:00 AM");
                    // The current-time line and the large clock appear only when the picker's date
                    // is today. datePicker1.Value is read through .Value, so this expects the
                    // picker to hold a date.
                    if (datePicker1.Value.Value.Date == DateTime.Now.Date)
                    {
                        {
                            Rectangle Zelenaya1 = new Rectangle();
                            Zelenaya1.Height = VisotaStrok + 18;
                            Zelenaya1.Width = 4;
                            Zelenaya1.RadiusX = 2;
                            Zelenaya1.RadiusY = 2;
                            Zelenaya1.HorizontalAlignment = HorizontalAlignment.Left;
                            Zelenaya1.VerticalAlignment = VerticalAlignment.Top;
                            // A 4-pixel line centred on the current minute: at 15:00, 900 × ra =
                            // 240, so its left edge is at 238. It is 18 pixels taller than the
                            // bar, so it reaches below it.
                            Zelenaya1.Margin = new Thickness(
                                (int) (Math.Ceiling((Zelenaya).TotalMinutes*ra) - 2),
                                MinNachala, 0, 0);
                            Zelenaya1.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 255, 0));
                            Kalendar.Children.Add(Zelenaya1);
                            TextBlock Tekyshee = new TextBlock();
                            Tekyshee.Text = DateTime.Now.ToString("t", myDTFI);
                            Tekyshee.FontSize = 40;
                            Tekyshee.TextAlignment = TextAlignment.Left;
                            // The 40-point clock is centred under the line when half its
                            // ActualWidth fits on both sides. It is pinned to the left edge when
                            // the line is too close to x = 0, and aligned to the panel's right
                            // edge when the line is too close to 384.
                            if (((int) (Math.Ceiling((Zelenaya).TotalMinutes*ra))) > (Tekyshee.ActualWidth/2) &
                                (Kalendar.Width - (int) (Math.Ceiling((Zelenaya).TotalMinutes*ra)) >
                                 (Tekyshee.ActualWidth/2)))
                            {
                                Tekyshee.Margin = new Thickness(
                                    ((int) (Math.Ceiling((Zelenaya).TotalMinutes*ra))) - Tekyshee.ActualWidth/2,
                                    VisotaStrok + MinNachala*2, 0, 0);
                            }
                            else if ((int) (Math.Ceiling((Zelenaya).TotalMinutes*ra)) <= (Tekyshee.ActualWidth/2))
                            {
                                Tekyshee.Margin = new Thickness(0, VisotaStrok + MinNachala*2, 0, 0);
                            }
                            else if (Kalendar.Width - (int) (Math.Ceiling((Zelenaya).TotalMinutes*ra)) <=
                                     (Tekyshee.ActualWidth/2))
                            {
                                Tekyshee.Margin = new Thickness(Kalendar.Width - (Tekyshee.ActualWidth),
                                    VisotaStrok + MinNachala*2, 0, 0);
                            }
                            Kalendar.Children.Add(Tekyshee);
                        }
                    }
                    // Countdown to the end of a shift running now. Unlike the drawing above, this
                    // loop is anchored to the device clock: it checks yesterday, today and
                    // tomorrow relative to DateTime.Now, whatever date is shown.
                    VremiaPop = DateTime.Now.Date.AddDays(-1);
                    for (int i = 1; i <= 3; i++)
                    {
                        ZaprosKalendar(VremiaPop);
                        if (ZaprosNePustoi)
                        {
                            b = 255;
                            a = 1;
                            if (VichodnoiSegodnia == false & Tip != "O")
                            {
                                // Надпись о времени до конца смены: вчера, сегодня
                                TextBlock PerestroikaNadpis = new TextBlock();
                                PerestroikaNadpis.TextAlignment = TextAlignment.Left;
                                // Every working day in the three passes adds this TextBlock at the
                                // same place below the clock, whether or not a branch gives it
                                // text. Only a running shift fills it in.
                                PerestroikaNadpis.Margin = new Thickness(0, (VisotaStrok + MinNachala*2 + 40), 0, 0);;
                                // Yesterday's shift that ends today and has not ended yet:
                                // remaining = SmenaKonets − now. It is shown as hours and minutes,
                                // or as minutes only when under an hour. For example, 2 h 15 min
                                // left gives the до_конца_смены text followed by 2, ч, 15 and м.
                                if (SmenaKonetsGalochka == "True" & i == 1 & SmenaKonets > DateTime.Now)
                                {
                                    TimeSpan PererivNadpisox = SmenaKonets - DateTime.Now;
                                    if (PererivNadpisox.Hours != 0)
                                    {
                                        PerestroikaNadpis.Text = AppResources.до_конца_смены + PererivNadpisox.Hours
                                                                 + " " + AppResources.ч + " " + PererivNadpisox.Minutes + " " + AppResources.м;
                                    }
                                    else
                                    {
                                        PerestroikaNadpis.Text = AppResources.до_конца_смены + PererivNadpisox.Minutes	 + " " + AppResources.м;
                                    }
                                    RabotaShapki = true;

                                }
                                // Today's part of a shift that began yesterday and is still
                                // running: the same subtraction as for yesterday's overnight
                                // shift.
                                if (SmenaNachaloGalochka == "True" & SmenaKonetsGalochka == "False" & i == 2 &
                                    (SmenaKonets > DateTime.Now))
                                {
                                    TimeSpan PererivNadpisat = SmenaKonets - DateTime.Now;
                                    if (PererivNadpisat.Hours != 0)
                                    {
                                        PerestroikaNadpis.Text = AppResources.до_конца_смены + PererivNadpisat.Hours
                                                                 + " " + AppResources.ч + " " + PererivNadpisat.Minutes + " " + AppResources.м;
                                    }
                                    else
                                    {
                                        PerestroikaNadpis.Text = AppResources.до_конца_смены + PererivNadpisat.Minutes + " " + AppResources.м;
                                    }
                                    RabotaShapki = true;
                                }
                                else if (SmenaNachaloGalochka == "False" & SmenaKonetsGalochka == "True" & i == 2 &
                                         (SmenaNachalo < DateTime.Now))
                                {
                                    // A shift that started today and ends tomorrow: the rest of
                                    // today up to 23:59:59 plus the end time's offset from
                                    // midnight. At 22:00 with an end at 06:00, this is 6:00:00 +
                                    // 1:59:59 = 7:59:59, shown as 7 h 59 min.
                                    TimeSpan Perirv1 = SmenaKonets - DateTime.Parse("12:00:00 AM");
                                    TimeSpan Perirv2 = DateTime.Parse("11:59:59 PM") - DateTime.Now;
                                    Perirv1 = Perirv1.Add(Perirv2);
                                    if (Perirv1.Hours != 0)
                                    {
                                        PerestroikaNadpis.Text = AppResources.до_конца_смены + Perirv1.Hours + " "
                                                                 + AppResources.ч + " " + Perirv1.Minutes + " " + AppResources.м;
                                    }
                                    else
                                    {
                                        PerestroikaNadpis.Text = AppResources.до_конца_смены + Perirv1.Minutes + " " + AppResources.м;
                                    }
                                    RabotaShapki = true;

                                }
                                else if (SmenaNachaloGalochka == "False" & SmenaKonetsGalochka == "False" & i == 2 &
                                         (SmenaNachalo < DateTime.Now) & (SmenaKonets > DateTime.Now))
                                {
                                    // A shift within today that has started and not yet ended:
                                    // SmenaKonets − now.
                                    TimeSpan Perirv = SmenaKonets - DateTime.Now;
                                    if (Perirv.Hours != 0)
                                    {
                                        PerestroikaNadpis.Text = AppResources.до_конца_смены + Perirv.Hours + " "
                                                                 + AppResources.ч + " " + Perirv.Minutes + " " + AppResources.м;
                                    }
                                    else
                                    {
                                        PerestroikaNadpis.Text = AppResources.до_конца_смены + Perirv.Minutes + " " + AppResources.м;
                                    }
                                    RabotaShapki = true;

                                }
                                else if (SmenaNachaloGalochka == "True" & SmenaKonetsGalochka == "True" & i == 2)
                                {
                                    // An all-day shift is counted as the rest of today plus
                                    // SmenaKonets's offset from midnight, with no check against
                                    // the current time.
                                    TimeSpan Perirv1 = SmenaKonets - DateTime.Parse("12:00:00 AM");
                                    TimeSpan Perirv2 = DateTime.Parse("11:59:59 PM") - DateTime.Now;
                                    Perirv1 = Perirv1.Add(Perirv2);
                                    if (Perirv1.Hours != 0)
                                    {
                                        PerestroikaNadpis.Text = AppResources.до_конца_смены + Perirv1.Hours + " "
                                                                 + AppResources.ч + " " + Perirv1.Minutes + " " + AppResources.м;
                                    }
                                    else
                                    {
                                        PerestroikaNadpis.Text = AppResources.до_конца_смены + Perirv1.Minutes + " " + AppResources.м;
                                    }
                                    RabotaShapki = true;
                                }
                                // КОНЕЦ расчета Перерыва
                                if (SmenaNachaloGalochka == "True" & SmenaNachalo < DateTime.Now & i == 3)
                                {
                                    // Tomorrow's shift that started today, once its start has
                                    // passed, uses the same rest-of-today plus end-offset formula.
                                    // The i = 1 and i = 3 checks are separate ifs from the i = 2
                                    // chain, but each tests a different i, so at most one applies
                                    // per pass.
                                    TimeSpan Perirv1 = SmenaKonets - DateTime.Parse("12:00:00 AM");
                                    TimeSpan Perirv2 = DateTime.Parse("11:59:59 PM") - DateTime.Now;
                                    Perirv1 = Perirv1.Add(Perirv2);
                                    if (Perirv1.Hours != 0)
                                    {
                                        PerestroikaNadpis.Text = AppResources.до_конца_смены + Perirv1.Hours + " "
                                                                 + AppResources.ч + " " + Perirv1.Minutes + " " + AppResources.м;
                                    }
                                    else
                                    {
                                        PerestroikaNadpis.Text = AppResources.до_конца_смены + Perirv1.Minutes + " " + AppResources.м;
                                    }
                                    RabotaShapki = true;
                                }
                                Kalendar.Children.Add(PerestroikaNadpis);
                            }
                        }
                        Obnulenie();
                        VremiaPop = VremiaPop.AddDays(1);
                    }
                    // With no running shift, the code searches forward from today, up to 35 days,
                    // for the next working day.
                    if (RabotaShapki == false)
                    {
                        VremiaPop = DateTime.Now.Date;
                        int PrixodSm=1;
                        bool SledRab = false;
                        // On finding a working day the loop breaks before Obnulenie, so that day's
                        // fields stay loaded for the countdown that follows. Today is skipped when
                        // its shift, not flagged as ending tomorrow, has already ended. Days with
                        // no record, off days and "O" records are passed over. If 35 days pass
                        // without a match, SledRab stays false and no text is added.
                        for (int u = 1; u <= 35; u++)
                        {
                            ZaprosKalendar(VremiaPop);
                            if (ZaprosNePustoi)
                            {
                                if (VichodnoiSegodnia == false & Tip != "O")
                                {
                                    if (VremiaPop.Date == DateTime.Now.Date & SmenaKonetsGalochka == "False" & (SmenaKonets <= DateTime.Now) )
                                    {
                                        SledRab = false;
                                        VremiaPop = VremiaPop.AddDays(1);
                                        PrixodSm++;
                                        continue;
                                    }
                                    SledRab = true;
                                    break;
                                }
                                VremiaPop = VremiaPop.AddDays(1);
                                PrixodSm++;
                                Obnulenie();
                            }
                            else { VremiaPop = VremiaPop.AddDays(1); PrixodSm++; }
                        }
                        if (SledRab == true)
                        {
                            b = 255;
                            a = 1;
                            if (VichodnoiSegodnia == false & Tip != "O")
                            {
                                TextBlock NadpisSobitiya = new TextBlock();
                                NadpisSobitiya.TextAlignment = TextAlignment.Left;
                                NadpisSobitiya.Margin = new Thickness(0, (VisotaStrok + MinNachala*2 + 40), 0, 0);
                                if (SmenaNachaloGalochka == "True")
                                {
                                    // For a shift flagged as starting the day before, the target
                                    // is SmenaNachalo on the day before VremiaPop. It is computed
                                    // as the time to VremiaPop's midnight minus the stretch from
                                    // SmenaNachalo to 23:59:59. At 10:00, with VremiaPop tomorrow
                                    // and a start of 20:00, this gives 14:00:00 − 3:59:59 =
                                    // 10:00:01, shown as 10 h 0 min.
                                    TimeSpan StartOtScheta = VremiaPop - DateTime.Now;
                                    TimeSpan StartOtScheta2 = DateTime.Parse("11:59:59 PM") - SmenaNachalo;
                                    StartOtScheta = StartOtScheta.Subtract(StartOtScheta2);
                                    // The text starts from the largest non-zero unit. With whole
                                    // days it shows days, hours and minutes; otherwise it shows
                                    // hours and minutes; otherwise minutes only.
                                    if (StartOtScheta.Days != 0)
                                    {
                                        NadpisSobitiya.Text = AppResources.до_начала_смены + StartOtScheta.Days + " "
                                                              + AppResources.сут + " " + StartOtScheta.Hours + " ч. " + StartOtScheta.Minutes + " " + AppResources.м;
                                    }
                                    else if (StartOtScheta.Hours != 0)
                                    {
                                        NadpisSobitiya.Text = AppResources.до_начала_смены + StartOtScheta.Hours + " "
                                                              + AppResources.ч + " " + StartOtScheta.Minutes + " " + AppResources.м;
                                    }
                                    else
                                    {
                                        NadpisSobitiya.Text = AppResources.до_начала_смены + StartOtScheta.Minutes + " " + AppResources.м;
                                    }
                                }
                                else if (SmenaNachaloGalochka == "False")
                                {
                                    // For a shift starting on its own day, the wait is the time to
                                    // VremiaPop's midnight plus SmenaNachalo's offset from
                                    // midnight. At 10:00, with VremiaPop tomorrow and a start of
                                    // 08:00, this gives 14 h + 8 h = 22 h.
                                    TimeSpan StartOtScheta = VremiaPop - DateTime.Now;
                                    TimeSpan StartOtScheta3 = SmenaNachalo - DateTime.Parse("12:00:00 AM");
                                    StartOtScheta = StartOtScheta.Add(StartOtScheta3);
                                    if (StartOtScheta.Days != 0)
                                    {
                                        NadpisSobitiya.Text = AppResources.до_начала_смены + StartOtScheta.Days + " "
                                                              + AppResources.сут + " " + StartOtScheta.Hours + " ч. " + StartOtScheta.Minutes + " " + AppResources.м;
                                    }
                                    else if (StartOtScheta.Hours != 0)
                                    {
                                        NadpisSobitiya.Text = AppResources.до_начала_смены + StartOtScheta.Hours + " "
                                                              + AppResources.ч + " " + StartOtScheta.Minutes + " " + AppResources.м;
                                    }
                                    else
                                    {
                                        NadpisSobitiya.Text = AppResources.до_начала_смены + StartOtScheta.Minutes + " " + AppResources.м;
                                    }
                                }
                                Kalendar.Children.Add(NadpisSobitiya);

                            }

                        }
                        // Obnulenie runs here for the day the search loop left loaded when it
                        // broke out before its own call.
                        Obnulenie();
                    }

                }
            }
        }
    }

}
