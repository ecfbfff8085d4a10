/*
 * Tracks an overload alarm status for each signal. InitSignalInfo must run first: it rebuilds a
 * table with one entry per signal. CalSignal takes a time signal and finds its entry by serial
 * number. It reads the newest samples, up to 1000, compares their max and min against the
 * FullValue scale, and sets OverLoad, Attention or Normal. SetSignalName updates an entry's name,
 * GetCalResult exposes the table, and GetOverloadStatus reduces the table to its worst status.
 */
using Algorithm;
using CommonInterface;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ViewControl
{   //用于过载报警的数据处理
    
    public class OverloadCal
    {
        const float fDepartureValue = 0.0f;
        /// <summary>
        /// Null until InitSignalInfo runs; holds one entry per signal in list order, and entries
        /// are found by serial number.
        /// </summary>
        SignalCalInfo[] dCellInfo = null;
        int m_iDot=0;
        public OverloadCal()
        {
            // Digit count passed to ExtFun.Round when the full scale is read.
            m_iDot = 6;
        }

        //初始化函数
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitSignalInfo(List<Signal> lsSignal)
        {
            if (lsSignal == null)
                return;

            // Rebuilds the table on each call, so every status goes back to Normal. Every signal
            // gets an entry; CalSignal checks only the time-serial ones, which carry a full scale.
            dCellInfo = new SignalCalInfo[lsSignal.Count];

            for (int i = 0; i < lsSignal.Count; i++)//每个通道建一项，CalSignal只判断其中的时间通道
            {
                SignalCalInfo cell = new SignalCalInfo();

                cell.serial = lsSignal[i].GetSerialNumber();
                cell.signalName = lsSignal[i].GetName();
                cell.signalStatus = SignalStatus.Normal;
                cell.signalIndex = i;

                dCellInfo[i] = cell;
            }
        }

        //对单个波形计算最大值和最小值
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CalSignal(Signal signal)
        {
            if (signal == null)
                return;

            if (dCellInfo == null || dCellInfo.Length == 0)
                return;

            if (!signal.IsTimeSerial())//只判断时间波形，其他波形直接返回
                return;

            string sSerial = signal.GetSerialNumber();

            SignalCalInfo sigCal = GetSignalCalInfo(sSerial);//得到当前对应的波形

            if (sigCal == null)//没有对应的波形直接返回
                return;

            CalStatInfo cal = new CalStatInfo();//为计算对象分配空间
            // End position of the signal's buffer, used as the number of samples stored.
            long samplesCount = signal.GetSerialBufferEndPos();//当前波形个数

            //得到当前波形的满度值 以及报警限值
            object value;
            signal.GetParamValue("FullValue", null, out value);//得到波形满度值

            float fCompare=0,fAttention=0;
            // If FullValue is not a float, both limits stay 0. Then any positive max or negative
            // min gives OverLoad, and an all-zero window gives Attention.
            if (value is float)//满度值是有效数据
            {
                fCompare = ObdeVio.ExtFun.Round((float)value,m_iDot);
                // Attention starts at 90% of full scale: a full scale of 10 gives 9.
                fAttention = fCompare*0.9f;
             
            }

            float fMax = float.MinValue;//记录当前波形最大值用于比较
            float fMin = float.MaxValue;

            float[] xValues = null;//波形横坐标
            float[] yValues = null;//波形纵坐标
            const int iRead = 1000; //每次读1000个点
            // Only the newest window is examined: with 5000 samples, 1000 are requested from
            // position 4000; with 300, all 300 are requested from position 0.
            int iDegree = samplesCount > iRead ? iRead : (int)samplesCount;
            long iReadnumber = signal.ReadSerialDataFromBuffer(0, samplesCount - iDegree, iDegree, ref yValues, ref xValues, false);

            // If nothing is read, the entry keeps its previous status.
            if (iReadnumber == 0)
                return;

            cal.CalStat(0, iDegree - 1, yValues);
            fMax = cal.m_fltValueMax;
            fMin = cal.m_fltValueMin;

            // A max at float.MaxValue is set to 0 so it is not judged against the full scale, and
            // the min is handled the same way. With fDepartureValue at 0, the else branches change
            // nothing.
            if (fMax >= float.MaxValue)//存在离散值则只考虑第一个离散值
            {
                
                fMax = 0;
                
            }
            else
                fMax += fDepartureValue;
            if (fMin <= float.MinValue)
            {
                fMin = 0;
            }
            else
                fMin += fDepartureValue;
            

            //超过满度值判断为过载状态，达到满度值的90%及以上判断为注意状态
            if (fMax > fCompare)//只要有过载立刻报警
            {
                sigCal.signalStatus = SignalStatus.OverLoad;
            }
            else if (fMin < -fCompare)
            {
                sigCal.signalStatus = SignalStatus.OverLoad;
            }
            else if (fMax >= fAttention)//注意状态
            {
                sigCal.signalStatus = SignalStatus.Attention;
            }
            else if (fMin <= -fAttention)
            {
                sigCal.signalStatus = SignalStatus.Attention;
            }
            else//正常状态
            {
                sigCal.signalStatus = SignalStatus.Normal;
            }
        }

        //得到通道计算相应的结构体用于合适状态更改
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        SignalCalInfo GetSignalCalInfo(string serial)
        {

            SignalCalInfo cell = null;//临时sigcal
            SignalCalInfo[] dTemp = dCellInfo;

            // Linear search that returns the first entry whose serial matches; a later entry with
            // the same serial is never updated.
            for (int i = 0; i < dTemp.Length; i++)//对时间通道之外的通道做处理
            {
                cell = dTemp[i];

                if (cell.serial == serial)//判断是否为相同的通道
                    return cell;

            }

            return null;
        }

        //根据索引返回波形编号
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetSignalSerial(int index)
        {
            // An index outside the table gives an empty string; the table must already have been
            // built.
            if (index < 0 || index >= dCellInfo.Length)
                return string.Empty;

            return dCellInfo[index].serial;

        }

        //设置波形索引所对应的名称
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetSignalName(Signal signal)
        {
            if (signal == null)
                return;

            if (dCellInfo.Length == 0)
                return ;

            // sName holds the serial number, which is the key used to find the entry to rename.
            string sName = signal.GetSerialNumber(); ;

            SignalCalInfo cell = null;
            SignalCalInfo[] cellTmp = dCellInfo;
            //修改指定serial的name
            for (int i = 0; i < cellTmp.Length; i++)
            {
                cell = cellTmp[i];

                if (cell.serial == sName)
                {
                    cell.signalName = signal.GetName();
                    break;
                }

            }

        }

        public SignalCalInfo[] GetCalResult
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Returns the live array, so callers see later status changes; it is null before
                // InitSignalInfo runs.
                return dCellInfo;
            }

        }

        //返回总体过载状态
        public SignalStatus GetOverloadStatus
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Starts from Clear, so a table with no entry carrying a serial reports Clear.
                SignalStatus eStatus = SignalStatus.Clear;
                SignalCalInfo cell = null;
                SignalCalInfo[] cellTmp = dCellInfo;

                for (int i = 0; i < cellTmp.Length; i++)
                {
                    cell = cellTmp[i];

                    if (cell == null)
                        continue;

                    if (string.IsNullOrEmpty(cell.serial))
                        continue;

                    // Keeps the greatest status by the enum's numeric order, and stops scanning
                    // once OverLoad is reached.
                    if (cell.signalStatus > eStatus)
                        eStatus = cell.signalStatus;
					if(eStatus == SignalStatus.OverLoad)
						break;
                }

                return eStatus;

            }

        }
    }
}
