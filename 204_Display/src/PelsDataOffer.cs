/*
 * Gathers optional chart pixel calculators in one place and runs them in fixed sequences. Every
 * slot starts null, and the calculating methods skip any slot left unassigned, so setting a field
 * is what turns a feature on. NeedAheadtCalInfo runs pickup precision and the scale and value
 * passes, CalBaseLineAndRadio computes ratios and base lines, and CalPelsData runs the full
 * drawing pass. The CalSamplePelsData overloads forward sample arrays to the line calculator and
 * give null output when it is absent. ReceiveOperate offers a command to the cursor calculator
 * first, then to the note-mark calculator.
 */
namespace Display
{
    using Algorithm;
    using System.Drawing;

    public class PelsDataOffer
    {
        public CalBaseLine m_CalXBaseLine;
        /// <summary>
        /// Kept for callers: GetCalYPels returns the Y one, and no method in this class calls into
        /// either.
        /// </summary>
        public CalXPels m_CalXPels;
        public CalBaseLine m_CalYBaseLine;
        public CalYPels m_CalYPels;
        public CalPeakListPels m_CalPeakListPels;
        public CalLinePels m_CalLinePels;
        public CalCursorPels m_CalCursorPels;
        public CalEventMarkPels m_CalEventMarkPels;
        public CalNoteMarkPels m_CalNoteMarkPels;
        public CalYellowLinePels m_CalYellowLinePels;
        public CalFzListPels m_CalFzListPels;
        public CalValleyListPels m_CalValleyListPels;
        public CalRatioX m_CalRatioX;
        public CalRatioY m_CalRatioY;
        public CalZoomInOutPels m_CalZoomInOutPels;
        public CalZoomResetPels m_CalZoomResetPels;
        public PickupPrec m_PickupPrec;
        public CalCoordScalePels m_CalCoordScalePels;
        public CalGridPels m_CalGridPels;
        public CalCoordValuePels m_CalCoordValuePels;
        public CalUnitPels m_CalUnitPels;
        public CalLineMoveBtnPels m_CalLineMovePels;
        public CalCursorValue m_CalCursorValue;
        public CalLegendPels m_CalLegendPels;
        public CalFitPels m_CalFitPels;
        public CalStatPels m_CalStatPels;
        public CalGuideLinePels m_CalGuideLinePels;

        /// <summary>
        /// Ratios are computed before base lines, X before Y in each pair; each of the four steps
        /// runs only if its calculator is assigned.
        /// </summary>
        public void CalBaseLineAndRadio()
        {
            if (this.m_CalRatioX != null)
            {
                this.m_CalRatioX.GetRatioX();
            }
            if (this.m_CalRatioY != null)
            {
                this.m_CalRatioY.GetRatioY();
            }
            if (this.m_CalXBaseLine != null)
            {
                this.m_CalXBaseLine.GetBaseLine();
            }
            if (this.m_CalYBaseLine != null)
            {
                this.m_CalYBaseLine.GetBaseLine();
            }
        }

        /// <summary>
        /// Recomputes cursor values alone, without the rest of the pixel pass; CalPelsData also
        /// runs this step.
        /// </summary>
        public void CalculateCursorValue()
        {
            if (this.m_CalCursorValue != null)
            {
                this.m_CalCursorValue.GetValue();
            }
        }

