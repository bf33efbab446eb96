/*
 * Pressure calibration methods 1 to 3, with 0 as unknown. The driver names below are aliases, so
 * several names share each value, and turning a value back into a name yields only one of them.
 */
using System;


namespace Selbera.Comm.Data.Common
{
    [Serializable]
    public enum PressureCalMethodType
    {
        Unknown = 0,
        PressureCalMethod_AD_MT = 1,
        PressureCalMethod_AD_RS_MT = 2,
        PressureCalMethod_AD_RS_LC_TC = 3,
        // The names the drivers use for the methods above.
        PureHeadINRef = PressureCalMethod_AD_MT,
        MT = PressureCalMethod_AD_RS_MT,
        Multiple = PressureCalMethod_AD_RS_MT,
        HeadppureHeight8 = PressureCalMethod_AD_RS_LC_TC,
        LC_TC = PressureCalMethod_AD_RS_LC_TC,
        Simple = PressureCalMethod_AD_RS_LC_TC,
    }
}
