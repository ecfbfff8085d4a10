/*
 * Hosts an AudioPlay player as its content and forwards signal, start-time and style calls to it.
 * It also links the player's position back to the data preview's yellow line. SetSignal hands
 * SetYellowLinePos to the player as a callback, which moves the line whenever a preview is
 * attached. CloseChat disposes the player after the base close.
 */
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using ObdeVio;
using Display;

namespace ViewControl
{
    public class AudioControl : WpfControl
    {
        AudioPlay m_AudioPlay = new AudioPlay();

        public AudioControl()
        {
            this.Content = m_AudioPlay;
        }

        public override void CloseChat()
        {
            base.CloseChat();
            if (m_AudioPlay != null)
            {
                m_AudioPlay.Dispose();
            }
        }

        public void SetSignal(Signal signal)
        {
            // SetYellowLinePos is passed as the callback together with the signal.
            m_AudioPlay.SetParam(signal, SetYellowLinePos);
        }

        public void SetStartTime(double startPos, bool isInit)
        {
            m_AudioPlay.SetStarTime(startPos,isInit);
        }

        public void SetYellowLinePos(double pos)
        {
            // With no preview attached, position updates are dropped.
            if (m_DataPreView == null)
            {
                return;
            }
            m_DataPreView.SetYellowLinePos(pos);
        }
        public double GetYellowPos()
        {
            // Returns 0 when no preview is attached, so AddController then starts playback at 0.
            double ret = 0;
            if (m_DataPreView != null)
            {
                ret = m_DataPreView.GetYellowLinePos();
            }
            return ret;
        }
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            this.DelOrAndLine(signainfo);
        }

        public void SetStyleParam(StyleParamter obj)
        {
            // The player gets obj.Clone() instead of the caller's object.
            m_AudioPlay.SetStyleParam(obj.Clone());
        }
    }
}
