/*
 * Lets the user build a shift template as a grid of days (listPicker5, 1 to 50) by brigades
 * (listPicker2, 1 to 5), where each cell holds a shift number from 0 up to the shift count chosen
 * in listPicker3, and saves it into Shabloni.Xml in isolated storage. Changing the type, brigade
 * count or day count reallocates ShablonMassiv as a zeroed array and resets the cursor (x, y) to
 * (1, 1). VivodShablona then redraws the canvas around the cursor. The arrow buttons move the
 * cursor, and listPicker4 writes the chosen value into the cell under it. Dobabit checks the name,
 * flattens the grid into a digit string, appends a new Shablon element and rewrites the file.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Threading;
using System.Xml.Linq;
using System.IO;
using System.IO.IsolatedStorage;

namespace Сменщик
{
    public partial class NewShabloni : PhoneApplicationPage
    {
        /// <summary>
        /// Side length in pixels of one grid cell. It sets the row height, the column width and the
        /// canvas height in VivodShablona.
        /// </summary>
        int VisotaStrokGrafik = 39;

        const string
            ShabloniFailName = "Shabloni.Xml";

        /// <summary>
        /// XML document loaded in Dobabit and kept so that NoviiShablon can append to it before it
        /// is saved back.
        /// </summary>
        XDocument ShabloniFail;
        XElement newShablon;
        AppSettings settings = new AppSettings();
        /// <summary>
        /// Read from the platform theme resources. It is Visible under the dark theme, and the
        /// constructor uses it to choose the background and button images.
        /// </summary>
        System.Windows.Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];
        /// <summary>
        /// Grid indexed [day - 1, brigade - 1]. Each value is a shift number, with 0 meaning no
        /// shift.
        /// </summary>
        int[,] ShablonMassiv;
        /// <summary>
        /// One-based cursor: x is the day column and y is the brigade row. The arrow buttons change
        /// them, and the enabling logic in VivodShablona keeps x within 1..days and y within
        /// 1..brigades.
        /// </summary>
        int x = 1, y = 1;

        public NewShabloni()
        {
            InitializeComponent();

            // The dark theme takes its background from the user setting. The light theme clears
            // the background image and gives the four arrow buttons their black variants.
            if (darkBackgroundVisibility == Visibility.Visible)
            {
                ImageBrush myBrush = new ImageBrush();
                myBrush.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                myBrush.Stretch = Stretch.None;
                LayoutRoot.Background = myBrush;
            }
            else
            {
                ImageBrush myBrush = new ImageBrush();
                myBrush.ImageSource = new BitmapImage(new Uri(@"", UriKind.Relative));
                myBrush.Stretch = Stretch.None;
                LayoutRoot.Background = myBrush;

                ImageBrush myBrush2 = new ImageBrush();
                myBrush2.ImageSource = new BitmapImage(new Uri(@"/Images/black/Vverh.png", UriKind.Relative));
                button5.Background = myBrush2;

                ImageBrush myBrush3 = new ImageBrush();
                myBrush3.ImageSource = new BitmapImage(new Uri(@"/Images/black/Nazad.png", UriKind.Relative));
                button6.Background = myBrush3;

                ImageBrush myBrush4 = new ImageBrush();
                myBrush4.ImageSource = new BitmapImage(new Uri(@"/Images/black/Vpered.png", UriKind.Relative));
                button3.Background = myBrush4;

                ImageBrush myBrush5 = new ImageBrush();
                myBrush5.ImageSource = new BitmapImage(new Uri(@"/Images/black/Vniz.png", UriKind.Relative));
                button4.Background = myBrush5;
            }

            // Builds the application bar in code. The first button saves the template through
            // Dobabit and the second opens help through Spravka.
            ApplicationBar = new ApplicationBar();
            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = true;
            ApplicationBar.Opacity = settings.AppBarOpacitySetting;

            ApplicationBarIconButton newButton6 = new ApplicationBarIconButton(new Uri("/Images/Sochranit.png", UriKind.Relative));
            newButton6.Text = AppResources.добавить;
            newButton6.Click += new EventHandler(Dobabit);

            ApplicationBarIconButton newButton5 = new ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            newButton5.Text = AppResources.справка;
            newButton5.Click += new EventHandler(Spravka);

            ApplicationBar.Buttons.Add(newButton6);
            ApplicationBar.Buttons.Add(newButton5);

            // The index of these three type entries is what Dobabit turns into the type code and
            // VivodShablona uses to choose the header label.
            listPicker1.Items.Add(AppResources.скользящий);
            listPicker1.Items.Add(AppResources.сменный);
            listPicker1.Items.Add(AppResources.недельный);
            // The brigade and shift pickers hold the integers 1 to 5 and the day picker holds 1 to
            // 50. The handlers cast SelectedItem straight to int, so the items must stay boxed
            // ints.
            for (int i = 1; i <= 5; i++)
            {
                listPicker2.Items.Add(i);
            }
            for (int i = 1; i <= 5; i++)
            {
                listPicker3.Items.Add(i);
            }
            for (int i = 1; i <= 50; i++)
            {
                listPicker5.Items.Add(i);
            }

        }
        private void Dobabit(object sender, EventArgs e)
        {
            string
                d, d2 = "", d3 = "";

            // An empty name stops the save before the file is touched.
            if (textBox1.Text == "")
            {
                MessageBox.Show(AppResources.Введите_название_шаблона, AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }

            // Flattens the grid day by day, with all brigades of one day in order. For example, 2
            // days and 2 brigades holding [[1,0],[2,1]] give "1021". Each value is at most 5, so
            // every cell is one character.
            for (int i = 1; i <= (int)listPicker5.SelectedItem; i++)
            {
                for (int j = 1; j <= (int)listPicker2.SelectedItem; j++)
                {
                    d2 += ShablonMassiv[i - 1, j - 1].ToString();
                }
            }

            // The type code comes from the picker index: 0 gives "P", 1 gives "N" and 2 gives
            // "PN".
            if (listPicker1.SelectedIndex == 0)
            {
                d3 = "P";
            }
            else if (listPicker1.SelectedIndex == 1)
            {
                d3 = "N";
            }
            else if (listPicker1.SelectedIndex == 2)
            {
                d3 = "PN";
            }

            using (IsolatedStorageFile BD = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Open does not create the file, so Shabloni.Xml must already exist with
                // a Shabloni root element.
                IsolatedStorageFileStream ShablonsFailFile = BD.OpenFile(ShabloniFailName, FileMode.Open, FileAccess.Read);
                ShabloniFail = XDocument.Load(ShablonsFailFile);

                var myShablons = from c in ShabloniFail.Element("Shabloni").Elements("Shablon").Elements("ShablonNazvanie")
                                 select c;
                // A template whose ShablonNazvanie equals the entered text exactly is treated as a
                // duplicate. The comparison is ordinal and case-sensitive, and the stream is
                // disposed before returning.
                foreach (XElement item in myShablons)
                {
                    d = (string)item;
                    if (d == textBox1.Text)
                    {
                        MessageBox.Show(AppResources.Шаблон_с_таким_именем_уже_существует, AppResources.Ошибка, MessageBoxButton.OK);
                        ShablonsFailFile.Dispose();
                        return;
                    }
                }

                // The new template number is the count of existing ShablonNomer elements. With
                // three templates stored, the new one gets "3".
                var myShablons2 = from c in ShabloniFail.Element("Shabloni").Elements("Shablon").Elements("ShablonNomer")
                                  select c;
                d = myShablons2.Count().ToString();
                ShablonsFailFile.Dispose();
            }

            // The name is passed both as the name and as the description. This must run after the
            // load above, because it appends to the ShabloniFail instance in memory.
            NoviiShablon(
                d,
                textBox1.Text,
                textBox1.Text,
                listPicker5.SelectedItem.ToString(),
                listPicker2.SelectedItem.ToString(),
                listPicker3.SelectedItem.ToString(),
                d3,
                d2
                );

            using (IsolatedStorageFile BD = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Create truncates the file, so the whole document, including the new
                // element, is written again.
                IsolatedStorageFileStream ShablonsFailFile = BD.OpenFile(ShabloniFailName, FileMode.Create, FileAccess.Write);
                ShabloniFail.Save(ShablonsFailFile);
                ShablonsFailFile.Dispose();
            }

            NavigationService.GoBack();
        }

        private void NoviiShablon(
            string ShablonNomer,
            string ShablonNazvanie,
            string ShablonOpisanie,
            string ShablonKolDnei,
            string ShablonKolBrigad,
            string ShablonKolSmen,
            string ShablonTip,
            string ShablonMassiv
            )
        {
            // Builds one Shablon element in a fixed child order and adds it under the root. The
            // leading XML comment records the creation time as text. All values arrive as strings.
            newShablon = new XElement("Shablon", new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                new XElement("ShablonNomer", ShablonNomer),
                new XElement("ShablonNazvanie", ShablonNazvanie),
                new XElement("ShablonOpisanie", ShablonOpisanie),
                new XElement("ShablonKolDnei", ShablonKolDnei),
                new XElement("ShablonKolBrigad", ShablonKolBrigad),
                new XElement("ShablonKolSmen", ShablonKolSmen),
                new XElement("ShablonTip", ShablonTip),
                new XElement("ShablonMassiv", ShablonMassiv));
            ShabloniFail.Element("Shabloni").Add(newShablon);
        }

        private void Spravka(object sender, EventArgs e)
        {
            // The name query parameter tells the help page which topic to show.
            NavigationService.Navigate(new Uri("/Spravka.xaml?name=NewShabloni", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Drawing reads the fields x and y. Each caller passes those same values.
        /// </summary>
        private void VivodShablona(int xx, int yy)
        {
            // Each arrow is disabled at its edge of the grid, so a click can never move the cursor
            // outside the array bounds used below.
            if (x == 1)
            {
                button6.IsEnabled = false;
            }
            else
            {
                button6.IsEnabled = true;
            }

            if (x == (int)listPicker5.SelectedItem)
            {
                button3.IsEnabled = false;
            }
            else
            {
                button3.IsEnabled = true;
            }

            if (y == 1)
            {
                button5.IsEnabled = false;
            }
            else
            {
                button5.IsEnabled = true;
            }

            if (y == (int)listPicker2.SelectedItem)
            {
                button4.IsEnabled = false;
            }
            else
            {
                button4.IsEnabled = true;
            }


            // Redraws everything from scratch. The canvas is one row taller than the brigade count
            // to fit the day-number header row. For example, 3 brigades give 4 × 39 = 156 pixels.
            canvas1.Children.Clear();
            canvas1.Height = ((int)listPicker2.SelectedItem + 1) * VisotaStrokGrafik;
            int
                xn = 1, xk = 1;


            // Left label column, three cells wide (117 pixels). The top row reads weeks for the
            // weekly type (index 2) and days otherwise. Each following row shows the brigade
            // number.
            for (int i = 1; i <= (int)listPicker2.SelectedItem + 1; i++)
            {
                Rectangle myrect = new Rectangle();
                myrect.Height = VisotaStrokGrafik;
                myrect.Width = VisotaStrokGrafik * 3;
                myrect.RadiusX = 5;
                myrect.RadiusY = 5;
                myrect.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                myrect.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                myrect.Fill = new SolidColorBrush(Color.FromArgb(255, 100, 100, 100));
                myrect.Margin = new Thickness(0, (i - 1) * VisotaStrokGrafik, 0, 0);
                myrect.Stroke = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                myrect.StrokeThickness = 1;
                canvas1.Children.Add(myrect);

                TextBlock myTextBlock = new TextBlock();
                myTextBlock.Width = VisotaStrokGrafik * 3;
                if (i == 1)
                {
                    if (listPicker1.SelectedIndex == 2)
                    {
                        myTextBlock.Text = AppResources.Недели;
                    }
                    else
                    {
                        myTextBlock.Text = AppResources.Сутки;
                    }
                    myTextBlock.FontSize = 20;
                }
                else
                {
                    myTextBlock.Text = AppResources.бригада_номер + " " + (i - 1).ToString();
                    myTextBlock.FontSize = 18;
                }
                myTextBlock.Margin = new Thickness(0, (i - 1) * VisotaStrokGrafik, 0, 0);
                myTextBlock.Height = VisotaStrokGrafik;
                myTextBlock.TextAlignment = System.Windows.TextAlignment.Center;
                canvas1.Children.Add(myTextBlock);
            }

            // Chooses a window of at most seven day columns that starts three days before the
            // cursor. For example, x = 10 with 12 days gives xn = 7 and xk = min(13, 12) = 12. x =
            // 2 gives columns 1 to 7.
            if (x <= 3)
            {
                xn = 1;
            }
            else
            {
                xn = x - 3;
            }
            if (xn + 6 <= (int)listPicker5.SelectedItem)
            {
                xk = xn + 6;
            }
            else
            {
                xk = (int)listPicker5.SelectedItem;
            }

            // Each day column is offset by three cells so that the window's first column sits
            // right after the label column.
            for (int i = xn; i <= xk; i++)
            {
                for (int j = 1; j <= (int)listPicker2.SelectedItem + 1; j++)
                {
                    Rectangle myrect = new Rectangle();
                    myrect.Height = VisotaStrokGrafik;
                    myrect.Width = VisotaStrokGrafik;
                    myrect.RadiusX = 5;
                    myrect.RadiusY = 5;
                    myrect.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    myrect.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    myrect.Margin = new Thickness((i - xn + 3) * VisotaStrokGrafik, (j - 1) * VisotaStrokGrafik, 0, 0);
                    myrect.Stroke = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                    myrect.StrokeThickness = 1;
                    // Row j = 1 shows the day number in grey. Rows j ≥ 2 are brigade j - 1, stored
                    // at array index j - 2, and are coloured by shift value 0 to 5.
                    if (j == 1)
                    {
                        myrect.Fill = new SolidColorBrush(Color.FromArgb(255, 100, 100, 100));
                    }
                    if (j != 1)
                    {
                        if (ShablonMassiv[i - 1, j - 2] == 0)
                        {
                            myrect.Fill = new SolidColorBrush(Color.FromArgb(255, 100, 100, 100));
                        }
                        else if (ShablonMassiv[i - 1, j - 2] == 1)
                        {
                            myrect.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 0, 0));
                        }
                        else if (ShablonMassiv[i - 1, j - 2] == 2)
                        {
                            myrect.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 200, 0));
                        }
                        else if (ShablonMassiv[i - 1, j - 2] == 3)
                        {
                            myrect.Fill = new SolidColorBrush(Color.FromArgb(255, 0, 0, 200));
                        }
                        else if (ShablonMassiv[i - 1, j - 2] == 4)
                        {
                            myrect.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 0, 200));
                        }
                        else if (ShablonMassiv[i - 1, j - 2] == 5)
                        {
                            myrect.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 0));
                        }

                        // The cell under the cursor gets a thick cyan border, and listPicker4 is
                        // set to its value so that the picker shows what that cell holds.
                        if (i == x & j == y + 1)
                        {
                            myrect.Stroke = new SolidColorBrush(Color.FromArgb(255, 0, 200, 200));
                            myrect.StrokeThickness = 5;

                            listPicker4.SelectedIndex = ShablonMassiv[i - 1, j - 2];
                        }
                    }
                    canvas1.Children.Add(myrect);

                    TextBlock myTextBlock = new TextBlock();
                    myTextBlock.Width = VisotaStrokGrafik;
                    if (j == 1)
                    {
                        myTextBlock.Text = i.ToString();
                        myTextBlock.FontSize = 20;
                    }
                    else
                    {
                        myTextBlock.Text = ShablonMassiv[i - 1, j - 2].ToString();
                        myTextBlock.FontSize = 18;
                    }
                    myTextBlock.Margin = new Thickness((i - xn + 3) * VisotaStrokGrafik, (j - 1) * VisotaStrokGrafik, 0, 0);
                    myTextBlock.Height = VisotaStrokGrafik;
                    myTextBlock.TextAlignment = System.Windows.TextAlignment.Center;
                    canvas1.Children.Add(myTextBlock);
                }
            }

        }

        private void listPicker1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listPicker2.SelectedIndex != -1 & listPicker5.SelectedIndex != -1)
            {
                // Any change of type, brigades or days discards the grid. Because listPicker2
                // lists 1 to 5, SelectedIndex + 1 equals the brigade count.
                ShablonMassiv = new int[(int)listPicker5.SelectedItem, listPicker2.SelectedIndex + 1];
                x = 1;
                y = 1;
                VivodShablona(x, y);
            }
        }

        private void listPicker2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listPicker2.SelectedIndex != -1 & listPicker5.SelectedIndex != -1)
            {
                ShablonMassiv = new int[(int)listPicker5.SelectedItem, listPicker2.SelectedIndex + 1];
                x = 1;
                y = 1;
                VivodShablona(x, y);
            }
        }

        private void listPicker3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The shift choices run from 0 to the shift count. 0 means no shift, so three shifts
            // give the items 0,1,2,3. Cells above a lowered count go back to 0.
            for (int i = 0; ShablonMassiv != null && i < ShablonMassiv.GetLength(0); i++)
                for (int j = 0; j < ShablonMassiv.GetLength(1); j++)
                    if (ShablonMassiv[i, j] > (int)listPicker3.SelectedItem) ShablonMassiv[i, j] = 0;
            // Rebuilds the value choices for listPicker4 so that they match the new shift count.
            listPicker4.Items.Clear();
            for (int i = 0; i <= (int)listPicker3.SelectedItem; i++)
            {
                listPicker4.Items.Add(i);
            }
        }

        /// <summary>
        /// The four arrows move the cursor by one step and redraw: button5 moves up a brigade,
        /// button4 moves down a brigade, button6 moves back a day and button3 moves forward a day.
        /// </summary>
        private void button5_Click(object sender, RoutedEventArgs e)
        {
            y--;
            VivodShablona(x, y);
        }

        private void button6_Click(object sender, RoutedEventArgs e)
        {
            x--;
            VivodShablona(x, y);
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            x++;
            VivodShablona(x, y);
        }

        private void button4_Click(object sender, RoutedEventArgs e)
        {
            y++;
            VivodShablona(x, y);
        }

        private void listPicker4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the event when no day count or no value is selected. Otherwise it stores the
            // picked value in the cell under the cursor and redraws to show it.
            if (listPicker5.SelectedIndex != -1 & listPicker4.SelectedIndex != -1)
            {
                ShablonMassiv[x - 1, y - 1] = (int)listPicker4.SelectedItem;
                VivodShablona(x, y);
            }
        }

        private void listPicker5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same reset as for the type and brigade pickers: a new zeroed grid sized days ×
            // brigades and the cursor back at the first cell.
            if (listPicker2.SelectedIndex != -1 & listPicker5.SelectedIndex != -1)
            {
                ShablonMassiv = new int[(int)listPicker5.SelectedItem, listPicker2.SelectedIndex + 1];
                x = 1;
                y = 1;
                VivodShablona(x, y);
            }
        }

    }
}
