/*
 * Serves as an about page. When the dark theme is active, the constructor paints the page root
 * with a background image whose path comes from settings. Each tap handler launches a separate
 * phone task: a browser on a fixed profile address, a browser on the site address from settings,
 * an email composer, or the marketplace details page for the app. The handlers share no state
 * beyond the settings instance created with the page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace Сменщик
{
    public partial class OProgramme : PhoneApplicationPage
    {
        AppSettings settings = new AppSettings();
        /// <summary>
        /// The theme is checked once, when the page is created, so a theme change made while this
        /// page is alive is not picked up until a new instance is built.
        /// </summary>
        Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];
        public OProgramme()
        {
            InitializeComponent();

            // Stretch.None draws the image at its native pixel size, with no scaling to the page.
            if (darkBackgroundVisibility == Visibility.Visible)
            {
                ImageBrush myBrushBackgroundImage = new ImageBrush();
                myBrushBackgroundImage.ImageSource =
                    new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
                myBrushBackgroundImage.Stretch = Stretch.None;
                LayoutRoot.Background = myBrushBackgroundImage;
            }
            else
            {
                ImageBrush myBrushBackgroundImage = new ImageBrush();
                myBrushBackgroundImage.ImageSource =
                    new BitmapImage(new Uri("", UriKind.Relative));
                myBrushBackgroundImage.Stretch = Stretch.None;
                LayoutRoot.Background = myBrushBackgroundImage;
            }
        }

        private void textBlock4_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            WebBrowserTask viewOptions = new WebBrowserTask();
            viewOptions.Uri = new Uri("http://profile.example/author");
            viewOptions.Show();
        }

        private void textBlock11_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            WebBrowserTask viewOptions = new WebBrowserTask();
            // The Uri(string) constructor needs an absolute address, so a relative or malformed
            // SaitSetting throws UriFormatException here.
            viewOptions.Uri = new Uri(settings.SaitSetting);
            viewOptions.Show();
        }

        private void textBlock8_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {

            EmailComposeTask emailComposeTask = new EmailComposeTask();

            emailComposeTask.To = "author@mail.example";
            // The subject comes from localized resources, so it follows the current UI language.
            emailComposeTask.Subject = AppResources.СМЕНЩИК;
            emailComposeTask.Show();
        }

        private void textBlock12_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();

            // This identifier decides which marketplace listing opens.
            marketplaceDetailTask.ContentIdentifier = "MARKETPLACE_APP_ID";
            marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;

            marketplaceDetailTask.Show();
        }
    }
}
