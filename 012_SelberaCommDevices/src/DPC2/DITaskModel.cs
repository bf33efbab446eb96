using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A range: lower and upper range values, unit and display digits.
    /// </summary>
    [ProtoContract]
    public class DITRange
    {
        [ProtoMember(1)] public double LRV { get; set; }
        [ProtoMember(2)] public double URV { get; set; }
        [ProtoMember(3)] public string Unit { get; set; }
        [ProtoMember(4)] public int Digits { get; set; }

        public double Span
        {
            get { return URV - LRV; }
        }
    }

    /// <summary>
    /// The error limits of a task: one tolerance per segment of the input, the segments given in
    /// input values or in percent of the input range, the error referred to input or to output.
    /// </summary>
    [ProtoContract]
    public class DITError
    {
        [ProtoMember(1, OverwriteList = true)] public DISegmentError[] Errors { get; set; }
        [ProtoMember(2)] public ErrorDivideType DivideType { get; set; }
        [ProtoMember(3)] public ErrorCalType CalType { get; set; }
    }

    /// <summary>
    /// The tolerance and error form of one input segment [Lower, Upper).
    /// </summary>
    [ProtoContract]
    public class DISegmentError
    {
        [ProtoMember(1)] public DITSegment SegmentInfo { get; set; }
        [ProtoMember(2)] public DITolerance Tolerace { get; set; }
        [ProtoMember(3)] public ErrorType ErrorType { get; set; }
    }

    [ProtoContract]
    public class DITSegment
    {
        [ProtoMember(1)] public double Lower { get; set; }
        [ProtoMember(2)] public double Upper { get; set; }
    }

    /// <summary>
    /// A tolerance: its value with its decimals, and its unit.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(DIAbsoluteErrorTolerance))]
    [ProtoInclude(101, typeof(DIFixReadingErrorTolerance))]
    [ProtoInclude(102, typeof(DIReadingErrorTolerance))]
    [ProtoInclude(103, typeof(DISpanErrorTolerance))]
    public abstract class DITolerance
    {
        [ProtoMember(1)] public string ToleranceUnit { get; set; }
        [ProtoMember(2)] public int Decimals { get; set; }

        public int GetToleranceDecimals()
        {
            return Decimals;
        }

        /// <summary>
        /// The tolerance figure: the absolute value, the accuracy, or the reading factor.
        /// </summary>
        public abstract TValue GetTolerange();
    }

    [ProtoContract]
    public class DIAbsoluteErrorTolerance : DITolerance
    {
        [ProtoMember(1)] public double AbsoluteValue { get; set; }

        public override TValue GetTolerange()
        {
            return new TValue(AbsoluteValue, Decimals);
        }
    }

    /// <summary>
    /// ParamValue × |reading| + FixedValue.
    /// </summary>
    [ProtoContract]
    public class DIFixReadingErrorTolerance : DITolerance
    {
        [ProtoMember(1)] public double ParamValue { get; set; }
        [ProtoMember(2)] public double FixedValue { get; set; }

        public override TValue GetTolerange()
        {
            return new TValue(ParamValue, Decimals);
        }
    }

    /// <summary>
    /// Accuracy × |reading|.
    /// </summary>
    [ProtoContract]
    public class DIReadingErrorTolerance : DITolerance
    {
        [ProtoMember(1)] public double Accuracy { get; set; }

        public override TValue GetTolerange()
        {
            return new TValue(Accuracy, Decimals);
        }
    }

    /// <summary>
    /// Accuracy in percent of span.
    /// </summary>
    [ProtoContract]
    public class DISpanErrorTolerance : DITolerance
    {
        [ProtoMember(1)] public double Accuracy { get; set; }

        public override TValue GetTolerange()
        {
            return new TValue(Accuracy, Decimals);
        }
    }

    /// <summary>
    /// How a task is run.
    /// </summary>
    [ProtoContract]
    public class DITTestInfo
    {
        [ProtoMember(1)] public DITProcessSetting ProcessSetting { get; set; }
    }

    [ProtoContract]
    public class DITProcessSetting
    {
        [ProtoMember(1)] public int Repeats { get; set; }
    }

    /// <summary>
    /// A task folder.
    /// </summary>
    [ProtoContract]
    public class DITGroup
    {
        [ProtoMember(2)] public string Name { get; set; }
        [ProtoMember(3)] public Guid ParentId { get; set; }
    }

    /// <summary>
    /// A task as the lists show it.
    /// </summary>
    [ProtoContract]
    public class DITTaskHeader
    {
    }

    /// <summary>
    /// A task result as the lists show it.
    /// </summary>
    [ProtoContract]
    public class DITRsultInfoHeader
    {
    }

    /// <summary>
    /// A task result.
    /// </summary>
    [ProtoContract]
    public class DITResultInfo
    {
    }

    /// <summary>
    /// A reference standard used in a test.
    /// </summary>
    [ProtoContract]
    public class DITStandardInfo
    {
    }

    /// <summary>
    /// The readings of a test of a task.
    /// </summary>
    [ProtoContract]
    public class DITResultData
    {
    }

    [ProtoContract]
    [ProtoInclude(100, typeof(DITResultProcessPoint))]
    public class DITResultPoint
    {
        [ProtoMember(1)] public double InputValue { get; set; }
        [ProtoMember(2)] public double OutputValue { get; set; }
    }

    /// <summary>
    /// A reading of a process test: set point, input and output (and a second output reading,
    /// e.g. after tapping), its place in the sequence and its direction.
    /// </summary>
    [ProtoContract]
    public class DITResultProcessPoint : DITResultPoint
    {
        public DITResultProcessPoint()
        {
            OutputSecondValue = double.NaN;
        }

        [ProtoMember(1)] public double OutputSecondValue { get; set; }
        [ProtoMember(2)] public int OutputSecondValueDecimals { get; set; }
        [ProtoMember(3)] public double SetValue { get; set; }
        [ProtoMember(4)] public int ProcessIndex { get; set; }
        [ProtoMember(5)] public ProcessDirection ProcessDirection { get; set; }
        [ProtoMember(6)] public int RepeatIndex { get; set; }
    }

    [ProtoContract]
    public class DITResultProcessPointList
    {
        [ProtoMember(1)] public List<DITResultProcessPoint> ResultPoints { get; set; } = new List<DITResultProcessPoint>();
    }

    /// <summary>
    /// A number with the decimals it is shown with.
    /// </summary>
    public class TValue
    {
        public TValue(double value, int decimals)
        {
            Value = value;
            Decimals = decimals;
        }

        public double Value { get; set; }

        public int Decimals { get; set; }

        public bool IsIllegalValue
        {
            get { return double.IsNaN(Value) || double.IsInfinity(Value); }
        }

        public double ToDouble()
        {
            return Value;
        }

        public static implicit operator TValue(double value)
        {
            return new TValue(value, 15);
        }

        public static implicit operator double(TValue value)
        {
            return value.Value;
        }

        public static explicit operator float(TValue value)
        {
            return (float)value.Value;
        }
    }

    /// <summary>
    /// The error of a test point against its tolerance: limits, the ideal (nominal) value, the
    /// absolute error, the error in the tolerance's form, and how far into the band it lies
    /// (beyond ±1 is out of tolerance).
    /// </summary>
    public class ErrorResult
    {
        public ErrorResult(DISegmentError segmentError, double toleranceLower, double toleranceUpper, TValue idealValue,
            TValue absoluteError, string absoluteErrorUnit, TValue realError, string realErrorUnit, double errorDeviation)
        {
            SegmentError = segmentError;
            ToleranceLower = toleranceLower;
            ToleranceUpper = toleranceUpper;
            IdealValue = idealValue;
            AbsoluteError = absoluteError;
            AbsoluteErrorUnit = absoluteErrorUnit;
            RealError = realError;
            RealErrorUnit = realErrorUnit;
            ErrorDeviation = errorDeviation;
        }

        public DISegmentError SegmentError { get; private set; }
        public double ToleranceLower { get; private set; }
        public double ToleranceUpper { get; private set; }
        public TValue IdealValue { get; private set; }
        public TValue AbsoluteError { get; private set; }
        public string AbsoluteErrorUnit { get; private set; }
        public TValue RealError { get; set; }
        public string RealErrorUnit { get; private set; }
        public double ErrorDeviation { get; private set; }
    }
}
