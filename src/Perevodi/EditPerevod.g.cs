#pragma warning disable 1591

namespace Сменщик {
    
    
    /// <summary>
    /// EditPerevod
    /// </summary>
    public partial class EditPerevod : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal System.Windows.Controls.TextBlock textBlock1;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker2;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker3;
        
        internal Microsoft.Phone.Controls.DatePicker datePicker1;
        
        internal System.Windows.Controls.CheckBox checkBox1;
        
        internal Microsoft.Phone.Controls.DatePicker datePicker2;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/%D0%A1%D0%BC%D0%B5%D0%BD%D1%89%D0%B8%D0%BA;component/Perevodi/EditPerevod.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.textBlock1 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock1")));
            this.listPicker2 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker2")));
            this.listPicker3 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker3")));
            this.datePicker1 = ((Microsoft.Phone.Controls.DatePicker)(this.FindName("datePicker1")));
            this.checkBox1 = ((System.Windows.Controls.CheckBox)(this.FindName("checkBox1")));
            this.datePicker2 = ((Microsoft.Phone.Controls.DatePicker)(this.FindName("datePicker2")));
        }
    }
}

#pragma warning restore 1591
