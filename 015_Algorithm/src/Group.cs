/*
 * Defines the abstract base for a group of analysis algorithms that belongs to an Analysis and
 * shares with its algorithms a directory, sample and event collections, query interfaces and an
 * online flag. Most members fan out over m_Algorithms: they forward a call to every algorithm, add
 * up per-algorithm buffer or file counts, or scan the algorithms' source and output signals. A
 * group is saved as XML attributes plus one child element per algorithm, and it can be cloned into
 * another analysis. Through m_Link, keyed by SerialNumber, a group finds its upstream and
 * downstream groups, creates algorithms for signals of matching type and passes the new signals
 * further downstream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Windows;

namespace Algorithm
{
    /// <summary>
    /// 分析数据类型
    /// </summary>
    public abstract class Group
    {
        #region define
        /// <summary>
        /// 算法组名称
        /// </summary>
        public const string XML_GROUP_NAME = "GroupName";
        /// <summary>
        /// 算法组类型
        /// </summary>
        public const string XML_GROUP_TYPE = "GroupType";
        /// <summary>
        /// 算法列表
        /// </summary>
        public const string XML_ALGORITHM = "DHAlgorithm";
        /// <summary>
        /// 组版本
        /// </summary>
        private const string XML_GROUP_VERSION = "GroupVersion";
        /// <summary>
        /// 组序列号
        /// </summary>
        private const string XML_GROUP_SERIAL = "SerialNumber";
        /// <summary>
        /// Attribute name for the group ID, written by SaveGroup and read back by LoadGroup.
        /// </summary>
        private const string XML_GROUP_ID = "GroupID";

        #endregion

        #region define

        /// <summary>
        /// 监视增加算法事件
        /// </summary>
        private EventHandler<AlgorithmChangeEventArgs> m_eventAddAlg;
        /// <summary>
        /// 监视删除算法事件
        /// </summary>
        private EventHandler<AlgorithmChangeEventArgs> m_eventDelAlg;
        /// <summary>
        /// 监视通知删除组事件
        /// </summary>
        private Action m_eventDelGroup;

        #endregion

        #region property

        /// <summary>
        /// 算法库查询
        /// </summary>
        public DHQuery m_AlgorithmQuery;
        /// <summary>
        /// 跨组绑定查询
        /// </summary>
        public IQuery m_Query;
        /// <summary>
        /// OnLine库查询接口
        /// </summary>
        public ILookupSignal m_OnlineSignalQuery;
        /// <summary>
        /// 当前项目引用
        /// </summary>
        public IProject m_Project;
        /// <summary>
        /// 关联组
        /// </summary>
        public Group m_AssociateGroup;
        /// <summary>
        /// 组所属于的分析
        /// </summary>
        public Analysis m_ParentAnalysis;
        /// <summary>
        /// 组在所属分析中的序号（从1起，与分析界面的行号一致；不属于分析时为0）
        /// </summary>
        public int iIndex
        {
            // IndexOf gives -1 when the parent analysis does not list this group, and -1 + 1 also
            // yields 0. For example, the third group of the analysis gets 3.
            get { return m_ParentAnalysis == null ? 0 : m_ParentAnalysis.Groups.IndexOf(this) + 1; }
        }
        /// <summary>
        /// 组间自动匹配的关键
        /// </summary>
        public ILink m_Link;
        /// <summary>
        /// 可选择的单位
        /// </summary>
        public List<String> m_CanSelUnits;

        #endregion

        /// <summary>
        /// 增加算法事件响应属性
        /// </summary>
        public event EventHandler<AlgorithmChangeEventArgs> EventAddAlgorithm
        {
            add
            {
                // The public events only wrap the private delegate fields, so the group raises
                // them itself by checking the field for null first.
                m_eventAddAlg += value;
            }
            remove
            {
                m_eventAddAlg -= value;
            }
        }

        /// <summary>
        /// 删除算法事件响应属性
        /// </summary>
        public event EventHandler<AlgorithmChangeEventArgs> EventDelAlgorithm
        {
            add
            {
                m_eventDelAlg += value;
            }
            remove
            {
                m_eventDelAlg -= value;
            }
        }

        /// <summary>
        /// 通知删除组事件响应接口
        /// </summary>
        public event Action EventDelGroup
        {
            add
            {
                m_eventDelGroup += value;
            }
            remove
            {
                m_eventDelGroup -= value;
            }
        }

        /// <summary>
        /// 设置组 对应的信号 分析 求更新 不会避免重复分析
        /// </summary>
        public void UpdateGroup()
        {
            // Only raises the flag; nothing in this class reads or clears it.
            m_IsUpdate = true;
        }

        /// <summary>
        ///  是否需要更新
        /// </summary>
        public bool m_IsUpdate;

        #region property

        /// <summary>
        /// 算法列表获取序列属性
        /// 不允许在这里修改顺序
        /// </summary>
        public int GroupType
        {
            get
            {
                return m_GroupType;
            }
        }

        /// <summary>
        /// 获取或者设置组名
        /// </summary>
        public string GroupName
        {
            get
            {
                return m_GroupName;
            }

            set
            {
                m_GroupName = value;
            }
        }

        /// <summary>
        /// 获取或者设置 组ID
        /// </summary>
        public int GroupID
        {
            get
            {
                return m_GroupID;
            }

            set
            {
                m_GroupID = value;
            }
        }

        /// <summary>
        /// 组信号列表
        /// </summary>
        public List<DHAlgorithm> Algorithms
        {
            get { return m_Algorithms; }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return m_SerialNumber;
            }
        }
        #endregion

        #region internal property

        /// <summary>
        /// 组的类型ID
        /// </summary>
        protected int m_GroupType;

        /// <summary>
        /// 组名
        /// </summary>
        protected string m_GroupName;

        /// <summary>
        /// 文件目录 非打开算法的临时目录
        /// </summary>
        protected string m_FileDirName;

        /// <summary>
        /// 是否在一个工程下的组
        /// </summary>
        protected bool m_IsPrjGroup;

        /// <summary>
        /// 组标识符
        /// </summary>
        protected int m_GroupID;

        /// <summary>
        /// 算法列表
        /// </summary>
        protected List<DHAlgorithm> m_Algorithms;

        /// <summary>
        /// 目录字符
        /// </summary>
        protected string m_GroupDir;

        /// <summary>
        /// 是否在线状态
        /// </summary>
        protected bool m_IsOnLine;

        /// <summary>
        /// 版本
        /// </summary>
        protected int m_GroupVersion;

        /// <summary>
        /// 采样数据引用
        /// </summary>
        protected CDataCollect m_SampleDataCollect;

        /// <summary>
        /// 事务引用
        /// </summary>
        protected EventCollect m_EventCollect;

        /// <summary>
        /// 是否保存数据
        /// </summary>
        protected bool m_IsSaveData;

        /// <summary>
        /// 是否是高速信号采样
        /// </summary>
        protected bool m_IsHighSpeedSample = false;

        /// <summary>
        /// 序列号
        /// </summary>
        protected string m_SerialNumber;

        #endregion
        /// <summary>
        /// Activator.CreateInstance in Clone needs every subclass to keep a public parameterless
        /// constructor.
        /// </summary>
        public Group()
        {
            m_GroupDir = "";
            m_Algorithms = new List<DHAlgorithm>();
            m_IsOnLine = false;
            m_IsSaveData = true;
            m_IsHighSpeedSample = false;
            m_GroupVersion = 0;

            // Every new group gets a unique serial number. LoadGroup replaces it with the saved
            // one, and m_Link lookups in the auto-link methods use this value as the group key.
            m_SerialNumber = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 该组是否是在线分析的
        /// </summary>
        /// <returns></returns>
        public bool IsOnLine()
        {
            return m_IsOnLine;
        }

        /// <summary>
        /// 获取组状态 组中的算法 信号为保存 is save
        /// </summary>
        /// <returns>是否保存</returns>
        public bool GetGroupIsSave()
        {
            // result stays true, so the comparison asks whether each output signal stores its
            // data. Any signal that does not makes the method return false; the break only leaves
            // the inner loop, and isSave cannot become true again.
            bool isSave = true;
            bool result = true;
            for (int i = 0; i < Algorithms.Count; i++)
            {
                DHAlgorithm alg = Algorithms[i];
                for (int j = 0; j < alg.DesSignals.Count; j++)
                {
                    if (result != alg.DesSignals[j].IsStoreData())
                    {
                        isSave = false;
                        break;
                    }
                }
            }
            return isSave;
        }

        /// <summary>
        /// 获取当前组状态 当前组包含的算法及其输出信号的 状态 是 分析完成和完整状态 还是 无效状态
        /// </summary>
        /// <returns>0 为分析完成和完整状态 1为 无效状态 2 为分析</returns>
        public int GetGroupSignalStatus()
        {
            // Stays 2 when no algorithm has output signals, including an empty group.
            int groupStatus = 2;
            for (int i = 0; i < Algorithms.Count; i++)
            {
                DHAlgorithm alg = Algorithms[i];
                if (alg.DesSignals.Count == 0)
                {
                    continue;
                }
                // Only the first output signal of the first algorithm that has any is taken as the
                // status of the whole group; later signals are not checked.
                groupStatus = alg.DesSignals[0].GetSignalStatus();
                break;
            }
            return groupStatus;
        }

        /// <summary>
        /// The number of output signals of the group's algorithms.
        /// </summary>
        public int GetSignalCount()
        {
            int count = 0;
            for (int i = 0; i < Algorithms.Count; i++)
            {
                // Sums output signals over all algorithms; for example, algorithms with 2, 0 and 3
                // outputs give 5.
                count += Algorithms[i].DesSignals.Count;
            }
            return count;
        }

        /// <summary>
        /// Whether any algorithm of the group has an output signal.
        /// </summary>
        public bool HasSignal
        {
            get { return GetSignalCount() > 0; }
        }

        /// <summary>
        /// 判断当前组下的算法输出通道是否有离线信号
        /// </summary>
        /// <returns>有返回true </returns>
        public bool HasSignalOFFLine()
        {
            bool isOffLine = false;
            for (int i = 0; i < Algorithms.Count; i++)
            {
                DHAlgorithm alg = Algorithms[i];

                for (int j = 0; j < alg.DesSignals.Count; j++)
                {
                    // Any single offline output signal is enough; once isOffLine is true it is
                    // never reset, so the remaining algorithms do not change the result.
                    if (alg.DesSignals[j].GetSignalStatus() == SignalAttri.SIGNAL_STATUS_OFFLINE)
                    {
                        isOffLine = true;
                        break;
                    }
                }
            }
            return isOffLine;
        }


        /// <summary>
        /// 改变算法下的信号状态
        /// </summary>
        /// <param name="state">信号状态</param>
        public void ChangeGroupSignalStatus(int state)
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                DHAlgorithm alg = Algorithms[i];

                for (int j = 0; j < alg.DesSignals.Count; j++)
                {
                    // Writes the state straight onto each output signal, unlike
                    // SetAllSignalStatus, which leaves the work to each algorithm's
                    // SetAlgSignalStatus.
                    alg.DesSignals[j].SetSignalStatus(state);
                }
            }
        }


        /// <summary>
        /// 修改算法输出信号是否存盘
        /// </summary>
        public void ChangeSaveFileStatus(List<String> lstSignalSerialNumber, bool isSaveFile)
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                // Each algorithm decides which of its output signals match the serial numbers in
                // the list.
                Algorithms[i].ChangeSaveFileStatus(lstSignalSerialNumber, isSaveFile);
            }
        }

        /// <summary>
        /// 设置组所在组目录
        /// </summary>
        public void SetDir(string dir)
        {
            // A project group with a non-empty subdirectory name gets its own folder under dir;
            // for example, dir "Runs" and m_FileDirName "G1" give "Runs\G1". Otherwise the group
            // uses dir itself.
            if (m_IsPrjGroup && !string.IsNullOrEmpty(m_FileDirName))
            {
                m_GroupDir = dir + "\\" + m_FileDirName;
            }
            else
            {
                m_GroupDir = dir;
            }

            // The directory is created at once, so later algorithm SetDir calls and file
            // operations can assume it exists.
            if (Directory.Exists(m_GroupDir) == false)
            {
                Directory.CreateDirectory(m_GroupDir);
            }
        }


        /// <summary>
        /// 关闭组中的各个打开算法 该方法仅仅支持临时打开算法 不保存数据
        /// </summary>
        public virtual void CloseAllFile()
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                m_Algorithms[i].CloseFile();
            }
        }

        /// <summary>
        /// 注入采样 事务 临时信号库数据
        /// </summary>
        /// <param name="dataCollect"></param>
        /// <param name="eventCollect"></param>
        public void SetCollect(CDataCollect dataCollect, EventCollect eventCollect)
        {
            // Algorithms that already exist get the new collections here. The fields stored below
            // are passed by InitialAlgorithm to algorithms that are set up later.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                m_Algorithms[i].SetCollect(dataCollect, eventCollect);
            }

            m_SampleDataCollect = dataCollect;
            m_EventCollect = eventCollect;
        }

        #region load and save

        /// <summary>
        /// 保存算法组
        /// </summary>
        /// <param name="node">算法组节点</param>
        public virtual void SaveGroup(XmlElement node)
        {
            /******************** 保存组信息 Start****************/
            node.SetAttribute(XML_GROUP_TYPE, m_GroupType.ToString());
            // The ID and version are written as decimal text; LoadGroup parses the ID back with
            // Int32.TryParse.
            node.SetAttribute(XML_GROUP_ID, GroupID.ToString());
            // 保存名称
            node.SetAttribute(XML_GROUP_NAME, GroupName);
            node.SetAttribute(XML_GROUP_VERSION,
                m_GroupVersion.ToString());
            // The serial number is saved so that links keyed by it still match after reloading.
            node.SetAttribute(XML_GROUP_SERIAL, SerialNumber);
            /******************** 保存组信息 End****************/

            for (int i = 0; i < Algorithms.Count; i++)
            {
                // 保存算法
                XmlElement nodechild =
                    node.OwnerDocument.CreateElement(XML_ALGORITHM);

                // Each algorithm element is attached to the group node before the algorithm writes
                // its own content into it.
                node.AppendChild(nodechild);

                Algorithms[i].SaveAlgorithm(nodechild);
            }
        }

        /// <summary>
        /// 加载保存算法组
        /// </summary>
        /// <param name="node">保存的节点</param>
        /// <param name="analysisDir">隶属于分析的目录</param>
        /// <param name="isNew">是否是新算法</param>
        /// <param name="isOnLine"> 是否是在线算法 在线算法 需要将可配置状态修改</param>
        public virtual void LoadGroup(XmlNode node, string analysisDir, bool isNew, bool isOnLine)
        {
            // SetDir runs before any algorithm loads, so m_GroupDir is valid when it is passed to
            // LoadDHAlgorithm below.
            SetDir(analysisDir);
            m_IsOnLine = isOnLine;

            XmlNode tempNode;

            // Each attribute is optional; a missing one leaves the current value, such as the
            // constructor's fresh serial number.
            tempNode = node.Attributes[XML_GROUP_NAME];
            if (tempNode != null)
            {
                m_GroupName = tempNode.InnerText;
            }

            tempNode = node.Attributes[XML_GROUP_ID];
            if (tempNode != null)
            {
                // When the text is not a valid integer, TryParse sets m_GroupID to 0 instead of
                // leaving the earlier value.
                Int32.TryParse(tempNode.InnerText, out m_GroupID);
            }

            tempNode = node.Attributes[XML_GROUP_SERIAL];
            if (tempNode != null)
            {
                m_SerialNumber = tempNode.InnerText;
            }

            // Group type and version are not read back here; only child elements named like
            // XML_ALGORITHM are loaded as algorithms.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode child = node.ChildNodes[i];

                if (child.Name == XML_ALGORITHM)
                {
                    // An algorithm element without an AlgType attribute is skipped without an
                    // error.
                    tempNode = child.Attributes.GetNamedItem("AlgType");
                    if (tempNode == null)
                    {
                        continue;
                    }

                    int nAlgType = ObdeVio.ExtFun.ToInt(tempNode.Value);

                    // The subclass factory picks the concrete algorithm from its numeric type; the
                    // algorithm then loads its own settings from the element and the group
                    // directory.
                    DHAlgorithm alg = this.CreateDHAlgorithm(nAlgType);
                    alg.LoadDHAlgorithm(child, m_GroupDir, isNew, isOnLine);
                }
            }
        }

        #endregion

        #region 用于实时分析的数据区

        /// <summary>
        /// 准备采样
        /// </summary>
        /// <param name="sampleInfo">采样信息</param>
        public virtual void PrepareSample(Sample_Info sampleInfo)
        {
            // Algorithms are prepared before the group copies the save-data and high-speed flags,
            // which GetSaveDataGroup and subclasses read later.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                m_Algorithms[i].PrepareSample(sampleInfo);
            }
            m_IsSaveData = sampleInfo.m_IsSaveData;

            m_IsHighSpeedSample = sampleInfo.m_IsHighSpeedSample;
        }

        #endregion

        /// <summary>
        /// 清除关联算法组
        /// </summary>
        public void ClearAssicate()
        {
            for (int j = 0; j < m_Algorithms.Count; j++)
            {
                m_Algorithms[j].ClearAssicate();
            }
            // The group's own association is cleared only after every algorithm has dropped its
            // association.
            m_AssociateGroup = null;
        }

        /// <summary>
        /// 清除组内算法数据
        /// </summary>
        public virtual void ClearData()
        {
            for (int j = 0; j < m_Algorithms.Count; ++j)
            {
                m_Algorithms[j].ClearData();
            }
        }

        /// <summary>
        /// 增加算法组中的一个算法
        /// </summary>
        /// <param name="algorithm">算法实例</param>
        public void AddAlgorithm(DHAlgorithm algorithm)
        {
            // A null algorithm is ignored and raises no event.
            if (algorithm == null)
            {
                return;
            }

            m_Algorithms.Add(algorithm);
            // The add event fires after the algorithm is in the list, so handlers already see it
            // in Algorithms.
            if (m_eventAddAlg != null)
            {
                m_eventAddAlg(this, new AlgorithmChangeEventArgs(this, algorithm));
            }
        }

        /// <summary>
        /// 删除算法组中的全部算法
        /// </summary>
        public void DeleteAllAlgorithm()
        {
            // For each algorithm, the output signal files are deleted before DelAlgorithm, and the
            // delete event fires while the algorithm is still in the list. The list is cleared
            // only after the loop, so the indexes stay valid while it runs.
            for (int i = 0; i < Algorithms.Count; i++)
            {
                for (int j = 0; j < Algorithms[i].DesSignals.Count; j++)
                {
                    Algorithms[i].DesSignals[j].DelFile();
                }
                Algorithms[i].DelAlgorithm();

                if (m_eventDelAlg != null)
                {
                    m_eventDelAlg(this, new AlgorithmChangeEventArgs(this, Algorithms[i]));
                }
            }

            m_Algorithms.Clear();
        }

        /// <summary>
        /// 删除组内的算法
        /// </summary>
        /// <param name="algorithm">算法实例</param>
        public virtual void DeleteAlgorithm(DHAlgorithm algorithm)
        {
            if (algorithm == null)
            {
                return;
            }

            // Deletion order: output signal files first, then the algorithm's own cleanup, then
            // removal from the list, and only then the delete event, so handlers no longer find
            // the algorithm in Algorithms.
            int nDesCount = algorithm.DesSignals.Count;

            for (int i = 0; i < nDesCount; i++)
            {
                Signal delSignal = algorithm.DesSignals[i];
                delSignal.DelFile();
            }

            algorithm.DelAlgorithm();

            m_Algorithms.Remove(algorithm);

            if (m_eventDelAlg != null)
            {
                m_eventDelAlg(this, new AlgorithmChangeEventArgs(this, algorithm));
            }
        }

        /// <summary>
        /// 判断是否存在该信号类型
        /// </summary>
        /// <returns>返回判断结果</returns>
        public bool IsExistSignalType(int signalType)
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                // Returns true at the first algorithm that reports the signal type; an empty group
                // gives false.
                if (m_Algorithms[i].IsExistSignalType(signalType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 查找信号
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="serialNumber">序列号</param>
        /// <returns>返回查找信号</returns>
        public Signal FindSignal(int signalType, string serialNumber)
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                for (int j = 0; j < Algorithms[i].DesSignals.Count; j++)
                {
                    // The first output signal that matches both type and serial number wins; null
                    // means no algorithm has such a signal.
                    if (Algorithms[i].DesSignals[j].IsSameSignal(signalType, serialNumber))
                    {
                        return Algorithms[i].DesSignals[j];
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// 查找信号
        /// </summary>
        /// <param name="serialNumber">序列号</param>
        /// <returns>返回信号指针</returns>
        public Signal FindSignal(string serialNumber)
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                // 再查找序列号
                int j;
                // The inner loop ends either at the matching index or at Count, so j < Count below
                // means a match was found in this algorithm.
                for (j = 0; j < Algorithms[i].DesSignals.Count; j++)
                {
                    if (serialNumber == Algorithms[i].DesSignals[j].GetSerialNumber())
                    {
                        break;
                    }
                }

                if (j < Algorithms[i].DesSignals.Count)
                {
                    return Algorithms[i].DesSignals[j];
                }
            }
            return null;
        }

        /// <summary>
        /// 算法组本身删除
        /// </summary>
        public void DelGroup()
        {
            // Every algorithm runs DelAlgorithm, and a delete event is raised for it, before the
            // list is cleared.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                // 删除信号文件
                m_Algorithms[i].DelAlgorithm();

                if (m_eventDelAlg != null)
                {
                    m_eventDelAlg(this, new AlgorithmChangeEventArgs(this, m_Algorithms[i]));
                }
            }

            m_Algorithms.Clear();

            DelAllFile();

            // The group-deletion notice is raised last, after the algorithm list is already empty.
            if (m_eventDelGroup != null)
            {
                m_eventDelGroup();
            }
        }

        /// <summary>
        /// 删除组内所有已打开算法 关闭关联
        /// 删除组文件
        /// </summary>
        public void CloseGroup()
        {
            // Unlike DeleteAlgorithm and DelGroup, closing raises no algorithm-deleted events; it
            // only closes each algorithm and empties the list.
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                m_Algorithms[i].CloseAlgorithm();
            }

            m_Algorithms.Clear();
        }

        /// <summary>
        /// 删除组所对应所有的文件 用户专用 计算过程中删除可能导致异常
        /// </summary>
        protected virtual void DelAllFile()
        {
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                // Declared virtual so subclasses can remove further group files; the base version
                // only forwards to each algorithm.
                m_Algorithms[i].DelAllFile();
            }
        }

        /// <summary>
        /// 获取算法
        /// </summary>
        /// <param name="desSignal">信号</param>
        /// <param name="alg">算法</param>
        /// <returns>查找成功返回</returns>
        public bool GetAlgorithm(Signal desSignal, out DHAlgorithm alg)
        {
            // alg is set to null first so the out value is defined when the method returns false.
            alg = null;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                DHAlgorithm temp = m_Algorithms[i];

                for (int j = 0; j < temp.DesSignals.Count; j++)
                {
                    // Signals are compared with ==, so a different Signal object with the same
                    // serial number does not match; FindSignal(string) matches by serial number
                    // instead.
                    if (temp.DesSignals[j] == desSignal)
                    {
                        alg = temp;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 当前组是否存在该源信号
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public bool IsExistSourceSignal(Signal signal)
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                DHAlgorithm temp = m_Algorithms[i];

                for (int j = 0; j < temp.SourceSignals.Count; j++)
                {
                    // Searches the algorithms' input signals rather than their outputs; true at
                    // the first algorithm that uses the signal.
                    if (temp.SourceSignals[j] == signal)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 查找信号对应的原始算法
        /// </summary>
        /// <param name="sourceSignal">原始信号</param>
        /// <returns>算法</returns>
        public DHAlgorithm FindAlgBaseSourceSignal(Signal sourceSignal)
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                DHAlgorithm temp = m_Algorithms[i];

                for (int j = 0; j < temp.SourceSignals.Count; j++)
                {
                    // Returns the first algorithm that takes the signal as input. AutoLink and
                    // DelAutoLink rely on this to tell whether a source signal is already bound in
                    // this group.
                    if (temp.SourceSignals[j] == sourceSignal)
                    {
                        return temp;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 组里所有信号
        /// </summary>
        /// <returns>信号列表</returns>
        public List<Signal> GetAllDesSignals()
        {
            List<Signal> signalList = new List<Signal>();

            for (int i = 0; i < Algorithms.Count; i++)
            {
                // Outputs of all algorithms are collected into a new list and then ordered with
                // Signal.SortSignal, so the result does not follow algorithm order.
                signalList.AddRange(Algorithms[i].DesSignals);
            }
            signalList.Sort(Signal.SortSignal);
            return signalList;
        }

        /// <summary>
        /// 依据信号找到其对应的算法 返回其信号列表
        /// </summary>
        /// <param name="_signal">信号</param>
        /// <returns>返回列表</returns>
        public List<Signal> GetDesSignalBySource(Signal _signal)
        {
            // A null signal, or one that no algorithm uses as input, yields an empty list, never
            // null.
            if (_signal == null)
            {
                return new List<Signal>();
            }

            DHAlgorithm alg = this.FindAlgBaseSourceSignal(_signal);
            if (alg != null)
            {
                return alg.DesSignals;
            }

            return new List<Signal>();
        }

        /// <summary>
        /// 得到目标信号对应算法
        /// </summary>
        /// <param name="desSignal">目标信号</param>
        /// <returns>算法</returns>
        public DHAlgorithm FindAlgBaseDesSignal(Signal desSignal)
        {
            for (int algIndex = 0; algIndex < m_Algorithms.Count; ++algIndex)
            {
                DHAlgorithm alg = m_Algorithms[algIndex];
                for (int sigIndex = 0; sigIndex < alg.DesSignals.Count; ++sigIndex)
                {
                    // Same search as GetAlgorithm, but it returns the algorithm, or null, instead
                    // of a bool with an out parameter.
                    if (alg.DesSignals[sigIndex] == desSignal)
                    {
                        return alg;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 将该算法组下所有算法的原始信号列表罗列出来
        /// </summary>
        /// <returns>算法列表</returns>
        public List<Signal> GetSourceList()
        {
            List<Signal> sourceSignalLIst = new List<Signal>();

            for (int j = 0; j < Algorithms.Count; j++)
            {
                // Signals are not de-duplicated; a signal that feeds two algorithms appears twice.
                sourceSignalLIst.AddRange(Algorithms[j].SourceSignals);
            }

            return sourceSignalLIst;
        }

        /// <summary>
        /// 最终创建算法的接口
        /// </summary>
        /// <param name="t">类型</param>
        /// <returns>创建算法</returns> 
        public abstract DHAlgorithm CreateDHAlgorithm(int t);

        /// <summary>
        /// 初始化算法
        /// </summary>
        /// <param name="alg">算法</param>
        protected void InitialAlgorithm(DHAlgorithm alg)
        {
            // The algorithm receives the group's online flag, queries, collections, directory,
            // parent and project first. InitAlgorithm is called last so that it can rely on all of
            // them.
            alg.SetOnLineStatus(m_IsOnLine);

            alg.m_AlgorithmQuery = this.m_AlgorithmQuery;

            alg.SetCollect(m_SampleDataCollect, m_EventCollect);

            alg.SetDir(m_GroupDir);

            alg.m_ParentGroup = this;

            alg.m_Query = m_Query;

            alg.m_OnlineSignalQuery = m_OnlineSignalQuery;

            alg.m_Project = m_Project;

            alg.InitAlgorithm();
        }

        /// <summary>
        /// 获取输入信号列表
        /// </summary>
        /// <param name="nIndex">注意有时候同一组相同算法输入有多种类型 比如误差变声器 为多种参考输入</param>
        /// <returns></returns>
        public List<int> GetInputSignalID(int nIndex = 0)
        {
            // 加载算法类型
            if (this.m_AlgorithmQuery != null)
            {
                // nIndex chooses which input-type list of this group type is asked for; with no
                // query an empty list comes back.
                return this.m_AlgorithmQuery.GetGroupInputSignalType(m_GroupType, nIndex);
            }
            return new List<int>();
        }

        #region Analysis Common

        /// <summary>
        /// 组拷贝
        /// </summary>
        /// <param name="cloneParentAnalysis">目标 </param>
        /// <param name="passParam">各种引用</param>
        /// <param name="directory">目录</param>
        /// <param name="isNew">是否新加算法</param>
        /// <returns></returns>
        public virtual Group Clone(Analysis cloneParentAnalysis, PassParam passParam, string directory, bool isNew)
        {
            // Creates an empty instance of the same concrete subclass; the fields below are copied
            // one by one and the algorithms are cloned afterwards.
            Group group = (Group)Activator.CreateInstance(this.GetType());

            // This sets the association on the source group, pointing it at the new clone, not on
            // the clone.
            if (passParam.isAssciate)
            {
                // 关联此组
                m_AssociateGroup = group;
            }

            // 这个赋值值只对算法有用
            group.m_AlgorithmQuery = this.m_AlgorithmQuery;

            group.m_GroupType = m_GroupType;

            group.m_GroupID = m_GroupID;

            group.m_GroupName = m_GroupName;

            // The clone has no algorithms yet, so SetCollect here only stores the collections
            // taken from passParam on the clone.
            group.SetCollect(passParam.datacollect, passParam.eventcollect);

            group.m_Query = passParam.query;

            group.m_CanSelUnits = m_CanSelUnits;

            group.m_OnlineSignalQuery = this.m_OnlineSignalQuery;

            group.m_Project = m_Project;
            group.m_ParentAnalysis = cloneParentAnalysis;

            // A clone always starts offline, whatever the source group's online state is.
            group.m_IsOnLine = false;

            // The directory is set before the algorithm clones are made, because each of them
            // receives group.m_GroupDir. m_IsPrjGroup and m_FileDirName are not copied, so the
            // folder depends on what a fresh instance holds.
            group.SetDir(directory);

            // InitialGroup runs before the algorithms are added; the base version does nothing and
            // returns true.
            group.InitialGroup();

            foreach (DHAlgorithm alg in m_Algorithms)
            {
                DHAlgorithm temp = alg.Clone(group, passParam, group.m_GroupDir, isNew);
                // AddAlgorithm raises the clone's add event, but handlers can only be attached to
                // the clone after Clone returns.
                group.AddAlgorithm(temp);
            }

            return group;
        }

        /// <summary>
        /// 界面调用停止分析数据函数 调用该组里的函数
        /// </summary>
        public virtual void StopSample()
        {
            // Resets the flags to the values the constructor sets, then lets every algorithm stop.
            m_IsSaveData = true;
            m_IsHighSpeedSample = false;

            foreach (DHAlgorithm alg in Algorithms)
            {
                alg.StopSample();
            }
        }

        /// <summary>
        /// 当其他run中打开从原始信号的情况，替换算法源信号
        /// </summary>
        /// <param name="dictionary">信号序列号 到信号的映射</param>
        public virtual void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            foreach (DHAlgorithm alg in Algorithms)
            {
                // Each algorithm swaps its source signals for the ones in the map, which is keyed
                // by signal serial number.
                alg.ReplaceSourceSignalAfterClone(dictionary);
            }
        }

        /// <summary>
        /// 当其他run中打开从原始信号的情况，替换算法源信号
        /// </summary>
        /// <param name="sourceserials">原始信号序列号用来查找的列表</param>
        /// <param name="signals">替换的新信号</param>
        /// <param name="look">查询接口</param>
        /// <param name="sourceTimeAnalysis">原有</param>
        /// <param name="desTimeAnalysis">新的</param>
        public virtual void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials,
            List<Signal> signals,
            ILookupSignal look,
            ITimeAnalysisQuery sourceTimeAnalysis,
            ITimeAnalysisQuery desTimeAnalysis)
        {
            foreach (DHAlgorithm alg in Algorithms)
            {
                // All arguments are passed unchanged to every algorithm; the group adds no logic
                // of its own.
                alg.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look,
                    sourceTimeAnalysis, desTimeAnalysis);
            }
        }

        /// <summary>
        /// 改变算法组信号状态
        /// </summary>
        /// <param name="signalStatus">信号状态</param>
        public void SetAllSignalStatus(int signalStatus)
        {
            //循环修改每个算法
            for (int i = 0; i < Algorithms.Count; i++)
            {
                // The change is left to each algorithm's SetAlgSignalStatus, unlike
                // ChangeGroupSignalStatus, which writes each output signal itself.
                Algorithms[i].SetAlgSignalStatus(signalStatus);
            }
        }

        /// <summary>
        /// 将算法组中的所有输出信号设置为 不调用被调用过的
        /// </summary>
        /// <param name="isValid"></param>
        public void SetAllSignalValid(int isValid)
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                // The value is an int rather than a bool and is passed unchanged to every
                // algorithm.
                m_Algorithms[i].SetAllSignalValid(isValid);
            }
        }

        /// <summary>
        /// 批量组里所有算法
        /// </summary>
        public void CheckAllSignalValid()
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                Algorithms[i].CheckAllSignalValid();
            }
        }

        /// <summary>
        /// 判断算法组是否被修改
        /// </summary>
        /// <returns>修改返回true</returns>
        public bool IsModify()
        {
            //循环修改每个算法
            for (int i = 0; i < Algorithms.Count; i++)
            {
                // Returns true at the first modified algorithm; an empty group counts as
                // unmodified.
                if (Algorithms[i].IsModify())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 设置是否是在线模式
        /// </summary>
        /// <param name="isOnLine">是否为在线状态</param>
        public void SetOnLineStatus(bool isOnLine)
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                // The algorithms are switched before the group's own flag, which InitialAlgorithm
                // gives to algorithms set up later.
                Algorithms[i].SetOnLineStatus(isOnLine);
            }

            m_IsOnLine = isOnLine;
        }

        #endregion

        /// <summary>
        /// 获得组算法类名
        /// </summary>
        /// <returns>能查询到块算法字符 否则为空字符</returns>
        public string GetGroupAlgName()
        {
            if (m_AlgorithmQuery != null)
            {
                // The name comes from the algorithm query for this group type; an empty string
                // means no query is set.
                return this.m_AlgorithmQuery.GetGroupName(this.m_GroupType);
            }
            return "";
        }

        /// <summary>
        /// 获取组下的summary显示名字 不直接使用该函数 GetGroupAlgName
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetMathShowGroupName(int index = 0)
        {
            if (this.m_AlgorithmQuery != null)
            {
                // index selects one of the display names for the group type; the result is empty
                // when no query is set.
                return this.m_AlgorithmQuery.GetMathShowGroupName(this.m_GroupType, index);
            }
            return "";
        }

        /// <summary>
        /// 调用组内算法第一次创建的 参数初始化
        /// </summary>
        /// <returns></returns>
        public virtual bool InitialGroup()
        {

            // Base version for groups with nothing to set up; Clone calls it before adding
            // algorithms.
            return true;
        }

        /// <summary>
        /// 算法组重新打开run调用该函数 将增加两个参数分别是需要替换的原始信号序列号 新的信号
        /// 由于可能会串在开始也可能在组里。
        /// </summary>
        /// <param name="find">查询接口打开原始信号</param>
        public virtual void RepalceSourceSignalAfterOpenRun(ILookupSignal find)
        {
            for (int i = 0; i < Algorithms.Count; ++i)
            {
                DHAlgorithm alg = m_Algorithms[i];
                // Each algorithm uses the lookup to reopen and replace its own source signals.
                alg.RepalceSourceSignalAfterOpenRun(find);
            }
        }

        /// <summary>
        /// 历史回顾调用
        /// </summary>
        /// <param name="iFind">原始信号查询接口</param>
        /// <param name="sourceTimeAnalysis">原始信号时间轴</param>
        /// <param name="desTimeAnalysis">新打开run信号时间轴</param>
        public virtual void RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis,
            ITimeAnalysisQuery desTimeAnalysis)
        {
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                DHAlgorithm alg = m_Algorithms[i];
                // The lookup and both time axes are passed to every algorithm, which does the
                // actual replacing.
                alg.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            }
        }

        /// <summary>
        /// 算法删除原始信号引发算法删除
        /// </summary>
        /// <param name="delSignal">删除信号</param>
        public virtual void DelSignal(Signal delSignal)
        {
            // Matching algorithms are collected first and deleted in a second loop, because
            // DeleteAlgorithm removes items from m_Algorithms and would shift indexes during the
            // scan.
            List<DHAlgorithm> delAlgList = new List<DHAlgorithm>();

            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                if (!m_Algorithms[i].IsExistSourceSignal(delSignal))
                {
                    continue;
                }

                delAlgList.Add(m_Algorithms[i]);
            }

            for (int i = 0; i < delAlgList.Count; i++)
            {
                // Each deletion removes the output signal files and raises the algorithm-deleted
                // event.
                this.DeleteAlgorithm(delAlgList[i]);
            }
        }

        /// <summary>
        /// 由于算法内部信号支持该算法内信号的组内的其他算法访问 故一个算法BUFFER个数
        /// 可能不是一个 认为BUFFER不循环使用 每个算法生成BUFFER个数的总个数
        /// Func 改变算法 组 该算法的 信号BufferCount 个数 并将之前对应的信号归零
        /// </summary>
        public void ChangeMemoryBufferCount()
        {
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                // Each algorithm resets its own buffer count and the signals tied to it; the group
                // only forwards the call.
                m_Algorithms[i].ChangeMemoryBufferCount();
            }
        }

        /// <summary>
        /// 单通道信号 在不能适用循环BUFFER 且又为循环显示模式下 Jump 为 2 用于跳转Buffer
        /// 在其他情况下为0 实际个数 Config地方需要 调用该函数求和进行最大Bufferz
        /// </summary>
        /// <returns></returns>
        public int NeedJumpBufferCount()
        {
            int value = 0;
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                // The group total is the sum over its algorithms; for example, two algorithms
                // needing 2 and 0 jump buffers give 2.
                value += m_Algorithms[i].NeedJumpBufferCount();
            }

            return value;
        }

        /// <summary>
        /// 一般信号 的状态个数 函数提供给config
        /// </summary>
        /// <returns>返回状态个数</returns>
        public int NeedStatBufferCount()
        {
            int value = 0;
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                // Sum of per-algorithm state buffer counts; an empty group gives 0.
                value += m_Algorithms[i].NeedStatBufferCount();
            }

            return value;
        }

        /// <summary>
        /// 取得算法组对应的需要配置文件的数量
        /// </summary>
        /// <returns>数量</returns>
        public int NeedSerialBufferCount()
        {
            int dCount = 0;
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                // Sum of per-algorithm counts; an empty group needs 0.
                dCount += m_Algorithms[i].NeedSerialBufferCount();
            }

            return dCount;
        }

        /// <summary>
        /// 为分析提供所需最小内存
        /// </summary>
        /// <param name="needBufferSize"></param>
        /// <returns></returns>
        public int NeedOneBlockBufferSize(ref int needBufferSize)
        {
            // needBufferSize is passed by reference through every algorithm in turn, so each can
            // update it. The return value is the separate sum of what each algorithm returns.
            int retSize = 0;
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                retSize += m_Algorithms[i].NeedOneBlockBufferSize(ref needBufferSize);
            }

            return retSize;
        }

        /// <summary>
        /// 算法需要文件操作的个数 考虑到待检测数据块存储 这部分中的数据 需要考虑BUFFER 循环使用时的
        /// 缓冲部分的预处理 Optimize 函数提供了可选项
        /// </summary>
        /// <returns>文件操作数量</returns>
        public virtual int GetFileOperatorCount()
        {
            int cTemp = 0;
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                // Virtual so subclasses can add their own file operations to the per-algorithm
                // sum.
                cTemp += m_Algorithms[i].GetFileOperatorCount();
            }

            return cTemp;
        }

        /// <summary>
        /// 设置该组的时间 设置每个算法的起始时间
        /// </summary>
        /// <param name="tmSampleTime">采样时间</param>
        public void SetSampleTime(long tmSampleTime)
        {
            // 设置起始时间
            for (int i = 0; i < Algorithms.Count; ++i)
            {
                // Every algorithm receives the same start time.
                Algorithms[i].SetSampleTime(tmSampleTime);
            }
        }

        /// <summary>
        /// 得到Buffer的单位
        /// </summary>
        /// <param name="blockSize"></param>
        public void GetMinContinueDataCount(ref int blockSize)
        {
            for (int i = 0; i < Algorithms.Count; ++i)
            {
                // blockSize is passed by reference through every algorithm, and each may change
                // it; its final value is whatever the last algorithm leaves.
                Algorithms[i].GetMinContinueDataCount(ref blockSize);
            }
        }

        /// <summary>
        /// 计算时间区间对应的信号范围
        /// </summary>
        /// <param name="instantIndex"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="pos"></param>
        public virtual void CalRange(int instantIndex, double startTime, double endTime, double pos)
        {
            for (int i = 0; i < Algorithms.Count; ++i)
            {
                // The instant index, time window and position go unchanged to every algorithm,
                // which works out its own signal range.
                Algorithms[i].CalRange(instantIndex, startTime, endTime, pos);
            }
        }

        /// <summary>
        /// 获取实际判断是否保存数据的组
        /// </summary>
        /// <param name="isIgnoreSaveDataStatus">忽略保存数据状态</param>
        /// <returns>保存所的算法组</returns>
        protected Group GetSaveDataGroup(bool isIgnoreSaveDataStatus = false)
        {
            // 不忽略保存数据状态且本组不保存数据
            if (!isIgnoreSaveDataStatus && !m_IsSaveData)
            {
                // When saving is off and not ignored, the caller gets null. Otherwise an online
                // group answers with its associated group, which may also be null, and an offline
                // group answers with itself.
                return null;
            }

            Group group = null;

            if (m_IsOnLine)
            {
                // 在线时使用关联组
                group = m_AssociateGroup;
            }
            else
            {
                group = this;
            }

            return group;
        }

        #region 处理相关参数

        /// <summary>
        /// 判断是否打开自运行 指定输出信号 处理相关参数
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public virtual bool IsSameParamGroup(Group group)
        {
            // Only the group type and the algorithm count are compared; algorithm parameters are
            // left to LinkAssicate or to overrides.
            if (m_GroupType != group.m_GroupType)
            {
                return false;
            }

            if (m_Algorithms.Count != group.m_Algorithms.Count)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 算法组关联相同的算法数据
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public bool LinkAssicate(Group group)
        {
            // Algorithms are paired by index, so both groups must hold them in the same order.
            if (this.m_Algorithms.Count != group.m_Algorithms.Count)
            {
                return false;
            }

            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                // Each pair must first have the same parameters and then link successfully; the
                // first failing pair makes the method return false.
                if (!m_Algorithms[i].IsSameParam(group.m_Algorithms[i]))
                {
                    return false;
                }

                if (!m_Algorithms[i].LinkAssicate(group.m_Algorithms[i]))
                {
                    return false;
                }
            }

            // The association is set only when every pair has passed.
            m_AssociateGroup = group;
            return true;
        }

        /// <summary>
        /// 是否组支持编辑公式计算
        /// </summary>
        /// <returns>是否支持公式计算 默认为false</returns>
        public virtual bool IsSupportEditMath()
        {
            // Base groups do not support edited formulas; subclasses that do override this.
            return false;
        }


        /// <summary>
        /// 是否是需要组 根据IsNeedGroup 组中算法状态是否需要对关联状态做出修改
        /// </summary>
        /// <returns></returns>
        public virtual bool IsNeedGroup()
        {
            // Base groups return false; subclasses decide whether algorithm state should change
            // the association.
            return false;
        }

        /// <summary>
        /// 获取算法刻度后面的详细刻度
        /// </summary>
        /// <returns></returns>
        public virtual string GetAlgParamDetail()
        {
            // Base groups have no extra detail and return an empty string.
            return "";
        }

        #endregion

        #region 组间连接

        /// <summary>
        /// 查找源数据组中的信号 依次创建算法 组算法不会改动之前的结构信息 IsValid 值表明信号创建算法
        /// 状态是否可用
        /// </summary>
        /// <param name="sourceGroup">源初组</param>
        /// <param name="signals">信号列表</param>
        /// <returns>自动匹配算法</returns>
        public bool AutoLink(Group sourceGroup, List<Signal> signals)
        {
            // The base GetAllDesSignalID returns an empty list, so unless a subclass overrides it
            // this check fails and AutoLink returns false. It also returns false when no link
            // object is set.
            if (!IsExistValidSignalType(sourceGroup) || m_Link == null)
            {
                return false;
            }

            // 将已经匹配的源算法中不存在的重新绑定
            List<string> sourceGroupList = m_Link.GetSourceGroup(this.SerialNumber);

            // 如果源串号为空表示删除了绑定 移除绑定算法
            if (sourceGroupList.Count == 0)
            {
                // With no upstream group registered for this group's serial number, the algorithms
                // whose inputs are no longer among the source group's outputs are removed.
                DelAlgorithmNotFromSourceGroup(sourceGroup);
            }

            // 待匹配信号
            List<Signal> desSignals = FilterSupportSignal(signals, GetInputSignalTypeIndex());

            // 需要重新自动匹配的信号
            List<Signal> notlinkSignals = new List<Signal>();
            // Only signals of a supported type that no algorithm here already takes as input are
            // kept for new algorithms, so running AutoLink again does not duplicate bindings.
            for (int i = 0; i < desSignals.Count; i++)
            {
                DHAlgorithm alg = FindAlgBaseSourceSignal(desSignals[i]);
                if (alg == null)
                {
                    notlinkSignals.Add(desSignals[i]);
                }
            }

            // 当前选中组剩余需要链接的数据
            if (notlinkSignals.Count > 0)
            {
                // 创建一个规则进行链接
                List<Signal> allDesSignals = CreateAutoLinkAlgo(notlinkSignals);

                // The new algorithms' output signals are passed on to this group's own downstream
                // groups, so one call can spread along a chain of linked groups.
                DesGroupAutoCreateAlg(allDesSignals);
            }

            // Returns true once the checks pass, even when no new algorithm was created.
            return true;
        }

        /// <summary>
        /// desGroup重新执行
        /// </summary>
        public void DesGroupAutoCreateAlg()
        {
            // Re-runs the downstream auto-linking with every current output signal of this group.
            List<Signal> desSignals = GetAllDesSignals();
            DesGroupAutoCreateAlg(desSignals);
        }

         /// <summary>
         /// 依据输出信号在目标组中自动创建算法
         /// </summary>
         /// <param name="desSignals"></param>
        public void DesGroupAutoCreateAlg(List<Signal> desSignals)
        {
            // Nothing happens without a link object, a parent analysis or at least one signal.
            if (m_Link != null && m_ParentAnalysis != null && desSignals != null && desSignals.Count > 0)
            {
                // 重新依次自动创建算法以及匹配信号
                List<string> desGroupList = m_Link.GetDesGroup(this.SerialNumber);
                for (int i = 0; i < desGroupList.Count; i++)
                {
                    // Downstream groups are found by serial number in the parent analysis; serial
                    // numbers with no matching group are skipped.
                    Group temp = m_ParentAnalysis.FindGroup(desGroupList[i]);

                    if (temp != null)
                    {
                        // Each downstream group runs AutoLink with this group as the source, and
                        // it may in turn call DesGroupAutoCreateAlg for its own downstream groups.
                        temp.AutoLink(this, desSignals);
                    }
                }
            }
        }

        /// <summary>
        /// 当连接信息改变后同时会修改算法组参数引发算法参数修改 关联算法也会被修改 需要依次判断
        /// 算法参数是否一致 不需要修改
        /// </summary>
        protected virtual void DelAlgorithmNotFromSourceGroup(Group sourceGroup)
        {
            // Source signals are matched to the source group's current outputs by serial number,
            // not by object, so re-created signals with the same serial number still count as
            // present.
            List<Signal> curSignals = sourceGroup.GetAllDesSignals();

            List<DHAlgorithm> delAlgList = new List<DHAlgorithm>();

            // 依次找到原始信号不在源组中的算法
            for (int i = 0; i < Algorithms.Count; i++)
            {
                bool needDel = false;
                for (int j = 0; j < Algorithms[i].SourceSignals.Count; j++)
                {
                    string serialNumber = Algorithms[i].SourceSignals[j].GetSerialNumber();
                    // A single source signal that is missing from the source group is enough to
                    // mark the whole algorithm for deletion.
                    if (!curSignals.Exists(signal => signal.GetSerialNumber() == serialNumber))
                    {
                        needDel = true;
                        break;
                    }
                }

                if (needDel)
                {
                    delAlgList.Add(Algorithms[i]);
                }
            }

            // Deletion waits until the scan is finished, so removing from Algorithms does not
            // shift the indexes being scanned.
            for (int i = 0; i < delAlgList.Count; i++)
            {
                // 删除绑定的信号
                DeleteAlgorithm(delAlgList[i]);
            }
        }

        /// <summary>
        /// 删除源组的绑定算法当自身不满足绑定条件的情况下 目前将判据设置为 不存在相同的信号类型
        /// </summary>
        /// <param name="sourceGroup">源组</param>
        /// <returns>删除源组绑定算法</returns>
        public bool DelAutoLink(Group sourceGroup)
        {
            // Every algorithm here that takes one of the source group's outputs as input is
            // collected and then deleted; the method always returns true.
            List<Signal> desSignals = sourceGroup.GetAllDesSignals();

            List<DHAlgorithm> delAlgList = new List<DHAlgorithm>();

            for (int i = 0; i < desSignals.Count; i++)
            {
                // 判断是否该信号在当前组存在绑定算法
                DHAlgorithm alg = FindAlgBaseSourceSignal(desSignals[i]);
                if (alg == null)
                {
                    continue;
                }

                delAlgList.Add(alg);
            }

            for (int i = 0; i < delAlgList.Count; i++)
            {
                // 删除绑定的信号
                this.DeleteAlgorithm(delAlgList[i]);
            }

            return true;
        }

        /// <summary>
        /// 得到该组支持绑定的信号 例如频域一般支持 时域 和MUB 或者频域 统计组支持频域 统计组和时域
        /// 根据默认传入组的输入类型 根据corelist给出支持信号
        /// </summary>
        /// <param name="nIndex">被扩展的时候指定对应的目标索引表</param>
        /// <returns>得到组间可支持的信号列表</returns>
        public List<Signal> GetSupportSignal(int nIndex = 0)
        {
            // Without a link object or a parent analysis there is nothing to search, so an empty
            // list is returned.
            if (m_Link == null || m_ParentAnalysis == null)
            {
                return new List<Signal>();
            }

            List<Signal> list = new List<Signal>();

            List<string> nGroupList = m_Link.GetSourceGroup(this.SerialNumber);

            // 依次判断是否满足类型list match 如果满足则将算法from signal 级联到前面
            for (int i = 0; i < nGroupList.Count; i++)
            {
                Group temp = m_ParentAnalysis.FindGroup(nGroupList[i]);
                if (temp != null)
                {
                    // All outputs of each upstream group are collected and filtered by this
                    // group's input types for nIndex; upstream serial numbers that do not resolve
                    // to a group are skipped.
                    List<Signal> signals = temp.GetAllDesSignals();

                    // 过滤信号
                    signals = FilterSupportSignal(signals, nIndex);

                    list.AddRange(signals);
                }
            }

            return list;
        }

        /// <summary>
        /// 自动升级当前组没有的数据信号类型删除 当前组有的绑定算法信号类型 不删除
        /// 当前组有的绑定组需要被升级
        /// </summary>
        public void AutoDelNotCanLinkGroup()
        {
            if (m_Link != null)
            {
                // Upstream groups are read from the link by this group's serial number.
                List<string> nGroupList = m_Link.GetSourceGroup(this.SerialNumber);

                for (int i = 0; i < nGroupList.Count; i++)
                {
                    // Requires m_ParentAnalysis to be set whenever m_Link is.
                    var group = m_ParentAnalysis.FindGroup(nGroupList[i]);

                    if (group != null)
                    {
                        if (IsExistValidSignalType(group))
                        {
                            // 可以绑定
                            continue;
                        }
                        else
                        {
                            // An upstream group that no longer offers any signal type this group
                            // accepts has its link removed; groups that still match keep their
                            // link.
                            m_Link.DelLink(group.SerialNumber, this.SerialNumber);
                        }
                    }
                }
            }
        }
        #endregion

        #region 自动轮询创建内部

        /// <summary>
        /// 判断当前组是否存在有效的信号类型
        /// </summary>
        /// <param name="sourceGroup">源新组</param>
        /// <returns>是否该组含有信号有效 传入组 目的 根据信号动态创建算法</returns>
        protected bool IsExistValidSignalType(Group sourceGroup)
        {
            // Asks the source group for the signal types it would produce, as given by its
            // GetAllDesSignalID override.
            List<int> desSignalID = sourceGroup.GetAllDesSignalID();

            // 查询出本组输入信号是否可以链接 不存在已经链接且不可用的
            List<int> list = m_AlgorithmQuery.GetGroupInputSignalType(this.GroupType, GetInputSignalTypeIndex());

            // 依次判断是否满足要求 任一满足为真
            for (int i = 0; i < desSignalID.Count; i++)
            {
                // Any single overlap between produced types and accepted types is enough; for
                // example, produced {4, 7} and accepted {7} gives true.
                if (list.Exists(signalType => signalType == desSignalID[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// IsExistValidSignalType 调用时候 找到输入信号对应的主索引
        /// 当某个组的多个输入对应的信号链 是同一级的时候应该重写
        /// 例如误差变声器
        /// 不同的组可能支持输入信号的主输入索引不一致
        /// </summary>
        /// <returns></returns>
        protected virtual int GetInputSignalTypeIndex()
        {
            // Base groups use input list 0; groups with several inputs at the same level override
            // this to choose the main one.
            return 0;
        }

        /// <summary>
        /// 过滤支持的信号
        /// </summary>
        /// <param name="signals"></param>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        protected List<Signal> FilterSupportSignal(List<Signal> signals, int nIndex = 0)
        {
            List<Signal> ret = new List<Signal>();

            // 待匹配信号
            List<int> list = m_AlgorithmQuery.GetGroupInputSignalType(this.GroupType, nIndex);
            for (int i = 0; i < signals.Count; i++)
            {
                if (list.Exists(signalType => signalType == signals[i].GetSignalType()))
                {
                    ret.Add(signals[i]);
                }
            }

            return ret;
        }

        /// <summary>
        /// 在父类的AutoLink方法中,将当前组中不匹配的信号传入该方法中并获取信号生成的有效信号列表
        /// </summary>
        /// <param name="notlinkSignals">信号列表</param>
        /// <returns></returns>
        protected virtual List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // Base groups create nothing, so AutoLink passes an empty list downstream unless a
            // subclass overrides this.
            return new List<Signal>();
        }

        /// <summary>
        /// 与该组绑定后创建信号的所有序列号即由CreateAutoLinkAlgo返回后根据自己的内部方法得到
        /// </summary>
        /// <returns></returns>
        protected virtual List<int> GetAllDesSignalID()
        {
            // Base groups report no output signal types, which makes IsExistValidSignalType false
            // for them as a source.
            return new List<int>();
        }

        /// <summary>
        /// 通用统计组
        /// </summary>
        /// <param name="notlinkSignals"></param>
        /// <param name="createalg"></param>
        /// <returns></returns>
        protected List<Signal> CreateAutoLinkAlgoCommon(List<Signal> notlinkSignals, AutoCreateAlg createalg)
        {
            List<Signal> allDesSignals = new List<Signal>();

            // One new algorithm is made per unbound signal. A null delegate or a null algorithm
            // skips that signal; otherwise the algorithm's LinkSignal result is appended. For
            // example, two signals that each yield 3 outputs give 6 signals.
            for (int i = 0; i < notlinkSignals.Count; i++)
            {
                DHAlgorithm alg = null;
                if (createalg != null)
                {
                    alg = createalg();
                }

                if (alg != null)
                {
                    List<Signal> desSignals = alg.LinkSignal(notlinkSignals[i]);
                    allDesSignals.AddRange(desSignals);
                }
            }

            return allDesSignals;
        }

        /// <summary>
        /// 自动创建算法的委托
        /// </summary>
        /// <returns>创建的算法</returns>
        protected delegate DHAlgorithm AutoCreateAlg();

        #endregion
        /// <summary>
        /// 获取所属的分析
        /// </summary>
        /// <returns></returns>
        public Analysis GetParentAnalysis()
        {
            return this.m_ParentAnalysis;
        }

        #region 绘制相关转化
        /// <summary>
        /// 转化当前 menu 名称到实际具体设置功能
        /// </summary>
        /// <param name="menuName"></param>
        public virtual void SwitchMenu(string menuName)
        {
            // 循环每个算法切换界面图形模式
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                DHAlgorithm alg = m_Algorithms[i];

                // Every algorithm receives the same menu name and sets up its own display for it.
                alg.SwitchMenu(menuName);
            }

            return;
        }

        /// <summary>
        /// 转化当前 menu 名称到实际具体设置功能
        /// </summary>
        /// <param name="moduelType"></param>
        public virtual void SwitchModule(string moduelType)
        {
            // 循环每个算法切换界面图形模式
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                DHAlgorithm alg = m_Algorithms[i];

                // Every algorithm receives the same module type and switches its own display for
                // it.
                alg.SwitchModule(moduelType);
            }

            return;
        }
        #endregion
    }
}
