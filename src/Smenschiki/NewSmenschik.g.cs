#pragma warning disable 1591

namespace Сменщик {
    
    
    /// <summary>
    /// NewSmenschik
    /// </summary>
    public partial class NewSmenschik : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal System.Windows.Controls.TextBlock textBlock1;
        
        internal System.Windows.Controls.TextBox textBox1;
        
        internal Microsoft.Phone.Controls.DatePicker datePicker1;
        
        internal Microsoft.Phone.Controls.ListPicker listPickerGrafiki;
        
        internal Microsoft.Phone.Controls.ListPicker listPickerBrigadi;
        
        internal System.Windows.Controls.CheckBox checkBox1;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/%D0%A1%D0%BC%D0%B5%D0%BD%D1%89%D0%B8%D0%BA;component/Smenschiki/NewSmenschik.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.textBlock1 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock1")));
            this.textBox1 = ((System.Windows.Controls.TextBox)(this.FindName("textBox1")));
            this.datePicker1 = ((Microsoft.Phone.Controls.DatePicker)(this.FindName("datePicker1")));
            this.listPickerGrafiki = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPickerGrafiki")));
            this.listPickerBrigadi = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPickerBrigadi")));
            this.checkBox1 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox1")));
        }
    }
}

#pragma warning restore 1591
