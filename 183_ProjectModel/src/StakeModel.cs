/*
 * Models a pile test: a parameter struct holds a wave-speed flag, a wave speed and a wavelength, a
 * signal and its attribute carry one computed result, and a group owns the parameters. When the
 * view or control reports new parameters, the group copies them into its own struct, passes them
 * to the control and reruns every algorithm that has source signals, giving each a fresh clone.
 * Parameters and the result are saved under a "StakeParam" child element and read back on load
 * before the base class handles the rest. StakeCal exposes one native routine from
 * ArithCommon.dll.
 */
using System.Xml;
using ObdeVio;
using Algorithm;
using System.Collections.Generic;
using ProjectChat;
using System.Runtime.InteropServices;
using Display;

namespace ProjectModel
{
    public struct StakeParam
    {
        //是否计算波速
        public bool IsWaveSpeed;
        //波速值
        public float WaveSpeedValue;
        //波长值
        public float WaveLengthValue;
        /// <summary>
        /// Writes three child elements. The key names must match those in ReadAlgParamEx, including
        /// "WaveLengValue", or saved projects will not reload the wavelength.
        /// </summary>
        public void SaveAlgParamEx(XmlElement node)
        {
            ExtFun.AddChild(node, "IsWaveSpeed", IsWaveSpeed);
            ExtFun.AddChild(node, "WaveSpeedValue", WaveSpeedValue);
            ExtFun.AddChild(node, "WaveLengValue", WaveLengthValue);
        }

        /// <summary>
        /// Reads the same three keys by ref into this struct's fields, so calling it on a copy
        /// would leave the owner's struct unchanged.
        /// </summary>
        public void ReadAlgParamEx(XmlNode node)
        {
            ExtFun.GetValue(node, "IsWaveSpeed", ref IsWaveSpeed);
            ExtFun.GetValue(node, "WaveSpeedValue", ref WaveSpeedValue);
            ExtFun.GetValue(node, "WaveLengValue", ref WaveLengthValue);
        }
        /// <summary>
        /// 获取一个完全相同的参数
        /// </summary>
        /// <returns></returns>
        public StakeParam Clone()
        {
            // All fields are value types, so the boxed memberwise copy shares nothing with the
            // source.
            return (StakeParam)this.MemberwiseClone();
        }
    }

    public class StakeAttri : SignalAttri
    {
        /// <summary>
        /// A public field rather than a property, so LoadSignalAttri can fill it in place through
        /// ReadAlgParamEx.
        /// </summary>
        public StakeParam stakeParam;

        // 计算结果
        private float calResult = 0;

        public float CalResult
        {
            get { return calResult; }
            set { calResult = value; }
        }

        /// <summary>
        /// The "StakeParam" child is optional, and when it is absent the parameters keep their
        /// current values. CalResult is read next and the base attributes last.
        /// </summary>
        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode paramNode = node.SelectSingleNode("StakeParam");
            if (paramNode != null)
                stakeParam.ReadAlgParamEx(paramNode);

            ExtFun.GetValue(node, "CalResult", ref calResult);

            base.LoadSignalAttri(node);
        }

        /// <summary>
        /// Mirrors the load order: the parameter element first, then CalResult, then the base
        /// attributes.
        /// </summary>
        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement param = node.OwnerDocument.CreateElement("StakeParam");
            stakeParam.SaveAlgParamEx(param);
            node.AppendChild(param);

            ExtFun.AddChild(node, "CalResult", calResult);

