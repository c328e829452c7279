#pragma warning disable 1591

namespace Сменщик {
    
    
    public partial class NewGrafik : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        /// <summary>
        /// Every internal control field is filled by InitializeComponent through FindName, using
        /// the same string as the field name. If the name in the XAML changes on its own, FindName
        /// returns null and the field stays null. If the element type changes without the field
        /// type, the cast throws InvalidCastException when the page is built.
        /// </summary>
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal Microsoft.Phone.Controls.Pivot pivot1;
        
        internal System.Windows.Controls.Grid GridGrafik;
        
        /// <summary>
        /// Differs from ScrollViewer1 only in letter case. Field names and FindName strings are
        /// both case-sensitive, so the two refer to different elements and must not be swapped or
        /// merged.
        /// </summary>
        internal System.Windows.Controls.ScrollViewer scrollViewer1;
        
        internal System.Windows.Controls.StackPanel stackPanel1;
        
        internal System.Windows.Controls.TextBlock textBlock1;
        
        internal System.Windows.Controls.TextBox textBox1;
        
        /// <summary>
        /// ListPicker, DatePicker, TimePicker and WrapPanel are Windows Phone Toolkit types. The
        /// XAML must declare these elements from that assembly, or the casts in InitializeComponent
        /// fail.
        /// </summary>
        internal Microsoft.Phone.Controls.ListPicker listPicker1;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker2;
        
        internal System.Windows.Controls.Canvas canvas1;
        
        internal System.Windows.Controls.TextBlock textBlock2;
        
        internal System.Windows.Controls.Grid GridSmeschenie;
        
        internal Microsoft.Phone.Controls.DatePicker datePicker1;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker3;
        
        internal System.Windows.Controls.Canvas canvas2;
        
        internal System.Windows.Controls.Grid GridSmeni;
        
        internal System.Windows.Controls.TextBlock textBlock4;
        
        /// <summary>
        /// Distinct from scrollViewer1 above; only the capital letter separates the two lookups.
        /// </summary>
        internal System.Windows.Controls.ScrollViewer ScrollViewer1;
        
        internal System.Windows.Controls.TextBlock textBlock5;
        
        internal System.Windows.Controls.TextBox textBox2;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker4;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker5;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker1;
        
        internal System.Windows.Controls.CheckBox checkBox1;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker2;
        
        internal System.Windows.Controls.CheckBox checkBox2;
        
        internal System.Windows.Controls.Button button3;
        
        internal System.Windows.Controls.Border border10;
        
        internal System.Windows.Controls.TextBlock textBlock9;
        
        internal System.Windows.Controls.CheckBox checkBox10;
        
        /// <summary>
        /// Capitalised unlike the other stackPanel fields. The FindName string matches it exactly,
        /// so the XAML name has to keep the same spelling.
        /// </summary>
        internal System.Windows.Controls.StackPanel StackPanel20;
        
        internal System.Windows.Controls.Border border1;
        
        internal System.Windows.Controls.CheckBox checkBox11;
        
        internal Microsoft.Phone.Controls.WrapPanel WrapPanel1;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker3;
        
        internal System.Windows.Controls.CheckBox checkBox12;
        
        internal Microsoft.Phone.Controls.WrapPanel WrapPanel2;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker4;
        
        internal System.Windows.Controls.CheckBox checkBox13;
        
        internal System.Windows.Controls.Border border2;
        
        internal System.Windows.Controls.CheckBox checkBox14;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker5;
        
        internal System.Windows.Controls.CheckBox checkBox15;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker6;
        
        internal System.Windows.Controls.CheckBox checkBox16;
        
        internal System.Windows.Controls.Border border3;
        
        internal System.Windows.Controls.CheckBox checkBox17;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker7;
        
        internal System.Windows.Controls.CheckBox checkBox18;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker8;
        
        internal System.Windows.Controls.CheckBox checkBox19;
        
        internal System.Windows.Controls.Border border4;
        
        internal System.Windows.Controls.CheckBox checkBox20;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker9;
        
        internal System.Windows.Controls.CheckBox checkBox21;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker10;
        
        internal System.Windows.Controls.CheckBox checkBox22;
        
        internal System.Windows.Controls.Border border5;
        
        internal System.Windows.Controls.CheckBox checkBox23;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker11;
        
        internal System.Windows.Controls.CheckBox checkBox24;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker12;
        
