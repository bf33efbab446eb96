namespace LibUsbDotNet.DeviceNotify.Info
{
    /// <summary>
    ///<para>&#160;Describes a port device contained in a device notification event.</para> 
    /// </summary>
    public interface IPortNotifyInfo
    {
        /// <summary>
        ///<para>&#160;Gets the informal name of a port device.</para><para>&#160;Gets the informal name of a port device.</para> 
        /// This is extracted from a <see cref="FriendlyName"/> of a device that is registered with the PORTS class Guid.
        /// </summary>
        /// <example>Sample code:
        /// <code lang="cs">
        /// var guidPortNotifier = (PortNotifyInfo)e[DeviceType.Port];
        /// Console.WriteLine(@"Port name = " + guidPortNotifier.Name); // Example: COM1, LPT2
        /// </code>
        /// </example>
        /// <seealso cref="PortNotifyInfo"/>
        string Name { get; }

        /// <summary>
        ///<para>&#160;Gets the string representation of the <see cref="IPortNotifyInfo"/>.</para><para>&#160;Gets the string representation of the <see cref="IPortNotifyInfo"/>.</para> 
        /// Uses <see cref="Name"/>.
        /// </summary>
        /// <example>Sample code:
        /// <code lang="cs">
        /// var guidPortNotifier = (PortNotifyInfo)e[DeviceType.Port];
        /// Console.WriteLine(@"Port info = " + guidPortNotifier); // Example: [PortNotifyInfo] Name = "COM1", Type = "LPTx"
        /// </code>
        /// </example>
        /// <seealso cref="PortNotifyInfo.ToString"/>
        /// <seealso cref="Name"/>
        string ToString();
    }
}
