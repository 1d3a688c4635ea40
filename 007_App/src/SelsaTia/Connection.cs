/*
 * Lists connection types, each with a display label in its Description attribute.
 */
namespace SelsaTia
{
    [System.Reflection.Obfuscation(Exclude=true)]
    public enum Connection : int
    {
        [System.ComponentModel.Description("Unknown")]
        Unknown = -1,
        [System.ComponentModel.Description("None")]
        None = 0,
        /// <summary>
        /// Members after None are numbered implicitly, so USB is 1 and Network is 6, and inserting
        /// a member shifts every later value.
        /// </summary>
        [System.ComponentModel.Description("USB")]
        USB,
        [System.ComponentModel.Description("I2C")]
        I2C,
        [System.ComponentModel.Description("SPI")]
        SPI,
        [System.ComponentModel.Description("USB to I2C Bridge")]
        USBI2CBridge,
        [System.ComponentModel.Description("USB to SPI Bridge")]
        USBSPIBridge,
        [System.ComponentModel.Description("Network")]
        Network,
    }
}