        internal System.Windows.Controls.CheckBox checkBox25;
        
        internal System.Windows.Controls.Border border6;
        
        internal System.Windows.Controls.CheckBox checkBox26;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker13;
        
        internal System.Windows.Controls.CheckBox checkBox27;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker14;
        
        internal System.Windows.Controls.CheckBox checkBox28;
        
        internal System.Windows.Controls.Border border7;
        
        internal System.Windows.Controls.CheckBox checkBox29;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker15;
        
        internal System.Windows.Controls.CheckBox checkBox30;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker16;
        
        internal System.Windows.Controls.CheckBox checkBox31;
        
        internal System.Windows.Controls.Border border8;
        
        internal System.Windows.Controls.CheckBox checkBox32;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker17;
        
        internal System.Windows.Controls.CheckBox checkBox33;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker18;
        
        internal System.Windows.Controls.CheckBox checkBox34;
        
        internal System.Windows.Controls.Border border9;
        
        internal System.Windows.Controls.CheckBox checkBox35;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker19;
        
        internal System.Windows.Controls.CheckBox checkBox36;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker20;
        
        internal System.Windows.Controls.CheckBox checkBox37;
        
        internal System.Windows.Controls.Grid GridBrigadi;

        internal System.Windows.Controls.TextBlock textBlock6;
        
        internal System.Windows.Controls.TextBlock textBlock7;
        
        internal System.Windows.Controls.TextBox textBox3;
        
        internal System.Windows.Controls.Button button4;
        
        internal System.Windows.Controls.Grid GridVichodnie;
        
        internal System.Windows.Controls.TextBlock textBlock8;
        
        internal System.Windows.Controls.CheckBox checkBox3;
        
        internal System.Windows.Controls.CheckBox checkBox4;
        
        internal System.Windows.Controls.CheckBox checkBox5;
        
        internal System.Windows.Controls.CheckBox checkBox6;
        
        internal System.Windows.Controls.CheckBox checkBox7;
        
        internal System.Windows.Controls.CheckBox checkBox8;
        
        internal System.Windows.Controls.CheckBox checkBox9;
        
        internal System.Windows.Controls.StackPanel stackPanel2;
        
        internal System.Windows.Controls.StackPanel stackPanel3;
        
        internal System.Windows.Controls.TextBlock textBlock3;
        
        internal System.Windows.Controls.TextBlock textBlock10;
        
        internal System.Windows.Controls.Border border14;
        
        internal System.Windows.Controls.StackPanel stackPanel4;
        
        internal System.Windows.Controls.TextBlock textBlock11;
        
        internal System.Windows.Controls.TextBlock textBlock12;
        
        internal System.Windows.Controls.Border border15;
        
        internal System.Windows.Controls.StackPanel stackPanel5;
        
        internal System.Windows.Controls.TextBlock textBlock13;
        
        internal System.Windows.Controls.TextBlock textBlock14;
        
        internal System.Windows.Controls.Border border16;
        
        internal System.Windows.Controls.StackPanel stackPanel6;
        
        internal System.Windows.Controls.TextBlock textBlock15;
        
        internal System.Windows.Controls.TextBlock textBlock16;
        
        internal System.Windows.Controls.Border border17;
        
        internal System.Windows.Controls.StackPanel stackPanel7;
        
        internal System.Windows.Controls.TextBlock textBlock17;
        
        internal System.Windows.Controls.TextBlock textBlock18;
        
        internal System.Windows.Controls.Border border11;
        
        internal System.Windows.Controls.StackPanel stackPanel8;
        
        internal System.Windows.Controls.TextBlock textBlock19;
        
        internal System.Windows.Controls.TextBlock textBlock20;
        
        internal System.Windows.Controls.StackPanel stackPanel9;
        
        internal System.Windows.Controls.Border border12;
        
        internal System.Windows.Controls.StackPanel stackPanel10;
        
        internal System.Windows.Controls.TextBlock textBlock21;
        
        internal System.Windows.Controls.TextBlock textBlock22;
        
        internal System.Windows.Controls.StackPanel stackPanel11;
        
        internal System.Windows.Controls.Border border13;
        
        internal System.Windows.Controls.StackPanel stackPanel12;
        
        internal System.Windows.Controls.TextBlock textBlock23;
        
        internal System.Windows.Controls.TextBlock textBlock24;
        
