using Сменщик;

namespace Сменщик
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    public class LocalizedStrings
    {
        /// <summary>
        /// One static instance serves every binding that goes through this class.
        /// </summary>
        private static AppResources localizedresources = new AppResources();

        public AppResources Localizedresources { get { return localizedresources; } }
    }
}
