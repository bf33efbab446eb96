/*
 * Tolerance band taken as a percentage of the measuring span, the same at every point checked;
 * GetAbsoluteTolerance returns it mirrored around zero.
 */
using System;

namespace Selbera.Comm.Devices.DPCEX
{
    public class SpanErrorTolerance : Tolerance
    {
        private double m_dAccuracy = default(double);
        public double Accuracy
        {
            get
            {
                return m_dAccuracy;
            }

            set
            {
                m_dAccuracy = value;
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

        public SpanErrorTolerance( double accuracy, int decimals )
        {
            m_dAccuracy = accuracy;
            m_iDecimals = decimals;
        }

        public Tuple<double, double> GetAbsoluteTolerance(double dSpan, double dIdealValue)
        {
            // Accuracy is in percent of span: Accuracy 0.25 over span 200 gives 0.25 * 200 / 100 =
            // 0.5, so the band is (-0.5, 0.5). The ideal value is not read.
            double dAbsoluteError = m_dAccuracy * dSpan / 100;
            return new Tuple<double, double>(-dAbsoluteError, dAbsoluteError );

        }
    }
}
