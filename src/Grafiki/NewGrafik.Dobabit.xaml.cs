/*
 * Handlers for the new-schedule page: Dobabit checks the form and appends one Grafik element to
 * the Grafiki.Xml document in isolated storage, then saves the whole file and navigates back. The
 * shift, brigade and day data it writes come from per-index arrays, counters and controls that the
 * rest of the page class fills. The XML is built in page fields and read and written in two
 * separate storage blocks. After a save, the new name sits in GrafikiObnovlenie, and
 * OnNavigatedFrom hands it to a Grafiki or Master page. The remaining handlers enable or show the
 * holiday controls.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using System.Collections.Generic;
using Microsoft.Phone.Shell;
using System.Windows.Media.Animation;
using System.Xml.Serialization;

namespace Сменщик
{
    public partial class NewGrafik : PhoneApplicationPage
    {
        /// <summary>
        /// Three checks run in order before storage is touched, and the first failure shows its
        /// message and returns, so nothing is written. The name box must be non-empty.
        /// ProkrutkaSmenGalochka and ProkrutkaBrigadGalochka must be exactly true; any other value
        /// stops here.
        /// </summary>
        private void Dobabit(object sender, EventArgs e)
        {
            if (textBox1.Text == "")
            {
                MessageBox.Show(Сменщик.AppResources.Введите_название_графика, AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }
            if (ProkrutkaSmenGalochka != true)
            {
                MessageBox.Show(Сменщик.AppResources.Введите_данные_смен, AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }
            if (ProkrutkaBrigadGalochka != true)
            {
                MessageBox.Show(Сменщик.AppResources.Введите_данные_бригад, AppResources.Ошибка, MessageBoxButton.OK);
                return;
            }

            // The file is opened with FileMode.Open, so Grafiki.Xml must already exist and must
            // have a Grafiki root. The loaded document stays in GrafikiFail so that the second
            // storage block can save it.
            using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                //Чтение Xml в базу грфиков
                var isoStream = isStore.OpenFile("Grafiki.Xml", FileMode.Open, FileAccess.Read);
                GrafikiFail = XDocument.Load(isoStream);

                // подсчет существующих графиков с таким же названием
                IEnumerable<XElement> GrafikiNazvaniaR =
                    from c in GrafikiFail.Element("Grafiki").Elements("Grafik").Elements("GrafikNazvanie")
                    select c;
                // The name match is exact and case-sensitive. Because the check runs before any
                // element is built, a rejected save leaves GrafikiFail as loaded and the file
                // untouched.
                foreach (XElement Grafiki in GrafikiNazvaniaR)
                {
                    string NazvaniaStr = (string)Grafiki;
                    if (NazvaniaStr == textBox1.Text)
                    {
                        MessageBox.Show(Сменщик.AppResources.График_с_таким_именем_уже_существует, AppResources.Ошибка, MessageBoxButton.OK);
                        // The read stream is closed by hand on this early return, because it is
                        // not wrapped in its own using block.
                        isoStream.Dispose();
                        return;
                    }
                }


                //Добавление нового графика
                // создание бригад
                newBrigadi =
                    new XElement("Brigadi");
                // Brigades are numbered from 1 in their stored order. BrigadaObhodNazvanie must
                // hold at least KolBrigad entries, or indexing throws. For example, KolBrigad = 2
                // writes BrigadaNomer "1" and "2" with entries 0 and 1.
                for (int i = 0; i < KolBrigad; i++)
                {
                    newBrigada =
                        new XElement("Brigada",
                            new XElement("BrigadaNomer", (i + 1).ToString()),
                            new XElement("BrigadaNazvanie", BrigadaObhodNazvanie[i])
                                );
                    newBrigadi.Add(newBrigada);
                }

                // создание смен
                newSmeni =
                    new XElement("Smeni");
                // One Smena is written per shift index, numbered from 1. Every Smena...Obhod...
                // array read here must have at least KolSmen entries. The Galochka flags are
                // stored as their ToString text.
                for (int i = 0; i < KolSmen; i++)
                {
                    newSmena =
                        new XElement("Smena",
                            new XElement("SmenaNomer", (i + 1).ToString()),
                            new XElement("SmenaNazvanie", SmenaObhodNazvanie[i]),
                            new XElement("SmenaKratkoe", SmenaObhodKratkoe[i]),
                            new XElement("SmenaSvet", SmenaObhodSvet[i]),
                            new XElement("SmenaNachalo", SmenaObhodNachalo[i]),
                            new XElement("SmenaKonets", SmenaObhodKonets[i]),
                            new XElement("SmenaNachaloGalochka", SmenaObhodNachaloGalochka[i].ToString()),
                            new XElement("SmenaKonetsGalochka", SmenaObhodKonetsGalochka[i].ToString())
                            );

                    // Особые дни по дням недели
                    if (((SmenaPonedelnikObhodNachalo[i] != null) && (Tip != "P") && (checkBox3.IsChecked == false)) || ((SmenaPonedelnikObhodNachalo[i] != null) && (Tip == "P")))
                    {
                        // Den holds a fixed code per block: 1 to 6 for checkBox3 to checkBox8 and
                        // 0 for checkBox9. These are the same codes the NedelnieVichodnoi section
                        // below writes for those checkboxes.
                        newOsobieDen =
                            new XElement("OsobieDen",
                                new XElement("Den", (1)),
                                new XElement("SmenaNomer", (i + 1).ToString()),
                                new XElement("SmenaNachalo", SmenaPonedelnikObhodNachalo[i]),
                                new XElement("SmenaKonets", SmenaPonedelnikObhodKonets[i]),
                                new XElement("SmenaNachaloGalochka", SmenaPonedelnikObhodNachaloGalochka[i].ToString()),
                                new XElement("SmenaKonetsGalochka", SmenaPonedelnikObhodKonetsGalochka[i].ToString())
                                );
                        newSmena.Add(newOsobieDen);
                    }
                    if (((SmenaVtornikObhodNachalo[i] != null) && (Tip != "P") && (checkBox4.IsChecked == false)) || ((SmenaVtornikObhodNachalo[i] != null) && (Tip == "P")))
                    {
                        newOsobieDen =
                            new XElement("OsobieDen",
                                new XElement("Den", (2)),
                                new XElement("SmenaNomer", (i + 1).ToString()),
                                new XElement("SmenaNachalo", SmenaVtornikObhodNachalo[i]),
                                new XElement("SmenaKonets", SmenaVtornikObhodKonets[i]),
                                new XElement("SmenaNachaloGalochka", SmenaVtornikObhodNachaloGalochka[i].ToString()),
                                new XElement("SmenaKonetsGalochka", SmenaVtornikObhodKonetsGalochka[i].ToString())
                                );
                        newSmena.Add(newOsobieDen);
                    }
                    if (((SmenaSredaObhodNachalo[i] != null) && (Tip != "P") && (checkBox5.IsChecked == false)) || ((SmenaSredaObhodNachalo[i] != null) && (Tip == "P")))
                    {
                        newOsobieDen =
                            new XElement("OsobieDen",
                                new XElement("Den", (3)),
                                new XElement("SmenaNomer", (i + 1).ToString()),
                                new XElement("SmenaNachalo", SmenaSredaObhodNachalo[i]),
                                new XElement("SmenaKonets", SmenaSredaObhodKonets[i]),
                                new XElement("SmenaNachaloGalochka", SmenaSredaObhodNachaloGalochka[i].ToString()),
                                new XElement("SmenaKonetsGalochka", SmenaSredaObhodKonetsGalochka[i].ToString())
                                );
                        newSmena.Add(newOsobieDen);
                    }
                    if (((SmenaChetvergObhodNachalo[i] != null) && (Tip != "P") && (checkBox6.IsChecked == false)) || ((SmenaChetvergObhodNachalo[i] != null) && (Tip == "P")))
                    {
                        newOsobieDen =
                            new XElement("OsobieDen",
                                new XElement("Den", (4)),
                                new XElement("SmenaNomer", (i + 1).ToString()),
                                new XElement("SmenaNachalo", SmenaChetvergObhodNachalo[i]),
                                new XElement("SmenaKonets", SmenaChetvergObhodKonets[i]),
                                new XElement("SmenaNachaloGalochka", SmenaChetvergObhodNachaloGalochka[i].ToString()),
                                new XElement("SmenaKonetsGalochka", SmenaChetvergObhodKonetsGalochka[i].ToString())
                                );
                        newSmena.Add(newOsobieDen);
                    }
                    if (((SmenaPiatnisaObhodNachalo[i] != null) && (Tip != "P") && (checkBox7.IsChecked == false)) || ((SmenaPiatnisaObhodNachalo[i] != null) && (Tip == "P")))
                    {
                        newOsobieDen =
                            new XElement("OsobieDen",
                                new XElement("Den", (5)),
                                new XElement("SmenaNomer", (i + 1).ToString()),
                                new XElement("SmenaNachalo", SmenaPiatnisaObhodNachalo[i]),
                                new XElement("SmenaKonets", SmenaPiatnisaObhodKonets[i]),
                                new XElement("SmenaNachaloGalochka", SmenaPiatnisaObhodNachaloGalochka[i].ToString()),
                                new XElement("SmenaKonetsGalochka", SmenaPiatnisaObhodKonetsGalochka[i].ToString())
                                );
                        newSmena.Add(newOsobieDen);
                    }
                    if (((SmenaSubbotaObhodNachalo[i] != null) && (Tip != "P") && (checkBox8.IsChecked == false)) || ((SmenaSubbotaObhodNachalo[i] != null) && (Tip == "P")))
                    {
                        newOsobieDen =
                            new XElement("OsobieDen",
                                new XElement("Den", (6)),
                                new XElement("SmenaNomer", (i + 1).ToString()),
                                new XElement("SmenaNachalo", SmenaSubbotaObhodNachalo[i]),
                                new XElement("SmenaKonets", SmenaSubbotaObhodKonets[i]),
                                new XElement("SmenaNachaloGalochka", SmenaSubbotaObhodNachaloGalochka[i].ToString()),
                                new XElement("SmenaKonetsGalochka", SmenaSubbotaObhodKonetsGalochka[i].ToString())
                                );
                        newSmena.Add(newOsobieDen);
                    }
                    if (((SmenaVoskresenieObhodNachalo[i] != null) && (Tip != "P") && (checkBox9.IsChecked == false)) || ((SmenaVoskresenieObhodNachalo[i] != null) && (Tip == "P")))
                    {
                        // This block stores Den 0, not 7, which matches the code written for
                        // checkBox9 in the NedelnieVichodnie section.
                        newOsobieDen =
                            new XElement("OsobieDen",
                                new XElement("Den", (0)),
                                new XElement("SmenaNomer", (i + 1).ToString()),
                                new XElement("SmenaNachalo", SmenaVoskresenieObhodNachalo[i]),
                                new XElement("SmenaKonets", SmenaVoskresenieObhodKonets[i]),
                                new XElement("SmenaNachaloGalochka", SmenaVoskresenieObhodNachaloGalochka[i].ToString()),
                                new XElement("SmenaKonetsGalochka", SmenaVoskresenieObhodKonetsGalochka[i].ToString())
                                );
                        newSmena.Add(newOsobieDen);
                    }
                    
                    // The Den 7 and Den 8 entries depend only on their arrays being non-null. Tip
                    // and the weekday checkboxes do not affect them.
                    if (SmenaPredprazdnikObhodNachalo[i] != null)
                    {
                        newOsobieDen =
                            new XElement("OsobieDen",
                                new XElement("Den", (7)),
                                new XElement("SmenaNomer", (i + 1).ToString()),
                                new XElement("SmenaNachalo", SmenaPredprazdnikObhodNachalo[i]),
                                new XElement("SmenaKonets", SmenaPredprazdnikObhodKonets[i]),
                                new XElement("SmenaNachaloGalochka", SmenaPredprazdnikObhodNachaloGalochka[i].ToString()),
                                new XElement("SmenaKonetsGalochka", SmenaPredprazdnikObhodKonetsGalochka[i].ToString())
                                );
                        newSmena.Add(newOsobieDen);
                    }
                    if (SmenaPrazdnikObhodNachalo[i] != null)
                    {
                        newOsobieDen =
                            new XElement("OsobieDen",
                                new XElement("Den", (8)),
                                new XElement("SmenaNomer", (i + 1).ToString()),
                                new XElement("SmenaNachalo", SmenaPrazdnikObhodNachalo[i]),
                                new XElement("SmenaKonets", SmenaPrazdnikObhodKonets[i]),
                                new XElement("SmenaNachaloGalochka", SmenaPrazdnikObhodNachaloGalochka[i].ToString()),
                                new XElement("SmenaKonetsGalochka", SmenaPrazdnikObhodKonetsGalochka[i].ToString())
                                );
                        newSmena.Add(newOsobieDen);
                    }

                    // Each Smena is added only after all of its OsobieDen children, so a shift's
                    // special-day entries sit inside it.
                    newSmeni.Add(newSmena);
                }

                // создание недельных выходных
                newNedelnieVichodnie =
                    new XElement("NedelnieVichodnie");
                // One NedelnieVichodnoi is written for each checkbox that is exactly true. If none
                // is checked, an empty NedelnieVichodnie element is still written.
                if (checkBox3.IsChecked == true)
                {
                    newNedelnieVichodnoi =
                            new XElement("NedelnieVichodnoi", 1);
                    newNedelnieVichodnie.Add(newNedelnieVichodnoi);
                }
                if (checkBox4.IsChecked == true)
                {
                    newNedelnieVichodnoi =
                            new XElement("NedelnieVichodnoi", 2);
                    newNedelnieVichodnie.Add(newNedelnieVichodnoi);
                }
                if (checkBox5.IsChecked == true)
                {
                    newNedelnieVichodnoi =
                            new XElement("NedelnieVichodnoi", 3);
                    newNedelnieVichodnie.Add(newNedelnieVichodnoi);
                }
                if (checkBox6.IsChecked == true)
                {
                    newNedelnieVichodnoi =
                            new XElement("NedelnieVichodnoi", 4);
                    newNedelnieVichodnie.Add(newNedelnieVichodnoi);
                }
                if (checkBox7.IsChecked == true)
                {
                    newNedelnieVichodnoi =
                            new XElement("NedelnieVichodnoi", 5);
                    newNedelnieVichodnie.Add(newNedelnieVichodnoi);
                }
                if (checkBox8.IsChecked == true)
                {
                    newNedelnieVichodnoi =
                            new XElement("NedelnieVichodnoi", 6);
                    newNedelnieVichodnie.Add(newNedelnieVichodnoi);
                }
                if (checkBox9.IsChecked == true)
                {
                    newNedelnieVichodnoi =
                            new XElement("NedelnieVichodnoi", 0);
                    newNedelnieVichodnie.Add(newNedelnieVichodnoi);
                }

                // создание объекта в целом
                newGrafik =
                    new XElement("Grafik",
                        new XComment("Создан " + DateTime.Now.ToLongTimeString()),
                        new XElement("GrafikNomer", (GrafikiFail.Element("Grafiki").Elements("Grafik").Count() + 1)),
                        new XElement("GrafikNazvanie", textBox1.Text),
                        new XElement("GrafikOpisanie", textBox1.Text),
                        new XElement("GrafikKolDnei", KolDnei.ToString()),
                        new XElement("GrafikKolSmen", KolSmen.ToString()),
                        new XElement("GrafikKolBrigad", KolBrigad.ToString()),
                        new XElement("GrafikDenPoShablonu", (listPicker3.SelectedIndex + 1).ToString()),
                        new XElement("GrafikTip", Tip),
                        new XElement("GrafikSvoi", ("Y")),
                        new XElement("GrafikOtschet", datePicker1.Value.Value.Date.ToString(my_en_US)),
                        new XElement("GrafikShablon", Massiv),
                        new XElement("DaysVichodnoi"),
                        new XElement("DaysPrazdnichnii"),
                        new XElement("DaysRabochii")
                        );
                // These three sections are added after the fixed children, so in the file they
                // follow DaysRabochii.
                newGrafik.Add(newBrigadi); newGrafik.Add(newSmeni); newGrafik.Add(newNedelnieVichodnie);
                // The new Grafik is only added to the in-memory document here; the file changes
                // when the second storage block saves it.
                GrafikiFail.Element("Grafiki").Add(newGrafik);
                isoStream.Dispose();
            }
            
            // The write happens in a separate block after the read stream is closed.
            // FileMode.Create truncates or creates Grafiki.Xml, so the whole document, existing
            // schedules included, is rewritten.
            using (IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                //Запись базы элементов в Xml
                var isoStream = isStore.OpenFile("Grafiki.Xml", FileMode.Create, FileAccess.Write); 
                GrafikiFail.Save(isoStream);

                isoStream.Dispose();
            }
            // This is set before GoBack so that OnNavigatedFrom, which runs during that
            // navigation, can pass the name to the page being returned to.
            GrafikiObnovlenie = textBox1.Text;
            MessageBox.Show(Сменщик.AppResources.Сохранили);
            NavigationService.GoBack();
        }
        
        private void Spravka(object sender, EventArgs e)
        {
            // The query value name=NewGrafik identifies this page to the Spravka page.
            NavigationService.Navigate(new Uri("/Spravka.xaml?name=NewGrafik", UriKind.RelativeOrAbsolute));
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs args)
        {
            base.OnNavigatedTo(args); 
        }
        
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs args)
        {
            // The saved name is passed on only when the destination is a Grafiki or Master page.
            // If nothing was saved, GrafikiObnovlenie keeps whatever value it already had.
            if (args.Content is Grafiki)
            {
                (args.Content as Grafiki).GrafikilistPickerObnovlenie2 = GrafikiObnovlenie;
            }
            if (args.Content is Master)
            {
                (args.Content as Master).GrafikilistPickerObnovlenie2 = GrafikiObnovlenie;
            } 
            
            base.OnNavigatedFrom(args);
        }


// БЛОК ПРАЗДНИЧНЫЕ
        private void checkBox10_Checked(object sender, RoutedEventArgs e)
        {
            // Checking checkBox10 shows StackPanel20, and unchecking it collapses the panel, so
            // the panel takes no layout space while unchecked.
            StackPanel20.Visibility = System.Windows.Visibility.Visible;
        }

        private void checkBox10_Unchecked(object sender, RoutedEventArgs e)
        {
            StackPanel20.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Both time pickers are enabled. checkBox12 is enabled only when SchetchikSmen is 1, and
        /// checkBox13 only when SchetchikSmen equals KolSmen. For example, with KolSmen 3, shift 1
        /// enables only checkBox12, shift 3 only checkBox13, and shift 2 neither; with KolSmen 1,
        /// both are enabled.
        /// </summary>
        private void checkBox11_Checked(object sender, RoutedEventArgs e)
        {
            timePicker3.IsEnabled = true;
            if (SchetchikSmen == 1) { checkBox12.IsEnabled = true; }
            else { checkBox12.IsEnabled = false; }
            timePicker4.IsEnabled = true;
            if (SchetchikSmen == KolSmen) { checkBox13.IsEnabled = true; }
            else { checkBox13.IsEnabled = false; }
        }

        /// <summary>
        /// Unchecking disables all four controls whatever SchetchikSmen is. Their values stay as
        /// they are; only input is blocked.
        /// </summary>
        private void checkBox11_Unchecked(object sender, RoutedEventArgs e)
        {
            timePicker3.IsEnabled = false;
            checkBox12.IsEnabled = false;
            timePicker4.IsEnabled = false;
            checkBox13.IsEnabled = false;
        }

        /// <summary>
        /// This follows the same rule as checkBox11_Checked, applied to timePicker5 and
        /// timePicker6. checkBox15 is enabled only for SchetchikSmen 1, and checkBox16 only when
        /// SchetchikSmen equals KolSmen.
        /// </summary>
        private void checkBox14_Checked(object sender, RoutedEventArgs e)
        {
            timePicker5.IsEnabled = true;
            if (SchetchikSmen == 1) { checkBox15.IsEnabled = true; }
            else { checkBox15.IsEnabled = false; }
            timePicker6.IsEnabled = true;
            if (SchetchikSmen == KolSmen) { checkBox16.IsEnabled = true; }
            else { checkBox16.IsEnabled = false; }
        }
    }
}
