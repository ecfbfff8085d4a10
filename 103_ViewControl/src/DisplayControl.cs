/*
 * Shows one signal as a round lamp inside one cell of the lamp grid. The owning chart first gives
 * the lamp its cell through ReCalculate. On every redraw it calls GetNewData and then Refresh.
 * GetNewData reads one value, either from the live buffer or from the file at the preview
 * position, and picks a green or red brush; Refresh paints the lamp, a gray ring and the signal
 * name with that brush. SaveLayOut and the static LoadLayOut write and read the three XML values
 * that identify the signal, so a saved layout can be resolved back to a Signal through
 * IFindSignal.
 */
using System.Collections.Generic;
using Algorithm;
using System.Drawing;
using System.Xml;
using ObdeVio;
namespace ViewControl
{
    public class DisplayControl
    {
        public Signal Signal { get; set; }
        public string SignalName { get; set; }
        /// <summary>
        /// The serial number, copied once at construction, is what LightChat compares when it looks
        /// up a lamp or matches a data change event.
        /// </summary>
        public string SerialNumber { get; set; }

        private Font myfont = new Font("宋体", 12, FontStyle.Regular);
        private Brush brushContent = new SolidBrush(Color.Black);
        /// <summary>
        /// The cell given by the chart; every position and size in Draw is derived from it.
        /// </summary>
        private Rectangle clientRect;
        private Graphics g;
        public string RunSerial;
        protected Rectangle m_BackGround;
        /// <summary>
        /// Set by ChangeColor. LightChat.DrawAllLine calls GetNewData before Refresh, so a brush is
        /// chosen before each drawing.
        /// </summary>
        private Brush m_EllipseBrush;

        public DisplayControl(Signal signal,string runSerial,PreviewInfo previewInfo)
        {
            this.Signal = signal;         
            SignalName = signal.GetName();
            SerialNumber = signal.GetSerialNumber();
            RunSerial = runSerial;
            // Used only for history reads; ChangeTimeArea replaces it when the preview range
            // changes.
            m_PreviewInfo = previewInfo;
        }
        private PreviewInfo m_PreviewInfo;
        /// <summary>
        /// 重新计算的尺寸
        /// </summary>
        /// <param name="rect">矩形区域</param>
        public void ReCalculate(Rectangle rect)
        {
            clientRect = rect;
        }

        /// <summary>
        /// 实时数据的
        /// </summary>
        public void GetNewData()
        {
            Signal sn = Signal;
            // Stays 0, which shows green, whenever no value can be read.
            float stat= 0;

            if (sn.IsRealTime())
            {
                //统计数据
                if (sn.IsStatSerial())
                {
                    stat = sn.GetLastStatBufferValue();
                }
                else
                {
                    //测试数据
                    long tru = sn.GetSerialBufferEndPos();
                    // A non-positive end position skips the read and leaves stat at 0; only
                    // data[0] is used, and only when the read reports a positive result.
                    if (tru > 0)
                    {
                        float[] dummy = null;
                        float[] data = null;
                        long lRes = sn.ReadSerialDataFromBuffer(0, tru - 1, 1, ref data,ref dummy, false);
                        if (lRes > 0)
                            stat = data[0];
                    }
                }
            }
            else  //历史数据
            {
                long lReadCountedSize = 0;
                float sampleFreq = Signal.GetSampleFreq();
                //预览条数据位置(帧/点/行)为准的,数据数量(点/行)
                long pos = (long)(m_PreviewInfo.YellowLinePos * sampleFreq);
                long dataCount = (long)((m_PreviewInfo.EndTime - m_PreviewInfo.YellowLinePos) * sampleFreq);
                float[] dummy = null;
                float[] Sdata = null;
                //有预览条

                if (sn.IsStatSerial())
                {
                    List<float[]> FrameTimeData = new List<float[]>();  //此数组只填充，不使用
                    // Statistical data is read from pos across the whole span up to EndTime, yet
                    // only the first value returned decides the colour.
                    lReadCountedSize = Signal.ReadStatDataFromFile(m_PreviewInfo.InstantIndex, pos, dataCount, out Sdata, out dummy, out FrameTimeData);

                    if (lReadCountedSize >= 1)
                    {
                        stat = Sdata[0];
                    }
                }
                else
                {
                    // Serial data reads a single point at pos, the sample under the yellow line.
                    lReadCountedSize = Signal.ReadSerialDataFromFile(m_PreviewInfo.InstantIndex, pos, 1, ref Sdata, ref dummy, false);

                    if (lReadCountedSize >= 1)
                    {
                        stat = Sdata[0];
                    }
                }
            }

            ChangeColor(stat);

        }

