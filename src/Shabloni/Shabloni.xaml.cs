/*
 * Shows the template names stored in Shabloni.Xml in a list box, opens a separate page to add a
 * template, and deletes the selected one after a single confirmation. Deletion loads the whole
 * document from isolated storage, removes the matching Shablon elements, saves the document back,
 * then refills the list. The list is also filled each time the page loads, and filling selects the
 * first entry so deleting works without a tap first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;
using System.Globalization;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;

namespace Сменщик
{
    public partial class Shabloni : PhoneApplicationPage
    {
        System.Globalization.DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
        System.Globalization.DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;

        AppSettings settings = new AppSettings();

        /// <summary>
        /// Read once from the theme resources when the page is created. The constructor uses it to
        /// choose the background brush.
        /// </summary>
        Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];

        public Shabloni()
        {
            InitializeComponent();

            //fon

            if (darkBackgroundVisibility == Visibility.Visible)
            {
                //Светлый фон   
                ImageBrush myBrush = new ImageBrush();
                // The saved background setting becomes a relative image URI, and Stretch.None
                // keeps the image at its natural size.
                myBrush.ImageSource = new BitmapImage(new Uri(settings.FonSetting.ToString(), UriKind.Relative));
                myBrush.Stretch = Stretch.None;
                LayoutRoot.Background = myBrush;
            }
            else
            {
                //Темный фон
                ImageBrush myBrush = new ImageBrush();
                myBrush.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                myBrush.Stretch = Stretch.None;
                LayoutRoot.Background = myBrush;
            }

            //ApplicationBar_прозрачность:
            this.ApplicationBar = new ApplicationBar();
            this.ApplicationBar.IsVisible = true;
            this.ApplicationBar.IsMenuEnabled = true;
            this.ApplicationBar.Opacity = settings.AppBarOpacitySetting;

            //Кнопки

            ApplicationBarIconButton button2 = new ApplicationBarIconButton(new Uri("/Images/Dobabit.png", UriKind.Relative));
            button2.Text = AppResources.добавить;
            button2.Click += new EventHandler(Dobabit);

            ApplicationBarIconButton button1 = new ApplicationBarIconButton(new Uri("/Images/Udalit.png", UriKind.Relative));
            button1.Text = AppResources.удалить;
            button1.Click += new EventHandler(Udalit);

            ApplicationBarIconButton button5 = new ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
            button5.Text = AppResources.справка;
            button5.Click += new EventHandler(Spravka);

            // The order of these Add calls sets the order of the bar buttons: add, delete, help.
            this.ApplicationBar.Buttons.Add(button2);
            this.ApplicationBar.Buttons.Add(button1);
            this.ApplicationBar.Buttons.Add(button5);  
        }

        //Кнопка добавить
        private void Dobabit(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Shabloni/NewShabloni.xaml", UriKind.RelativeOrAbsolute));
        }

        //Кнопка удалить
        private void Udalit(object sender, EventArgs e)
        {

            // With no selection, SelectedItem is null and could not be turned into text, so the
            // method stops here with a prompt.
            if (listBox1.SelectedIndex == -1)
            {
                MessageBox.Show(AppResources.Выберите_шаблон + "!");
                return;
            }

            // One OK answer is enough to delete. Choosing Cancel leaves both the file and the list
            // unchanged.
            MessageBoxResult result = MessageBox.Show(AppResources.Удалить_шаблон + " - " + listBox1.SelectedItem.ToString() + ".", AppResources.Подтвердите, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream rawStream = isolatedStorage.OpenFile("Shabloni.Xml",
                        System.IO.FileMode.Open, FileAccess.Read);

                    ShabloniFail = XDocument.Load(rawStream);

                    // Matches on the name text alone, so if several templates share the selected
                    // name, all of them are removed.
                    var b = from c in ShabloniFail.Element("Shabloni").Elements("Shablon").Elements("ShablonNazvanie")
                            where c.Value == listBox1.SelectedItem.ToString()
                            select c.Parent;

                    // The Remove extension copies the matches into a list before detaching them,
                    // so changing the document during the query is fine.
                    b.Remove();

                    rawStream.Dispose();
                }

                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // FileMode.Create truncates the file, so the saved document fully replaces the
                    // previous content.
                    IsolatedStorageFileStream rawStream = isolatedStorage.OpenFile("Shabloni.Xml",
                        System.IO.FileMode.Create, FileAccess.Write);

                    ShabloniFail.Save(rawStream);
                    rawStream.Dispose();
                }
               
                // Refilling from the saved file removes the deleted name and moves the selection
                // back to the first remaining template.
                ZapolnenielistBox1();

                return;
            }

        }

        //кнопка справка
        private void Spravka(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Spravka.xaml?name=Shabloni", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Holds the document from the most recent fill or delete. Udalit edits this copy and then
        /// saves it.
        /// </summary>
        XDocument ShabloniFail;


        /// <summary>
        /// Clears the list, then adds every ShablonNazvanie in document order, with no filtering.
        /// </summary>
        private void ZapolnenielistBox1()
        {

            listBox1.Items.Clear();

            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                IsolatedStorageFileStream rawStream = isolatedStorage.OpenFile("Shabloni.Xml",
                   System.IO.FileMode.Open, FileAccess.Read);

                ShabloniFail = XDocument.Load(rawStream);

                var b = from c in ShabloniFail.Element("Shabloni").Elements("Shablon").Elements("ShablonNazvanie")
                        select c;
                string r;

                foreach (var a in b)
                {
                    r = (string)a;
                    listBox1.Items.Add(r);
                }

                rawStream.Dispose();
            }

            // Selecting index 0 lets the user delete without tapping an item first. When the list
            // is empty nothing is selected, so the delete button shows its prompt instead.
            if (listBox1.Items.Count != 0)
            {
                listBox1.SelectedIndex = 0;
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs each time the page is loaded, including on return from the add page, so newly
            // saved templates appear.
            ZapolnenielistBox1();
        }
    }
}
