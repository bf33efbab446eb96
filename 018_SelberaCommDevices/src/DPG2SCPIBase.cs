/*
 * Reads and configures a pressure-measuring device over a text command protocol. Each public
 * method builds one command string, either SCPI-style text or a colon-delimited request such as
 * "255:R:..." or "133:R:...", and sends it through the inherited OnExecute, OnExecuteCheckError,
 * Execute or ExetuteNonQuery helpers. Query methods pass a delegate that splits the first reply
 * string on commas or colons into domain types such as Pressure, PressureRange and Unit, sending
 * numeric unit IDs through GetCustomeUnit. Every constructor ends in ConstructDefaultInfo, which
 * sets the terminator, retry count and comm settings that later calls depend on. Multi-step
 * routines such as the PCal_Cal* sequences and the data-logger file readers chain single commands
 * with pauses and retry loops.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Selbera.Comm.Devices
{
    using Selbera.Comm.Commander;
    using Selbera.Comm.Data.Common;
    using Selbera.Comm.Devices;
    using Selbera.Comm.Devices.DPG2;
    using Selbera.Comm.Devices.DPG2.Data;
    using Selbera.Comm.Devices.DPG2.Data.Enums;
    using Selbera.Comm.Devices.DPG2.Data.PB;
    using Selbera.Comm.Devices.DPG2.Data.Structs;
    using Selbera.Comm.Devices.Interface;
    using Selbera.Domain;
    using Selbera.Domain.DataProcessing;
    using Selbera.Domain.Electricity;
    using Selbera.Domain.Mechanics;

    /// <summary>
    /// Device class that builds on the SCPI echo base device and implements the version, identity,
    /// keyboard, backlight, pressure, temperature and calibration interfaces with the commands
    /// below. Most methods send one command and map its reply, so their order matters only where a
    /// method below chains several of them.
    /// </summary>
    public class DPG2SCPIBase : SCPI_ECHO_BaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IManufactureDateModifiable, IContinuousUploadable, IKeyboardLockable, IBackLightingSettable, IResettable, IPressureMeasurementReadable, IPressureRangeReadable, IPressureUnitModifiable, IPressureZeroable, IPressureTypeModifiable, IPressureWorkModeChangable, IPressureCalibratable, ITemperatureMeasureValueReadable, IPressureCalDataResumable
    {
        /// <summary>
        /// Lazily created helper for address 129, built on the same CommInstance as this device;
        /// reached only through FW_IPM.
        /// </summary>
        private DPSEXTradCalBase _IPM;

        /// <summary>
        /// Lazily created helper for address 255, built on the same CommInstance; reached only
        /// through FW_SPM.
        /// </summary>
        private DPSEXTradCalBase _SPM;

        /// <summary>
        /// Backing field for Address, which starts at 255; the setter keeps it within 0 to 255.
        /// </summary>
        private int _address = 255;

        /// <summary>
        /// Creates the address-129 helper on first use, with double-checked locking so concurrent
        /// first callers share one instance. Virtual, so a subclass can return a different helper.
        /// </summary>
        public virtual DPSEXTradCalBase FW_IPM
        {
            get
            {
                if (_IPM == null)
                {
                    // Locks on this device object, so any other code that also locks this instance
                    // waits while the helper is created; the second null check stops a thread that
                    // waited on the lock from creating a second instance.
                    lock (this)
                    {
                        if (_IPM == null)
                        {
                            _IPM = new DPSEXTradCalBase(CommInstance);
                            // This helper is given address 129. FW_SPM below is the same type on
                            // the same comm instance but with address 255.
                            _IPM.Address = 129;
                        }
                    }
                }
                return _IPM;
            }
        }
        /// <summary>
        /// Same lazy, double-checked creation as FW_IPM, but not virtual and with address 255.
        /// </summary>
        public DPSEXTradCalBase FW_SPM
        {
            get
            {
                if (_SPM == null)
                {
                    lock (this)
                    {
                        if (_SPM == null)
                        {
                            _SPM = new DPSEXTradCalBase(CommInstance);
                            _SPM.Address = 255;
                        }
                    }
                }
                return _SPM;


            }
        }

        /// <summary>
        /// Device address held in 0 to 255. The setter does not throw on an out-of-range value; it
        /// replaces it with 255.
        /// </summary>
        public int Address
        {
            get
            {
                return _address;
            }
            set
            {
                // Any value outside 0 to 255 becomes 255. For example, setting 300 or -1 leaves
                // Address at 255, and setting 17 keeps 17.
                if ((value < 0) || (value > 255))
                {
                    _address = 255;
                }
                else
                {
                    _address = value;
                }
            }
        }

        /// <summary>
        /// Set once in ConstructDefaultInfo to 500 when the comm settings are BLECommSettings and
        /// to 100 otherwise.
        /// </summary>
        public int WriteTimeOut { get; set; }

        /// <summary>
        /// Network constructor; the base class opens the transport, then ConstructDefaultInfo
        /// applies this device's defaults on top.
        /// </summary>
        public DPG2SCPIBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public DPG2SCPIBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor with explicit line settings; ConstructDefaultInfo still runs
        /// afterwards and registers its own default settings.
        /// </summary>
        public DPG2SCPIBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor that passes 9600 baud, 8 data bits, two stop bits and no parity to
        /// the base. ConstructDefaultInfo then registers a default with one stop bit.
        /// </summary>
        public DPG2SCPIBase(string serialPortName) : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// USB constructor keyed by vendor ID, product ID and location string.
        /// </summary>
        public DPG2SCPIBase(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Constructor from a prepared CommSettings object; the settings are then changed in place
        /// by ConstructDefaultInfo.
        /// </summary>
        public DPG2SCPIBase(Selbera.Comm.Core.CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Wraps an existing comm client. ConstructDefaultInfo then changes that client's encoding
        /// and write buffer size and calls SetCommSettings on it, so the caller's client is
        /// modified too.
        /// </summary>
        public DPG2SCPIBase(Selbera.Comm.Core.ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Shared tail of every constructor. It reads CommInstance, so it must run after the base
        /// constructor has created the client; it sets naming, the '\n' terminator, the default
        /// execute policy, retries and transport settings.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // 0x2580 is 9600 baud. This registers 9600, 8 data bits, one stop bit and no parity as
            // the default settings.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 0x2580, 8, StopBits.One, System.IO.Ports.Parity.None));
            Name = "Gauge221";
            SN = string.Empty;
            Tag = new object();
            // Commands and replies end with a single newline; the same array is passed to the
            // default iPolicy on the next line.
            CmdPostfixs = new char[] { '\n' };
            // Default policy built from 1000, 100 and 1 together with the newline terminator.
            // Methods that pass their own iPolicy, such as GetNORFLASHValue or SetPMUpdateRun, use
            // different values.
            Policy = new iPolicy(0x3e8, 100, 1, CmdPostfixs);
            // The hand-written retry loops in this class (GetComponentSN, GetLFD, the PCal_*
            // sequences) run RetryCount + 1 attempts. With 2 that is three attempts, with a
            // RetryTimeSpan pause of 300 ms between attempts and none after the last.
            RetryCount = 2;
            RetryTimeSpan = 300;
            // Text is encoded as UTF-8 on the wire; SetCommSettings below applies it.
            this.CommInstance.Settings.Encoding = System.Text.Encoding.UTF8;
            // 0x64000 is 409600 bytes of write buffer.
            this.CommInstance.Settings.WriteBufferSize = 0x64000;
            // Settings were changed on the Settings object in place, so they are pushed back to
            // the client here to take effect.
            this.CommInstance.SetCommSettings(this.CommInstance.Settings);
            // Decided by the runtime type of the current settings: BLECommSettings gives 500, any
            // other transport 100.
            this.WriteTimeOut = CommInstance.Settings is Selbera.Comm.Core.BLECommSettings ? 500 : 100;
            // Echo handling starts on. GetDataLoggerData and GetDataLoggerDataByTerminator turn it
            // off for their request, and GetBLEForceState sets it on again before sending.
            IsSupportECHO = true;
        }

        /// <summary>
        /// Sends *CLS and returns the OnExecuteCheckError response; no reply value is parsed.
        /// </summary>
        public iResponse ClearRegister()
        {
            string item = "*CLS";
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Sends *RST; this is the IResettable implementation.
        /// </summary>
        public iResponse Reset()
        {
            string item = "*RST";
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Sends the shutdown command through ExetuteNonQuery and wraps its single iResult in an
        /// iResponse without parsing any reply or checking the error queue.
        /// </summary>
        public iResponse ShutDown()
        {
            string item = "DIAGnostic:SYSTem:SHUtDown";
            iResult execResult = ExetuteNonQuery(item);
            return new iResponse(new List<iResult> { execResult });
        }

        /// <summary>
        /// Sends *IDN? through OnExecuteCheckError, so the returned iResponse carries no typed
        /// result.
        /// </summary>
        public iResponse GetDeviceLogo()
        {
            string item = "*IDN?";
            return OnExecuteCheckError(new string[] { item });
        }
        
        /// <summary>
        /// Queries "PRESsure? n", where n is the integer value of structType, and picks the reply
        /// layout from that same value. Only the first reply string is read.
        /// </summary>
        public iResponse<PressureStruct> GetPressureStruct(PressureStructType structType)
        {
            // The enum is sent as its integer value, so the number the device sees is the one that
            // chooses the layout below.
            string item = string.Format("PRESsure? {0}", (int)structType);
            AnalyseReturnValueHandler<PressureStruct> analysHandler = delegate(string[] returnValue, out PressureStruct result)
            {
                result = new PressureStruct();
                // A blank or whitespace reply returns false and leaves an empty PressureStruct.
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // Comma-separated fields. Too few fields for the chosen layout throws
                    // IndexOutOfRangeException inside the delegate.
                    string[] strlist = returnValue[0].Split(new char[] { ',' });
                    switch (structType)
                    {
                        // Layout "value,unitID". The ID goes through GetCustomeUnit, so a reply of
                        // "12.5,-2" gives 12.5 with unit CUSTOM2.
                        case PressureStructType.PressureAndID:
                            {
                                int unitID = DataConverter.ICStringToInt32(strlist[1]);
                                Unit unit = GetCustomeUnit(unitID);
                                result.Pressure = new Selbera.Domain.Mechanics.Pressure{ Value = DataConverter.ICStringToDouble(strlist[0]), Unit = unit };
                                break;
                            }
                        // Layout "value,unitName", with the name parsed by Unit.Parse.
                        case PressureStructType.PressureAndName:
                            result.Pressure = new Selbera.Domain.Mechanics.Pressure { Value = DataConverter.ICStringToDouble(strlist[0]), Unit = Unit.Parse(strlist[1]) };
                            break;

                        // Layout "value,atm,unitID". Both pressures share the one unit from field
                        // 2.
                        case PressureStructType.PressureAndAtmAndID:
                            {
                                int num2 = DataConverter.ICStringToInt32(strlist[2]);
                                Unit unit2 = GetCustomeUnit(num2);
                                result.Pressure = new Selbera.Domain.Mechanics.Pressure { Value = DataConverter.ICStringToDouble(strlist[0]), Unit = unit2 };
                                result.AtmPressure = new Selbera.Domain.Mechanics.Pressure { Value = DataConverter.ICStringToDouble(strlist[1]), Unit = unit2 };
                                break;
                            }
                        // Layout "value,atm,unitName". Both pressures use the unit name in field
                        // 2.
                        case PressureStructType.PressureAndAtmAndName:
                            result.Pressure = new Selbera.Domain.Mechanics.Pressure { Value = DataConverter.ICStringToDouble(strlist[0]), Unit = Unit.Parse(strlist[2]) };
                            result.AtmPressure = new Selbera.Domain.Mechanics.Pressure { Value = DataConverter.ICStringToDouble(strlist[1]), Unit = Unit.Parse(strlist[2]) };
                            break;

                        // Same field positions as PressureAndAtmAndID: value, atm, unit ID in
                        // field 2.
                        case PressureStructType.PressureAndAtm:
                            {
                                int num3 = DataConverter.ICStringToInt32(strlist[2]);
                                Unit unit3 = GetCustomeUnit(num3);
                                result.Pressure = new Selbera.Domain.Mechanics.Pressure { Value = DataConverter.ICStringToDouble(strlist[0]), Unit = unit3 };
                                result.AtmPressure = new Selbera.Domain.Mechanics.Pressure { Value = DataConverter.ICStringToDouble(strlist[1]), Unit = unit3 };
                                break;
                            }
                        // Layout "value,atm,pressureUnitID,temperature,temperatureUnitID". The
                        // temperature unit ID in field 4 goes straight to Unit.Parse, not
                        // GetCustomeUnit.
                        case PressureStructType.PressureAndAtmAndTemperature:
                            {
                                int num4 = DataConverter.ICStringToInt32(strlist[2]);
                                Unit unit4 = GetCustomeUnit(num4);
                                result.Pressure = new Selbera.Domain.Mechanics.Pressure { Unit = unit4, Value = DataConverter.ICStringToDouble(strlist[0]) };
                                result.AtmPressure = new Selbera.Domain.Mechanics.Pressure { Unit = unit4, Value = DataConverter.ICStringToDouble(strlist[1]) };
                                result.Temperature = new Selbera.Domain.Thermology.Temperature { Unit = Unit.Parse(DataConverter.ICStringToInt32(strlist[4])), Value = DataConverter.ICStringToDouble(strlist[3]) };
                                break;
                            }
                    }
                    // Any other structType leaves the result empty but still reports success.
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<PressureStruct>(analysHandler), new string[] { item });
        }



        /// <summary>
        /// Queries the current pressure unit as a numeric ID and maps it through GetCustomeUnit:
        /// negative IDs become CUSTOM units, others Unit.Parse(id).
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            string item = "PRESsure:UNIT?";
            AnalyseReturnValueHandler<Unit> analysHandler = delegate(string[] returnValue, out Unit result)
            {
                result = new Unit();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    int rv = DataConverter.ICStringToInt32(returnValue[0]);
                    result = GetCustomeUnit(rv);
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<Unit>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Sends the unit symbol as text. Any symbol containing "inH2O" is shortened to exactly
        /// "inH2O", so a symbol such as "inH2O(4C)" is sent as "inH2O".
        /// </summary>
        public iResponse SetPressureUnit(string unit)
        {
            
            if (unit.Contains("inH2O"))
            {
                unit = "inH2O";
            }
            string item = "PRESsure:UNIT " + unit;
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Asks the device to step to another unit; switchUnit is sent as its integer value.
        /// </summary>
        public iResponse SwitchPressureUnit(SwitchUnitType switchUnit)
        {
            string item = string.Format("PRESsure:UNIT:NEXT {0}", (int)switchUnit);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Reads the pressure type with DIAGnostic:PTYPe?, unlike GetPressureTypeGaugeAbsolute,
        /// which uses PRESsure:PTYPe?. Virtual so device variants can override.
        /// </summary>
        public virtual iResponse<PressureType> GetPressureType()
        {
            string item = "DIAGnostic:PTYPe?";
            AnalyseReturnValueHandler<PressureType> analysHandler = delegate(string[] returnValue, out PressureType result)
            {
                result = PressureType.G;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // Enum.Parse takes either a member name or a number. A reply that matches
                    // neither throws instead of returning false.
                    result = (PressureType)Enum.Parse(typeof(PressureType), returnValue[0]);
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<PressureType>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Formats the enum with {0}, so its member name is sent rather than its number, which
        /// differs from most setters here that cast to int.
        /// </summary>
        public virtual iResponse SetPressureType(PressureType pressureType)
        {
            string item = string.Format("DIAGnostic:PTYPe {0}", pressureType);
            return OnExecuteCheckError(new string[] { item });
        }


        /// <summary>
        /// Same parsing as GetPressureType but on the PRESsure:PTYPe? command.
        /// </summary>
        public virtual iResponse<PressureType> GetPressureTypeGaugeAbsolute()
        {
            string item = "PRESsure:PTYPe?";
            AnalyseReturnValueHandler<PressureType> analysHandler = delegate(string[] returnValue, out PressureType result)
            {
                result = PressureType.G;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = (PressureType)Enum.Parse(typeof(PressureType), returnValue[0]);
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<PressureType>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Sends the enum's member name on the PRESsure:PTYPe command.
        /// </summary>
        public virtual iResponse SetPressureTypeGaugeAbsolute(PressureType pressureType)
        {
            string item = string.Format("PRESsure:PTYPe {0}", pressureType);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Only a reply exactly equal to "1" means online; any other non-blank reply means offline
        /// and still reports success.
        /// </summary>
        public iResponse<bool> GetPressureModelIsOnline()
        {
            string item = "PRESsure:ONLine?";
            AnalyseReturnValueHandler<bool> analysHandler = delegate(string[] returnValue, out bool result)
            {
                result = false;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Equals("1") ? true : false;
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<bool>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Reply layout "lower,upper,unit,type". With isID true, field 2 is a numeric unit ID
        /// resolved through GetCustomeUnit; with false, it is a unit name for Unit.Parse. Field 3
        /// is parsed as PressureType.
        /// </summary>
        public iResponse<PressureModelRange> GetPressureModuleRange(bool isID = true)
        {
            string item = "PRESsure:RANGe?";
            AnalyseReturnValueHandler<PressureModelRange> analysHandler = delegate (string[] returnValue, out PressureModelRange result)
            {
                result = new PressureModelRange();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    // The caller must know which form the device sends. A name reply with isID
                    // true is parsed as an integer by ICStringToInt32.
                    if (isID)
                    {
                        int id = DataConverter.ICStringToInt32(strings3[2]);
                        Unit customeUnit = GetCustomeUnit(id);
                        result = new PressureModelRange
                        {
                            PressureRange = new Selbera.Domain.Mechanics.PressureRange { LowerValue = DataConverter.ICStringToDouble(strings3[0]), UpperValue = DataConverter.ICStringToDouble(strings3[1]), Unit = customeUnit },
                            PressureType = (PressureType)Enum.Parse(typeof(PressureType), strings3[3])
                        };
                    }
                    else
                    {
                        result = new PressureModelRange
                        {
                            PressureRange = new Selbera.Domain.Mechanics.PressureRange { LowerValue = DataConverter.ICStringToDouble(strings3[0]), UpperValue = DataConverter.ICStringToDouble(strings3[1]), Unit = Unit.Parse(strings3[2]) },
                            PressureType = (PressureType)Enum.Parse(typeof(PressureType), strings3[3])
                        };
                    }
                    return true;
                }
                return false;
            };
            // The single command string is passed directly, not wrapped in an array as the other
            // queries do.
            return OnExecute(new AnalyseReturnValueHandler<PressureModelRange>(analysHandler), item);
        }

        /// <summary>
        /// Reply layout "lower,upper,unitID"; the first two fields become LowerValue and UpperValue
        /// in the unit resolved by GetCustomeUnit.
        /// </summary>
        public iResponse<Selbera.Domain.Mechanics.PressureRange> GetPeakData()
        {
            string item = "PRESsure:PEAK?";
            AnalyseReturnValueHandler<Selbera.Domain.Mechanics.PressureRange> analysHandler = delegate(string[] returnValue, out Selbera.Domain.Mechanics.PressureRange result)
            {
                result = new Selbera.Domain.Mechanics.PressureRange();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    int id = DataConverter.ICStringToInt32(strings3[2]);
                    Unit customeUnit = GetCustomeUnit(id);
                    result = new Selbera.Domain.Mechanics.PressureRange
                    {
                        LowerValue = DataConverter.ICStringToDouble(strings3[0]),
                        UpperValue = DataConverter.ICStringToDouble(strings3[1]),
                        Unit = customeUnit
                    };
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<Selbera.Domain.Mechanics.PressureRange>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Clears the peak values on the device; the outcome is reported only through the error
        /// check.
        /// </summary>
        public iResponse ResetPeakData()
        {
            string item = "PRESsure:PEAK:RESEt";
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Reply layout "state,value,unitID". Field 2 is converted before the state is read, so a
        /// reply with fewer than three fields throws.
        /// </summary>
        public iResponse<PressureTare> GetTareData()
        {
            string item = "PRESsure:TARE?";
            AnalyseReturnValueHandler<PressureTare> analysHandler = delegate(string[] returnValue, out PressureTare result)
            {
                result = new PressureTare();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    int id = DataConverter.ICStringToInt32(strings3[2]);
                    Unit customeUnit = GetCustomeUnit(id);
                    // Any state field containing "1" counts as Open, for example "1" or "10";
                    // everything else is Close.
                    result.TareState = strings3[0].Contains("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    result.TarePressure = new Selbera.Domain.Mechanics.Pressure { Value = DataConverter.ICStringToDouble(strings3[1]), Unit = customeUnit };
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<PressureTare>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Sends one of two forms. If the tare value is NaN, the unit is unknown, or the state is
        /// Close, only the state number is sent; otherwise state, value and unit ID.
        /// </summary>
        public iResponse SetTareData(PressureTare pressure)
        {
            // A tare with no usable value or unit falls back to the state-only form, even when the
            // state is Open.
            if (double.IsNaN(pressure.TarePressure.Value) || (pressure.TarePressure.Unit == Unit.unknown))
            {
                string item = string.Format("PRESsure:TARE {0}", (int)pressure.TareState);
                return OnExecuteCheckError(new string[] { item });
            }
            // Closing the tare never sends a value, whatever the struct holds.
            if (pressure.TareState == OpenCloseState.Close)
            {
                string str2 = string.Format("PRESsure:TARE {0}", (int)pressure.TareState);
                return OnExecuteCheckError(new string[] { str2 });
            }
            // Format string: state, value, unit ID. The value is formatted with the invariant-culture helper.
            string str3 = string.Format("PRESsure:TARE {0},{1},{2}", new object[] { (int)pressure.TareState, DataConverter.DoubleToICString(pressure.TarePressure.Value), pressure.TarePressure.Unit.Value });
            return OnExecuteCheckError(new string[] { str3 });
        }

        /// <summary>
        /// Reply layout "state,lower,upper,unitID"; the unit comes from field 3 and applies to both
        /// limits.
        /// </summary>
        public iResponse<PressureAlarm> GetAlarmData()
        {
            string item = "PRESsure:ALARm?";
            AnalyseReturnValueHandler<PressureAlarm> analysHandler = delegate(string[] returnValue, out PressureAlarm result)
            {
                result = new PressureAlarm();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    int id = DataConverter.ICStringToInt32(strings3[3]);
                    Unit customeUnit = GetCustomeUnit(id);
                    result.AlarmState = strings3[0].Contains("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    result.AlarmRange = new Selbera.Domain.Mechanics.PressureRange { LowerValue = DataConverter.ICStringToDouble(strings3[1]), UpperValue = DataConverter.ICStringToDouble(strings3[2]), Unit = customeUnit };
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<PressureAlarm>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Mirrors SetTareData. Either limit NaN, an unknown unit, or a Close state sends only the
        /// state; otherwise state, lower, upper and unit ID.
        /// </summary>
        public iResponse SetAlarmData(PressureAlarm pressureAlarm)
        {
            if ((double.IsNaN(pressureAlarm.AlarmRange.LowerValue) || double.IsNaN(pressureAlarm.AlarmRange.UpperValue)) || (pressureAlarm.AlarmRange.Unit == Unit.unknown))
            {
                string item = string.Format("PRESsure:ALARm {0}", (int)pressureAlarm.AlarmState);
                return OnExecuteCheckError(new string[] { item });
            }
            if (pressureAlarm.AlarmState == OpenCloseState.Close)
            {
                string str2 = string.Format("PRESsure:ALARm {0}", (int)pressureAlarm.AlarmState);
                return OnExecuteCheckError(new string[] { str2 });
            }
            // Format string: state, lower, upper, unit ID. Numbers are formatted with the
            // invariant-culture helper.
            string str3 = string.Format("PRESsure:ALARm {0},{1},{2},{3}", new object[] { (int)pressureAlarm.AlarmState, DataConverter.DoubleToICString(pressureAlarm.AlarmRange.LowerValue), DataConverter.DoubleToICString(pressureAlarm.AlarmRange.UpperValue), pressureAlarm.AlarmRange.Unit.Value });
            return OnExecuteCheckError(new string[] { str3 });
        }

        /// <summary>
        /// Reply layout "mode,seconds,counts". Unlike GetPRESsureRATE, which casts the mode number
        /// directly, this maps any mode field containing "1" to IntervalMode and everything else to
        /// RelativeChangeMode.
        /// </summary>
        public iResponse<PressureRate> GetPressureRate()
        {
            string item = "PRESsure:RATE?";
            AnalyseReturnValueHandler<PressureRate> analysHandler = delegate(string[] returnValue, out PressureRate result)
            {
                result = new PressureRate();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    result.RateMode = strings3[0].Contains("1") ? RateMode.IntervalMode : RateMode.RelativeChangeMode;
                    result.RateSeconds = DataConverter.ICStringToInt32(strings3[1]);
                    result.RateCounts = DataConverter.ICStringToInt32(strings3[2]);
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<PressureRate>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Sends mode as its integer, then seconds and counts, in the same order GetPressureRate
        /// reads them.
        /// </summary>
        public iResponse SetPressureRate(PressureRate pressureRate)
        {
            string item = string.Format("PRESsure:RATE {0},{1},{2}", new object[] { (int)pressureRate.RateMode, pressureRate.RateSeconds, pressureRate.RateCounts });
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Sends PRESsure:ZERO, the IPressureZeroable action; success is judged only by the error
        /// check.
        /// </summary>
        public iResponse PressureZero()
        {
            string item = "PRESsure:ZERO";
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Maps the reply "4", "5" or "6" to the matching digit count. A blank reply returns false
        /// with FiveDigit as the default.
        /// </summary>
        public iResponse<DisplayDigit> GetDisplayDigit()
        {
            string item = "PRESsure:RESolution?";
            AnalyseReturnValueHandler<DisplayDigit> analysHandler = delegate(string[] returnValue, out DisplayDigit result)
            {
                result = DisplayDigit.FiveDigit;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    if (returnValue[0].Equals("4"))
                    {
                        result = DisplayDigit.FourDigit;
                    }
                    else if (returnValue[0].Equals("5"))
                    {
                        result = DisplayDigit.FiveDigit;
                    }
                    else if (returnValue[0].Equals("6"))
                    {
                        result = DisplayDigit.SixDigit;
                    }
                    else
                    {
                        // Any other non-blank reply, for example "7", gives Unknown but still
                        // reports success.
                        result = DisplayDigit.Unknown;
                    }
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<DisplayDigit>(analysHandler), new string[] { item });
        }


        /// <summary>
        /// Sends the enum's integer value, which is not necessarily the literal 4, 5 or 6 that
        /// GetDisplayDigit expects to read back.
        /// </summary>
        public iResponse SetDisplayDigit(DisplayDigit display)
        {
            string item = string.Format("PRESsure:RESolution {0}", (int)display);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Parses a comma list of unit IDs. Positive IDs go to Unit.Parse; zero and negative IDs go
        /// to GetCustomeUnit.
        /// </summary>
        public iResponse<List<Unit>> GetPressureSupportUnit()
        {
            string item = "PRESsure:UNITs?";
            AnalyseReturnValueHandler<List<Unit>> analysHandler = delegate(string[] returnValue, out List<Unit> result)
            {
                result = new List<Unit>();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    foreach (string str in strings3)
                    {
                        // For example, "3,-1,-2" yields Unit.Parse(3), CUSTOM and CUSTOM2. A zero
                        // ID goes to GetCustomeUnit, which sends it on to Unit.Parse(0).
                        if (DataConverter.ICStringToInt32(str) > 0)
                        {
                            result.Add(Unit.Parse(DataConverter.ICStringToInt32(str)));
                        }
                        else
                        {
                            int id = DataConverter.ICStringToInt32(str);
                            Unit customeUnit = GetCustomeUnit(id);
                            result.Add(customeUnit);
                        }
                    }
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<List<Unit>>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Joins the given ID strings with commas, for example ["3","7"] gives "PRESsure:UNITs
        /// 3,7"; an empty list sends the command with nothing after the space.
        /// </summary>
        public iResponse SetPressureSupportUnit(List<string> lstIDs)
        {
            string item = "PRESsure:UNITs " + string.Join(",", lstIDs.ToArray());
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Reply is a comma list of entries, each a semicolon list
        /// "ID;RefId;coefficient;name;display". An entry with fewer than five parts throws.
        /// </summary>
        public iResponse<List<CustomUnitStruct>> GetCustomeUnits()
        {
            string item = "PRESsure:CUNIts?";
            AnalyseReturnValueHandler<List<CustomUnitStruct>> analyHandler = delegate (string[] returnValue, out List<CustomUnitStruct> result)
            {
                result = new List<CustomUnitStruct>();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    foreach (string str in strings3)
                    {
                        // For example, "-1;3;1.5;abc;ABC" gives ID -1, RefId 3, coefficient 1.5,
                        // name abc and display ABC.
                        string[] strings4 = str.Split(new char[] { ';' });
                        result.Add(new CustomUnitStruct
                        {
                            CustomeUnitID = DataConverter.ICStringToInt32(strings4[0]),
                            CustomeUnitRefId = DataConverter.ICStringToInt32(strings4[1]),
                            Coefficients = DataConverter.ICStringToDecimal(strings4[2]),
                            CustomeUnitName = strings4[3],
                            DisplayName = strings4[4]
                        });
                    }
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<List<CustomUnitStruct>>(analyHandler), new string[] { item });
        }

        /// <summary>
        /// Rebuilds the full custom-unit list. An existing entry with the same ID takes the new
        /// coefficient and RefId. Other entries keep their own RefId and names. An unknown ID is
        /// appended at the end, with DisplayName used for both name fields.
        /// </summary>
        public iResponse SetCustomeUnits(List<CustomUnitStruct> oldCUnits, CustomUnitStruct customUnit)
        {
            // str collects the rewritten existing entries; str2 holds the new entry only when its
            // ID is not already in the list.
            string str = string.Empty;
            string str2 = string.Empty;
            // Each existing entry is written in its original order, so the device receives the
            // whole list, not just the changed unit.
            for (int i = 0; i < oldCUnits.Count; i++)
            {
                decimal coefficients = oldCUnits[i].Coefficients;
                // Only the coefficient and RefId are taken from customUnit for a matching ID; the
                // stored names stay as they were.
                if (oldCUnits[i].CustomeUnitID == customUnit.CustomeUnitID)
                {
                    coefficients = customUnit.Coefficients;
                }
                // Invariant culture keeps a decimal point in the coefficient, so 1.5 is written
                // "1.5" and not "1,5" on a comma-decimal system, which would split the entry.
                str = str + string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4}", new object[] { oldCUnits[i].CustomeUnitID, oldCUnits[i].CustomeUnitID == customUnit.CustomeUnitID ? customUnit.CustomeUnitRefId : oldCUnits[i].CustomeUnitRefId, coefficients, oldCUnits[i].CustomeUnitName, oldCUnits[i].DisplayName });
                // Adds a comma after every entry except the last. With two old entries: "a", then
                // ",", then "b".
                if (i >= (oldCUnits.Count - 1))
                {
                    continue;
                }
                str = str + ",";
            }
            // Checks whether customUnit's ID already appeared in the old list; if not, it is
            // appended below.
            List<CustomUnitStruct> source = (from t in oldCUnits
                                             where t.CustomeUnitID == customUnit.CustomeUnitID
                                             select t).ToList();
            // For example, old IDs -1 and -2 with customUnit ID -3 produce "<-1 entry>,<-2
            // entry>,-3;ref;coef;display;display".
            if (source.Count == 0)
            {
                str2 = string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4}", new object[] { customUnit.CustomeUnitID, customUnit.CustomeUnitRefId, customUnit.Coefficients, customUnit.DisplayName, customUnit.DisplayName });
                // The separating comma is added only when older entries exist, so an empty old
                // list sends just the new entry.
                if (str.Length > 0)
                {
                    str2 = "," + str2;
                }
            }
            // The full list, with any new entry last, is sent in one command.
            string item = "PRESsure:CUNIts " + str + str2;
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Reply starts with a filter type: 0 means none, 1 is first-order with one coefficient, 2
        /// is averaging with two integers. A type whose expected fields are missing returns false.
        /// </summary>
        public iResponse<FilterStruct> GetFilterInfo()
        {
            string item = "PRESsure:FILTer?";
            AnalyseReturnValueHandler<FilterStruct> analysHandler = delegate (string[] returnValue, out FilterStruct result)
            {
                result = new FilterStruct();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] source = returnValue[0].Split(new char[] { ',' });
                    if (source.Count<string>() > 0)
                    {
                        // Compares against 0.ToString() and the like, so the type field must be
                        // exactly "0", "1" or "2".
                        if (source[0].Equals(0.ToString()))
                        {
                            result.FilterType = FilterType.None;
                            return true;
                        }
                        // For example, "1,0.3" sets FIRST_ORDER with coefficient 0.3. A bare "1"
                        // gets the type but no coefficient, falls past the type-2 check and
                        // returns false.
                        if (source[0].Equals(1.ToString()))
                        {
                            result.FilterType = FilterType.FIRST_ORDER;
                            if (source.Count<string>() > 1)
                            {
                                result.FirstFilterCoefficient = DataConverter.ICStringToDouble(source[1]);
                                return true;
                            }
                        }
                        // For example, "2,10,2" sets AVERAGE with SampleQuantity 10 and
                        // LogarithmExtremum 2, parsed by int.Parse.
                        if (source[0].Equals(2.ToString()))
                        {
                            result.FilterType = FilterType.AVERAGE;
                            if (source.Count<string>() > 2)
                            {
                                result.SampleQuantity = int.Parse(source[1]);
                                result.LogarithmExtremum = int.Parse(source[2]);
                                return true;
                            }
                        }
                    }
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<FilterStruct>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Builds the same layouts GetFilterInfo reads: "0", "1,coefficient" or
        /// "2,samples,extremum".
        /// </summary>
        public iResponse SetFilterInfo(FilterStruct filterStruct)
        {
            string item = "PRESsure:FILTer ";
            // Each filter type appends its parameters after the trailing space in the command
            // prefix; a type matching none of the three sends the prefix alone.
            if (filterStruct.FilterType.Equals(FilterType.None))
            {
                item += string.Format("{0}", 0);
            }
            if (filterStruct.FilterType.Equals(FilterType.FIRST_ORDER))
            {
                item += string.Format("{0},{1}", 1, DataConverter.DoubleToICString(filterStruct.FirstFilterCoefficient));
            }
            if (filterStruct.FilterType.Equals(FilterType.AVERAGE))
            {
                item += string.Format("{0},{1},{2}", 2, filterStruct.SampleQuantity, filterStruct.LogarithmExtremum);
            }
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Sends the version type by name and converts the first reply string with
        /// iAnalyzer.CSTVersionToiVersion. The delegate reports success for any reply.
        /// </summary>
        public iResponse<iVersion> GetiVersion(VersionType versionType)
        {
            string item = string.Format("SYSTem:VERSion? {0}", versionType);
            AnalyseReturnValueHandler<iVersion> analysHandler = delegate(string[] returnValue, out iVersion result)
            {
                result = iAnalyzer.CSTVersionToiVersion(returnValue[0]);
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<iVersion>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Same command as GetiVersion but returns the raw reply string; IsExist checks this string
        /// for "DPG".
        /// </summary>
        public iResponse<string> GetVersion(VersionType versionType)
        {
            string item = string.Format("SYSTem:VERSion? {0}", versionType);
            return OnExecute(new string[] { item });
        }

        /// <summary>
        /// Checks only that the reply has length, so a whitespace reply goes to ICStringToInt32.
        /// </summary>
        public iResponse<int> GetErrorCount()
        {
            string item = "SYSTem:ERRor:COUNt?";
            AnalyseReturnValueHandler<int> analysHandler = delegate(string[] returnValue, out int result)
            {
                if (returnValue[0].Length > 0)
                {
                    result = DataConverter.ICStringToInt32(returnValue[0]);
                    return true;
                }
                result = 0;
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<int>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Returns the next error entry as raw text.
        /// </summary>
        public iResponse<string> GetErrorNext()
        {
            string item = "SYSTem:ERRor:NEXT?";
            return OnExecute(new string[] { item });
        }

        /// <summary>
        /// Reads the keyboard lock. A reply containing "1" maps to Close and any other non-blank
        /// reply to Open, matching LockKeyboard, which sends Open.
        /// </summary>
        public iResponse<OpenCloseState> GetKeyboardState()
        {
            string item = "SYSTem:LOCK?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                result = OpenCloseState.Close;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                    return true;
                }
                return false;

            };
            return OnExecute(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Sends the state as its integer value; LockKeyboard and UnlockKeyboard only choose which
        /// state.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            string item = string.Format("SYSTem:LOCK {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Lock is expressed as OpenCloseState.Open, which GetKeyboardState reports back for a
        /// reply without "1".
        /// </summary>
        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }

        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }
        /// <summary>
        /// Sends year, month and day as plain integers with no padding, for example a ninth day
        /// goes out as 9 and not 09.
        /// </summary>
        public iResponse SetSystemDate(DateTime dateTime)
        {
            string item = string.Format("SYSTem:DATE {0},{1},{2}", dateTime.Year, dateTime.Month, dateTime.Day);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// The mode integer is not checked here.
        /// </summary>
        public iResponse SetSystemDateFormat(int mode)
        {
            string item = string.Format("SYSTem:DATE:FORMat {0}", mode);
            // The command is first sent through base.Execute with an iPolicy of 100, 10 and 1, and
            // that result is discarded. The same command is then sent through OnExecuteCheckError,
            // whose response is returned.
            iResult result = base.Execute(new iPolicy(100, 10, 1), item);
            return OnExecuteCheckError(new string[] { item });
        }

         /// <summary>
         /// Returns -1 on a blank reply. int.Parse follows the current culture and throws on
         /// non-numeric text.
         /// </summary>
         public iResponse<int> GetSystemDateFormat()
        {
            string item = "SYSTem:DATE:FORMat?";
            AnalyseReturnValueHandler<int> analysHandler = delegate(string[] returnValue, out int result)
            {
                result = -1;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = int.Parse(returnValue[0]);
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<int>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Reply layout "year,month,day". A null or empty reply array returns false; a first string
        /// with fewer than three fields throws.
        /// </summary>
        public iResponse<DateTime> GetSystemDate()
        {
            string item = "SYSTem:DATE?";
            AnalyseReturnValueHandler<DateTime> analysHandler = delegate(string[] returnValue, out DateTime result)
            {
                result = new DateTime();
                if ((returnValue != null) && (returnValue.Length != 0))
                {
                    string[] strArray = returnValue[0].Split(new char[] { ',' });
                    // Builds a date at midnight; an out-of-range component makes the DateTime
                    // constructor throw.
                    result = new DateTime(DataConverter.ICStringToInt32(strArray[0]), DataConverter.ICStringToInt32(strArray[1]), DataConverter.ICStringToInt32(strArray[2]));
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<DateTime>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Sends hour, minute and second from the given DateTime; its date part is not sent.
        /// </summary>
        public iResponse SetSystemTime(DateTime dateTime)
        {
            string item = string.Format("SYSTem:TIME {0},{1},{2}", dateTime.Hour, dateTime.Minute, dateTime.Second);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Reply layout "hour,minute,second". The result uses the local machine's current date, not
        /// a date from the device.
        /// </summary>
        public iResponse<DateTime> GetSystemTime()
        {
            string[] item = new string[1];
            item[0] = "SYSTem:TIME?";
            AnalyseReturnValueHandler<DateTime> analysHandler = delegate(string[] returnValue, out DateTime result)
            {
                result = new DateTime();
                if ((returnValue != null) && (returnValue.Length != 0))
                {
                    string[] strArray = returnValue[0].Split(new char[] { ',' });
                    // DateTime.Now is read three times, so a call spanning midnight can mix days;
                    // the time fields use int.Parse.
                    result = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(strArray[0]), int.Parse(strArray[1]), int.Parse(strArray[2]));
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<DateTime>(analysHandler), item);
        }

        /// <summary>
        /// Reply layout "brightness,time" in the same order SetBackLightingInfo writes.
        /// </summary>
        public iResponse<BackLightStruct> GetBackLightingInfo()
        {
            string item = "SYSTem:BACKlight:INFO?";
            AnalyseReturnValueHandler<BackLightStruct> analysHandler = delegate(string[] returnValue, out BackLightStruct result)
            {
                result = new BackLightStruct();
                if ((returnValue != null) && (returnValue.Length != 0))
                {
                    string[] strArray = returnValue[0].Split(new char[] { ',' });
                    result.BrightnessPercent = DataConverter.ICStringToInt32(strArray[0]);
                    result.BackLightTime = DataConverter.ICStringToInt32(strArray[1]);
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<BackLightStruct>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Writes brightness then time, the order GetBackLightingInfo reads them.
        /// </summary>
        public iResponse SetBackLightingInfo(BackLightStruct backLight)
        {
            string item = string.Format("SYSTem:BACKlight:INFO  {0},{1}", backLight.BrightnessPercent, backLight.BackLightTime);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Only a reply exactly equal to "1" means Open.
        /// </summary>
        public iResponse<OpenCloseState> GetBackLightingState()
        {
            string item = "SYSTem:BACKlight?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                if ((returnValue != null) && (returnValue.Length != 0))
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                // A missing reply gives the out-of-range value -1 cast to OpenCloseState, not
                // Close.
                result = (OpenCloseState)(-1);
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// OpenBackLighting and CloseBackLighting below only choose the state passed here.
        /// </summary>
        public iResponse SetBackLightingState(OpenCloseState state)
        {
            string item = string.Format("SYSTem:BACKlight {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }

        public iResponse OpenBackLighting()
        {
            return SetBackLightingState(OpenCloseState.Open);
        }

        public iResponse CloseBackLighting()
        {
            return SetBackLightingState(OpenCloseState.Close);
        }
        /// <summary>
        /// Reply layout "state,minutes"; a state field containing "1" is Open.
        /// </summary>
        public iResponse<AutoPowerOff> GetAutoPowerOff()
        {
            string item = "SYSTem:AUTOpoweroff?";
            AnalyseReturnValueHandler<AutoPowerOff> analysHandler = delegate(string[] returnValue, out AutoPowerOff result)
            {
                result = new AutoPowerOff();
                if ((returnValue != null) && (returnValue.Length != 0))
                {
                    string[] strArray = returnValue[0].Split(new char[] { ',' });
                    result.AutoPowerOffState = strArray[0].Contains("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    result.AutoPowerOffTime = DataConverter.ICStringToInt32(strArray[1]);
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<AutoPowerOff>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Writes the state as an integer, then the time, the order GetAutoPowerOff reads them.
        /// </summary>
        public iResponse SetAutoPowerOff(AutoPowerOff autoPower)
        {
            string item = string.Format("SYSTem:AUTOpoweroff {0},{1}", (int)autoPower.AutoPowerOffState, autoPower.AutoPowerOffTime);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Reply layout "voltage,count"; the voltage is always tagged with unit "V".
        /// </summary>
        public iResponse<BatteryStruct> GetBatteryVoltage()
        {
            string item = "SYSTem:BATTery:CAPacity?";
            AnalyseReturnValueHandler<BatteryStruct> analysHandler = delegate(string[] returnValue, out BatteryStruct result)
            {
                result = new BatteryStruct();
                // Tests returnValue[0].Length without a null check on the string itself.
                if ((returnValue != null) && (returnValue[0].Length > 0))
                {
                    string[] strArray = returnValue[0].Split(new char[] { ',' });
                    result.BatteryVoltage = new BatteryVoltage();
                    result.BatteryVoltage.TotalVoltage = new Voltage
                    {
                        Value = DataConverter.ICStringToDouble(strArray[0]),
                        Unit = Unit.Parse("V")
                    };
                    result.BatteryNumbers = DataConverter.ICStringToInt32(strArray[1]);
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<BatteryStruct>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Maps the sub-view codes 0, 1, 4, 5, 7 and 8 to named views.
        /// </summary>
        public iResponse<SubViewType> GetSubViewDisplayInfo()
        {
            string item = "SYSTem:HOME:SV?";
            AnalyseReturnValueHandler<SubViewType> analysHandler = delegate(string[] returnValue, out SubViewType result)
            {
                result = SubViewType.None;
                if ((returnValue != null) && (returnValue[0].Length > 0))
                {
                    // Any unlisted code, for example "2", leaves None and still reports success.
                    switch (returnValue[0])
                    {
                        case "0":
                            result = SubViewType.None;
                            break;

                        case "1":
                            result = SubViewType.ATM;
                            break;

                        case "4":
                            result = SubViewType.ALARM;
                            break;

                        case "5":
                            result = SubViewType.TARE;
                            break;

                        case "7":
                            result = SubViewType.TEMPERATURE;
                            break;

                        case "8":
                            result = SubViewType.TIME;
                            break;
                    }
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<SubViewType>(analysHandler), new string[] { item });
        }
        //3.8.14.27 SYSTem:HOME:SV Command
        //Command Syntax: 
        //SYSTem:HOME [mode] 
        //Input Data List: 
        //Parameter: mode 
        //Corresponding 
        //value: 0 (PRESSURE) 1 (ATM) 4 (ALARM) 5 (TARE) 7 (TEMPERATURE) 8 (TIME)
        public iResponse SetSubViewDisplayInfo(SubViewType state)
        {
            // Sends the enum's integer value. The codes listed above are 0, 1, 4, 5, 7 and 8.
            string item = string.Format("SYSTem:HOME:SV {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }

        //3.8.14.27 SYSTem:HOME:SV Command
        //Command Syntax: 
        //SYSTem:HOME [mode] 
        //Input Data List: 
        //Parameter: mode 
        //Corresponding 
        //value: 10 (DENSITY) 11 (AIRSPEED)  
        public iResponse<Selbera.Comm.Devices.DPG2.Data.Enums.DPG3SubViewType> GetDPG3SubViewDisplayInfo()
        {
            // Same command as GetSubViewDisplayInfo but parsed into the wider DPG3SubViewType,
            // which also covers 10 and 11.
            string item = "SYSTem:HOME:SV?";
            AnalyseReturnValueHandler<DPG3SubViewType> analysHandler = delegate (string[] returnValue, out DPG3SubViewType result)
            {
                result = DPG3SubViewType.None;
                if ((returnValue != null) && (returnValue[0].Length > 0))
                {
                    // Enum.TryParse also succeeds for any numeric string, so an undefined code
                    // such as "99" returns true with the value 99.
                    return Enum.TryParse<DPG3SubViewType>(returnValue[0], out result);
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<DPG3SubViewType>(analysHandler), new string[] { item });
        }


        //3.8.14.27 SYSTem:HOME:SV Command
        //Command Syntax: 
        //SYSTem:HOME [mode] 
        //Input Data List: 
        //Parameter: mode 
        //Corresponding 
        //value: 10 (DENSITY) 11 (AIRSPEED)  
        public iResponse SetSubViewDisplayInfo(DPG3SubViewType state)
        {
            // Overload for the wider enum; the integer value is sent unchanged.
            string item = string.Format("SYSTem:HOME:SV {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }


        /// <summary>
        /// Exactly "1" means Open; an empty first string leaves -1 and returns false.
        /// </summary>
        public iResponse<OpenCloseState> GetSubViewSupportDisplayATMInfo()
        {
            string item = "SYSTem:HOME:SV:ATM?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                result = (OpenCloseState)(-1);
                if ((returnValue != null) && (returnValue[0].Length > 0))
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }

        public iResponse SetSubViewSupportDisplayATMInfo(OpenCloseState state)
        {
            string item = string.Format("SYSTem:HOME:SV:ATM {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Reads the home-screen state with the same exact-"1" rule as the other switch queries.
        /// </summary>
        public iResponse<OpenCloseState> GetLEDHome()
        {
            string item = "SYSTem:HOME?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                result = (OpenCloseState)(-1);
                if ((returnValue != null) && (returnValue[0].Length > 0))
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Sends SYSTem:HOME with no parameter.
        /// </summary>
        public iResponse SetLEDHome()
        {
            string item = "SYSTem:HOME";
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Reply layout "id,symbol"; the symbol is used for both Symbol and Display.
        /// </summary>
        public iResponse<Unit> GetTemperatureUnit()
        {
            string item = "SYSTem:TEMPerature:UNIT?";
            AnalyseReturnValueHandler<Unit> analysHandler = delegate(string[] returnValue, out Unit result)
            {
                result = new Unit();
                if ((returnValue != null) && (returnValue.Length != 0))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    result = new Unit
                    {
                        Value = DataConverter.ICStringToInt32(strings3[0]),
                        Symbol = strings3[1],
                        Display = strings3[1]
                    };
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<Unit>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// The unit string is appended as is, with no conversion.
        /// </summary>
        public iResponse SetTemperatureUnit(string unit)
        {
            string item = "SYSTem:TEMPerature:UNIT " + unit;
            return OnExecuteCheckError(new string[] { item });
        }
        /// <summary>
        /// Reply layout "address,baud,databits,stopbits,parity", all integers; SetRSComm writes the
        /// same order.
        /// </summary>
        public iResponse<BauteStruct> GetRSComm()
        {
            string item = "SYSTem:RSCOmm?";
            AnalyseReturnValueHandler<BauteStruct> analysHandler = delegate(string[] returnValue, out BauteStruct result)
            {
                result = new BauteStruct();
                if ((returnValue != null) && (returnValue.Length != 0))
                {
                    string[] strArray = returnValue[0].Split(new char[] { ',' });
                    result = new BauteStruct
                    {
                        Address = DataConverter.ICStringToInt32(strArray[0]),
                        Baute = DataConverter.ICStringToInt32(strArray[1]),
                        DataBit = DataConverter.ICStringToInt32(strArray[2]),
                        StopBit = DataConverter.ICStringToInt32(strArray[3]),
                        Parity = DataConverter.ICStringToInt32(strArray[4])
                    };
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<BauteStruct>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Writes the five fields in the order GetRSComm reads them. SetComInfo builds the same
        /// command from strings.
        /// </summary>
        public iResponse SetRSComm(BauteStruct baute)
        {
            string item = string.Format("SYSTem:RSCOmm {0},{1},{2},{3},{4}", new object[] { baute.Address, baute.Baute, baute.DataBit, baute.StopBit, baute.Parity });
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Sends DIAGnostic:IDN?, the same command as GetDiagnosticIDN, and returns the raw text.
        /// </summary>
        public iResponse<string> GetDeviceHaveBLE()
        {
            string item = "DIAGnostic:IDN?";
            return OnExecute(new string[] { item });
        }
        /// <summary>
        /// OpenBLE and CloseBLE below only pick the state sent here as an integer.
        /// </summary>
        public iResponse SetBLEState(OpenCloseState state)
        {
            string item = string.Format("SYSTem:BLUEtooth {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }

        public iResponse OpenBLE()
        {
            return SetBLEState(OpenCloseState.Open);
        }

        public iResponse CloseBLE()
        {
            return SetBLEState(OpenCloseState.Close);
        }

        /// <summary>
        /// Returns the raw reply; no name or address fields are split out.
        /// </summary>
        public iResponse<string> GetBlueToothNameMAC()
        {
            string item = "SYSTem:BLEInfo?";
            return OnExecute(new string[] { item });
        }

        #region 触发锁键
        /// <summary>
        /// 触发锁键
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetTouchValue()
        {
            // Returns the raw reply to SYSTem:TOUCHkey?.
            string item = "SYSTem:TOUCHkey?";
            return OnExecute(new string[] { item });
        }
        #endregion

        #region 	3.8.14.68	DATalogger:RUN	数据记录(DATalogger)开启关闭
        /// <summary>
        /// 3.8.14.68	DATalogger:RUN	数据记录(DATalogger)开启关闭
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetDataloggerState()
        {
            // The reply is parsed straight into OpenCloseState, so it must be a member name or
            // number.
            string item = "DATalogger:RUN?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                if ((returnValue == null) || string.IsNullOrEmpty(returnValue[0]))
                {
                    result = (OpenCloseState)(-1);
                    return false;
                }
                // Enum.Parse throws on text that is neither an OpenCloseState name nor a number.
                result = (OpenCloseState)Enum.Parse(typeof(OpenCloseState), returnValue[0]);
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// 3.8.14.68	DATalogger:RUN	数据记录(DATalogger)开启关闭
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetDataloggerState(OpenCloseState state)
        {
            // Sends the state as an integer.
            string item = string.Format("DATalogger:RUN {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }
        #endregion

        #region 	3.8.14.69	DATalogger:INTerval 	设置数据记录时间间隔
        /// <summary>
        /// 3.8.14.69	DATalogger:INTerval 	设置数据记录时间间隔
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetDataloggerInterval()
        {
            // Returns the interval as sent by the device; an empty reply gives 0.0 and false.
            string item = "DATalogger:INTerval?";
            AnalyseReturnValueHandler<double> analysHandler = delegate(string[] returnValue, out double result)
            {
                if ((returnValue == null) || string.IsNullOrEmpty(returnValue[0]))
                {
                    result = 0.0;
                    return false;
                }
                result = DataConverter.ICStringToDouble(returnValue[0]);
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<double>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// 3.8.14.69	DATalogger:INTerval 	设置数据记录时间间隔
        /// </summary>
        /// <returns></returns>
        public iResponse SetDataloggerInterval(double interval)
        {
            // Rounds to one decimal before sending: 2.34 goes out as "2.3", 0.06 as "0.1".
            string item = "DATalogger:INTerval " + DataConverter.DoubleToICString(Math.Round(interval, 1));
            return OnExecuteCheckError(new string[] { item });
        }
        #endregion

        #region 	3.8.14.70	DATalogger:TYPE	选择存储的参数
        /// <summary>
        /// 3.8.14.70	DATalogger:TYPE	选择存储的参数
        /// </summary>
        /// <returns></returns>
        public iResponse<DataLoggerType> GetDataLoggerType()
        {

            // Empty replies give DataLoggerType.UnKown and false.
            string item = "DATalogger:TYPE?";
            AnalyseReturnValueHandler<DataLoggerType> analysHandler = delegate(string[] returnValue, out DataLoggerType result)
            {
                if ((returnValue == null) || string.IsNullOrEmpty(returnValue[0]))
                {
                    result = DataLoggerType.UnKown;
                    return false;
                }
                // Enum.Parse accepts a member name or number and throws on anything else.
                result = (DataLoggerType)Enum.Parse(typeof(DataLoggerType), returnValue[0]);
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<DataLoggerType>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// 3.8.14.70	DATalogger:TYPE	选择存储的参数
        /// </summary>
        /// <returns></returns>
        public iResponse SetDataLoggerType(DataLoggerType loggerType)
        {
            // Sends the logger type as its integer value.
            string item = string.Format("DATalogger:TYPE {0}", (int)loggerType);
            return OnExecuteCheckError(new string[] { item });
        }
        #endregion


        #region 3.8.14.71	DATalogger:SHOW	显示数据记录数据
        /// <summary>
        /// 3.8.14.71	DATalogger:SHOW	显示数据记录数据
        /// </summary>
        /// <returns></returns>
        public iResponse SetDataLoggerShow()
        {
            // Sends DATalogger:SHOW with no parameter.
            string item = "DATalogger:SHOW";
            return OnExecuteCheckError(new string[] { item });
        }
        #endregion

        #region 3.8.14.72	DATalogger:SPACe	查询数据记录剩余存储空间、清除数据记录
        /// <summary>
        /// 3.8.14.72	DATalogger:SPACe	查询数据记录剩余存储空间、清除数据记录
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetDataLoggerSpace()
        {
            // Remaining space as reported; an empty reply leaves NaN and returns false.
            string item = "DATalogger:SPACe?";
            AnalyseReturnValueHandler<double> analysHandler = delegate(string[] returnValue, out double result)
            {
                result = Double.NaN;
                if ((returnValue == null) || string.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                result = DataConverter.ICStringToDouble(returnValue[0]);
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<double>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// 3.8.14.72	DATalogger:SPACe	查询数据记录剩余存储空间、清除数据记录
        /// </summary>
        /// <returns></returns>
        public iResponse ClearDataLogger(PasswordType password)
        {
            // The PasswordType value is sent as an integer; the string overload below sends the
            // text as given.
            string item = string.Format("DATalogger:SPACe {0}", (int)password);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.72	DATalogger:SPACe	查询数据记录剩余存储空间、清除数据记录
        /// </summary>
        /// <returns></returns>
        public iResponse ClearDataLogger(string password)
        {
            // Appends the password text unchanged; an empty string sends the command with a
            // trailing space.
            string item = "DATalogger:SPACe " + password;
            return OnExecuteCheckError(new string[] { item });
        }
        #endregion


        #region 3.8.14.73	DATalogger:OVERride	数据记录满后覆盖标志
        /// <summary>
        /// 3.8.14.73	DATalogger:OVERride	数据记录满后覆盖标志
        /// </summary>
        /// <returns></returns>
        public iResponse SetDataLoggingOverrideState(OpenCloseState state)
        {
            // Sends the override flag as an integer.
            string item = string.Format("DATalogger:OVERride {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.73	DATalogger:OVERride	数据记录满后覆盖标志
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetDataLoggingOverrideState()
        {
            // Same null and empty handling and Enum.Parse rule as GetDataloggerState.
            string item = "DATalogger:OVERride?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                if ((returnValue == null) || string.IsNullOrEmpty(returnValue[0]))
                {
                    result = (OpenCloseState)(-1);
                    return false;
                }
                result = (OpenCloseState)Enum.Parse(typeof(OpenCloseState), returnValue[0]);
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }
        #endregion


        #region 3.8.14.74	DATalogger:FILEsize	所有记录数据文件个数
        /// <summary>
        /// 3.8.14.74	DATalogger:FILEsize	所有记录数据文件个数
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetDataLoggerFileSize(int fileIndex)
        {
            // Asks for the size of one file, given by index; GetDataLoggerFileInfo stores this as
            // FileSize.
            string item = string.Format("DATalogger:FILEsize? {0}", fileIndex);
            AnalyseReturnValueHandler<int> analysHandler = delegate(string[] returnValue, out int result)
            {
                result = 0;
                if ((returnValue == null) || string.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                result = DataConverter.ICStringToInt32(returnValue[0]);
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<int>(analysHandler), new string[] { item });
        }
        #endregion

        #region 3.8.14.75	DATalogger:FILE	已记录数据文件信息
        /// <summary>
        /// 3.8.14.75	DATalogger:FILE	已记录数据文件信息
        /// </summary>
        /// <returns></returns>
        public iResponse<DataloggerFileInfo> GetDataLoggerFile()
        {
            // Reply layout "start,end,max", read into the three index and count fields.
            string item = "DATalogger:FILE?";
            AnalyseReturnValueHandler<DataloggerFileInfo> analysHandler = delegate(string[] returnValue, out DataloggerFileInfo result)
            {
                result = new DataloggerFileInfo();
                if ((returnValue == null) || string.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                string[] tempArrs = returnValue[0].Split(new char[] { ',' });
                result.LoggerStartIndex = DataConverter.ICStringToInt32(tempArrs[0]);
                result.LoggerEndIndex = DataConverter.ICStringToInt32(tempArrs[1]);
                result.LoggerMaxCounts = DataConverter.ICStringToInt32(tempArrs[2]);
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<DataloggerFileInfo>(analysHandler), new string[] { item });
        }
        #endregion

        #region 3.8.14.76	DATalogger:INFO	数据记录数据信息
        /// <summary>
        /// 3.8.14.76	DATalogger:INFO	数据记录数据信息
        /// </summary>
        /// <returns></returns>
        public iResponse<DataloggerFileInfo> GetDataloggerInfo()
        {
            // Reply layout "interval,type,space,start,end,max". Field 1 must be a DataLoggerType
            // name or number for Enum.Parse.
            string item = "DATalogger:INFO?";
            AnalyseReturnValueHandler<DataloggerFileInfo> analysHandler = delegate(string[] returnValue, out DataloggerFileInfo result)
            {
                result = new DataloggerFileInfo();
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    string[] tempArrs = returnValue[0].Split(new char[] { ',' });
                    result.LoggerInterval = DataConverter.ICStringToDouble(tempArrs[0]);
                    // Here the type is parsed with Enum.Parse, while GetFileInfo reads its type
                    // field by keyword through GetContentType.
                    result.ContentType = (DataLoggerType)Enum.Parse(typeof(DataLoggerType), tempArrs[1]);
                    result.LoggerSpace = DataConverter.ICStringToDouble(tempArrs[2]);
                    result.LoggerStartIndex = DataConverter.ICStringToInt32(tempArrs[3]);
                    result.LoggerEndIndex = DataConverter.ICStringToInt32(tempArrs[4]);
                    result.LoggerMaxCounts = DataConverter.ICStringToInt32(tempArrs[5]);
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<DataloggerFileInfo>(analysHandler), new string[] { item });
        }
        #endregion

        #region 3.8.14.77	DATalogger:FILEinfo	查询记录数据文件信息

        /// <summary>
        /// 3.8.14.77	DATalogger:FILEinfo	查询记录数据文件信息
        /// </summary>
        /// <returns></returns>
        public iResponse<DataloggerFileInfo> GetFileInfo(int fileIndex)
        {
            // Fields 0 to 10 are required and read by position; fields 11 to 16 are optional and
            // read only when the reply has that many. FileIndex is copied from the argument.
            string item = string.Format("DATalogger:FILEinfo? {0}", fileIndex);
            AnalyseReturnValueHandler<DataloggerFileInfo> analysHandler = delegate(string[] returnValue, out DataloggerFileInfo result)
            {
                result = new DataloggerFileInfo();
                if ((returnValue == null) || string.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                // A reply with fewer than eleven fields throws on the first missing index.
                string[] temp1 = returnValue[0].Split(new char[]{','});
                result.LoggerSetVersion = temp1[0];
                result.LoggerDate = temp1[1];
                result.LoggerTime = temp1[2];
                result.LoggerDuration = DataConverter.ICStringToDouble(temp1[3]);
                result.LoggerInterval = DataConverter.ICStringToDouble(temp1[4]);
                result.LoggerByte = DataConverter.ICStringToInt32(temp1[5]);
                result.PressureUnitID = DataConverter.ICStringToInt32(temp1[6]);
                result.ContentType = this.GetContentType(temp1[7]);
                result.StartFile = DataConverter.ICStringToInt32(temp1[8]);
                result.EndFile = DataConverter.ICStringToInt32(temp1[9]);
                result.Guid = temp1[10];
                result.FileIndex = fileIndex;
                // The Count checks work in order, so for example a 14-field reply fills
                // TemperatureUnitID, Name and PressureType but not FileSize.
                if (temp1.Count<string>() > 11)
                {
                    result.TemperatureUnitID = DataConverter.ICStringToInt32(temp1[11]);
                }
                if (temp1.Count<string>() > 12)
                {
                    result.Name = temp1[12];
                }
                if (temp1.Count<string>() > 13)
                {
                    // Field 13 equal to "1" means absolute (A); any other value means G. Without
                    // field 13 the type defaults to G.
                    result.PressureType = temp1[13].Equals("1") ? Selbera.Comm.Data.Common.PressureType.A : Selbera.Comm.Data.Common.PressureType.G;
                }
                else
                {
                    result.PressureType = Selbera.Comm.Data.Common.PressureType.G;
                }
                if (temp1.Count<string>() > 14)
                {
                    result.FileSize = DataConverter.ICStringToInt32(temp1[14]);
                }
                if (temp1.Count<string>() > 15)
                {
                    result.PressureDecimal = DataConverter.ICStringToInt32(temp1[15]);
                }
                if (temp1.Count<string>() > 16)
                {
                    result.OffsetAddress = DataConverter.ICStringToInt32(temp1[16]);
                }
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<DataloggerFileInfo>(analysHandler), new string[] { item });
        }
        #endregion


        #region 3.8.14.78	DATalogger:DATa	查询记录数据
        /// <summary>
        /// 3.8.14.78	DATalogger:DATa	查询记录数据
        /// </summary>
        /// <returns></returns>
        public virtual iResponse<string> GetDataLoggerData(int fileIndex, int readIndex, int readLength = 1024)
        {
            // Echo is turned off for this request, and the handler below turns it back on when it
            // runs. This class reads the reply as a base64 chunk.
            IsSupportECHO = false;
            string item = string.Format("DATalogger:DATa? {0},{1},{2}", fileIndex, readIndex, readLength);
            AnalyseReturnValueHandler<string> analysHandler = delegate(string[] returnValue, out string result)
            {
                // Restores echo before the reply is checked, so it is back on whether the chunk is
                // empty or not.
                IsSupportECHO = true;
                result = string.Empty;
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    result = returnValue[0];
                    return true;
                }
                return false;
            };
            return OnExecute<string>(new AnalyseReturnValueHandler<string>(analysHandler), new string[] { item });
        }

        #endregion


        #region 首字节标识

        public virtual iResponse<string> GetDataLoggerDataByTerminator(int fileIndex, int readIndex, int readLength = 1024)
        {
            // Same echo toggling and raw-string result as GetDataLoggerData, but on the
            // DATalogger:FILeDATa? command.
            IsSupportECHO = false;
            string item = string.Format("DATalogger:FILeDATa? {0},{1},{2}", fileIndex, readIndex, readLength);
            AnalyseReturnValueHandler<string> analysHandler = delegate (string[] returnValue, out string result)
            {
                IsSupportECHO = true;
                result = string.Empty;
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    result = returnValue[0];
                    return true;
                }
                return false;
            };
            return OnExecute<string>(new AnalyseReturnValueHandler<string>(analysHandler), new string[] { item });
        }


        #endregion

        /// <summary>
        /// Sends the value with the invariant-culture helper and the type as an integer.
        /// </summary>
        public iResponse SetCurrentSourceValue(double value, CurrentSourceType type)
        {
            string item = string.Format("CALibration:CURRent:CalcMethod {0},{1}", DataConverter.DoubleToICString(value), (int)type);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Sends lower and upper in invariant-culture form; no unit is sent.
        /// </summary>
        public iResponse SetTRANsmitterRANGe(Selbera.Domain.Mechanics.PressureRange pressureRange)
        {
            string item = string.Format("TRANsmitter:RANGe {0},{1}", DataConverter.DoubleToICString(pressureRange.LowerValue), DataConverter.DoubleToICString(pressureRange.UpperValue));
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Expects exactly three fields, "lower,upper,unit". Any other count returns false.
        /// </summary>
        public iResponse<Selbera.Domain.Mechanics.PressureRange> GetTRANsmitterRANGe()
        {
            string item = "TRANsmitter:RANGe? 1";
            AnalyseReturnValueHandler<Selbera.Domain.Mechanics.PressureRange> analysHandler = delegate(string[] returnValue, out Selbera.Domain.Mechanics.PressureRange result)
            {
                result = new Selbera.Domain.Mechanics.PressureRange();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    if (returnValue[0].Split(new char[] { ',' }).Length == 3)
                    {
                        // double.Parse uses the current culture, unlike the ICString helpers used
                        // elsewhere, and the reply is split again for each field.
                        result.LowerValue = double.Parse(returnValue[0].Split(new char[] { ',' })[0]);
                        result.UpperValue = double.Parse(returnValue[0].Split(new char[] { ',' })[1]);
                        result.Unit = Unit.Parse(returnValue[0].Split(new char[] { ',' })[2]);
                        return true;
                    }
                }
                return false;
            };
            return OnExecute<Selbera.Domain.Mechanics.PressureRange>(new AnalyseReturnValueHandler<Selbera.Domain.Mechanics.PressureRange>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Reply is either text starting with "No" or "n,std1..stdn,calc1..calcn,year,month,day".
        /// </summary>
        public iResponse<CalculateDataStruct> GetCalculateData(PasswordType password)
        {
            string item = string.Format("CALibration:CURRent:TWOData? {0}", (int)password);
            AnalyseReturnValueHandler<CalculateDataStruct> analysHandler = delegate(string[] returnValue, out CalculateDataStruct result)
            {
                result = new CalculateDataStruct();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    CalculateDataFlag calculateDataFlag;
                    // A "No" reply still returns true, with CalculateDataFlag.NoData and no point
                    // lists.
                    if (returnValue[0].StartsWith("No"))
                    {
                        calculateDataFlag = CalculateDataFlag.NoData;
                    }
                    else
                    {
                        calculateDataFlag = CalculateDataFlag.HaveData;
                    }
                    result.CalculateDataFlag = calculateDataFlag;
                    if (result.CalculateDataFlag == CalculateDataFlag.HaveData)
                    {
                        // For n = 2 the fields are [2, s1, s2, c1, c2, Y, M, D]: standard points
                        // at 1 and 2, calculated points at 3 and 4.
                        result.CalculatePointCounts = DataConverter.ICStringToInt32(strings3[0]);
                        result.CalculatePoints = new List<double>();
                        result.StandardPoints = new List<double>();
                        for (int i = 0; i < result.CalculatePointCounts; i++)
                        {
                            result.StandardPoints.Add(DataConverter.ICStringToDouble(strings3[i + 1]));
                            result.CalculatePoints.Add(DataConverter.ICStringToDouble(strings3[(i + 1) + result.CalculatePointCounts]));
                        }
                        // Year sits at 1 + 2n, so at index 5 for n = 2; month and day follow at 6
                        // and 7.
                        result.Year = DataConverter.ICStringToInt32(strings3[1 + (2 * result.CalculatePointCounts)]);
                        result.Month = DataConverter.ICStringToInt32(strings3[2 + (2 * result.CalculatePointCounts)]);
                        result.Day = DataConverter.ICStringToInt32(strings3[3 + (2 * result.CalculatePointCounts)]);
                    }
                    return true;
                }
                return false;
            };
            return OnExecute<CalculateDataStruct>(new AnalyseReturnValueHandler<CalculateDataStruct>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Builds semicolon-joined point lists; standard points [4, 20] give "4;20". The fixed
        /// value 1121 is sent after the password.
        /// </summary>
        public iResponse SetCurrentSourceTwoPointCalibrationData(PasswordType password, CalculateDataStruct calData)
        {
            string str2 = "";
            foreach (double dot in calData.StandardPoints)
            {
                str2 = str2 + DataConverter.DoubleToICString(dot) + ";";
            }
            // Drops the trailing semicolon left by the loop.
            str2 = str2.Remove(str2.Length - 1, 1);

            string str3 = "";
            foreach (double dot in calData.CalculatePoints)
            {
                str3 = str3 + DataConverter.DoubleToICString(dot) + ";";
            }
            str3 = str3.Remove(str3.Length - 1, 1);

            // Layout: password, 1121, count, standard points, calculated points, year, month, day.
            // The count is taken from CalculatePointCounts, not from the list lengths.
            string item = string.Format("CALibration:CURRent:TWOData {0},1121,{1},{2},{3},{4},{5},{6}", new object[] { (int)password, calData.CalculatePointCounts, str2, str3, calData.Year, calData.Month, calData.Day });
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Sends the password as an integer to restore the two-point current calibration.
        /// </summary>
        public iResponse CancelCurrentSourceTwoPointCalibrationData(PasswordType password)
        {
            string item = string.Format("CALibration:CURRent:TWORestore {0}", (int)password);
            return OnExecuteCheckError(new string[] { item });
        }

        public iResponse<PressureCalState> PCAL_GetState()
        {
            string item = "";
            AnalyseReturnValueHandler<PressureCalState> analysHandler = delegate (string[] returnValue, out PressureCalState result)
            {
                result = new PressureCalState();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });

                    return true;
                }
                return false;
            };
            return OnExecute<PressureCalState>(new AnalyseReturnValueHandler<PressureCalState>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Raw serial text; GetSN and GetSerialNumber both use this.
        /// </summary>
        public iResponse<string> GetDiagnosticIDN()
        {
            string item = "DIAGnostic:IDN?";
            return OnExecute(new string[] { item });
        }

        /// <summary>
        /// Appends the code unchanged; SetSerialNumber forwards to this.
        /// </summary>
        public iResponse SetDiagnosticIDN(string code)
        {
            string item = "DIAGnostic:IDN " + code;
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Raw model text; GetName stores it in Name.
        /// </summary>
        public iResponse<string> GetDiagnosticModel()
        {
            string item = "DIAGnostic:MODel?";
            return OnExecute(new string[] { item });
        }

        public iResponse SetDiagnosticModel(string type)
        {
            string item = "DIAGnostic:MODel " + type;
            return OnExecuteCheckError(new string[] { item });
        }

        public iResponse<string> GetDiagnosticTag()
        {
            string item = "DIAGnostic:TAG?";
            return OnExecute(new string[] { item });
        }

        public iResponse SetDiagnosticTag(string tag)
        {
            string item = "DIAGnostic:TAG " + tag;
            return OnExecuteCheckError(new string[] { item });
        }

        public iResponse<string> GetDiagnosticCopyright()
        {
            string item = "DIAGnostic: COPYright?";
            return OnExecute(new string[] { item });
        }

        public iResponse SetDiagnosticCopyright(string copyright)
        {
            string item = "DIAGnostic: COPYright " + copyright;
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Accepts either a 14-digit "yyyyMMddHHmmss" reply or any text that Convert.ToDateTime can
        /// read.
        /// </summary>
        public iResponse<DateTime> GetDiagnosticMFRDate()
        {
            string item = "DIAGnostic:MFRDate?";
            AnalyseReturnValueHandler<DateTime> analysHandler = delegate(string[] returnValue, out DateTime result)
            {
                result = new DateTime();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // Digits only, with no separators, selects the fixed-format branch.
                    Regex regex = new Regex("^[0-9]*$");
                    if (regex.IsMatch(returnValue[0]))
                    {
                        // ParseExact needs exactly fourteen digits here; any other digit count
                        // throws.
                        result = DateTime.ParseExact(returnValue[0], "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        // Text with separators is parsed with the current culture's date rules.
                        result = Convert.ToDateTime(returnValue[0]);
                    }
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<DateTime>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Writes the fourteen-digit form that the digit branch of GetDiagnosticMFRDate parses.
        /// </summary>
        public iResponse SetDiagnosticMFRDate(DateTime date)
        {
            string item = "DIAGnostic:MFRDate " + date.ToString("yyyyMMddHHmmss");
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Same two parse paths as GetDiagnosticMFRDate, on the LFRDate command; GetLFD reads the
        /// same command with its own parsing.
        /// </summary>
        public iResponse<DateTime> GetDiagnosticLFRDate()
        {
            string item = "DIAGnostic:LFRDate?";
            AnalyseReturnValueHandler<DateTime> analysHandler = delegate(string[] returnValue, out DateTime result)
            {
                result = new DateTime();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    Regex regex = new Regex("^[0-9]*$");
                    if (regex.IsMatch(returnValue[0]))
                    {
                        result = DateTime.ParseExact(returnValue[0], "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        result = Convert.ToDateTime(returnValue[0]);
                    }
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<DateTime>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Writes the fourteen-digit timestamp; SetLFD sends the identical command.
        /// </summary>
        public iResponse SetDiagnosticLFRDate(DateTime date)
        {
            string item = "DIAGnostic:LFRDate " + date.ToString("yyyyMMddHHmmss");
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Sends the password as an integer; with isReboot false a ",1" is appended.
        /// </summary>
        public iResponse DDiagnosticSystemRestore(PasswordType password, bool isReboot = true)
        {
            string item = string.Format("DIAGnostic:SYSTem:RESTore {0}", (int)password);
            // For example, password value 5 gives "DIAGnostic:SYSTem:RESTore 5,1" when isReboot is
            // false and "...RESTore 5" when it is true.
            if (!isReboot) item = string.Format("DIAGnostic:SYSTem:RESTore {0},1", (int)password);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Sends the hold time in seconds, default 10, through ExetuteNonQuery, and returns that
        /// single result without parsing a reply.
        /// </summary>
        public iResponse DiagnosticSystemReboot(int HoldSecond = 10)
        {
            string item = string.Format("DIAGnostic:SYSTem:REBoot {0}", HoldSecond);
            iResult execResult = ExetuteNonQuery(item);
            return new iResponse(new List<iResult> { execResult });
        }

        /// <summary>
        /// Sends the plain text "PM_UPDATE_RESET" rather than an SCPI path, through
        /// ExetuteNonQuery.
        /// </summary>
        public iResponse DiagnosticReset()
        {
            string item = "PM_UPDATE_RESET";
            iResult execResult = ExetuteNonQuery(item);
            return new iResponse(new List<iResult> { execResult });
        }

        /// <summary>
        /// Sends the loader command without reading a reply, through the same non-query path as
        /// ShutDown.
        /// </summary>
        public iResponse EnterBootloader()
        {
            string item = "DIAGnostic:SYSTem:LOADer";
            iResult execResult = ExetuteNonQuery(item);
            return new iResponse(new List<iResult> { execResult });
        }

        #region 3.8.14.117	DIAGnostic:FEATure:PTYPe	是否允许改变表压绝压
        /// <summary>
        /// 3.8.14.117	DIAGnostic:FEATure:PTYPe	是否允许改变表压绝压
        /// </summary>
        /// <returns></returns>
        public iResponse SetCanChangeAG(CanUse type)
        {
            // Sends the CanUse value as an integer.
            string item = string.Format("DIAGnostic:FEATure:PTYPe {0}", (int)type);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.117	DIAGnostic:FEATure:PTYPe	是否允许改变表压绝压
        /// </summary>
        /// <returns></returns>
        public iResponse<CanUse> GetCanChangeAG()
        {
            string item = "DIAGnostic:FEATure:PTYPe?";
            AnalyseReturnValueHandler<CanUse> analysHandler = delegate(string[] returnValue, out CanUse result)
            {
                if ((returnValue == null) || string.IsNullOrEmpty(returnValue[0]))
                {
                    result = CanUse.UnKnow;
                    return false;
                }
                result = (CanUse)Enum.Parse(typeof(ExternalModuleType), returnValue[0]);
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<CanUse>(analysHandler), new string[] { item });
        }

        #endregion

        #region 	3.8.14.118	DIAGnostic:FEATure:EXTM	是否启用外置模块
        /// <summary>
        /// 3.8.14.118	DIAGnostic:FEATure:EXTM	是否启用外置模块
        /// </summary>
        /// <returns></returns>
        public iResponse SetExtendModuleEnableType(ExternalModuleType type)
        {
            // Sends the module type as an integer.
            string item = string.Format("DIAGnostic:FEATure:EXTM {0}", (int)type);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.118	DIAGnostic:FEATure:EXTM	是否启用外置模块
        /// </summary>
        /// <returns></returns>
        public iResponse<ExternalModuleType> GetExtendModuleEnableType()
        {
            // Empty replies give ExternalModuleType.NULL; other text goes to Enum.Parse, which
            // throws on an unknown name.
            string item = "DIAGnostic:FEATure:EXTM?";
            AnalyseReturnValueHandler<ExternalModuleType> analysHandler = delegate(string[] returnValue, out ExternalModuleType result)
            {
                if ((returnValue == null) || string.IsNullOrEmpty(returnValue[0]))
                {
                    result = ExternalModuleType.NULL;
                    return false;
                }
                result = (ExternalModuleType)Enum.Parse(typeof(ExternalModuleType), returnValue[0]);
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<ExternalModuleType>(analysHandler), new string[] { item });
        }
        #endregion


        #region 	3.8.14.119	DIAGnostic:FEATure:REC	是否启用数据记录功能

        /// <summary>
        /// 3.8.14.119	DIAGnostic:FEATure:REC	是否启用数据记录功能
        /// </summary>
        /// <returns></returns>
        public iResponse SetDataLoggingEnableState(OpenCloseState state)
        {
            // Enables or disables data logging by an integer state.
            string item = string.Format("DIAGnostic:FEATure:REC {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.119	DIAGnostic:FEATure:REC	是否启用数据记录功能
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetDataLoggingEnableState()
        {
            // Same parse and error rules as GetDataloggerState, on the feature flag.
            string item = "DIAGnostic:FEATure:REC?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                if ((returnValue == null) || string.IsNullOrEmpty(returnValue[0]))
                {
                    result = (OpenCloseState)(-1);
                    return false;
                }
                result = (OpenCloseState)Enum.Parse(typeof(OpenCloseState), returnValue[0]);
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }

        #endregion

        #region 3.8.14.128	DIAGnostic:TEST:LCD 执行LED全亮
        /// <summary>
        /// 3.8.14.128	DIAGnostic:TEST:LCD 执行LED全亮
        /// </summary>
        /// <returns></returns>
        public virtual iResponse SetLEDFullOpen()
        {
            // Virtual so a device variant can replace the LCD test; the base sends one command and
            // returns its error-checked response.
            string item = "DIAGnostic:TEST:LCD";
            iResponse result = OnExecuteCheckError(new string[] { item });
            return result;
        }
        #endregion

        #region 3.8.14.129	DIAGnostic:TEST:TOUCH 触发触摸

        /// <summary>
        /// 3.8.14.129	DIAGnostic:TEST:TOUCH 触发触摸
        /// </summary>
        public iResponse SetTouchOpen()
        {
            // Sends the touch test command with no parameter.
            string item = "DIAGnostic:TEST:TOUCH";
            return OnExecuteCheckError(new string[] { item });
        }
        #endregion

        #region 触发读BaroEEPROM内容

        /// <summary>
        /// 触发读BaroEEPROM内容
        /// DIAGnostic:TEST:BARoEeprom
        /// 触发读NOR FLASH内容
        /// DIAGnostic:TEST:NORFlash
        /// 触发蜂鸣鸣叫
        /// DIAGnostic:TEST:BEEP 1
        /// 停止蜂鸣器
        /// DIAGnostic:TEST:BEEP 0
        /// 触发读按键值
        /// DIAGnostic:TEST:KEY
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetBARoEepromValue()
        {
            // Returns the raw reply text; no fields are parsed.
            string item = "DIAGnostic:TEST:BARoEeprom";
            return OnExecute(new string[] { item });
        }

        /// <summary>
        /// 触发读NOR FLASH内容
        /// DIAGnostic:TEST:NORFlash
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetNORFLASHValue()
        {
            string item = "DIAGnostic:TEST:NORFlash";
            // Uses its own iPolicy of 1000, 500 and 3 instead of the default policy from
            // ConstructDefaultInfo.
            return OnExecute(new iPolicy(1000, 500, 3), item);
        }

        /// <summary>
        /// 打开蜂鸣器
        /// DIAGnostic:TEST:BEEP 1
        /// </summary>
        public iResponse SetBuzzerOpen()
        {
            // Sends the beep command with 1.
            string item = "DIAGnostic:TEST:BEEP 1";
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 关闭蜂鸣器
        /// DIAGnostic:TEST:BEEP 0
        /// </summary>
        public iResponse SetBuzzerClose()
        {
            // Sends the beep command with 0.
            string item = "DIAGnostic:TEST:BEEP 0";
            return OnExecuteCheckError(new string[] { item });
        }
        #endregion

        #region 3.8.14.130	DIAGnostic:TEST:KEY 触发按键值

        /// <summary>
        /// 3.8.14.130	DIAGnostic:TEST:KEY 触发按键值
        /// DIAGnostic:TEST:KEY
        /// </summary>
        public iResponse<string> GetKeyDownValue()
        {
            // Raw reply to the key test query.
            string item = "DIAGnostic:TEST:KEY?";
            return OnExecute(new string[] { item });
        }
        #endregion


        #region 3.8.14.120	DIAGnostic:FEATure:REC	是否启用存储模块

        /// <summary>
        /// 3.8.14.120 DIAGnostic:FEATure:REC	是否启用数据记录功能
        /// DIAGnostic:FEATure:REC?
        /// </summary>
        public iResponse<string> GetStorageIDN()
        {
            // Same command as GetDataLoggingEnableState but returns the raw text.
            string item = "DIAGnostic:FEATure:REC?";
            return OnExecute(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.120 DIAGnostic:FEATure:REC	是否启用数据记录功能
        /// DIAGnostic:FEATure:REC?
        /// </summary>
        public iResponse SetStorageIDN(string code)
        {
            // Appends the code text to the REC feature command.
            string item = "DIAGnostic:FEATure:REC " + code;
            return OnExecuteCheckError(new string[] { item });
        }

        #endregion

        /// <summary>
        /// Empty override: opening the device needs no extra command sequence.
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// Sends the APP version query and checks its text through isDPG2. Test calls this, so both
        /// share the same rule.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> version = GetVersion();
          
            // A failed query and a version text without "DPG" both give false.
            if (version.IsCorrect)
            {
                if (isDPG2(version.Result))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public override bool Test()
        {
            return IsExist();
        }

        /// <summary>
        /// On success it also stores the model text in Name, replacing the "Gauge221" default.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> response = GetDiagnosticModel();
            if (response.IsCorrect)
            {
                Name = response.Result;
                return response.Result;
            }
            return string.Empty;
        }

        /// <summary>
        /// On success it also stores the serial text in SN; on failure SN keeps its previous value.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> response = GetDiagnosticIDN();
            if (response.IsCorrect)
            {
                SN = response.Result;
                return response.Result;
            }
            return string.Empty;
        }

        /// <summary>
        /// The parameterless version overloads all ask for VersionType.APP.
        /// </summary>
        public iResponse<iVersion> GetiVersion()
        {
            return GetiVersion(VersionType.APP);
        }

        public iResponse<string> GetVersion()
        {
            return GetVersion(VersionType.APP);
        }

        /// <summary>
        /// Same query with VersionType.PM.
        /// </summary>
        public iResponse<string> GetDPSEXVersion()
        {
            return GetVersion(VersionType.PM);
        }

        /// <summary>
        /// The IDevTypeModifiable, ISerialNumberModifiable and IManufactureDateModifiable members
        /// below forward to the matching DIAGnostic methods.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            return GetDiagnosticModel();
        }

        public iResponse SetDevType(string type)
        {
            return SetDiagnosticModel(type);
        }

        public iResponse<string> GetSerialNumber()
        {
            return GetDiagnosticIDN();
        }

        public iResponse SetSerialNumber(string code)
        {
            return SetDiagnosticIDN(code);
        }

        public iResponse<DateTime> GetManufactureDate()
        {
            return GetDiagnosticMFRDate();
        }

        public iResponse SetManufactureDate(DateTime date)
        {
            return SetDiagnosticMFRDate(date);
        }

        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            return new iResponse(new List<iResult>());
        }

        public iResponse StartContinuousUpload()
        {
            return new iResponse(new List<iResult>());
        }

        public iResponse StopContinuousUpload()
        {
            return new iResponse(new List<iResult>());
        }

        /// <summary>
        /// Hand-written retry loop: it sends the request up to RetryCount + 1 times, keeps every
        /// iResult, returns on the first reply AnalyseResult accepts, and otherwise returns the
        /// last error.
        /// </summary>
        public iResponse<string> GetComponentSN()
        {
            List<iResult> item = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string[] request = new string[1];
            request[0] = "DIAGnostic:HostComponentSN?";
            // With RetryCount 2 there are three attempts, and i runs 0, 1 and 2.
            for (int i = 0; i <= base.RetryCount; i++)
            {
                iResult execResult = Execute(request);
                item.Add(execResult);
                string returnValue = string.Empty;
                // AnalyseResult supplies both the text and the error, so error always holds the
                // latest attempt's code.
                if (AnalyseResult(out returnValue, out error, execResult))
                {
                    return new iResponse<string>(item, returnValue);
                }
                // Breaks before sleeping on the last attempt, so no wait is added after the final
                // failure.
                if (i == base.RetryCount)
                {
                    break;
                }
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(item, error);
        }

        public iResponse SetComponentSN(string code)
        {
            string item = "DIAGnostic:HostComponentSN " + code;
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Sent through base.Execute with an iPolicy of 100, 10 and 1; the result is wrapped
        /// without an error-queue check.
        /// </summary>
        public iResponse SetPMUpdateRun()
        {
            string item = "SYSTem:PMUpdateRun";
            iResult result = base.Execute(new iPolicy(100, 10, 1), item);
            return new iResponse(new List<iResult> { result });
        }

        /// <summary>
        /// The last comma field of the reply is base64 text that holds a protobuf-encoded LiveData
        /// message.
        /// </summary>
        public iResponse<LiveData> GetLiveData()
        {
            string item = "DATA:LIVe?";
            AnalyseReturnValueHandler<LiveData> analysHandler = delegate(string[] returnValue, out LiveData result)
            {
                result = new LiveData();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // Only the last field is used. A reply without commas uses the whole string.
                    char[] buffers = returnValue[0].Split(new char[] { ',' }).Last<string>().ToArray<char>();
                    // Invalid base64 makes Convert.FromBase64CharArray throw FormatException.
                    byte[] aBuffer = Convert.FromBase64CharArray(buffers, 0, buffers.Length);
                    System.IO.Stream stream = new System.IO.MemoryStream(aBuffer);
                    // protobuf-net reads the LiveData message from the in-memory stream.
                    result = ProtoBuf.Serializer.Deserialize(typeof(LiveData), stream) as LiveData;
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<LiveData>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Requests "PRESsure? 0" and reads "value,unit"; the unit field may be a numeric ID or a
        /// unit name.
        /// </summary>
        public iResponse<Selbera.Domain.Mechanics.Pressure> GetPressure()
        {
            string item = string.Format("PRESsure? {0}", 0);
            AnalyseReturnValueHandler<Selbera.Domain.Mechanics.Pressure> analysHandler = delegate(string[] returnValue, out Selbera.Domain.Mechanics.Pressure result)
            {
                result = new Selbera.Domain.Mechanics.Pressure();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    // Any digit in the unit field selects the numeric path. "12.5,3" uses
                    // Unit.Parse(3); "12.5,kPa" uses Unit.Parse("kPa").
                    Regex regex = new Regex(@"\d");
                    if (regex.IsMatch(strings3[1]))
                    {
                        int unitID = DataConverter.ICStringToInt32(strings3[1]);
                        // The numeric path uses Unit.Parse directly, not GetCustomeUnit, so
                        // negative IDs do not become CUSTOM units here.
                        result = new Selbera.Domain.Mechanics.Pressure { Value = DataConverter.ICStringToDouble(strings3[0]), Unit = Unit.Parse(unitID) };
                    }
                    else
                    {
                        result = new Selbera.Domain.Mechanics.Pressure { Value = DataConverter.ICStringToDouble(strings3[0]), Unit = Unit.Parse(strings3[1]) };
                    }
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<Selbera.Domain.Mechanics.Pressure>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Requests "PRESsure? 255" and reads temperature from fields 3 and 4, the same positions
        /// GetPressureStruct uses for PressureAndAtmAndTemperature.
        /// </summary>
        public iResponse<Selbera.Domain.Thermology.Temperature> GetTemperature()
        {
            string item = string.Format("PRESsure? {0}", 0xff);
            AnalyseReturnValueHandler<Selbera.Domain.Thermology.Temperature> analysHandler = delegate (string[] returnValue, out Selbera.Domain.Thermology.Temperature result)
            {
                result = new Selbera.Domain.Thermology.Temperature();
                if (string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    return false;
                }
                string[] strArray = returnValue[0].Split(new char[] { ',' });
                if (strArray.Count<string>() <= 1)
                {
                    return false;
                }
                // Field 3 holds the temperature value and field 4 its numeric unit ID for
                // Unit.Parse.
                result = new Selbera.Domain.Thermology.Temperature { Unit = Unit.Parse(DataConverter.ICStringToInt32(strArray[4])), Value = DataConverter.ICStringToDouble(strArray[3]) };
                return true;
            };
            return OnExecute(new AnalyseReturnValueHandler<Selbera.Domain.Thermology.Temperature>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Same command as GetPressureModuleRange but returns only lower, upper and the unit from
        /// field 2; any type field is ignored.
        /// </summary>
        public iResponse<Selbera.Domain.Mechanics.PressureRange> GetPressureRange()
        {
            string item = "PRESsure:RANGe?";
            AnalyseReturnValueHandler<Selbera.Domain.Mechanics.PressureRange> analysHandler = delegate(string[] returnValue, out Selbera.Domain.Mechanics.PressureRange result)
            {
                result = new Selbera.Domain.Mechanics.PressureRange();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    int id = DataConverter.ICStringToInt32(strings3[2]);
                    Unit customeUnit = GetCustomeUnit(id);
                    result = new Selbera.Domain.Mechanics.PressureRange
                    {
                        LowerValue = DataConverter.ICStringToDouble(strings3[0]),
                        UpperValue = DataConverter.ICStringToDouble(strings3[1]),
                        Unit = customeUnit
                    };
                    return true;
                }
                return false;
            };
            return OnExecute<Selbera.Domain.Mechanics.PressureRange>(new AnalyseReturnValueHandler<Selbera.Domain.Mechanics.PressureRange>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Forwards the unit's Symbol to the string overload, which applies the inH2O shortening.
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {
            return this.SetPressureUnit(unit.Symbol);
        }

        public iResponse SetPressureWorkMode(PressureWorkMode mode)
        {
            return new iResponse(new List<iResult>());
        }

        /// <summary>
        /// Colon-delimited request. The reply must have at least four ':' fields; field 3 equal to
        /// "0" means UserModule and any other value PressureModule.
        /// </summary>
        public iResponse<Selbera.Comm.Devices.DPG2.Data.Enums.ReadDataMode> GetPressureMode()
        {
            string item = "255:R:PMMODE";
            AnalyseReturnValueHandler<Selbera.Comm.Devices.DPG2.Data.Enums.ReadDataMode> analysHandler = delegate (string[] returnValue, out Selbera.Comm.Devices.DPG2.Data.Enums.ReadDataMode result)
            {
                result = Selbera.Comm.Devices.DPG2.Data.Enums.ReadDataMode.Unkown;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strArray = returnValue[0].Split(new char[] { ':' });
                    // Fewer than four fields returns false and leaves Unkown.
                    if (strArray.Count<string>() < 4)
                    {
                        return false;
                    }
                    // For example, a reply "a:b:c:0" gives UserModule and "a:b:c:1" gives
                    // PressureModule.
                    if (strArray[3].Equals("0"))
                    {
                        result = Selbera.Comm.Devices.DPG2.Data.Enums.ReadDataMode.UserModule;
                    }
                    else
                    {
                        result = Selbera.Comm.Devices.DPG2.Data.Enums.ReadDataMode.PressureModule;
                    }
                    return true;
                }
                return false;
            };
            // Calls the base OnExecute overload that takes an extra false argument, which is also
            // used by the other colon-delimited requests.
            return base.OnExecute(new AnalyseReturnValueHandler<Selbera.Comm.Devices.DPG2.Data.Enums.ReadDataMode>(analysHandler), false, new string[] { item });
        }

        /// <summary>
        /// Writes mode 0 as "0" and every other mode value as "1".
        /// </summary>
        public iResponse SetPressureMode(Selbera.Comm.Devices.DPG2.Data.Enums.ReadDataMode mode)
        {
            string item = string.Format("255:W:PMMODE:{0}", (int)mode == 0 ? 0 : 1);
            AnalyseReturnValueHandler<string> analysHandler = delegate (string[] returnValue, out string result)
            {
                result = "";
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] source = returnValue[0].Split(new char[] { ':' });
                    if (source.Count<string>() < 4)
                    {
                        return false;
                    }
                    // Success needs at least four ':' fields and "OK" somewhere in the reply.
                    if (returnValue[0].Contains("OK")) return true;
                }
                return false;
            };
            return base.OnExecute(new AnalyseReturnValueHandler<string>(analysHandler), false, new string[] { item });
        }

        /// <summary>
        /// Opens a module calibration session. Success needs at least four ':' fields and "OK" in
        /// the reply, the same rule as PCal_Cal, PCal_Stop and PCal_CancelCal.
        /// </summary>
        public iResponse PCal_Start()
        {
            string item = "255:W:OCFS";
            AnalyseReturnValueHandler<string> analysHandler = delegate(string[] returnValue, out string result)
            {
                result = "";
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strArray = returnValue[0].Split(new char[] { ':' });
                    if (strArray.Count<string>() < 4)
                    {
                        return false;
                    }
                    if (returnValue[0].Contains("OK")) return true;
                }
                return false;
            };
            return base.OnExecute<string>(new AnalyseReturnValueHandler<string>(analysHandler), false, new string[] { item });
        }

        /// <summary>
        /// Sends the calibration item by its enum name and the reference pressure value in
        /// invariant form. The pressure's unit is not sent.
        /// </summary>
        public iResponse PCal_Cal(Selbera.Comm.Data.Common.PressureCalItem item, Selbera.Domain.Mechanics.Pressure pressure)
        {
            // For example, item Z with 100 kPa sends "255:W:OCF:Z:100".
            string parm = string.Format("255:W:OCF:{0}:{1}", item, DataConverter.DoubleToICString(pressure.Value));
            AnalyseReturnValueHandler<string> analysHandler = delegate(string[] returnValue, out string result)
            {
                result = "";
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strArray = returnValue[0].Split(new char[] { ':' });
                    if (strArray.Count<string>() < 4)
                    {
                        return false;
                    }
                    if (returnValue[0].Contains("OK")) return true;
                }
                return false;
            };
            return base.OnExecute<string>(new AnalyseReturnValueHandler<string>(analysHandler), false, new string[] { parm });
        }

        /// <summary>
        /// Closes the session; "1" asks to save and "0" does not.
        /// </summary>
        public iResponse PCal_Stop(bool isSave)
        {
            string parm = "255:W:OCFOK:" + (isSave ? "1" : "0");
            AnalyseReturnValueHandler<string> analysHandler = delegate (string[] returnValue, out string result)
            {
                result = "";
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strArray = returnValue[0].Split(new char[] { ':' });
                    if (strArray.Count<string>() < 4)
                    {
                        return false;
                    }
                    if (returnValue[0].Contains("OK")) return true;
                }
                return false;
            };
            return base.OnExecute<string>(new AnalyseReturnValueHandler<string>(analysHandler), false, new string[] { parm });
        }

        /// <summary>
        /// Runs Stop(save), then Start, then Stop(no save) as one unit. Each attempt stops at the
        /// first failing step, and the whole chain is retried up to RetryCount + 1 times.
        /// </summary>
        public iResponse PCal_SafeStopAndSave()
        {
            List<iResult> item = new List<iResult>();
            iErrorCode error = new iErrorCode();
            // Each attempt starts over from Stop(save), even if an earlier attempt had already
            // saved.
            for (int i = 0; i <= base.RetryCount; i++)
            {
                bool isSuccess = true;
                iResponse response = PCal_Stop(true);
                item.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    // Fault0000 ends the routine at once with all results gathered so far; any
                    // other error is kept and the attempt is retried.
                    if (response.ErrorCode==iErrorCode.Fault0000)return new iResponse(item, response.ErrorCode); 
                    error = response.ErrorCode;
                    isSuccess = false;
                }
                if (isSuccess)
                {
                    // A fresh session is opened only after the save succeeded.
                    response = PCal_Start();
                    item.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                        error = response.ErrorCode;
                        isSuccess = false;
                    }
                }
                if (isSuccess)
                {
                    // Closes that fresh session without saving.
                    response = PCal_Stop(false);
                    item.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                        error = response.ErrorCode;
                        isSuccess = false;
                    }
                }
                if (isSuccess)
                {
                    // Waits one second after a full success before returning.
                    Thread.Sleep(1000);
                    return new iResponse(item);
                }
                // With RetryCount 2, three failed attempts leave this method returning the last
                // recorded error.
                if (i == base.RetryCount)
                {
                    break;
                }
                Thread.Sleep(this.RetryTimeSpan);

            }
            return new iResponse(item, error);
        }

        /// <summary>
        /// One-point calibration at the low end (item Z): stop any open session, start, send the
        /// point, then PCal_SafeStopAndSave. Each step is preceded by a 300 ms pause, and the whole
        /// chain is retried.
        /// </summary>
        public override iResponse PCal_CalLower(Selbera.Domain.Mechanics.Pressure p)
        {
            List<iResult> item = new List<iResult>();
            iErrorCode error = new iErrorCode();
            for (int i = 0; i <= base.RetryCount; i++)
            {
                bool isContinue = true;
                // Pauses 300 ms before each step; a full successful attempt spends at least 1.2 s
                // in these pauses plus the one-second wait at the end.
                Thread.Sleep(300);
                iResponse response = PCal_Stop(false);
                item.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode);
                    // Error code "1001" on the first Stop is tolerated and the sequence continues,
                    // so a stop with no open session can pass. Any other error ends this attempt.
                    if (response.ErrorCode.Code != "1001")
                    {
                        error = response.ErrorCode;
                        isContinue = false;
                    }
                }
                if (isContinue)
                {
                    Thread.Sleep(300);
                    response = PCal_Start();
                    item.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                        error = response.ErrorCode;
                        isContinue = false;
                    }
                }
                if (isContinue)
                {
                    Thread.Sleep(300);
                    // Z marks the low calibration point; PCal_CalMiddle and PCal_CalUpper differ
                    // from this method only in sending M and F.
                    response = PCal_Cal(Selbera.Comm.Data.Common.PressureCalItem.Z, p);
                    item.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                        error = response.ErrorCode;
                        isContinue = false;
                    }
                }
                if (isContinue)
                {
                    Thread.Sleep(300);
                    // PCal_SafeStopAndSave runs its own retry loop, so one outer attempt can send
                    // it up to RetryCount + 1 times.
                    response = PCal_SafeStopAndSave();
                    item.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                        error = response.ErrorCode;
                        isContinue = false;
                    }
                }
                if (isContinue)
                {
                    Thread.Sleep(1000);
                    return new iResponse(item);
                }
                if (i == base.RetryCount)
                {
                    break;
                }
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(item, error);
        }

        /// <summary>
        /// Same sequence as PCal_CalLower but with item M; the same "1001" tolerance and Fault0000
        /// abort apply.
        /// </summary>
        public override iResponse PCal_CalMiddle(Selbera.Domain.Mechanics.Pressure p)
        {
            List<iResult> item = new List<iResult>();
            iErrorCode error = new iErrorCode();
            for (int i = 0; i <= base.RetryCount; i++)
            {
                bool isContinue = true;
                Thread.Sleep(300);
                iResponse response = PCal_Stop(false);
                item.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                    if (response.ErrorCode.Code != "1001")
                    {
                        error = response.ErrorCode;
                        isContinue = false;
                    }
                }
                if (isContinue)
                {
                    Thread.Sleep(300);
                    response = PCal_Start();
                    item.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                        error = response.ErrorCode;
                        isContinue = false;
                    }
                }
                if (isContinue)
                {
                    Thread.Sleep(300);
                    // M is the only difference from the lower and upper routines.
                    response = PCal_Cal(Selbera.Comm.Data.Common.PressureCalItem.M, p);
                    item.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                        error = response.ErrorCode;
                        isContinue = false;
                    }
                }
                if (isContinue)
                {
                    Thread.Sleep(300);
                    response = PCal_SafeStopAndSave();
                    item.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                        error = response.ErrorCode;
                        isContinue = false;
                    }
                }
                if (isContinue)
                {
                    Thread.Sleep(1000);
                    return new iResponse(item);
                }
                if (i == base.RetryCount)
                {
                    break;
                }
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(item, error);
        }

        /// <summary>
        /// Same sequence as PCal_CalLower but with item F.
        /// </summary>
        public override iResponse PCal_CalUpper(Selbera.Domain.Mechanics.Pressure p)
        {
            List<iResult> item = new List<iResult>();
            iErrorCode error = new iErrorCode();
            for (int i = 0; i <= base.RetryCount; i++)
            {
                bool isContinue = true;
                Thread.Sleep(300);
                iResponse response = PCal_Stop(false);
                item.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                    if (response.ErrorCode.Code != "1001")
                    {
                        error = response.ErrorCode;
                        isContinue = false;
                    }
                }
                if (isContinue)
                {
                    Thread.Sleep(300);
                    response = PCal_Start();
                    item.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                        error = response.ErrorCode;
                        isContinue = false;
                    }
                }
                if (isContinue)
                {
                    Thread.Sleep(300);
                    // F is the only difference from the lower and middle routines.
                    response = PCal_Cal(Selbera.Comm.Data.Common.PressureCalItem.F, p);
                    item.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                        error = response.ErrorCode;
                        isContinue = false;
                    }
                }
                if (isContinue)
                {
                    Thread.Sleep(300);
                    response = PCal_SafeStopAndSave();
                    item.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000) return new iResponse(item, response.ErrorCode); 
                        error = response.ErrorCode;
                        isContinue = false;
                    }
                }
                if (isContinue)
                {
                    Thread.Sleep(1000);
                    return new iResponse(item);
                }
                if (i == base.RetryCount)
                {
                    break;
                }
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(item, error);
        }

        /// <summary>
        /// Cancels the module calibration; success needs at least four ':' fields and "OK".
        /// </summary>
        public iResponse PCal_CancelCal()
        {
            string item = "255:W:OCFCL";
            AnalyseReturnValueHandler<string> analysHandler = delegate (string[] returnValue, out string result)
            {
                result = "";
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strArray = returnValue[0].Split(new char[] { ':' });
                    if (strArray.Count<string>() < 4)
                    {
                        return false;
                    }
                    if (returnValue[0].Contains("OK")) return true;
                }
                return false;
            };
            return base.OnExecute<string>(new AnalyseReturnValueHandler<string>(analysHandler), false, new string[] { item });
        }

        public iResponse ResumeAllPressureCalData(AllPressureCalData allData)
        {
            return new iResponse(new List<iResult>());
        }

        public iResponse<AllPressureCalData> GetAllPressureCalData()
        {
            return new iResponse<AllPressureCalData>();
        }

        /// <summary>
        /// Reads one stored calibration entry by index. The index sent is the item's enum value
        /// plus one, and the reply must echo that index in field 3.
        /// </summary>
        public override iResponse<Selbera.Comm.Data.Common.PressureCalData> PCal_GetOneData(Selbera.Comm.Data.Common.PressureCalItem item)
        {
            // An item whose enum value is 0 requests "255:R:OFRAM:1".
            string param = string.Format("255:R:OFRAM:{0}", (int)item + 1);
            AnalyseReturnValueHandler<Selbera.Comm.Data.Common.PressureCalData> analysHandler = delegate (string[] returnValue, out Selbera.Comm.Data.Common.PressureCalData result)
            {
                result = new Selbera.Comm.Data.Common.PressureCalData();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strArray = returnValue[0].Split(new char[] { ':' });
                    if (strArray.Count<string>() < 6)
                    {
                        return false;
                    }
                    // A reply for a different index returns false, so a stale reply to an earlier
                    // request is not taken as this item.
                    if (strArray[3] == ((int)item + 1).ToString())
                    {
                        double num = double.NaN;
                        double num2 = double.NaN;
                        Unit unit = Unit.unknown;
                        // Fields 4 and 5 are two numbers and field 6 a pressure unit; all three
                        // must parse before a PressureCalData is built.
                        if ((iAnalyzer.ICStringToDouble(strArray[4], out num) && iAnalyzer.ICStringToDouble(strArray[5], out num2)) && Selbera.Domain.Mechanics.PressureUnit.TryParse(strArray[6], out unit))
                        {
                            result = new Selbera.Comm.Data.Common.PressureCalData(item, num, num2, unit);
                        }
                        // Returns true once the index matches, even if a field did not parse; in
                        // that case the result is the default PressureCalData.
                        return true;
                    }
                }
                return false;
            };
            return base.OnExecute<Selbera.Comm.Data.Common.PressureCalData>(new AnalyseReturnValueHandler<Selbera.Comm.Data.Common.PressureCalData>(analysHandler), false, new string[] { param });
        }
        
        /// <summary>
        /// 获取数据记录的数据类型
        /// S1,S2,S3
        /// S1:Pressure
        /// S2:Absolute | Pressure
        /// S3:Environment | Pressure |Temperature 
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private Selbera.Comm.Devices.DPG2.DataLoggerType GetContentType(string param)
        {
            // Case-insensitive keyword checks. For example, "pressure,atm,temperature" gives
            // Logger_P_A_T and "Pressure,Temperature" gives Logger_P_T.
            if (param.ToUpper().Contains("PRESSURE") && param.ToUpper().Contains("TEMPERATURE") && param.ToUpper().Contains("ATM"))
            {
                return Selbera.Comm.Devices.DPG2.DataLoggerType.Logger_P_A_T;
            }
            else if (param.ToUpper().Contains("PRESSURE") && param.ToUpper().Contains("TEMPERATURE") && !param.ToUpper().Contains("ATM"))
            {
                return Selbera.Comm.Devices.DPG2.DataLoggerType.Logger_P_T;
            }
            else if (param.ToUpper().Contains("PRESSURE") && param.ToUpper().Contains("ATM") && !param.ToUpper().Contains("TEMPERATURE"))
            {
                // Pressure with ATM but no temperature gives Logger_P_A; anything else, including
                // text without "PRESSURE", falls back to Logger_P.
                return Selbera.Comm.Devices.DPG2.DataLoggerType.Logger_P_A;
            }
            else
                return Selbera.Comm.Devices.DPG2.DataLoggerType.Logger_P;
        }

        /// <summary>
        /// Combines GetFileInfo with GetDataLoggerFileSize and derives the record count and total
        /// time. A failed GetFileInfo returns an empty DataloggerFileInfo.
        /// </summary>
        public DataloggerFileInfo GetDataLoggerFileInfo(int fileIndex)
        {
            try
            {
                iResponse<DataloggerFileInfo> fileInfo = this.GetFileInfo(fileIndex);
                if (!fileInfo.IsCorrect)
                {
                    return new DataloggerFileInfo();
                }
                DataloggerFileInfo result = fileInfo.Result;
                // Takes the size result without checking IsCorrect.
                result.FileSize = this.GetDataLoggerFileSize(fileIndex).Result;
                // Records are LoggerByte long; for example, a 2400-byte file with 8-byte records
                // gives 300 records.
                result.DataCounts = result.FileSize / result.LoggerByte;
                // Total time is the interval times the record count: with 0.5 and 300 records,
                // 150.
                result.LoggerTotalTime = result.LoggerInterval * result.DataCounts;
                return result;
            }
            catch (Exception)
            {
                // The catch rethrows unchanged, so exceptions reach the caller as if there were no
                // try block.
                throw;
            }            
        }

        /// <summary>
        /// Reads a whole logger file in fixed-size chunks, then splits the bytes into 4-byte floats
        /// by record layout. Reading stops once fileSize bytes are read, or at the first chunk
        /// shorter than readLength.
        /// </summary>
        public DataloggerFileData GetDataLoggerFileData(int fileIndex, DataLoggerType contentType, int fileSize, int readLength)
        {
            // All three lists start empty, so a type that does not use a list still returns an
            // empty list rather than null.
            DataloggerFileData data = new DataloggerFileData()
            {
                PressureDatas = new List<float>(),
                AtmDatas = new List<float>(),
                TemperatureDatas = new List<float>()
            };
            List<byte> list = new List<byte>();
            int readIndex = 0;
            while (true)
            {
                // Each chunk is read with the echo toggling in GetDataLoggerData, and its Result
                // is taken without checking IsCorrect.
                string result = this.GetDataLoggerData(fileIndex, readIndex, readLength).Result;
                // An empty string decodes to zero bytes, which is shorter than readLength and ends
                // the loop; text that is not base64 throws FormatException.
                byte[] destinationArray = Convert.FromBase64String(result);
                list.AddRange(destinationArray);
                // The file ends at fileSize bytes or a short chunk. For example, with readLength
                // 1024 and a 2500-byte file, reads at 0 and 1024 return 1024 bytes each, and the
                // read at 2048 returns 452 and ends the loop.
                if (destinationArray.Length < readLength || list.Count >= fileSize) break;
                readIndex += readLength;
            }
            // No data at all returns the three empty lists before any record decoding.
            if (list.Count == 0) return data;
            // Record layout depends on contentType. Each value is four bytes read by
            // BitConverter.ToSingle in the machine's byte order.
            switch (contentType)
            {
                case DataLoggerType.Logger_P:
                    {
                        int index = 0;
                        // A list whose length is not a multiple of the record size throws on the
                        // last partial record.
                        do
                        {
                            byte[] value = new byte[4] { list[index], list[index + 1], list[index + 2], list[index + 3] };
                            data.PressureDatas.Add(BitConverter.ToSingle(value, 0));
                            index += 4;
                        }
                        while (index < list.Count);
                        return data;
                    }
                // Eight-byte records: pressure in bytes 0 to 3, temperature in bytes 4 to 7.
                case DataLoggerType.Logger_P_T:
                    {
                        int index = 0;
                        do
                        {
                            byte[] value = new byte[4] { list[index], list[index + 1], list[index + 2], list[index + 3] };
                            byte[] value2 = new byte[] { list[index + 4], list[index + 5], list[index + 6], list[index + 7] };
                            data.PressureDatas.Add(BitConverter.ToSingle(value, 0));
                            data.TemperatureDatas.Add(BitConverter.ToSingle(value2, 0));
                            index += 8;
                        }
                        while (index < list.Count);
                        return data;
                    }
                // Eight-byte records: pressure, then atmospheric pressure.
                case DataLoggerType.Logger_P_A:
                    {
                        int index = 0;
                        do
                        {
                            byte[] value = new byte[] { list[index], list[index + 1], list[index + 2], list[index + 3] };
                            byte[] value2 = new byte[] { list[index + 4], list[index + 5], list[index + 6], list[index + 7] };
                            data.PressureDatas.Add(BitConverter.ToSingle(value, 0));
                            data.AtmDatas.Add(BitConverter.ToSingle(value2, 0));
                            index += 8;
                        }
                        while (index < list.Count);
                        return data;
                    }
                // Twelve-byte records in the order pressure, temperature, atmospheric pressure.
                case DataLoggerType.Logger_P_A_T:
                    {
                        int index = 0;
                        do
                        {
                            byte[] value = new byte[] { list[index], list[index + 1], list[index + 2], list[index + 3] };
                            byte[] value2 = new byte[] { list[index + 4], list[index + 5], list[index + 6], list[index + 7] };
                            // The third float of each record goes to AtmDatas, though
                            // GetContentType names the type P_A_T.
                            byte[] value3 = new byte[] { list[index + 8], list[index + 9], list[index + 10], list[index + 11] };
                            data.PressureDatas.Add(BitConverter.ToSingle(value, 0));
                            data.TemperatureDatas.Add(BitConverter.ToSingle(value2, 0));
                            data.AtmDatas.Add(BitConverter.ToSingle(value3, 0));
                            index += 12;
                        }
                        while (index < list.Count);
                        return data;
                    }
            }
            return data;
        }

        /// <summary>
        /// Older overload that queries content type and size itself and advances by bytes actually
        /// received instead of by readLength.
        /// </summary>
        [Obsolete]
        public DataLoggerStruct GetDataLoggerFileData(int fileIndex, int readLength)
        {
            DataLoggerStruct item = new DataLoggerStruct
            {
                DataLoggerFileData = new DataloggerFileData()
            };
            // Both queries use Result without checking IsCorrect.
            DataLoggerType contentType = GetFileInfo(fileIndex).Result.ContentType;
            int fileSize = GetDataLoggerFileSize(fileIndex).Result;
            List<byte> source = new List<byte>();
            int num = 0;
            // Loops until the received total reaches fileSize or a chunk decodes to nothing.
            do
            {
                string str = GetDataLoggerData(fileIndex, num, readLength).Result;
                byte[] buffer = Convert.FromBase64String(str);
                // An empty chunk stops the read even when fileSize has not been reached.
                if (buffer.Length == 0)
                {
                    break;
                }
                source.AddRange(buffer);
                // The next read index is the running byte total. For example, chunks of 1024 and
                // then 500 bytes lead to reads at 0, 1024 and 1524.
                num += buffer.Length;
            }
            while (num < fileSize);
            byte[] files = source.ToArray();
            item.DataLoggerFileData.PressureDatas = new List<float>();
            item.DataLoggerFileData.TemperatureDatas = new List<float>();
            item.DataLoggerFileData.AtmDatas = new List<float>();
            switch (contentType)
            {
                case DataLoggerType.Logger_P:
                    {
                        int index = 0;
                        do
                        {
                            byte[] value = new byte[4] { files[index], files[index + 1], files[index + 2], files[index + 3] };
                            item.DataLoggerFileData.PressureDatas.Add(BitConverter.ToSingle(value, 0));
                            index += 4;
                        }
                        while (index < files.Length);
                        return item;
                    }
                case DataLoggerType.Logger_P_T:
                    {
                        int index = 0;
                        do
                        {
                            byte[] value = new byte[4] { files[index], files[index + 1], files[index + 2], files[index + 3] };
                            byte[] value2 = new byte[] { files[index + 4], files[index + 5], files[index + 6], files[index + 7] };
                            item.DataLoggerFileData.PressureDatas.Add(BitConverter.ToSingle(value, 0));
                            item.DataLoggerFileData.TemperatureDatas.Add(BitConverter.ToSingle(value2, 0));
                            index += 8;
                        }
                        while (index < files.Length);
                        return item;
                    }
                case DataLoggerType.Logger_P_A:
                    {
                        int index = 0;
                        do
                        {
                            byte[] value = new byte[] { files[index], files[index + 1], files[index + 2], files[index + 3] };
                            byte[] value2 = new byte[] { files[index + 4], files[index + 5], files[index + 6], files[index + 7] };
                            item.DataLoggerFileData.PressureDatas.Add(BitConverter.ToSingle(value, 0));
                            item.DataLoggerFileData.AtmDatas.Add(BitConverter.ToSingle(value2, 0));
                            index += 8;
                        }
                        while (index < files.Length);
                        return item;
                    }
                case DataLoggerType.Logger_P_A_T:
                    {
                        int index = 0;
                        do
                        {
                            byte[] value = new byte[] { files[index], files[index + 1], files[index + 2], files[index + 3] };
                            byte[] value2 = new byte[] { files[index + 4], files[index + 5], files[index + 6], files[index + 7] };
                            byte[] value3 = new byte[] { files[index + 8], files[index + 9], files[index + 10], files[index + 11] };
                            item.DataLoggerFileData.PressureDatas.Add(BitConverter.ToSingle(value, 0));
                            item.DataLoggerFileData.TemperatureDatas.Add(BitConverter.ToSingle(value2, 0));
                            item.DataLoggerFileData.AtmDatas.Add(BitConverter.ToSingle(value3, 0));
                            index += 12;
                        }
                        while (index < files.Length);
                        return item;
                    }
            }
            return item;
        }

        /// <summary>
        /// Case-insensitive containment check: "dpg2 v1" and "XDPG" both pass. IsExist uses this,
        /// and subclasses can override it.
        /// </summary>
        public virtual bool isDPG2(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("DPG"))
            {
                return true;
            }
            return false;
        }

        public iResponse SetSingleCalData(float factor)
        {
            string item = "";
            return OnExecuteCheckError(new string[] { item });
        }

        public iResponse SetMimicPanel(MimicPanelMode mode)
        {
            string item = "";
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Maps a unit ID to a Unit. Negative IDs become a synthetic CUSTOM unit that keeps the ID
        /// as Value; zero and positive IDs go to Unit.Parse.
        /// </summary>
        public Unit GetCustomeUnit(int unitIndex)
        {
            string unitString = "CUSTOM";
            // -1 keeps the bare name "CUSTOM"; other IDs append their absolute value, so -3
            // becomes "CUSTOM3". A positive ID also gets a suffix, but that name is not used.
            if (unitIndex != -1)
            {
                unitString += Math.Abs(unitIndex);
            }
            // Only a negative ID yields the synthetic unit; -1 gives Value -1 with Symbol, Display
            // and Description all "CUSTOM".
            return unitIndex < 0 ? new Unit()
            {
                Value = unitIndex,
                Symbol = unitString,
                Display = unitString,
                Description = unitString
            } : Unit.Parse(unitIndex);
        }

        /// <summary>
        /// Same command as GetTemperature but returns the unsplit reply.
        /// </summary>
        public iResponse<string> GetTPValue()
        {
            string item = "PRESsure? 255";
            return OnExecute(new string[] { item });
        }

        /// <summary>
        /// Reads the atmospheric value from a colon-delimited reply; the default result is 0 kPa.
        /// </summary>
        public iResponse<Selbera.Domain.Mechanics.Pressure> GetAtmValue()
        {
            string item = "133:R:MRMD";
            AnalyseReturnValueHandler<Selbera.Domain.Mechanics.Pressure> analysHandler = delegate(string[] returnValue, out Selbera.Domain.Mechanics.Pressure result)
            {
                result = new Selbera.Domain.Mechanics.Pressure(0.0, Selbera.Domain.Mechanics.PressureUnit.kPa);
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] temp2 = returnValue[0].Split(':');
                    if (temp2.Count() < 4)
                    {
                        return false;
                    }
                    // Field 3 is parsed with double.Parse in the current culture, and field 4 is
                    // the pressure unit.
                    result = new Selbera.Domain.Mechanics.Pressure(double.Parse(temp2[3]), Selbera.Domain.Mechanics.PressureUnit.Parse(temp2[4]));
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<Selbera.Domain.Mechanics.Pressure>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Returns every colon field of the reply as a string array, once at least five fields are
        /// present.
        /// </summary>
        public iResponse<string[]> GetAtmosPCalData()
        {
            string item = "133:R:DualCAL:3721";
            AnalyseReturnValueHandler<string[]> analysHandler = delegate(string[] returnValue, out string[] result)
            {
                result = new string[0];
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] temp2 = returnValue[0].Split(':');
                    if (temp2.Count() < 5)
                    {
                        return false;
                    }
                    else
                    {
                        result = temp2;
                        return true;
                    }
                }
                return false;
            };
            return base.OnExecute(new AnalyseReturnValueHandler<string[]>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Sends two points and two pressures, each as a comma pair, followed by year, month and
        /// day as colon fields.
        /// </summary>
        public iResponse PCalAtmos_Cal(double point1, double p1, double point2, double p2, int yy, int mm, int dd)
        {
            string pointStr = string.Format("{0},{1}", DataConverter.DoubleToICString(point1), DataConverter.DoubleToICString(point2));
            string pStr = string.Format("{0},{1}", DataConverter.DoubleToICString(p1), DataConverter.DoubleToICString(p2));
            // The two points and the two pressures are each sent as a comma pair, followed by
            // year:month:day. The numbers use the invariant-culture helper.
            string item = string.Format("133:W:DualCAL:3721:{0}:{1}:{2}:{3}:{4}", pointStr, pStr, yy, mm, dd);
            return OnExecute(new string[] { item });
        }

        /// <summary>
        /// Sends the restore command through OnExecute, so the reply is not checked for "OK".
        /// </summary>
        public iResponse PCalAtmos_CancelCal()
        {
            string item = string.Format("133:W:DualCALRestore:3721", new object[0]);
            return OnExecute(new string[] { item });
        }

        /// <summary>
        /// Delegates to the helper's IsExist, so the first call also creates FW_IPM.
        /// </summary>
        public bool IsOnLine_IPM()
        {
            return FW_IPM.IsExist();
        }

        /// <summary>
        /// Sends the switch index and the level as plain integers.
        /// </summary>
        public iResponse SetSWState(int whichSW, int VoltageLevel)
        {
            var item = string.Format("SYSTem:SWITchoutput {0},{1}", whichSW, VoltageLevel);
            return OnExecuteCheckError(new string[] { item });
        }
        /// <summary>
        /// Returns colon field 3 of the reply as the serial text; fewer than four fields returns
        /// false.
        /// </summary>
        public iResponse<string> GetAutomSN()
        {
            string item = "133:R:OTYPE";
            AnalyseReturnValueHandler<string> analysHandler = delegate(string[] returnValue, out string result)
            {
                result = "";
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] source = returnValue[0].Split(new char[] { ':' });
                    if (source.Count<string>() < 4)
                    {
                        return false;
                    }
                    result = source[3];
                    return true;
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<string>(analysHandler), false, new string[] { item });
        }

        /// <summary>
        /// Appends the serial text to the write request and checks the error queue.
        /// </summary>
        public iResponse SetAutomSN(string Sn)
        {
            string item = "133:W:OTYPE:" + Sn; 
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Sends a single string through OnExecute with no parse delegate.
        /// </summary>
        public iResponse SetFlashFormat()
        {
            string item = "255:W:FDISK:3721";
            return OnExecute(item);
        }

        /// <summary>
        /// Returns the raw reply to the dual-data query.
        /// </summary>
        public iResponse<string> GetAutomDUALdata()
        {
            string item = "CALibration:BARosensor:DUALdata? 3721";
            return OnExecute(new string[] { item });
        }

        /// <summary>
        /// Sends the literal text "Beep" and returns any reply.
        /// </summary>
        public iResponse<string> SetVoiceCircle()
        {
            string item = "Beep";
            return OnExecute(new string[] { item });
        }

        public iResponse<string> GetLineAutomDUALdata()
        {
            string item = "133:R:ProduceCAL";
            return OnExecute(new string[] { item });
        }

        /// <summary>
        /// Sends the request string directly and returns the raw reply; no fields are parsed.
        /// </summary>
        public iResponse<string> GetPressureSN()
        {
            string item = "129:R:OCODE";
            return OnExecute(item);
        }

        public iResponse<string> GetPressureCAL()
        {
            string item = "129:R:ORAN";
            return OnExecute(item);
        }

        /// <summary>
        /// Uses an iPolicy of 1500, 10 and 2 for this write, and the same policy for the matching
        /// read below.
        /// </summary>
        public iResponse<string> SetPressureClearRecoder()
        {
            string item = "129:W:DANGP:1";
            return OnExecute(new Selbera.Comm.Commander.iPolicy(1500, 10, 2), item);
        }

        public iResponse<string> GetPressureClearRecoder()
        {
            string item = "129:R:DANGP";
            return OnExecute(new Selbera.Comm.Commander.iPolicy(1500, 10, 2), item);
        }

        #region 3.8.14.122 DIAGnostic:LFRDate 读写压力模块长期校准日期

        /// <summary>
        /// 3.8.14.122 DIAGnostic:LFRDate 读写压力模块长期校准日期
        /// DIAGnostic:LFRDate?
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetLFD()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string[] request = new string[] { "DIAGnostic:LFRDate?" };
            // Same retry pattern as GetComponentSN: up to RetryCount + 1 attempts, keeping every
            // iResult.
            for (int i = 0; i <= RetryCount; i++)
            {
                iResult execResult = Execute(request);
                results.Add(execResult);
                string returnValue = string.Empty;
                // Only a reply that AnalyseResult accepts is parsed as a date.
                if (AnalyseResult(out returnValue, out error, execResult))
                {
                    DateTime time = DateTime.MinValue;
                    // Slices a fourteen-digit timestamp by position: year 0 to 3, month 4 to 5,
                    // day 6 to 7, hour 8 to 9, minute 10 to 11, second 12 to 13. A shorter reply
                    // makes Substring throw.
                    string str1 = (new DateTime(int.Parse(returnValue.Substring(0, 4)), int.Parse(returnValue.Substring(4, 2)), int.Parse(returnValue.Substring(6, 2)), int.Parse(returnValue.Substring(8, 2)), int.Parse(returnValue.Substring(10, 2)), int.Parse(returnValue.Substring(12, 2)))).ToString();
                    // The date is formatted and parsed again in the current culture; a failed
                    // round trip sets Fault3001 and the next attempt runs.
                    if (DateTime.TryParse(str1, out time))
                        return new iResponse<DateTime>(results, time);
                    else
                        error = iErrorCode.Fault3001;
                }
                // No pause follows the final attempt.
                if (i == RetryCount) break;
                Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<DateTime>(results, error);
        }



        /// <summary>
        /// 3.8.14.122 DIAGnostic:LFRDate 读写压力模块长期校准日期
        /// DIAGnostic:LFRDate "yyyyMMddHHmmss"
        /// </summary>
        /// <returns></returns>
        public iResponse SetLFD(DateTime date)
        {
            // Writes the same fourteen-digit form that GetLFD slices by position.
            string item = "DIAGnostic:LFRDate " + date.ToString("yyyyMMddHHmmss");
            return OnExecuteCheckError(new string[] { item });
        }
        #endregion

        public iResponse<string> GetComInfo()
        {
            //SYSTem:RSCOmm?
            string item = "SYSTem:RSCOmm?";
            // Raw comm settings text; GetRSComm sends the same command and splits it into fields.
            return OnExecute(item);
        }

        public iResponse SetComInfo(string address, string bate, string date, string stop, string check)
        {
            //SYSTem:RSCOmm {Address},{Baute},{DataBit},{StopBit},{Parity}
            string item = "SYSTem:RSCOmm " + address + "," + bate + "," + date + "," + stop + "," + check;
            // Concatenates the five strings with commas in the order address, baud, data bits,
            // stop bits, parity; nothing is validated.
            return OnExecuteCheckError(new string[] { item });
        }

        public iResponse<string> GetScreenConfig()
        {
            //DIAGnostic:FEATure:LCD?
            string item = "DIAGnostic:FEATure:LCD?";
            // Raw LCD feature reply.
            return OnExecute(item);
        }

        public iResponse SetScreenConfig(string Sn)
        {
            //DIAGnostic:FEATure:LCD 1/0
            string item = "DIAGnostic:FEATure:LCD " + Sn;
            // Sends through OnExecute rather than OnExecuteCheckError, so no error-queue check
            // follows.
            return OnExecute(item);
        }

        public iResponse<string> GetUsbConnect()
        {
            //SYSTem:USBState?
            //查询USB状态
            string item = "SYSTem:USBState?";
            // Raw USB state reply.
            return OnExecute(item);
        }

        /// <summary>
        /// Sends the ATM calibration restore. The delegate accepts only a non-blank reply
        /// containing "OK".
        /// </summary>
        public iResponse RestoreATMUserCalibrationData()
        {
            AnalyseReturnValueHandler analysHandler = delegate(string[] returnValue)
            {
                // A reply without "OK" fails the check; Trim() on a string never returns null, so
                // that part is always true.
                if (string.IsNullOrWhiteSpace(returnValue[0]) || ((returnValue[0].Trim() != null) && !returnValue[0].Contains("OK")))
                {
                    return false;
                }
                return true;
            };
            string item = string.Format("133:W:DualCALRestore:123456", new object[0]);
            return OnExecute(analysHandler, new string[] { item });
        }

        /// <summary>
        /// Strips the "133:F:DualCAL:" prefix, then expects point pairs, pressure pairs and year,
        /// month and day as colon fields.
        /// </summary>
        public iResponse<UserCalibrationData> GetATMMultiPointUserCalibrationData()
        {
            string item = "133:R:DualCAL:123456";
            AnalyseReturnValueHandler<UserCalibrationData> analysHandler = delegate(string[] returnValue, out UserCalibrationData result)
            {
                result = null;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // Only this exact prefix is removed; other text stays and shifts the fields.
                    string temp1 = returnValue[0].Replace("133:F:DualCAL:", "");
                    string[] temps = temp1.Split(':');
                    if (temps.Length >= 5)
                    {
                        // Both lists must hold exactly two comma values. The first list becomes
                        // ReferencePressure and the second ActualPressure, both in kPa.
                        string[] temps1 = temps[0].Split(','); //Pointer
                        string[] temps2 = temps[1].Split(','); //ReferencePressure
                        int year = DateTime.Now.Year;
                        int.TryParse(temps[2], out year);
                        int month = DateTime.Now.Month;
                        int.TryParse(temps[3], out month);
                        int day = DateTime.Now.Day;
                        int.TryParse(temps[4], out day);
                        // Built before the pair count is checked, so an invalid date throws even
                        // when the pairs would be rejected.
                        DateTime cailDate = new DateTime(year, month, day);
                        // For example, "10,90:10.2,89.8:Y:M:D" gives point 1 with reference 10 and
                        // actual 10.2, and point 2 with reference 90 and actual 89.8.
                        if ((temps1.Length == 2) && (temps2.Length == 2))
                        {
                            var list = new List<UserCalibrationPoint>();
                            for (int i = 0; i < temps1.Length; i++)
                            {
                                list.Add(new UserCalibrationPoint
                                {
                                    Index = i + 1,
                                    ActualPressure = new Selbera.Domain.Mechanics.Pressure(DataConverter.ICStringToDouble(temps2[i]), Selbera.Domain.Mechanics.PressureUnit.kPa),
                                    ReferencePressure = new Selbera.Domain.Mechanics.Pressure(DataConverter.ICStringToDouble(temps1[i]), Selbera.Domain.Mechanics.PressureUnit.kPa)
                                });
                            }
                            result = new UserCalibrationData()
                            {
                                CalDate = cailDate,
                                CalDatas = list
                            };
                            return true;
                        }
                    }
                }
                return false;
            };
            return OnExecute(new AnalyseReturnValueHandler<UserCalibrationData>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Single-point form of the ATM calibration read. After the "133:F:OffsetCAL:" prefix,
        /// field 0 is the reference, field 1 the actual value, then year, month and day.
        /// </summary>
        public iResponse<UserCalibrationData> GetATMSinglePointUserCalibrationData()
        {
            string item = "133:R:OffsetCAL:123456";
            AnalyseReturnValueHandler<UserCalibrationData> analysHandler = delegate(string[] returnValue, out UserCalibrationData result)
            {
                result = null;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string temp1 = returnValue[0].Replace("133:F:OffsetCAL:", "");
                    string[] temps = temp1.Split(':');
                    if (temps.Length >= 5)
                    {
                        // Each field is one value in kPa; both must be non-empty to give the
                        // one-point result.
                        string temps1 = temps[0]; //ReferencePressure
                        string temps2 = temps[1]; //ActualPressure
                        int year = DateTime.Now.Year;
                        int.TryParse(temps[2], out year);
                        int month = DateTime.Now.Month;
                        int.TryParse(temps[3], out month);
                        int day = DateTime.Now.Day;
                        int.TryParse(temps[4], out day);
                        DateTime cailDate = new DateTime(year, month, day);
                        if ((temps1.Length > 0) && (temps2.Length > 0))
                        {
                            result = new UserCalibrationData()
                            {
                                CalDate = cailDate,
                                CalDatas = new List<UserCalibrationPoint>
                            {
                                new UserCalibrationPoint
                                {
                                    Index = 1,
                                    ActualPressure = new Selbera.Domain.Mechanics.Pressure(DataConverter.ICStringToDouble(temps2), Selbera.Domain.Mechanics.PressureUnit.kPa),
                                    ReferencePressure = new Selbera.Domain.Mechanics.Pressure(DataConverter.ICStringToDouble(temps1), Selbera.Domain.Mechanics.PressureUnit.kPa)
                                }
                            }
                            };
                            return true;
                        }
                    }
                }
                return false;
            };
            return OnExecute<UserCalibrationData>(new AnalyseReturnValueHandler<UserCalibrationData>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Writes one or two ATM calibration points. Both pressures are converted to kPa first; two
        /// points use DualCAL, one uses OffsetCAL.
        /// </summary>
        public iResponse SetATMUserCalibrationData(UserCalibrationData calData)
        {
            List<iResult> results = new List<iResult>();
            // Null data, a null list or an empty list returns Fault4000 without sending anything.
            if (calData == null || calData.CalDatas == null || calData.CalDatas.Count == 0) return new iResponse(results, iErrorCode.Fault4000 );

            string request = string.Empty;
            // More than two points leaves the request empty, which returns Fault4000 below.
            if (calData.CalDatas.Count == 2 || calData.CalDatas.Count == 1)
            {
                DateTime calDate = calData.CalDate;

                List<string> pressures = new List<string>();//reference
                List<string> pressures1 = new List<string>();//actual
                foreach (var item in calData.CalDatas)
                {
                    // UnitConverter.Transfer converts each pressure from its own unit to kPa, so
                    // points given in other units are sent as kPa values.
                    double temp = UnitConverter.Transfer(item.ReferencePressure.Value, item.ReferencePressure.Unit, Selbera.Domain.Mechanics.PressureUnit.kPa);
                    double temp1 = UnitConverter.Transfer(item.ActualPressure.Value, item.ActualPressure.Unit, Selbera.Domain.Mechanics.PressureUnit.kPa);

                    pressures.Add(DataConverter.DoubleToICString(temp));
                    pressures1.Add(DataConverter.DoubleToICString(temp1));
                }

                string strpressures = string.Join(",", pressures);
                string strpressures1 = string.Join(",", pressures1);

                // Layout "refs:actuals:year:month:day". For example, refs 10 and 90 with actuals
                // 10.2 and 89.8 give "10,90:10.2,89.8:...".
                if (calData.CalDatas.Count == 2)
                    request = string.Format("133:W:DualCAL:123456:{0}:{1}:{2}:{3}:{4}", strpressures, strpressures1, calDate.Year, calDate.Month, calDate.Day);
                else
                    request = string.Format("133:W:OffsetCAL:123456:{0}:{1}:{2}:{3}:{4}", strpressures, strpressures1, calDate.Year, calDate.Month, calDate.Day);

            }


            // Sent through OnExecute, so no reply content is checked.
            if (string.IsNullOrEmpty(request))
                return new iResponse(results, iErrorCode.Fault4000);
            else
                return OnExecute(new string[] { request });
        }

        /// <summary>
        /// Reads raw atmospheric values; SinglePoint takes comma field 2, any other type field 1,
        /// both as kPa.
        /// </summary>
        public iResponse<Selbera.Domain.Mechanics.Pressure> GetAtmRawValue(AtmCalType atmCalType)
        {
            string item = "PRESsure:ATMAll?";
            AnalyseReturnValueHandler<Selbera.Domain.Mechanics.Pressure> analysHandler = delegate(string[] returnValue, out Selbera.Domain.Mechanics.Pressure result)
            {
                result = new Selbera.Domain.Mechanics.Pressure();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    // The index is chosen before any length check, so a reply with too few fields
                    // throws.
                    string s = (atmCalType == AtmCalType.SinglePoint) ? strings3[2] : strings3[1];
                    if (!string.IsNullOrEmpty(s))
                    {
                        result = new Selbera.Domain.Mechanics.Pressure { Value = DataConverter.ICStringToDouble(s), Unit = Selbera.Domain.Mechanics.PressureUnit.kPa };
                        return true;
                    }
                }
                return false;
            };
            return OnExecute<Selbera.Domain.Mechanics.Pressure>(new AnalyseReturnValueHandler<Selbera.Domain.Mechanics.Pressure>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// Writes both dates as yyyyMMdd, separated by a comma.
        /// </summary>
        public iResponse SetCalReminderInfo(DateTime lastCalDate, DateTime nextCalDate)
        {
            string item = "PRESsure:CALInfo " + lastCalDate.ToString("yyyyMMdd") + "," + nextCalDate.ToString("yyyyMMdd");
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// Needs at least four fields: enabled ("1"), reminder days, last date and next date. The
        /// dates stay as raw strings.
        /// </summary>
        public iResponse<CalReminderInfo> GetCalReminderInfo()
        {
            string item = "PRESsure:CALWarnInfo?";
            AnalyseReturnValueHandler<CalReminderInfo> analysHandler = delegate(string[] returnValue, out CalReminderInfo result)
            {
                result = new CalReminderInfo();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings3 = returnValue[0].Split(new char[] { ',' });
                    // Three or fewer fields return false and keep the default reminder info.
                    if (strings3.Length > 3)
                    {
                        result.IsEnabled = strings3[0].Equals("1");
                        result.ReminderDays = DataConverter.ICStringToInt32(strings3[1]);
                        result.LastCalDate = strings3[2];
                        result.NextCalDate = strings3[3];
                        return true;
                    }
                }
                return false;
            };
            return OnExecute<CalReminderInfo>(new AnalyseReturnValueHandler<CalReminderInfo>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// After the "133:F:ORAN:" prefix, fields 0 and 1 each hold a number directly followed by a
        /// unit, such as "0kPa" and "700kPa".
        /// </summary>
        public iResponse<Selbera.Domain.Mechanics.PressureRange> GetATMRange()
        {
            string item = "133:R:ORAN";
            AnalyseReturnValueHandler<Selbera.Domain.Mechanics.PressureRange> analysHandler = delegate(string[] returnValue, out Selbera.Domain.Mechanics.PressureRange result)
            {
                result = Selbera.Domain.Mechanics.PressureRange.Empty;

                // Runs without a blank check, so a null first reply string throws.
                string temp = returnValue[0].Replace("133:F:ORAN:", "");
                if (temp.Length > 1)
                {
                    string[] arr = temp.Split(':');
                    if (arr.Length > 2)
                    {
                        // Group 1 is the signed number with an optional decimal part and group 4
                        // the letters after it. "-100kPa" gives "-100" and "kPa".
                        string pattern = @"(([-+]?\d+)(\.\d+)?)([A-Za-z]+)";
                        Match m1 = Regex.Match(arr[0], pattern);        // Split value and unit
                        Match m2 = Regex.Match(arr[1], pattern);
                        if (m1.Success && m2.Success)
                        {

                            double dblLow = double.NaN;
                            double dblHigh = double.NaN;
                            Unit uitUnit = PressureUnit.unknown;

                            // The unit is taken from the lower limit only; a different unit on the
                            // upper limit is ignored.
                            if (DataConverter.ICStringToDouble(m1.Groups[1].Value, out dblLow) &&
                                DataConverter.ICStringToDouble(m2.Groups[1].Value, out dblHigh) &&
                                PressureUnit.TryParse(m1.Groups[4].Value, out uitUnit))
                            {
                                result = new Domain.Mechanics.PressureRange(dblLow, dblHigh, uitUnit);
                                return true;
                            }
                        }
                    }
                }

                return false;
            };
            return OnExecute<Selbera.Domain.Mechanics.PressureRange>(new AnalyseReturnValueHandler<Selbera.Domain.Mechanics.PressureRange>(analysHandler), new string[] { item });
        }
        #region 3.8.14.117	DIAGnostic:FEATure:PTYPe	是否允许改变表压绝压
        /// <summary>
        /// 3.8.14.117	DIAGnostic:FEATure:PTYPe	是否允许改变表压绝压
        /// DIAGnostic:FEATure:PTYPe 0/1
        /// </summary>
        /// <returns></returns>
        public iResponse SetPTypeSwitch(OpenCloseState state)
        {
            // Writes the PTYPe feature flag as an integer; SetCanChangeAG sends the same command
            // with a CanUse value.
            string item = string.Format("DIAGnostic:FEATure:PTYPe {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.117	DIAGnostic:FEATure:PTYPe	是否允许改变表压绝压
        /// DIAGnostic:FEATure:PTYPe?
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetPTypeSwitch()
        {
            // Same command as GetCanChangeAG, but read with the exact-"1" rule into
            // OpenCloseState.
            string item = "DIAGnostic:FEATure:PTYPe?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }
        #endregion

        #region 3.8.14.116	DIAGnostic:FEATure:ATM	是否启用大气压计
        /// <summary>
        /// 3.8.14.116	DIAGnostic:FEATure:ATM	是否启用大气压计
        /// DIAGnostic:FEATure:ATM?"
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetATM()
        {
            // Exactly "1" means the ATM feature is on.
            string item = "DIAGnostic:FEATure:ATM?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// 3.8.14.116	DIAGnostic:FEATure:ATM	是否启用大气压计
        /// DIAGnostic:FEATure:ATM 0/1
        /// </summary>
        /// <returns></returns>
        public iResponse SetATM(OpenCloseState state)
        {
            string item = string.Format("DIAGnostic:FEATure:ATM {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }
        #endregion

        #region 3.8.14.98	PRESsure:RATE 设置表压刷新率
        /// <summary>
        /// 3.8.14.98	PRESsure:RATE 设置表压刷新率
        /// PRESsure:RATE 0/1/2,1,1
        /// </summary>
        /// <returns></returns>
        public iResponse SetPRESsureRATE(RateMode workMode, int second, int count)
        {
            // Sends the rate from separate arguments in the same layout as SetPressureRate.
            string item = string.Format("PRESsure:RATE {0},{1},{2}", (int)workMode, second, count);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.98	PRESsure:RATE 设置表压刷新率
        /// PRESsure:RATE?
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRate> GetPRESsureRATE()
        {
            string item = "PRESsure:RATE?";
            AnalyseReturnValueHandler<PressureRate> analysHandler = delegate(string[] returnValue, out PressureRate result)
            {
                result = new PressureRate();
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] strings = returnValue[0].Split(new char[] { ',' });
                    // Requires exactly three fields. The mode number is cast directly to RateMode,
                    // unlike GetPressureRate, which checks for "1".
                    if (strings.Length == 3)
                    {
                        // int.Parse throws on non-numeric fields instead of returning false.
                        result.RateMode = (RateMode)int.Parse(strings[0]);
                        result.RateSeconds = int.Parse(strings[1]);
                        result.RateCounts = int.Parse(strings[2]);
                        return true;
                    }
                    return false;
                }
                return false;
            };
            return OnExecute<PressureRate>(new AnalyseReturnValueHandler<PressureRate>(analysHandler), new string[] { item });
        }
        #endregion

        #region 3.8.14.115	SYSTem:MODE	查询是否允许客户校准
        /// <summary>
        /// 3.8.14.115	SYSTem:MODE	查询是否允许客户校准
        /// SYSTem:MODE 0/1
        /// </summary>
        /// <returns></returns>
        public iResponse SetSystemMode(OpenCloseState state)
        {
            // Sends the state as an integer to DIAGnostic:SYSTem:MODE.
            string item = string.Format("DIAGnostic:SYSTem:MODE {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.115	SYSTem:MODE	查询是否允许客户校准
        /// SYSTem:MODE?
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetSystemMode()
        {
            string item = "DIAGnostic:SYSTem:MODE?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }
        #endregion

        #region 3.8.14.142	DIAGnostic:PUNItListType 设置选择单位上位机认证密码
        /// <summary>
        /// 3.8.14.142	DIAGnostic:PUNItListType 设置选择单位上位机认证密码
        /// </summary>
        /// <returns></returns>
        public iResponse SetDIAGnosticPUNItListType(int mode)
        {
            // Mode is sent as given, with no range check.
            string item = string.Format("DIAGnostic:PUNItListType {0}", mode);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.142	DIAGnostic:PUNItListType 查询选择单位上位机认证密码
        /// DIAGnostic:PUNItListType?
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetDIAGnosticPUNItListType()
        {
            string item = "DIAGnostic:PUNItListType?";
            AnalyseReturnValueHandler<int> analysHandler = delegate(string[] returnValue, out int result)
            {
                result = -1;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // A blank reply returns -1; other text goes to int.Parse.
                    result = int.Parse(returnValue[0]);
                    return true;
                }
                return false;
            };
            return OnExecute<int>(new AnalyseReturnValueHandler<int>(analysHandler), new string[] { item });
        }
        #endregion

        #region 3.8.14.102	PRESsure:UNITList 设置选择单位列表
        /// <summary>
        /// 3.8.14.102	PRESsure:UNITList 设置选择单位列表
        /// </summary>
        /// <param name="units"></param>
        /// <returns></returns>
        public iResponse SetPRESsureUNITList(string units)
        {
            // Sends the unit list text unchanged.
            string item = "PRESsure:UNITList " + units;
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.102	PRESsure:UNITList 设置选择单位列表
        /// PRESsure:UNITList?
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetPRESsureUNITList()
        {
            string item = "PRESsure:UNITList?";
            AnalyseReturnValueHandler<string> analysHandler = delegate(string[] returnValue, out string result)
            {
                result = string.Empty;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0];
                    return true;
                }
                return false;
            };
            return OnExecute<string>(new AnalyseReturnValueHandler<string>(analysHandler), new string[] { item });
        }
        #endregion

        #region 3.8.14.110	DIAGnostic:FEATure:UNITname 是否允许修改单位名称
        /// <summary>
        /// 3.8.14.110	DIAGnostic:FEATure:UNITname 是否允许修改单位名称
        /// DIAGnostic:FEATure:UNITname 0/1
        /// </summary>
        /// <returns></returns>
        public iResponse SetDIAGnosticFEATureUNITname(OpenCloseState state)
        {
            // Sends the state as an integer.
            string item = string.Format("DIAGnostic:FEATure:UNITname {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.110	DIAGnostic:FEATure:UNITname 是否允许修改单位名称
        /// DIAGnostic:FEATure:UNITname?
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetDIAGnosticFEATureUNITname()
        {
            string item = "DIAGnostic:FEATure:UNITname?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }
        #endregion

        #region 3.8.14.111	DIAGnostic:FEATure:AUTOpoweroff	是否允许改变自动关机参数
        /// <summary>
        /// 3.8.14.111	DIAGnostic:FEATure:AUTOpoweroff	是否允许改变自动关机参数
        /// DIAGnostic:FEATure:AUTOpoweroff 0/1
        /// </summary>
        /// <returns></returns>
        public iResponse SetAUTOpoweroff(OpenCloseState state)
        {
            string item = string.Format("DIAGnostic:FEATure:AUTOpoweroff {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.111	DIAGnostic:FEATure:AUTOpoweroff	是否允许改变自动关机参数
        /// DIAGnostic:FEATure:AUTOpoweroff?
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetAUTOpoweroff()
        {
            string item = "DIAGnostic:FEATure:AUTOpoweroff?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }
        #endregion

        #region 3.8.14.113	DIAGnostic:FEATure:LEACal	是否允许现场校准
        /// <summary>
        /// 3.8.14.113	DIAGnostic:FEATure:LEACal	是否允许现场校准
        /// DIAGnostic:FEATure:LEACal 0/1/2
        /// </summary>
        /// <returns></returns>
        public iResponse SetDIAGnosticFEATureLEACal(int mode)
        {
            // The mode integer is not checked against any range.
            string item = string.Format("DIAGnostic:FEATure:LEACal {0}", mode);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        ///  3.8.14.113	DIAGnostic:FEATure:LEACal	是否允许现场校准
        /// DIAGnostic:FEATure:LEACal?
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetDIAGnosticFEATureLEACal()
        {
            string item = "DIAGnostic:FEATure:LEACal?";
            AnalyseReturnValueHandler<int> analysHandler = delegate(string[] returnValue, out int result)
            {
                result = -1;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // Same -1 default and int.Parse rule as GetDIAGnosticPUNItListType.
                    result = int.Parse(returnValue[0]);
                    return true;
                }
                return false;
            };
            return OnExecute<int>(new AnalyseReturnValueHandler<int>(analysHandler), new string[] { item });
        }
        #endregion

        #region 3.8.14.101	PRESsure:CALWarnInfo 设置校准提醒信息
        /// <summary>
        /// 3.8.14.101	PRESsure:CALWarnInfo 设置校准提醒信息
        /// </summary>
        /// <returns></returns>
        public iResponse SetPRESsureCALWarnInfo(OpenCloseState state, int warnDays, DateTime curDate, DateTime nextDate)
        {
            // Sends state, days and both dates as yyyyMMdd; SetCalReminderInfo writes a shorter
            // form on a different command.
            string item = string.Format("PRESsure:CALWarnInfo {0},{1},{2},{3}", new object[] { (int)state, warnDays, curDate.ToString("yyyyMMdd"), nextDate.ToString("yyyyMMdd") });
            return OnExecuteCheckError(new string[] { item });
        }
        #endregion

        #region 3.8.14.114	DIAGnostic:FEATure:TARE	是否允许去皮
        /// <summary>
        /// 3.8.14.114	DIAGnostic:FEATure:TARE	是否允许去皮
        /// DIAGnostic:FEATure:TARE 0/1
        /// </summary>
        /// <returns></returns>
        public iResponse SetDIAGnosticFEATureTARE(OpenCloseState state)
        {
            // Sends the tare permission as an integer.
            string item = string.Format("DIAGnostic:FEATure:TARE {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }

        /// <summary>
        /// 3.8.14.114	DIAGnostic:FEATure:TARE	是否允许去皮
        /// DIAGnostic:FEATure:TARE?
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetDIAGnosticFEATureTARE()
        {
            string item = "DIAGnostic:FEATure:TARE?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                result = (OpenCloseState)(-1);
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }
        #endregion


        #region 3.8.14.104	PRESsure:ACCUracy 设置压力模块精度等级
        /// <summary>
        /// 3.8.14.104	PRESsure:ACCUracy 设置压力模块精度等级
        /// </summary>
        /// <param name="accuracyGande"></param>
        /// <returns></returns>
        public iResponse SetPressureAccuracyGrade(double accuracyGande)
        {
            // Encodes a grade as one integer and writes it with the colon-delimited request.
            // Negative grades send Int32.MinValue.
            string item = "255:W:OACCY";
            // Starts as Int32.MinValue. Any grade that no branch below handles keeps this value
            // and sends it.
            int accuracyInteger = Int32.MinValue;

            // Any negative grade sends Int32.MinValue.
            if (accuracyGande < 0) // 如果为负数，清除精度
            {
                accuracyInteger = Int32.MinValue;
            }
            else
            {
                // The match uses the invariant-culture text of the grade.
                switch (accuracyGande.ToString(CultureInfo.InvariantCulture))
                {
                    // Exact grades get codes 1 to 6, matched against their invariant-culture text:
                    // 0.002→1, 0.001→2, 0.0005→3, 0.0002→4, 0.00025→5, 0.00008→6.
                    case "0.002":
                        accuracyInteger = 1;
                        break;
                    case "0.001":
                        accuracyInteger = 2;
                        break;

                    case "0.0005":
                        accuracyInteger = 3;
                        break;

                    case "0.0002":
                        accuracyInteger = 4;
                        break;

                    case "0.00025":
                        accuracyInteger = 5;
                        break;

                    case "0.00008":
                        accuracyInteger = 6;
                        break;

                    // Other grades use grade × 10000 + 100, rounded to an integer.
                    default:
                        // Convert.ToInt32 rounds to nearest with ties to even. For 0.003: 30 + 100
                        // = 130.
                        int temintAccuracyGande = Convert.ToInt32((accuracyGande * 10000) + 100);
                        // Codes from 101 to 255 are sent as is, covering grades up to about
                        // 0.0155. Above that the code stays Int32.MinValue; 0.02 gives 300.
                        if (temintAccuracyGande > 100 && temintAccuracyGande <= 255)
                        {
                            accuracyInteger = temintAccuracyGande;
                        }
                        else if (temintAccuracyGande > 6 && temintAccuracyGande <= 100)
                        {
                            // A code of 100 means the grade rounded down to nothing. Below 0.0001
                            // but not zero, such as 0.00003 (100.3), sends 101; exactly 0 sends 0.
                            if (((accuracyGande * 10000) + 100) > 100 && ((accuracyGande * 10000) + 100) < 101)
                            {
                                accuracyInteger = 101;
                            }
                            else
                            {
                                accuracyInteger = 0;
                            }
                        }
                        break;
                }
            }

            // For example, 0.003 gives the request "255:W:OACCY:130".
            item = item + ":" + accuracyInteger.ToString();
            // The write counts as done only if the reply contains "OK".
            AnalyseReturnValueHandler analysHandler = delegate(string[] returnValue)
            {
                if (!string.IsNullOrWhiteSpace(returnValue[0]) && returnValue[0].Contains("OK"))
                {
                    return true;
                }
                return false;
            };
            return OnExecute(analysHandler, new string[] { item });
        }
        #endregion

        #region 3.8.14.105	PRESsure:ACCUracy 读取压力模块精度等级
        /// <summary>
        /// 3.8.14.105	PRESsure:ACCUracy 读取压力模块精度等级
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetPressureAccuracyGrade()
        {
            // Reads colon field 6 of the "255:R:ORAN" reply and decodes it back into a grade.
            string item = "255:R:ORAN";
            AnalyseReturnValueHandler<double> analysHandler = delegate(string[] returnValue, out double result)
            {
                result = Double.NaN;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    string[] temp2 = returnValue[0].Split(':');
                    // Fewer than seven colon fields returns false with NaN.
                    if (temp2.Count() < 7)
                    {
                        return false;
                    }
                    int resultValue;
                    if (int.TryParse(temp2[6], out resultValue))
                    {
                        // Zero or a negative code returns 0, and an unparseable field returns
                        // false.
                        if (resultValue > 0)
                        {
                            switch (resultValue)
                            {
                                // Codes 1 to 6 map to fixed values. These are 100 times the grades
                                // SetPressureAccuracyGrade maps to the same codes; code 1 reads as
                                // 0.2, for a grade written as 0.002.
                                case 1:
                                    {
                                        result = 0.2;
                                        break;
                                    }

                                case 2:
                                    {
                                        result = 0.1;
                                        break;
                                    }
                                case 3:
                                    {
                                        result = 0.05;
                                        break;
                                    }
                                case 4:
                                    {
                                        result = 0.02;
                                        break;
                                    }
                                case 5:
                                    {
                                        result = 0.025;
                                        break;
                                    }
                                case 6:
                                    {
                                        result = 0.008;
                                        break;
                                    }
                                default:
                                    {
                                        // Codes 101 to 255 give (code - 100) / 100. Code 130 reads
                                        // as 0.3, while SetPressureAccuracyGrade writes 130 for
                                        // 0.003.
                                        if ((resultValue > 100) && (resultValue <= 255))
                                        {
                                            result = (resultValue - 100D) / 100D;
                                        }
                                        else if ((resultValue > 6) && (resultValue <= 100))
                                        {
                                            result = 0;
                                        }
                                        else
                                        {
                                            result = Double.NaN;
                                        }
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // A code of 0 or less reads as 0 and still returns true.
                            result = 0;
                        }
                        return true;
                    }
                }
                return false;
            };
            return OnExecute<double>(new AnalyseReturnValueHandler<double>(analysHandler), new string[] { item });
        }
        #endregion


        #region 3.8.14.107	DIAGnostic:FEATure:BLEForce 设置蓝牙强制是否关屏
        /// <summary>
        /// 3.8.14.107	DIAGnostic:FEATure:BLEForce 读取蓝牙强制是否关屏
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetBLEForceState()
        {
            // Echo is switched on before this query, whatever its previous state.
            IsSupportECHO = true;
            string item = "DIAGnostic:FEATure:BLEForce?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                result = OpenCloseState.Close;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Contains("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// 3.8.14.107	DIAGnostic:FEATure:BLEForce 设置蓝牙强制是否关屏
        /// </summary>
        /// <returns></returns>
        public iResponse SetBLEForceState(OpenCloseState state)
        {
            string item = string.Format("DIAGnostic:FEATure:BLEForce {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }
        #endregion


        #region 3.8.14.108	DIAGnostic:FEATure:BLIGhtforce 蓝牙和关机是否强制背光一直打开
        /// <summary>
        /// 3.8.14.108	DIAGnostic:FEATure:BLIGhtforce 读取蓝牙和关机是否强制背光一直打开
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetBLightForceState()
        {
            // Any reply containing "1" is Open.
            string item = "DIAGnostic:FEATure:BLIGhtforce?";
            AnalyseReturnValueHandler<OpenCloseState> analysHandler = delegate(string[] returnValue, out OpenCloseState result)
            {
                result = OpenCloseState.Close;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    result = returnValue[0].Contains("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                return false;
            };
            return OnExecute<OpenCloseState>(new AnalyseReturnValueHandler<OpenCloseState>(analysHandler), new string[] { item });
        }

        /// <summary>
        /// 3.8.14.108	DIAGnostic:FEATure:BLIGhtforce 设置蓝牙和关机是否强制背光一直打开
        /// </summary>
        /// <returns></returns>
        public iResponse SetBLightForceState(OpenCloseState state)
        {
            string item = string.Format("DIAGnostic:FEATure:BLIGhtforce {0}", (int)state);
            return OnExecuteCheckError(new string[] { item });
        }
        #endregion


        /// <summary>
        /// Same two-send pattern as SetSystemDateFormat: one send through base.Execute with an
        /// iPolicy of 100, 10 and 1, whose result is discarded, then an error-checked send whose
        /// response is returned.
        /// </summary>
        public iResponse SetSystemTimeFormat(int mode)
        {
            string item = string.Format("SYSTem:TIME:FORMat {0}", mode);
            // This first result is not used; the returned response comes from the second send.
            iResult result = base.Execute(new iPolicy(100, 10, 1), item);
            return OnExecuteCheckError(new string[] { item });
        }
    }
}
