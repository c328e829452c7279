#pragma warning disable 1591

namespace Сменщик {
    
    
    /// <summary>
    /// OProgramme
    /// </summary>
    public partial class OProgramme : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal System.Windows.Controls.StackPanel stackPanel1;
        
        internal System.Windows.Controls.TextBlock textBlock3;
        
        internal System.Windows.Controls.TextBlock textBlock4;
        
        internal System.Windows.Controls.TextBlock textBlock7;
        
        internal System.Windows.Controls.TextBlock textBlock8;
        
        internal System.Windows.Controls.TextBlock textBlock10;
        
        internal System.Windows.Controls.TextBlock textBlock11;
        
        internal System.Windows.Controls.TextBlock textBlock12;
        
        internal System.Windows.Controls.TextBlock textBlock13;
        
        internal System.Windows.Controls.TextBlock textBlock14;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/%D0%A1%D0%BC%D0%B5%D0%BD%D1%89%D0%B8%D0%BA;component/OProgramme.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.stackPanel1 = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel1")));
            this.textBlock3 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock3")));
            this.textBlock4 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock4")));
            this.textBlock7 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock7")));
            this.textBlock8 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock8")));
            this.textBlock10 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock10")));
            this.textBlock11 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock11")));
            this.textBlock12 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock12")));
            this.textBlock13 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock13")));
            this.textBlock14 = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock14")));
        }
    }
}

#pragma warning restore 1591
