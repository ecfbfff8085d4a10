/*
 * Keeps one octave parameter object for the group and mirrors each setting onto the
 * OctaveAlgorithm items it holds: a setter writes the group's copy first, then pushes the same
 * value to each algorithm. Settings that change the band layout (octave type, weight type, start
 * and end index) first recompute the start position, centre-frequency count and start and end
 * frequencies through Octave.GetOctaveFreqNumAndStartPos. New algorithms get a clone of the
 * group's parameters, so after creation they change only through these setters. The parameters are
 * saved and loaded as an "OctaveAlgParam" child element, and a static template, when set, seeds
 * each new group.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using ObdeVio;
using TalveDor;

namespace Algorithm
{
	//倍频程组
	public class OctaveGroup:Group
	{
		/// <summary>
		/// The group's own parameter object. Algorithms made by CreateOctavealg hold clones of it,
		/// so writing its fields directly, without the setters, does not reach existing algorithms.
		/// </summary>
		public OctaveAlgParam m_AlgParam;
		/// <summary>
		/// Template shared by all groups; when it is not null the constructor replaces the fresh
		/// parameter object with a clone of it.
		/// </summary>
		public static OctaveAlgParam m_StaticParam;
		public OctaveGroup()
		{
			// The parameter object must exist before InitialGroup, because the override below
			// calls CalStartPosAndFreqNum, which reads and writes its fields.
			m_AlgParam = new OctaveAlgParam();
			InitialGroup();
			m_GroupName = MultiLanguage.GetText(MCommonResStrName.OctaveGroupName);
			m_GroupType = ANALYSIS_MATH.ANALYSIS_OCTAVE;
			// The clone replaces the object InitialGroup just recomputed, so the start and end
			// values stored in the template are the ones the group keeps.
			if (m_StaticParam != null)
			{
				m_AlgParam =m_StaticParam.Clone(); 
			}
		}

		/// <summary>
		/// 获取分析长度
		/// </summary>
		/// <returns>分析长度</returns>
		public int GetAnalysisBlockSize()
		{
			return m_AlgParam.m_AnalysisBlcokSize;
		}

		/// <summary>
		/// 设置分析块大小
		/// </summary>
		/// <param name="analysisBlockSize">分析块大小</param>
		public void SetAnalysisBlockSize(int analysisBlockSize)
		{
			m_AlgParam.m_AnalysisBlcokSize = analysisBlockSize;
			// Unlike the other setters, which use "as" and skip other items, this foreach casts
			// every entry, so each item in Algorithms must be an OctaveAlgorithm here.
			foreach(OctaveAlgorithm octave in this.Algorithms)
			{
                octave.SetAnalysisBlockSize(analysisBlockSize);
			}
		}

		/// <summary>
		/// 设置曝光时间
		/// </summary>
		/// <param name="expValue">曝光时间</param>
		public void SetExvalue(float expValue)
		{
			m_AlgParam.m_ExpValue = expValue;
			for (int i = 0; i < Algorithms.Count; i++)
			{
				// Items that are not OctaveAlgorithm are skipped, not treated as errors.
				OctaveAlgorithm octavealg = Algorithms[i] as OctaveAlgorithm;
				if (octavealg == null)
					continue;
				octavealg.SetExpValue(expValue);
			}
			return;
		}

		/// <summary>
		/// 是否指数平均
		/// </summary>
		/// <returns>是否指数平均</returns>
		public bool IsAverageFFT()
		{
			return m_AlgParam.m_IsAverage;
		}

		/// <summary>
		/// 设置是否指数平滑 
		/// </summary>
		/// <param name="bAverage">是否指数平滑 </param>
		public void SetAverage(bool bAverage)
		{
			m_AlgParam.m_IsAverage = bAverage;
			for (int i = 0; i < Algorithms.Count; i++)
			{
				OctaveAlgorithm octavealg = Algorithms[i] as OctaveAlgorithm;
				if (octavealg == null)
					continue;
				octavealg.SetAverage(bAverage);
			}
			return;
		}

		/// <summary>
		/// 获取倍频程类型
		/// </summary>
		/// <returns>倍频程类型</returns>
		public OCTAVE_TYPE GetOctaveType()
		{
			return m_AlgParam.m_OctaveType; 
		}

		/// <summary>
		/// 设置倍频程类型
		/// </summary>
		/// <param name="octaveType">倍频程类型</param>
		public void SetOctaveType(OCTAVE_TYPE octaveType)
		{
			m_AlgParam.m_OctaveType = octaveType;
			// Band values are recomputed before the new type is pushed. The helper may rewrite the
			// indices and weight type by ref, but algorithms receive only the octave type from
			// this call.
			CalStartPosAndFreqNum(false);
			for (int i = 0; i < Algorithms.Count; i++)
			{
				OctaveAlgorithm octavealg = Algorithms[i] as OctaveAlgorithm;
				if (octavealg == null)
					continue;
				octavealg.SetOctaveType(octaveType);
			}
		}

		/// <summary>
		/// 获取权值计算方式
		/// </summary>
		/// <returns>权值计算方式</returns>
		public WEIGHT_TYPE GetWeightType()
		{
			return m_AlgParam.m_WeightType;
		}

		/// <summary>
		/// 设置权值计算方式
		/// </summary>
		/// <param name="weightType">权值计算方式</param>
		public void SetWeightType(WEIGHT_TYPE weightType)
		{
			m_AlgParam.m_WeightType = weightType;
			// Recomputed with bChangeLow false, as for an edit that does not start at the low end.
			CalStartPosAndFreqNum(false);
			for (int i = 0; i < Algorithms.Count; i++)
			{
				OctaveAlgorithm octavealg = Algorithms[i] as OctaveAlgorithm;
				if (octavealg == null)
					continue;
				octavealg.SetWeightType(weightType);
			}
			//SPL与Leq的情况，特殊处理
			if (weightType == WEIGHT_TYPE.WEIGHT_TYPE_SPL ||
				weightType == WEIGHT_TYPE.WEIGHT_TYPE_LEQ)
			{
				// Fixed band indices for these weightings. The start index is set first (recompute
				// with bChangeLow true), then the end index (bChangeLow false), and each call
				// pushes its value to every algorithm again before the spectrum type is forced to
				// Spl.
				SetStartFreqIndex(17);
				SetEndFreqIndex(36);
				SetSpectrumType(SpetrumType.Spl);
			}
		}

		/// <summary>
		/// 获取窗函数类型
		/// </summary>
		/// <returns>窗函数类型</returns>
		public WIN_TYPE GetWinType()
		{
			return m_AlgParam.m_WindowParam.m_nWinType;
		}

		/// <summary>
		/// 设置窗函数类型
		/// </summary>
		/// <param name="wintype">窗函数类型</param>
		public void SetWinType(WIN_TYPE wintype)
		{
			m_AlgParam.m_WindowParam.m_nWinType = wintype;
			for (int i = 0; i < Algorithms.Count; i++)
			{
				OctaveAlgorithm octavealg = Algorithms[i] as OctaveAlgorithm;
				if (octavealg == null)
					continue;
				octavealg.SetWinType(wintype);
			}
		}

		/// <summary>
		/// 获取分析开始频率
		/// </summary>
		/// <returns>分析开始频率</returns>
		public float GetStartFreq()
		{
			return m_AlgParam.m_StartFreq;
		}

		/// <summary>
		/// 设置分析的开始频率
		/// </summary>
		/// <param name="index">开始点</param>
		public void SetStartFreqIndex(int index)
		{
			m_AlgParam.m_OctaveLowIndex = index;
            // Passing true tells the helper that the low end was the one edited.
            CalStartPosAndFreqNum(true); ;
			for (int i = 0; i < Algorithms.Count; i++)
			{
				OctaveAlgorithm octavealg = Algorithms[i] as OctaveAlgorithm;
				if (octavealg == null)
					continue;
				// Pushes the stored index, not the argument, because the helper may have adjusted
				// the low index by ref.
				octavealg.SetStartFreqIndex(m_AlgParam.m_OctaveLowIndex);
			}
		}

		/// <summary>
		/// 获取分析结束频率
		/// </summary>
		/// <returns>分析结束频率</returns>
		public float GetEndFreq()
		{
			return m_AlgParam.m_EndFreq;
		}

		/// <summary>
		/// 设置分析的结束频率
		/// </summary>
		/// <param name="index">结束点</param>
		public void SetEndFreqIndex(int index)
		{
			m_AlgParam.m_OctaveHighIndex = index;
			// Recomputed with bChangeLow false, so the helper treats the high end as the edited
			// one.
			CalStartPosAndFreqNum(false);
			for (int i = 0; i < Algorithms.Count; i++)
			{
				OctaveAlgorithm octavealg = Algorithms[i] as OctaveAlgorithm;
				if (octavealg == null)
					continue;
				// As with the start index, algorithms get the value left after the helper may have
				// adjusted it.
				octavealg.SetEndFreqIndex(m_AlgParam.m_OctaveHighIndex);
			}
		}

		/// <summary>
		/// 获取平均方式 
		/// </summary>
		/// <returns>平均方式 </returns>
		public AVERAGE_TYPE GetAverageType() 
		{
			return m_AlgParam.m_AverageType;
		}

		/// <summary>
		/// 设置平均方式 
		/// </summary>
		/// <param name="type">平均方式 </param>
		public void SetAverageType(AVERAGE_TYPE type)
		{
			m_AlgParam.m_AverageType = type;
			for (int i = 0; i < Algorithms.Count; i++)
			{
				OctaveAlgorithm octavealg = Algorithms[i] as OctaveAlgorithm;
				if (octavealg == null)
					continue;
				octavealg.SetAverageType(type);
			}
		}

		/// <summary>
		/// 获取平均次数 
		/// </summary>
		/// <returns>平均次数</returns>
		public int GetAverageCount()
		{
			return m_AlgParam.m_AverageCount;

		}
		
		/// <summary>
		/// 设置平均次数 
		/// </summary>
		/// <param name="averageCount">平均次数 </param>
		public void SetAverageCount(int averageCount)
		{
			m_AlgParam.m_AverageCount = averageCount;
			for (int i = 0; i < Algorithms.Count; i++)
			{
				OctaveAlgorithm octavealg = Algorithms[i] as OctaveAlgorithm;
				if (octavealg == null)
					continue;
				octavealg.SetAverageCount(averageCount);
			}
		}
		
		/// <summary>
		/// 获取重叠系数
		/// </summary>
		/// <returns>重叠系数</returns>
		public int GetOverlap()
		{
			return m_AlgParam.m_Overlap;
		}

		/// <summary>
		/// 设置重叠系统
		/// </summary>
		/// <param name="nOverlap">重叠系数</param>
		public void SetOverlap(int nOverlap)
		{
			m_AlgParam.m_Overlap = nOverlap;
			for (int i = 0; i < Algorithms.Count; i++)
			{
				OctaveAlgorithm doArgument = Algorithms[i] as OctaveAlgorithm;
				if (doArgument == null)
					continue;
				// The stored value is the same as nOverlap, because it was written just above.
				doArgument.SetOverlap(m_AlgParam.m_Overlap); 
			}
		}

		/// <summary>
		/// 获取谱类型
		/// </summary>
		/// <returns>谱类型</returns>
		public int GetSpectrumType()
		{
			return m_AlgParam.m_nSpectrumType;
		}

		/// <summary>
		/// 设置谱类型
		/// </summary>
		/// <param name="nSpectrumType">谱类型</param>
		public void SetSpectrumType(int nSpectrumType)
		{
			m_AlgParam.m_nSpectrumType = nSpectrumType;
			// Iterates the m_Algorithms field directly, as do the setters below, rather than the
			// Algorithms property used above.
			for (int i = 0; i < m_Algorithms.Count; i++)
			{
				OctaveAlgorithm doArgument = m_Algorithms[i] as OctaveAlgorithm;
				if (doArgument == null)
					continue;
				doArgument.SetSpectrumType(nSpectrumType); 
			}
		}

		/// <summary>
		/// 获取是否需要显示极值 
		/// </summary>
		/// <returns>是否需要显示极值</returns>
		public bool GetMaxValue()
		{
			return m_AlgParam.m_bMaxValue;
		}

		/// <summary>
		/// 设置是否需要显示极值 
		/// </summary>
		/// <param name="isuse">是否需要显示极值</param>
		public void SetMaxValue(bool isuse)
		{
			m_AlgParam.m_bMaxValue = isuse;
			for (int i = 0; i < m_Algorithms.Count; i++)
			{
				OctaveAlgorithm octave = m_Algorithms[i] as OctaveAlgorithm;
				if (octave == null)
					continue;
				octave.SetMaxValue(isuse);
			}
		}

		/// <summary>
		/// 获取是否为对数幅值 
		/// </summary>
		/// <returns>是否为对数幅值</returns>
		public bool GetTenValue()
		{
			return m_AlgParam.m_bTenValue;
		}

		/// <summary>
		/// 设置是否为对数幅值 
		/// </summary>
		/// <param name="isuse">是否为对数幅值</param>
		public void SetTenValue(bool isuse)
		{
			m_AlgParam.m_bTenValue = isuse;
			for (int i = 0; i < m_Algorithms.Count; i++)
			{
				OctaveAlgorithm octave = m_Algorithms[i] as OctaveAlgorithm;
				if (octave == null)
					continue;
				octave.SetTenValue(isuse);
			}
		}

		/// <summary>
		/// 获取是否参考对数幅值 
		/// </summary>
		/// <returns>是否参考对数幅值</returns>
		public bool GetIsDbAmp() 
		{
			return m_AlgParam.m_bDbAmp;
		}
		/// <summary>
		/// 设置是否参考对数幅值 
		/// </summary>
		/// <param name="isuse">是否参考对数幅值</param>
		public void SetIsDbAmp(bool isuse) 
		{
			m_AlgParam.m_bDbAmp = isuse;
			for (int i = 0; i < m_Algorithms.Count; i++)
			{
				OctaveAlgorithm octave = m_Algorithms[i] as OctaveAlgorithm;
				if (octave == null)
					continue;
				octave.SetIsDbAmp(isuse); 
			}
		}
		/// <summary>
		/// 获取参考对数幅值的dB值 
		/// </summary>
		/// <returns>参考对数幅值的dB值</returns>
		public string GetDBRefMeterage() 
		{
			return m_AlgParam.m_strDBRefMeterage;
		}
		/// <summary>
		/// 设置参考对数幅值的dB值 
		/// </summary>
		/// <param name="isuse">参考对数幅值的dB值</param>
		public void SetDBRefMeterage(string isuse) 
		{
			// The dB reference is kept and passed on as text; no parsing happens at group level.
			m_AlgParam.m_strDBRefMeterage = isuse;
			for (int i = 0; i < m_Algorithms.Count; i++)
			{
				OctaveAlgorithm octave = m_Algorithms[i] as OctaveAlgorithm;
				if (octave == null)
					continue;
				octave.SetDBRefMeterage(isuse);
			}
		}

		/// <summary>
		/// 获取线性谱转换为dB谱的因子
		/// </summary>
		/// <returns>线性谱转换为dB谱的因子</returns>
		public double GetDBValue()
		{
			return m_AlgParam.m_dDB;
		}

		/// <summary>
		/// 设置线性谱转换为dB谱的因子
		/// </summary>
		/// <param name="value">线性谱转换为dB谱的因子</param>
		public void SetDBValue(double value)
		{
			m_AlgParam.m_dDB = value;
			for (int i = 0; i < m_Algorithms.Count; i++)
			{
				OctaveAlgorithm octave = m_Algorithms[i] as OctaveAlgorithm;
				if (octave == null)
					continue;
				octave.SetDBValue(value);
			}
		}
		
		/// <summary>
		/// 获取频率值不计算权值
		/// </summary>
		/// <returns>频率值不计算权值</returns>
		public bool GetFreqValueNotAddWeight()
		{
			return m_AlgParam.m_bFreqValueNotAddWeight;
		}

		/// <summary>
		/// 设置频率值不计算权值
		/// </summary>
		/// <param name="isuse">频率值不计算权值</param>
		public void SetFreqValueNotAddWeight(bool isuse)
		{
			m_AlgParam.m_bFreqValueNotAddWeight = isuse;
			for (int i = 0; i < m_Algorithms.Count; i++)
			{
				OctaveAlgorithm octave = m_Algorithms[i] as OctaveAlgorithm;
				if (octave == null)
					continue;
				octave.SetFreqValueNotAddWeight(isuse);
			}
		}
		/// <summary>
		/// 创建Octavealg
		/// </summary>
		/// <returns>创建后算法对象</returns>
		public OctaveAlgorithm CreateOctavealg()
		{
			OctaveAlgorithm octave = new OctaveAlgorithm();
			// Each algorithm gets its own copy, so it is not tied to later writes on the group
			// object.
			octave.m_AlgParam = m_AlgParam.Clone();
			InitialAlgorithm(octave);
			// Once added, the algorithm is in the list that every setter above walks, so later
			// group changes reach it.
			AddAlgorithm(octave);
			return octave;
		}
		
		/// <summary>
		/// 创建算法
		/// </summary>
		/// <returns>创建后算法对象</returns>
		public override DHAlgorithm CreateDHAlgorithm(int t)
		{
			// Only the octave analysis code creates an algorithm; any other code returns null and
			// the caller must handle that.
			if (t == ANALYSIS_MATH.ANALYSIS_OCTAVE)
			{
				return CreateOctavealg();
			}
			return null;
		}

		/// <summary>
		/// 从XMLNode读取系统参数
		/// </summary>
		/// <param name="node">XML节点</param>
		/// <param name="m_strAnalysisDir">工程目录</param>
		/// <param name="bNew">是否新建</param>
		/// <param name="bOnLine">是否为录制模式</param>
		public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
		{
			// Every child node goes through SetValue, where only one named "OctaveAlgParam" is
			// read. This happens before base.LoadGroup runs.
			for (int i = 0; i < (node.ChildNodes).Count; i++)
			{
				SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, (node.ChildNodes[i]).InnerText);                                             
			}
			base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
		}

		/// <summary>
		/// 设置节点信息
		/// </summary>
		/// <param name="node">XML节点</param>
		/// <param name="strName">字段名</param>
		/// <param name="strValue">字段值</param>
		protected void SetValue(XmlNode node, string strName, string strValue)
		{
			switch(strName)
			{
			// Hands the whole element to the parameter object, which reads its own fields from it.
			case "OctaveAlgParam":
				m_AlgParam.ReadAlgParam(node);
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// 将系统参数保存XmlNode中
		/// </summary>
		/// <param name="node">XML节点</param>
		public override void SaveGroup(XmlElement node)
		{
			XmlElement OctaveAlgNode;
			// The element is created through the owner document so it can be appended to node, and
			// it is added before base.SaveGroup writes its part.
			OctaveAlgNode = node.OwnerDocument.CreateElement("OctaveAlgParam");
			m_AlgParam.SaveAlgParam(OctaveAlgNode);
			node.AppendChild(OctaveAlgNode);			
			base.SaveGroup(node);
		}

		/// <summary>
		/// 拷贝倍频程组
		/// </summary>
		/// <param name="cloneParentAnalysis">拷贝后倍频程组父项</param>
		/// <param name="passparam">参数对象</param>
		/// <param name="strDirectory">目录</param>
		/// <param name="bNew">是否新建</param>
		/// <returns>拷贝倍频程组</returns>
		public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
		{
			// The base class builds the copy. Only the parameter object is replaced below.
			Group aG = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            OctaveGroup octaveGroup = aG as OctaveGroup;
			octaveGroup.m_AlgParam = this.m_AlgParam.Clone();//避免克隆的算法与原来的共用倍频程参数对象。
            return octaveGroup;
		}

		/// <summary>
		/// 初始化组合频谱组的时候需要调用
		/// </summary>
		/// <returns></returns>
		public override bool InitialGroup()
		{
			// Derived band values are brought up to date before the base initialisation runs.
			CalStartPosAndFreqNum(false);
			return base.InitialGroup();
		}

		/// <summary>
		/// 计算起始位置和倍频数
		/// </summary>
		/// <param name="bChangeLow">是否修改低截止</param>
		private void CalStartPosAndFreqNum(bool bChangeLow)
		{
			// The octave type goes in as an int. Weight type, high index and low index are passed
			// by ref and may be rewritten. Start position, centre-frequency count, start frequency
			// and end frequency are outputs stored in the parameter object. bChangeLow tells the
			// helper which end was edited.
			Octave.GetOctaveFreqNumAndStartPos((int)m_AlgParam.m_OctaveType, ref m_AlgParam.m_WeightType,  ref m_AlgParam.m_OctaveHighIndex,  ref m_AlgParam.m_OctaveLowIndex, out m_AlgParam.m_StartPos, out m_AlgParam.m_CenterFreqNum, out m_AlgParam.m_StartFreq, out m_AlgParam.m_EndFreq, bChangeLow);
		}

		// 是否参数完全相同，完全相同不用重新分析
		public override bool IsSameParamGroup(Group group)
		{
			// Checked in order: base parameters, then type, then octave parameters. A group of
			// another type that passes the base check still returns false at the cast.
			if (!base.IsSameParamGroup(group))
				return false;
			OctaveGroup octaveGroup = group as OctaveGroup;
			if (octaveGroup == null)
			{
				return false;
			}

			return m_AlgParam.IsSameParam(octaveGroup.m_AlgParam);
		}

		/// <summary>
		/// 是否能支持计算通道功能
		/// </summary>
		/// <returns>是否能支持计算</returns>
		public override bool IsSupportEditMath()
		{
			// Octave groups always report support for calculation channels.
			return true;
		}

        protected override List<int> GetAllDesSignalID()
        {
            // A new list is filled from OctaveAlgorithm.SupportSignalType, so callers can change
            // the result without touching the static source.
            List<int> ret = new List<int>();
            ret.AddRange(OctaveAlgorithm.SupportSignalType);
            return ret;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // CreateOctavealg is the factory, so each auto-linked algorithm gets cloned parameters
            // and is added to this group.
            return CreateAutoLinkAlgoCommon(notlinkSignals,
                new AutoCreateAlg(CreateOctavealg));
        }
	}
}
