/*
 * Drives one chart redraw. DrawChat gives m_BaseDrawGraph a brush picked by the alarm model and
 * the current value, then lets it paint onto the given Graphics. When audio alarms are enabled, it
 * then reports whether that value is in alarm. The constructor creates only the alarm model, so
 * m_BaseDrawGraph and m_oCurrentValue must be set, normally by a subclass, before DrawChat is
 * called.
 */
using System.Drawing;
using Display;

namespace ViewControl
{
    public class BaseDrawChat
    {
        protected BaseDrawGraph m_BaseDrawGraph;
        protected BaseGetSignalValue m_BaseGetSignalValue;
        protected AlarmModel m_AlarmModel;
        protected object m_oCurrentValue;

        protected bool m_IsSupportAudioAlarm;
        public BaseDrawChat()
        {
            m_AlarmModel = new AlarmModel();
            
        }

        //在图像属性中设置是否开启声音报警
        public void SetSupportAudioAlarm(bool isSupportAudioAlarm)
        {
            m_IsSupportAudioAlarm = isSupportAudioAlarm;
        }
       
        public  AlarmModel GetAlarmModel()
        {
            return m_AlarmModel;
        }



        #region 画
        protected virtual void SetToDraw()
        {
            SetValueBrush();
            SetDrawValue();
        }
        protected virtual void SetValueBrush()
        {
            m_BaseDrawGraph.SetValueBrush(GetCurrentDrawBrush());
        }
        protected virtual void SetDrawValue()
        {
            m_BaseDrawGraph.SetDrawValue(m_oCurrentValue);
        }
        protected virtual void DrawCurrentChat(Graphics graph)
        {
            m_BaseDrawGraph.Draw(graph);
        }

        public void DrawChat(Graphics graph)
        {
            // The brush and the value are pushed into m_BaseDrawGraph before it paints, so the
            // frame reflects m_oCurrentValue as of this call.
            SetToDraw();
            DrawCurrentChat(graph);
            if (m_IsSupportAudioAlarm)
            {
                SetAudioAlarm();
            }
        }

        //不同的draw有不同的value的类型，用于获取当前value参数报警的brush
        protected virtual SolidBrush GetCurrentDrawBrush()
        {
            // The value is read through its text form, so any value type works. Text that parses
            // as a number, e.g. "12.5", gets the alarm model's brush for 12.5; empty or
            // non-numeric text falls back to the normal-value brush.
            string sValue = m_oCurrentValue.ToString();
            SolidBrush subbrush = null;
            double dValue=0;
            if (!string.IsNullOrEmpty(sValue) && double.TryParse(sValue,out dValue))
            {
                subbrush = m_AlarmModel.GetBrush(dValue);
            }
            else
            {
                subbrush = m_AlarmModel.BrushForNomalValue;
            }
            return subbrush;
        }


        private void SetAudioAlarm()
        {
           // Unlike the brush path, the value is unboxed directly as a double here, so
           // m_oCurrentValue must hold a boxed double when audio alarms are on.
           bool isAlarm= m_AlarmModel.GetIsAlarm((double)m_oCurrentValue);
            //系统参数里可以关闭声音报警
            FenbeVel.AudioAlarm.SetAlarm(isAlarm);
           
        }
        #endregion



        public virtual void GetCurrentValue()
        {

        }

        private double m_MinCoordValue = -20000;
        private double m_MaxCoordValue = 20000;

        private double m_MaxValue;
        private double m_MinValue;

    }
}
