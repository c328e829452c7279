using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Linq;
using System.Xml.Linq;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;//это для работы с черно-белыми иконками
using System.IO;                   //это для работы с черно-белыми иконками

namespace Сменщик
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Must run before each pass that fills these fields, so that values left by the previous
        /// pass are not read as current.
        /// </summary>
        private void Obnulenie() //если не обнулить эти переменные перед проходом циклом, то после выполнения цикла получается существенная путаница при обработке в Smeni(), так как некоторые переменные не проговариваются в процедуре, и их значения, установленные на предыдущем круге процедуры, действуют как установлены
        {
        KolDnei = 0;
        KolBrigad = 0;
        KolSmen = 0;
        DenPoShablonu = 0;
        Brigada = 0;
        NomDay = 0;
        VichodnoiDenPoShablonu = 0;
        PrazdnichniiVichodnoiSegodnia = 0;
        PrazdnichniiRabochiiSegodnia = 0;
        VichodnieDniNedelniePoisk = 0;
        PredPrazdnichniiSegodnia = 0;       //для бригадности этот кусок цепочки вычислений с гос. аздниками не учитывается
        PrazdnichniiSegodnia = 0;
        Nazvanie = "";
        Opisanie = "";
        Massiv = "";
        Tip = "";
        BrigadaNazvanieZapros = "";
        SmenaSvetRed = 0;
        SmenaSvetGreen = 0;
        SmenaSvetBlue = 0;
        SmenaKratkoe = "";   //по идее это не нужно обнулять - достаточно обнулить премени Nazvanie, Opisanie, Tip, Massiv, но на всякий случай
        SmenaNazvanie = "";
        Otschet = "";
        VichodnoiSegodnia = false;
        ZaprosNePustoi = false;
        OsobiiDen = false;
        ZaprosZametkiNePustoi = false;
        }
#region считываем грфики и заполняем list PICKER 2

        private void ZagruzkalistPicker2(){
GrafikiFailSmenschikiFail(); //запускаем файл

// Schedules whose GrafikTip is "O" are left out of the picker; a schedule with no GrafikTip
// element still appears, because the cast yields null.
var Spisok = from c in GrafikiFail.Element ( "Grafiki" ).Elements ( "Grafik" ).Elements ( "GrafikNazvanie" ) where (string)c.Parent.Element("GrafikTip") !="O" select c ;

// Clearing first keeps a reload from listing the schedules twice.
listPicker2 . Items . Clear ();

foreach (XElement p in Spisok ){
listPicker2 . Items . Add ( (string) p );
}

 }

        private void listPicker2_SelectionChanged ( object sender , SelectionChangedEventArgs e ){ //выбор одного из файлов графиков в приоритетном списке -выдает список шаблонов

VivodGrafik () ; //выводим выбранный график

// listPicker3 may have no selection after the redraw; PublicVibranniiGrafik is then set to null.
if  (listPicker3 . SelectedIndex !=-1){ //если индекс не до конца, то

PublicVibranniiGrafik =listPicker3.SelectedItem.ToString();
}else{ //если индекс дошел до конца
PublicVibranniiGrafik=null;

}

 }
        #endregion

        private void datePicker2_ValueChanged ( object sender , DateTimeValueChangedEventArgs e ){ //выбор даты - создает сетку под выбранную дату

// Assigning datePicker2.Value from the buttons raises this handler again, so every button step
// also reformats the date and redraws.
VremiaGrafik = ((DateTime)datePicker2.Value);
datePicker2 . ValueStringFormat = VremiaGrafik . ToString ( "dd MMMM yyyy" , myDTFI);

// Nothing is drawn until a schedule is picked in listPicker2.
if (listPicker2.SelectedIndex!=-1){

VivodGrafik ()    ;//выводим выбранный график

}

 }
        #region Кнопки назад-вперед в первой закладке

        private void button3_Click ( object sender , RoutedEventArgs e ){ //одно из условий меняется на противоположное, поэтому стоят оба знака

// Only remainders 0 and 1 move the date: 0 steps a whole week, 1 a single day, and any other value
// leaves the date unchanged.
if (SchetchikNazatiiGrafikOstatok==0){
datePicker2 . Value = ((DateTime)datePicker2 . Value ) . AddDays ( -7 );
}else if (SchetchikNazatiiGrafikOstatok==1){
datePicker2 . Value =((DateTime)datePicker2.Value).AddDays(-1);
}
}

private void button4_Click ( object sender , RoutedEventArgs e ){ //одно из условий меняется на противоположное, поэтому стоят оба знака, это сдвиги календаря

if (SchetchikNazatiiGrafikOstatok==0){
datePicker2 . Value = ((DateTime)datePicker2 . Value ) . AddDays ( +7 );
}else if (SchetchikNazatiiGrafikOstatok==1){
datePicker2 . Value =((DateTime)datePicker2.Value).AddDays(1);
}
}
#endregion
        #region временные затычки

        /// <summary>
        /// Each touch on the grid bumps the press counter and redraws, which switches the back and
        /// forward buttons between week and day steps.
        /// </summary>
        private void Grafik_ManipulationStarted ( object sender , ManipulationStartedEventArgs e ){

if (listPicker2.SelectedIndex!=-1   ){
SchetchikNazatiiGrafik++;
VivodGrafik ();
}
 }

        #endregion

    }
}
