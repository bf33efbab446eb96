using Selbera.Comm.Common;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.Device.Parameter.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
namespace Selbera.Comm.Devices
{
    public partial class DPCEXBase : SCPI_ECHO_BaseDevice,
        IVersionReadable,
        IVersionStringReadable,
        IDevTypeModifiable,
        ISerialNumberModifiable,
        IDevGUIDModifiable,
        IManufactureDateModifiable,
        ISystemDateTimeModifiable,
        IKeyboardLockable,
        ILanguageModifiable,
        IRestartable,
        IShutDownable,
        IPressureMeasurementReadable,
        IExternalPressureModuleSupportable,

        IMeasureItemChangable_mA,
        IMeasureItemChangable_V,
        IMeasureItemChangable_mV,
        IMeasureItemChangable_Hz,
        IMeasureItemChangable_OHM,
        IMeasureItemChangable_kOHM,
        IMeasureItemChangable_Switch,
        ISourceItemChangable_mAByExternalPower,
        ISourceItemChangable_mAByInnerPower,

        ISourceItemChangable_mV,
        ISourceItemChangable_V,
        ISourceItemChangable_Hz,
        ISourceItemChangable_OHM,
        ISourceItemChangable_kOHM,

        IMeasureValueReadable,
        IMeasureValueReadable_mA,
        IMeasureValueReadable_mV,
        IMeasureValueReadable_V,
        IMeasureValueReadable_Hz,
        IMeasureValueReadable_OHM,
        IMeasureValueReadable_kOHM,
        IMeasureValueReadable_Switch,
        ISourceValueModifiable,
        ISourceValueModifiable_mA,
        ISourceValueModifiable_mV,
        ISourceValueModifiable_V,
        ISourceValueModifiable_Hz,
        ISourceValueModifiable_OHM,
        ISourceValueModifiable_kOHM,
        I24VStateChangable
    {

    }
}
