/*
 * Computes calibration errors for an instrument from its transfer function, error segments and
 * tolerance settings. The nominal input and output come from the standard transfer function, and
 * GetSegmentError picks the error segment for a value. GetAbsoluteTolerance turns that segment's
 * tolerance into a symmetric band, and GetErrorDeviation scales an error against the band.
 * CalculateError chains these steps for one input/output pair. The Max, Hysteresis and ZeroSpan
 * methods run it over DITResultProcessPointList points grouped by RepeatIndex, ProcessDirection
 * and ProcessIndex, and the set-point and switch methods apply the same band logic to a ready-made
 * error value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Comm.Devices.DPC2
{
    public class TErrorCalculation
    {

        /// <summary>
        /// Returns errValue as a fraction of the tolerance limit it leans toward, so 1 means it
        /// sits on that limit. Both limits zero gives +Infinity, and NaN limits give NaN because
        /// every comparison fails and errRange becomes NaN.
        /// </summary>
        public static double GetErrorDeviation(double toleranceLower, double toleranceUpper, double errValue)
        {
            if (toleranceLower == 0 && toleranceUpper == 0)
                return Double.PositiveInfinity;
            // Swapping the limits lets callers pass them in either order; every branch below
            // relies on lower <= upper.
            if (toleranceLower > toleranceUpper)
            {
                var toleranceLowerTemp = toleranceLower;
                toleranceLower = toleranceUpper;
                toleranceUpper = toleranceLowerTemp;
            }
            // For a band that straddles zero, each sign is divided by its own limit. With
            // -0.5..0.5, errValue 0.25 gives 0.5 and -0.5 gives 1.
            if (toleranceLower < 0 && toleranceUpper > 0)
                return errValue > 0 ? errValue / toleranceUpper : errValue / toleranceLower;
            else
            {
                // For a band on one side of zero, errRange is the width (or the negated width) and
                // errors are measured from it. With 1..3, errRange is 2, so errValue 3 gives 1/1 =
                // 1 and errValue 1 gives -1/-1 = 1. With 0..2, lower is not > 0, so errRange is -2
                // and errValue 2 gives 4/4 = 1.
                double errRange = 0;
                if (toleranceLower > 0)
                    errRange = toleranceUpper - toleranceLower;
                else
                    errRange = toleranceLower - toleranceUpper;
                return errValue > errRange ? (errValue - errRange) / (toleranceUpper - errRange) : (errValue - errRange) / (toleranceLower - errRange);
            }
        }

        /// <summary>
        /// Inverts the transfer function and returns the input that should produce the given
        /// output. A null transfer function, a formula transfer function or any unrecognised type
        /// ends in NaN.
        /// </summary>
        public static double GetNominalInput(DIInstrument device, TValue output, bool isTask)
        {
            if (device.XferFunction == null)
                return Double.NaN;
            if (device.XferFunction is DIFormulaXferFunction)
            {
            }
            else if (device.XferFunction is DIStandardXferFunction)
            {
                DIStandardXferFunction xferFunction = device.XferFunction as DIStandardXferFunction;
                XferFunType funType = xferFunction.FunType;
                double iURV = xferFunction.InputInfo.URV;
                double iLRV = xferFunction.InputInfo.LRV;
                double oURV = xferFunction.OutputInfo.URV;
                double oLRV = xferFunction.OutputInfo.LRV;

                double step = iURV - iLRV;
                double ostep = oURV - oLRV;
                double funvalue = 0.0f;
                // Linear inverse example: input 0..100 and output 4..20 with output 12 gives 0 + 8
                // * 100 / 16 = 50. A zero output span returns 0 rather than dividing.
                if (funType == XferFunType.Linear)
                {
                    if (ostep != 0)
                        return iLRV + (output.Value - oLRV) * step / ostep;
                    else
                        return 0;
                }
                else
                {
                    // During a task, a square-root output outside the output range is mapped
                    // linearly instead of through AntiPowerN.
                    if (isTask && funType == XferFunType.SquareRoot && (output.Value < oLRV || output.Value > oURV))
                    {
                        if (ostep != 0)
                            return iLRV + (output.Value - oLRV) * step / ostep;
                        else
                            return 0;
                    }
                    else
                    {
                        // If the input span is 0, funvalue stays 0 and the result is iLRV.
                        // Square-root example with input 0..100, output 4..20 and output 12: the
                        // fraction is 0.5, AntiPowerN squares it to 0.25, and absY is 25.
                        if (step != 0)
                            funvalue = AntiPowerN((output.Value - oLRV) / ostep, funType);
                        double absY = funvalue * step;
                        //对转化比值进行变换，得到标准物理值，并且左移起始位
                        return iLRV + (output.Value < oLRV ? -absY : absY);
                    }
                }
            }
            else if (device.XferFunction is DISwitchXferFunction)
            {
                // Switch transfer functions are treated as identity, so the output value is
                // returned unchanged.
                return output.Value;
            }
            return Double.NaN;
        }

        /// <summary>
        /// Forward transfer, mirroring GetNominalInput: it maps an input to the output it should
        /// produce, and returns NaN for null, formula and unrecognised transfer functions.
        /// </summary>
        public static double GetNominalOutput(DIInstrument device, TValue input, bool isTask)
        {
            if (device.XferFunction == null)
                return Double.NaN;
            if (device.XferFunction is DIFormulaXferFunction)
                return Double.NaN;
            else if (device.XferFunction is DIStandardXferFunction)
            {
                DIStandardXferFunction xferFunction = device.XferFunction as DIStandardXferFunction;
                XferFunType funType = xferFunction.FunType;
                double iURV = xferFunction.InputInfo.URV;
                double iLRV = xferFunction.InputInfo.LRV;
                double oURV = xferFunction.OutputInfo.URV;
                double oLRV = xferFunction.OutputInfo.LRV;

                double step = iURV - iLRV;
                double ostep = oURV - oLRV;
                double funvalue = 0.0f;
                if (funType == XferFunType.Linear)
                {
                    // Linear example: input 0..100 and output 4..20 with input 25 gives 4 + 25 *
                    // 16 / 100 = 8. A zero input span returns 0.
                    if (step != 0)
                        return oLRV + (input.Value - iLRV) * ostep / step;
                    else
                        return 0;
                }
                else
                {
                    // CalculateError and the hysteresis code call this with isTask true, so
                    // square-root inputs outside the input range use the linear mapping.
                    if (isTask && funType == XferFunType.SquareRoot && (input.Value < iLRV || input.Value > iURV))
                    {
                        if (step != 0)
                            return oLRV + (input.Value - iLRV) * ostep / step;
                        else
                            return 0;
                    }
                    else
                    {
                        // Square-root example with input 25 on 0..100: the fraction 0.25 becomes
                        // sqrt 0.5, times the output span of 16 gives 8, and the result is 12. If
                        // the output span is 0, funvalue stays 0 and the result is oLRV.
                        if (ostep != 0)
                            funvalue = PowerN((input.Value - iLRV) / step, funType);
                        double absY = funvalue * ostep;
                        //对转化比值进行变换，得到标准物理值，并且左移起始位
                        return oLRV + (input.Value < iLRV ? -absY : absY);
                    }
                }
            }
            else if (device.XferFunction is DISwitchXferFunction)
            {
                return input.Value;
            }
            return Double.NaN;
        }

        /// <summary>
        /// Applies the transfer curve to a span fraction. SquareRoot takes the absolute value
        /// first. The 1.5 and 2.5 powers keep the sign, and Math.Pow returns NaN for a negative
        /// base with a fractional exponent, so a fraction below 0 gives NaN for those two types.
        /// </summary>
        public static double PowerN(double x, XferFunType funcType)
        {
            switch (funcType)
            {
                case XferFunType.Linear:
                    return x;
                case XferFunType.Square:
                    return x * x;
                case XferFunType.SquareRoot:
                    return Math.Sqrt(Math.Abs(x));
                case XferFunType.Pow3SquareRoot:
                    return Math.Pow(x, 1.5);
                case XferFunType.Pow5SquareRoot:
                    return Math.Pow(x, 2.5);
                default:
                    return x;
            }
        }

        /// <summary>
        /// Inverse of PowerN for non-negative fractions. For example, Pow3SquareRoot maps 0.25 to
        /// 0.125 in PowerN, and here 0.125^(1/1.5) returns 0.25. Every non-linear branch yields a
        /// non-negative result.
        /// </summary>
        public static double AntiPowerN(double x, XferFunType funcType)
        {
            switch (funcType)
            {
                case XferFunType.Linear:
                    return x;
                case XferFunType.Square:
                    return Math.Sqrt(Math.Abs(x));
                case XferFunType.SquareRoot:
                    return x * x;
                case XferFunType.Pow3SquareRoot:
                    return Math.Pow(Math.Abs(x), 1.0 / 1.5);
                case XferFunType.Pow5SquareRoot:
                    return Math.Pow(Math.Abs(x), 1.0 / 2.5);
                default:
                    return x;
            }
        }

        /// <summary>
        /// Returns null when there are no segments, and the callers then dereference the result.
        /// With overlapping segments, the first match wins. For segments [0,50) and [50,100], a
        /// value of 50 picks index 1 and a value of -5 picks index 0.
        /// </summary>
        public static DISegmentError GetSegmentError(DITError errorInfo, double inputValue)
        {
            if (errorInfo.Errors != null && errorInfo.Errors.Length > 0)
            {
                // A value in a gap between segments keeps index 0 unless clamped below; a value
                // exactly on the last Upper clamps to the last segment.
                int index = 0;
                for (int i = 0; i < errorInfo.Errors.Length; i++)
                {
                    if (inputValue >= errorInfo.Errors[i].SegmentInfo.Lower &&
                        inputValue < errorInfo.Errors[i].SegmentInfo.Upper)
                    {
                        index = i;
                        break;
                    }
                }
                if (inputValue < errorInfo.Errors[0].SegmentInfo.Lower)
                    index = 0;
                if (inputValue >= errorInfo.Errors[errorInfo.Errors.Length - 1].SegmentInfo.Upper)
                    index = errorInfo.Errors.Length - 1;
                return errorInfo.Errors[index];
            }
            return null;
        }

        /// <summary>
        /// 根据误差类型获得绝对误差
        /// </summary>
        /// <param name="tolerace">误差类型</param>
        /// <param name="span">量程</param>
        /// <param name="idealValue">理论值</param>
        /// <param name="toleranceLower">误差容差下限</param>
        /// <param name="toleranceUpper">误差容差上限</param>
        public static void GetAbsoluteTolerance(DITolerance tolerace, double span, double idealValue, out double toleranceLower, out double toleranceUpper)
        {
            if (tolerace != null)
            {
                double errValue = double.NaN;
                if (tolerace is DIAbsoluteErrorTolerance)
                {
                    DIAbsoluteErrorTolerance absoluteErrorTolerance = tolerace as DIAbsoluteErrorTolerance;
                    errValue = absoluteErrorTolerance.AbsoluteValue;
                }
                else if (tolerace is DIFixReadingErrorTolerance)
                {
                    DIFixReadingErrorTolerance fixReadingErrorTolerance = tolerace as DIFixReadingErrorTolerance;
                    // A fixed-plus-reading tolerance scales with the magnitude of the reading and
                    // adds a constant floor.
                    errValue = fixReadingErrorTolerance.ParamValue * Math.Abs(idealValue) + fixReadingErrorTolerance.FixedValue;
                }
                else if (tolerace is DIReadingErrorTolerance)
                {
                    DIReadingErrorTolerance readingErrorTolerance = tolerace as DIReadingErrorTolerance;
                    errValue = readingErrorTolerance.Accuracy * Math.Abs(idealValue);
                }
                else if (tolerace is DISpanErrorTolerance)
                {
                    DISpanErrorTolerance spanErrorTolerance = tolerace as DISpanErrorTolerance;
                    errValue = spanErrorTolerance.Accuracy * span / 100;
                }
                toleranceLower = -errValue;
                toleranceUpper = errValue;
            }
            else
            {
                // 0.0d / 0.0f evaluates to NaN, so a missing tolerance yields NaN limits, and
                // GetErrorDeviation then returns NaN.
                toleranceLower = 0.0d / 0.0f;
                toleranceUpper = 0.0d / 0.0f;
            }
        }

        /// <summary>
        /// Builds the full error result for one measured pair. It throws if the device has no error
        /// segments, because GetSegmentError then returns null. ErrorType values other than the
        /// three handled leave errReal null.
        /// </summary>
        public static ErrorResult CalculateError(DIInstrument device, TValue input, TValue output)
        {
            ErrorResult result;
            DITError errorInfo = device.TError;
            // The segment is chosen either by the input as a percent of the input range or by the
            // raw input, depending on DivideType.
            DISegmentError segmentError = GetSegmentError(errorInfo,
                errorInfo.DivideType == ErrorDivideType.Percent ? GetInputValuePercent(device.InputRange, input) : input.ToDouble());
            TValue idealValue;
            TValue inputValue;
            DITRange span;
            if (errorInfo.CalType == ErrorCalType.Input)
            {
                // Input calibration: the output is mapped back to a nominal input, and the error
                // is nominal minus actual, in input units against the input span. isTask is false
                // here, so out-of-range square-root outputs still go through AntiPowerN.
                TValue nominalInput = new TValue(GetNominalInput(device, output, false), input.Decimals);
                inputValue = input;
                idealValue = new TValue(nominalInput.Value - input.Value, input.Decimals);
                span = device.InputRange;
            }
            else
            {
                // Output calibration: the expected output is computed from the input, and the
                // error is measured output minus expected. For 0..100 mapped to 4..20, input 50
                // and output 12.1 give an error of 0.1 against span 16.
                inputValue = new TValue(GetNominalOutput(device, input, true), output.Decimals);
                idealValue = new TValue(output.Value - inputValue.Value, output.Decimals);
                span = device.OutputRange;
            }
            double toleranceLower, toleranceUpper;
            // The tolerance band is built around the reference value, which is the actual input or
            // the nominal output, so reading-based tolerances scale with it.
            GetAbsoluteTolerance(segmentError.Tolerace, span.Span, (double)inputValue, out toleranceLower, out toleranceUpper);
            double errDeviation =
                GetErrorDeviation(toleranceLower, toleranceUpper, (double)idealValue);
            TValue errReal = null;
            switch (segmentError.ErrorType)
            {
                case ErrorType.RELATIVETOSPAN:
                    // The percent-of-span error is kept to 2 decimals. In the example above, 0.1 /
                    // 16 * 100 gives 0.625.
                    errReal = new TValue(idealValue.Value / span.Span * 100, 2);
                    break;
                case ErrorType.RELATIVETOREADING:
                    // Relative-to-reading divides by the absolute reference value, so a reference
                    // of 0 gives an infinite or NaN percentage.
                    errReal = new TValue(idealValue.Value / Math.Abs(inputValue.Value) * 100, 2);
                    break;
                case ErrorType.ABSOLUTE:
                    errReal = idealValue;
                    break;
            }
            result = new ErrorResult(segmentError, toleranceLower, toleranceUpper, inputValue, idealValue,
                                                 span.Unit, errReal, segmentError.Tolerace.ToleranceUnit,
                                                 errDeviation);
            return result;
        }

      


        public static bool IsIllegalValue(double value)
        {
            // True for NaN and for both infinities.
            return double.IsNaN(value) ? true : double.IsInfinity(value);
        }
        /// <summary>
        /// Only DITResultProcessPoint is handled, and other point types give null. When TestInfo
        /// exists and OutputSecondValue is finite, the error is computed on OutputValue +
        /// OutputSecondValue. Otherwise it uses OutputValue alone.
        /// </summary>
        public static ErrorResult GetErrorResult(DITResultPoint point, DIInstrument device)
        {
            if (point != null && device != null)
            {
                if (point is DITResultProcessPoint)
                {
                    DITResultProcessPoint resultProcessPoint = point as DITResultProcessPoint;
                    if (device.TestInfo != null && !IsIllegalValue(resultProcessPoint.OutputSecondValue))
                        return
                            CalculateError(device, resultProcessPoint.InputValue,
                                           resultProcessPoint.OutputValue + resultProcessPoint.OutputSecondValue * 1.0f);
                    return CalculateError(device, resultProcessPoint.InputValue, resultProcessPoint.OutputValue);
                }
            }
            return null;
        }

        /// <summary>
        /// Variant for tapped readings: when tapped is set and OutputSecondValue is finite, the
        /// second value replaces OutputValue. Otherwise it falls back to OutputValue.
        /// </summary>
        public static ErrorResult GetErrorResult(DITResultPoint point, DIInstrument device, bool tapped)
        {
            if (point != null && device != null)
            {
                if (point is DITResultProcessPoint)
                {
                    DITResultProcessPoint resultProcessPoint = point as DITResultProcessPoint;
                    return tapped && !IsIllegalValue(resultProcessPoint.OutputSecondValue)
                               ? CalculateError(device, resultProcessPoint.InputValue,
                                                resultProcessPoint.OutputSecondValue)
                               : CalculateError(device, resultProcessPoint.InputValue, resultProcessPoint.OutputValue);
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps the point whose ErrorDeviation is largest, and returns null for an empty list. The
        /// strict &lt; keeps the earlier point on ties. A NaN deviation never replaces the current
        /// result, but if the first point is NaN it is never replaced either, because every
        /// comparison with NaN is false.
        /// </summary>
        public static ErrorResult CalculateMaxError(DIInstrument device, DITResultProcessPointList resultList)
        {
            ErrorResult result = null;
            if (device != null && resultList != null && resultList.ResultPoints != null)
            {
                foreach (DITResultProcessPoint point in resultList.ResultPoints)
                {
                    ErrorResult pointError = GetErrorResult(point, device);
                    if (result == null)
                        result = pointError;
                    else
                    {
                        if (result.ErrorDeviation < pointError.ErrorDeviation)
                            result = pointError;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the largest down-minus-up difference between paired points of the same repeat and
        /// ProcessIndex, then wraps it in an ErrorResult using the tolerance of the up point.
        /// device, TError and resultList are dereferenced without null checks.
        /// </summary>
        public static ErrorResult CalcMaxHysteresis(DIInstrument device, DITResultProcessPointList resultList)
        {
            //最大误差
            double tempError = 0.0f;
            //误差结果
            ErrorResult result = null;
            DITResultProcessPoint maxPoint = null;
            double scale;
            // scale converts the other side's span into the calibrated side's units. For input
            // 0..100 and output 4..20 with Input calibration, scale is 100 / 16 = 6.25.
            if (device.TError.CalType == ErrorCalType.Input)
                scale = device.InputRange.Span / device.OutputRange.Span;
            else
                scale = device.OutputRange.Span / device.InputRange.Span;
            //取上下行程
            for (int i = 0; i < resultList.ResultPoints.Count; i++)
            {
                List<DITResultProcessPoint> upPoints =
                    resultList.ResultPoints.Where(t => t.ProcessDirection == ProcessDirection.UP && t.RepeatIndex == i).
                        ToList();
                List<DITResultProcessPoint> downPoints =
                    resultList.ResultPoints.Where(
                        t => t.ProcessDirection == ProcessDirection.DOWN && t.RepeatIndex == i).ToList();
                if (upPoints != null && downPoints != null)
                {
                    foreach (DITResultProcessPoint upPoint in upPoints)
                    {
                        int index = downPoints.FindIndex(x => x.ProcessIndex == upPoint.ProcessIndex);
                        if (index >= 0)
                        {
                            DITResultProcessPoint downPoint = downPoints[index];
                            double upValue, downValue;
                            // Each reading is corrected by the other side's deviation from
                            // nominal, scaled into calibrated units. With scale 6.25, an output
                            // 0.05 above nominal shifts the input-side value by -0.3125.
                            if (device.TError.CalType == ErrorCalType.Input)
                            {
                                upValue = ((double)upPoint.InputValue) +
                                          scale * (GetNominalOutput(device, upPoint.SetValue, true) - upPoint.OutputValue);
                                downValue =
                                    ((double)downPoint.InputValue) +
                                    scale * (GetNominalOutput(device, downPoint.SetValue, true) - downPoint.OutputValue);
                            }
                            else
                            {
                                upValue = upPoint.OutputValue + scale * (upPoint.SetValue - upPoint.InputValue);
                                downValue = downPoint.OutputValue + scale * (downPoint.SetValue - downPoint.InputValue);
                            }
                            double tempValue = downValue - upValue;
                            // tempError starts at 0 and <= is used, so a zero difference still
                            // sets maxPoint, and a later pair wins a tie in magnitude. The signed
                            // difference is kept.
                            if (Math.Abs(tempError) <= Math.Abs(tempValue))
                            {
                                tempError = tempValue;
                                maxPoint = upPoint;
                            }
                        }
                    }
                }
            }
            if (maxPoint != null)
            {
                // CalculateError at the chosen up point supplies the segment, the tolerance limits
                // and the units. The hysteresis value itself replaces the error.
                ErrorResult pointError = CalculateError(device, maxPoint.InputValue, maxPoint.OutputValue);
                TValue realError = new TValue(tempError, pointError.SegmentError.Tolerace.GetToleranceDecimals());
                TValue realErrorValue = null;
                if (device.TError.CalType == ErrorCalType.Input)
                    realErrorValue = (TValue)(realError.Value * 100 / device.InputRange.Span);
                else
                    realErrorValue = (TValue)(realError.Value * 100 / device.OutputRange.Span);
                double errorDeviation = GetErrorDeviation(pointError.ToleranceLower, pointError.ToleranceUpper, tempError);
                result = new ErrorResult(pointError.SegmentError, pointError.ToleranceLower, pointError.ToleranceUpper,
                                         pointError.IdealValue, realError, pointError.AbsoluteErrorUnit, realErrorValue,
                                         pointError.RealErrorUnit, errorDeviation);
            }
            return result;
        }

        /// <summary>
        /// Estimates the zero error and the span error for each repeat by linear extrapolation of
        /// point errors to LRV and URV. It returns [largest zero error, largest span error] by
        /// magnitude, and either entry is null when no repeat had at least two points in a
        /// direction. The RealError of the returned results is overwritten.
        /// </summary>
        public static ErrorResult[] CalcZeroSpanError(DIInstrument device, DITResultProcessPointList resultList)
        {
            ErrorResult r1 = null;
            ErrorResult r2 = null;
            for (int i = 0; i < resultList.ResultPoints.Count; i++)
            {
                ErrorResult result1 = null;
                ErrorResult result2 = null;
                ErrorResult result3 = null;
                ErrorResult result4 = null;
                //取上下行程
                List<DITResultProcessPoint> upPoints =
                    resultList.ResultPoints.Where(t => t.ProcessDirection == ProcessDirection.UP && t.RepeatIndex == i).
                        ToList();
                List<DITResultProcessPoint> downPoints =
                    resultList.ResultPoints.Where(
                        t => t.ProcessDirection == ProcessDirection.DOWN && t.RepeatIndex == i).ToList();
                if (upPoints != null && upPoints.Count > 1)
                {
                    result1 = GetErrorResult(upPoints[0], device);
                    result2 = GetErrorResult(upPoints[upPoints.Count - 1], device);
                    // The slope of RealError against input between the first and last up points.
                    // Equal inputs at both ends divide by zero.
                    double rate = (result2.RealError.Value - result1.RealError.Value) /
                                  (upPoints[upPoints.Count - 1].InputValue - upPoints[0].InputValue);
                    // Zero error is extrapolated to LRV. With points at 10 and 90 with errors 0.2
                    // and 0.6 on range 0..100, rate is 0.005 and zero is 0.005 * -10 + 0.2 = 0.15.
                    result1.RealError = new TValue(rate*(device.InputRange.LRV-(double)upPoints[0].InputValue)+(double)result1.RealError.Value,result1.RealError.Decimals);
                    // Span error is the error extrapolated to URV minus the zero error, and it
                    // must run after the line above because it reads the updated result1. In the
                    // example it is 0.005 * 10 + 0.6 - 0.15 = 0.5.
                    result2.RealError = new TValue(rate * (device.InputRange.URV - upPoints[upPoints.Count - 1].InputValue) + (double)result2.RealError.Value - (double)result1.RealError.Value, result2.RealError.Decimals);
                }
                if (downPoints != null && downPoints.Count > 1)
                {
                    // Here the last down point is treated as the low end, extrapolated to LRV, and
                    // the first down point as the high end, extrapolated to URV.
                    result3 = GetErrorResult(downPoints[downPoints.Count - 1], device);
                    result4 = GetErrorResult(downPoints[0], device);
                    double rate = (result4.RealError.Value - result3.RealError.Value) /
                                  (downPoints[0].InputValue - downPoints[downPoints.Count - 1].InputValue);
                    result3.RealError = new TValue(rate * ((double)device.InputRange.LRV - (double)downPoints[downPoints.Count - 1].InputValue) + (double)result3.RealError.Value, result3.RealError.Decimals);
                    result4.RealError = new TValue(rate * ((double)device.InputRange.URV - (double)downPoints[0].InputValue) + (double)result4.RealError.Value - (double)result3.RealError.Value, result4.RealError.Decimals);
                }

                //上下行对准0
                ErrorResult rd1 = null;
                // Within a repeat, the direction whose zero error has the larger magnitude is
                // taken. On equal magnitude, the down result wins.
                if (result1 != null && result3 != null)
                    rd1 = Math.Abs(result1.RealError.Value) > Math.Abs(result3.RealError.Value)
                              ? result1
                              : result3;
                else if (result1 != null)
                    rd1 = result1;
                else if (result3 != null)
                    rd1 = result3;
                if (rd1 != null)
                {
                    if (r1 == null)
                        r1 = rd1;
                    else
                    {
                        // Across repeats, a later repeat replaces the kept zero error only if its
                        // magnitude is strictly larger.
                        if (Math.Abs(rd1.RealError.Value) > Math.Abs(r1.RealError.Value))
                            r1 = rd1;
                    }
                }
                ErrorResult rd2 = null;
                // The span error is chosen the same way: the larger magnitude of up and down, with
                // down winning ties.
                if (result2 != null && result4 != null)
                    rd2 = Math.Abs(result2.RealError.Value) > Math.Abs(result4.RealError.Value)
                              ? result2
                              : result4;
                else if (result2 != null)
                    rd2 = result2;
                else if (result4 != null)
                    rd2 = result4;
                if (rd2 != null)
                {
                    if (r2 == null)
                        r2 = rd2;
                    else
                    {
                        if (Math.Abs(rd2.RealError.Value) > Math.Abs(r2.RealError.Value))
                            r2 = rd2;
                    }
                }
            }
            return new[] { r1, r2 };
        }


        public static double GetInputValuePercent(DITRange inputRange, TValue inputValue)
        {
            // The value as a percent of the input range, rounded to the value's own decimals.
            // Input 8 on 4..20 (span 16) gives 25. Math.Round throws when Decimals is outside
            // 0..15, and a zero span gives infinity or NaN.
            return Math.Round((inputValue.Value - inputRange.LRV) * 100 / inputRange.Span, inputValue.Decimals);
        }

       

        public static TValue GetTappingDisplacementTolerance(DIInstrument device)
        {
            // Half of the first segment's tolerance applied as a percent of the output span. A
            // tolerance of 1 on span 16 gives 1 * 16 / 200 = 0.08, with the output range's digits.
            // It assumes at least one error segment.
            return new TValue(device.TError.Errors[0].Tolerace.GetTolerange().Value * device.OutputRange.Span / 200, device.OutputRange.Digits);
        }

        public static TValue GetTappedDisplacement(DITResultProcessPoint point)
        {
            // The signed shift between the second and first output readings, kept at the second
            // reading's decimals.
            return new TValue(point.OutputSecondValue - point.OutputValue, point.OutputSecondValueDecimals);
        }

        /// <summary>
        /// Returns the largest signed displacement, compared as float, or null when there are no
        /// points. A current value that is NaN or infinite is replaced by the next point
        /// unconditionally.
        /// </summary>
        public static TValue GetMaxTappingDisplacement(DIInstrument device, DITResultProcessPointList resultList)
        {
            TValue tempValue = null;
            if (device != null && resultList != null && resultList.ResultPoints != null)
            {
                foreach (DITResultProcessPoint point in resultList.ResultPoints)
                {
                    TValue displacement = GetTappedDisplacement(point);
                    if (tempValue == null || tempValue.IsIllegalValue)
                        tempValue = displacement;
                    else
                    {
                        if ((float)tempValue < (float)displacement)
                            tempValue = displacement;
                    }
                }
            }
            return tempValue;
        }
        /// <summary>
        /// Same selection as CalculateMaxError, but each point is evaluated with its tapped second
        /// output when that value is finite.
        /// </summary>
        public static ErrorResult CalculateMaxTappedError(DIInstrument device, DITResultProcessPointList resultList)
        {
            ErrorResult result = null;
            if (device != null && resultList != null && resultList.ResultPoints != null)
            {
                foreach (DITResultProcessPoint point in resultList.ResultPoints)
                {
                    ErrorResult pointError = GetErrorResult(point, device, true);
                    if (result == null)
                        result = pointError;
                    else
                    {
                        if (result.ErrorDeviation < pointError.ErrorDeviation)
                            result = pointError;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Hysteresis on the tapped second outputs. Unlike CalcMaxHysteresis, scale is always
        /// output span over input span, and the repeat count comes from TestInfo.ProcessSetting,
        /// which must be present. Because a strict &lt; is used against an initial 0, all-zero
        /// differences leave maxPoint null and the result null.
        /// </summary>
        public static ErrorResult CalcMaxTappedHysteresis(DIInstrument device, DITResultProcessPointList resultList)
        {
            ErrorResult result = null;
            if (device != null && resultList != null && resultList.ResultPoints != null)
            {
                //最大误差
                double tempError = 0.0f;
                DITResultProcessPoint maxPoint = null;
                double scale = device.OutputRange.Span / device.InputRange.Span;
                //取上下行程
                for (int i = 0; i < device.TestInfo.ProcessSetting.Repeats; i++)
                {
                    List<DITResultProcessPoint> upPoints =
                        resultList.ResultPoints.Where(t => t.ProcessDirection == ProcessDirection.UP && t.RepeatIndex == i).
                            ToList();
                    List<DITResultProcessPoint> downPoints =
                        resultList.ResultPoints.Where(t => t.ProcessDirection == ProcessDirection.DOWN && t.RepeatIndex == i).ToList();
                    if (upPoints != null && downPoints != null)
                    {
                        foreach (DITResultProcessPoint upPoint in upPoints)
                        {
                            int index = downPoints.FindIndex(t => t.ProcessIndex == upPoint.ProcessIndex);
                            if (index >= 0 && index < downPoints.Count)
                            {
                                DITResultProcessPoint downPoint = downPoints[index];
                                double upValue = upPoint.OutputSecondValue + scale * (upPoint.SetValue - upPoint.InputValue);
                                double downValue = downPoint.OutputSecondValue + scale * (downPoint.SetValue - downPoint.InputValue);
                                double tempValue = downValue - upValue;
                                if (Math.Abs(tempError) < Math.Abs(tempValue))
                                {
                                    tempError = tempValue;
                                    maxPoint = upPoint;
                                }
                            }
                        }
                    }
                }

                if (maxPoint != null)
                {
                    ErrorResult pointError = GetErrorResult(maxPoint, device, true);
                    TValue realError = new TValue(tempError, pointError.SegmentError.Tolerace.GetToleranceDecimals());
                    double errorDeviation = GetErrorDeviation(pointError.ToleranceLower, pointError.ToleranceUpper, tempError);
                    // The raw hysteresis value fills both the real-error slot and the
                    // converted-error slot; no percent conversion is done here.
                    result = new ErrorResult(pointError.SegmentError, pointError.ToleranceLower, pointError.ToleranceUpper,
                                             pointError.IdealValue, realError, pointError.AbsoluteErrorUnit, realError, pointError.RealErrorUnit,errorDeviation);
                }
            }
            return result;
        }

        /// <summary>
        /// Tapped version of CalcZeroSpanError, with repeats taken from TestInfo.ProcessSetting and
        /// errors taken from the tapped readings.
        /// </summary>
        public static ErrorResult[] CalcTappedZeroSpanError(DIInstrument device, DITResultProcessPointList resultList)
        {
            ErrorResult r1 = null;
            ErrorResult r2 = null;
            if (device != null && resultList != null && resultList.ResultPoints != null)
            {
                for (int i = 0; i < device.TestInfo.ProcessSetting.Repeats; i++)
                {
                    ErrorResult result1 = null;
                    ErrorResult result2 = null;
                    ErrorResult result3 = null;
                    ErrorResult result4 = null;
                    //取上下行程
                    List<DITResultProcessPoint> upPoints =
                        resultList.ResultPoints.Where(
                            t => t.ProcessDirection == ProcessDirection.UP && t.RepeatIndex == i).
                            ToList();
                    List<DITResultProcessPoint> downPoints =
                        resultList.ResultPoints.Where(
                            t => t.ProcessDirection == ProcessDirection.DOWN && t.RepeatIndex == i).ToList();
                    if (upPoints != null && upPoints.Count > 1)
                    {
                        result1 = GetErrorResult(upPoints[0], device, true);
                        result2 = GetErrorResult(upPoints[upPoints.Count - 1], device, true);
                        double rate = (result2.RealError.Value - result1.RealError.Value) /
                                      (upPoints[upPoints.Count - 1].InputValue - upPoints[0].InputValue);
                        result1.RealError = new TValue(rate * (device.InputRange.LRV - upPoints[0].InputValue) + result1.RealError.Value, result1.RealError.Decimals);
                        result2.RealError = new TValue(rate * (device.InputRange.URV - upPoints[upPoints.Count - 1].InputValue) + result2.RealError.Value - result1.RealError.Value, result2.RealError.Decimals);
                    }
                    if (downPoints != null && downPoints.Count > 1)
                    {
                        // Unlike the untapped version, the first down point is extrapolated to LRV
                        // and the last to URV.
                        result3 = GetErrorResult(downPoints[0], device, true);
                        result4 = GetErrorResult(downPoints[downPoints.Count - 1], device, true);
                        double rate = (result4.RealError.Value - result3.RealError.Value) /
                                      (downPoints[downPoints.Count - 1].InputValue - downPoints[0].InputValue);
                        result3.RealError = new TValue(rate * (device.InputRange.LRV - downPoints[0].InputValue) + result3.RealError.Value, result3.RealError.Decimals);
                        result4.RealError = new TValue(rate * (device.InputRange.URV - downPoints[downPoints.Count - 1].InputValue) + result4.RealError.Value - result3.RealError.Value, result4.RealError.Decimals);
                    }

                    ErrorResult rd1 = null;
                    if (result1 != null && result3 != null)
                        rd1 = Math.Abs(result1.RealError.Value) > Math.Abs(result3.RealError.Value)
                                  ? result1
                                  : result3;
                    else if (result1 != null)
                        rd1 = result1;
                    else if (result3 != null)
                        rd1 = result3;
                    if (rd1 != null)
                    {
                        // r1 is replaced only when the new magnitude is strictly larger, so the
                        // earliest repeat wins ties.
                        if (r1 == null || (r1 != null && Math.Abs(r1.RealError.Value) < Math.Abs(rd1.RealError.Value)))
                            r1 = rd1;
                    }
                    ErrorResult rd2 = null;
                    if (result2 != null && result4 != null)
                        rd2 = Math.Abs(result2.RealError.Value) > Math.Abs(result4.RealError.Value)
                                  ? result2
                                  : result4;
                    else if (result2 != null)
                        rd2 = result2;
                    else if (result4 != null)
                        rd2 = result4;
                    if (rd2 != null)
                    {
                        if (r2 == null || (r2 != null && Math.Abs(r2.RealError.Value) < Math.Abs(rd2.RealError.Value)))
                            r2 = rd2;
                    }
                }
            }
            return new[] { r1, r2 };
        }

        /// <summary>
        /// Rates an already measured maximum set-point deviation against the segment and tolerance
        /// found at the set point. The tolerance band is built around the set point, and
        /// maxSetPointDiviation is passed through as the error.
        /// </summary>
        public static ErrorResult CalculateSetPointDiviationError(DIInstrument device, TValue setpoint, TValue maxSetPointDiviation)
        {
            ErrorResult result = null;
            DITError errorInfo = device.TError;
            DISegmentError segmentError = GetSegmentError(errorInfo,
                errorInfo.DivideType == ErrorDivideType.Percent ? GetInputValuePercent(device.InputRange, setpoint) : setpoint.ToDouble());
            TValue idealValue = setpoint;
            TValue realError = maxSetPointDiviation;
            DITRange span = device.InputRange;
            double toleranceLower, toleranceUpper;
            GetAbsoluteTolerance(segmentError.Tolerace, span.Span, (double)idealValue, out toleranceLower, out toleranceUpper);
            double errDeviation =
                GetErrorDeviation(toleranceLower, toleranceUpper, (double)realError);
            TValue errReal = null;
            switch (segmentError.ErrorType)
            {
                case ErrorType.RELATIVETOSPAN:
                    // Percent of input span, at the input range's digits. A deviation of 0.2 on
                    // span 50 gives 0.4.
                    errReal = new TValue((realError / span.Span) * 100,span.Digits);
                    break;
                case ErrorType.RELATIVETOREADING:
                    errReal = new TValue((realError / Math.Abs(idealValue)) * 100, idealValue.Decimals);
                    break;
                case ErrorType.ABSOLUTE:
                    errReal = realError;
                    break;
            }
            result = new ErrorResult(segmentError, toleranceLower, toleranceUpper, idealValue, realError,
                                                 span.Unit, errReal, segmentError.Tolerace.ToleranceUnit,
                                                 errDeviation);
            return result;
        }

        /// <summary>
        /// 差动
        /// </summary>
        public static ErrorResult CalculateDifferentialGapError(DIInstrument device, TValue setpoint, TValue maxDifferentialGap)
        {
            ErrorResult result = null;
            DITError errorInfo = device.TError;
            DISegmentError segmentError = GetSegmentError(errorInfo,
                errorInfo.DivideType == ErrorDivideType.Percent ? GetInputValuePercent(device.InputRange, setpoint) : setpoint.ToDouble());
            TValue idealValue = setpoint;
            TValue realError = maxDifferentialGap;
            DITRange span = device.InputRange;
            double toleranceLower, toleranceUpper;
            GetAbsoluteTolerance(segmentError.Tolerace, span.Span, (double)idealValue, out toleranceLower, out toleranceUpper);
            double errDeviation =
                GetErrorDeviation(toleranceLower, toleranceUpper, (double)realError);
            TValue errReal = null;
            switch (segmentError.ErrorType)
            {
                case ErrorType.RELATIVETOSPAN:
                    errReal = new TValue((realError / span.Span) * 100, span.Digits);
                    break;
                case ErrorType.RELATIVETOREADING:
                    errReal = new TValue((realError / Math.Abs(idealValue)) * 100, idealValue.Decimals);
                    break;
                case ErrorType.ABSOLUTE:
                    errReal = realError;
                    break;
            }
            result = new ErrorResult(segmentError, toleranceLower, toleranceUpper,
                idealValue, realError,
                                                 span.Unit, errReal, segmentError.Tolerace.ToleranceUnit,
                                                 errDeviation);
            return result;
        }

        /// <summary>
        /// The error is the average switching value minus the set point. Setpoint 50 with an
        /// average of 50.3 gives 0.3, which is 0.3 % on a span of 100 for RELATIVETOSPAN.
        /// </summary>
        public static ErrorResult CalculateSwitchSetPointDiviationError(DIInstrument device, TValue setpoint, TValue switchingValueAvg)
        {
            ErrorResult result = null;
            DITError errorInfo = device.TError;
            DISegmentError segmentError = GetSegmentError(errorInfo,
                errorInfo.DivideType == ErrorDivideType.Percent ? GetInputValuePercent(device.InputRange, setpoint) : setpoint.ToDouble());
            TValue idealValue = setpoint;
            TValue realError = (TValue)(switchingValueAvg.Value - setpoint.Value);
            DITRange span = device.InputRange;
            double toleranceLower, toleranceUpper;
            GetAbsoluteTolerance(segmentError.Tolerace, span.Span, (double)idealValue, out toleranceLower, out toleranceUpper);
            double errDeviation =
                GetErrorDeviation(toleranceLower, toleranceUpper, (double)realError);
            TValue errReal = null;
            switch (segmentError.ErrorType)
            {
                case ErrorType.RELATIVETOSPAN:
                    errReal = new TValue((realError.Value / span.Span)*100, span.Digits);
                    break;
                case ErrorType.RELATIVETOREADING:
                    errReal = new TValue((realError.Value / Math.Abs(idealValue.Value))*100,idealValue.Decimals);
                    break;
                case ErrorType.ABSOLUTE:
                    errReal = realError;
                    break;
            }
            result = new ErrorResult(segmentError, toleranceLower, toleranceUpper, idealValue, realError,
                                                 span.Unit, errReal, segmentError.Tolerace.ToleranceUnit,
                                                 errDeviation);
            return result;
        }

        /// <summary>
        /// Repeatability is rated only against the upper limit: passing 0 as the lower limit makes
        /// GetErrorDeviation use its one-sided branch. With an upper limit of 0.5, errRange is
        /// -0.5, so maxDiff 0.25 gives 0.75 / 1.0 = 0.75 and maxDiff 0.5 gives 1.
        /// </summary>
        public static ErrorResult CalculateSwitchRepeatability(DIInstrument device, TValue setpoint, double maxDiff)
        {
            ErrorResult result = null;
            DITError errorInfo = device.TError;
            DISegmentError segmentError = GetSegmentError(errorInfo,
                errorInfo.DivideType == ErrorDivideType.Percent ? GetInputValuePercent(device.InputRange, setpoint) : setpoint.ToDouble());
            TValue idealValue = setpoint;
            // maxDiff takes the set point's decimals.
            TValue realError = new TValue(maxDiff, setpoint.Decimals);
            DITRange span = device.InputRange;
            double toleranceLower, toleranceUpper;
            GetAbsoluteTolerance(segmentError.Tolerace, span.Span, (double)idealValue, out toleranceLower, out toleranceUpper);
            double errDeviation =
                GetErrorDeviation(0, toleranceUpper, (double)realError);
            TValue errReal = null;
            switch (segmentError.ErrorType)
            {
                case ErrorType.RELATIVETOSPAN:
                    errReal = new TValue((realError.Value / span.Span) * 100, span.Digits);
                    break;
                case ErrorType.RELATIVETOREADING:
                    errReal = new TValue((realError.Value / Math.Abs(idealValue.Value)) * 100, idealValue.Decimals);
                    break;
                case ErrorType.ABSOLUTE:
                    errReal = realError;
                    break;
            }
            result = new ErrorResult(segmentError,toleranceLower, toleranceUpper, idealValue, realError,
                                                 span.Unit, errReal, segmentError.Tolerace.ToleranceUnit,
                                                 errDeviation);
            return result;
        }
    }
}
