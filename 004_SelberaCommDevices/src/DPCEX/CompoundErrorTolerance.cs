/*
 * Combines two tolerances into one band. It computes each component's absolute band for the same
 * span and ideal value, then adds lower bounds to lower bounds and upper bounds to upper bounds.
 * Each component may be of the absolute, span or reading kind, picked out by runtime type checks.
 * The stored unit and decimals travel with the combined band but do not enter the sum.
 */
using System;


namespace Selbera.Comm.Devices.DPCEX
{
    public class CompoundErrorTolerance : Tolerance
    {
        private Tolerance m_pFirstTolerance = default(Tolerance);
        public Tolerance FirstTolerance
        {
            get
            {
                return m_pFirstTolerance;
            }

            set
            {
                m_pFirstTolerance = value;
            }
        }

        private Tolerance m_pSecondTolerance = default(Tolerance);
        public Tolerance SecondTolerance
        {
            get
            {
                return m_pSecondTolerance;
            }

            set
            {
                m_pSecondTolerance = value;
            }
        }

        private Domain.Unit m_pUnit = default(Domain.Unit);
        public Domain.Unit Unit
        {
            get
            {
                return m_pUnit;
            }

            set
            {
                m_pUnit = value;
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

        public CompoundErrorTolerance(Tolerance pFirstTolerance, Tolerance pSecondTolerance, Domain.Unit pUnit, int decimals )
        {
            m_pFirstTolerance = pFirstTolerance;
            m_pSecondTolerance = pSecondTolerance;
            m_pUnit = pUnit;
            m_iDecimals = decimals;
        }

        public Tuple<double, double> GetAbsoluteTolerance( double dSpan, double dIdealValue)
        {
            // Both pairs start as NaN, and NaN plus any number is NaN. So a component that is
            // null, or of a kind not tested below, turns the whole result into (NaN, NaN) instead
            // of leaving the other component's band.
            Tuple<double, double> pTolerance1 = new Tuple<double, double>(double.NaN, double.NaN);
            Tuple<double, double> pTolerance2 = new Tuple<double, double>(double.NaN, double.NaN);
            if (m_pFirstTolerance != null)
            {
                // Dispatch is by concrete type, and the first matching test wins; each branch
                // passes the span and ideal value through unchanged.
                if (m_pFirstTolerance is AbsoluteErrorTolerance)
                {
                    pTolerance1 = (m_pFirstTolerance as AbsoluteErrorTolerance).GetAbsoluteTolerance(dSpan, dIdealValue);
                }
                else if (m_pFirstTolerance is SpanErrorTolerance)
                {
                    pTolerance1 = (m_pFirstTolerance as SpanErrorTolerance).GetAbsoluteTolerance(dSpan, dIdealValue);
                }
                else if( m_pFirstTolerance is ReadingErrorTolerance )
                {
                    pTolerance1 = (m_pFirstTolerance as ReadingErrorTolerance).GetAbsoluteTolerance(dSpan, dIdealValue);
                }
            }
            if (m_pSecondTolerance != null)
            {
                if (m_pSecondTolerance is AbsoluteErrorTolerance)
                {
                    pTolerance2 = (m_pSecondTolerance as AbsoluteErrorTolerance).GetAbsoluteTolerance(dSpan, dIdealValue);
                }
                else if (m_pSecondTolerance is SpanErrorTolerance)
                {
                    pTolerance2 = (m_pSecondTolerance as SpanErrorTolerance).GetAbsoluteTolerance(dSpan, dIdealValue);
                }
                else if (m_pSecondTolerance is ReadingErrorTolerance)
                {
                    pTolerance2 = (m_pSecondTolerance as ReadingErrorTolerance).GetAbsoluteTolerance(dSpan, dIdealValue);
                }
            }
            // The bounds are summed element by element. For example, absolute 0.1 plus span
            // accuracy 0.5 over span 100 gives (-0.1, 0.1) + (-0.5, 0.5) = (-0.6, 0.6).
            double dMax = pTolerance1.Item2 + pTolerance2.Item2;            
            double dMin = pTolerance1.Item1 + pTolerance2.Item1;
            return new Tuple<double, double>(dMin, dMax);
        }

    }
}
