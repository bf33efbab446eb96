/*
 * Temperature controller contract: set a target, read the current and target temperatures, and
 * return to standby; every result comes back wrapped in iResponse.
 */
using Selbera.Comm.Devices;
using Selbera.Domain.Thermology;


namespace Selbera.Comm.Device.Interface
{
    public interface ITemperatureController
    {
        iResponse SetTargetTemperature(Temperature targetT);
        iResponse<Temperature> GetCurrentTemperature();
        iResponse<Temperature> GetCurrentSetTemperature();
        iResponse Standby();
    }
}
