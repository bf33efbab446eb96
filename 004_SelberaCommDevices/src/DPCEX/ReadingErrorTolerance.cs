/*
 * Tolerance band proportional to the reading: GetAbsoluteTolerance scales the magnitude of the
 * ideal value by Accuracy and returns the result mirrored around zero.
 */
using System;

namespace Selbera.Comm.Devices.DPCEX
{
    public class ReadingErrorTolerance : Tolerance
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

        public ReadingErrorTolerance(double accuracy, int decimals)
        {
            m_dAccuracy = accuracy;
            m_iDecimals = decimals;
        }

        public Tuple<double, double> GetAbsoluteTolerance(double p_dSpan, double p_dIdealValue)
        {
            // Accuracy is used as a plain factor, with no division by 100 as in
            // SpanErrorTolerance: Accuracy 0.002 at ideal value -50 gives (-0.1, 0.1). The span is
            // not read.
            double dAbsoluteError = m_dAccuracy * System.Math.Abs(p_dIdealValue);
            return new Tuple<double, double>(-dAbsoluteError, dAbsoluteError);

        }



    }
}
