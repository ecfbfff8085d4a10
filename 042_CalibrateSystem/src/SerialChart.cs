/*
 * A single-line chart that plots one series of float samples against time in seconds. CreateSignal
 * builds the red offline signal the ChartView base draws, with the given sample frequency, name
 * and Y unit and a serial buffer of blockCount blocks. FillData then replaces the buffer contents,
 * fires the data-changed event and sets the X range to the series' duration.
 */
using System.Collections.Generic;
using System.Drawing;
using Algorithm;
using System;
using Display;
using PreviewControl;

namespace CalibrateSystem
{
    // 单线图表
    public class SerialChart : ChartView
    {
        protected override Signal CreateSignal(float sampleFreq, string signalName, int blockCount, string yUnit)
        {
            Signal newSiginal = new Signal();
            newSiginal.GetAttri().m_StateValid = 0;
            newSiginal.SetColor(Color.Red.ToArgb());                                              //颜色                                       
            newSiginal.SetUnit(yUnit);                                                        //Y轴单位
            newSiginal.SetSampleFreq(sampleFreq, 1);                                              //通道属性
            newSiginal.SetMacAndChnID(0, 0, 0, 0, 0);                                             
            newSiginal.SetXUnit("s");
            newSiginal.ChangeSignalName(signalName);                                              //通道名称
            newSiginal.SetMaxMinCoordValue(10000, -10000);                                        //坐标最大最小值
            newSiginal.SetSignalType(1);                                                          //信号类型
            DataBuffer dataBuffer = new DataBuffer(0);                                           //设置数据缓存，数据为float类型
            newSiginal.SetDataBuffer(dataBuffer);
            newSiginal.SetSerialNumber(new Guid().ToString());
            newSiginal.SetOnLineStatus(false);
            newSiginal.ChangeReadType(true);
            newSiginal.Reset();
            // The serial buffer is sized after Reset, as the last step before the signal is
            // returned.
            newSiginal.SetSerialBufferSize(blockCount);
            return newSiginal;
        }


        public override void FillData(List<float> data, bool isUseDefaultScale = true) 
        {
            // The buffer is cleared first, so an empty list leaves the chart blank instead of
            // showing older data; the change event still fires.
            m_Signal.ResetBuffer();
            if (data.Count > 0)
                m_Signal.SaveSerialDataToBuffer(0, 0, data.Count, data.ToArray(), 0);
            m_Signal.FireDataChangedEvent(false);
            // The X range is the sample count divided by the frequency: 2000 samples at 1000 Hz
            // span 0 to 2 seconds.
            SetXCoorMinMax(0, data.Count / m_Signal.GetSampleFreq());
        }
    }
}
