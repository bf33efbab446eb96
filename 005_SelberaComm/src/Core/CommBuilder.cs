/*
 * Builds communication clients from settings objects or configuration files, and defines the
 * settings types used for HID and USB devices. CommBuilder reads the WorkMode on a CommSettings
 * object and picks a client type for it. For most modes it creates the type in-process with its
 * parameterless constructor. For the two BLE modes it first loads a separate assembly from the
 * folder of the running assembly. The chosen client always gets the same settings object through
 * SetCommSettings before it is returned, so every client starts out configured.
 */
using System;
using System.Reflection;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Holds the identity of a HID device: vendor and product IDs, device path, version and
    /// descriptor strings. Every value constructor sets WorkMode to CommMode.HID, so CommBuilder
    /// maps these settings to the HID client.
    /// </summary>
    [Serializable]
    public class HidCommSettings : CommSettings
    {
        public HidCommSettings() 
		{ 

		}

        public ushort Vid { get; set; }
        public ushort Pid { get; set; }
        public string Path { get; set; }
        public ushort VersionNumber { get; set; }        

        public string Product { get; set; }
        public string Manufacturer { get; set; }
        public string SerialNumber { get; set; }

        /// <summary>
        /// Any field not given is filled with an empty string, and the version with 0, so ToString
        /// can trim Product and SerialNumber without a null check.
        /// </summary>
        public HidCommSettings( ushort vid, ushort pid)
            : this("", "", "", "", vid, pid, 0)
        {
             
        }

        public HidCommSettings(ushort vid, ushort pid, string manufacturer)

            : this("", "", manufacturer, "", vid, pid, 0)
        {

        }

        public HidCommSettings(string product, string serial, string manufacturer, string path, ushort vid, ushort pid, ushort versionNumber)
        {
            Product = product;
            SerialNumber = serial;
            Manufacturer = manufacturer;
            Path = path;
            Vid = vid;
            Pid = pid;
            VersionNumber = versionNumber;
            WorkMode = CommMode.HID;
            
        }

        /// <summary>
        /// VID and PID are printed as four-digit uppercase hex: Vid 255 gives "00FF" and Vid 0x1A2B
        /// gives "1A2B". Product and SerialNumber are trimmed, so both must be non-null.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Product={0}, VID={1:X4}, PID={2:X4}, Version={3}, SerialNumber={4}, Path={5}", Product.Trim(), Vid, Pid,VersionNumber,SerialNumber.Trim(),Path);
        }
    }

    /// <summary>
    /// The USB counterpart of HidCommSettings, with a Location string where the HID type has a
    /// manufacturer. The value constructors set WorkMode to CommMode.USB.
    /// </summary>
    [Serializable]
    public class UsbCommSettings : CommSettings
    {
        public UsbCommSettings()
        {

        }

        public ushort Vid { get; set; }
        public ushort Pid { get; set; }
        public string Location { get; set; }
        public string Path { get; set; }
        public ushort VersionNumber { get; set; }

        public string Product { get; set; }
        public string Manufacturer { get; set; }
        public string SerialNumber { get; set; }

        public UsbCommSettings(ushort vid, ushort pid)
            : this("", "", "", "", vid, pid, 0)
        {

        }

        /// <summary>
        /// The third argument is stored as Location, not as a product or serial string.
        /// </summary>
        public UsbCommSettings(ushort vid, ushort pid, string location)

            : this("", "", location, "", vid, pid, 0)
        {

        }

        public UsbCommSettings(string product, string serial, string location, string path, ushort vid, ushort pid, ushort versionNumber)
        {
            Product = product;
            SerialNumber = serial;
            Location = location;
            Path = path;
            Vid = vid;
            Pid = pid;
            VersionNumber = versionNumber;
            WorkMode = CommMode.USB;

        }

        public override string ToString()
        {
            return string.Format("Product={0}, VID={1:X4}, PID={2:X4},Location={3},Version={4}, SerialNumber={5}, Path={6}", Product.Trim(), Vid, Pid, Location,VersionNumber, SerialNumber.Trim(), Path);
        }
    }

	[Serializable]
	public class CommBuilder
	{
        /// <summary>
        /// Delegates to CreateCommClient and returns the result through its IClient interface. A
        /// null return from the loader or builder passes through unchanged.
        /// </summary>
        public static IClient CreateClient(string configFile)
		{
			return CreateCommClient(configFile);
		}

        public static IClient CreateClient(CommSettings settings)
		{
			return CreateCommClient(settings);
		}

		public static ICommClient CreateCommClient( string configFile )
		{
			// A null result from LoadConfig stops here, and the method returns null instead of a
			// client.
			CommSettings ss = CommSettings.LoadConfig( configFile );

			if( ss == null )
				return null;
				

			return CreateCommClient( ss );
		}

		public static ICommClient CreateCommClient( CommSettings settings )
		{
			if( settings == null )
				return null;
			
			// Maps each supported WorkMode to a full type name. A mode outside the listed cases
			// throws NotImplementedException, not returning null.
			string clientName = "";
			switch( settings.WorkMode )
			{
				case CommMode.SerialPort:
					clientName = "Selbera.Comm.Core.iSerialPortClient";
					break;
                case CommMode.HDXSerialPort:
                    clientName = "Selbera.Comm.Core.iHDXSerialPortClient";
                    break;
				case CommMode.TCP:
					clientName = "Selbera.Comm.Core.iTcpClient";
					break;
				case CommMode.UDP:
					clientName = "Selbera.Comm.Core.iUdpClient";
					break;
                case CommMode.HID:
                    clientName = "Selbera.Comm.Core.iHidClient";
                    break;
                case CommMode.USB:
                    clientName = "Selbera.Comm.Core.iUsbClient";
                    break;
                case CommMode.BLE:
					clientName = "Selbera.IO.Win10BLE.WindowsBLECommClient";
                    break;
                case CommMode.BLED:
                    clientName = "Selbera.IO.BLE11x.BLE11xCommClient";                    
                    break;
                case CommMode.GPIB:
                    clientName = "Selbera.Comm.Core.GPIBClient";
                    break;
                default:
                    throw new NotImplementedException();
			}

            // Types for the non-BLE modes are resolved with Type.GetType from a name that has no
            // assembly qualifier. That works only for types reachable without naming an assembly,
            // such as those in this assembly, and they must have a public parameterless
            // constructor.
            if (settings.WorkMode != CommMode.BLE && settings.WorkMode != CommMode.BLED)
            {
                ICommClient commclient = Activator.CreateInstance(Type.GetType(clientName)) as ICommClient;
                commclient.SetCommSettings(settings);
                return commclient;
            }
            else
            {
                string assFilePath = null;
                string clientTypeName = null;

                if (settings.WorkMode == CommMode.BLE)
                {
                    // The BLE assembly is looked for next to the running assembly. If the first
                    // DLL file is not there, the NetCore-named DLL and its namespace-qualified
                    // type are used instead.
                    assFilePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Selbera.IO.Win10BLE.dll";
                    clientTypeName = "Selbera.IO.Win10BLE.WindowsBLECommClient";

                    bool ret = System.IO.File.Exists(assFilePath);
                    if (!ret)
                    {
                        assFilePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Selbera.IO.Win10BLE.NetCore.dll";
                        clientTypeName = "Selbera.IO.Win10BLE.NetCore.WindowsBLECommClient";
                    }
                    
                }
                if (settings.WorkMode == CommMode.BLED)
                {
                    assFilePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Selbera.IO.BLE11x.dll";
                    clientTypeName = "Selbera.IO.BLE11x.BLE11xCommClient";
                }

                // Any failure inside LoadFrom surfaces as an exception. The null checks give a
                // null client only when the assembly or type lookup itself yields null.
                Assembly bleAss = Assembly.LoadFrom(assFilePath);
                if (bleAss == null) return null;

                Type type = bleAss.GetType(clientTypeName);
                if (type == null) return null;


                // BLE clients are built through a constructor that takes the settings object.
                // SetCommSettings is still called afterwards, so both BLE and non-BLE paths end
                // with the same call.
                ICommClient commclient = Activator.CreateInstance(type, settings) as ICommClient;
                commclient.SetCommSettings(settings);
                return commclient;
            }
        
		}

	}
}
