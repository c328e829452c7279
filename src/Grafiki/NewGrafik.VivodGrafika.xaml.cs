/*
 * Reads one Shablon entry from Shabloni.Xml in isolated storage and draws it on canvas1 as a grid
 * of coloured cells, then resets the page's other controls to match that entry. VivodGrafika finds
 * the entry whose ShablonNazvanie equals the item selected in listPicker2 and copies its fields
 * into page fields. It unpacks the ShablonMassiv digit string into the TriGada table and sizes the
 * per-KolSmen arrays. It then draws the grid as bands of day columns, each band with a header row
 * and KolBrigad rows, and picks the TriGada row for each column according to Tip. Last, it fills
 * listPicker3, shows GridSmeni and GridBrigadi, and clears the check boxes and the two Galochka
 * flags.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Resources;
using System.IO.IsolatedStorage;
using System.IO;
using System.Xml.Linq;

namespace Сменщик
{
    public partial class NewGrafik : PhoneApplicationPage
    {
        /// <summary>
        /// Rebuilds the whole display from storage on every call. The canvas and textBlock2 are
        /// always cleared first, so with an empty listPicker2 the method leaves both blank and
        /// touches nothing else.
        /// </summary>
        void VivodGrafika()
        {
            canvas1.Children.Clear();
            textBlock2.Text = "";
            if (listPicker2.Items.Count != 0)
            {               
                using (IsolatedStorageFile UserStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // FileMode.Open throws if Shabloni.Xml does not exist. The stream is disposed
                    // right after loading, but the parsed document stays in the ShabloniFail
                    // field.
                    using (IsolatedStorageFileStream ShabloniStream = UserStore.OpenFile("Shabloni.Xml", FileMode.Open, FileAccess.Read))
                        ShabloniFail = XDocument.Load(ShabloniStream);
                    // Single throws if no Shablon has a ShablonNazvanie equal to the selected
                    // item's text, or if more than one does. The explicit int casts below also
                    // throw if a numeric element is missing.
                    var chek = ShabloniFail.Element("Shabloni").Elements("Shablon").Elements("ShablonNazvanie").Where(c => c.Value == listPicker2.SelectedItem.ToString()).Select(c => new { zaprosShablonNomer = c.Parent.Element("ShablonNomer"), zaprosShablonNazvanie = c.Parent.Element("ShablonNazvanie"), zaprosShablonOpisanie = c.Parent.Element("ShablonOpisanie"), zaprosShablonKolDnei = c.Parent.Element("ShablonKolDnei"), zaprosShablonKolBrigad = c.Parent.Element("ShablonKolBrigad"), zaprosShablonKolSmen = c.Parent.Element("ShablonKolSmen"), zaprosShablonTip = c.Parent.Element("ShablonTip"), zaprosShablonMassiv = c.Parent.Element("ShablonMassiv") }).Single();
                    Nomer = (int)chek.zaprosShablonNomer;
                    Nazvanie = (string)chek.zaprosShablonNazvanie;
                    Opisanie = (string)chek.zaprosShablonOpisanie;
                    KolDnei = (int)chek.zaprosShablonKolDnei;
                    KolBrigad = (int)chek.zaprosShablonKolBrigad;
                    KolSmen = (int)chek.zaprosShablonKolSmen;
                    Tip = (string)chek.zaprosShablonTip;
                    Massiv = (string)chek.zaprosShablonMassiv;
                    // TriGada is indexed [pattern day, row]. The nested loops read Massiv in
                    // day-major order, so Massiv needs at least KolDnei * KolBrigad characters.
                    // For example, KolDnei = 2, KolBrigad = 3 and Massiv "120012" give day 0 =
                    // 1,2,0 and day 1 = 0,1,2.
                    TriGada = new int[KolDnei, KolBrigad];
                    int zxc = 0;
                    for (int x = 0; x < KolDnei; x++)
                    {
                        for (int y = 0; y < KolBrigad; y++)
                        {
                            // Each character is converted on its own, so every cell value is a
                            // single digit. A non-digit character makes Convert.ToInt16 throw.
                            TriGada[x, y] = Convert.ToInt16(Massiv[zxc].ToString());
                            zxc++;
                        }
                    }
                    // These arrays are recreated at their new sizes on every call, so any values
                    // held for the previously shown entry are dropped.
                    BrigadaObhodNazvanie = new string[KolBrigad];
                    SmenaObhodNazvanie = new string[KolSmen];
                    SmenaObhodKratkoe = new string[KolSmen];
                    SmenaObhodSvet = new string[KolSmen];
                    SmenaObhodNachalo = new string[KolSmen];
                    SmenaObhodKonets = new string[KolSmen];
                    SmenaObhodNachaloGalochka = new bool[KolSmen];
                    SmenaObhodKonetsGalochka = new bool[KolSmen];

                    SmenaPonedelnikObhodNachalo = new string[KolSmen];
                    SmenaPonedelnikObhodKonets = new string[KolSmen];
                    SmenaPonedelnikObhodNachaloGalochka = new bool[KolSmen];
                    SmenaPonedelnikObhodKonetsGalochka = new bool[KolSmen];
                    SmenaVtornikObhodNachalo = new string[KolSmen];
                    SmenaVtornikObhodKonets = new string[KolSmen];
                    SmenaVtornikObhodNachaloGalochka = new bool[KolSmen];
                    SmenaVtornikObhodKonetsGalochka = new bool[KolSmen];
                    SmenaSredaObhodNachalo = new string[KolSmen];
                    SmenaSredaObhodKonets = new string[KolSmen];
                    SmenaSredaObhodNachaloGalochka = new bool[KolSmen];
                    SmenaSredaObhodKonetsGalochka = new bool[KolSmen];
                    SmenaChetvergObhodNachalo = new string[KolSmen];
                    SmenaChetvergObhodKonets = new string[KolSmen];
                    SmenaChetvergObhodNachaloGalochka = new bool[KolSmen];
                    SmenaChetvergObhodKonetsGalochka = new bool[KolSmen];
                    SmenaPiatnisaObhodNachalo = new string[KolSmen];
                    SmenaPiatnisaObhodKonets = new string[KolSmen];
                    SmenaPiatnisaObhodNachaloGalochka = new bool[KolSmen];
                    SmenaPiatnisaObhodKonetsGalochka = new bool[KolSmen];
                    SmenaSubbotaObhodNachalo = new string[KolSmen];
                    SmenaSubbotaObhodKonets = new string[KolSmen];
                    SmenaSubbotaObhodNachaloGalochka = new bool[KolSmen];
                    SmenaSubbotaObhodKonetsGalochka = new bool[KolSmen];
                    SmenaVoskresenieObhodNachalo = new string[KolSmen];
                    SmenaVoskresenieObhodKonets = new string[KolSmen];
                    SmenaVoskresenieObhodNachaloGalochka = new bool[KolSmen];
                    SmenaVoskresenieObhodKonetsGalochka = new bool[KolSmen];
                    SmenaPredprazdnikObhodNachalo = new string[KolSmen];
                    SmenaPredprazdnikObhodKonets = new string[KolSmen];
                    SmenaPredprazdnikObhodNachaloGalochka = new bool[KolSmen];
                    SmenaPredprazdnikObhodKonetsGalochka = new bool[KolSmen];
                    SmenaPrazdnikObhodNachalo = new string[KolSmen];
                    SmenaPrazdnikObhodKonets = new string[KolSmen];
                    SmenaPrazdnikObhodNachaloGalochka = new bool[KolSmen];
                    SmenaPrazdnikObhodKonetsGalochka = new bool[KolSmen];
                }               
                // These calls run only after KolSmen and KolBrigad are known and the arrays above
                // exist.
                ProkrutkaSmen(0);
                ProkrutkaSmen(1);
                ProkrutkaBrigad(0);
                ProkrutkaBrigad(1);

                canvas1.Height = ((KolBrigad + 1) * VisotaStrok);
                // The left label column is four cell widths wide, and every cell is a square
                // ShirinaStolbsov on each side.
                double shirinaLevogoStolbsa = ShirinaStolbsov * 4;
                // Kol is the number of day columns that fit beside the label column. For example,
                // a width of 456 with ShirinaStolbsov = 38 gives a label width of 152 and Kol =
                // floor(304 / 38) = 8.
                double Kol = Math.Floor((canvas1.Width - shirinaLevogoStolbsa) / ShirinaStolbsov);
                // Strok is the number of bands needed to show every pattern day. With Kol = 8 and
                // KolDnei = 20, Strok = ceil(2.5) = 3.
                double Strok = Math.Ceiling((double)KolDnei / Kol);
                int interval = 20;
                // Each band is KolBrigad + 1 cells tall plus a 20-unit gap. With KolBrigad = 3 and
                // cells of 38, the height is (4 * 38 + 20) * 3 = 516.
                canvas1.Height = ((KolBrigad + 1) * ShirinaStolbsov + interval) * Strok;

                // shablonsmena is the TriGada row used for the current column. NowDate and
                // NomerDnya advance by one column step each and are not reset between bands.
                int shablonsmena = 0;
                DateTime NowDate = DateTime.Now;
                int NomerDnya = 1;

                for (int mnogostran = 1; mnogostran <= Strok; mnogostran++)
                {
                    // Draws the left label column of one band. Row 1 is the header, and rows 2 to
                    // KolBrigad + 1 are labelled with numbers starting from 1.
                    for (int x = 1; x <= KolBrigad + 1; x++)
                    {
                        Rectangle BrigadCel = new Rectangle();
                        BrigadCel.Height = ShirinaStolbsov;
                        BrigadCel.Width = shirinaLevogoStolbsa;
                        BrigadCel.RadiusX = 5;
                        BrigadCel.RadiusY = 5;
                        BrigadCel.HorizontalAlignment = HorizontalAlignment.Left;
                        BrigadCel.VerticalAlignment = VerticalAlignment.Top;
                        // The top offset is the cell's absolute row index times the cell size,
                        // plus 20 per band already reached. For band 2, row 1 this is (0 + 1 * 4)
                        // * 38 + 40 = 192 when KolBrigad = 3.
                        BrigadCel.Margin = new Thickness(0, ((x - 1) + ((mnogostran - 1) * (KolBrigad + 1))) * ShirinaStolbsov + (interval * mnogostran), 0, 0);
                        // The outline is light grey when WhiteTheme is false and black when it is
                        // true.
                        if (!WhiteTheme)
                        {
                            BrigadCel.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                        }
                        else
                        {
                            BrigadCel.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                        }                       
                        BrigadCel.StrokeThickness = 1;
                        canvas1.Children.Add(BrigadCel);

                        TextBlock BrigadText = new TextBlock();
                        BrigadText.Width = shirinaLevogoStolbsa;
                        BrigadText.TextAlignment = TextAlignment.Center;
                        BrigadText.FontSize = 16;
                        // For a Tip other than "P", "N" or "PN", the header cell keeps no text.
                        if (x == 1)
                        {
                            if ((Tip == "P") || (Tip == "N"))
                            {
                                BrigadText.Text = AppResources.Сутки;
                            }
                            if (Tip == "PN")
                            {
                                BrigadText.Text = AppResources.Недели;
                            }
                        }
                        else
                        {
                            BrigadText.Text = AppResources.бригада_номер + " " + (x - 1).ToString();
                        }
                        BrigadText.Margin = new Thickness(0, ((x - 1) + ((mnogostran - 1) * (KolBrigad + 1))) * ShirinaStolbsov + (interval * mnogostran), 0, 0);
                        canvas1.Children.Add(BrigadText);
                    }
                    // Columns past KolDnei are skipped, so the last band can end with empty space.
                    // With 20 days and 8 columns, its last 4 columns stay blank.
                    for (int x = 1; x <= Kol; x++)
                    {
                        if (NomerDnya <= KolDnei)
                        {
                            if (Tip == "P")
                            {
                                // TimeSpan.TicksPerDay is the number of ticks in one day, so this gives
                                // the day count since 0001-01-01 modulo the pattern length. For
                                // example, with day count 738000 and KolDnei = 4, the index is 0.
                                // The grid therefore starts at today's place in the cycle, not at
                                // pattern day 0.
                                shablonsmena = (int)((NowDate.Ticks / TimeSpan.TicksPerDay % KolDnei));
                            }
                            if (Tip == "N")
                            {
                                // With "N", the grid starts at pattern day 0 and follows column
                                // order. For example, NomerDnya 5 with KolDnei 4 gives index 0.
                                shablonsmena = (NomerDnya - 1) % KolDnei;
                            }
                            if (Tip == "PN")
                            {
                                // With "PN", each column is one week: whole days are divided by 7
                                // and then taken modulo KolDnei. For example, a day count of
                                // 738010 gives week 105430, and with KolDnei 4 that is index 2.
                                shablonsmena = (int)(NowDate.Ticks / TimeSpan.TicksPerDay / 7) % KolDnei;
                            }
                            // Row 1 shows the running day number. Each other row y shows TriGada
                            // for row y - 2, because the header takes the first row.
                            for (int y = 1; y <= KolBrigad + 1; y++)
                            {
                                Rectangle RectSmen = new Rectangle();
                                RectSmen.Height = ShirinaStolbsov;
                                RectSmen.Width = ShirinaStolbsov;
                                RectSmen.RadiusX = 5;
                                RectSmen.RadiusY = 5;
                                RectSmen.HorizontalAlignment = HorizontalAlignment.Left;
                                RectSmen.VerticalAlignment = VerticalAlignment.Top;
                                RectSmen.Margin = new Thickness((x - 1) * ShirinaStolbsov + shirinaLevogoStolbsa, ((y - 1) + ((mnogostran - 1) * (KolBrigad + 1))) * ShirinaStolbsov + (interval * mnogostran), 0, 0);
                                if (!WhiteTheme)
                                {
                                    RectSmen.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                                }
                                else
                                {
                                    RectSmen.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                                }
                                RectSmen.StrokeThickness = 1;

                                TextBlock textBlock = new TextBlock();
                                textBlock.Margin = new Thickness((x - 1) * ShirinaStolbsov + shirinaLevogoStolbsa, ((y - 1) + ((mnogostran - 1) * (KolBrigad + 1))) * ShirinaStolbsov + (interval * mnogostran), 0, 0);
                                textBlock.FontSize = 16;
                                textBlock.Height = VisotaStrok;
                                textBlock.Width = ShirinaStolbsov;
                                textBlock.TextAlignment = TextAlignment.Center;
                                if (y == 1)
                                {
                                    textBlock.Text = NomerDnya.ToString();
                                }
                                else
                                {
                                    // Values 0 to 4 each get a fill colour, and 1 to 4 also show
                                    // their digit. Any other digit leaves the cell unfilled and
                                    // without text.
                                    if (TriGada[shablonsmena, y - 2] == 0)
                                    {
                                        RectSmen.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                                        textBlock.Text = "";
                                    }
                                    else if (TriGada[shablonsmena, y - 2] == 1)
                                    {
                                        RectSmen.Fill = new SolidColorBrush(Color.FromArgb(255, 45, 45, 225));
                                        textBlock.Text = "1";
                                    }
                                    else if (TriGada[shablonsmena, y - 2] == 2)
                                    {
                                        RectSmen.Fill = new SolidColorBrush(Color.FromArgb(255, 45, 225, 45));
                                        textBlock.Text = "2";
                                    }
                                    else if (TriGada[shablonsmena, y - 2] == 3)
                                    {
                                        RectSmen.Fill = new SolidColorBrush(Color.FromArgb(255, 225, 45, 45));
                                        textBlock.Text = "3";
                                    }
                                    else if (TriGada[shablonsmena, y - 2] == 4)
                                    {
                                        RectSmen.Fill = new SolidColorBrush(Color.FromArgb(255, 225, 225, 45));
                                        textBlock.Text = "4";
                                    }                                    
                                }
                                canvas1.Children.Add(RectSmen);
                                canvas1.Children.Add(textBlock);
                            }
                            // NowDate advances by the same step that the index formula above
                            // assumes: one day for "P" and "N", seven for "PN". For any other Tip
                            // it does not advance.
                            if ((Tip == "P") || (Tip == "N"))
                            {
                                NowDate = NowDate.AddDays(1);
                            }
                            else if (Tip == "PN")
                            {
                                NowDate = NowDate.AddDays(7);
                            }
                            NomerDnya++;
                        }
                    }
                }
                // The ShablonOpisanie text is shown only after the grid has been built.
                textBlock2.Text = Opisanie;
                GridSmeni.Visibility = System.Windows.Visibility.Visible;
                GridBrigadi.Visibility = System.Windows.Visibility.Visible;
                // timePicker1 is set to 08:00 on every redraw, whatever value it held before.
                timePicker1.Value = DateTime.Parse("08:00");
                listPicker3.Items.Clear();
                // listPicker3 offers one entry per pattern day, numbered from 1 to KolDnei.
                for (int i = 1; i <= KolDnei; i++)
                {
                    listPicker3.Items.Add(i.ToString());
                }
                // GridVichodnie is hidden only for Tip "P" and shown for every other value.
                if (Tip == "P")
                {
                    GridVichodnie.Visibility = Visibility.Collapsed;
                }
                else
                {
                    GridVichodnie.Visibility = Visibility.Visible;
                }
                // These two flags and checkBox3 to checkBox9 are all reset on every redraw, so
                // state shown for the previous entry is not carried over.
                ProkrutkaSmenGalochka = false;
                ProkrutkaBrigadGalochka = false;
                checkBox3.IsChecked = false;
                checkBox4.IsChecked = false;
                checkBox5.IsChecked = false;
                checkBox6.IsChecked = false;
                checkBox7.IsChecked = false;
                checkBox8.IsChecked = false;
                checkBox9.IsChecked = false;
            }
        }
    }
}
