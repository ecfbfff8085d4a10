/*
 * Static helpers that bind a display signal to a CommonPreview chart and then feed it data.
 * InitControlAndSignal builds a new signal from a source signal's colour, unit and sample
 * frequency, selects it on the control, applies standard cursor and unit settings, and returns it.
 * FillData later resizes that signal's block buffer to the incoming length, writes one block and
 * fires its data-changed event so the chart redraws.
 */
using System.Windows.Forms.Integration;
using Algorithm;
using ZalneBex;
using ObdeVio;
using Display;
using PreviewControl;
using ViewControl;

namespace ViewControl
{
    public class NomalHelper
    {
        /// <summary>
        /// A null source returns null and leaves the control untouched. The "Hz" unit is sent after
        /// InitChart, so it comes after the "f  [Hz]" unit that InitChart sends.
        /// </summary>
        public static Algorithm.Signal InitControlAndSignal(CommonPreview control, Signal sourceSignal, string displayName, int analysisBlockSize, int minCoord = -1, int maxCoord = -1)
        {
            if(sourceSignal == null)
            {
                return null;
            }
            Signal ampSignal = CreateSignal(sourceSignal, displayName, analysisBlockSize,minCoord,maxCoord);
            
            control.ChangeSelectLine(ampSignal, true);
            InitChart(control);
            ExtFun.SendCmd(control.GetChat(), ACEnum.CHAT_SET_COORD_UNIT, "Hz", null);
            return ampSignal;
        }

        /// <summary>
        /// 初始化图形控件
        /// </summary>
        /// <param name="controls"></param>
        static void InitChart(params CommonPreview[] controls)
        {
            // Each control gets an online cursor without dragging and a default single cursor
            // drawn as a vertical line, then finishes main-to-associated setup and redraws.
            foreach (var control in controls)
            {
                Chat chat = control.GetChat();
                ExtFun.SendCmd(chat, ACEnum.CHAT_SET_CURSOR_IN_ONLINE_SHOW, true, null);
                ExtFun.SendCmd(chat, ACEnum.CHAT_SET_CURSOR_DRAGGING, false, null);

                ExtFun.SendCmd(chat, ACEnum.CHAT_SET_DEFDISPLAY, CURSOR_TYPE.CURSOR_TYPE_SINGLE, null);
                ExtFun.SendCmd(chat, ACEnum.CHAT_DEFDISPLAY_VERTICALLINE, true, null);

                ExtFun.SendCmd(chat, ACEnum.CHAT_SET_COORD_UNIT, "f  [Hz]", null);
                ExtFun.SendCmd(chat, ACEnum.CHAT_FINISH_MAIN_TO_ASSOC_ALL, null, null);
                chat.RefreshChat();
            }
        }

        static Algorithm.Signal CreateSignal(Algorithm.Signal sourceSignal, string lastName, int analysisBlockSize, float minCoord = -1, float maxCoord = -1)
        {
            // Bounds come from the source signal only when both are -1, the default; if only one
            // is -1, both are used as given. Note that max is passed before min below.
            if (minCoord == -1f && maxCoord == -1f)
            {
                minCoord = (float)sourceSignal.GetMinCoordValue();
                maxCoord = (float)sourceSignal.GetMaxCoordValue();
            }
            return Signal.CreateSignal(sourceSignal.GetColor(),
            sourceSignal.GetUnit(),
            sourceSignal.GetSampleFreq(),
            maxCoord,
            minCoord,
            11,
           1,
            lastName, analysisBlockSize, -1, -1);
            
        }

        public static void FillData(Signal signal, float[] xData, float[] yData)
        {
            // A null or empty x array returns without resizing or resetting the signal.
            if (xData == null || xData.Length == 0)
            {
                return;
            }
            // Block size follows the data length, so 512 points make a 512-sample buffer; the
            // reset clears the buffer before the single block is saved.
            SetBlockSize(signal, xData.Length);
            signal.SaveBlockDataToBuffer(signal.GetBufferMaxBlockIndex(), xData.Length, yData,xData,true,false);
            
            signal.FireDataChangedEvent(false);

        }

        /// <summary>
        /// A null signal is ignored; Reset follows the resize so no data from the old size remains.
        /// </summary>
        private static void SetBlockSize(Signal signal, int blockSize)
        {
            if (signal != null)
            {
                signal.SetBlockBufferSize(blockSize, 0);
                signal.Reset();
            }

        }
    }
}
