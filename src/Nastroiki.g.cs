#pragma warning disable 1591

namespace Сменщик {
    
    
    /// <summary>
    /// Nastroiki
    /// </summary>
    public partial class Nastroiki : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal System.Windows.Controls.ScrollViewer scrollViewer1;
        
        internal System.Windows.Controls.StackPanel stackPanel1;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker1;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker2;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker3;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker4;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker5;
        
        internal System.Windows.Controls.Button button9;
        
        internal System.Windows.Controls.Button button10;
        
        internal System.Windows.Controls.Button button1;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/%D0%A1%D0%BC%D0%B5%D0%BD%D1%89%D0%B8%D0%BA;component/Nastroiki.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.scrollViewer1 = ((System.Windows.Controls.ScrollViewer)(this.FindName("scrollViewer1")));
            this.stackPanel1 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel1")));
            this.listPicker1 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker1")));
            this.listPicker2 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker2")));
            this.listPicker3 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker3")));
            this.listPicker4 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker4")));
            this.listPicker5 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker5")));
            this.button9 = ((System.Windows.Controls.Button)(this.FindName("button9")));
            this.button10 = ((System.Windows.Controls.Button)(this.FindName("button10")));
            this.button1 = ((System.Windows.Controls.Button)(this.FindName("button1")));
        }
    }
}

#pragma warning restore 1591
