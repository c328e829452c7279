/*
 * Draws the shift rotation of the template chosen in listPicker2 onto canvas2, and copies one time
 * picker's value to the others. The drawing method reloads the template file, copies the chosen
 * template's fields into page fields, and unpacks its digit string into a day-by-brigade table. It
 * then lays the days out as columns, starting a new stacked block whenever the canvas width runs
 * out. Each block has a header column of labels and one coloured cell per brigade per day. How a
 * column picks its table row depends on the template type: calendar days, plain order, or weeks.
 */
namespace Сменщик 
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using Microsoft.Phone.Controls;
    using System.Resources;
    using System.IO.IsolatedStorage;
    using System.Linq;
    using Microsoft.Phone.Tasks;
    using System.IO;
    using System.Xml.Linq;

    public partial class NewGrafik : PhoneApplicationPage
    {
        /// <summary>
        /// Rebuilds canvas2 from scratch on every call. It reads the template from storage each
        /// time rather than reusing earlier field values, so the picture always matches the file.
        /// </summary>
        private void VivodGrafikaSmeschenie()
        {
            // Clearing first stops redraws from piling up. With no templates in listPicker2 the
            // canvas simply stays empty.
            canvas2.Children.Clear();
            if (listPicker2.Items.Count() != 0)
            {
                using (var isolatedFileStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // FileMode.Open needs Shabloni.Xml to exist already. ShabloniFail is replaced
                    // on each call.
                    using (var isolatedStorageFileStream = isolatedFileStore.OpenFile("Shabloni.Xml", System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        ShabloniFail = XDocument.Load(isolatedStorageFileStream);
                    // Matches a Shablon by the text of its ShablonNazvanie child against the
                    // selected item's string.
                    var Zapros =
                        from c in ShabloniFail.Element("Shabloni").Elements("Shablon").Elements("ShablonNazvanie")
                        where c.Value == listPicker2.SelectedItem.ToString()
                        select new
                        {
                            ZaprosShablonNomer = c.Parent.Element("ShablonNomer"),
                            ZaprosShablonNazvanie = c.Parent.Element("ShablonNazvanie"),
                            ZaprosShablonOpisanie = c.Parent.Element("ShablonOpisanie"),
                            ZaprosShablonKolDnei = c.Parent.Element("ShablonKolDnei"),
                            ZaprosShablonKolBrigad = c.Parent.Element("ShablonKolBrigad"),
                            ZaprosShablonKolSmen = c.Parent.Element("ShablonKolSmen"),
                            ZaprosShablonTip = c.Parent.Element("ShablonTip"),
                            ZaprosShablonMassiv = c.Parent.Element("ShablonMassiv"),
                        };
                    // Single throws unless exactly one template carries that name.
                    var ZaprosResult = Zapros.Single();
                    // The explicit int casts throw if an element is missing or not numeric. The
                    // string casts just give null for a missing element.
                    Nomer = (int)ZaprosResult.ZaprosShablonNomer;
                    Nazvanie = (string)ZaprosResult.ZaprosShablonNazvanie;
                    Opisanie = (string)ZaprosResult.ZaprosShablonOpisanie;
                    KolDnei = (int)ZaprosResult.ZaprosShablonKolDnei;
                    KolBrigad = (int)ZaprosResult.ZaprosShablonKolBrigad;
                    KolSmen = (int)ZaprosResult.ZaprosShablonKolSmen;
                    Tip = (string)ZaprosResult.ZaprosShablonTip;
                    Massiv = (string)ZaprosResult.ZaprosShablonMassiv;
                    // Massiv is read row-major: day m, brigade n is character m*KolBrigad+n. For
                    // example, KolDnei 2, KolBrigad 3 and "120012" give day 0 = {1,2,0} and day 1
                    // = {0,1,2}. Every one of the first KolDnei*KolBrigad characters must be a
                    // digit.
                    TriGada = new int[KolDnei, KolBrigad];
                    int Nach = 0;
                    for (int m = 0; m < KolDnei; m++)
                    {
                        for (int n = 0; n < KolBrigad; n++)
                        {
                            TriGada[m, n] = Convert.ToInt16(Massiv[Nach].ToString());
                            Nach++;
                        }
                    }
                }
                canvas2.Height = (KolBrigad + 1) * VisotaStrok;
                // The label column is as wide as four day columns.
                double ShirinaObzagolovkaStrok = ShirinaStolbsov * 4;
                // Day columns that fit beside the label column. For example, a width of 456 with
                // columns of 24 gives floor((456-96)/24) = 15.
                double ShtanakiNachaloKonets = Math.Floor((canvas2.Width - ShirinaObzagolovkaStrok) / ShirinaStolbsov); //Округление колличества колонок
                // 1*KolDnei is an int, but dividing by a double makes the division fractional, so
                // Ceiling rounds up. For example, 28 days over 15 columns gives 2 blocks.
                double ShtuckiNachaloKonets = Math.Ceiling(1 * KolDnei / ShtanakiNachaloKonets); //Округление тпчек разрыва
                int PromejytokDoRazriva = 20;
                // Each block is KolBrigad+1 rows of ShirinaStolbsov plus a 20-unit gap above it.
                canvas2.Height = ((KolBrigad + 1) * ShirinaStolbsov + PromejytokDoRazriva) * ShtuckiNachaloKonets;
                // NowDate and NomerDnia carry on across blocks, so the second block continues the
                // day count and dates of the first.
                int DataDniSmeneniya = 0;
                DateTime NowDate = System.DateTime.Now;
                int NomerDnia = 1;
                for (int V = 1; V <= ShtuckiNachaloKonets; V++)
                {
                    for (int g = 1; g <= (KolBrigad + 1); g++)
                    {
                        Rectangle rectangle1 = new Rectangle();
                        rectangle1.Height = ShirinaStolbsov;
                        rectangle1.Width = ShirinaObzagolovkaStrok;
                        rectangle1.RadiusX = 5;
                        rectangle1.RadiusY = 5;
                        rectangle1.HorizontalAlignment = HorizontalAlignment.Left;
                        rectangle1.VerticalAlignment = VerticalAlignment.Top;
                        // The top offset is the row's index across all blocks times the row
                        // height, plus 20 for each block up to this one. For example, V=2, g=1,
                        // KolBrigad 3 gives 4*ShirinaStolbsov+40.
                        rectangle1.Margin = new Thickness(0, ((g - 1) + ((V - 1) * (KolBrigad + 1))) * ShirinaStolbsov + PromejytokDoRazriva * V, 0, 0);
                        if (WhiteTheme == false) { rectangle1.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230)); }
                        else { rectangle1.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)); }
                        rectangle1.StrokeThickness = 1;
                        canvas2.Children.Add(rectangle1);
                        TextBlock text1 = new TextBlock();
                        text1.Width = ShirinaObzagolovkaStrok;
                        text1.TextAlignment = TextAlignment.Left;
                        text1.FontSize = 16;
                        if (g == 1) 
                        {
                            // For any Tip other than P, N or PN, the corner label stays empty.
                            if ((Tip == "P") || (Tip == "N")) { text1.Text = AppResources.Сутки; }
                            if ((Tip == "PN")) { text1.Text = AppResources.Недели; }
                        }
                        else { text1.Text = AppResources.бригада_номер + " " + (g - 1).ToString(); }
                        text1.Margin = new Thickness(0, ((g - 1) + ((V - 1) * (KolBrigad + 1))) * ShirinaStolbsov + PromejytokDoRazriva * V, 0, 0);
                        canvas2.Children.Add(text1);
                    }
                    // Columns stop being drawn once NomerDnia passes KolDnei, so the last block
                    // may be only partly filled.
                    for (int r = 1; r <= ShtanakiNachaloKonets; r++)
                    {
                        if (NomerDnia <= KolDnei)
                        {
                            if (Tip == "P")
                            {
                                // Whole days since DateTime's zero tick, mod KolDnei. NowDate
                                // moves one day per column, so the row follows the calendar and
                                // today's column need not be row 0. For example, with KolDnei 4,
                                // day count 738001 gives row 1 and the next column gives row 2.
                                DataDniSmeneniya = (int)(NowDate.Ticks / (TimeSpan.TicksPerDay) % (KolDnei));
                            }
                            if (Tip == "N")
                            {
                                // The column number alone picks the row, so day 1 always shows row
                                // 0.
                                DataDniSmeneniya = (NomerDnia - 1) % KolDnei;
                            }
                            if (Tip == "PN")
                            {
                                // Whole weeks instead of days. NowDate advances 7 days per column,
                                // so each column stands for one week.
                                DataDniSmeneniya = (int)(NowDate.Ticks / (TimeSpan.TicksPerDay) / 7 % (KolDnei));
                            }
                            // Row d=1 holds the day number. Row d≥2 is brigade d-1 and reads
                            // TriGada column d-2.
                            for (int d = 1; d <= KolBrigad + 1; d++)
                            {
                                Rectangle rectangle1 = new Rectangle();
                                rectangle1.Height = ShirinaStolbsov;
                                rectangle1.Width = ShirinaStolbsov;
                                rectangle1.RadiusX = 5;
                                rectangle1.RadiusY = 5;
                                rectangle1.HorizontalAlignment = HorizontalAlignment.Left;
                                rectangle1.VerticalAlignment = VerticalAlignment.Top;
                                rectangle1.Margin = new Thickness((r - 1) * ShirinaStolbsov + ShirinaObzagolovkaStrok, ((d - 1) + ((V - 1) * (KolBrigad + 1))) * ShirinaStolbsov + PromejytokDoRazriva * V, 0, 0);
                                if (WhiteTheme == false) { rectangle1.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230)); }
                                else { rectangle1.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)); }
                                rectangle1.StrokeThickness = 1;
                                TextBlock text1 = new TextBlock();
                                text1.Margin = new Thickness((r - 1) * ShirinaStolbsov + ShirinaObzagolovkaStrok, ((d - 1) + ((V - 1) * (KolBrigad + 1))) * ShirinaStolbsov + PromejytokDoRazriva * V, 0, 0);
                                text1.FontSize = 16;
                                text1.Height = VisotaStrok;
                                text1.Width = ShirinaStolbsov;
                                text1.TextAlignment = TextAlignment.Left;
                                if (d == 1) { text1.Text = NomerDnia.ToString(); }
                                else
                                {
                                    // Shift codes 1–4 get their own colour and digit, while 0 gets
                                    // a black fill and no text. Any other digit leaves the cell
                                    // unfilled and blank.
                                    if (TriGada[DataDniSmeneniya, d - 2] == 0) { rectangle1.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)); text1.Text = ""; }
                                    if (TriGada[DataDniSmeneniya, d - 2] == 1) { rectangle1.Fill = new SolidColorBrush(Color.FromArgb(255, 45, 45, 225)); text1.Text = "1"; }
                                    if (TriGada[DataDniSmeneniya, d - 2] == 2) { rectangle1.Fill = new SolidColorBrush(Color.FromArgb(255, 45, 225, 45)); text1.Text = "2"; }
                                    if (TriGada[DataDniSmeneniya, d - 2] == 3) { rectangle1.Fill = new SolidColorBrush(Color.FromArgb(255, 225, 45, 45)); text1.Text = "3"; }
                                    if (TriGada[DataDniSmeneniya, d - 2] == 4) { rectangle1.Fill = new SolidColorBrush(Color.FromArgb(255, 225, 225, 45)); text1.Text = "4"; }
                                }
                                canvas2.Children.Add(rectangle1);
                                canvas2.Children.Add(text1);
                            }
                            // Outlines the column chosen in listPicker3. When nothing is selected,
                            // SelectedIndex is -1, which matches no day.
                            if (NomerDnia == listPicker3.SelectedIndex + 1)
                            {
                                Rectangle rectangle3 = new Rectangle();
                                rectangle3.Height = ShirinaStolbsov * (KolBrigad + 1);
                                rectangle3.Width = ShirinaStolbsov;
                                rectangle3.RadiusX = 5;
                                rectangle3.RadiusY = 5;
                                rectangle3.HorizontalAlignment = HorizontalAlignment.Left;
                                rectangle3.VerticalAlignment = VerticalAlignment.Top;
                                // Aligns with the top of the current block so the outline covers
                                // its header row and all brigade rows.
                                rectangle3.Margin = new Thickness((r - 1) * ShirinaStolbsov + ShirinaObzagolovkaStrok, ((V - 1) * (KolBrigad + 1)) * ShirinaStolbsov + PromejytokDoRazriva * V, 0, 0);
                                rectangle3.Stroke = new SolidColorBrush(Color.FromArgb(255, 255, 255, 0));
                                rectangle3.StrokeThickness = 5;
                                canvas2.Children.Add(rectangle3);
                            }
                            // This is the step that makes the P and PN row formulas advance from
                            // column to column.
                            if ((Tip == "P") || (Tip == "N")) { NowDate = NowDate.AddDays(1); }
                            else if (Tip == "PN") { NowDate = NowDate.AddDays(7); }
                            NomerDnia ++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gives timePicker2 through timePicker20 the value of timePicker1.
        /// </summary>
        private void timePicker1_ValueChanged(object sender, DateTimeValueChangedEventArgs e) {
            timePicker3.Value = timePicker1.Value;
            timePicker5.Value = timePicker1.Value;
            timePicker7.Value = timePicker1.Value;
            timePicker9.Value = timePicker1.Value;
            timePicker11.Value = timePicker1.Value;
            timePicker13.Value = timePicker1.Value;
            timePicker15.Value = timePicker1.Value;
            timePicker17.Value = timePicker1.Value;
            timePicker19.Value = timePicker1.Value;
            timePicker2.Value = timePicker1.Value;
            // The even pickers copy from odd pickers that were already set above, so all nineteen
            // end up with timePicker1's value.
            timePicker4.Value = timePicker3.Value;
            timePicker6.Value = timePicker5.Value;
            timePicker8.Value = timePicker7.Value;
            timePicker10.Value = timePicker9.Value;
            timePicker12.Value = timePicker11.Value;
            timePicker14.Value = timePicker13.Value;
            timePicker16.Value = timePicker15.Value;
            timePicker18.Value = timePicker17.Value;
            timePicker20.Value = timePicker19.Value;
        }
    }
}
