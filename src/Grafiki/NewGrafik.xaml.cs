/*
 * Collects the settings for a new schedule and shows a live summary of them. The constructor
 * styles the page for the phone's dark or light theme, builds the app bar and fills the type and
 * shift-kind pickers. Choosing a type in listPicker1 clears a set of checkboxes, turns some
 * controls on or off, and reloads listPicker2 with template names read from Shabloni.Xml in
 * isolated storage that match that type's code. Picks in listPicker2 and listPicker3 redraw the
 * preview through VivodGrafika and VivodGrafikaSmeschenie, and several handlers copy their
 * control's value into a summary text block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;
using System.Globalization;

namespace Сменщик
{
    public partial class NewGrafik : PhoneApplicationPage
    {
        int ShirinaStolbsov = 25;
        int VisotaStrok = 25;
        String Nazvanie = "";
        String Opisanie = "";
        String Tip = "";
        String Massiv = "";
        int SchetchikSmen = 1;
        int SchetchikBrigad = 1;
        /// <summary>
        /// Formatting data for the phone's current culture, used to write the start date in the
        /// summary.
        /// </summary>
        DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
        AppSettings settings = new AppSettings();
        /// <summary>
        /// The platform resource PhoneDarkThemeVisibility is Visible under the dark theme, so this
        /// value picks the branch in the constructor.
        /// </summary>
        Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];

        public NewGrafik()
        {
            InitializeComponent();
            // Dark theme gets the background image named by settings.FonSetting and light-grey
            // borders on border11 through border17; light theme gets black borders.
            if (darkBackgroundVisibility == Visibility.Visible)
            {
                WhiteTheme = false;
                ImageBrush backgroundImage = new ImageBrush();
                backgroundImage.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                backgroundImage.Stretch = Stretch.None;
                LayoutRoot.Background = backgroundImage;
                border11.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                border12.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                border13.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                border14.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                border15.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                border16.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                border17.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
            }
            else
            {
                WhiteTheme = true;
                ImageBrush backgroundImage = new ImageBrush();
                backgroundImage.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                backgroundImage.Stretch = Stretch.None;
                LayoutRoot.Background = backgroundImage;
                border11.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                border12.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                border13.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                border14.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                border15.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                border16.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                border17.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
            this.DataContext = AccentColors;
            // Parsing a time alone gives today's date at 08:00, which sets the default shift start
            // time.
            timePicker1.Value = DateTime.Parse("08:00");
            // The app bar is built in code, so its opacity can come from the saved settings.
            this.ApplicationBar = new ApplicationBar();

            this.ApplicationBar.IsVisible = true;
            this.ApplicationBar.IsMenuEnabled = true;
            this.ApplicationBar.Opacity = settings.AppBarOpacitySetting;

            ApplicationBarIconButton appBarDobavit = new ApplicationBarIconButton(new Uri("/Images/Sochranit.png", UriKind.Relative));
            appBarDobavit.Text = AppResources.добавить;
            appBarDobavit.Click += new EventHandler(Dobabit);
            ApplicationBarIconButton appBarSpravka = new ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            appBarSpravka.Text = AppResources.справка;
            appBarSpravka.Click += new EventHandler(Spravka);
            this.ApplicationBar.Buttons.Add(appBarDobavit);
            this.ApplicationBar.Buttons.Add(appBarSpravka);

            // The order of these items matters: listPicker1_SelectionChanged maps index 0, 1 and 2
            // to the template codes P, N and PN.
            listPicker1.Items.Add(AppResources.скользящий);
            listPicker1.Items.Add(AppResources.сменный);
            listPicker1.Items.Add(AppResources.недельный);

            listPicker4.Items.Clear();
            listPicker4.Items.Add(AppResources.с__смена_сутки);
            listPicker4.Items.Add(AppResources.н__ночная);
            listPicker4.Items.Add(AppResources.у__утренняя);
            listPicker4.Items.Add(AppResources.д__дневная);
            listPicker4.Items.Add(AppResources.в__вечерняя);
            // This runs once at construction, so StackPanel20 starts hidden while checkBox10 is
            // unchecked.
            if (checkBox10.IsChecked == false)
            {
                StackPanel20.Visibility = Visibility.Collapsed;
            }
            // Reads Value.Value, so it expects the date picker to already hold a date.
            textBlock18.Text = datePicker1.Value.Value.ToString("dd MMMM yyyy", myDTFI);
        }
        private void listPicker1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears nine checkboxes so no choice made for the previous schedule type carries
            // over.
            checkBox11.IsChecked = false;
            checkBox14.IsChecked = false;
            checkBox17.IsChecked = false;
            checkBox20.IsChecked = false;
            checkBox23.IsChecked = false;
            checkBox26.IsChecked = false;
            checkBox29.IsChecked = false;
            checkBox32.IsChecked = false;
            checkBox35.IsChecked = false;
            // Example: picking the second item, index 1, loads only the templates whose ShablonTip
            // is N.
            if (listPicker1.SelectedIndex == 0)
            {
                ZapolnenielistPiker1("P");
                checkBox35.IsChecked = false;
                checkBox35.IsEnabled = true;
            }
            else if (listPicker1.SelectedIndex == 1)
            {
                // The shift and weekly types turn off checkBox35 and the controls after it. The
                // index 0 branch turns checkBox35 back on but not timePicker19, timePicker20,
                // checkBox36 or checkBox37.
                ZapolnenielistPiker1("N");
                checkBox35.IsChecked = false;
                checkBox35.IsEnabled = false;
                timePicker19.IsEnabled = false;
                checkBox36.IsEnabled = false;
                timePicker20.IsEnabled = false;
                checkBox37.IsEnabled = false;
            }
            else if (listPicker1.SelectedIndex == 2)
            {
                ZapolnenielistPiker1("PN");
                checkBox35.IsChecked = false;
                checkBox35.IsEnabled = false;
                timePicker19.IsEnabled = false;
                checkBox36.IsEnabled = false;
                timePicker20.IsEnabled = false;
                checkBox37.IsEnabled = false;
            }
            // Writes the chosen type name into the summary.
            textBlock12.Text = listPicker1.SelectedItem.ToString();
        }

        private void listPicker2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Redraws both the main preview and the shifted preview whenever the template changes.
            VivodGrafika();
            VivodGrafikaSmeschenie();
            // The index is -1 when the list has no selection, for example right after
            // ZapolnenielistPiker1 clears it, so no summary text is written then.
            if (listPicker2.SelectedIndex != -1)
            {
                textBlock14.Text = listPicker2.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// Refills listPicker2 with the names of the templates whose type code equals TipGrafika.
        /// </summary>
        private void ZapolnenielistPiker1(String TipGrafika)
        {
            listPicker2.Items.Clear();
            using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Open throws if Shabloni.Xml does not exist in isolated storage.
                using (var fileIso = isoFile.OpenFile("Shabloni.Xml",
                    System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    ShabloniFail = XDocument.Load(fileIso);
                    // For each Shablon, this takes its ShablonNazvanie when the sibling ShablonTip
                    // equals the code. A Shablon with no ShablonTip casts to null and never
                    // matches.
                    IEnumerable<XElement> ShabloniNazvanie = ShabloniFail.Element("Shabloni").Elements("Shablon").Elements("ShablonNazvanie").Where(c => (string)c.Parent.Element("ShablonTip") == TipGrafika);

                    foreach (XElement Shablon in ShabloniNazvanie)
                    {
                        listPicker2.Items.Add((string)Shablon);
                    }
                }
            }
            // Selecting the first name triggers listPicker2_SelectionChanged and so redraws the
            // preview. If no template matches, the list stays empty with nothing selected.
            if (listPicker2.Items.Count() != 0)
                listPicker2.SelectedIndex = 0;
        }

        private void listPicker3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the shifted preview depends on this picker, so the main preview is not redrawn.
            VivodGrafikaSmeschenie();
            if (listPicker3.SelectedIndex != -1)
            {
                textBlock16.Text = listPicker3.SelectedItem.ToString();
            }
        }

        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Copies the schedule name into the summary on every keystroke.
            textBlock10.Text = textBox1.Text;
        }

        private void datePicker1_ValueChanged(object sender, DateTimeValueChangedEventArgs e)
        {
            // Uses the same day, full month name and year format as the constructor, in the
            // current culture.
            textBlock18.Text = datePicker1.Value.Value.ToString("dd MMMM yyyy", myDTFI);
        }
    }
}
