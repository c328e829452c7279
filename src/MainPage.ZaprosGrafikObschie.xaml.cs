/*
 * Looks up the schedule selected in listPicker2 in the GrafikiFail XML. It copies that schedule's
 * team count, team numbers and team names into the page fields KolBrigad, BrigadaNomer and
 * BrigadaNazvanie, and ZaprosNePustoi records whether a match was found.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using System.Xml.Linq;

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Запрос на получение количества бригад и их названий в графике
        /// </summary>
        void ZaprosGrafikObschie()
        {
            //Запрос графика
            //Условия осуществляемого запроса: выбор графика смен по введёному в поле названию
            //Поля, отображающие необходимую информацию: количество бригад, номер и название бригад
            if (listPicker2.SelectedIndex != -1)
            {
                // The query is deferred, so Count() and Last() below each run it over the XML
                // again; names must match the selected item's ToString() exactly.
                var Grafik = GrafikiFail.Descendants("Grafik").
                    Where(c => c.Element("GrafikNazvanie").Value == listPicker2.SelectedItem.ToString()).
                    Select(c =>
                    new
                    {
                        ZaprosKolBrigad = c.Element("GrafikKolBrigad"),
                        ZaprosBrigadaNomer = c.Elements("Brigadi").Elements("Brigada").Elements("BrigadaNomer"),
                        ZaprosBrigadaNazvanie = c.Elements("Brigadi").Elements("Brigada").Elements("BrigadaNazvanie")
                    });
                if (Grafik.Count() != 0)
                {
                    ZaprosNePustoi = true;

                    // If several schedules share the same name, the last one in document order is
                    // used.
                    var Result = Grafik.Last();
                    KolBrigad = (int)Result.ZaprosKolBrigad;

                    var Nomer = Result.ZaprosBrigadaNomer;
                    // Each array is sized from its element count and then filled in document
                    // order, so index i holds the i-th Brigada's value.
                    BrigadaNomer = new int[Nomer.Count()];
                    int Br = 0;
                    foreach (var r in Nomer)
                    {
                        BrigadaNomer[Br] = (int)r;
                        Br++;
                    }

                    var Nazvanie = Result.ZaprosBrigadaNazvanie;
                    BrigadaNazvanie = new string[Nazvanie.Count()];
                    int Br2 = 0;
                    foreach (var r in Nazvanie)
                    {
                        BrigadaNazvanie[Br2] = (string)r;
                        Br2++;
                    }
                }
                else
                {
                    // With no item selected, this branch is never reached and ZaprosNePustoi keeps
                    // its previous value.
                    ZaprosNePustoi = false;
                }
            }
        }
    }
}
