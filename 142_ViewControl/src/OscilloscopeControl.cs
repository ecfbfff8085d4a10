/*
 * A WPF host for the oscilloscope. It shows a MainPanel as its content and forwards time-area and
 * line-selection changes to base-class helpers.
 */
using System.Collections.Generic;
using Algorithm;
using System.Windows.Controls;
using DHWpfChart;

namespace ViewControl
{
    public class OscilloscopeControl : WpfControl
    {
        /// <summary>
        /// 主面板
        /// </summary>
        public MainPanel MainControl = new MainPanel();

        /// <summary>
        /// 构造函数
        /// </summary>
        public OscilloscopeControl()
        {
            Content = MainControl;         
        }

        public override void SetTimeArea(PreviewInfo info)
        {
            // The anchor is placed from the preview's instant index and yellow line position.
            SetAnchorPoint(info.InstantIndex, info.YellowLinePos);
        }

        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            MultiSelectLine(lstsignainfo, bAdd);
        }

        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            DelOrAndLine(signainfo);
        }
    }
}
