/*
 * Holds DPG2 option values: sensor supply mode, key codes and display digit count.
 */
using System;


namespace Selbera.Comm.Data.DPG2
{
    public enum SensorSupplyMode
    {
        Intermittence = 0,
        Continuation = 1,
    }

    [Serializable]
    public enum KeyValues
    {
        UnKnown = -1,
        /// <summary>
        /// Apart from UnKnown and NULL, each key code is a single bit from 0x01 to 0x20.
        /// </summary>
        NULL = 0xff,
        Zero = 0x01,
        Units = 0x02,
        BackLight = 0x04,
        Peak = 0x08,
        AnalogueDial = 0x10,
        Power = 0x20
    }

    [Serializable]
    public enum DisplayDigit
    {
        FourDigit = 0,
        FiveDigit = 1
    }
}
