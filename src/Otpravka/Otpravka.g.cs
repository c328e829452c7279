#pragma warning disable 1591

namespace Сменщик.Otpravka {
    
    
    /// <summary>
    /// Otpravka
    /// </summary>
    public partial class Otpravka : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal System.Windows.Controls.Grid GridGrafik;
        
        internal System.Windows.Controls.ScrollViewer scrollViewer1;
        
        internal System.Windows.Controls.StackPanel stackPanel1;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker1;
        
        internal Microsoft.Phone.Controls.DatePicker datePicker1;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/%D0%A1%D0%BC%D0%B5%D0%BD%D1%89%D0%B8%D0%BA;component/Otpravka/Otpravka.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.GridGrafik = ((System.Windows.Controls.Grid)(this.FindName("GridGrafik")));
            this.scrollViewer1 = ((System.Windows.Controls.ScrollViewer)(this.FindName("scrollViewer1")));
            this.stackPanel1 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel1")));
            this.listPicker1 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker1")));
            this.datePicker1 = ((Microsoft.Phone.Controls.DatePicker)(this.FindName("datePicker1")));
            this.datePicker2 = ((Microsoft.Phone.Controls.DatePicker)(this.FindName("datePicker2")));
        }
    }
}

#pragma warning restore 1591
