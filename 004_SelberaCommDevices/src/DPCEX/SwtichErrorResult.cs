/*
 * Holds the outcome of a switch test at one setpoint. That covers the averaged action value, the
 * deadband and its error, the setpoint error both absolute and as a share of span, and the repeat
 * error, plus the unit and decimals for display. Values arrive through the constructor, through
 * Update on an existing instance, or through the property setters. The class computes nothing
 * itself.
 */
namespace Selbera.Comm.Devices.DPCEX
{
    public class SwtichErrorResult
    {
        private double m_dSetpoint = default(double);
        public double Setpoint
        {
            get
            {
                return m_dSetpoint;
            }

            set
            {
                m_dSetpoint = value;
            }
        }

        private Domain.Unit m_pSetpointUnit = default(Domain.Unit);
        public Domain.Unit SetpointUnit
        {
            get
            {
                return m_pSetpointUnit;
            }

            set
            {
                m_pSetpointUnit = value;
            }
        }

        private int m_uDecimals = default(int);
        public int Decimals
        {
            get
            {
                return m_uDecimals;
            }

            set
            {
                m_uDecimals = value;
            }
        }

        private double m_dActionAvg = default(double);
        public double ActionAvg
        {
            get
            {
                return m_dActionAvg;
            }

            set
            {
                m_dActionAvg = value;
            }
        }

        private double m_dDeadband = default(double);
        public double Deadband
        {
            get
            {
                return m_dDeadband;
            }

            set
            {
                m_dDeadband = value;
            }
        }

        /// <summary>
        /// Starts at zero and the constructor does not touch it, so only Update or the property
        /// setter give it a value.
        /// </summary>
        private double m_dDeadbandError = 0.0;
        public double DeadbandError
        {
            get
            {
                return m_dDeadbandError;
            }

            set
            {
                m_dDeadbandError = value;
            }
        }
 
        private double m_dSetpointAbsoluteError = default(double);
        public double SetpointAbsoluteError
        {
            get
            {
                return m_dSetpointAbsoluteError;
            }

            set
            {
                m_dSetpointAbsoluteError = value;
            }
        }

        /// <summary>
        /// The span-relative errors are float while the other results are double; nothing here
        /// rounds any stored value to Decimals.
        /// </summary>
        private float m_fSetpointErrorOfSpan = default(float);
        public float SetpointErrorOfSpan
        {
            get
            {
                return m_fSetpointErrorOfSpan;
            }

            set
            {
                m_fSetpointErrorOfSpan = value;
            }
        }

        private float m_fRepeatErrorOfSpan = default(float);
        public float RepeatErrorOfSpan
        {
            get
            {
                return m_fRepeatErrorOfSpan;
            }

            set
            {
                m_fRepeatErrorOfSpan = value;
            }
        }

        /// <summary>
        /// Defaults to RelativeOfSpan. Neither the constructor nor Update changes it, so only the
        /// property setter selects another kind.
        /// </summary>
        private ErrorType m_emErrorType = ErrorType.RelativeOfSpan;
        public ErrorType EmErrorType
        {
            get
            {
                return m_emErrorType;
            }

            set
            {
                m_emErrorType = value;
            }
        }

        public SwtichErrorResult()
        {

        }

        /// <summary>
        /// Takes every result except the deadband error, which stays 0.0, and the error type, which
        /// keeps its default.
        /// </summary>
        public SwtichErrorResult( double dSetpoint, Domain.Unit pSetpointUnit, int decimals, double dActionAvg, double dDeadband,  double dSetpointAbsoluteError, float fSetpointErrorOfSpan, float fRepeatErrorOfSpan )
        {
            m_dSetpoint = dSetpoint;

            m_pSetpointUnit = pSetpointUnit;
            
            m_uDecimals = decimals;

            m_dActionAvg = dActionAvg;

            m_dDeadband = dDeadband;

            m_dSetpointAbsoluteError = dSetpointAbsoluteError;

            m_fSetpointErrorOfSpan = fSetpointErrorOfSpan;

            m_fRepeatErrorOfSpan = fRepeatErrorOfSpan;
        }

        /// <summary>
        /// Overwrites every value except the error type in place, so anyone holding this instance
        /// sees the new result. Unlike the constructor, it takes deadbandError between dDeadband
        /// and dSetpointAbsoluteError. A positional call copied from the constructor's argument
        /// list therefore shifts every later value.
        /// </summary>
        public void Update( double dSetpoint, Domain.Unit pSetpointUnit, int decimals, double dActionAvg, double dDeadband, double deadbandError, double dSetpointAbsoluteError, float fSetpointErrorOfSpan, float fRepeatErrorOfSpan )
        {
            m_dSetpoint = dSetpoint;

            m_pSetpointUnit = pSetpointUnit;

            m_uDecimals = decimals;

            m_dActionAvg = dActionAvg;

            m_dDeadband = dDeadband;

            m_dDeadbandError = deadbandError;

            m_dSetpointAbsoluteError = dSetpointAbsoluteError;

            m_fSetpointErrorOfSpan = fSetpointErrorOfSpan;

            m_fRepeatErrorOfSpan = fRepeatErrorOfSpan;
        }


    }
}
