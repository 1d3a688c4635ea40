/*
 * Holds shared configuration definitions: a signed filter-type enum, a string message delegate,
 * product-ID string constants, a level enum and a single-method naming interface.
 */
using System.ComponentModel;

namespace Common
{
    /// <summary>
    /// Invalid is -1, so LowPass starts at 0, one below SensorFilterType in FlashImage.
    /// </summary>
    internal enum ConfigFilterType : sbyte
    {
        [Description("Invalid")]
        Invalid = -1,
        [Description("LPF")]
        LowPass = 0,
        [Description("HPF")]
        HighPass = 1,
        [Description("BPF")]
        BandPass = 2,
        [Description("APF")]
        AllPass = 3,
        [Description("Undefined")]
        Undefined = 4,
    }

    internal delegate void ConfigMessageHandler(string message);

    internal static class ConfigConstants
    {
        public const string Empty = "";
        public const string LegacyVersion = "LegacyVersion";
        /// <summary>
        /// Each constant joins several IDs with the '|' character.
        /// </summary>
        public const string ProductIds = "8913|8915";
        public const string ExtendedProductIds = "WT0031|8758|8760|8761|6739";
        public const string LegacyProductIds = "WT0032|8762|6740";
    }

    public enum ConfigLevel : int
    {
        Default = 0,
        Custom = 1,
        Advanced = 2,
        Expert = 3,
    }

    internal interface IConfigNamer
    {
        string GetName();
    }
}
