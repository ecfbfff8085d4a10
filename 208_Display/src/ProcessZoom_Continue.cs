/*
 * Turns a pixel span selected on a continuous chart into times, either as a preview range
 * (GetXZoomMinMax) or as the new visible window (LocalZoom). Both map each pixel through
 * m_CalXPels.GetXValueFromPels. Both reject the span if either mapping fails, the width is under
 * 1E-10, the end precedes the start, or a time is negative. Only LocalZoom writes ScreenStartTime
 * and ScreenTime into the shared m_OriginDataCondition.m_Position.
 */
namespace Display
{
    using Algorithm;
    using System;
    using System.Runtime.CompilerServices;
    using ViewControl;

    public class ProcessZoom_Continue : ProcessZoom
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProcessZoom_Continue()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ChatMaxMinEventArgs GetXZoomMinMax(int nBeginPos, int nEndPos)
        {
            // Sorting the pixels lets a right-to-left drag give the same range as a left-to-right
            // one; LocalZoom does not sort, so a reversed span there returns false.
            if (nBeginPos > nEndPos)
            {
                int temp = nBeginPos;
                nBeginPos = nEndPos;
                nEndPos = temp;
            }
            double time = 0.0;
            bool beginValid = this.m_CalXPels.GetXValueFromPels(nBeginPos, out time);
            double v = 0.0;
            bool endValid = this.m_CalXPels.GetXValueFromPels(nEndPos, out v);
            // A width under 1E-10 counts as empty, for example when both ends fall on the same
            // pixel.
            if ((Math.Abs((double) (v - time)) < 1E-10) || (v < time))
            {
                return null;
            }
            if (v < 0.0)
            {
                return null;
            }
            if (time < 0.0)
            {
                return null;
            }
            if (!beginValid || !endValid)
            {
                return null;
            }
            // The preview is tagged with the position's current BlockIndex alongside the start and
            // end times.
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
            bool xValueFromPels = this.m_CalXPels.GetXValueFromPels(nBeginPos, out beginTime);
            double endTime = 0.0;
            bool endValid = this.m_CalXPels.GetXValueFromPels(nEndPos, out endTime);
            if ((Math.Abs((double) (endTime - beginTime)) < 1E-10) || (endTime < beginTime) || (endTime < 0.0) || (beginTime < 0.0))
            {
                return false;
            }
            if (!xValueFromPels || !endValid)
            {
                return false;
            }
            this.m_OriginDataCondition.m_Position.ScreenStartTime = beginTime;
            if (this.m_OriginDataCondition.m_Position.ScreenStartTime < 0.0)
            {
                this.m_OriginDataCondition.m_Position.ScreenStartTime = 0.0;
            }
            // The width is end minus start, e.g. pixels mapping to 2.0 s and 3.5 s store start 2.0
            // and width 1.5.
            this.m_OriginDataCondition.m_Position.ScreenTime = Math.Abs((double) (endTime - beginTime));
            if (this.m_OriginDataCondition.m_Position.ScreenTime <= 0.0)
            {
                this.m_OriginDataCondition.m_Position.ScreenTime = 0.1;
            }
            return true;
        }
    }
}
