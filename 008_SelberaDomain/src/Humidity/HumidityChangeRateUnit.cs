using System;

namespace Selbera.Domain.Humidity
{
    /// <summary>
    /// 相对湿度变化速率的单位（%RH/h、%RH/min、%RH/s、%RH/ms，见 HumidityChangeRateUnitCollection）
    /// </summary>
    [Serializable]
    public static class HumidityChangeRateUnit
    {
    }
}
