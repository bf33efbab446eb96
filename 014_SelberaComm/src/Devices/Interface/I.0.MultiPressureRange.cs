/*
 * For devices with several ranges: read how many there are, then fetch each range's details by its
 * index.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;


namespace Selbera.Comm.Devices.Interface
{
    public interface IMultiPressureRange
    {
        iResponse<int> GetMultiPressureRangeCount();
        iResponse<PressureRangeDetailedInfo> GetMultiPressureRangeInfoByIndex(int index);
    }
}
