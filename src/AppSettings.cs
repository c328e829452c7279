/*
 * Wraps the application's IsolatedStorageSettings dictionary in typed properties, each pairing a
 * string key with a default value. Reading a property goes through GetValueOrDefault, which
 * returns the stored object cast to the property type, or the default when the key is absent.
 * Writing a property goes through AddOrUpdateValue and then Save, so every assignment is written
 * to storage at once. All properties share the one dictionary fetched in the constructor, so
 * separate AppSettings instances read and write the same stored values.
 */
using System;
using System.Linq;
using System.Windows;
using System.IO.IsolatedStorage;

namespace Сменщик
{
    public class AppSettings
    {
        /// <summary>
        /// Storage keys. The key string is what identifies a value in the dictionary, so renaming
        /// one leaves the value stored under the old key unreachable, and the property falls back
        /// to its default.
        /// </summary>
        const string CheckBoxSettingKeyName = "CheckBoxSetting";
        const string ListBoxSettingKeyName = "ListBoxSetting";
        const string RadioButton1SettingKeyName = "RadioButton1Setting";
        const string RadioButton2SettingKeyName = "RadioButton2Setting";
        const string RadioButton3SettingKeyName = "RadioButton3Setting";
        const string UsernameSettingKeyName = "UsernameSetting";
        const string PasswordSettingKeyName = "PasswordSetting";
        /// <summary>
        /// PassSetting is stored under "count", so a search for the property name will not find its
        /// stored key.
        /// </summary>
        const string PassKeyName = "count";
        const string SmenschikOsnovnoiKeyName = "SmenschikOsnovnoi";
        const string FonKeyName = "FonOsnovnoi";
        const string AppBarOpacityKeyName = "AppBarOpacity";
        const string SvetVichodnoiKeyName = "SvetVichodnoi";
        const string TileKeyName = "Tile";
        const string BudilnikDataEndKeyName = "BudilnikDataEnd";
        const string BudilnikPeriodKeyName = "BudilnikPeriod";
        const string BudilnikVremiaKeyName = "BudilnikVremia";
        const string BudilnikVklucheniKeyName = "BudilnikVklucheni";
        const string BudilnikMelodiaKeyName = "BudilnikMelodia";
        const string DemoPrimerKeyName = "DemoPrimer";
        const string SaitKeyName = "Sait";

        /// <summary>
        /// Defaults are returned while a key has never been written. They are not stored, so a
        /// property keeps returning its default until its setter runs once.
        /// </summary>
        const bool CheckBoxSettingDefault = true;
        const int ListBoxSettingDefault = 0;
        /// <summary>
        /// Of the three radio-button defaults only the first is true, so a fresh install starts
        /// with the first option chosen; the setters write each of the three flags independently.
        /// </summary>
        const bool RadioButton1SettingDefault = true;
        const bool RadioButton2SettingDefault = false;
        const bool RadioButton3SettingDefault = false;
        const string UsernameSettingDefault = "";
        const string PasswordSettingDefault = "";
        const int PassSettingDefault = 0;
        /// <summary>
        /// A null default means SmenschikOsnovnoiSetting returns null, not an empty string, until
        /// some name is saved, so readers must handle null.
        /// </summary>
        const string SmenschikOsnovnoiSettingDefault = null;
        const string FonSettingDefault = "/Images/33_400х800.png";
        const double AppBarOpacitySettingDefault = 0.7;
        const string SvetVichodnoiSettingDefault = "Black";
        const bool TileSettingDefault = false;
        /// <summary>
        /// Kept as text and turned into a DateTime by DateTime.Parse in the getter each time the
        /// key is missing.
        /// </summary>
        const string BudilnikDataEndSettingDefault = "01/01/0001 11:59:59 AM";
        const int BudilnikPeriodSettingDefault = 15;
        const string BudilnikVremiaSettingDefault = "00:00:00";
        const bool BudilnikVklucheniSettingDefault = false;
        const string BudilnikMelodiaSettingDefault = "/Audio/Ring01.wma";
        const bool DemoPrimerSettingDefault = false;
        const string SaitSettingDefault = "http://program-site.example/";


        /// <summary>
        /// Reference to the application-wide settings dictionary; it is assigned once in the
        /// constructor and used by every method below.
        /// </summary>
        IsolatedStorageSettings isolatedStore;
        System.Globalization.DateTimeFormatInfo myDTFI = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat;
        System.Globalization.DateTimeFormatInfo my_en_US = new System.Globalization.CultureInfo("en-US").DateTimeFormat;

