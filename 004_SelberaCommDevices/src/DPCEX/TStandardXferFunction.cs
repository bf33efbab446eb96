/*
 * Maps values between an input range and an output range through a transfer function:
 * GetNominalOutput goes from input to output and GetNominalInput goes back. Both normalise against
 * the lRV and uRV of the TRange objects, shape the fraction with PowerN or AntiPowerN, then
 * rescale; the two helpers are inverse pairs for each TransferFunction, and any other type falls
 * back to linear.
 */
using System;
using Selbera.Comm.Common;

namespace Selbera.Comm.Devices.DPCEX
{
    public class TStandardXferFunction
    {
        public TRange InputInfo { get; set; }
        public TRange OutputInfo { get; set; }
        public TransferFunction FunType { get; set; }
        public bool IsEnable { get; set; } = false;

        public TStandardXferFunction(TransferFunction functionType, TRange inRange, TRange outRange, bool p_bIsEnable)
        {
            FunType = functionType;
            InputInfo = inRange;
            OutputInfo = outRange;
            IsEnable = p_bIsEnable;
        }

        /// <summary>
        /// Example with input 0..100 and output 4..20: Linear maps 25 to 4 + 25*16/100 = 8, and
        /// SquareRoot maps 25 to 4 + sqrt(0.25)*16 = 12.
        /// </summary>
        public double GetNominalOutput(double input, bool isTask)
        {
            double inputSpan = InputInfo.uRV - InputInfo.lRV;
            double outputSpan = OutputInfo.uRV - OutputInfo.lRV;
            double inputLower = InputInfo.lRV;
            double inputUpper = InputInfo.uRV;
            double outputLower = OutputInfo.lRV;

            // In task mode an input outside the range on a square-root curve is extended linearly
            // instead: -10 gives 2.4 rather than 4 + sqrt(0.1)*16; a zero input span makes the
            // linear branch return 0.
            bool useLinear = FunType == TransferFunction.Linear
                || (isTask && FunType == TransferFunction.SquareRoot && (input < inputLower || input > inputUpper));
            if (useLinear)
            {
                return inputSpan == 0d ? 0d : outputLower + (input - inputLower) * outputSpan / inputSpan;
            }

            // The ratio stays 0 when the output span is zero, so the result is then outputLower.
            double ratio = 0d;
            if (outputSpan != 0d)
            {
                ratio = PowerN((input - inputLower) / inputSpan, FunType);
            }
            return outputLower + ratio * outputSpan;
        }

        /// <summary>
        /// Inverse of GetNominalOutput over the same ranges: output 12 on SquareRoot gives
        /// (12-4)/16 = 0.5, squared to 0.25, so the input is 25.
        /// </summary>
        public double GetNominalInput(double output, bool isTask)
        {
            double inputSpan = InputInfo.uRV - InputInfo.lRV;
            double outputSpan = OutputInfo.uRV - OutputInfo.lRV;
            double inputLower = InputInfo.lRV;
            double outputLower = OutputInfo.lRV;
            double outputUpper = OutputInfo.uRV;

            bool useLinear = FunType == TransferFunction.Linear
                || (isTask && FunType == TransferFunction.SquareRoot && (output < outputLower || output > outputUpper));
            if (useLinear)
            {
                return outputSpan == 0d ? 0d : inputLower + (output - outputLower) * inputSpan / outputSpan;
            }

            double ratio = 0d;
            if (inputSpan != 0d)
            {
                ratio = AntiPowerN((output - outputLower) / outputSpan, FunType);
            }
            double offset = ratio * inputSpan;
            // AntiPowerN returns a non-negative fraction for Square and SquareRoot, so the sign is
            // restored here for outputs below outputLower: on Square, output 0 gives x = -0.25,
            // root 0.5, offset 50 and input -50.
            return inputLower + (output < outputLower ? -offset : offset);
        }

        /// <summary>
        /// Negative x gives NaN for the 1.5 and 2.5 powers under Math.Pow, while SquareRoot takes
        /// the root of |x| and Square drops the sign.
        /// </summary>
        public double PowerN(double x, TransferFunction funcType)
        {
            switch (funcType)
            {
                case TransferFunction.Linear:
                    return x;
                case TransferFunction.Square:
                    return x * x;
                case TransferFunction.SquareRoot:
                    return Math.Sqrt(Math.Abs(x));
                case TransferFunction.Power3Over2:
                    return Math.Pow(x, 1.5);
                case TransferFunction.Power5Over2:
                    return Math.Pow(x, 2.5);
                default:
                    return x;
            }
        }

        /// <summary>
        /// Each case undoes the matching PowerN case: exponent 2/3 undoes 1.5 and 0.4 undoes 2.5.
        /// </summary>
        public double AntiPowerN(double x, TransferFunction funcType)
        {
            switch (funcType)
            {
                case TransferFunction.Linear:
                    return x;
                case TransferFunction.Square:
                    return Math.Sqrt(Math.Abs(x));
                case TransferFunction.SquareRoot:
                    return x * x;
                case TransferFunction.Power3Over2:
                    return Math.Pow(x, 2d / 3d);
                case TransferFunction.Power5Over2:
                    return Math.Pow(x, 0.4);
                default:
                    return x;
            }
        }
    }
}