        /// <summary>
        /// Runs the full pass in a fixed order: scale, grid, guide lines, axis values, units and
        /// move buttons, then the curve, peaks, Fz list, yellow line, event and note marks, cursor
        /// values, legend, zoom, reset, fit and stat controls, and valleys last.
        /// </summary>
        public void CalPelsData()
        {
            // CalScalePels and CalValuePels also run in NeedAheadtCalInfo; here they are redone as
            // part of the full pass.
            if (this.m_CalCoordScalePels != null)
            {
                this.m_CalCoordScalePels.CalScalePels();
            }
            if (this.m_CalGridPels != null)
            {
                this.m_CalGridPels.CalPels();
            }
            if (this.m_CalGuideLinePels != null)
            {
                this.m_CalGuideLinePels.CalGuideLinePelsData();
            }
            if (this.m_CalCoordValuePels != null)
            {
                this.m_CalCoordValuePels.CalValuePels();
            }
            if (this.m_CalUnitPels != null)
            {
                this.m_CalUnitPels.CalPels();
            }
            if (this.m_CalLineMovePels != null)
            {
                this.m_CalLineMovePels.CalLineMovePels();
            }
            if (this.m_CalLinePels != null)
            {
                this.m_CalLinePels.CalLinePelsData();
            }
            if (this.m_CalPeakListPels != null)
            {
                this.m_CalPeakListPels.CalPeakPels();
            }
            if (this.m_CalFzListPels != null)
            {
                this.m_CalFzListPels.CalFzPels();
            }
            if (this.m_CalYellowLinePels != null)
            {
                this.m_CalYellowLinePels.CalLinePels();
            }
            if (this.m_CalEventMarkPels != null)
            {
                this.m_CalEventMarkPels.CalEventPelsData();
            }
            if (this.m_CalNoteMarkPels != null)
            {
                this.m_CalNoteMarkPels.CalNotePelsInfo();
            }
            if (this.m_CalCursorValue != null)
            {
                this.m_CalCursorValue.GetValue();
            }
            if (this.m_CalLegendPels != null)
            {
                this.m_CalLegendPels.CalLegendPelsData();
            }
            if (this.m_CalZoomInOutPels != null)
            {
                this.m_CalZoomInOutPels.CalZoomInOutPelsData();
            }
            if (this.m_CalZoomResetPels != null)
            {
                this.m_CalZoomResetPels.CalZoomResetPelsData();
            }
            if (this.m_CalFitPels != null)
            {
                this.m_CalFitPels.CalFitPelsData();
            }
            if (this.m_CalStatPels != null)
            {
                this.m_CalStatPels.CalStatPelsData();
            }
            if (this.m_CalValleyListPels != null)
            {
                this.m_CalValleyListPels.CalValleyPels();
            }
        }

        /// <summary>
        /// Converts sample arrays from nStartPos into screen points through the line calculator;
        /// with no line calculator, aSamplePels is null and the result is false, so check the
        /// return before using the points.
        /// </summary>
        public bool CalSamplePelsData(int nStartPos, float[] aXData, float[] aYData, out Point[] aSamplePels)
        {
            if (this.m_CalLinePels != null)
            {
                return this.m_CalLinePels.CalSamplePelsData(nStartPos, aXData, aYData, out aSamplePels);
            }
            aSamplePels = null;
            return false;
        }

        /// <summary>
        /// Same forwarding as the float overload but with double-precision Y values; false and null
        /// when no line calculator is set.
        /// </summary>
        public bool CalSamplePelsData(int nStartPos, float[] aXData, double[] aYData, out Point[] aSamplePels)
        {
            if (this.m_CalLinePels != null)
            {
                return this.m_CalLinePels.CalSamplePelsData(nStartPos, aXData, aYData, out aSamplePels);
            }
            aSamplePels = null;
            return false;
        }

        /// <summary>
        /// Forwards X, Y, Z and time arrays with no return value, so when no line calculator is set
        /// the only sign is a null aSamplePels.
        /// </summary>
        public void CalSamplePelsData(int nStartPos, float[] aXData, float[] aYData, float[] aZData, float[] aTimeData, out Point[] aSamplePels)
        {
            if (this.m_CalLinePels != null)
            {
                this.m_CalLinePels.CalSamplePelsData(nStartPos, aXData, aYData, aZData, aTimeData, out aSamplePels);
            }
            else
            {
                aSamplePels = null;
            }
        }

