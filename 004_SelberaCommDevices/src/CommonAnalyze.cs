using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPCEX;

namespace Selbera.Comm.Common
{
    /// <summary>
    /// Reply parsers the DPCEX system queries share (AnalyseReturnValueHandler form).
    /// </summary>
    public static class CommonAnalyze
    {
        public static class Data
        {
            /// <summary>
            /// SYSTem:BT:STAT? : 1 connected (Open), 0 not (Close).
            /// </summary>
            public static bool GetBluetoothState(string[] returnValue, out OpenCloseState result)
            {
                result = (OpenCloseState)int.Parse(returnValue[0]);
                return true;
            }

            /// <summary>
            /// SYSTem:BATTery:CHARging? : the BatteryState number.
            /// </summary>
            public static bool GetPowerStatus(string[] returnValue, out BatteryState result)
            {
                result = (BatteryState)int.Parse(returnValue[0]);
                return System.Enum.IsDefined(typeof(BatteryState), result);
            }

            /// <summary>
            /// SYSTem:BATTery:Backlight? : 1 on (Open), 0 off (Close).
            /// </summary>
            public static bool GetBackLightState(string[] returnValue, out OpenCloseState result)
            {
                return GetBluetoothState(returnValue, out result);
            }
        }
    }
}
