/*
 * Describes a tolerance band of fixed width. The bound is stored as a plain magnitude, together
 * with the number of decimals and the unit it is expressed in, and GetAbsoluteTolerance returns it
 * mirrored around zero.
 */
using System;

namespace Selbera.Comm.Devices.DPCEX
{
    public class AbsoluteErrorTolerance : Tolerance
    {
        private double m_dAbsoluteValue = default(double);
        public double AbsoluteValue
        {
            get
            {
                return m_dAbsoluteValue;
            }

            set
            {
                m_dAbsoluteValue = value;
            }
        }

        private int m_iDecimals = default(int);
        public int Decimals
        {
            get
            {
                return m_iDecimals;
            }

            set
            {
                m_iDecimals = value;
            }
        }

        private Domain.Unit m_pToleranceUnit = default(Domain.Unit);
        public Domain.Unit ToleranceUnit
        {
            get
            {
                return m_pToleranceUnit;
            }

            set
            {
                m_pToleranceUnit = value;
            }
        }

        public AbsoluteErrorTolerance(double absoluteValue, int decimals, Domain.Unit pToleranceUnit )
        {
            m_dAbsoluteValue = absoluteValue;
            m_iDecimals = decimals;
            m_pToleranceUnit = pToleranceUnit;
        }

        /// <summary>
        /// Ignores both the span and the ideal value, so the band is the same at every point of the
        /// range: AbsoluteValue 0.2 gives (-0.2, 0.2). The sign is only flipped, so a negative
        /// AbsoluteValue gives the pair in reversed order.
        /// </summary>
        public Tuple<double, double> GetAbsoluteTolerance(double dSpan, double dIdealValue)
        {
            return new Tuple<double, double>(-m_dAbsoluteValue, m_dAbsoluteValue);
        }
    }
}
