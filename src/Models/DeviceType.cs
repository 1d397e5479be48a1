namespace ElviLor.Web.Models
{
    /// <summary>
    /// Desktop has no explicit value but is 1 by C# rules. Unknown is 0 and so the default.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Not able to determine device type. Default value
        /// </summary>
        Unknown = 0 ,
        /// <summary>
        /// Desktop device type
        /// </summary>
        Desktop ,
        /// <summary>
        /// Tablet device type
        /// </summary>
        Tablet = 2,
        /// <summary>
        /// Mobile device type
        /// </summary>
        Mobile  = 3
             
    }
}
