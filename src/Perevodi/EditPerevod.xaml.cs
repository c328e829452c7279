/*
 * Edits one stored Perevod entry in Smenschiki.Xml, found by the smenschik name and the
 * PerevodVremiaSozdania text from the navigation query. OnNavigatedTo captures both keys. The
 * first Loaded event then reads the entry's four values and fills the two pickers from
 * Grafiki.Xml. The save button checks the dates, rewrites those four child elements and saves the
 * whole document. Stored dates are always written and parsed with en-US, and an open end is stored
 * as the fixed string "12/31/9999 11:59:59 PM".
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Media.Imaging;
using System.IO;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using System.Globalization;

namespace Сменщик
{
  public partial class EditPerevod : Microsoft.Phone.Controls.PhoneApplicationPage
  {
    /// <summary>
    /// Current-culture format, used only for dates shown to the user.
    /// </summary>
    DateTimeFormatInfo myDTFI = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
    /// <summary>
    /// Fixed culture for every date string read from or written to the XML files, so the stored
    /// text does not depend on the phone's language. DateTime.ToString with it gives the form
    /// M/d/yyyy h:mm:ss tt.
    /// </summary>
    DateTimeFormatInfo my_en_US = new CultureInfo("en-US").DateTimeFormat;
    XDocument GrafikiFail, SmenschikiFail;
    string GrafikNazvanie = "", VremiaNachalo = "", VremiaKonets = "", SmenschikBrigada = "";
    /// <summary>
    /// a stays 0 until the first Loaded pass finishes, so later Loaded events do not reload the
    /// entry over the user's edits. b becomes 1 once listPicker2 is filled, which allows
    /// SmenschikBrigada to be preselected.
    /// </summary>
    int a, b;
    /// <summary>
    /// Query-string values, matched as exact text against the XML, so perevod must equal the stored
    /// PerevodVremiaSozdania character for character.
    /// </summary>
    string smenschik, perevod;
    /// <summary>
    /// Stays null unless Dobabit saves. OnNavigatedFrom hands it to the Perevodi page.
    /// </summary>
    string PerevodiObnovlenie;
    AppSettings settings = new AppSettings();
    Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];

    public EditPerevod()
    {
      InitializeComponent();

      // In the dark theme the background image path comes from settings.FonSetting. The light
      // theme gets an image brush built from an empty relative URI.
      if (darkBackgroundVisibility == Visibility.Visible)
      {
        var darkBrush = new ImageBrush();
        darkBrush.ImageSource = new BitmapImage(new Uri(settings.FonSetting, UriKind.Relative));
        darkBrush.Stretch = Stretch.None;
        LayoutRoot.Background = darkBrush;
      }
      else
      {
        var lightBrush = new ImageBrush();
        lightBrush.ImageSource = new BitmapImage(new Uri("", UriKind.Relative));
        lightBrush.Stretch = Stretch.None;
        LayoutRoot.Background = lightBrush;
      }


      // The bar is built in code: one button saves through Dobabit and one opens help through
      // Spravka, and its opacity comes from settings.
      ApplicationBar = new Microsoft.Phone.Shell.ApplicationBar();
      ApplicationBar.IsVisible = true;
      ApplicationBar.IsMenuEnabled = true;
      ApplicationBar.Opacity = settings.AppBarOpacitySetting;

      Microsoft.Phone.Shell.ApplicationBarIconButton appBarButton = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Images/Sochranit.png", UriKind.Relative));
      appBarButton.Text = AppResources.добавить;
      appBarButton.Click += new EventHandler(Dobabit);

      Microsoft.Phone.Shell.ApplicationBarIconButton appBarButton2 = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/Images/SpravkaAppBar.png", UriKind.Relative));
      appBarButton2.Text = AppResources.справка;
      appBarButton2.Click += new EventHandler(Spravka);

      ApplicationBar.Buttons.Add(appBarButton);
      ApplicationBar.Buttons.Add(appBarButton2);
    }
    // ПРИ ЗАГРУЗКЕ СТРАНИЦЫ

    private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
    {
      // ZaprosPerevoda must run first, because it sets the four values that the pickers and date
      // parsing below depend on.
      if (a == 0)
        {
          ZaprosPerevoda();
          ZagruzkalistPicker2();
          datePicker1.Value = DateTime.Parse(VremiaNachalo, my_en_US);
          // The sentinel marks an entry with no end. datePicker2 is hidden and disabled but still
          // gets the start date, so it holds a value if the box is checked later.
          if (VremiaKonets == "12/31/9999 11:59:59 PM")
          {
            checkBox1.IsChecked = false;
            datePicker2.Value = DateTime.Parse(VremiaNachalo, my_en_US);
            datePicker2.IsEnabled = false;
            datePicker2.Opacity = 0;
          }
          else
          {
            checkBox1.IsChecked = true;
            datePicker2.Value = DateTime.Parse(VremiaKonets, my_en_US);
            datePicker2.IsEnabled = true;
            datePicker2.Opacity = 1;
          }
          // a is set only after ZagruzkalistPicker2 has run, so ZagruzkalistPicker3 still sees a
          // == 0 and preselects SmenschikBrigada during this pass.
          a = 1;
        }
    }



    // ПРИ ВЫБОРЕ НА СПИСКАХ

    private void listPicker2_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Refills listPicker3 for the newly chosen GrafikNazvanie. After the first load, a is 1, so
      // the stored Brigada is not preselected again.
      ZagruzkalistPicker3();
    }

    // ЗАГРУЗКА СПИСОКВ

    // ЗАГРУЗКА ListPicker2
    private void ZagruzkalistPicker2()
    {
      // Grafiki.Xml is read again on each call. Only a Grafik whose GrafikTip is not "O" and whose
      // GrafikSvoi is "Y" is offered.
      listPicker2.Items.Clear();
      using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
      {
        IsolatedStorageFileStream isoFileStream = isoStore.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
        GrafikiFail = XDocument.Load(isoFileStream);

        var UkazannieGrafiki = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
        where (string)c.Parent.Element("GrafikTip") != "O"
        where (string)c.Parent.Element("GrafikSvoi") == "Y"            
        select c;

        // If no Grafik qualifies, the user is told and the page navigates back.
        if (UkazannieGrafiki.Count() == 0)
        {
          MessageBox.Show(AppResources.У_вас_нет_графиков, AppResources.Ошибка , MessageBoxButton.OK);
          isoFileStream.Dispose();
          NavigationService.GoBack();
        }
        else
        {
          foreach (var q in UkazannieGrafiki)
          {
            listPicker2.Items.Add((string)q);
          }

          b = 1;
          // The first Add already selected the first schedule, so this assignment raises no
          // SelectionChanged when the stored schedule is that one; listPicker3 is therefore
          // filled again here. b must already be 1 for the crew to be preselected.
          listPicker2.SelectedItem = GrafikNazvanie;
          ZagruzkalistPicker3();
          isoFileStream.Dispose();
        }
      }
    }
    // ЗАГРУЗКА ListPicker3
    private void ZagruzkalistPicker3()
    {
      // Lists the BrigadaNazvanie of each Brigada under the Grafik whose GrafikNazvanie equals the
      // current listPicker2 selection and whose GrafikSvoi is "Y".
      listPicker3.Items.Clear();
      using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
      {
        IsolatedStorageFileStream isoFileStream = isoStore.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
        GrafikiFail = XDocument.Load(isoFileStream);

        var GrafikDannie = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("Brigadi").Elements("Brigada").Elements("BrigadaNazvanie")
                           where c.Parent.Parent.Parent.Element("GrafikNazvanie").Value == listPicker2.SelectedItem.ToString()
                           where (string)c.Parent.Parent.Parent.Element("GrafikSvoi") == "Y"
                           select c;
        foreach (var q in GrafikDannie)
        {
          listPicker3.Items.Add((string)q);
        }

        // Both flags are needed. While ZagruzkalistPicker2 adds items, b is still 0, and after the
        // first load a is 1, so only the explicit call from ZagruzkalistPicker2 on first load
        // preselects.
        if (a == 0 & b != 0)
        {
          listPicker3.SelectedItem = SmenschikBrigada;
        }

        isoFileStream.Dispose();
      }
    }

    /// <summary>
    /// Selects the Perevod whose grandparent's SmenschikNazvanie equals smenschik and whose
    /// PerevodVremiaSozdania equals perevod. Single throws on zero or several matches. A missing
    /// child element becomes a null string through the explicit casts.
    /// </summary>
    private void ZaprosPerevoda()
    {
      using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
      {
        IsolatedStorageFileStream isoFileStream = isoStore.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
        SmenschikiFail = XDocument.Load(isoFileStream);
        var ukazanniyeSdvigi =
            from c in SmenschikiFail.Descendants("Perevod")
            where c.Parent.Parent.Element("SmenschikNazvanie").Value == smenschik.ToString()
            where c.Element("PerevodVremiaSozdania").Value == perevod.ToString()
            select new { ZaprosGrafikNazvanie = c.Element("PerevodGrafikNazvanie"),
                         ZaprosVremiaNachalo = c.Element("PerevodVremiaNachalo"),
                         ZaprosVremiaKonets = c.Element("PerevodVremiaKonets"),
                         ZaprosSmenschikBrigada = c.Element("SmenschikBrigada")
            };
        var s = ukazanniyeSdvigi.Single();
        GrafikNazvanie = (string)s.ZaprosGrafikNazvanie;
        VremiaNachalo = (string)s.ZaprosVremiaNachalo;
        VremiaKonets = (string)s.ZaprosVremiaKonets;
        SmenschikBrigada = (string)s.ZaprosSmenschikBrigada;

        isoFileStream.Dispose();
      }
    }

    protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs args)
    {
      IDictionary<string, string> QueryString = this.NavigationContext.QueryString;

      // Both keys must be present. Otherwise smenschik and perevod stay null and the title is left
      // unchanged.
      if (QueryString.ContainsKey("smenschik") & QueryString.ContainsKey("perevod"))
      {
        smenschik = QueryString["smenschik"];
        perevod = QueryString["perevod"];
        PageTitle.Text = smenschik;
        // perevod is parsed as en-US but shown in the current culture.
        textBlock1.Text = DateTime.Parse(perevod, my_en_US).ToString(myDTFI);
      }
      base.OnNavigatedTo(args);
    }

    protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs args)
    {
      // Only the Perevodi page receives the value, and it is null if the user leaves without
      // saving.
      if (args.Content is Perevodi)
      {
        (args.Content as Perevodi).PerevodilistPickerObnovlenie2 = PerevodiObnovlenie;
      }
      base.OnNavigatedFrom(args);
    }

    /// <summary>
    /// Checking the box gives the entry an end date and shows datePicker2. Unchecking hides it
    /// again.
    /// </summary>
    private void checkBox1_Checked(object sender, RoutedEventArgs e)
    {
      datePicker2.IsEnabled = true;
      datePicker2.Opacity = 1;
    }

    private void checkBox1_Unchecked(object sender, RoutedEventArgs e)
    {
      datePicker2.IsEnabled = false;
      datePicker2.Opacity = 0;
    }

    private void Dobabit(object sender, EventArgs e)
    {
      using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
      {

        IsolatedStorageFileStream isoFileStream = isoStore.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
        GrafikiFail = XDocument.Load(isoFileStream);

        // Before saving, the GrafikOtschet of the chosen Grafik, filtered the same way as the
        // list, serves as the earliest allowed start.
        var UkazannieGrafiki = from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikOtschet")
        where (string)c.Parent.Element("GrafikTip") != "O"
        where (string)c.Parent.Element("GrafikSvoi") == "Y"
        where (string)c.Parent.Element("GrafikNazvanie") == listPicker2.SelectedItem.ToString()
        select c;

        if (UkazannieGrafiki.Count() != 0)
        {
          // The explicit XElement-to-DateTime cast parses the text in XML date format, not with
          // my_en_US.
          DateTime q = (DateTime)UkazannieGrafiki.Single();
    
          // A start earlier than GrafikOtschet is rejected and nothing is written. Equal dates
          // pass.
          if (q > datePicker1.Value.Value)
          {
            MessageBox.Show(AppResources.Дата_начала_отслеживания_сменщика + " " + "\n" + datePicker1.Value.Value.ToString("dd MMMM yyyy", myDTFI) + "\n" + AppResources.меньше_даты_начала_отслеживания_графика + " " + "\n" + q.ToString("dd MMMM yyyy", myDTFI), AppResources.Ошибка, MessageBoxButton.OK);
            isoFileStream.Dispose();
            return;
          }
        }
        isoFileStream.Dispose();
      }

      string DatiConets = "";
      // Unchecked means open-ended, stored as the same sentinel that PhoneApplicationPage_Loaded
      // checks for.
      if (!checkBox1.IsChecked.Value)
      {
        DatiConets = "12/31/9999 11:59:59 PM";
      }
      else
      {
        DatiConets = datePicker2.Value.Value.ToString(my_en_US);
      }

      // Comparing against the parsed string lets the sentinel take part. It is later than any
      // picker date, so only a checked end before the start fails, and equal start and end pass.
      if (datePicker1.Value > DateTime.Parse(DatiConets,my_en_US))
      {
        MessageBox.Show(AppResources.Начальная_дата_больше_конечной_даты, AppResources.Ошибка, MessageBoxButton.OK);
      }
      else
      {
        using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
        {
          IsolatedStorageFileStream isoFileStream = isoStore.OpenFile("Smenschiki.Xml", FileMode.Open, FileAccess.Read);
          SmenschikiFail = XDocument.Load(isoFileStream);

          // This is the same lookup as ZaprosPerevoda. The anonymous type holds the XElement
          // references themselves, so setting .Value below edits SmenschikiFail in memory.
          var date3 =
              from s in SmenschikiFail.Descendants("Perevod")
              where s.Parent.Parent.Element("SmenschikNazvanie").Value == smenschik.ToString()
              where s.Element("PerevodVremiaSozdania").Value == perevod.ToString()
              select new
              {
                ZaprosGrafikNazvanie = s.Element("PerevodGrafikNazvanie"),
                ZaprosVremiaNachalo = s.Element("PerevodVremiaNachalo"),
                ZaprosVremiaKonets = s.Element("PerevodVremiaKonets"),
                ZaprosSmenschikBrigada = s.Element("SmenschikBrigada")
              };
          var w = date3.Single();
          w.ZaprosGrafikNazvanie.Value = listPicker2.SelectedItem.ToString();
          w.ZaprosVremiaNachalo.Value = datePicker1.Value.Value.ToString(my_en_US);
          w.ZaprosVremiaKonets.Value = DatiConets;
          w.ZaprosSmenschikBrigada.Value = listPicker3.SelectedItem.ToString();
          // The read stream is closed before the same file is reopened for writing.
          isoFileStream.Dispose();
        }

        using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
        {
          // FileMode.Create truncates the file, so a shorter document leaves no old bytes behind.
          IsolatedStorageFileStream isoFileStream = isoStore.OpenFile("Smenschiki.Xml", FileMode.Create, FileAccess.Write);
          SmenschikiFail.Save(isoFileStream);
          isoFileStream.Dispose();
          // Set only after the write, so Perevodi receives the smenschik name only when the file
          // was rewritten.
          PerevodiObnovlenie = smenschik;
        }
        NavigationService.GoBack();       
      }
    }
    private void Spravka(object sender, EventArgs e)
    {
      // The help page receives this page's name in the name query parameter.
      NavigationService.Navigate(new Uri("/Spravka.xaml?name=EditPerevod", UriKind.RelativeOrAbsolute));
    }
  }
}
