#pragma warning disable 1591

namespace Сменщик {
    
    
    /// <summary>
    /// Budilniki
    /// </summary>
    public partial class Budilniki : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal Microsoft.Phone.Controls.Pivot pivot1;
        
        internal System.Windows.Controls.ScrollViewer scrollViewer1;
        
        internal System.Windows.Controls.StackPanel stackPanel1;
        
        internal Microsoft.Phone.Controls.DatePicker datePicker1;
        
        internal Microsoft.Phone.Controls.TimePicker timePicker1;
        
        internal System.Windows.Controls.TextBlock textBlock1;
        
        internal System.Windows.Controls.TextBox textBox1;
        
        internal System.Windows.Controls.ScrollViewer scrollViewer2;
        
        internal System.Windows.Controls.StackPanel stackPanel2;
        
        internal System.Windows.Controls.TextBlock textBlock2;
        
        internal System.Windows.Controls.StackPanel stackPanel3;
        
        internal System.Windows.Controls.TextBox textBox2;
        
        internal System.Windows.Controls.TextBlock textBlock3;
        
        internal System.Windows.Controls.TextBox textBox3;
        
        internal System.Windows.Controls.TextBlock textBlock4;
        
        internal System.Windows.Controls.ListBox ReminderListBox;
        
        internal System.Windows.Controls.Button button1;
        
        internal System.Windows.Controls.Button button2;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/%D0%A1%D0%BC%D0%B5%D0%BD%D1%89%D0%B8%D0%BA;component/Budilniki/Budilniki.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.pivot1 = ((Microsoft.Phone.Controls.Pivot)(this.FindName("pivot1")));
            this.scrollViewer1 = ((System.Windows.Controls.ScrollViewer)(this.FindName("scrollViewer1")));
            this.stackPanel1 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel1")));
            this.datePicker1 = ((Microsoft.Phone.Controls.DatePicker)(this.FindName("datePicker1")));
            this.timePicker1 = ((Microsoft.Phone.Controls.TimePicker)(this.FindName("timePicker1")));
            this.textBlock1 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock1")));
            this.textBox1 = ((System.Windows.Controls.TextBox)(this.FindName("textBox1")));
            this.scrollViewer2 = ((System.Windows.Controls.ScrollViewer)(this.FindName("scrollViewer2")));
            this.stackPanel2 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel2")));
            this.textBlock2 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock2")));
            this.stackPanel3 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel3")));
            this.textBox2 = ((System.Windows.Controls.TextBox)(this.FindName("textBox2")));
            this.textBlock3 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock3")));
            this.textBox3 = ((System.Windows.Controls.TextBox)(this.FindName("textBox3")));
            this.textBlock4 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock4")));
            this.ReminderListBox = ((System.Windows.Controls.ListBox)(this.FindName("ReminderListBox")));
            this.button1 = ((System.Windows.Controls.Button)(this.FindName("button1")));
            this.button2 = ((System.Windows.Controls.Button)(this.FindName("button2")));
        }
    }
}

#pragma warning restore 1591
