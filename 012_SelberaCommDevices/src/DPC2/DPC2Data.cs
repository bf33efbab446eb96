using System;
using System.Collections.Generic;
using System.IO;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A thermocouple reading: temperature, the thermo-voltage it comes from and the cold junction.
    /// </summary>
    [Serializable]
    public class TCValue
    {
        public double Temperature = double.NaN;
        public Unit Unit;
        public double ElectricValue = double.NaN;
        public Unit ElectricUnit;
        public double CJCValue = double.NaN;
        public Unit CJCUnit;
    }

    /// <summary>
    /// An RTD reading: temperature and the resistance it comes from.
    /// </summary>
    [Serializable]
    public class RTDValue
    {
        public double Temperature = double.NaN;
        public Unit Unit;
        public double ElectricValue = double.NaN;
        public Unit ElectricUnit;
    }

    [Serializable]
    public class TCFullInfo
    {
        public TCValue Value;
        public TCConfig Config;
    }

    [Serializable]
    public class RTDFullInfo
    {
        public RTDValue Value;
        public RTDConfig Config;
    }

    [Serializable]
    public class ACMFullInfo
    {
        public ACMValue Value;
        public ACMConfig Config;
    }

    /// <summary>
    /// An AC measurement: the AC value and the frequency, each with its unit.
    /// </summary>
    [Serializable]
    public class ACMValue
    {
        public double ACValue = double.NaN;
        public Unit ACUnit;
        public double Frequency = double.NaN;
        public Unit FrequencyUnit;
        public bool isDisconnect;
    }

    /// <summary>
    /// The AC measure mode and the quantity shown.
    /// </summary>
    [Serializable]
    public class ACMConfig
    {
        public ACMType ACMType;
        public ACMPV ACMPV;
    }

    /// <summary>
    /// The AC/DC voltage channel in full: shown and secondary values, the mode, and the raw and
    /// fitted readings.
    /// </summary>
    [Serializable]
    public struct MeasureACMStruct
    {
        public MeasureChannelType ChannelType;
        public ValueAndUnit PV;
        public ValueAndUnit SV;
        public string ACMType;
        public ValueAndUnit ACRaw;
        public ValueAndUnit DCRaw;
        public ValueAndUnit HzRaw;
        public ValueAndUnit ACFitted;
    }

    /// <summary>
    /// A pressure module's settings; stableConfig and tareConfig are set when their flag is on.
    /// A PressureType of -1 leaves the type unchanged when written.
    /// </summary>
    [Serializable]
    public class PressureModuleConfig
    {
        public Unit Unit;
        public int Resolution;
        public PressureType PressureType = (PressureType)(-1);
        public bool StableEnable;
        public StableConfig stableConfig;
        public bool TareEnable;
        public TareConfig tareConfig;
    }

    /// <summary>
    /// Stability: seconds a reading must hold within the tolerance.
    /// </summary>
    [Serializable]
    public class StableConfig
    {
        public int Time;
        public double Tolerance;
    }

    [Serializable]
    public class TareConfig
    {
        public double Value;
        public Unit Unit;
    }

    /// <summary>
    /// Pulse output: amplitude, frequency and the count to output.
    /// </summary>
    [Serializable]
    public class PluseConfig
    {
        public double Amplitude;
        public Unit AmplitudeUnit;
        public double Herz;
        public Unit HerzUnit;
        public double SetValue;
    }

    /// <summary>
    /// Scaling of a measurement: the input range mapped by the transfer function to the output
    /// range, in the output unit and digits.
    /// </summary>
    [Serializable]
    public class ScaleConfig
    {
        public bool Enable;
        public TransferFunction TransferFunction;
        public double InputDown;
        public double InputUpper;
        public double OutputDown;
        public double OutputUpper;
        public string OutputUnit;
        public int DecimalDigits;
    }

    /// <summary>
    /// A PROFIBUS PA device found on the bus.
    /// </summary>
    [Serializable]
    public class PADeviceInfo
    {
        public string Address;
        public string EquipmentManufacturer;
        public string DeviceGuid;
        public string DeviceID;
    }

    /// <summary>
    /// A FOUNDATION fieldbus device found on the bus.
    /// </summary>
    [Serializable]
    public class FFDeviceInfo
    {
        public string Address;
        public string EquipmentManufacturer;
        public string DeviceGuid;
        public string DeviceID;
    }

    /// <summary>
    /// A calibration record of one item: the points and the standard values, as lists or as the
    /// comma-joined text sent on the wire, and the date.
    /// </summary>
    [Serializable]
    public class CalibrationData
    {
        public CalibrationItem CalibrationItem;
        public int Count;
        public List<double> PointList = new List<double>();
        public List<double> STDList = new List<double>();
        public string PointListStr;
        public string STDListStr;
        public DateTime CalDate;
    }

    /// <summary>
    /// The barometer calibration: one or two points, standard and measured.
    /// </summary>
    [Serializable]
    public class CalibrationDataATM
    {
        public ATMCalType CalType;
        public List<double> STDList = new List<double>();
        public List<double> MeaList = new List<double>();
        public DateTime CalDate;
    }

    /// <summary>
    /// The AC calibration: voltage and frequency points with their standard values.
    /// </summary>
    [Serializable]
    public class CalibrationDataAC
    {
        public int CountV;
        public int CountHz;
        public string PointVListStr;
        public string PointHzListStr;
        public string StandVListStr;
        public string StandHzListStr;
        public DateTime CalDate;
    }

    /// <summary>
    /// A calibration record of the DDT thermometer module.
    /// </summary>
    [Serializable]
    public class CalibrationDataDTM
    {
        public DDTCalibrationItem CalibrationItem;
        public int Count;
        public string PointListStr;
        public string STDListStr;
        public DateTime CalDate;
    }

    /// <summary>
    /// A date read field by field.
    /// </summary>
    public struct Date
    {
        public int Year;
        public int Month;
        public int Day;
    }

    /// <summary>
    /// A DDT channel reading, thermocouple (IsTC) or RTD.
    /// </summary>
    [Serializable]
    public class ChannelValue
    {
        public bool IsTC;
        public int ChannelNo;
        public double Temperature = double.NaN;
        public Unit Unit;
        public double ElectricValue = double.NaN;
        public Unit ElectricUnit;
        public double CJCValue = double.NaN;
        public Unit CJCUnit;
    }

    /// <summary>
    /// A temperature sensor on a DDT channel; a smart sensor carries its stored information
    /// (protobuf, Base64 on the wire).
    /// </summary>
    [Serializable]
    public class TemperatureSensorInfoData
    {
        public string ChannelName;
        public string TypeName;
        public string ID;
        public string Name;
        public string SerialNumber;
        public bool IsSmart;
        public TemperatureSensorInfo Base64Data;
        public TemperatureRange MeasureRange;
        public string CRC16;
    }

    /// <summary>
    /// What a smart temperature sensor stores about itself.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class TemperatureSensorInfo
    {
        [ProtoBuf.ProtoMember(1)] public double TMin { get; set; }
        [ProtoBuf.ProtoMember(2)] public double TMax { get; set; }
        [ProtoBuf.ProtoMember(3)] public int TemperatureUnitId { get; set; }

        /// <summary>
        /// Reads the sensor information from its protobuf bytes; name is the record's type name.
        /// </summary>
        public static TemperatureSensorInfo DeserializeTemperatureSensorInfo(string name, byte[] data)
        {
            return ProtoBuf.Serializer.Deserialize<TemperatureSensorInfo>(new MemoryStream(data));
        }
    }

    /// <summary>
    /// One row of a PSV test file: its time and the channels' values.
    /// </summary>
    public class PSVTestData
    {
        public string ChannelTime;
        public List<double> ChnnelDatas;
    }

    /// <summary>
    /// A methane detector record (no member is read).
    /// </summary>
    [Serializable]
    public struct MethaneDetectorStruct
    {
    }

    /// <summary>
    /// A sphygmomanometer record (no member is read).
    /// </summary>
    [Serializable]
    public struct SphygmomanoterStruct
    {
    }
}

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The HART supply's current and voltage, as the calibrator reports them.
    /// </summary>
    [Serializable]
    public class BatteryValue
    {
        public int CurrentValue;
        public int VoltageValue;
    }
}