        /// <summary>
        /// Uses the line calculator's direction method on JUMPDATA records and yields float points;
        /// aSamplePels is null when no line calculator is set.
        /// </summary>
        public void CalSamplePelsData(int nStartPos, JUMPDATA[] aData, out PointF[] aSamplePels)
        {
            if (this.m_CalLinePels != null)
            {
                this.m_CalLinePels.CalDirectionSamplePelsData(nStartPos, aData, out aSamplePels);
            }
            else
            {
                aSamplePels = null;
            }
        }

        /// <summary>
        /// Returns the stored Y calculator as is, which may be null; unlike the other members it
        /// does no null check.
        /// </summary>
        public CalYPels GetCalYPels()
        {
            return this.m_CalYPels;
        }

        /// <summary>
        /// Runs pickup precision, then the scale and value passes, a shorter sequence than
        /// CalPelsData; each step is skipped when its calculator is null.
        /// </summary>
        public void NeedAheadtCalInfo()
        {
            if (this.m_PickupPrec != null)
            {
                this.m_PickupPrec.Pickup();
            }
            if (this.m_CalCoordScalePels != null)
            {
                this.m_CalCoordScalePels.CalScalePels();
            }
            if (this.m_CalCoordValuePels != null)
            {
                this.m_CalCoordValuePels.CalValuePels();
            }
        }

        /// <summary>
        /// All slots start null; calculators are attached by setting the public fields after
        /// construction, and an unassigned one only disables its step.
        /// </summary>
        public PelsDataOffer()
        {
            this.m_CalXPels = null;
            this.m_CalYPels = null;
            this.m_CalPeakListPels = null;
            this.m_CalLinePels = null;
            this.m_CalCursorPels = null;
            this.m_CalEventMarkPels = null;
            this.m_CalNoteMarkPels = null;
            this.m_CalYellowLinePels = null;
            this.m_CalFzListPels = null;
            this.m_CalValleyListPels = null;
            this.m_CalRatioY = null;
            this.m_CalRatioX = null;
            this.m_CalXBaseLine = null;
            this.m_CalYBaseLine = null;
            this.m_CalZoomInOutPels = null;
            this.m_CalZoomResetPels = null;
            this.m_PickupPrec = null;
            this.m_CalCoordScalePels = null;
            this.m_CalGridPels = null;
            this.m_CalCoordValuePels = null;
            this.m_CalUnitPels = null;
            this.m_CalLineMovePels = null;
            this.m_CalCursorValue = null;
            this.m_CalLegendPels = null;
            this.m_CalFitPels = null;
            this.m_CalStatPels = null;
            this.m_CalGuideLinePels = null;
        }

        /// <summary>
        /// Recomputes only the yellow line; CalPelsData runs the same step in its full pass.
        /// </summary>
        public void CalYellowLinePels()
        {
            if (this.m_CalYellowLinePels != null)
            {
                this.m_CalYellowLinePels.CalLinePels();
            }
        }

        /// <summary>
        /// Cursor pels are computed only here; CalPelsData does not include m_CalCursorPels.
        /// </summary>
        public void CalCursorPels()
        {
            if (this.m_CalCursorPels != null)
            {
                this.m_CalCursorPels.CalCursorPelsData();
            }
        }

        /// <summary>
        /// The note-mark calculator sees cmd only if the cursor calculator is missing or returns
        /// false, so a command is never handled by both; the result is true when either one took
        /// it.
        /// </summary>
        public bool ReceiveOperate(Command cmd)
        {
            bool flag;
            if (this.m_CalCursorPels != null)
            {
                flag = this.m_CalCursorPels.ReceiveOperate(cmd);
            }
            else
            {
                flag = false;
            }
            if (!flag && (this.m_CalNoteMarkPels != null))
            {
                flag = this.m_CalNoteMarkPels.ReceiveOperate(cmd);
            }
            return flag;
        }
    }
}
