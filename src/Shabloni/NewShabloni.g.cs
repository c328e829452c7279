#pragma warning disable 1591

namespace Сменщик {
    
    
    /// <summary>
    /// NewShabloni
    /// </summary>
    public partial class NewShabloni : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal Microsoft.Phone.Controls.Pivot pivot1;
        
        internal System.Windows.Controls.ScrollViewer scrollViewer1;
        
        internal System.Windows.Controls.StackPanel stackPanel1;
        
        internal System.Windows.Controls.TextBlock textBlock1;
        
        internal System.Windows.Controls.TextBox textBox1;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker1;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker2;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker3;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker5;
        
        internal System.Windows.Controls.ScrollViewer scrollViewer2;
        
        internal System.Windows.Controls.StackPanel stackPanel2;
        
        internal System.Windows.Controls.Button button5;
        
        internal Microsoft.Phone.Controls.WrapPanel wrapPanel1;
        
        internal System.Windows.Controls.Button button6;
        
        internal Microsoft.Phone.Controls.ListPicker listPicker4;
        
        internal System.Windows.Controls.Button button3;
        
        internal System.Windows.Controls.Button button4;
        
        internal System.Windows.Controls.Canvas canvas1;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/%D0%A1%D0%BC%D0%B5%D0%BD%D1%89%D0%B8%D0%BA;component/Shabloni/NewShabloni.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.pivot1 = ((Microsoft.Phone.Controls.Pivot)(this.FindName("pivot1")));
            this.scrollViewer1 = ((System.Windows.Controls.ScrollViewer)(this.FindName("scrollViewer1")));
            this.stackPanel1 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel1")));
            this.textBlock1 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock1")));
            this.textBox1 = ((System.Windows.Controls.TextBox)(this.FindName("textBox1")));
            this.listPicker1 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker1")));
            this.listPicker2 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker2")));
            this.listPicker3 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker3")));
            this.listPicker5 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker5")));
            this.scrollViewer2 = ((System.Windows.Controls.ScrollViewer)(this.FindName("scrollViewer2")));
            this.stackPanel2 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel2")));
            this.button5 = ((System.Windows.Controls.Button)(this.FindName("button5")));
            this.wrapPanel1 = ((Microsoft.Phone.Controls.WrapPanel)(this.FindName("wrapPanel1")));
            this.button6 = ((System.Windows.Controls.Button)(this.FindName("button6")));
            this.listPicker4 = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("listPicker4")));
            this.button3 = ((System.Windows.Controls.Button)(this.FindName("button3")));
            this.button4 = ((System.Windows.Controls.Button)(this.FindName("button4")));
            this.canvas1 = ((System.Windows.Controls.Canvas)(this.FindName("canvas1")));
        }
    }
}

#pragma warning restore 1591
