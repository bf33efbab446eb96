/*
 * Builds lists of pressure calibration points across a pressure range and scores such lists. Every
 * public Automatch overload ends in AutomatchEngine, which splits a range crossing zero into a
 * negative and a positive part, shares the segment count between them, and hands each part to
 * SingleSideAutomatchEngine. That method fixes the bounds and step, lays out a grid, then trims or
 * fills it to the wanted count. Evaluate, with SingleSideEvaluate, rates how round and evenly
 * spaced the points are, and the segment-range overload uses it to pick the best candidate. The
 * engine can write Segments and Resolution back into the config it gets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain.DataProcessing;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// 压力稳定性测试校准点自动搜寻器。
    /// </summary>
    public class PressureTestPointsAutomatchEngine
    {
        /// <summary>
        /// 检定点自动搜寻器。
        /// </summary>
        /// <param name="range">搜寻全量程。</param>
        /// <param name="segments">期望的检定点数</param>
        /// <returns>检定点列表。</returns>
        public static List<Pressure> Automatch(PressureRange range, int segments)
        {
            // A fresh default config per call, so segments and resolution computed by one call do
            // not carry into the next.
            return PressureTestPointsAutomatchEngine.AutomatchEngine(range, segments, new PressureTestPointsAutomatchConfig());
        }
        /// <summary>
        /// Tries every segment count from segmentsBegin to segmentsEnd inclusive and returns the
        /// list with the highest Evaluate score; 4 to 6 builds three candidates.
        /// </summary>
        public static List<Pressure> Automatch(PressureRange range, int segmentsBegin, int segmentsEnd)
        {
            int candidateCount = segmentsEnd - segmentsBegin + 1;
            // A range of counts with segmentsEnd below segmentsBegin yields only the two bounds.
            if (candidateCount <= 0)
                return new List<Pressure>() { range.Lower, range.Upper };

            // 搜寻一定分段数范围内给出的检定压力点集。
            List<List<Pressure>> candidatePressures = new List<List<Pressure>>();
            for (int i = segmentsBegin; i <= segmentsEnd; i++)
                candidatePressures.Add(PressureTestPointsAutomatchEngine.AutomatchEngine(range, i, new PressureTestPointsAutomatchConfig()));

            // 根据其得分挑选最佳压力点集。
            double bestEvaluatation = 0;
            int bestPressurePointsIndex = 0;
            for (int i = 0; i < candidateCount; i++)
            {
                double evaluation = PressureTestPointsAutomatchEngine.Evaluate(candidatePressures[i]);
                // Strict comparison: on a tie the smaller segment count wins, and if no candidate
                // scores above 0 the segmentsBegin candidate is returned.
                if (evaluation > bestEvaluatation)
                {
                    bestEvaluatation = evaluation;
                    bestPressurePointsIndex = i;
                }
            }

            // 返回最佳压力点集。
            return candidatePressures[bestPressurePointsIndex];
        }
        /// <summary>
        /// 检定点自动搜寻器。
        /// </summary>
        /// <param name="range">搜寻全量程。</param>
        /// <param name="level">搜寻分辨率。</param>
        /// <returns>检定点列表。</returns>
        public static List<Pressure> Automatch(PressureRange range, PressureTestPointsAutomatchLevel level)
        {
            // HighResolution asks for exactly 10 segments; any other level lets Evaluate choose
            // among 4, 5 and 6.
            if (level == PressureTestPointsAutomatchLevel.HighResolution)
                return PressureTestPointsAutomatchEngine.Automatch(range, 10);
            else
                return PressureTestPointsAutomatchEngine.Automatch(range, 4, 6);
        }
        /// <summary>
        /// 检定点自动搜寻器（用户指定配置）。
        /// </summary>
        /// <param name="range">搜寻全量程。</param>
        /// <param name="segments">期望的检定点数。</param>
        /// <param name="config">搜寻配置。</param>
        /// <returns>检定点列表。</returns>
        public static List<Pressure> Automatch(PressureRange range, int segments, PressureTestPointsAutomatchConfig config)
        {
            // The caller's config is changed in place: side Segments when IsAutoCalculateSegments
            // is true, side Resolution where automatic resolution is on.
            return PressureTestPointsAutomatchEngine.AutomatchEngine(range, segments, config);
        }

        /// <summary>
        /// 检定点自动搜寻器。
        /// </summary>
        /// <param name="range">搜寻全量程。</param>
        /// <param name="segments">期望的检定点数。</param>
        /// <param name="config">搜寻配置。</param>
        /// <returns>检定点列表。</returns>
        private static List<Pressure> AutomatchEngine(PressureRange range, int segments, PressureTestPointsAutomatchConfig config)
        {
            // An empty range gives an empty list, not the two bounds.
            if (range.IsEmpty())
            {
                return new List<Pressure>();
            }
            if (range.IsDoubleRange())
            {
                if (config.IsAutoCalculateSegments)
                {
                    // The negative side's share follows the negative part's fraction of the span,
                    // and the +0.1 moves the negative product toward zero before rounding. With
                    // LowerValue -100, a span of 400 and 10 segments the product is -2.4, so after
                    // rounding and Math.Abs the negative side gets 2 and the positive side 8.
                    int negativeSegments = Math.Abs((int)DataConverter.Round(range.LowerValue / range.GetSpan() * segments + 0.1));
                    // Clamped to 1 .. segments - 1 so that, for two or more segments, each side
                    // keeps at least one.
                    if (negativeSegments < 1)
                        negativeSegments = 1;
                    else if (negativeSegments > segments - 1)
                        negativeSegments = segments - 1;
                    int positiveSegments = segments - negativeSegments;
                    if (positiveSegments < 1)
                        positiveSegments = 1;
                    config.NegativeConfig.Segments = negativeSegments;
                    config.PositiveConfig.Segments = positiveSegments;
                }

                List<Pressure> pressures = new List<Pressure>();
                // The negative part is searched as Lower .. 0 with NegativeConfig.
                pressures.AddRange(PressureTestPointsAutomatchEngine.SingleSideAutomatchEngine(
                    new PressureRange(range.Lower, new Pressure(0, range.Unit)),
                    config.NegativeConfig
                    ));
                // The negative list ends with its upper bound 0 and the positive list starts with
                // its lower bound 0, so dropping this last entry keeps zero only once.
                if (pressures.Count > 0)
                    pressures.RemoveAt(pressures.Count - 1);
                pressures.AddRange(PressureTestPointsAutomatchEngine.SingleSideAutomatchEngine(
                    new PressureRange(new Pressure(0, range.Unit), range.Upper),
                    config.PositiveConfig
                    ));

                return pressures;
            }
            else if (range.LowerValue < 0)
            {
                // Otherwise a negative lower bound sends the whole range through NegativeConfig,
                // with the full requested count in auto mode.
                if (config.IsAutoCalculateSegments)
                    (config.NegativeConfig).Segments = segments;
                return PressureTestPointsAutomatchEngine.SingleSideAutomatchEngine(range, config.NegativeConfig);
            }
            else if (range.UpperValue > 0)
            {
                // Otherwise a positive upper bound sends the whole range through PositiveConfig.
                if (config.IsAutoCalculateSegments)
                    (config.PositiveConfig).Segments = segments;
                return PressureTestPointsAutomatchEngine.SingleSideAutomatchEngine(range, config.PositiveConfig);
            }
            // Reached when LowerValue is not negative and UpperValue is not positive; only the two
            // bounds are returned.
            return new List<Pressure>() { range.Lower, range.Upper };
        }
        /// <summary>
        /// 检定点自动搜寻器（单边）。
        /// </summary>
        /// <param name="range">搜寻全量程。</param>
        /// <param name="config">搜寻配置。</param>
        /// <returns>检定点列表。</returns>
        private static List<Pressure> SingleSideAutomatchEngine(PressureRange range, PressureTestPointsAutomatchConfig.SingleSideConfig config)
        {
            // 计算搜寻的压力范围。
            double startingPoint = double.NaN;
            double endPoint = double.NaN;
            // IsAdjustEndPoint picks the source of the bounds: the range itself, rounded further
            // down, or the config's effective range used as given. All arithmetic below is on
            // plain numbers in range.Unit.
            if (config.IsAdjustEndPoint)
            {
                startingPoint = range.LowerValue;
                endPoint = range.UpperValue;
            }
            else
            {
                startingPoint = config.EffectiveRangeLower;
                endPoint = config.EffectiveRangeUpper;
            }

            // 修正真空压力起点。真空压力不足的起始点默认向下一量程延伸。
            if (config.IsAdjustVacuumPressure)
            {
                // A start below -89.9 kPa, compared through Pressure's operators, becomes a whole
                // vacuum value in the range's unit, e.g. -100 for kPa or -1 for bar; units not
                // listed keep their start. A start between 0 and 15 kPa becomes 0 when end / start
                // exceeds Segments: 5 to 100 kPa over 10 segments gives 20 > 10, so the start
                // becomes 0.
                if (new Pressure(startingPoint, range.Unit) < new Pressure(-89.9, PressureUnit.kPa))
                {
                    if (range.Unit == PressureUnit.kPa)
                        startingPoint = -100;
                    else if (range.Unit == PressureUnit.MPa)
                        startingPoint = -0.1;
                    else if (range.Unit == PressureUnit.hPa)
                        startingPoint = -1000;
                    else if (range.Unit == PressureUnit.bar)
                        startingPoint = -1;
                    else if (range.Unit == PressureUnit.mbar)
                        startingPoint = -1000;
                    else if (range.Unit == PressureUnit.psi)
                    {
                        // psi has two choices: a start above -14.5 becomes -14, otherwise -15.
                        if (startingPoint > -14.5)
                            startingPoint = -14;
                        else
                            startingPoint = -15;
                    }
                    else if (range.Unit == PressureUnit.inH2O)
                        startingPoint = -400;
                    else if (range.Unit == PressureUnit.mmHg)
                        startingPoint = -750;
                    else if (range.Unit == PressureUnit.kg_cm2)
                        startingPoint = -1;
                }
                else if (new Pressure(startingPoint, range.Unit) > new Pressure(0, PressureUnit.kPa) &&
                         new Pressure(startingPoint, range.Unit) < new Pressure(15, PressureUnit.kPa))
                {
                    // 对于很小的正压力,其等分区间应至少大于一个档次以上。否则将其修改为0。
                    if (endPoint / startingPoint > config.Segments)
                        startingPoint = 0;
                }
            }
            // startPoint and end keep the bounds before the rounding below; the fill-in of missing
            // points measures from them.
            double startPoint = startingPoint;
            double end = endPoint;

            // 摆正搜寻的压力范围至便于阅读的端点。
            if (config.IsAdjustEndPoint)
            {
                // 修正起点。
                double startPointMantissa = 0;
                int startPointExponent = 0;
                DataConverter.GetScientificNotation(startingPoint, out startPointMantissa, out startPointExponent);

                // The mantissa's fractional part, cut to two places, picks the rounding: under
                // 0.12 it is dropped, over 0.88 the mantissa is rounded to a whole number,
                // otherwise kept to two places. A mantissa of 2.05 at exponent 2 gives 200, 3.95
                // gives 400 and 2.5 stays 250.
                double decimalDifference = Math.Abs(DataConverter.Truncate(startPointMantissa, 2) - DataConverter.Truncate(startPointMantissa, 0));
                if (decimalDifference < 0.12)
                    startingPoint = DataConverter.Truncate(startPointMantissa, 0) * Math.Pow(10, startPointExponent);
                else if (decimalDifference > 0.88)
                    startingPoint = DataConverter.Round(startPointMantissa, 0) * Math.Pow(10, startPointExponent);
                else
                    startingPoint = DataConverter.Round(startPointMantissa, 2) * Math.Pow(10, startPointExponent);

                // 修正终点。

                double endPointMantissa = 0;
                int endPointExponent = 0;
                DataConverter.GetScientificNotation(endPoint, out endPointMantissa, out endPointExponent);

                // Same rounding rule for the end point.
                decimalDifference = Math.Abs(DataConverter.Truncate(endPointMantissa, 2) - DataConverter.Truncate(endPointMantissa, 0));
                if (decimalDifference < 0.12)
                    endPoint = DataConverter.Truncate(endPointMantissa, 0) * Math.Pow(10, endPointExponent);
                else if (decimalDifference > 0.88)
                    endPoint = DataConverter.Round(endPointMantissa, 0) * Math.Pow(10, endPointExponent);
                else
                    endPoint = DataConverter.Round(endPointMantissa, 2) * Math.Pow(10, endPointExponent);
            }

            // 计算步长(分辨率)。
            if (config.IsAutoCalculateResolution)
            {
                double startResolution = double.NaN, endResolution = double.NaN;

                double startingPointMantissa = 0;
                int startingPointExponent = 0;
                DataConverter.GetScientificNotation(startingPoint, out startingPointMantissa, out startingPointExponent);
                // Each bound's step is a tenth of its power of ten, halved when GetDigits reports
                // a non-zero value for the mantissa: at exponent 2 that is 10, or 5 when halved.
                int startPointMantissaDigits = DataConverter.GetDigits(startingPointMantissa);
                if (startPointMantissaDigits == 0)
                    startResolution = Math.Pow(10, startingPointExponent - 1);
                else
                    startResolution = Math.Pow(10, startingPointExponent - 1) * 0.5;

                double endPointMantissa = 0;
                int endPointExponent = 0;
                DataConverter.GetScientificNotation(endPoint, out endPointMantissa, out endPointExponent);
                startPointMantissaDigits = DataConverter.GetDigits(endPointMantissa);
                if (startPointMantissaDigits == 0)
                    endResolution = Math.Pow(10, endPointExponent - 1);
                else
                    endResolution = Math.Pow(10, endPointExponent - 1) * 0.5;

                // Bounds of the same sign take the finer step; otherwise a negative start uses the
                // start's step and any other case the end's, so 0 to 250 uses the step worked out
                // for 250.
                if (startingPoint * endPoint > 0)
                    config.Resolution = Math.Min(startResolution, endResolution);
                else if (startingPoint < 0)
                    config.Resolution = startResolution;
                else
                    config.Resolution = endResolution;
            }

            // The step is the span per segment snapped to a multiple of Resolution, and at least
            // one Resolution. For 0 to 100 with 7 segments and resolution 10, 100 / 7 / 10 = 1.43
            // rounds to 1, so the step is 10.
            double forthRange = Math.Abs(DataConverter.Round((endPoint - startingPoint) / config.Segments / config.Resolution) * config.Resolution);
            if (forthRange < config.Resolution)
            {
                forthRange = config.Resolution;
            }

            // Counts the whole steps left after Segments - 1 steps: in that example (100 - 60 - 0)
            // / 10 = 4, so the grid gets 4 extra points that are trimmed later.
            int balancePointsNumber = (int)DataConverter.Truncate((endPoint - forthRange * (config.Segments - 1) - startingPoint) / forthRange, 0);
            List<Pressure> addedPoints = new List<Pressure>();

            // The list always starts with range.Lower and ends with range.Upper; grid points
            // between them are kept only when strictly inside the range.
            addedPoints.Add(range.Lower);

            if (range.LowerValue < 0)
            {
                // 拼接负压段压力点。
                List<Pressure> negativePressurePoints = new List<Pressure>();
                // Negative side: the grid counts down from endPoint, and because range_i falls,
                // the values come out ascending, the most negative first.
                for (int range_i = config.Segments + balancePointsNumber - 2; range_i > 0; range_i--)
                {
                    Pressure pressurePoint = new Pressure(endPoint - forthRange * range_i, range.Unit);
                    if (pressurePoint > range.Lower && pressurePoint < range.Upper)
                        negativePressurePoints.Add(pressurePoint);
                }
                // Surplus over the Segments - 1 interior points wanted; a negative value means
                // points are missing.
                int suPointsCount = negativePressurePoints.Count - config.Segments + 1;
                // 删除多余的点。
                if (config.IsDeleteSuperfluousPoints)
                {
                    // Removals alternate: even turns take from the end of the list nearest
                    // endPoint, odd turns from its front. Both guards act only while at least two
                    // points remain.
                    for (int i = 0; i < suPointsCount; i++)
                    {
                        if (i % 2 == 0)
                        {
                            // 从负压段起点开始,跳着删多余的点。
                            if (negativePressurePoints.Count - 1 - i / 2 > 0)
                                negativePressurePoints.RemoveAt(negativePressurePoints.Count - 1 - i / 2);
                        }
                        else
                        {
                            // 如果多余的点在边界两侧(负压起点在这边)。
                            if (i / 2 < negativePressurePoints.Count - 1)
                                negativePressurePoints.RemoveAt(i / 2);
                        }
                    }
                }
                if (config.IsAddAbsentPoints)
                {
                    // 补全不足的点。
                    if (suPointsCount < 0 && negativePressurePoints.Count > 0)
                    {
                        suPointsCount = -suPointsCount;
                        // Missing points are spaced between startPoint (before rounding) and the
                        // first grid point, snapped to Resolution and rounded to the larger digit
                        // count of the two values. They are added right after range.Lower, so they
                        // come ahead of the grid.
                        double addedPointValueInterval = DataConverter.Round(Math.Abs(DataConverter.Round((startPoint - negativePressurePoints[0].Value) / (suPointsCount + 1) / config.Resolution) * config.Resolution),
                            Math.Max(DataConverter.GetDigits(startingPoint), DataConverter.GetDigits(negativePressurePoints[0].Value)));
                        if (addedPointValueInterval > 0)
                        {
                            for (int i = suPointsCount; i > 0; i--)
                            {
                                Pressure pressurePoint = new Pressure(
                                    negativePressurePoints[0].Value - addedPointValueInterval * i,
                                    range.Unit
                                    );
                                if (pressurePoint > range.Lower && pressurePoint < range.Upper)
                                    addedPoints.Add(pressurePoint);
                            }
                        }
                    }
                }

                addedPoints.AddRange(negativePressurePoints);
            }
            else
            {
                // 拼接正压段压力点。
                List<Pressure> positivePressurePoints = new List<Pressure>();
                // Positive side: the grid counts up from startingPoint. With 0 to 100, step 10, 7
                // segments and 4 extra, range_i runs 1 to 9 and gives 10 .. 90.
                for (int range_i = 1; range_i < config.Segments + balancePointsNumber - 1; range_i++)
                {
                    Pressure pressurePoint = new Pressure(startingPoint + forthRange * range_i, range.Unit);
                    if (pressurePoint > range.Lower && pressurePoint < range.Upper)
                        positivePressurePoints.Add(pressurePoint);
                }
                int suPointsCount = positivePressurePoints.Count - config.Segments + 1;
                // 删除多余的点。
                if (config.IsDeleteSuperfluousPoints)
                {
                    // Even turns remove from the front nearest zero, odd turns from the end. In
                    // that example the surplus 9 - 7 + 1 = 3 removes 10, 90 and then 30, leaving
                    // 20, 40, 50, 60, 70, 80.
                    for (int i = 0; i < suPointsCount; i++)
                    {
                        if (i % 2 == 0)
                        {
                            // 零点两侧(正压段起点在这边)。
                            if (i / 2 < positivePressurePoints.Count - 1)
                                positivePressurePoints.RemoveAt(i / 2);
                        }
                        else
                        {
                            // 从正压的终点开始,跳着删多余的点。
                            if (positivePressurePoints.Count - 1 - i / 2 > 0)
                                positivePressurePoints.RemoveAt(positivePressurePoints.Count - 1 - i / 2);
                        }
                    }
                }
                if (config.IsAddAbsentPoints)
                {
                    // 补充不足的点。
                    if (suPointsCount < 0 && positivePressurePoints.Count > 0)
                    {
                        suPointsCount = -suPointsCount;
                        // Missing points continue past the last grid point toward end (before
                        // rounding). The remaining distance is split into one more part than the
                        // count and snapped to Resolution: last point 80, end 100, one missing
                        // point and resolution 10 give 90.
                        double interval = DataConverter.Round(Math.Abs(DataConverter.Round((end - positivePressurePoints[positivePressurePoints.Count - 1].Value) / (suPointsCount + 1) / config.Resolution) * config.Resolution),
                            Math.Max(DataConverter.GetDigits(endPoint), DataConverter.GetDigits(positivePressurePoints[positivePressurePoints.Count - 1].Value)));
                        if (interval > 0)
                        {
                            double lastGridValue = positivePressurePoints[positivePressurePoints.Count - 1].Value;
                            for (int i = 1; i <= suPointsCount; i++)
                            {
                                Pressure pressurePoint = new Pressure(
                                    lastGridValue + interval * i,
                                    range.Unit
                                    );
                                if (pressurePoint > range.Lower && pressurePoint < range.Upper)
                                    positivePressurePoints.Add(pressurePoint);
                            }
                        }
                    }
                }

                addedPoints.AddRange(positivePressurePoints);
            }

            addedPoints.Add(range.Upper);

            return addedPoints;
        }

        /// <summary>
        /// 按照压力稳定性概要检查评分算法评价压力检定点。
        /// </summary>
        /// <param name="points">压力检定点。</param>
        /// <returns>压力检定点的得分。</returns>
        public static double Evaluate(List<Pressure> points)
        {
            // Fewer than three points leave no interior point to rate, so the score is 0.
            if (points.Count < 3)
                return 0;
            // Opposite signs at the second and second-to-last points mean interior points lie on
            // both sides of zero.
            if (points[1].Value * points[points.Count - 2].Value < 0)
            {
                // 列出两个列表,分正负压力,分别评分后取最小值。
                List<Pressure> negativePoints = new List<Pressure>();
                List<Pressure> positivePoints = new List<Pressure>();
                // Zero goes to neither list; each side then gets 0 as its inner bound, so both are
                // rated as one-sided runs ending at zero.
                for (int i = 0; i < points.Count; i++)
                {
                    if (points[i].Value < 0)
                        negativePoints.Add(points[i]);
                    else if (points[i].Value > 0)
                        positivePoints.Add(points[i]);
                }

                if (negativePoints.Count > 0 && Math.Abs(negativePoints[negativePoints.Count - 1].Value) > 0.000001)
                    negativePoints.Add(new Pressure(0, negativePoints[negativePoints.Count - 1].Unit));
                if (positivePoints.Count > 0 && Math.Abs(positivePoints[0].Value) > 0.000001)
                    positivePoints.Insert(0, new Pressure(0, positivePoints[0].Unit));

                double ratio = 1;
                // Halved when the bounds lie within ±105 kPa, mirror each other (first + last near
                // 0) and the sides hold different numbers of points; the weaker side sets the
                // score.
                if (points[0] > new Pressure(-105, PressureUnit.kPa) &&
                    points[points.Count - 1] < new Pressure(105, PressureUnit.kPa) &&
                    Math.Abs(points[0].Value + points[points.Count - 1].Value) < 0.000001 &&
                    negativePoints.Count != positivePoints.Count)
                    ratio = 0.5;//正负压不均匀的扣分。

                return Math.Min(
                    PressureTestPointsAutomatchEngine.SingleSideEvaluate(negativePoints),
                    PressureTestPointsAutomatchEngine.SingleSideEvaluate(positivePoints)
                    ) * ratio;
            }

            List<Pressure> newPoints = new List<Pressure>();
            double newRatio = 1;//正负压不均匀的扣分。
            // Bounds on one side of zero (or at zero) and the interior on one side: rated as they
            // stand.
            if (points[0].Value * points[points.Count - 1].Value >= 0 && points[1].Value * points[points.Count - 2].Value > 0)
            {
                return PressureTestPointsAutomatchEngine.SingleSideEvaluate(points) * newRatio;
            }
            else if (points[2].Value < 0)
            {
                // Index 2 negative while the tests above failed: the last point is dropped before
                // rating, so -100, -50, -20, 0, 10 is rated as -100 .. 0.
                for (int i = 0; i < points.Count - 1; i++)
                    newPoints.Add(points[i]);
                // Mirrored bounds within ±105 kPa halve the score here too.
                if (points[0] > new Pressure(-105, PressureUnit.kPa) &&
                    points[points.Count - 1] < new Pressure(105, PressureUnit.kPa) &&
                    Math.Abs(points[0].Value + points[points.Count - 1].Value) < 0.000001)
                    newRatio = 0.5;
                return PressureTestPointsAutomatchEngine.SingleSideEvaluate(newPoints) * newRatio;
            }
            else if (points[points.Count - 2].Value > 0)
            {
                // The mirror case: the first point is dropped.
                for (int i = 1; i < points.Count; i++)
                    newPoints.Add(points[i]);
                if (points[0] > new Pressure(-105, PressureUnit.kPa) &&
                    points[points.Count - 1] < new Pressure(105, PressureUnit.kPa) &&
                    Math.Abs(points[0].Value + points[points.Count - 1].Value) < 0.000001)
                    newRatio = 0.5;
                return PressureTestPointsAutomatchEngine.SingleSideEvaluate(newPoints) * newRatio;
            }
            else
            {
                // Any other layout scores a fixed 7; -100, 0, 100 kPa ends here because points[1]
                // is 0.
                return 7;
            }
        }

        /// <summary>
        /// 按照压力稳定性概要检查评分算法评价压力单端(全正压或者全负压)检定点。
        /// </summary>
        /// <param name="points">压力检定点。</param>
        /// <returns>压力检定点的得分。</returns>
        private static double SingleSideEvaluate(List<Pressure> points)
        {
            if (points == null || points.Count < 2)
                return 0;

            // Largest power of ten among the non-zero points, so that each point can be scaled
            // against it; zero points are skipped.
            int maxExponent = int.MinValue;
            for (int i = 0; i < points.Count; i++)
            {
                if (Math.Abs(points[i].Value) > 0.000001)
                {
                    double mantissa = 0;
                    int exponent = 0;
                    DataConverter.GetScientificNotation(points[i].Value, out mantissa, out exponent);
                    if (maxExponent < exponent)
                        maxExponent = exponent;
                }
            }

            double score = 0;
            int scoreItems = 0;
            List<double> spans = new List<double>();
            double sumSpans = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (i > 0 && i < points.Count - 1)
                {
                    double mantissa = 0;
                    int exponent = 0;
                    DataConverter.GetScientificNotation(points[i].Value, out mantissa, out exponent);
                    // Scales each interior point so that the largest power of ten becomes
                    // hundreds: in a run up to 1000 (maxExponent 3), 250 with mantissa 2.5 and
                    // exponent 2 becomes 25.
                    double resolution = mantissa * Math.Pow(10, 2 + exponent - maxExponent);
                    // Only whole results earn points: multiples of 100 score 10, then 50 gives 5,
                    // 25 gives 4, 10 gives 2, 5 gives 1, anything else 0.
                    if (Math.Abs(resolution - DataConverter.Round(resolution)) < 0.000001)
                    {
                        int res = (int)DataConverter.Round(resolution);
                        if (res % 100 == 0)
                            score += 10;
                        else if (res % 50 == 0)
                            score += 5;
                        else if (res % 25 == 0)
                            score += 4;
                        else if (res % 10 == 0)
                            score += 2;
                        else if (res % 5 == 0)
                            score += 1;
                        else
                            score += 0;
                    }
                    else
                    {
                        score += 0;
                    }

                    // scoreItems counts interior points only, so the result uses their mean score.
                    scoreItems++;
                }
                // Distinct gaps between neighbours are collected, two gaps counting as one within
                // 1e-6. The first gap is recorded at i = 0, and i = 1 finds it already present.
                if (i > 0)
                {
                    double span = points[i].Value - points[i - 1].Value;
                    bool isNew = true;
                    for (int j = 0; j < spans.Count; j++)
                    {
                        if (Math.Abs(spans[j] - span) < 0.000001)
                        {
                            isNew = false;
                            break;
                        }
                    }
                    if (isNew)
                    {
                        spans.Add(span);
                        sumSpans += span;
                    }
                }
                else
                {
                    double span = points[1].Value - points[0].Value;
                    spans.Add(span);
                    sumSpans += span;
                }
            }

            double variation = 1;//不变异系数。
            double balance = 1;//均衡系数。
            if (spans.Count > 0)
            {
                // Each extra distinct gap costs 10%: gaps 20, 20, 10, 10 have two distinct values,
                // giving 0.9.
                variation = Math.Pow(0.9, spans.Count - 1);
                // The average is over distinct gaps, not over all gaps.
                double averageSpan = sumSpans / spans.Count;
                // wholeSpan compares that average with the whole run. From 0.1 to 0.3 balance
                // stays 1; below 0.1 it is 0.9 + wholeSpan (0.05 gives 0.95); above 0.3 it is 1.3
                // - wholeSpan.
                double wholeSpan = Math.Abs(averageSpan / Math.Abs(points[points.Count - 1].Value - points[0].Value));
                //wholeSpan的范围应当在0.08至0.3之间。
                if (wholeSpan < 0.1)
                    balance = 0.9 + wholeSpan;
                else if (wholeSpan > 0.3)
                    balance = 1.3 - wholeSpan;
            }

            // For 0, 25, 50, 75, 100 the interior scores 4, 5, 4 average 4.33. The single distinct
            // gap of 25 keeps variation 1, and wholeSpan 0.25 keeps balance 1, so the score is
            // about 4.33.
            return score / scoreItems * variation * balance;
        }
    }
}
