/*
 * Handles zoom selections on a triggered chart, whose x axis can be shown relative to the trigger.
 * Pixel-to-time mapping and validation follow the continuous case, but
 * m_MiddleData.m_bShowTrigZero changes them. With it set, the preview accepts negative times, and
 * LocalZoom shifts both times by the trigger delay before checking and storing them. m_MiddleData
 * must be assigned before either method reaches its m_bShowTrigZero test, since both dereference
 * it.
 */
namespace Display
{
    using Algorithm;
    using System;
    using System.Runtime.CompilerServices;
    using ViewControl;

    public class ProcessZoom_Trig : ProcessZoom
    {
        /// <summary>
        /// Supplies m_bShowTrigZero; nothing in this class assigns it.
        /// </summary>
        public MiddleData m_MiddleData;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProcessZoom_Trig()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ChatMaxMinEventArgs GetXZoomMinMax(int nBeginPos, int nEndPos)
        {
            if (nBeginPos > nEndPos)
            {
                int temp = nBeginPos;
                nBeginPos = nEndPos;
                nEndPos = temp;
            }
            double time = 0.0;
            bool valueFromPels = this.m_CalXPels.GetXValueFromPels(nBeginPos, out time);
            double v = 0.0;
            bool endValueFromPels = this.m_CalXPels.GetXValueFromPels(nEndPos, out v);
            if (Math.Abs((double) (v - time)) < 1E-10)
            {
                return null;
            }
            if (v < time)
            {
                return null;
            }
            // With m_bShowTrigZero set, times below zero pass this check, so the preview may start
            // or end left of the zero point.
            if (!this.m_MiddleData.m_bShowTrigZero && ((v < 0.0) || (time < 0.0)))
            {
                return null;
            }
            if (!valueFromPels || !endValueFromPels)
            {
                return null;
            }
            PreviewInfo previewInfo = new PreviewInfo();
            previewInfo.InstantIndex = this.m_OriginDataCondition.m_Position.BlockIndex;
            previewInfo.StartTime = time;
            previewInfo.EndTime = v;
            previewInfo.StartTime = time;
            return new ChatMaxMinEventArgs(previewInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LocalZoom(int nBeginPos, int nEndPos)
        {
            double beginTime = 0.0;
            bool beginValid = this.m_CalXPels.GetXValueFromPels(nBeginPos, out beginTime);
            double endTime = 0.0;
            bool endValid = this.m_CalXPels.GetXValueFromPels(nEndPos, out endTime);
            if (this.m_MiddleData.m_bShowTrigZero)
            {
                // Converts the delay from samples to seconds. For example, a delay count of 500 at
                // 1000 Hz adds 0.5 s, so a displayed span of -0.2 to 0.3 s is stored as 0.3 to 0.8
                // s.
                double screenX = this.m_OriginDataCondition.m_Position.GetDelayCount() / this.m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
                endTime += screenX;
                beginTime += screenX;
            }
            if (Math.Abs((double) (endTime - beginTime)) < 1E-10)
            {
                return false;
            }
            if (endTime < beginTime)
            {
                return false;
            }
            if (endTime < 0.0)
            {
                return false;
            }
            // The offset is already applied, so with m_bShowTrigZero set a displayed negative time
            // passes when the delay lifts it to zero or above.
            if (beginTime < 0.0)
            {
                return false;
            }
            if (!beginValid || !endValid)
            {
                return false;
            }
            this.m_OriginDataCondition.m_Position.ScreenStartTime = beginTime;
            if (this.m_OriginDataCondition.m_Position.ScreenStartTime < 0.0)
            {
                this.m_OriginDataCondition.m_Position.ScreenStartTime = 0.0;
            }
            this.m_OriginDataCondition.m_Position.ScreenTime = Math.Abs((double) (endTime - beginTime));
            if (this.m_OriginDataCondition.m_Position.ScreenTime <= 0.0)
            {
                this.m_OriginDataCondition.m_Position.ScreenTime = 0.1;
            }
            return true;
        }
    }
}
