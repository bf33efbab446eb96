using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Selbera.Domain.Properties
{
    /// <summary>
    /// 强类型资源类，用于查找本地化字符串
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// 获取此类使用的缓存ResourceManager实例
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    var manager = new ResourceManager("Selbera.Domain.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// 获取或设置资源查找所用的区域性
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AccuracyUnit
        {
            get
            {
                return ResourceManager.GetString("AccuracyUnit", resourceCulture);
            }
        }

        internal static string AirSpeedUnit
        {
            get
            {
                return ResourceManager.GetString("AirSpeedUnit", resourceCulture);
            }
        }

        internal static string CarbonDioxideUnit
        {
            get
            {
                return ResourceManager.GetString("CarbonDioxideUnit", resourceCulture);
            }
        }

        internal static string CurrentUnit
        {
            get
            {
                return ResourceManager.GetString("CurrentUnit", resourceCulture);
            }
        }

        internal static string FrequencyUnit
        {
            get
            {
                return ResourceManager.GetString("FrequencyUnit", resourceCulture);
            }
        }

        internal static string HumidityChangeRateUnit
        {
            get
            {
                return ResourceManager.GetString("HumidityChangeRateUnit", resourceCulture);
            }
        }

        internal static string HumidityUnit
        {
            get
            {
                return ResourceManager.GetString("HumidityUnit", resourceCulture);
            }
        }

        internal static string MassFlowUnit
        {
            get
            {
                return ResourceManager.GetString("MassFlowUnit", resourceCulture);
            }
        }

        internal static string PercentUnit
        {
            get
            {
                return ResourceManager.GetString("PercentUnit", resourceCulture);
            }
        }

        internal static string PressureChangeRateUnit
        {
            get
            {
                return ResourceManager.GetString("PressureChangeRateUnit", resourceCulture);
            }
        }

        internal static string PressureUnit
        {
            get
            {
                return ResourceManager.GetString("PressureUnit", resourceCulture);
            }
        }

        internal static string ResistanceUnit
        {
            get
            {
                return ResourceManager.GetString("ResistanceUnit", resourceCulture);
            }
        }

        internal static string TempChangeRateUnit
        {
            get
            {
                return ResourceManager.GetString("TempChangeRateUnit", resourceCulture);
            }
        }

        internal static string TemperatureUnit
        {
            get
            {
                return ResourceManager.GetString("TemperatureUnit", resourceCulture);
            }
        }

        internal static string TimeUUnit
        {
            get
            {
                return ResourceManager.GetString("TimeUUnit", resourceCulture);
            }
        }

        internal static string Unit
        {
            get
            {
                return ResourceManager.GetString("Unit", resourceCulture);
            }
        }

        internal static string VolFlowUnit
        {
            get
            {
                return ResourceManager.GetString("VolFlowUnit", resourceCulture);
            }
        }

        internal static string VoltageUnit
        {
            get
            {
                return ResourceManager.GetString("VoltageUnit", resourceCulture);
            }
        }
    }
}
