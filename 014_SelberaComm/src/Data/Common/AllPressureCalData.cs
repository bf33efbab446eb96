/*
 * Wraps calibration data of any one of the three methods in a single serializable object. Each
 * public constructor sets MethodType to the method of the type it takes, and the getters cast the
 * stored object back. A caller checks MethodType first and then calls the matching getter.
 */
using System;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mathematics;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Calibration data of any of the three methods, as one type; MethodType tells which.
    /// </summary>
    [Serializable]
    public class AllPressureCalData
    {
        private readonly object data;

        public AllPressureCalData(AllPressureCalData_AD_MT data)
            : this(PressureCalMethodType.PressureCalMethod_AD_MT, data)
        {
        }

        public AllPressureCalData(AllPressureCalData_AD_RS_MT data)
            : this(PressureCalMethodType.PressureCalMethod_AD_RS_MT, data)
        {
        }

        public AllPressureCalData(AllPressureCalData_AD_RS_LC_TC data)
            : this(PressureCalMethodType.PressureCalMethod_AD_RS_LC_TC, data)
        {
        }

        /// <summary>
        /// This constructor is private, so no caller can pair a method type with data of another
        /// type; a null argument is stored as given.
        /// </summary>
        private AllPressureCalData(PressureCalMethodType methodType, object data)
        {
            MethodType = methodType;
            this.data = data;
        }

        public PressureCalMethodType MethodType { get; private set; }

        /// <summary>
        /// The data, or null when it is of another method.
        /// </summary>
        public AllPressureCalData_AD_MT GetAllCalibrateData_AD_MT() { return data as AllPressureCalData_AD_MT; }
        /// <summary>
        /// Like the getter above, these return null when MethodType names another method.
        /// </summary>
        public AllPressureCalData_AD_RS_MT GetAllCalibrateData_AD_RS_MT() { return data as AllPressureCalData_AD_RS_MT; }
        public AllPressureCalData_AD_RS_LC_TC GetAllCalibrateData_AD_RS_LC_TC() { return data as AllPressureCalData_AD_RS_LC_TC; }
    }
}
