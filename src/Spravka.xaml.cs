/*
 * A help page that reads the "name" query parameter and points webBrowser1 at a matching page
 * under settings.SaitSetting. A progress bar is shown from the start of each browser navigation
 * until it finishes. A missing or unrecognized name leaves the browser Source unset. The
 * background follows the phone theme in the same way as the other pages.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Сменщик
{
    public partial class Spravka1 : PhoneApplicationPage
    {
        AppSettings settings = new AppSettings();

        string Stranitsa = "";

        public Spravka1()
        {
            InitializeComponent();
            // The theme is read on each construction, and in the dark theme the image from
            // settings.FonSetting is used without stretching.
            System.Windows.Visibility darkBackgroundVisibility = (System.Windows.Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];
            if (darkBackgroundVisibility == Visibility.Visible)
            {
                ImageBrush imgb = new ImageBrush();
                imgb.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                imgb.Stretch = Stretch.None;
                LayoutRoot.Background = imgb;
                return;
            }
            else
            {
                ImageBrush imgb = new ImageBrush();
                imgb.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
                imgb.Stretch = Stretch.None;
                LayoutRoot.Background = imgb;
            }
        }

        /// <summary>
        /// Makes the progress bar visible as soon as a browser navigation begins.
        /// </summary>
        private void webBrowser1_Navigating(object sender, Microsoft.Phone.Controls.NavigatingEventArgs e)
        {
            ProgBar.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides the progress bar once the browser navigation has completed.
        /// </summary>
        private void webBrowser1_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            ProgBar.Visibility = Visibility.Collapsed;
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs args)
        {
            // Example: the Smenschiki page navigates to "/Spravka.xaml?name=Smenschiki", so
            // Stranitsa becomes "Smenschiki" and Source becomes SaitSetting + "Smenschiki.html".
            IDictionary<string, string> parameters = NavigationContext.QueryString;
            if (parameters.ContainsKey("name"))
            {
                Stranitsa = NavigationContext.QueryString["name"];

                // "Main" uses SaitSetting on its own, while every other key appends a file name.
                // SaitSetting must therefore be an absolute URI, since Uri(string) rejects
                // relative ones, and it should end with a separator so that the appended name
                // forms a separate path segment.
                if (Stranitsa == "Main")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting);
                }
                // The comparisons are exact and case-sensitive. The keys are all distinct, so at
                // most one branch matches.
                if (Stranitsa == "Vihodnie")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting+"Vichodnie_Dni.html");
                }
                if (Stranitsa == "NewVihodnoi")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Novii_Vichodnoi_Den.html");
                }
                if (Stranitsa == "EditVihodnoi")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Redaktirovanie_Vichodnogo_Dnia.html");
                }
                if (Stranitsa == "Perevodi")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Perevodi.html");
                }
                if (Stranitsa == "NewPerevod")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Novii_Perevod.html");
                }
                if (Stranitsa == "EditPerevod")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Redatirovanie_Perevoda.html");
                }
                if (Stranitsa == "Budilniki")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Budilniki.html");
                }
                if (Stranitsa == "Zametki")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Zametki.html");
                }
                if (Stranitsa == "Smenschiki")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Smenschiki.html");
                }
                // Some keys differ from their file names: NewSmenschik opens Smenschik.html,
                // NewGrafik opens Grafik.html, NewShabloni opens Shablon.html, and Nastroiki opens
                // Ustanovki.html.
                if (Stranitsa == "NewSmenschik")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Smenschik.html");
                }
                if (Stranitsa == "Grafiki")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Grafiki.html");
                }
                if (Stranitsa == "NewGrafik")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Grafik.html");
                }
                if (Stranitsa == "Shabloni")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Shabloni.html");
                }
                if (Stranitsa == "NewShabloni")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Shablon.html");
                }                
                if (Stranitsa == "Prazdniki")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Prazdniki.html");
                }
                if (Stranitsa == "Otpravka")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Otpravka.html");
                }
                if (Stranitsa == "Nastroiki")
                {
                    webBrowser1.Source = new Uri(settings.SaitSetting + "Ustanovki.html");
                }
            }

            // The base handler runs after the browser Source has been chosen.
            base.OnNavigatedTo(args);
        }
    }
}
