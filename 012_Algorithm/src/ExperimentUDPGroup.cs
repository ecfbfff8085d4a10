/*
 * Wraps one ExperimentUDPAlgParam per group and keeps it in step with the group's UDP algorithms.
 * Each algorithm made by CreateExperimentAlgorithm gets the same parameter object by reference.
 * Every setter writes the group's copy and then forwards the value to each algorithm in
 * Algorithms. ReadDataFromFile, InitPackage and CancelUDP also fan out to the algorithms.
 * LoadGroup and SaveGroup carry the parameters in an AlgParams child node alongside the base group
 * data.
 */
using System.Collections.Generic;
using ObdeVio;
using System.Xml;

namespace Algorithm
{
	/// <summary>
	/// 用于UDP发送处理的算法组
	/// </summary>
	public class ExperimentUDPGroup : Group
	{
		protected ExperimentUDPAlgParam m_Param = new ExperimentUDPAlgParam();

		/// <summary>
		/// 构造函数，用来初始化数据
		/// </summary>
		public ExperimentUDPGroup()
		{
			m_GroupType = 0;
			m_GroupName = "ExperimentUDP";
		}

		#region 参数函数
		/// <summary>
		/// Creates the first algorithm on demand when the group has none, so a fresh group can take
		/// signal data. Otherwise only Algorithms[0] receives the data, even if more algorithms
		/// exist.
		/// </summary>
		public void ReadDataFromFile(List<Signal> lstSignal,List<Signal> lstVirchnSignal)
		{
			ExperimentUDPAlgorithm alg = null;
			if(this.Algorithms.Count == 0)
			{
				alg = CreateExperimentAlgorithm() ;
			}
			else
			{
				alg = this.Algorithms[0] as ExperimentUDPAlgorithm;
			}
			m_Param.ReadDataFromFile(lstSignal,lstVirchnSignal);
			alg.ReadDataFromFile(lstSignal, lstVirchnSignal);
		}
		/// <summary>
		/// 获取目的主机IP
		/// </summary>
		/// <returns></returns>
		public string GetTargetHostIP()
		{
			return m_Param.TargetHostIp;
		}
		/// <summary>
		/// 设置目的主机IP
		/// </summary>
		/// <param name="targetHostIp"></param>
		public void SetTargetHostIp(string targetHostIp)
		{
			m_Param.TargetHostIp = targetHostIp;
			//通知算法更改
			foreach (ExperimentUDPAlgorithm alg in this.Algorithms)
			{
				alg.SetTargetHostIp(targetHostIp);
			}
		}

		public string GetSendHostIP()
		{
			return m_Param.SendHostIp;
		}
		public void SetSendHostIp(string targetHostIp)
		{
			m_Param.SendHostIp = targetHostIp;
			//通知算法更改
			foreach (ExperimentUDPAlgorithm alg in this.Algorithms)
			{
				alg.SetSendHostIp(targetHostIp);
			}
		}
		/// <summary>
		/// 获取目的端口
		/// </summary>
		/// <returns></returns>
		public int GetTargetPort()
		{
			return m_Param.TargetPort;
		}
		/// <summary>
		/// 设置目的端口
		/// </summary>
		/// <param name="port"></param>
		public void SetTargetPort(int port)
		{
			m_Param.TargetPort = port;
			//通知算法更改
			foreach (ExperimentUDPAlgorithm alg in this.Algorithms)
			{
				alg.SetTargetPort(port);
			}
		}

		public int GetSendPort()
		{
			return m_Param.SendPort;
		}
		public void SetSendPort(int port)
		{
			m_Param.SendPort = port;
			//通知算法更改
			foreach (ExperimentUDPAlgorithm alg in this.Algorithms)
			{
				alg.SetSendPort(port);
			}
		}