            base.SaveSignalAttri(node);
        }
    }

    public class StakeSignal : Signal
    {
        /// <summary>
        /// 构造函数：属性必须是StakeAttri(GetStakeAttri按此转换)，数据只在属性中
        /// </summary>
        public StakeSignal()
        {
            // The attribute must be a StakeAttri because GetStakeAttri casts it directly. The
            // signal type is set on both the attribute and the header so they agree.
            m_SignalAttri = new StakeAttri();
            m_SignalAttri.m_SignalType = StakeDefine.Signal_Type_Stake;
            m_Header = new SignalHeader();
            m_Header.m_SignalType = StakeDefine.Signal_Type_Stake;
            m_DataBuffer = new DataBuffer(2);
            // Nothing is stored as data, because the only value this signal reports is the
            // CalResult held in the attribute.
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = false;
        }

        /// <summary>
        /// 得到一道信号的属性实体
        /// </summary>
        /// <returns></returns>
        public StakeAttri GetStakeAttri()
        {
            return (StakeAttri)m_SignalAttri;
        }

        /// <summary>
        /// Ignores the index, start and count and returns exactly one point, with x set to 0 and y
        /// set to the current CalResult, plus an empty z list. For example, a CalResult of 3.2
        /// yields X=[0] and Y=[3.2].
        /// </summary>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData,  out float[] lstXData,  out List<float[]> lstzdata)
        {
            lstXData = new float[1];
            lstYData = new float[1];
            lstXData[0] = 0;
            lstYData[0] = GetStakeAttri().CalResult;
            lstzdata = new List<float[]>();

            return 1;
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="param"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool GetParamValue(string paramName, object param, out object value)
        {
            // CalResult is a boxed float and never null, so that case returns true. Other names
            // return whatever the base sets.
            value = null;
            switch (paramName)
            {
                case "CalResult":
                    value = GetStakeAttri().CalResult;
                    break;
                default:
                    base.GetParamValue(paramName, param, out value);
                    break;
            }

            return value != null;
        }
        /// <summary>
        /// Returns one, matching the single point that ReadStatDataFromFile returns.
        /// </summary>
        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            return 1;
        }
    }

    /// <summary>
    /// 新建推欠波速系统组
    /// </summary>
    public class StakeGroup : ProjectChat.ProjectGroup
    {
        /// <summary>
        /// Held by value. Algorithms receive clones of it, so edits made here reach them only
        /// through Recal.
        /// </summary>
        private StakeParam stakeParam;

        /// <summary>
        /// 设置界面类型
        /// </summary>
        /// <param name="chat">chart窗口</param>
        public override void SetChat(Display.Chat chat)
        {
            // Each call makes a new control and default parameters, discarding any earlier ones.
            projectControl = new StakeControl();
            stakeParam = new StakeParam();

            //是否导出工程判断
            if (!chat.m_bExport)
            {
                // A parameter view is created only outside export mode, and its change callback
                // goes to SetParam. In export mode the control's callback is wired to SetParam
                // instead.
                projectParamControl = new StakeView();
                (projectParamControl as StakeView).StakeParamChanged = SetParam;
                projectParamControl.m_Group = this;
            }
            else
            {
                (projectControl as StakeControl).StakeParamChanged = SetParam;
            }

            m_GroupType = 0;
            base.SetChat(chat);
        }

        /// <summary>
        /// 创建算法
        /// </summary>
        /// <returns>计算推欠波速算法</returns>
        public StakeAlgorithm CreateStakeAlgorithm()
        {
            // The algorithm receives the group's chart and a clone of the current parameters
            // before it is initialised and registered, so later Recal calls find it in Algorithms.
            StakeAlgorithm stakeAlgorithm;
            stakeAlgorithm = new StakeAlgorithm();
            stakeAlgorithm.chat = this.chat;
            stakeAlgorithm.stakeParam = this.stakeParam.Clone();
            InitialAlgorithm(stakeAlgorithm);
            AddAlgorithm(stakeAlgorithm);
            return stakeAlgorithm;
        }

        /// <summary>
        /// 根据类型创建算法
        /// </summary>
        /// <param name="type">算法类型</param>
        /// <returns>算法</returns>
        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            DHAlgorithm alg = null;

            // Only type 0 is handled, and any other type returns null.
            switch (type)
            {
                case 0:
                    alg = CreateStakeAlgorithm();
                    break;
            }
            return alg;
        }

        /// <summary>
        /// 读取组信息
        /// </summary>
        /// <param name="node">xml的对应节点</param>
        /// <param name="m_strAnalysisDir">计算结果保存文件夹</param>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // The struct and the base's LoadParam both read from the same "StakeParam" node. If
            // the node is missing, the parameters stay unchanged.
            XmlNode paramNode = node.SelectSingleNode("StakeParam");
            if (paramNode != null)
            {
                stakeParam.ReadAlgParamEx(paramNode);
                LoadParam(paramNode);
            }

            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        /// <summary>
        /// 保存组信息
        /// </summary>
        /// <param name="node">xml的对应节点</param>
        public override void SaveGroup(XmlElement node)
        {
            // SaveParam writes into the same element as the struct, so LoadGroup can read both
            // back from it.
            XmlElement param = node.OwnerDocument.CreateElement("StakeParam");
            stakeParam.SaveAlgParamEx(param);
            SaveParam(param);
            node.AppendChild(param);

            base.SaveGroup(node);
        }

        // 设置参数
        private void SetParam(StakeParam stakeParam)
        {
            // The values are copied field by field into the group's own struct, so the caller's
            // value is not kept.
            this.stakeParam.IsWaveSpeed = stakeParam.IsWaveSpeed;
            this.stakeParam.WaveLengthValue = stakeParam.WaveLengthValue;
            this.stakeParam.WaveSpeedValue = stakeParam.WaveSpeedValue;

            (projectControl as StakeControl).SetParam(stakeParam);

            // Recalculation runs after the control has been updated, so the results use the new
            // parameters.
            Recal();
        }

        // 重新计算
        private void Recal()
        {
            // Algorithms with no source signals are skipped. Each remaining one receives a fresh
            // clone of the parameters and is refreshed from its first source signal.
            if (Algorithms != null && Algorithms.Count > 0)
            {
                foreach (DHAlgorithm alg in this.Algorithms)
                {
                    if (alg.SourceSignals != null && alg.SourceSignals.Count > 0)
                    {
                        (alg as StakeAlgorithm).stakeParam = this.stakeParam.Clone();
                        alg.UpdateDataSource(this, new DataChangedEventArgs(alg.SourceSignals[0]));
                    }
                }
            }
        }

    }

    public class StakeCal
    {
        /// <summary>
        /// The Cdecl calling convention and Unicode charset must match the native export. The bool
        /// argument uses default marshaling as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("ArithCommon.dll", EntryPoint = "ShowWavespeedOrStakelength", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern float ShowWavespeedOrStakelength(float fltTimeIntervalSec, float fltStakeValue, bool bStakeLength);
    }
}