        /// <summary>
        /// Fetches IsolatedStorageSettings.ApplicationSettings; any exception from that call is
        /// caught and discarded.
        /// </summary>
        public AppSettings()
        {
            try
            {
                isolatedStore = IsolatedStorageSettings.ApplicationSettings;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds the key when it is absent, or replaces its value when present, and returns whether
        /// a write happened. It does not persist anything, so callers follow it with Save, as every
        /// setter here does.
        /// </summary>
        public bool AddOrUpdateValue(string Key, Object value)
        {
            bool valueChanged = false;

            if (isolatedStore.Contains(Key))
            {
                // Both operands are typed object, so != compares references, not values.
                if (isolatedStore[Key] != value)
                {
                    isolatedStore[Key] = value;
                    valueChanged = true;
                }
            }
            else
            {
                isolatedStore.Add(Key, value);
                valueChanged = true;
            }
            return valueChanged;
        }

        /// <summary>
        /// Returns the stored object for Key cast to valueType, or defaultValue when the key is
        /// absent. For value types the cast is an unbox, so a value stored as int cannot be read
        /// back as double; it throws InvalidCastException.
        /// </summary>
        public valueType GetValueOrDefault<valueType>(string Key, valueType defaultValue)
        {
            valueType value;

            if (isolatedStore.Contains(Key))
            {
                value = (valueType)isolatedStore[Key];
            }
            else
            {
                value = defaultValue;
            }
            return value;
        }

        /// <summary>
        /// Writes the whole settings dictionary to isolated storage. Every property setter calls
        /// this right after AddOrUpdateValue.
        /// </summary>
        public void Save()
        {
            isolatedStore.Save();
        }
        /// <summary>
        /// Each property below follows one pattern: the getter reads with its own key and default,
        /// and the setter stores the value and saves at once. For example, CheckBoxSetting reads
        /// true on a fresh install; after it is set to false, later reads return false, including
        /// reads from new AppSettings instances.
        /// </summary>
        public bool CheckBoxSetting
        {
            get
            {
                return GetValueOrDefault<bool>(CheckBoxSettingKeyName, CheckBoxSettingDefault);
            }
            set
            {
                AddOrUpdateValue(CheckBoxSettingKeyName, value);
                Save();
            }
        }


        /// <summary>
        /// Integer, 0 when unset. The int in the getter must match the type the setter stored, or
        /// the unbox fails.
        /// </summary>
        public int ListBoxSetting
        {
            get
            {
                return GetValueOrDefault<int>(ListBoxSettingKeyName, ListBoxSettingDefault);
            }
            set
            {
                AddOrUpdateValue(ListBoxSettingKeyName, value);
                Save();
            }
        }


        public bool RadioButton1Setting
        {
            get
            {
                return GetValueOrDefault<bool>(RadioButton1SettingKeyName, RadioButton1SettingDefault);
            }
            set
            {
                AddOrUpdateValue(RadioButton1SettingKeyName, value);
                Save();
            }
        }


        public bool RadioButton2Setting
        {
            get
            {
                return GetValueOrDefault<bool>(RadioButton2SettingKeyName, RadioButton2SettingDefault);
            }
            set
            {
                AddOrUpdateValue(RadioButton2SettingKeyName, value);
                Save();
            }
        }


        public bool RadioButton3Setting
        {
            get
            {
                return GetValueOrDefault<bool>(RadioButton3SettingKeyName, RadioButton3SettingDefault);
            }
            set
            {
                AddOrUpdateValue(RadioButton3SettingKeyName, value);
                Save();
            }
        }

        public string UsernameSetting
        {
            get
            {
                return GetValueOrDefault<string>(UsernameSettingKeyName, UsernameSettingDefault);
            }
            set
            {
                AddOrUpdateValue(UsernameSettingKeyName, value);
                Save();
            }
        }


        public string PasswordSetting
        {
            get
            {
                return GetValueOrDefault<string>(PasswordSettingKeyName, PasswordSettingDefault);
            }
            set
            {
                AddOrUpdateValue(PasswordSettingKeyName, value);
                Save();
            }
        }

        /// <summary>
        /// Read and written under the "count" key, with default 0.
        /// </summary>
        public int PassSetting
        {
            get
            {
                return GetValueOrDefault<int>(PassKeyName, PassSettingDefault);

            }
            set
            {
                AddOrUpdateValue(PassKeyName, value);
                Save();
            }
        }

        /// <summary>
        /// The value read back is exactly the string last assigned, including null.
        /// </summary>
        public string SmenschikOsnovnoiSetting
        {
            get
            {
                return GetValueOrDefault<string>(SmenschikOsnovnoiKeyName, SmenschikOsnovnoiSettingDefault);

            }
            set
            {
                AddOrUpdateValue(SmenschikOsnovnoiKeyName, value);
                Save();
            }
        }

        /// <summary>
        /// Relative image path; NewSmenschik turns it into a relative Uri for its page background
        /// in the dark theme.
        /// </summary>
        public string FonSetting
        {
            get
            {
                return GetValueOrDefault<string>(FonKeyName, FonSettingDefault);
            }
            set
            {
                AddOrUpdateValue(FonKeyName, value);
                Save();
            }
        }

        /// <summary>
        /// Double, 0.7 when unset; NewSmenschik assigns it directly to ApplicationBar.Opacity.
        /// </summary>
        public double AppBarOpacitySetting
        {
            get
            {
                return GetValueOrDefault<double>(AppBarOpacityKeyName, AppBarOpacitySettingDefault);
            }
            set
            {
                AddOrUpdateValue(AppBarOpacityKeyName, value);
                Save();
            }
        }

        public string SvetVichodnoiSetting
        {
            get
            {
                return GetValueOrDefault<string>(SvetVichodnoiKeyName, SvetVichodnoiSettingDefault);
            }
            set
            {
                AddOrUpdateValue(SvetVichodnoiKeyName, value);
                Save();
            }
        }

        public bool TileSetting
        {
            get
            {
                return GetValueOrDefault<bool>(TileKeyName, TileSettingDefault);
            }
            set
            {
                AddOrUpdateValue(TileKeyName, value);
                Save();
            }
        }

        /// <summary>
        /// While the key is missing, the default comes from parsing BudilnikDataEndSettingDefault
        /// on every read. Once a value is set, the stored DateTime itself is returned without any
        /// parsing.
        /// </summary>
        public DateTime BudilnikDataEndSetting
        {
            get
            {
                return GetValueOrDefault<DateTime>(BudilnikDataEndKeyName, DateTime.Parse(BudilnikDataEndSettingDefault));
            }
            set
            {
                AddOrUpdateValue(BudilnikDataEndKeyName, value);
                Save();
            }
        }

        /// <summary>
        /// Integer, 15 when unset.
        /// </summary>
        public int BudilnikPeriodSetting
        {
            get
            {
                return GetValueOrDefault<int>(BudilnikPeriodKeyName, BudilnikPeriodSettingDefault);
            }
            set
            {
                AddOrUpdateValue(BudilnikPeriodKeyName, value);
                Save();
            }
        }

        /// <summary>
        /// Kept as a string, not a TimeSpan, with default "00:00:00"; any parsing is left to the
        /// reader.
        /// </summary>
        public string BudilnikVremiaSetting
        {
            get
            {
                return GetValueOrDefault<string>(BudilnikVremiaKeyName, BudilnikVremiaSettingDefault);
            }
            set
            {
                AddOrUpdateValue(BudilnikVremiaKeyName, value);
                Save();
            }
        }

        public bool BudilnikVklucheniSetting
        {
            get
            {
                return GetValueOrDefault<bool>(BudilnikVklucheniKeyName, BudilnikVklucheniSettingDefault);
            }
            set
            {
                AddOrUpdateValue(BudilnikVklucheniKeyName, value);
                Save();
            }
        }

        /// <summary>
        /// Relative path string, with a default under /Audio.
        /// </summary>
        public string BudilnikMelodiaSetting
        {
            get
            {
                return GetValueOrDefault<string>(BudilnikMelodiaKeyName, BudilnikMelodiaSettingDefault);
            }
            set
            {
                AddOrUpdateValue(BudilnikMelodiaKeyName, value);
                Save();
            }
        }

        public bool DemoPrimerSetting
        {
            get
            {
                return GetValueOrDefault<bool>(DemoPrimerKeyName, DemoPrimerSettingDefault);
            }
            set
            {
                AddOrUpdateValue(DemoPrimerKeyName, value);
                Save();
            }
        }

        /// <summary>
        /// String, defaulting to the address held in SaitSettingDefault.
        /// </summary>
        public string SaitSetting
        {
            get
            {
                return GetValueOrDefault<string>(SaitKeyName, SaitSettingDefault);
            }
            set
            {
                AddOrUpdateValue(SaitKeyName, value);
                Save();
            }
        }
    }
}
