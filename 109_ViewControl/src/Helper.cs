/*
 * Converts raw channel readings into stress and result values for each trial type. Section
 * dimensions are scaled by 10^-3, and for Press, Pull and Bend trials the result is scaled by
 * 10^-6. BSB and Elas trials skip those scalings.
 */
using System;

namespace ViewControl
{
    public class Helper
    {
        /// <summary>
        /// Picks a formula by trial type, then by section shape. Shapes not handled leave the
        /// result at 0.
        /// </summary>
        public float CalStress(TrialInfo trial, float firstChannelData)
        {
            double convertRatio = Math.Pow(10, -3);
            float toMPa = (float)Math.Pow(10, -6);
            double resultSStress = 0, denominator = 0;
            TrialType trialType = trial.TrialType;
            SectionTypes sectionTypes;
            switch (trialType)
            {
                case TrialType.Press:
                case TrialType.Pull:
                    sectionTypes = trial.SectionType;
                    switch (sectionTypes)
                    {
                        case SectionTypes.Rectangle:
                            // For example, with width 10, length 20 and data 1000, the area is
                            // 0.01 × 0.02 = 0.0002. 1000 / 0.0002 = 5,000,000, which the later
                            // ×10^-6 turns into 5.
                            resultSStress = firstChannelData / (trial.Width * convertRatio * trial.Length * convertRatio);
                            break;
                        case SectionTypes.Circle:
                            resultSStress = 4 * firstChannelData / (Math.PI * Math.Pow(trial.Diameter * convertRatio, 2));
                            break;
                        default:
                            break;
                    }
                    // The value is cast to float before the multiply, so the scaling happens in
                    // float precision.
                    resultSStress = (float)resultSStress * toMPa;
                    break;
                case TrialType.BSB:
                    // BSB data is returned unchanged, with neither scale factor applied.
                    resultSStress = firstChannelData;
                    break;
                case TrialType.Bend:
                    // Reading × span × 10^-3 is the numerator that every bending formula below
                    // divides.
                    denominator = firstChannelData * trial.SpanValue * convertRatio;
                    sectionTypes = trial.SectionType;
                    switch (sectionTypes)
                    {
                        case SectionTypes.Rectangle:
                            // 6·M / (b·h²).
                            resultSStress = 6 * denominator / (trial.Width * convertRatio * Math.Pow(trial.Length * convertRatio, 2));
                            break;
                        case SectionTypes.Circle:
                            resultSStress = 32 * denominator / (Math.PI * Math.Pow(trial.Diameter * convertRatio, 3));
                            break;
                        case SectionTypes.HollowRectangle:
                            // The hollow section subtracts the inner width × inner length³ from
                            // the outer term. It then multiplies by the outer length, giving 6·M·h
                            // / (b·h³ − b'·h'³).
                            resultSStress = 6 * denominator * trial.Length * convertRatio / (trial.Width * convertRatio * Math.Pow(trial.Length * convertRatio, 3) - trial.HollowWidth * convertRatio * Math.Pow(trial.HollowLength * convertRatio, 3));
                            break;
                        case SectionTypes.HollowCircle:
                            // The hole takes (d/D)^4 off the solid bar's section modulus.
                            resultSStress = 32 * denominator / (Math.PI * Math.Pow(trial.Diameter * convertRatio, 3) * (1 - Math.Pow(trial.HollowDiameter / trial.Diameter, 4)));
                            break;
                        default:
                            break;
                    }
                    resultSStress = (float)resultSStress * toMPa;
                    break;
                case TrialType.Elas:
                    // SectionalArea is used unscaled here, unlike the other dimensions.
                    resultSStress = firstChannelData / trial.SectionalArea;
                    break;
                default:
                    break;
            }
            return (float)resultSStress;
        }

        public float CalResultValue(TrialInfo trial, float channel1Value, float channel2Value)
        {
            double resultSStress = 0;
            double toMPa = Math.Pow(10, -6);
            TrialType trialType = trial.TrialType;
            switch (trialType)
            {
                case TrialType.Press:
                    resultSStress = channel1Value;
                    break;
                case TrialType.Pull:
                    resultSStress = channel1Value;
                    break;
                case TrialType.BSB:
                    // A zero channel2 gives infinity or NaN from float division rather than an
                    // exception.
                    resultSStress = Math.Abs(channel1Value / channel2Value);
                    break;
                case TrialType.Elas:
                    // The two 10^-6 factors and the 10^-9 factor net to ×1000. With channel1 100,
                    // area 50 and channel2 0.002, the result is 100 / (50 × 0.002) × 1000 =
                    // 1,000,000.
                    resultSStress = channel1Value / (trial.SectionalArea * toMPa * channel2Value * toMPa);
                    resultSStress *= Math.Pow(10, -9);
                    break;
                case TrialType.Bend:
                    resultSStress = channel1Value;
                    break;
                default:
                    break;
            }
            return (float)resultSStress;
        }
    }
}
