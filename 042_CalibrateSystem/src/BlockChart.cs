/*
 * Shows a list of values as a spectrum-style curve on a chart and moves the chart's cursor by
 * index. FillData turns the input into one signal block with a Hz x axis and keeps the x values in
 * XData. ChangeCursorSelectPos later finds the chart's current cursor in XData and shifts the
 * cursor to a requested index. The cursor-moved handler then reapplies the last requested index.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Linq;
using ViewControl;

namespace CalibrateSystem
{
    public class BlockChart:ChartView
    {
        /// <summary>
        /// X values of the last block filled, used to map the chart's cursor position back to an
        /// index; null until FillData has stored a block.
        /// </summary>
        private float[] XData;
        /// <summary>
        /// Index last passed to ChangeCursorSelectPos after a successful query, reapplied whenever
        /// the chart reports a cursor move.
        /// </summary>
        private int m_CursorIndex;
        protected override Signal CreateSignal(float sampleFreq, string signalName, int blockCount, string yUnit)
        {
            Signal signal = new Signal();
            signal.GetAttri().m_StateValid = 0;	//有效值
            signal.SetColor(System.Drawing.Color.Red.ToArgb());//颜色
            signal.SetUnit(yUnit); //信号单位
            signal.SetSampleFreq(sampleFreq, 1);//采样频率
            signal.SetMacAndChnID(0, 0, 0, 0, 0);
            signal.SetXUnit("Hz");	//x轴单位
            signal.ChangeSignalName(signalName); //信号名
            signal.SetMaxMinCoordValue(10000, -10000); //最大最小范围
            signal.SetSignalType(11);
            signal.SetAnalysisBlockSize(blockCount);
            signal.SetDataBuffer(new DataBuffer(1));
            Guid guid = new Guid();
            signal.SetSerialNumber(guid.ToString());
            signal.SetOnLineStatus(false);
            signal.ChangeReadType(true);
            signal.Reset();
            return signal;
        }

        protected override void SendCmd()
        {
            // The base commands go first, so this extra command is the last one sent.
            base.SendCmd();
            ExtFun.SendCmd(m_Chart.GetChat(), 104, 1, null);//Px/mm需要1:1 频谱幅值
        }

        public override void FillData(List<float> data, bool isUseDefaultScale = true)
        {
            m_Signal.ResetBuffer();
            if (data == null || data.Count <= 0)
            {
                return;
            }
            int totalCount = data.Count;
            // Only the first part of the input is shown: 1024 values give 1024/2.56 = 400, plus 1
            // = 401 points. The count never exceeds data.Count, so the copy loop below stays in
            // range.
            int blockCount = (int)(totalCount / 2.56) + 1;

            // Point spacing is sample frequency over input length, e.g. 2560 Hz over 1024 values
            // gives 2.5 Hz, so point i sits at i*2.5 Hz.
            float deltaT = m_Signal.GetSampleFreq() / totalCount;
            float[] xData = new float[blockCount];
            for (int i = 0; i < blockCount; i++)
            {
                xData[i] = i * deltaT;
            }

            float[] yData = new float[blockCount];
            for (int i = 0; i < blockCount; i++)
            {
                yData[i] = data[i];
            }
            m_Signal.SaveBlockDataToBuffer(0, blockCount, yData, xData, false, false);
            // Stored after the buffer is filled so cursor lookups use the same x values the chart
            // shows.
            XData = xData;
            m_Signal.FireDataChangedEvent(false);
        }

        public void ReSetCursorPosChangedEvent()
        {
            // Each call adds another subscription, so the handler runs once per call made.
            m_Chart.GetChat().EventCursorPosChanged += ChartCursorPosChangedEvent;
        }
        void ChartCursorPosChangedEvent(object sender = null, Display.CursorPosChangedArgs e = null)
        {
            ChangeCursorSelectPos(m_CursorIndex);
        }

        public void ChangeCursorSelectPos(int index)
        {
            Display.QueryCommand cmd = new Display.QueryCommand(47);
            if(!m_Chart.GetChat().Query(cmd) || XData == null || XData.Length == 0)
            {
                return;
            }

            float pos = float.Parse(cmd.m_wParam.ToString());
            // The cursor's x value is matched by exact float equality against XData; IndexOf gives
            // -1 when no entry equals it.
            int curIndex = XData.ToList().IndexOf(pos);

            m_CursorIndex = index;

            PreviewControl.CursorInfo cursor = new PreviewControl.CursorInfo();
            m_Chart.GetCursorData(out cursor);
            // The cursor moves by the difference between the target and current index, e.g.
            // current 10 and target 25 moves it by 15.
            cursor.nLeft1 = index - curIndex;
            m_Chart.ChangeCursorSelectPos(cursor);
        }
    }
}
