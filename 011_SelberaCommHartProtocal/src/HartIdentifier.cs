using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.HartProtocal.Common;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// According to Hart specification command 0 response, the hart device identifier is a class that encapsulate the command 0 response's content and provide the methods to extract data from the response content byte array.
    /// </summary>
    /// <remarks>
    /// The content byte array is composed of:
    /// 1. expand byte.
    /// 2. device type: 2 bytes.
    /// 3. hart protocal preambles needed. 1 byte. If the slave is in burst mode or as primary master, this byte is zero.
    /// 4. hart protocal Universal revision. 1 byte.
    /// 5. device revision. 1 byte.
    /// 6. software revision. 1 byte.
    /// 7. hardware revision and decice physical signal code. 1 byte.
    /// 8. flag. 1 byte. It is initialized to 0. When the slave device significantly changes its operation, the master device sets bits to provide feedback to the field maintenance staff that the device should be checked.
    /// 9. device ID: 3 bytes.
    /// 10. manufactor ID. 2 bytes indicates this device is for hart revision 7 or above. When installed into a pre hart revision 7 system, it occupies one byte.
    /// </remarks>
    public class HartIdentifier : IDisposable, ICloneable
    {
        /// <summary>
        /// The basic information and configuraion information contained in cmd response 0.
        /// </summary>
        private byte[] _MetaData = null;
        /// <summary>
        /// The basic information and configuraion information contained in cmd response 0.
        /// </summary>
        public byte[] MetaData
        {
            // This returns the internal array itself, so writing through it changes this
            // identifier.
            get { return _MetaData; }
        }

        /// <summary>
        /// The disposed mark.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// The default avoid using it.
        /// </summary>
        private HartIdentifier()
        {
        }

        /// <summary>
        /// 
        /// Destructor
        /// 
        /// </summary>
        ~HartIdentifier()
        {
            //Do not change this. Resources to be clean up inside Dispose(bool) method.
            Dispose(false);
        }

        /// <summary>
        /// Release the managed or un-managed resources.
        /// </summary>
        public void Dispose()
        {
            //Do not change this. Resources to be clean up inside Dispose(bool) method.
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// As here is no un-managed resource and no need overriding Dispose(bool) method.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;
            // After disposal MetaData is null, and every property that indexes it throws
            // NullReferenceException.
            _MetaData = null;

            disposed = true;
        }

        /// <summary>
        /// implement the ICloneable interface.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            HartIdentifier identifier = (HartIdentifier)this.MemberwiseClone();
            // The metadata copy keeps the clone independent. It throws when MetaData is null, as
            // after Dispose or short input.
            identifier._MetaData = (byte[])MetaData.Clone();
            return identifier;
        }


        public byte Polling_Address
        {
            get { return this._Polling_address; }
            set { this._Polling_address = value; }
        }
        private byte _Polling_address;

        /// <summary>
        /// Create a hart identifier.
        /// </summary>
        /// <param name="pollingAddress"></param>
        /// <param name="identifierData"></param>
        public HartIdentifier(byte pollingAddress, byte[] identifierData)
        {
            // Null or fewer than 12 bytes leaves MetaData null and Polling_Address at 0, but the
            // object is still created. Valid input is copied.
            if(identifierData != null && identifierData.Length >= 12)
            {
                this._Polling_address = pollingAddress;
                this._MetaData = new byte[identifierData.Length];
                identifierData.CopyTo(this._MetaData, 0);
            }
        }

        /// <summary>
        /// Get or set the number of expected preamble bytes in transparant mode for this device.
        /// </summary>
        public byte Preambles
        {
            // The offsets follow the remarks layout, with byte 0 as the expansion byte. The setter
            // changes the preambles used for later requests built from this identifier.
            get { return _MetaData[3]; }
            set { _MetaData[3] = value; }
        }

        /// <summary>
        /// Get this device's Hart revision.
        /// </summary>
        public HartRev Universal_Revision
        {
            get { return (HartRev)_MetaData[4]; }
        }

        /// <summary>
        /// Get this device's  revision.
        /// </summary>
        public byte Device_Revision
        {
            get { return _MetaData[5]; }
        }

        /// <summary>
        /// Get this device's software revision.
        /// </summary>
        public byte Software_Revision
        {
            get { return _MetaData[6]; }
        }

        /// <summary>
        /// Get this device's hardware revision.
        /// </summary>
        public byte Hardware_Revision
        {
            // The upper five bits, shifted down. For example, 0x2A gives 5 here and a signalling
            // code of 2.
            get { return (byte)(_MetaData[7] >> 3); }
        }

        /// <summary>
        /// Indicate this device's type of physical signaling it requires.If device do not use voltage 
        /// mode signals or if code is not available, this byte will be 0.
        /// </summary>
        public byte Physical_Signaling_Code
        {
            get { return (byte)(_MetaData[7] & 0x07); }
        }

        /// <summary>
        /// 
        /// This byte is uded to indicate two type of information. Bit 0-1 are set by the master device
        /// to indicate whether the device is in multi-drop mode.
        /// </summary>
        public byte Device_Func_Flags
        {
            get { return _MetaData[8]; }
        }

        /// <summary>
        /// Return the 3 bytes unique ID of a HART device.
        /// 
        /// </summary>
        public UInt32 Device_ID
        {
            get
            {
                // The device ID is big-endian. For example, 01 02 03 gives 0x010203 = 66051.
                return ((UInt32)_MetaData[9] << 16
                    | (UInt32)_MetaData[10] << 8
                    | (UInt32)_MetaData[11]);
            }
        }

        /// <summary>
        /// Indicates the manufactory.
        /// </summary>
        public ushort Manufacture_ID
        {
            get 
            {
                // The two-byte ID at bytes 17–18 is used only from revision HModel on, and only
                // when at least 19 bytes are present. Otherwise a single byte is returned.
                if (Universal_Revision >= HartRev.HModel && _MetaData.Length >= 19)
                    return (ushort)((ushort)_MetaData[17] << 8 | (ushort)_MetaData[18]);
                else return (ushort)_MetaData[1];
            }
        }

        /// <summary>
        /// Return the device type of 16 bits
        /// </summary>
        public ushort Device_Type
        {
            get 
            { 
                return (ushort)((ushort)_MetaData[1]<<8 | (ushort)_MetaData[2]);
            }
        }

        /// <summary>
        /// Return 5 bytes as this device's unique address defined by hart protocal.
        /// </summary>
        public byte[] UniqueAddress
        {
            get 
            {
                // The long-frame address is the device type with its top two bits cleared,
                // followed by the device ID. Type E1 23 and ID 01 02 03 give 21 23 01 02 03. A new
                // array is made on each call.
                return new byte[] 
                {
                    (byte)(this._MetaData[1] & 0x3F),
                    (byte)(this._MetaData[2] & 0xFF),
                    (byte)(this._MetaData[9] & 0xFF),
                    (byte)(this._MetaData[10] & 0xFF),
                    (byte)(this._MetaData[11] & 0xFF)
                };
            }
        }

        public string DeviceTypeName
        {
            get
            {
                HDeviceType hdevtype = HDeviceType.GetHDeviceTypeById(this.Device_Type);

                // An unknown device type gives an empty string, while an unknown manufacturer
                // below gives null.
                return hdevtype != null ? hdevtype.Name : string.Empty;
            }
        }

        public string ManufacturerName
        {
            get
            {
                HManufacturer man = HManufacturer.GetManufacturerById(this.Manufacture_ID);

                return man == null ? null : man.Name;
            }
        }

        /// <summary>
        /// Polling_Address is not compared. Identifiers of different lengths or different revision
        /// bytes are never equal.
        /// </summary>
        public bool IsEqual(HartIdentifier anotherIdentify)
        {
            if (anotherIdentify == null || anotherIdentify.MetaData == null || this.MetaData == null)
                return false;

            if (anotherIdentify.MetaData.Length != this.MetaData.Length)
                return false;

            if (anotherIdentify.MetaData[4] != this.MetaData[4])
                return false;

            // For revisions H5 through HModel, only bytes 1–7 and 9–11 are compared. Byte 0, the
            // flags byte 8 and anything after byte 11 are ignored.
            if (anotherIdentify.MetaData.Length >= 12 && anotherIdentify.MetaData[4] >= (byte)HartRev.H5 && anotherIdentify.MetaData[4] <= (byte)HartRev.HModel)
            {
                 if (anotherIdentify.MetaData[1] != this.MetaData[1] ||
                    anotherIdentify.MetaData[2] != this.MetaData[2] ||
                    anotherIdentify.MetaData[3] != this.MetaData[3] ||
                    anotherIdentify.MetaData[5] != this.MetaData[5] ||
                    anotherIdentify.MetaData[6] != this.MetaData[6] ||
                    anotherIdentify.MetaData[7] != this.MetaData[7] ||
                    anotherIdentify.MetaData[9] != this.MetaData[9] ||
                    anotherIdentify.MetaData[10] != this.MetaData[10] ||
                    anotherIdentify.MetaData[11] != this.MetaData[11])
                    return false;
            }
            else
            {
                // Every other revision requires every byte to match.
                for (int i = 0; i < this.MetaData.Length; i++)
                {
                    if (anotherIdentify.MetaData[i] != this.MetaData[i])
                        return false;
                }
            }

            return true;
        }
    }
}
