/*
 * Keeps the header of a saved experiment: six text fields and an ordered list of signals, each
 * paired with an integer. SaveHeader writes them as seven lines, the text fields and then one line
 * of serial,type,digit entries joined by bars. LoadHeader reads those seven lines back in the same
 * order and rebuilds the list through LoadBottomSignal. That method resolves each serial from the
 * virtual signals, a fixed identifier or the lookup interface. FillBottomTableSignal and
 * GetBottomTableSignal move the list in and out as two parallel lists.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using System.IO;

namespace ViewControl
{
    /// <summary>
    /// Pairs a signal with the integer saved beside it as the third field of its header entry, and
    /// both are fixed at construction.
    /// </summary>
    public class BottomTableSignal
    {
        private Signal _Signal;
        public Signal Signal
        {
            get { return _Signal; }
        }

        private int _Digital;
        public int Digital
        {
            get { return _Digital; }
        }

        public BottomTableSignal(Signal signal, int digital)
        {
            _Signal = signal;
            _Digital = digital;
        }
    }

    public class TrialParam
    {
        /// <summary>
        /// Counts the header lines. LoadHeader reads one fewer: the six text fields plus the signal
        /// line that SaveHeader writes.
        /// </summary>
        public const int HeaderRowCount = 8;

        #region 数据属性

        private string _ExperimentName;

        /// <summary>
        /// 试验名称
        /// </summary>
        public string ExperimentName
        {
            get { return _ExperimentName; }
            set { _ExperimentName = value; }
        }

        private string _ExperimentNumber;

        /// <summary>
        /// 试验编号
        /// </summary>
        public string ExperimentNumber
        {
            get { return _ExperimentNumber; }
            set { _ExperimentNumber = value; }
        }

        private string _ExperimentTime;

        /// <summary>
        /// 试验时间
        /// </summary>
        public string ExperimentTime
        {
            get { return _ExperimentTime; }
            set { _ExperimentTime = value; }
        }

        private string _OperatePerson;

        /// <summary>
        /// 操作员
        /// </summary>
        public string OperatePerson
        {
            get { return _OperatePerson; }
            set { _OperatePerson = value; }
        }

        private string _CheckPerson;

        /// <summary>
        /// 检查员
        /// </summary>
        public string CheckPerson
        {
            get { return _CheckPerson; }
            set { _CheckPerson = value; }
        }

        private string _UserDeputy;

        /// <summary>
        /// 用户单位
        /// </summary>
        public string UserDeputy
        {
            get { return _UserDeputy; }
            set { _UserDeputy = value; }
        }

        /// <summary>
        /// Its order sets the order of entries in the saved signal line and in the lists
        /// GetBottomTableSignal returns.
        /// </summary>
        private List<BottomTableSignal> BottomTableSignals
        {
            get;
            set;
        }

        #endregion

        #region 构造函数

        public TrialParam()
        {
            _ExperimentName = "";
            _ExperimentNumber = "";
            _ExperimentTime = "";
            _OperatePerson = "";
            _CheckPerson = "";
            _UserDeputy = "";
            this.BottomTableSignals = new List<BottomTableSignal>();
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// Clears only the signal list, and the text fields keep their values.
        /// </summary>
        public void Reset()
        {
            this.BottomTableSignals.Clear();
        }

        /// <summary>
        /// Matches by reference, not by value, and removes only the first match. The break is
        /// needed because changing the list inside foreach would make the next iteration throw.
        /// </summary>
        public void RemoveSignal(Signal signal)
        {
            foreach (BottomTableSignal bSignal in BottomTableSignals)
            {
                if (object.ReferenceEquals(bSignal.Signal, signal))
                {
                    BottomTableSignals.Remove(bSignal);
                    break;
                }
            }
        }

        /// <summary>
        /// Copies into two new parallel lists where index i of each belongs to the same entry.
        /// Changing these lists does not touch the stored entries, though the Signal objects are
        /// the same instances.
        /// </summary>
        public void GetBottomTableSignal(out List<Signal> lstSingal, out List<int> lstDot)
        {
            lstSingal = new List<Signal>();
            lstDot = new List<int>();
            foreach (BottomTableSignal bSignal in this.BottomTableSignals)
            {
                lstSingal.Add(bSignal.Signal);
                lstDot.Add(bSignal.Digital);
            }
        }

        public List<Signal> GetBottomTableSignal()
        {
            List<int> lstDot;
            List<Signal> lstSingal;
            GetBottomTableSignal(out lstSingal, out lstDot);
            return lstSingal;
        }

        /// <summary>
        /// Replaces all entries. lstDot must hold at least as many items as lstSingal, since it is
        /// read at the same index.
        /// </summary>
        public void FillBottomTableSignal(List<Signal> lstSingal, List<int> lstDot)
        {
            this.BottomTableSignals.Clear();
            for (int i = 0; i < lstSingal.Count; i++)
            {
                Signal s = lstSingal[i];
                int digit = lstDot[i];
                BottomTableSignal bSignal = new BottomTableSignal(s, digit);
                BottomTableSignals.Add(bSignal);
            }
        }

        /// <summary>
        /// Writes six text lines in a fixed order and then one signal line, the order LoadHeader
        /// expects.
        /// </summary>
        public void SaveHeader(StreamWriter sw, bool isSaveRealTimeLayOut)
        {
            sw.WriteLine(_ExperimentName);
            sw.WriteLine(_ExperimentNumber);
            sw.WriteLine(_ExperimentTime);
            sw.WriteLine(_OperatePerson);
            sw.WriteLine(_CheckPerson);
            sw.WriteLine(_UserDeputy);

            List<int> lstDot;
            List<Signal> lstSingal;
            GetBottomTableSignal(out lstSingal, out lstDot);

            string str = "";
            for (int i = 0; i < lstSingal.Count; i++)
            {
                Signal signal = lstSingal[i];
                string serialNumber = "";
                // With isSaveRealTimeLayOut set, every signal saves its own serial number.
                // Otherwise a real-time signal with an associated signal saves the associated
                // one's serial instead.
                if (isSaveRealTimeLayOut)
                {
                    serialNumber = signal.GetSerialNumber();
                }
                else
                {
                    //对于实时信号
                    if (signal.IsRealTime())
                    {
                        //如果有关联信号，则保存关联信号
                        if (signal.AssicateSignal != null)
                        {
                            serialNumber = signal.AssicateSignal.GetSerialNumber();
                        }
                        else
                        {
                            serialNumber = signal.GetSerialNumber();
                        }
                    }
                    else
                    {
                        serialNumber = signal.GetSerialNumber();
                    }
                }
                int signalType = signal.GetSignalType();
                int digit = lstDot[i];
                str += serialNumber;
                str += ",";
                str += signalType;
                str += ",";
                str += digit.ToString();
                // Separators go only between entries, so two signals give
                // serial,type,digit|serial,type,digit with no trailing bar, and an empty list
                // writes an empty line.
                if (i != lstSingal.Count - 1)
                {
                    str += "|";
                }
            }
            sw.WriteLine(str);
        }

        public void LoadHeader(StreamReader sr, ILookupSignal ILookupSignal, Signal stableTimeSignal, List<Signal> lstVirSignal)
        {
            // Reads the lines by position. An empty line is skipped and leaves the matching field
            // or signal list as it was, so saving no signals and reloading keeps the current list.
            for (int i = 0; i < HeaderRowCount - 1; i++)
            {
                string str = sr.ReadLine();
                if (!string.IsNullOrEmpty(str))
                {
                    if (i == 0)
                    {
                        _ExperimentName = str;
                    }
                    if (i == 1)
                    {
                        _ExperimentNumber = str;
                    }
                    if (i == 2)
                    {
                        _ExperimentTime = str;
                    }
                    if (i == 3)
                    {
                        _OperatePerson = str;
                    }
                    if (i == 4)
                    {
                        _CheckPerson = str;
                    }
                    if (i == 5)
                    {
                        _UserDeputy = str;
                    }
                    else if (i == 6)
                    {
                        List<Signal> lstBottomSignal = new List<Signal>();
                        List<int> lstBottomSignalDot = new List<int>();
                        // A non-empty signal line replaces all stored entries, even when none of
                        // its serials resolve.
                        LoadBottomSignal(ILookupSignal, str, stableTimeSignal, lstVirSignal, out lstBottomSignal, out lstBottomSignalDot);
                        FillBottomTableSignal(lstBottomSignal, lstBottomSignalDot);
                    }
                }
            }
        }

        #endregion

        #region 参数加载

        /// <summary>
        /// Parses bar-separated entries of at least three comma-separated fields, read as serial,
        /// signal type and digit, and skips shorter entries. A null lookup yields two empty lists.
        /// lstVirSignal must not be null once there is an entry to resolve.
        /// </summary>
        private static void LoadBottomSignal(
            ILookupSignal ILookupSignal, 
            string str,
            Signal stableTimeSignal,
             List<Signal> lstVirSignal,
            out List<Signal> lstBottomSignal, 
            out List<int> lstBottomSignalDot)
        {
            lstBottomSignal = new List<Signal>();
            lstBottomSignalDot = new List<int>();
            if (ILookupSignal == null)
            {
                return;
            }

            string[] arrstrSignal = str.Split('|');
            foreach (string signalstr in arrstrSignal)
            {
                string[] columns = signalstr.Split(',');
                if (columns != null && columns.Length >= 3)
                {
                    string gid = columns[0];
                    int signalType = ObdeVio.ExtFun.ToInt(columns[1]);
                    int digit = ObdeVio.ExtFun.ToInt(columns[2]);

                    Signal signal = null;
                    bool isEqul = false;
                    Signal MatchSignal = null;
                    // Virtual signals are matched by serial number first, so they win over the
                    // fixed identifier and the lookup.
                    foreach (Signal item in lstVirSignal)
                    {
                        if (item.GetSerialNumber() == gid)
                        {
                            isEqul = true;
                            MatchSignal = item;
                            break;
                        }
                    }

                    // 如果是虚拟信号
                    if (isEqul)
                    {
                        signal = MatchSignal;
                    }
                    else if (gid == "62CC2189-C588-4C65-AD2E-3003A3027242")
                    {
                        signal = stableTimeSignal;
                    }
                    else
                    {
                        signal = ILookupSignal.FindSignal(signalType, gid);
                    }

                    // A null signal, from the lookup or a null stableTimeSignal, is skipped along
                    // with its digit, so the two lists stay aligned.
                    if (signal != null)
                    {
                        lstBottomSignal.Add(signal);
                        lstBottomSignalDot.Add(digit);
                    }
                }
            }
        }

        #endregion
    }
}
