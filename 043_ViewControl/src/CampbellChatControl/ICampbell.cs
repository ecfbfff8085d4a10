/*
 * Declares what a chart control offers its host: mouse and key events passed on as Actions, speed
 * and order limits in automatic and manual pairs, titles and number formatting, circle scaling,
 * and SetData for handing over the records that DataCollection draws. MaxCycleDataCount can only
 * be read, while CycleDataCount can also be set. Style settings travel as a StyleParamter from the
 * Display namespace.
 */
using Display;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CampbellChatControl
{
    public interface ICampbell
    {
        event Action<MouseEventArgs> MouseDownEvent;
        event Action<MouseEventArgs> MouseMoveEvent;
        event Action<MouseEventArgs> MouseUpEvent;
        event Action<KeyEventArgs> KeyDownEvent;

        bool IsAnalysis { get; set; }

        int UpSpeed { get; set; }
        /// <summary>
        /// 手动模式，由外部设置
        /// </summary>
        int LowSpeed { get; set; }
        /// <summary>
        /// 由阶次设定的方式
        /// </summary>
        int OrderUpLimit { get; set; }

        int ManualUpSpeed { get; set; }
        /// <summary>
        /// 手动模式，由外部设置
        /// </summary>
        int ManualLowSpeed { get; set; }
        /// <summary>
        /// 手动
        /// </summary>
        int ManualOrderUpLimit { get; set; }

        float OrderRate { get; set; }

        float ManualOrderRate { get; set; }

        int YDigits { get; set; }

        string ChartTitle { get; set; }

        string ZAxisTitle { get; set; }

        string YAxisTitle { get; set; }

        string XAxisTitle { get; set; }

        String InfoFormat { get; set; }

        int CycleDataCount { get; set; }

        int MaxCycleDataCount { get; }

        float CycleMultiple { get; set; }

        /// <summary>
        /// 得到数据
        /// </summary>
        void SetData(List<CampbellXYZData> lstCampbellData);

        void SetDesigner(bool bDesign);

        /// <summary>
        /// Declared as a plain method, because the interface does not extend IDisposable, so a
        /// using statement cannot take an ICampbell-typed variable.
        /// </summary>
        void Dispose();
        StyleParamter StyleParam { get; set; }
    }
}