        internal System.Windows.Controls.StackPanel stackPanel13;
        
        /// <summary>
        /// Set on the first run of InitializeComponent so that later calls return at once instead
        /// of loading the XAML again and reassigning every control field. The field lookups must
        /// stay after LoadComponent, because FindName only searches the tree that call has built.
        /// </summary>
        private bool _contentLoaded;
        
        /// <summary>
        /// The private fields from here on are not touched by InitializeComponent. Until other code
        /// assigns them, the int counters are 0, the XML and array references are null and the bool
        /// flags are false. Code that reads them must not assume the page setup has filled them.
        /// </summary>
        private int Nomer;
        
        private int KolDnei;
        
        private int KolBrigad;
        
        private int KolSmen;
        
        /// <summary>
        /// Null until a document is assigned; calling members on it before then throws
        /// NullReferenceException.
        /// </summary>
        private System.Xml.Linq.XDocument GrafikiFail;
        
        private System.Xml.Linq.XElement newGrafik;
        
        private System.Xml.Linq.XElement newBrigadi;
        
        private System.Xml.Linq.XElement newBrigada;
        
        private System.Xml.Linq.XElement newSmeni;
        
        private System.Xml.Linq.XElement newSmena;
        
        private System.Xml.Linq.XElement newNedelnieVichodnie;
        
        private System.Xml.Linq.XElement newNedelnieVichodnoi;
        
        private System.Xml.Linq.XElement newOsobieDen;
        
        private System.Xml.Linq.XDocument ShabloniFail;
        
        /// <summary>
        /// A rectangular two-dimensional array; once created, both dimensions are fixed, so a
        /// different size needs a new array.
        /// </summary>
        private int[,] TriGada;
        
        /// <summary>
        /// Like every array field here, this is null until allocated, and its length cannot change
        /// afterwards. Indexing past the allocated length throws IndexOutOfRangeException.
        /// </summary>
        private string[] BrigadaObhodNazvanie;
        
        private string[] SmenaObhodNazvanie;
        
        private string[] SmenaObhodKratkoe;
        
        private string[] SmenaObhodSvet;
        
        private string[] SmenaObhodNachalo;
        
        private string[] SmenaObhodKonets;
        
        /// <summary>
        /// The bool arrays start with every element false once allocated, so an entry that is never
        /// set reads as unchecked.
        /// </summary>
        private bool[] SmenaObhodNachaloGalochka;
        
        private bool[] SmenaObhodKonetsGalochka;
        
        private string[] SmenaPonedelnikObhodNachalo;
        
        private string[] SmenaPonedelnikObhodKonets;
        
        private bool[] SmenaPonedelnikObhodNachaloGalochka;
        
        private bool[] SmenaPonedelnikObhodKonetsGalochka;
        
        private string[] SmenaVtornikObhodNachalo;
        
        private string[] SmenaVtornikObhodKonets;
        
        private bool[] SmenaVtornikObhodNachaloGalochka;
        
        private bool[] SmenaVtornikObhodKonetsGalochka;
        
        private string[] SmenaSredaObhodNachalo;
        
        private string[] SmenaSredaObhodKonets;
        
        private bool[] SmenaSredaObhodNachaloGalochka;
        
        private bool[] SmenaSredaObhodKonetsGalochka;
        
        private string[] SmenaChetvergObhodNachalo;
        
        private string[] SmenaChetvergObhodKonets;
        
        private bool[] SmenaChetvergObhodNachaloGalochka;
        
        private bool[] SmenaChetvergObhodKonetsGalochka;
        
        private string[] SmenaPiatnisaObhodNachalo;
        
        private string[] SmenaPiatnisaObhodKonets;
        
        private bool[] SmenaPiatnisaObhodNachaloGalochka;
        
        private bool[] SmenaPiatnisaObhodKonetsGalochka;
        
        private string[] SmenaSubbotaObhodNachalo;
        
        private string[] SmenaSubbotaObhodKonets;
        
        private bool[] SmenaSubbotaObhodNachaloGalochka;
        
        private bool[] SmenaSubbotaObhodKonetsGalochka;
        
        private string[] SmenaVoskresenieObhodNachalo;
        
        private string[] SmenaVoskresenieObhodKonets;
        
        private bool[] SmenaVoskresenieObhodNachaloGalochka;
        
        private bool[] SmenaVoskresenieObhodKonetsGalochka;
        
