/*
 * Declares configuration callback delegates, string constants and small int-backed enums, with
 * LogMode giving its four values a second set of names.
 */
namespace Configuration
{
    internal delegate void ConfigChanged(string message);

    public delegate bool ConfigFilter(string value);
    
    internal static class ConfigKeys
    {
        /// <summary>
        /// Blank string.
        /// </summary>
        public const string Empty = "";

        /// <summary>
        /// Legacy version.
        /// </summary>
        public const string LegacyVersion = "LegacyVersion";
        
        /// <summary>
        /// Entries are separated by '|': two here, five in ProductIdsB and three in ProductIdsC.
        /// </summary>
        public const string ProductIdsA = "8913|8915";
        
        public const string ProductIdsB = "WT0031|8758|8760|8761|6739";

        public const string ProductIdsC = "WT0032|8762|6740";
    }

    public enum LogMode : int
    {
        Mode0 = 0,
        Mode1 = 1,
        Mode2 = 2,
        Mode3 = 3,
        /// <summary>
        /// These aliases share values with the Mode members, so ToString of 1 may print Mode1 or
        /// Default.
        /// </summary>
        None = Mode0,
        Default = Mode1,
        Normal = Mode2,
        A = Mode3,
    }

    internal enum AlertLevel : int
    {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
    }

    internal enum ConfigState : int
    {
        State0 = 0,
        State1 = 1,
    }
}
