#pragma warning disable 1591

namespace Сменщик {
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/%D0%A1%D0%BC%D0%B5%D0%BD%D1%89%D0%B8%D0%BA;component/App.xaml", System.UriKind.Relative));
        }
    }
}

#pragma warning restore 1591