        private string[] SmenaPredprazdnikObhodNachalo;
        
        private string[] SmenaPredprazdnikObhodKonets;
        
        private bool[] SmenaPredprazdnikObhodNachaloGalochka;
        
        private bool[] SmenaPredprazdnikObhodKonetsGalochka;
        
        private string[] SmenaPrazdnikObhodNachalo;
        
        private string[] SmenaPrazdnikObhodKonets;
        
        private bool[] SmenaPrazdnikObhodNachaloGalochka;
        
        private bool[] SmenaPrazdnikObhodKonetsGalochka;
        
        /// <summary>
        /// False until set.
        /// </summary>
        private bool ProkrutkaSmenGalochka;
        
        private bool ProkrutkaBrigadGalochka;
        
        private string GrafikiObnovlenie;
        
        private bool WhiteTheme;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/%D0%A1%D0%BC%D0%B5%D0%BD%D1%89%D0%B8%D0%BA;component/Grafiki/NewGrafik" +
                    ".xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.pivot1 = ((Microsoft.Phone.Controls.Pivot)(this.FindName("pivot1")));
            this.GridGrafik = ((System.Windows.Controls.Grid)(this.FindName("GridGrafik")));
            this.scrollViewer1 = ((System.Windows.Controls.ScrollViewer)(this.FindName("scrollViewer1")));
            this.stackPanel1 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel1")));
            this.textBlock1 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock1")));
            this.textBox1 = ((System.Windows.Controls.TextBox)(this.FindName("textBox1")));
            this.listPicker1 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker1")));
            this.listPicker2 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker2")));
            this.canvas1 = ((System.Windows.Controls.Canvas)(this.FindName("canvas1")));
            this.textBlock2 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock2")));
            this.GridSmeschenie = ((System.Windows.Controls.Grid)(this.FindName("GridSmeschenie")));
            this.datePicker1 = ((Microsoft.Phone.Controls.DatePicker)(this.FindName("datePicker1")));
            this.listPicker3 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker3")));
            this.canvas2 = ((System.Windows.Controls.Canvas)(this.FindName("canvas2")));
            this.GridSmeni = ((System.Windows.Controls.Grid)(this.FindName("GridSmeni")));
            this.textBlock4 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock4")));
            this.ScrollViewer1 = ((System.Windows.Controls.ScrollViewer)(this.FindName("ScrollViewer1")));
            this.textBlock5 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock5")));
            this.textBox2 = ((System.Windows.Controls.TextBox)(this.FindName("textBox2")));
            this.listPicker4 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker4")));
            this.listPicker5 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker5")));
            this.timePicker1 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker1")));
            this.checkBox1 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox1")));
            this.timePicker2 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker2")));
            this.checkBox2 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox2")));
            this.button3 = ((System.Windows.Controls.Button)(this.FindName("button3")));
            this.border10 = ((System.Windows.Controls.Border)(this.FindName("border10")));
            this.textBlock9 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock9")));
            this.checkBox10 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox10")));
            this.StackPanel20 = ((System.Windows.Controls.StackPanel)(this.FindName("StackPanel20")));
            this.border1 = ((System.Windows.Controls.Border)(this.FindName("border1")));
            this.checkBox11 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox11")));
            this.WrapPanel1 = ((Microsoft.Phone.Controls.WrapPanel)(this.FindName("WrapPanel1")));
            this.timePicker3 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker3")));
            this.checkBox12 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox12")));
            this.WrapPanel2 = ((Microsoft.Phone.Controls.WrapPanel)(this.FindName("WrapPanel2")));
            this.timePicker4 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker4")));
            this.checkBox13 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox13")));
            this.border2 = ((System.Windows.Controls.Border)(this.FindName("border2")));
            this.checkBox14 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox14")));
            this.timePicker5 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker5")));
            this.checkBox15 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox15")));
            this.timePicker6 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker6")));
            this.checkBox16 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox16")));
            this.border3 = ((System.Windows.Controls.Border)(this.FindName("border3")));
            this.checkBox17 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox17")));
            this.timePicker7 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker7")));
            this.checkBox18 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox18")));
            this.timePicker8 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker8")));
            this.checkBox19 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox19")));
            this.border4 = ((System.Windows.Controls.Border)(this.FindName("border4")));
            this.checkBox20 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox20")));
            this.timePicker9 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker9")));
            this.checkBox21 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox21")));
            this.timePicker10 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker10")));
            this.checkBox22 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox22")));
            this.border5 = ((System.Windows.Controls.Border)(this.FindName("border5")));
            this.checkBox23 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox23")));
            this.timePicker11 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker11")));
            this.checkBox24 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox24")));
            this.timePicker12 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker12")));
            this.checkBox25 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox25")));
            this.border6 = ((System.Windows.Controls.Border)(this.FindName("border6")));
            this.checkBox26 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox26")));
            this.timePicker13 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker13")));
            this.checkBox27 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox27")));
            this.timePicker14 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker14")));
            this.checkBox28 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox28")));
            this.border7 = ((System.Windows.Controls.Border)(this.FindName("border7")));
            this.checkBox29 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox29")));
            this.timePicker15 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker15")));
            this.checkBox30 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox30")));
            this.timePicker16 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker16")));
            this.checkBox31 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox31")));
            this.border8 = ((System.Windows.Controls.Border)(this.FindName("border8")));
            this.checkBox32 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox32")));
            this.timePicker17 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker17")));
            this.checkBox33 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox33")));
            this.timePicker18 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker18")));
            this.checkBox34 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox34")));
            this.border9 = ((System.Windows.Controls.Border)(this.FindName("border9")));
            this.checkBox35 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox35")));
            this.timePicker19 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker19")));
            this.checkBox36 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox36")));
            this.timePicker20 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker20")));
            this.checkBox37 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox37")));
            this.GridBrigadi = ((System.Windows.Controls.Grid)(this.FindName("GridBrigadi")));
            this.textBlock6 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock6")));
            this.textBlock7 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock7")));
            this.textBox3 = ((System.Windows.Controls.TextBox)(this.FindName("textBox3")));
            this.button4 = ((System.Windows.Controls.Button)(this.FindName("button4")));
            this.GridVichodnie = ((System.Windows.Controls.Grid)(this.FindName("GridVichodnie")));
            this.textBlock8 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock8")));
            this.checkBox3 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox3")));
            this.checkBox4 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox4")));
            this.checkBox5 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox5")));
            this.checkBox6 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox6")));
            this.checkBox7 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox7")));
            this.checkBox8 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox8")));
            this.checkBox9 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox9")));
            this.stackPanel2 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel2")));
            this.stackPanel3 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel3")));
            this.textBlock3 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock3")));
            this.textBlock10 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock10")));
            this.border14 = ((System.Windows.Controls.Border)(this.FindName("border14")));
            this.stackPanel4 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel4")));
            this.textBlock11 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock11")));
            this.textBlock12 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock12")));
            this.border15 = ((System.Windows.Controls.Border)(this.FindName("border15")));
            this.stackPanel5 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel5")));
            this.textBlock13 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock13")));
            this.textBlock14 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock14")));
            this.border16 = ((System.Windows.Controls.Border)(this.FindName("border16")));
            this.stackPanel6 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel6")));
            this.textBlock15 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock15")));
            this.textBlock16 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock16")));
            this.border17 = ((System.Windows.Controls.Border)(this.FindName("border17")));
            this.stackPanel7 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel7")));
            this.textBlock17 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock17")));
            this.textBlock18 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock18")));
            this.border11 = ((System.Windows.Controls.Border)(this.FindName("border11")));
            this.stackPanel8 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel8")));
            this.textBlock19 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock19")));
            this.textBlock20 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock20")));
            this.stackPanel9 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel9")));
            this.border12 = ((System.Windows.Controls.Border)(this.FindName("border12")));
            this.stackPanel10 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel10")));
            this.textBlock21 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock21")));
            this.textBlock22 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock22")));
            this.stackPanel11 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel11")));
            this.border13 = ((System.Windows.Controls.Border)(this.FindName("border13")));
            this.stackPanel12 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel12")));
            this.textBlock23 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock23")));
            this.textBlock24 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock24")));
            this.stackPanel13 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel13")));
        }
        
        /// <summary>
        /// Public auto-property, so code outside the page can set it. InitializeComponent never
        /// touches it, so it keeps whatever was assigned and is null if nothing was.
        /// </summary>
        public string ShablonVibrali { get; set; }
    }
}

#pragma warning restore 1591
