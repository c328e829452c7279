namespace Сменщик
{
    /// <summary>
    /// The view model App keeps for the pages. The pages read their data from the XML files
    /// themselves, so loading it only records that it was done.
    /// </summary>
    public class MainViewModel
    {
        public bool IsDataLoaded { get; private set; }

        public void LoadData()
        {
            IsDataLoaded = true;
        }
    }
}
