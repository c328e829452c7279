/*
 * Shows the entries stored in Smenschiki.Xml in isolated storage for one co-worker chosen in a
 * picker, keeping only those whose PerevodGrafikNazvanie is one of three fixed names, and lets the
 * user add, edit or delete them. The constructor fills the picker with every SmenschikNazvanie,
 * sets the background by theme and builds the application bar, and a change of the picker's
 * selection rebuilds the list. The list and the PerevodVremiaSozdania array are filled in the same
 * order, so a list index picks the creation time that identifies an entry. Adding and editing
 * happen on other pages and the list is reread on return, while after a delete the co-worker's
 * name is handed to MainPage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.Globalization;
using System.Windows.Media;
using System.Linq;
using System.Collections.Generic;

namespace Сменщик
{
    public partial class Vihodnie : PhoneApplicationPage
    {
        /// <summary>
        /// Culture of the device, used only for dates shown to the user.
        /// </summary>
        private DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
        /// <summary>
        /// Fixed en-US format, used wherever a date must match text in the file or travel in a
        /// query string, so those values do not change with the device culture.
        /// </summary>
        private DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
        AppSettings settings = new AppSettings();
        /// <summary>
        /// Last copy of the file that was loaded; Udalit removes entries from this copy and then
        /// saves it back.
        /// </summary>
        private XDocument SmenschikiFail;
        /// <summary>
        /// Holds a navigation address in Dobabit and Izmenit, or a co-worker name taken from the
        /// query string in OnNavigatedTo.
        /// </summary>
        private string ViborVichodnoi;
        /// <summary>
        /// Creation times of the listed entries, newest first, one per listBox1 item at the same
        /// index; for example, with three entries the list's third item maps to element 2.
        /// </summary>
        private DateTime[] PerevodVremiaSozdania;

        /// <summary>
        /// Visible when the phone uses the dark theme; read once, when the page object is created.
        /// </summary>
        System.Windows.Visibility darkBackgroundVisibility = (System.Windows.Visibility)
       System.Windows.Application.Current.Resources["PhoneDarkThemeVisibility"];

        public Vihodnie()
        {
            InitializeComponent();
            // The picker is filled first so the Loaded handler can tell whether any co-worker
            // exists.
            ZagruzkalistPicker1();

            // In the dark theme the image path comes from settings.FonSetting, while in the light
            // theme the brush is given an empty relative Uri.
            if (darkBackgroundVisibility == System.Windows.Visibility.Visible)
            {
                ImageBrush myBrush = new ImageBrush();

                myBrush.ImageSource =
                    new System.Windows.Media.Imaging.BitmapImage(
                        new Uri(settings.FonSetting, UriKind.Relative));
                // Stretch.None draws the image at its own size rather than scaling it to the page.
                myBrush.Stretch = System.Windows.Media.Stretch.None;

                LayoutRoot.Background = myBrush;
            }
            else
            {
                ImageBrush myBrush = new ImageBrush();

                myBrush.ImageSource =
                new System.Windows.Media.Imaging.BitmapImage(
                    new Uri("", UriKind.Relative));
                myBrush.Stretch = System.Windows.Media.Stretch.None;

                LayoutRoot.Background = myBrush;
            }

            ApplicationBar = new ApplicationBar();
            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = true;
            // Opacity is taken from the user's settings rather than fixed here.
            ApplicationBar.Opacity = settings.AppBarOpacitySetting;

            ApplicationBarIconButton appBarButton = new ApplicationBarIconButton(new Uri("/Images/Dobabit.png", UriKind.Relative));
            appBarButton.Text = AppResources.добавить;
            appBarButton.Click += new EventHandler(Dobabit);

            ApplicationBarIconButton appBarButton1 = new ApplicationBarIconButton(new Uri("/Images/Izmenit.png", UriKind.Relative));
            appBarButton1.Text = AppResources.изменить;
            appBarButton1.Click += new EventHandler(Izmenit);

            ApplicationBarIconButton appBarButton2 = new ApplicationBarIconButton(new Uri("/Images/Udalit.png", UriKind.Relative));
            appBarButton2.Text = AppResources.удалить;
            appBarButton2.Click += new EventHandler(Udalit);

            ApplicationBarIconButton appBarButton3 = new ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            appBarButton3.Text = AppResources.справка;
            appBarButton3.Click += new EventHandler(Spravka);
            // Buttons appear in the order they are added: add, edit, delete, help.
            ApplicationBar.Buttons.Add(appBarButton);
            ApplicationBar.Buttons.Add(appBarButton1);
            ApplicationBar.Buttons.Add(appBarButton2);
            ApplicationBar.Buttons.Add(appBarButton3);
        }

        /// <summary>
        /// Stays null unless Udalit saved a change while this page instance was open.
        /// </summary>
        public string VihodnielistPickerObnovlenie2
        { get; set; }

        private void Dobabit(object sender, EventArgs e)
        {
            // With a co-worker chosen, the add page is told which one; with none, it opens without
            // a name.
            if (listPicker1.SelectedIndex != -1)
            {
                // Escaping keeps a name that contains spaces or an ampersand as a single query
                // value.
                ViborVichodnoi = "/Vihodnie/NewVihodnoi.xaml?name=" + Uri.EscapeDataString(listPicker1.SelectedItem.ToString());
            }
            else
            {
                ViborVichodnoi = "/Vihodnie/NewVihodnoi.xaml";
            }
            this.NavigationService.Navigate(new Uri(ViborVichodnoi, UriKind.RelativeOrAbsolute));
        }

        private void Izmenit(object sender, EventArgs e)
        {
            // Editing needs an entry chosen in the list, not only a co-worker in the picker.
            if (listBox1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.Выберите_выходной + "!");
            }
            else
            {
                // The entry is identified by co-worker name plus creation time in en-US form, the
                // same text form Udalit compares against the file.
                ViborVichodnoi = "/Vihodnie/EditVihodnoi.xaml?smenschik=" + Uri.EscapeDataString(listPicker1.SelectedItem.ToString()) + "&vihodnoi=" + PerevodVremiaSozdania[listBox1.SelectedIndex].ToString(my_en_US);
                this.NavigationService.Navigate(new Uri(ViborVichodnoi, UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Deletes the selected co-worker's Perevod elements whose creation time matches the
        /// selected entry's creation time, then rewrites the whole file.
        /// </summary>
        private void Udalit(object sender, EventArgs e)
        {
            // As with editing, nothing is deleted without a chosen entry, and the user must
            // confirm with OK.
            if (listBox1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.Выберите_выходной + "!");
            }
            else
            {
                //delete
                MessageBoxResult Uteri = MessageBox.Show(AppResources.Удалить_выходной + " - " + PerevodVremiaSozdania[listBox1.SelectedIndex].ToString("dd MMMM yyyy HH:mm", myDTFI) + ".", AppResources.Подтвердите, MessageBoxButton.OKCancel);
                if (Uteri == MessageBoxResult.OK)
                {
                    using (var fileStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        using (IsolatedStorageFileStream file = fileStorage.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read))
                        {
                            // The file is read again rather than reusing the copy loaded for the
                            // list, so the edit starts from what is currently stored.
                            SmenschikiFail = XDocument.Load(file);
                            // Walks from each PerevodVremiaSozdania element up three levels to its
                            // Smenschik, so only entries of the chosen co-worker whose stored text
                            // equals the en-US creation time match; c.Parent is the Perevod
                            // element returned.
                            var MoeDelete = from c in SmenschikiFail.Descendants("Perevod").Elements("PerevodVremiaSozdania")
                                            where c.Value == PerevodVremiaSozdania[listBox1.SelectedIndex].ToString(my_en_US)
                                            where c.Parent.Parent.Parent.Element("SmenschikNazvanie").Value == listPicker1.SelectedItem.ToString()
                                            select c.Parent;
                            // Removes every match, so two entries of that co-worker with the same
                            // creation time are both deleted.
                            MoeDelete.Remove();
                            file.Dispose();
                        }
                    }

                    using (var fileStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // FileMode.Create truncates the file before the whole edited document is
                        // written; the read stream above is already closed by then.
                        using (IsolatedStorageFileStream file = fileStorage.OpenFile("Smenschiki.Xml", FileMode.Create, FileAccess.Write))
                        {
                            SmenschikiFail.Save(file);
                            file.Dispose();
                            // Records which co-worker was changed. OnNavigatedFrom hands this name
                            // to MainPage.
                            VihodnielistPickerObnovlenie2 = listPicker1.SelectedItem.ToString();
                        }
                    }
                    // Rebuilds the list from the saved file so the list and the index array match
                    // again.
                    ZagruzkaListBox1();
                }
            }
        }

        private void Spravka(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Spravka.xaml?name=Vihodnie", UriKind.RelativeOrAbsolute));
        }
        //------------------------------------------------------
        //переход между страницами
        protected override void OnNavigatedTo(NavigationEventArgs args)
        {
            // A name passed in the query string becomes the co-worker to select. The selection is
            // applied only if the picker already has a selection, and only on the way in: on a
            // return the picker keeps the co-worker the user picked here, and ViborVichodnoi may
            // then hold the address of the page that was opened.
            System.Collections.Generic.IDictionary<string, string> QueryString = NavigationContext.QueryString;
            if (QueryString.ContainsKey("name"))
            {
                // A name in the query string replaces whatever ViborVichodnoi held.
                ViborVichodnoi = NavigationContext.QueryString["name"];
            }
            // The picker is changed only when it already has a selection and the page is entered
            // going forward, so on a return the user's earlier choice stays.
            if (listPicker1.SelectedIndex != -1 && args.NavigationMode != NavigationMode.Back)
            {
                listPicker1.SelectedItem = ViborVichodnoi;
            }
            // On a return from the add or edit page the entries are read again, since that page
            // may have changed the file.
            if (args.NavigationMode == NavigationMode.Back)
            {
                ZagruzkaListBox1();
            }
            base.OnNavigatedTo(args);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs args)
        {
            // Only MainPage receives the changed co-worker's name; navigating to any other page
            // passes nothing.
            if (args.Content is MainPage)
            {
                (args.Content as MainPage).SmenschikilistPickerObnovlenie = VihodnielistPickerObnovlenie2;
            }
            base.OnNavigatedFrom(args);
        }

        //ничего не осталось - возврат назад
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // With no co-workers in the file there is nothing to show, so the user is told and
            // sent back.
            if (listPicker1.Items.Count() == 0)
            {
                MessageBox.Show(AppResources.У_вас_нет_сменщиков, AppResources.Ошибка, MessageBoxButton.OK);
                this.NavigationService.GoBack();
            }
        }

        private void listPicker1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each new selection rebuilds the list for that co-worker.
            ZagruzkaListBox1();
        }

        //подгрузка бригад, повторы не надо убирать
        private void ZagruzkalistPicker1()
        {
            // Cleared first so a repeated call does not add the names twice.
            listPicker1.Items.Clear();
            using (var fileStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream file = fileStorage.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read))
                {
                    // Expects a Smenschiki root whose Smenschik children each hold a
                    // SmenschikNazvanie.
                    SmenschikiFail = XDocument.Load(file);
                    var FileString =
                        from c in SmenschikiFail.Element("Smenschiki").Elements("Smenschik").Elements("SmenschikNazvanie")
                        select c;
                    // An empty file leaves the picker empty; the using blocks still close the
                    // stream on this early return.
                    if (FileString.Count() == 0)
                    {
                        return;
                    }
                    foreach (XElement c in FileString)
                    {
                        // Each name is added as plain text, and the other handlers read it back
                        // with ToString.
                        listPicker1.Items.Add((string)c);
                    }
                    file.Dispose();
                }
            }
        }

        //подгрузка графиков
        private void ZagruzkaListBox1()
        {
            // Without a chosen co-worker the list and the array are left as they are.
            if (listPicker1.SelectedIndex != -1)
            {
                //Отгул-Больничный-Отпуск
                listBox1.Items.Clear();
                using (var fileStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream file = fileStorage.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read))
                    {
                        // The file is read fresh on every call, so changes saved by other pages
                        // appear here.
                        SmenschikiFail = XDocument.Load(file);

                        // Selects the chosen co-worker's Perevod entries with one of the three
                        // names, newest creation time first; this order is what keeps list indexes
                        // and array indexes aligned.
                        var FileString =
                            from response in SmenschikiFail.Descendants("Perevod")
                            where response.Parent.Parent.Element("SmenschikNazvanie").Value == listPicker1.SelectedItem.ToString()
                            where ((response.Element("PerevodGrafikNazvanie").Value == "Отгул") || 
                            (response.Element("PerevodGrafikNazvanie").Value == "Больничный") || 
                            (response.Element("PerevodGrafikNazvanie").Value == "Отпуск"))
                            orderby (DateTime)response.Element("PerevodVremiaSozdania") descending
                            select new
                            {
                                ZaprosVremiaSozdania = response.Element("PerevodVremiaSozdania"),
                                ZaprosVremiaNachalo = response.Element("PerevodVremiaNachalo"),
                                ZaprosVremiaKonets = response.Element("PerevodVremiaKonets"),
                                ZaprosGrafikNazvanie = response.Element("PerevodGrafikNazvanie"),
                                ZaprosSmenschikBrigada = response.Element("SmenschikBrigada")
                            };

                        // The query is evaluated again by Count and by the loop, each time over
                        // the same loaded document.
                        if (FileString.Count() != 0)
                        {
                            // Sized to the number of matches so every list item has a creation
                            // time at the same index.
                            PerevodVremiaSozdania = new DateTime[FileString.Count()];
                            int schetOl = 0;
                            foreach (var c in FileString)
                            {
                                PerevodVremiaSozdania[schetOl] = (DateTime)c.ZaprosVremiaSozdania;
                                ListBoxItem lbi = new ListBoxItem();


                                StackPanel mainSpanel = new StackPanel();

                                TextBlock t1 = new TextBlock();
                                // Creation time shown to the minute in the device culture.
                                t1.Text = AppResources.Создан+" : " + ((DateTime)(c.ZaprosVremiaSozdania)).ToString("dd MMMM yyyy HH:mm", myDTFI);
                                t1.Margin = new Thickness(0, 0, 0, 0);
                                t1.FontSize = 20;
                                t1.TextWrapping = TextWrapping.Wrap;
                                t1.Opacity = 0.5;
                                mainSpanel.Children.Add(t1);

                                TextBlock t2 = new TextBlock();
                                t2.Text = c.ZaprosGrafikNazvanie.Value; 
                                t2.Margin = new Thickness(0, 0, 0, 0);
                                t2.FontSize = 28;
                                t2.TextWrapping = TextWrapping.Wrap;
                                mainSpanel.Children.Add(t2);
                                //мы не смогли заставить год заработать в обычных настройках...
                                TextBlock t3 = new TextBlock();
                                // The end date is compared to DateTime.MaxValue written in en-US
                                // form to the second; an entry ending there is shown with the
                                // Неограничено resource text in place of an end date.
                                if (((DateTime)(c.ZaprosVremiaKonets)).ToString(my_en_US) != "12/31/9999 11:59:59 PM")
                                {
                                    t3.Text = ((DateTime)(c.ZaprosVremiaNachalo)).ToString("dd MMMM yyyy", myDTFI) + " - " + ((DateTime)(c.ZaprosVremiaKonets)).ToString("dd MMMM yyyy", myDTFI);
                                }
                                else
                                {
                                    t3.Text = ((DateTime)(c.ZaprosVremiaNachalo)).ToString("dd MMMM yyyy", myDTFI) + " - " + AppResources.Неограничено;
                                }
                                t3.Margin = new Thickness(0, 0, 0, 0);
                                t3.FontSize = 24;
                                t3.TextWrapping = TextWrapping.Wrap;
                                mainSpanel.Children.Add(t3);

                                //этот кусок кода для отступа
                                Border b = new Border();
                                // Empty 50-pixel border adds space between list items.
                                b.Height = 50;
                                b.Margin = new Thickness(0, 0, 0, 0);
                                mainSpanel.Children.Add(b);

                                lbi.Content = mainSpanel;
                                listBox1.Items.Add(lbi);
                                // The counter advances in step with each added item, keeping the
                                // array and the list aligned.
                                schetOl++;
                            }
                        }//if zapisi est
                            file.Dispose();
                    }
                }
            }
        }
    }
}
