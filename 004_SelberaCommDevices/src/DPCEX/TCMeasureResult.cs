/*
 * Holds one measurement as public fields: the measured item, a temperature and mV reading, a CJC
 * temperature, and separate Original mV and temperature fields.
 */
using Selbera.Comm.Data.Common;
using Selbera.Domain.Pneumatic;
using Selbera.Domain.HVAC;
using Selbera.Domain.Thermology;
using Selbera.Comm.Common;

namespace Selbera.Comm.Devices.DPCEX
{
    public struct TCMeasureResult
    {
        public MeasureItem MeasureItem;
        public Temperature ValueAndUnit;
        public ValueAndUnit MvValueAndUnit;
        public Temperature CJCValueAndUnit;
        public ValueAndUnit MvOriginalValueAndUnit;
        public Temperature OriginalValueAndUnit;
    }
}
