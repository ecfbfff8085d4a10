/*
 * Implements IDataPreview with a fixed view. Every setter ignores its input. Every getter reports
 * instant index 0 and a time range from 0 to the EndTime of the SignalConvert given to the
 * constructor. Because EndTime is read on each call, the reported end follows later changes to
 * that object. The yellow line position is always 0.
 */
using Algorithm;

namespace ViewControl
{
    public class SQLPreview : IDataPreview
    {
        SignalConvert m_SignalConvert;

        public SQLPreview(SignalConvert signalConvert)
        {
            m_SignalConvert = signalConvert;
        }

        #region IDataPreview 成员

        public void SetTimeArea(int instantIndex, double useBeginTime, double userEndTime, double pos)
        {
            
        }

        public void SetYellowLinePos(double pos)
        {
            
        }

        public double GetYellowLinePos()
        {
            return 0;
        }

        public void GetTimeArea(out int instantIndex, out double useBeginTime, out double userEndTime)
        {
            instantIndex = 0;
            useBeginTime = 0;
            userEndTime = m_SignalConvert.EndTime;
        }

        public void GetAllTimeArea(out int instantIndex, out double useBeginTime, out double userEndTime)
        {
            instantIndex = 0;
            useBeginTime = 0;
            userEndTime = m_SignalConvert.EndTime;
        }
 
        public void SetTimeArea(PreviewInfo info)
        {
            
        }

        public PreviewInfo GetTimeArea()
        {
            return new PreviewInfo() { InstantIndex = 0, StartTime = 0, EndTime = m_SignalConvert.EndTime };
        }

        #endregion
    }
}
