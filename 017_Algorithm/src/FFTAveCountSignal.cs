/*
 * Exposes an FFT averaging count as a signal whose statistics are one value: the stored average
 * count. The constructor fixes the signal type, marks the data for storage and sizes the buffers.
 * When the signal is not real-time, both file-read overrides skip file access and report that
 * count at X = 0. ReadStatDataFromFileEx wraps the single-read result into one-entry lists.
 * Real-time signals fall through to the Signal base implementations.
 */
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace Algorithm
{
    /// <summary>
    /// FFT平均次数信号实现类
    /// </summary>
    public class FFTAveCountSignal : Signal
    {
        // 构造函数
        public FFTAveCountSignal()
        {
            // 初始化信号属性参数
            m_SignalAttri = new FFTAveCountAttri();        

            // 设置信号类型
            m_SignalAttri.m_SignalType = 158;

            // 初始化信号数据类型
            m_Header.m_SignalType = m_SignalAttri.m_SignalType ;

            // 默认有效信号
            this.m_SignalAttri.m_IsInside = false;
            // 设置参数存储数据
            m_SignalAttri.m_IsStoreData = true; 

            // 创建数据缓冲区，大小为2
            m_DataBuffer = new DataBuffer(2); 
        }

        /// <summary>
        /// 用于信号参数运算的特有接口
        /// </summary>
        // 获取平均次数
        public int GetAveCount()
        {
            // The as-cast relies on m_SignalAttri holding the FFTAveCountAttri set in the
            // constructor; any other type yields null and this line throws NullReferenceException.
            return (this.m_SignalAttri as FFTAveCountAttri).m_AveCount;
        }
        // 设置平均次数
        public void SetAveCount(int count)
        {
            (this.m_SignalAttri as FFTAveCountAttri).m_AveCount = count;
        }
        // 获取平均次数属性
        public FFTAveCountAttri GetAveCountAttri()
        {
            // Unlike GetAveCount, a mismatched attribute type here throws InvalidCastException.
            return (FFTAveCountAttri)this.m_SignalAttri;
        }

        // 获取单位（信号的X轴单位，如Hz、kHz）
        public override string GetXUnit()
        {
            return "";
        }

        // 返回最大归一化统计点数，用于指定数据流统计/显示时，一屏上最大统计点数。
        // 重载父类函数：最大屏幕统计数
        public override int GetMaxScreenSize()
        {
            // One point per screen matches the single value that the non-real-time reads produce.
            return 1;
        }

        // 设置统计缓冲区个数
        // 重载了父类的函数：统计缓冲区个数
        public override void InitMemoryBufferCount()
        { 
            // One statistics buffer is enough for a single scalar.
            int s = 1;

            // 设置统计缓冲区大小
            this.m_DataBuffer.SetStatBufferSize(s);
        }

        // 重载从文件中读取统计数据
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] pfltData, out float[] pXData, out List<float[]> lstzdata)
        {
            // 判断是否采用实时统计方式
            if (!this.m_SignalAttri.m_IsRealTime)
            {
                // The requested range is ignored; for example, an average count of 8 gives
                // pfltData {8} and pXData {0}.
                pfltData = new float[1]; //一个长度，用于存储平均次数。
                pfltData[0] = this.GetAveCount(); //平均次数
                pXData = new float[1]; //x轴
                pXData[0] = 0;

                lstzdata = new List<float[]>();

            }
            else
            {
                // 使用基类统计方式
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out pfltData, out pXData, out lstzdata);
            }

            // Reports one point produced.
            return 1;

        }


        // 重载从文件中读取统计数据（多组数据）
        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            // 实时统计方式时使用基类统计方式
            if (this.m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos,
                    out lstYData, out lstXData, out lstZData);
            }

            // The out lists are created before the null check so every out parameter is assigned
            // on the early return.
            lstYData = new List<float[]>();
            lstXData = new List<float[]>();
            lstZData = new List<List<float[]>>();
            lstPos = new List<DATAPOS>();

            List<float[]> lstzdata = null; //调用ReadStatDataFromFile方法时需要传入。
            float[] tempdata = null;
            float[] tempxdata = null;

            // With no data operator, the method returns 0 and all lists stay empty.
            if (this.m_DataOperator == null)
            {
                lstPos = new List<DATAPOS>(); //赋值为空。返回值为空
                return 0;
            }

            DATAPOS tempdatapos = new DATAPOS();

            // 定义该数据的位置属性
            tempdatapos.nPerDataCount = 1; //每个数据项的统计点数，赋值为1，则此数据项的点数就为1.

            //存储
            lstPos.Add(tempdatapos);

            // 读取统计数据
            ReadStatDataFromFile(nInstantIndex, iStart, iCount, out tempdata, out tempxdata, out lstzdata);

            // X and Y entries share index 0 with lstPos[0], while lstZData stays empty.
            lstXData.Add(tempxdata);

            // 将数据放置到lstYData中去
            lstYData.Add(tempdata);

            tempdata = null;
            tempxdata = null;

            // lstzdata is non-null here because the non-real-time branch of ReadStatDataFromFile
            // allocates it.
            lstzdata.Clear();
            lstzdata = null;

            return 1;
        }

    }
}
