/*
 * Hosts the lamp chart on the window side. It sets a 60 by 60 minimum drag size, passes signal
 * selection changes to the base class before applying the minimum size, and relays the preview
 * range from the base control's preview bar to LightChat. LightChat calls back into GetPreviewInfo
 * whenever it creates a lamp or the preview changes.
 */
using System.Collections.Generic;
using Algorithm;
using Display;

namespace ViewControl
{
    public class LightControl : BaseControl
    {
        public LightControl()
        {
            //设置鼠标的移动最小值
            m_ControlMoveProcesser.MinWidth = 60;
            m_ControlMoveProcesser.MinHeight = 60;
        }

        /// <summary>
        /// 修改选中的列
        /// </summary>
        /// <param name="lstsignainfo">多个信号</param>
        /// <param name="bAdd">是否添加</param>
        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            MultiSelectLine(lstsignainfo, bAdd);
            SetMinSize();
        }
        public override void ChangeSelectLine(SignalInfo signalInfo)
        {
            DelOrAndLine(signalInfo);
            SetMinSize();
        }

        /// <summary>
        /// 鼠标抬起
        /// </summary>
        protected override void BaseControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            base.BaseControl_MouseUp(sender, e);
            MixSizeChanged();
        }



        public override void CloseChat()
        {
            base.CloseChat();
        }

        //预览条发生改变
        public override void SetTimeArea(PreviewInfo info)
        {
            // The base call runs first. LightChat.SetPreviewInfo then reads the range back through
            // GetPreviewInfo and gives it to every lamp.
            base.SetTimeArea(info);
            if (m_Chat != null)
            {
                (m_Chat as LightChat).SetPreviewInfo();
            }
        }


        /// <summary>
        /// 获取预览条
        /// </summary>
        public PreviewInfo GetPreviewInfo()
        {
            PreviewInfo previewInfo = null;
            // Null when no preview bar is attached, which lamps in history mode then receive.
            if (m_DataPreView != null)
            {
                previewInfo = m_DataPreView.GetTimeArea();
            }

            return previewInfo;
        }
    }
}
