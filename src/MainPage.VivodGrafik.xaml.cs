/*
 * Draws the shift schedule into the Grafik panel in one of two layouts, chosen by the parity of
 * SchetchikNazatiiGrafik. The even layout is a week table: a column of team names, then seven day
 * columns starting at datePicker2's date, each cell coloured from one ZaprosGrafik lookup and
 * marked with holiday flags. The odd layout is a 24‑hour timeline per team, built from the records
 * of the day before, the chosen day and the day after, with a green current‑time line when today
 * is chosen. Both layouts first call ZaprosGrafikObschie for KolBrigad and BrigadaNazvanie. Each
 * ZaprosGrafik call fills shared fields (ZaprosNePustoi, VichodnoiSegodnia, shift times, colour,
 * flags) that are read before Obnulenie is called.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Resources;
using System;
using Microsoft.Phone.Tasks;
using System.IO.IsolatedStorage;

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
    
        //Графика работ
        private void VivodGrafik()
        {
            // Every call rebuilds the panel from nothing, so elements from an earlier call never
            // survive; if neither branch below draws, the panel is simply left empty.
            Grafik.Children.Clear();
   // An even counter selects the table and an odd one selects the timeline; a negative odd counter
   // gives -1 here, which matches neither branch, so only the clear above takes effect.
   SchetchikNazatiiGrafikOstatok = SchetchikNazatiiGrafik % 2;//Счетчик для переключения по кнопке График
        //Рисование таблицы с графиком работ и выходных
            if (SchetchikNazatiiGrafikOstatok == 0)
            {
                //Опрос объекта
                ZaprosGrafikObschie();
                // KolBrigad is read after ZaprosGrafikObschie has run, and it sets the number of
                // team rows.
                int brigada=KolBrigad;//Запись количества строк в переменную
                // One row per team plus the date header row; for example, 3 teams with a row
                // height of 40 give 160 pixels.
                Grafik.Height=((brigada+1)*(VisotaStrokGrafik));//Задание высоты под сетку
                //Рисуем сетку для графика
                Border bas = new Border();
                    // The background border is always six rows high whatever the team count, and
                    // its alpha of 0 makes it invisible.
                    bas.Height = VisotaStrokGrafik * 6;
                    bas.Width = Grafik.Width;
                    bas.HorizontalAlignment = HorizontalAlignment.Left;
                    bas.VerticalAlignment = VerticalAlignment.Top;
                    bas.Margin = new Thickness(0,0, 0, 0);
                    //Фон под строками с брифингами
                    bas.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                    Grafik.Children.Add(bas);
                //Заполнение сетки надписями и цветом
                if (listPicker2.SelectedIndex!=-1)
                {
                // Row 1 is the date header and rows 2 to brigada+1 are teams, so BrigadaNazvanie
                // must hold at least KolBrigad names or the lookup below throws.
                for (int i = 1; i <= brigada+1; i++)
                {
                    // The fill chain below picks the background: on the dark theme
                    // SvetVichodnoiSetting selects black, dark grey or transparent, and any other
                    // string leaves Fill unset; the light theme always uses white.
                    Rectangle recta = new Rectangle();
                    recta.Height = VisotaStrokGrafik - 4;
                    // The label cell spans three row heights minus 4, so with the 2‑pixel left
                    // margin it leaves a 2‑pixel gap on each side.
                    recta.Width = VisotaStrokGrafik * 3 - 4;
                    recta.HorizontalAlignment = HorizontalAlignment.Left;
                    recta.VerticalAlignment = VerticalAlignment.Top;
                    // Row i starts (i-1) row heights down plus 2; with a height of 40, row 3
                    // starts at y = 82.
                    recta.Margin = new Thickness(2, (i - 1)*(VisotaStrokGrafik)+2, 0, 0);
                    //Рисуем цвет для прямоугольника
                    //Для темной темы
                    if ((settings.SvetVichodnoiSetting == "Black") & (WhiteTheme == false))
                        recta.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));//Черный
                    else if ((settings.SvetVichodnoiSetting == "Silver") & (WhiteTheme == false))
                        recta.Fill = new SolidColorBrush(Color.FromArgb(255, 50, 50, 50));//Серый
                    else if ((settings.SvetVichodnoiSetting == "Transparent") & (WhiteTheme == false))
                        recta.Fill = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));//Прозрачный
                    //Для светлой темы
                    else if (WhiteTheme == true)
                        recta.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                    
                    // The border colour contrasts with the theme: light grey on dark and black on
                    // light.
                    if (WhiteTheme == false)//Для темной информации
                        recta.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));//Границы
                    else recta.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));//Для светлой темы
                    recta.StrokeThickness = 1;//Толщина границы прямоуг.
                    Grafik.Children.Add(recta);//Добавление прямоуг. на родительский элемент
                    //Создание текстового блока(для вывода данных)
                    TextBlock napis = new TextBlock();
                    napis.Width = VisotaStrokGrafik * 3 - 4;
                    // The header cell uses a slightly larger font than the team names.
                    if (i == 1)
                    {
                        napis.Text = AppResources.дата;
                        napis.FontSize = 20;
                    }
                    else 
                    {
                        // Row i = 2 maps to the first name at index 0.
                        napis.Text=BrigadaNazvanie[i-2];
                        napis.FontSize = 18;
                    }
                    napis.Margin = new Thickness(2, (i - 1) * (VisotaStrokGrafik) + 2, 0, 0);
                    napis.Height = VisotaStrokGrafik - 4;//Высота блока вывода личных данных
                    napis.TextAlignment = TextAlignment.Center;
                    Grafik.Children.Add(napis);//Добавление блока на родительский элемент
                        
                }
                


                //Разметка в цикле
                VremiaGrafik = datePicker2.Value.Value;
                // Only Data advances, one day per column, so VremiaGrafik keeps the chosen date;
                // datePicker2 must hold a date, because reading Value of an empty nullable throws.
                DateTime Data = VremiaGrafik;
                double kol = 7;
                // Seven day columns, from the chosen date forward.
                for (int i = 1; i <= kol; i++)
                {
                    for (int j = 1; j <= brigada + 1; j++)
                    {
                        Rectangle rect = new Rectangle();
                        rect.Height = VisotaStrokGrafik - 4;
                        rect.Width = VisotaStrokGrafik - 4;
                        rect.HorizontalAlignment = HorizontalAlignment.Left;
                        rect.VerticalAlignment = VerticalAlignment.Top;
                        // Day columns start three row heights in, just right of the label column;
                        // with a height of 40, column 1 sits at x = 122 and the label cell ends at
                        // 118.
                        rect.Margin = new Thickness((i + 2) * (VisotaStrokGrafik) + 2, (j - 1) * (VisotaStrokGrafik) + 2, 0, 0);

                        //Рисуем цвет для прямоугольника
                        if (WhiteTheme == false)
                        rect.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                        else rect.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));//Для светлой темы
                        rect.StrokeThickness = 1;//Толщина границы прямоуг.
                       
                        TextBlock napis = new TextBlock();
                        napis.Width = VisotaStrokGrafik - 4;
                        napis.FontSize = 18;
                        napis.Height = VisotaStrokGrafik - 4;
                        napis.TextAlignment = TextAlignment.Center;
                        napis.Margin = new Thickness((i + 2) * (VisotaStrokGrafik) + 2, (j - 1) * (VisotaStrokGrafik) + 2, 0, 0);
                       
                        //Для верхней строки с датами
                        if (j == 1)
                        {
                            //Для темной темы
                            if ((settings.SvetVichodnoiSetting == "Black") & (WhiteTheme == false))
                                rect.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));//Черный
                            else if ((settings.SvetVichodnoiSetting == "Silver") & (WhiteTheme == false))
                                rect.Fill = new SolidColorBrush(Color.FromArgb(255, 50, 50, 50));//Серый
                            else if ((settings.SvetVichodnoiSetting == "Transparent") & (WhiteTheme == false))
                                rect.Fill = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));//Прозрачный
                            else if (WhiteTheme == true)
                                rect.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                            // The header row shows only the day of the month, and no schedule
                            // query runs for it.
                            napis.Text = Data.Day.ToString();
                        }
                        else
                        {
                            // Team numbers passed to ZaprosGrafik start at 1, so row j = 2 asks
                            // for team 1.
                            ZaprosGrafik(Data, j - 1);
                            if (ZaprosNePustoi == true)
                            {
                                
                                //Рисуем цвет для прямоугольника
                                //Для выходных рисуем по другому
                                if (VichodnoiSegodnia == false)
                                {
                                   // A working day takes the shift's own RGB at full opacity and
                                   // shows its short name.
                                   rect.Fill = new SolidColorBrush(Color.FromArgb(255, (byte)SmenaSvetRed, (byte)SmenaSvetGreen, (byte)SmenaSvetBlue));
                                       napis.Text = SmenaKratkoe;
                                }
                                else
                                {
                                    // A day off gets the same background as the label cells and no
                                    // text, so the cell looks empty.
                                    if ((settings.SvetVichodnoiSetting == "Black") & (WhiteTheme == false))
                                        rect.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));//Черный
                                    else if ((settings.SvetVichodnoiSetting == "Silver") & (WhiteTheme == false))
                                        rect.Fill = new SolidColorBrush(Color.FromArgb(255, 50, 50, 50));//Серый
                                    else if ((settings.SvetVichodnoiSetting == "Transparent") & (WhiteTheme == false))
                                        rect.Fill = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));//Прозрачный
                                    //Для светлой темы
                                    else if (WhiteTheme == true)
                                        rect.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                                       
                                }
                                //Запись значения ячейки порядкового номера смены в блок
                                napis.Padding = new Thickness(15, 0, 0, 0);
                           
                            }
                        }
                        Grafik.Children.Add(rect);
                        Grafik.Children.Add(napis);

                        // Holiday markers are a 10x8 flag on a 2x15 pole, placed 5 pixels inside
                        // the cell corner. All three checks are independent and share one spot, so
                        // when more than one is set the later one is drawn on top.
                        if (PrazdnichniiVichodnoiSegodnia == 1)
                        {
                            Rectangle recta = new Rectangle();
                            recta.Height = 8;
                            recta.Width = 10;
                            recta.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));//Красный
                            recta.Margin = new Thickness((i + 2) * (VisotaStrokGrafik) + 7, (j - 1) * (VisotaStrokGrafik) + 7, 0, 0);
                            Grafik.Children.Add(recta);
                            Rectangle recta2 = new Rectangle();
                            recta2.Height = 15;
                            recta2.Width = 2;
                            recta2.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                            recta2.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));//Красный

                            recta2.Margin = new Thickness((i + 2) * (VisotaStrokGrafik) + 7, (j - 1) * (VisotaStrokGrafik) + 7, 0, 0);
                            Grafik.Children.Add(recta2);
                     
                        }
                        // The blue flag differs from the red ones only in colour.
                        if (PrazdnichniiRabochiiSegodnia == 1)
                        {
                            Rectangle recta = new Rectangle();
                            recta.Height = 8;
                            recta.Width = 10;
                            recta.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 200, 255));//Голубой
                            recta.Margin = new Thickness((i + 2) * (VisotaStrokGrafik) + 7, (j - 1) * (VisotaStrokGrafik) + 7, 0, 0);
                            Grafik.Children.Add(recta);
                            Rectangle recta2 = new Rectangle();
                            recta2.Height = 15;
                            recta2.Width = 2;
                            recta2.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                            recta2.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 200, 255));//Голубой
                            recta2.Margin = new Thickness((i + 2) * (VisotaStrokGrafik) + 7, (j - 1) * (VisotaStrokGrafik) + 7, 0, 0);
                            Grafik.Children.Add(recta2);
                           
                        }
                        if (PrazdnichniiSegodnia == 1)
                        {
                            Rectangle recta = new Rectangle();
                            recta.Height = 8;
                            recta.Width = 10;
                            recta.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));//Красный
                            recta.Margin = new Thickness((i + 2) * (VisotaStrokGrafik) + 7, (j - 1) * (VisotaStrokGrafik) + 7, 0, 0);
                            Grafik.Children.Add(recta);
                            Rectangle recta2 = new Rectangle();
                            recta2.Height = 15;
                            recta2.Width = 2;
                            recta2.Stroke = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                            recta2.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));//Красный
                            recta2.Margin = new Thickness((i + 2) * (VisotaStrokGrafik) + 7, (j - 1) * (VisotaStrokGrafik) + 7, 0, 0);
                            Grafik.Children.Add(recta2);
                        }

                        // Called once per cell, header cells included, after the cell's flags have
                        // been read.
                        Obnulenie();

                    }
                    // The date moves on only after every row of the column is drawn.
                    Data = Data.AddDays(1);
                }
                }
            }
          
//Графика работ при сравнении
            TextBlock tbBrigadaNazv;
            // These locals are declared once and given a fresh element on each pass, so every
            // added element is a separate object.
            Border borders;
            Border metka;
            DateTime segodnia;
            TextBlock vremenaSut;
            Border border;
            TextBlock proezdSvetNachalo;
            TextBlock proezdSvetConec;
            TimeSpan x2;
            TimeSpan y3;
            TimeSpan y4;
            TimeSpan y5;
            TimeSpan konecSmeny;
            Border border2;
            TimeSpan nachalo;
            TimeSpan konec;
            TextBlock proezdsvetNachalo2;
            Border border3;
            TimeSpan x3;
            Border rectline;
            DateTime seichas;
            TextBlock napis2;
            // The timeline runs only when a team list entry is chosen; otherwise the panel stays
            // cleared and its height is left as it was.
            if (SchetchikNazatiiGrafikOstatok == 1&& listPicker2.SelectedIndex != -1)
            {
                VremiaGrafik = datePicker2.Value.Value;
                //Перебор дат графика
                ZaprosGrafikObschie();
                // For example, with a comparison row height of 40 and 3 teams, the height is
                // max(240, 60*3+46 = 226) = 240.
                int brigada2 = KolBrigad;//Запись количества строк в переменную
                // At least six comparison rows high. Each team row takes VisotaStrokSravnenie + 20
                // pixels starting at 30, and the time label under the last row about 30 more, so
                // with many teams the height grows to hold them all.
                Grafik.Height = Math.Max(VisotaStrokSravnenie * 6, (VisotaStrokSravnenie + 20) * brigada2 + 46);//Задание высоты под сетку
                // The width is fixed because the pixels‑per‑minute scale below is derived from it.
                Grafik.Width = 384;
                // This start value is overwritten for each team before it is used.
                int Visota = 15;//Начальная высота
                //Рисуем сетку для графика
                //Фон под строками с датами
                Border bas = new Border();
                // Unlike the table layout's background, this one covers the whole computed height.
                bas.Height = Grafik.Height;
                bas.Width = Grafik.Width;
                bas.HorizontalAlignment = HorizontalAlignment.Left;
                bas.VerticalAlignment = VerticalAlignment.Top;
                bas.Margin = new Thickness(0, 0, 0, 0);
                bas.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                Grafik.Children.Add(bas);
                // 384 / 1440 gives about 0.267 pixels per minute, so one hour is 16 pixels and the
                // whole day is exactly the panel width.
                double ra = Grafik.Width / 1440;
                for (int j = 1; j <= brigada2; j++)
                {
                    // Three days are checked, starting the day before the chosen date, so that
                    // shifts crossing midnight into or out of the chosen day are shown.
                    DateTime VremiaGrafik1 = VremiaGrafik.AddDays(-1);
                    //Для каждой бригады инфо на разных строках
                    Visota = (VisotaStrokSravnenie + 20) * (j-1) + 30;
                    //Рисуем вывод названия бригады
                    tbBrigadaNazv = new TextBlock();
                    // Team j is shown under the name at index j-1, matching the 1‑based number
                    // passed to ZaprosGrafik below.
                    tbBrigadaNazv.Text = BrigadaNazvanie[j-1].ToString();
                    tbBrigadaNazv.FontSize = 18;
                    tbBrigadaNazv.TextAlignment = TextAlignment.Center;
                    // Team rows start at y = 30 and step by the row height plus 20; the name sits
                    // 22 pixels above its bar, so team 1's name is at y = 8.
                    tbBrigadaNazv.Margin = new Thickness(0, Visota - 22, 0, 0);
                    Grafik.Children.Add(tbBrigadaNazv);
                    //Рисуем сетку для графика
                    borders = new Border();
                    borders.Height = VisotaStrokSravnenie;
                    borders.Width = Grafik.Width;
                    borders.HorizontalAlignment = HorizontalAlignment.Left;
                    borders.VerticalAlignment = VerticalAlignment.Top;
                    // The row background uses the same theme and SvetVichodnoiSetting rules as the
                    // table layout.
                    borders.Margin = new Thickness(0, Visota, 0, 0);
                    //Фон под строками с брифингами
                    if ((settings.SvetVichodnoiSetting == "Black") & (WhiteTheme == false))
                        borders.Background = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));//Черный
                    else if ((settings.SvetVichodnoiSetting == "Silver") & (WhiteTheme == false))
                        borders.Background = new SolidColorBrush(Color.FromArgb(255, 50, 50, 50));//Серый
                    else if ((settings.SvetVichodnoiSetting == "Transparent") & (WhiteTheme == false))
                        borders.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));//Прозрачный
                    else if (WhiteTheme == true)
                        borders.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                    Grafik.Children.Add(borders);
                    //Рисуем разметку по времени
                    for (int i2 = 0; i2 <= 24; i2++)
                    {
                        metka = new Border();
                        // A tick is drawn at every hour, x = hour * 16; hours divisible by 4 get a
                        // 10x2 tick and the rest a 5x1 tick. The hour‑24 tick sits at x = 384, the
                        // right edge.
                        switch (i2)
                        {
                            case 0: metka.Height = 10; metka.Width = 2; break;
                            case 4: metka.Height = 10; metka.Width = 2; break;
                            case 8: metka.Height = 10; metka.Width = 2; break;
                            case 12: metka.Height = 10; metka.Width = 2; break;
                            case 16: metka.Height = 10; metka.Width = 2; break;
                            case 20: metka.Height = 10; metka.Width = 2; break;
                            case 24: metka.Height = 10; metka.Width = 2; break;

                            default: metka.Height = 5; metka.Width = 1; break;
                        }
                        metka.HorizontalAlignment = HorizontalAlignment.Left;
                        metka.VerticalAlignment = VerticalAlignment.Top;

                        //Рисуем цвет для прямоугольника

                        metka.Margin = new Thickness(i2*ra*60, Visota, 0, 0);
                        if (WhiteTheme == false)
                            metka.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                        else metka.Background = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                        Grafik.Children.Add(metka);
                    }
                    //Рисуем подписи под разметкой
                    segodnia = DateTime.Now.Date;
                    for (int ici = 0; ici <= 6; ici++)
                    {
                        vremenaSut = new TextBlock();
                    // Labels fall every four hours; ici = 6 gives the next midnight, which formats
                    // as a midnight time again.
                    vremenaSut.Text = segodnia.AddHours(ici*4).ToString("t", myDTFI);
                    vremenaSut.FontSize = 12;
                    vremenaSut.TextAlignment = TextAlignment.Center;
                    // Each label is shifted 13 pixels left of its tick so it looks centred; they
                    // sit at y = -2, above the first team's bar.
                    vremenaSut.Margin = new Thickness(ici*ra*60*4-13, -2, 0, 0);
                    Grafik.Children.Add(vremenaSut);
                }
                    //Выведем данные для каждой бригады
                    for (int i = 1; i <= 3; i++)
                    {
                        // Each pass reads one day's record for team j; the shared fields it sets
                        // are read below and then cleared by Obnulenie.
                        ZaprosGrafik(VremiaGrafik1, j);
                        if (ZaprosNePustoi == true)
                        {
                            // With full opacity and a factor of 1, the bar colour equals the
                            // shift's RGB unchanged.
                            int Prozrachnost2 = 255;
                            double KoefSveta2 = 1;
                            if (VichodnoiSegodnia == false)
                            {
                                // For the previous day, only the part of the shift from midnight
                                // to SmenaKonets is drawn, and only when the end flag string is
                                // exactly "True"; any other value draws nothing here.
                                if (SmenaKonetsGalochka == "True" & i == 1)
                                {
                                       //Вывод начала смены
                                    border = new Border();
                                    border.Height = VisotaStrokSravnenie;
                                    border.HorizontalAlignment = HorizontalAlignment.Left;
                                    border.VerticalAlignment = VerticalAlignment.Top;

                                    // Minutes from the parsed midnight to the end time; an 08:00
                                    // end gives 480 minutes, and ceil(480 * 0.267) = 128 pixels.
                                    konecSmeny = SmenaKonets - DateTime.Parse("12:00 AM");
                                    //Рисуем длину смены для разных вариантов галочек на закрывашки
                                    border.Width = (int)Math.Ceiling(konecSmeny.TotalMinutes * ra);
                                    
                                    border.Margin = new Thickness(0, Visota, 0, 0);
                                    //Рисуем цвет для прямоугольника
                                    border.Background = new SolidColorBrush(Color.FromArgb((byte)Prozrachnost2, (byte)(SmenaSvetRed * KoefSveta2), (byte)(SmenaSvetGreen * KoefSveta2), (byte)(SmenaSvetBlue * KoefSveta2)));
                                    Grafik.Children.Add(border);
                                    //Вывод времени завершения
                                    proezdsvetNachalo2 = new TextBlock();
                                    // The end time is placed 20 pixels left of the bar's right end
                                    // and bottom‑aligned in the row, by subtracting the label's
                                    // measured height.
                                    proezdsvetNachalo2.Text = SmenaKonets.ToString("t", myDTFI);
                                    proezdsvetNachalo2.FontSize = 16;

                                    proezdsvetNachalo2.TextAlignment = TextAlignment.Center;
                                    //Рисуем .Length смены для разных вариантов галочек на закрывашки
                                    proezdsvetNachalo2.Margin = new Thickness((int)Math.Ceiling(konecSmeny.TotalMinutes * ra) - 20, VisotaStrokSravnenie + Visota - proezdsvetNachalo2.ActualHeight, 0, 0);
                                    
                                    Grafik.Children.Add(proezdsvetNachalo2);
                                }
                                 


                                // Only when i == 2 does a branch below give border2 a width and
                                // position; on the other passes it and both text blocks are still
                                // added, with no width set and empty text.
                                border2 = new Border();
                                border2.Height = VisotaStrokSravnenie;
                                border2.HorizontalAlignment = HorizontalAlignment.Left;
                                border2.VerticalAlignment = VerticalAlignment.Top;
                                //Вывод начала
                                proezdSvetNachalo = new TextBlock();
                                proezdSvetConec = new TextBlock();
                                //Для всех вариантов когда вычной смены 2
                                if (SmenaNachaloGalochka == "True" & SmenaKonetsGalochka == "False" & i == 2)
                                {
                                    // Start flag set and end flag not set: the bar runs from
                                    // midnight to SmenaKonets, and only the end time is labelled.
                                    nachalo = SmenaKonets - DateTime.Parse("12:00 AM");
                                    konec = SmenaKonets - DateTime.Parse("12:00 AM");
                                    //конец начала.начало конца
                                    border2.Width = (int)Math.Ceiling(nachalo.TotalMinutes * ra);
                                    border2.Margin = new Thickness(0, Visota, 0, 0);
                                    proezdSvetConec.Text = SmenaKonets.ToString("t", myDTFI);
                                    proezdSvetConec.FontSize = 16;

                                    proezdSvetConec.TextAlignment = TextAlignment.Center;

                                    proezdSvetConec.Margin = new Thickness((int)Math.Ceiling(konec.TotalMinutes * ra) - 20, VisotaStrokSravnenie + Visota - proezdSvetConec.ActualHeight, 0, 0);
                                }
                                else if (SmenaNachaloGalochka == "False" & SmenaKonetsGalochka == "True" & i == 2)
                                {
                                    // End flag set and start flag not set: the bar runs from
                                    // SmenaNachalo to 23:59:59. A 20:00 start gives x = 320 and
                                    // width ceil(239.98 * 0.267) = 64, which ends at the right
                                    // edge.
                                    x2 = SmenaNachalo - DateTime.Parse("12:00:00 AM");
                                    y3 = DateTime.Parse("11:59:59 PM") - SmenaNachalo;
                                    //конец начала.начало конца
                                    //Рисуем цвет для прямоугольника
                                    border2.Width = (int)Math.Ceiling(y3.TotalMinutes * ra);
                                    border2.Margin = new Thickness((int)Math.Ceiling(x2.TotalMinutes * ra), Visota, 0, 0);
                                    proezdSvetNachalo.Text = SmenaNachalo.ToString("t", myDTFI);
                                    proezdSvetNachalo.FontSize = 16;
                                    proezdSvetNachalo.TextAlignment = TextAlignment.Center;
                                    // The start label is top‑aligned in the row, while end labels
                                    // are bottom‑aligned, so the two do not overlap.
                                    proezdSvetNachalo.Margin = new Thickness((int)Math.Ceiling(x2.TotalMinutes * ra) - 20, Visota, 0, 0);
                                    
                                }
                                else if (SmenaNachaloGalochka == "False" & SmenaKonetsGalochka == "False" & i == 2)
                                {
                                    // Neither flag set: the shift lies inside the day. For 08:00
                                    // to 20:00, x = 128 and width = 192, and the end label goes at
                                    // 128 + 192 - 20 = 300.
                                    y4 = SmenaNachalo - DateTime.Parse("12:00 AM");
                                    y5 = SmenaKonets - SmenaNachalo;
                                    //конец начала.начало конца
                                    //Рисуем цвет для прямоугольника
                                    border2.Width = (int)Math.Ceiling(y5.TotalMinutes * ra);
                                    border2.Margin = new Thickness((int)Math.Ceiling(y4.TotalMinutes * ra), Visota, 0, 0);
                                    proezdSvetNachalo.Text = SmenaNachalo.ToString("t", myDTFI);
                                    proezdSvetNachalo.FontSize = 16;
                                    proezdSvetNachalo.TextAlignment = TextAlignment.Center;
                                    proezdSvetNachalo.Margin = new Thickness((int)Math.Ceiling(y4.TotalMinutes * ra) - 20, Visota, 0, 0);
                                    proezdSvetConec.Text = SmenaKonets.ToString("t", myDTFI);
                                    proezdSvetConec.FontSize = 16;
                                    proezdSvetConec.TextAlignment = TextAlignment.Center;

                                    proezdSvetConec.Margin = new Thickness((int)Math.Ceiling(y5.TotalMinutes * ra) + (int)Math.Ceiling(y4.TotalMinutes * ra) - 20, VisotaStrokSravnenie + Visota - proezdSvetConec.ActualHeight, 0, 0);
                                   
                                }
                                else if (SmenaNachaloGalochka == "True" & SmenaKonetsGalochka == "True" & i == 2)
                                {
                                    //конец начала.начало конца
                                    //Рисуем цвет для прямоугольника
                                    border2.Width = (int)Math.Ceiling(1440.0 * ra);
                                    // Both flags set: the bar fills the whole row, and no time
                                    // labels are given.
                                    border2.Margin = new Thickness(0, Visota, 0, 0);
                                }




                                // Every flag string is compared with "True" or "False" exactly, so
                                // other values fall through all branches and leave border2 without
                                // a width.
                                border2.Background = new SolidColorBrush(Color.FromArgb((byte)Prozrachnost2, (byte)(SmenaSvetRed * KoefSveta2), (byte)(SmenaSvetGreen * KoefSveta2), (byte)(SmenaSvetBlue * KoefSveta2)));

                                Grafik.Children.Add(border2);
                                Grafik.Children.Add(proezdSvetNachalo);
                                Grafik.Children.Add(proezdSvetConec);

                                //Вывод начала смены
                                if (SmenaNachaloGalochka == "True" & i == 3)
                                {
                                    // For the next day, a set start flag draws that record's span
                                    // from SmenaNachalo to the end of the day, using the same
                                    // geometry as the i == 2 end‑flag case.
                                    border3 = new Border();
                                    border3.Height = VisotaStrokSravnenie;


                                    x3 = SmenaNachalo - DateTime.Parse("12:00:00 AM");
                                    TimeSpan z2 = DateTime.Parse("11:59:59 PM") - SmenaNachalo;
                                    //Рисуем длину смены для разных вариантов галочек на закрывашки
                                    border3.Width = (int)Math.Ceiling(z2.TotalMinutes * ra);
                                    border3.Margin = new Thickness((int)Math.Ceiling(x3.TotalMinutes * ra), Visota, 0, 0);
                                    //Рисуем цвет для прямоугольника
                                    border3.Background = new SolidColorBrush(Color.FromArgb((byte)Prozrachnost2, (byte)(SmenaSvetRed * KoefSveta2), (byte)(SmenaSvetGreen * KoefSveta2), (byte)(SmenaSvetBlue * KoefSveta2)));
                                    Grafik.Children.Add(border3);
                                    //Вывод времени завершения
                                    napis2 = new TextBlock();
                                    napis2.Text = SmenaNachalo.ToString("t", myDTFI);
                                    napis2.FontSize = 16;
                                    napis2.TextAlignment = TextAlignment.Center;
                                    //Рисуем .Length смены для разных вариантов галочек на закрывашки
                                    napis2.Margin = new Thickness((int)Math.Ceiling(x3.TotalMinutes * ra) - 20, Visota, 0, 0);
                                    
                                    Grafik.Children.Add(napis2);
                                }
                            }
                            //Сбрасываем все значения
                            Obnulenie();
                        }
                        // The date advances whether or not the query found a record.
                        VremiaGrafik1 = VremiaGrafik1.AddDays(1);
                    }
                    //Рисуем линию разделяющую строки
                    rectline = new Border();
                    // An outline drawn over the row's bar area separates it from the next team.
                    rectline.Height = VisotaStrokSravnenie;
                    rectline.Width = Grafik.Width;
                    rectline.HorizontalAlignment = HorizontalAlignment.Left;
                    rectline.VerticalAlignment = VerticalAlignment.Top;
                    rectline.Margin = new Thickness(0, Visota, 0, 0);
                    rectline.BorderThickness = new Thickness(1);//Толщина границы прямоуг.
                      if (WhiteTheme == false)                                      
                        rectline.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                        else rectline.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));//Для светлой темы
                   
                    Grafik.Children.Add(rectline);
                }
                //Рисуем черточку текущего времени
                Rectangle line2;
                // Minutes since today's midnight; at 12:00 this gives 720, which maps to x = 192.
                double tektsutki = (DateTime.Now - DateTime.Parse("12:00 AM")).TotalMinutes;
                //Выводим линию текущего времени только если выбран день сегодня
                seichas = DateTime.Now;
                // The marker is shown only when the chosen date is today, since tektsutki always
                // refers to today.
                if (datePicker2.Value.Value.Date == DateTime.Now.Date)
                {
                    line2 = new Rectangle();
                    // The line starts at y = 30. When BrigadaNazvanie.Length equals the team
                    // count, it ends 2 pixels below the last row's bottom, at (row height + 20) *
                    // n + 10.
                    line2.Height = (VisotaStrokSravnenie + 20) * BrigadaNazvanie.Length - 18;
                    line2.Width = 4;
                    line2.RadiusX = 2;
                    line2.RadiusY = 2;
                    line2.HorizontalAlignment = HorizontalAlignment.Left;
                    line2.VerticalAlignment = VerticalAlignment.Top;
                    // Minus 2 centres the 4‑pixel line on the current minute.
                    line2.Margin = new Thickness((int)Math.Ceiling(tektsutki * ra) - 2, 30, 0, 0);
                    //Рисуем цвет для прямоугольника
                    line2.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 255, 0));//Зеленый
                    Grafik.Children.Add(line2);
                    TextBlock tt = new TextBlock();
                    tt.Text = seichas.ToString("t", myDTFI);
                    tt.FontSize = 20;

                    // The label sits under the last row. For example, at 00:10 the marker x is 3;
                    // with a 40‑pixel label, 3 <= 20, so the label is pinned at x = 0.
                    tt.TextAlignment = TextAlignment.Center;

                    // This keeps the time label inside the 384-pixel width. It is centred on the
                    // marker when there is room, and otherwise pinned to the left or right edge.
                    // The phone's TextBlock measures its text as soon as Text and FontSize are
                    // set, so ActualWidth already holds the label's width here.
                    if (((int)Math.Ceiling(tektsutki * ra) > tt.ActualWidth / 2) && (Grafik.Width - (int)Math.Ceiling(tektsutki * ra) > tt.ActualWidth / 2))
                        tt.Margin = new Thickness((int)Math.Ceiling(tektsutki * ra) - tt.ActualWidth / 2, (VisotaStrokSravnenie + 20) * BrigadaNazvanie.Length + 36 - 20, 0, 0);
                    else if ((int)Math.Ceiling(tektsutki * ra) <= tt.ActualWidth / 2)
                        tt.Margin = new Thickness(0, (VisotaStrokSravnenie + 20) * BrigadaNazvanie.Length + 36 - 20, 0, 0);
                    else if (Grafik.Width - (int)Math.Ceiling(tektsutki * ra) <= tt.ActualWidth / 2)
                        tt.Margin = new Thickness(Grafik.Width - tt.ActualWidth, (VisotaStrokSravnenie + 20) * BrigadaNazvanie.Length + 36 - 20, 0, 0);

                    // At 23:55 the marker x is 383; with the same label, 384 - 383 <= 20, so the
                    // label starts at 344.
                    Grafik.Children.Add(tt);
                }
            }
        }
    }
}
