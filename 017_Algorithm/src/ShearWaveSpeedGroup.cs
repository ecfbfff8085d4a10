/*
 * Keeps one group-level set of trigger parameters and forwards each setter's value both into that
 * set and into every ShearWaveSpeedAlgorithm in Algorithms, so the group and its members stay in
 * step. New member algorithms come from CreateShaftPowerAlgorithm, and each gets its own clone of
 * the current parameters. The parameters are saved as a TrigAlgParam child element after the base
 * group data and read back only when that element exists. After a load or clone, the trigger
 * signal reference is found again from the signal type and serial number stored in the parameters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
namespace Algorithm
{
    public class ShearWaveSpeedGroup: Group
	{
		//标识算法是否改变了参数,设置为true时候表示参数发生改变，命令更新历史列表存储参数
		public bool m_bChangeParam = false;

		/// <summary>
		/// Master copy of the trigger settings; Clone and CreateShaftPowerAlgorithm hand out clones
		/// of it, so no member shares this instance with the group.
		/// </summary>
		protected TrigAlgParam m_TrigAlgParam = new TrigAlgParam();

        /// <summary>
        /// Only the signal's type and serial number are kept in m_TrigAlgParam and saved, so this
        /// reference is rebuilt by the Replace… methods rather than read from the file.
        /// </summary>
        private Signal m_TrigSignal = null;

        public ShearWaveSpeedGroup()
        {
            // Same type code that CreateDHAlgorithm checks before it builds a member algorithm.
            m_GroupType = 45;
        }

        //设置存贮类型
        public  void SetStoreType(int nStoreType)
		{
		    m_TrigAlgParam.m_nStoreType = nStoreType;

			// The foreach casts each member, so every entry in Algorithms must be a
			// ShearWaveSpeedAlgorithm or this loop throws InvalidCastException; the same holds for
			// every setter below.
			foreach(ShearWaveSpeedAlgorithm a in Algorithms)
			{
				a.SetStoreType(nStoreType);
			}
		}

		//获取存贮类型
        public  int  GetStoreType()
		{
			return m_TrigAlgParam.m_nStoreType;
		}


		//设置时间
        public  void SetTime(float time)
		{
		    m_TrigAlgParam.m_nTime = time;
			foreach(ShearWaveSpeedAlgorithm a in Algorithms)
			{
				a.SetTime(time);
			}
		}

		//获取时间
        public  float GetTime()
		{
	        return m_TrigAlgParam.m_nTime;
		}

		//设置触发类型
        public  void SetTrigType(int nTrigType)
		{
		    m_TrigAlgParam.m_nTrigType = nTrigType;
			foreach(ShearWaveSpeedAlgorithm a in Algorithms)
			{
				a.SetTrigType(nTrigType);
			}
		}

		//获取触发类型
        public  int  GetTrigType()
		{
			return m_TrigAlgParam.m_nTrigType;
		}

		//设置触发源信号
        public  void SetTrigSignal(Signal signal)
		{
            m_TrigSignal = signal;
            // signal must not be null; its type and serial number are copied into the parameters
            // so the same signal can be looked up again after a load or clone.
            m_TrigAlgParam.m_nSourceSignalType = signal.GetSignalType();
            m_TrigAlgParam.m_strSourceSignalSerialNumber = signal.GetSerialNumber();
			foreach(ShearWaveSpeedAlgorithm a in Algorithms)
			{
				a.SetTrigSignal(signal);
			}

		}

		//获取触发源信号
        public  Signal GetTrigSignal()
		{
			return m_TrigSignal;
		}

        public  void SetTrigLevel(float fltTrigLevel)
		{
			m_TrigAlgParam.m_fltTrigLevel = fltTrigLevel;
			foreach(ShearWaveSpeedAlgorithm a in Algorithms)
			{
				a.SetTrigLevel(fltTrigLevel);
			}
		}

		public  float GetTrigLevel()
		{
			return m_TrigAlgParam.m_fltTrigLevel;
		}

        public  void SetNegativeTrig(bool bNegative)
		{
			m_TrigAlgParam.m_bNegativeTrig = bNegative;
			foreach(ShearWaveSpeedAlgorithm a in Algorithms)
			{
				a.SetNegativeTrig(bNegative);
			}
		}

        public  bool GetNegativeTrig()
		{
			return m_TrigAlgParam.m_bNegativeTrig;
		}

        public  void SetDelayCount(int nDelayCount)
		{
			m_TrigAlgParam.m_nDelayCount = nDelayCount;
			foreach(ShearWaveSpeedAlgorithm a in Algorithms)
			{
				a.SetDelayCount(nDelayCount);
			}
		}

        public  int  GetDelayCount()
		{
			return m_TrigAlgParam.m_nDelayCount;
		}



        public  void SetDepth(float Depth)
		{
			m_TrigAlgParam.m_nDepth = Depth;
			foreach(ShearWaveSpeedAlgorithm a in Algorithms)
			{
				a.SetDepth(Depth);
			}
		}

        public  float GetDepth()
		{
		   return m_TrigAlgParam.m_nDepth;
		}

		/// <summary>
		/// 设置岩性参数
		/// </summary>
		/// <param name="lstParam">新的岩性参数列表</param>
        public  void SetRockProperty(List<RockPropertyParam> lstParam)
		{
            // The list is kept by reference, so later changes the caller makes to it also show
            // through GetRockProperty.
            m_TrigAlgParam.m_lstRockParam = lstParam;
			foreach(ShearWaveSpeedAlgorithm a in Algorithms)
			{
				a.SetRockProperty(lstParam);
			}
		}
		//读取岩性参数
        public  List<RockPropertyParam> GetRockProperty()
		{
		   return m_TrigAlgParam.m_lstRockParam;
		}

		//获得转换系数
        public float GetCoief()
        {
            return m_TrigAlgParam.GetRatio();
        }

		//克隆算法组
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam,string strDirectory, bool bNew)
		{
			//创建一个新的算法组
			ShearWaveSpeedGroup group = (ShearWaveSpeedGroup)base.Clone(cloneParentAnalysis,passparam,strDirectory, bNew);
			
			//克隆算法组的启动参数
			group.m_TrigAlgParam = m_TrigAlgParam.Clone();

			// The clone gets its own copy of the parameter set, so trigger settings changed on the
			// copy do not reach this group.
			return group;
		}

		//保存算法组
        public override void SaveGroup(XmlElement node)
		{
            base.SaveGroup(node);
			XmlElement nodeAlg = node.OwnerDocument.CreateElement("TrigAlgParam");
			node.AppendChild(nodeAlg);
			// The element name must match the one LoadGroup searches for with SelectSingleNode.
			m_TrigAlgParam.SaveAlgParamEx(nodeAlg);
		}
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
		{
			//加载算法组参数
			base.LoadGroup(node,m_strAnalysisDir, bNew,bOnLine);
			//查找算法结点
			XmlNode nodeAlg = node.SelectSingleNode("TrigAlgParam");

			// If the element is missing, the parameters keep the defaults set when the field was
			// created.
			if(nodeAlg != null)
			{
    			m_TrigAlgParam.ReadAlgParamEx(nodeAlg);
			}
		}

        /// <summary>
        /// m_TrigSignal is overwritten with whatever the lookup returns for the stored type and
        /// serial number, whether or not it held a signal before.
        /// </summary>
        public override void RepalceSourceSignalAfterOpenRun(ILookupSignal find)
        {
            //1、先调用父类的方法，替换信号
            base.RepalceSourceSignalAfterOpenRun(find);
            //2. 如果有需要替换的信号，再替换参数里的
            m_TrigSignal = find.FindSignal(m_TrigAlgParam.m_nSourceSignalType, m_TrigAlgParam.m_strSourceSignalSerialNumber);

        }
        /// <summary>
        /// 在本次计算后，找出源信号后,其他的运行实例中，找到对应的信号并赋值
        /// </summary>
        /// <param name="iFind"></param>
        public override void RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            //1、先调用父类的方法，替换信号
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            //2. 如果有需要替换的信号，再替换参数里的
            m_TrigSignal = Signal.FindSignal(m_TrigAlgParam.m_nSourceSignalType,m_TrigAlgParam.m_strSourceSignalSerialNumber,iFind, sourceTimeAnalysis, desTimeAnalysis);

        }

        /// <summary>
        /// The reference changes only when a serial number is stored and the map has it; otherwise
        /// the current m_TrigSignal stays. For example, an empty serial number skips the lookup.
        /// </summary>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string,Signal> dictionary)
        {
            //1、先调用父类的方法，替换信号
            base.ReplaceSourceSignalAfterClone(dictionary);

            //2. 如果有需要替换的信号，再替换参数里的
            if (!string.IsNullOrEmpty(m_TrigAlgParam.m_strSourceSignalSerialNumber) && dictionary.ContainsKey(m_TrigAlgParam.m_strSourceSignalSerialNumber))
            {
                m_TrigSignal = dictionary[m_TrigAlgParam.m_strSourceSignalSerialNumber]; 
            }

        }

        /// <summary>
        /// This works in the other direction: after the base call, the stored type and serial
        /// number are refreshed from the current signal, so later saves and lookups use its
        /// identity. Nothing changes when no signal is set.
        /// </summary>
        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials,List<Signal> signals,ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            //1、先调用父类的方法，替换信号
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials,signals,look, sourceTimeAnalysis, desTimeAnalysis);

            //2. 如果有需要替换的信号，再替换参数里的
            if (m_TrigSignal != null)
            {
                m_TrigAlgParam.m_nSourceSignalType = m_TrigSignal.GetSignalType();
                m_TrigAlgParam.m_strSourceSignalSerialNumber = m_TrigSignal.GetSerialNumber();
            }


        }

		//创建下位机算法
        public override DHAlgorithm CreateDHAlgorithm(int t)
		{
		    // Only type 45 produces an algorithm; any other value returns null.
		    if(t == 45)
			{
				return CreateShaftPowerAlgorithm();
			}
			
			return null;
		}

		//创建轴功率方法
        public ShearWaveSpeedAlgorithm CreateShaftPowerAlgorithm()
		{
			//创建一个轴功率算法
            ShearWaveSpeedAlgorithm shaftpower = new ShearWaveSpeedAlgorithm();

                // The new algorithm is initialised, then given its own clone of the group
                // parameters, then added to Algorithms, so it follows later group setters through
                // the forwarding loops.
                InitialAlgorithm(shaftpower);

            shaftpower.m_TrigAlgParam  = this.m_TrigAlgParam.Clone();

            AddAlgorithm(shaftpower);

			return shaftpower;
		}

        //给各算法配触发信号
        public  List<Signal> LinkSourceSignal(List<Signal> lstSouresignal)
        {
            // An empty group first gets one new algorithm. All linking goes through the first
            // algorithm only.
            ShearWaveSpeedAlgorithm a = null;

            if (Algorithms.Count == 0)
            {
                a = CreateShaftPowerAlgorithm();
            }
            else
            {
                a = Algorithms[0] as ShearWaveSpeedAlgorithm;
            }


            return a.LinkSignal(lstSouresignal.ToArray());
        }
        /// <summary>
        /// 是否为同一个算法组，主要是用于判断输入点对输出信号值是否是增加，还是减少或者换组了，先要判断类型是否一致
        /// </summary>
        /// <param name="group">为减法节点需要判断的群组，一般为1号点之前的群组</param>
        /// <returns></returns>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }

            // The base comparison must pass first; then the other group must also be a
            // ShearWaveSpeedGroup for the result to be true.
            ShearWaveSpeedGroup cg = group as ShearWaveSpeedGroup;

            if (cg == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 用group里的算法取得触发信号，有且只有两个
        /// </summary>
        /// <returns></returns>
        public List<Signal> GetSourceSignals()
        {
            // With at least one algorithm, the first one's SourceSignals list itself is returned.
            List<Signal> signals = new List<Signal>();

            if (Algorithms.Count > 0)
            {

                ShearWaveSpeedAlgorithm a = Algorithms[0] as ShearWaveSpeedAlgorithm;

                signals = a.SourceSignals;
            }
            else
            {
                // With no algorithms, two null entries are returned so that callers can still read
                // index 0 and 1.
                for (int i = 0; i < 2; i++)
                    signals.Add(null);
            }


            return signals;

        }

    }
}
