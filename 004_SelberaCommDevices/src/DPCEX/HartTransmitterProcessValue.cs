/*
 * Holds the four HART transmitter variables, which the constructor fills and ToString prints as
 * tab-separated text.
 */
using Selbera.Comm.Data.Common;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    public class HartTransmitterProcessValue
    {
        public double HartPrimaryVariable { get; set; }
        public PhysicalQuantity HartSecondaryVariable { get; set; }
        public double HartTertiaryVariable { get; set; }
        public double HartQuaternaryVariable { get; set; }

        /// <summary>
        /// The parameter order differs from the property order because the secondary variable comes
        /// first: new(q, 1, 3, 4) gives Primary 1, Tertiary 3 and Quaternary 4.
        /// </summary>
        public HartTransmitterProcessValue(PhysicalQuantity secondaryVV, double primVV, double tertVV, double quatVV)
        {
            HartSecondaryVariable = secondaryVV;
            HartPrimaryVariable = primVV;
            HartTertiaryVariable = tertVV;
            HartQuaternaryVariable = quatVV;
        }

        public override string ToString()
        {
            // Prints Quaternary before Secondary, with each value formatted to four decimal
            // places.
            return "Primary: " + HartPrimaryVariable.ToString("f4") + "\t" +
                "Quaternary: " + HartQuaternaryVariable.ToString("f4") + "\t" +
                "Secondary: " + HartSecondaryVariable.ToString("f4") + "\t" +
                "Tertiary: " + HartTertiaryVariable.ToString("f4");
        }
    }
}