		/// <summary>
		/// 获取是否存储数据
		/// </summary>
		/// <returns></returns>
		public bool GetIsSaveData()
		{
			return m_Param.IsSaveFile;
		}
		/// <summary>
		/// 设置是否存储数据
		/// </summary>
		/// <param name="isSave"></param>
		public void SetSaveData(bool isSave)
		{
			m_Param.IsSaveFile = isSave;
			//通知算法更改
			foreach (ExperimentUDPAlgorithm alg in this.Algorithms)
			{
				alg.SetSaveData(isSave);
			}
		}
		public void InitPackage()
		{
			foreach (ExperimentUDPAlgorithm alg in this.Algorithms)
			{
				alg.InitPackage();
			}
		}
		/// <summary>
		/// For each algorithm, the send thread is stopped before the UDP state is cancelled and the
		/// source signals are cleared.
		/// </summary>
		public void CancelUDP()
		{
			foreach (ExperimentUDPAlgorithm alg in this.Algorithms)
			{
				alg.StopSendThread();
				alg.CancelUDP();
                alg.SourceSignals.Clear();
			}
		}
		#endregion

		#region 算法
		/// <summary>
		/// 算法工厂函数
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		public override DHAlgorithm CreateDHAlgorithm(int t)
		{
			// Only type 0 is known; any other value returns null.
			if (t == 0)
				return CreateExperimentAlgorithm();
						
			return null;
		}
		#endregion

		#region 工厂函数
		/// <summary>
		/// 装入数据
		/// </summary>
		/// <param name="node">装入的节点</param>
		/// <param name="m_strAnalysisDir">项目路径</param>
		/// <param name="bNew">是否装入组成员的标识</param>
		/// <param name="bOnLine">是否保存设备通道ID</param>
		public override void LoadGroup(XmlNode node, string m_strAnalysisDir,bool bNew, bool bOnLine)
		{
			// Parameters are read before base.LoadGroup runs. A node without AlgParams leaves the
			// current parameters unchanged.
			XmlNode additionNode = node.SelectSingleNode("AlgParams");
			if (null != additionNode)
			{
				m_Param.ReadAlgParam(additionNode);
			}
			
			// 装载组头
			base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
		}

		/// <summary>
		/// 保存
		/// </summary>
		/// <param name="node">要保存的节点</param>
		public override void SaveGroup(XmlElement node)
		{
			// The AlgParams element is appended before base.SaveGroup writes its own content.
			XmlElement additionElement = node.OwnerDocument.CreateElement("AlgParams");
			m_Param.SaveAlgParam(additionElement);
			node.AppendChild(additionElement);
			// 保存组头
			base.SaveGroup(node);
		}

		/// <summary>
		/// 克隆一个组
		/// </summary>
		/// <param name="cloneParentAnalysis"></param>
		/// <param name="passparam"></param>
		/// <param name="strDirectory"></param>
		/// <param name="bNew"></param>
		/// <returns></returns>
		public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
		{
			Group cloneGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
			ExperimentUDPGroup cloneShakeGroup = cloneGroup as ExperimentUDPGroup;

			// The clone shares this group's parameter object rather than a copy, so edits made
			// through either group are seen by both.
			cloneShakeGroup.m_Param = m_Param;

			return cloneGroup;
		}

		/// <summary>
		/// 创建算法
		/// </summary>
		/// <returns></returns>
		public ExperimentUDPAlgorithm CreateExperimentAlgorithm()
		{
			// 构造算法，并且设置算法为老的状态，算法配置为默认状态
			ExperimentUDPAlgorithm alg = new ExperimentUDPAlgorithm();
			// Shared by reference, so later group setters and ReadDataFromFile calls change this
			// algorithm's parameters directly.
			alg.m_Param = m_Param;
			InitialAlgorithm(alg);
			AddAlgorithm(alg);
			return alg;
		}
		#endregion
		#region 与算法稳态程序和工程结构搜索树相关的函数(可选)
		/// <summary>
		/// 比较算法组的参数是否与本算法组相同(可选)
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		public override bool IsSameParamGroup(Group group)
		{
			// Groups match only when the base check passes, the other group is an
			// ExperimentUDPGroup, and its parameters compare equal.
			if (!base.IsSameParamGroup(group))
				return false;

			ExperimentUDPGroup pg = group as ExperimentUDPGroup;
			if (null == pg)
				return false;

			if (!pg.m_Param.IsSameParam(m_Param))
				return false;

			return true;
		}

		#endregion
	}
}