        private void ChangeColor(float statValue)
        {
            // Exact comparison with zero: any non-zero value, negative or tiny, turns the lamp
            // red.
            if (statValue == 0)
            {
                m_EllipseBrush = Brushes.Green;
            }
            else
            {
                m_EllipseBrush = Brushes.Red;
            }
        }
        public void ChangeTimeArea(PreviewInfo previewInfo)
        {
            m_PreviewInfo = previewInfo;
        }
        /// <summary>
        /// 重新绘制
        /// </summary>
        /// <param name="g">画图器</param>
        public void Refresh(Graphics g)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            Draw(g);
        }

        public void Draw(Graphics g)
        {
            //灯的位置和大小
            float len = 0f;
            // The lamp is sized from the shorter side of the cell so it fits both across and down.
            if (clientRect.Width >= clientRect.Height)
            {
                len = clientRect.Height;
            }
            else
            {
                len = clientRect.Width;
            }

            // Worked example: a 100x80 cell with a name 18 high gives len 80, lamp 80 - 18 - 25 =
            // 37 and ring 80 - 18 - 10 = 52. The lamp is centred across the cell and starts (52 -
            // 37) / 2 + 3 = 10.5 below the cell top, inside the ring, which itself starts 3 below
            // the top.
            SizeF nameSize = g.MeasureString(SignalName, myfont);

            //灯的size
            float lightLen = len - nameSize.Height - 25;
            //灯外框的size
            float modelLen = len - nameSize.Height - 10;

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            //画灯
            g.FillEllipse(m_EllipseBrush, clientRect.X + ((clientRect.Width -lightLen) / 2), clientRect.Y + ((modelLen - lightLen) /2) + 3, lightLen, lightLen);
            
            //画灯外框
            Pen drawPen = new Pen(Color.Gray);
            // The name is centred on its measured width and drawn 5 pixels below the ring, which
            // is why the name height is subtracted from both sizes above.
            g.DrawEllipse(drawPen, clientRect.X + (clientRect.Width - modelLen) / 2, (clientRect.Y + 3), modelLen, modelLen);


            //画文字
            g.DrawString(SignalName, myfont, brushContent, clientRect.X + (clientRect.Width - nameSize.Width) / 2, clientRect.Y + modelLen + 5);
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        /// <param name="element"></param>
        public void SaveLayOut(XmlElement element)
        {
            // These three element names must match the ones LoadLayOut reads.
            ObdeVio.ExtFun.AddChild(element, "SignalType", Signal.GetSignalType());
            ObdeVio.ExtFun.AddChild(element, "SignalSerial", Signal.GetSerialNumber());
            ObdeVio.ExtFun.AddChild(element, "RunSerial", RunSerial);
        }

        /// <summary>
        /// The local defaults (empty run serial, type 0, empty serial) are what FindSignal receives
        /// if GetValue leaves a value unchanged. The result is returned as is, and
        /// LightChat.LoadLayOut skips a null.
        /// </summary>
        public static Signal LoadLayOut(XmlNode node, IFindSignal findsignal,out string runSerial)
        {
            runSerial = "";
            ObdeVio.ExtFun.GetValue(node, "RunSerial", ref runSerial);
            int signalType = 0;
            
            ObdeVio.ExtFun.GetValue(node, "SignalType", ref signalType);
            string signalSerial="";
            ObdeVio.ExtFun.GetValue(node, "SignalSerial", ref signalSerial);

            return findsignal.FindSignal(runSerial, signalType, signalSerial);
        }
    }
}
