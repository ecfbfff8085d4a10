/*
 * Opens a run and loads and saves its event and sample data. OpenRun checks the path, applies each
 * child of the run's XML node through SetValue, reads the event and sample file, sets up sample
 * collection from the instrument manager, and then loads the analyses. The event and sample file
 * lives at m_RunDirectory + m_RunName + ".data", with Event and DataCollect sections under Root.
 * SaveEventAndDataInfo writes that file under m_lock, and CheckChangeAndSave calls it only when
 * the event or sample counts have changed since the last save.
 */
namespace Project
{
	using System;
	using Channel;
	using System.Xml;
	using System.IO;
	using Common;
	using Algorithm;
	using ObdeVio;
	using System.Windows.Forms;

	// 运行  机构内唯一
	public partial class Run : IRunEx, IRun, ILookupSignal
	{
		#region [---Interface Implementation---]
		/// <summary>
		/// 打开Run
		/// </summary>
		/// <param name="strRunPath"></param>
		/// <returns></returns>
		public bool OpenRun(string strRunPath)
		{
			// A null or empty path, or a false result from SetRunPath, returns false before
			// anything is read.
			if(strRunPath == null || strRunPath.Length == 0)
			{
				return false;
			}

			if(false == SetRunPath(strRunPath))
			{
				return false;
			}

			CheckFileAndCopy(strRunPath);

			// Each child element of the RUN node goes to SetValue by its element name; SetValue
			// ignores names it does not list.
			XmlNode node = Utility.GetXmlNode(strRunPath, RUN);
			if(node != null)
			{
				XmlNodeList nodeList = node.ChildNodes;
				for( int i = 0; i < nodeList.Count; i++ )
				{
					SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, nodeList[i].InnerText);
				}
			}

			if (m_InstruementManage == null)
			{
				node = null;
			}
			else
			{
				// A run without channel groups is marked invalid, but loading goes on; if an
				// analysis manager exists, the run is marked valid again further down.
				if (!m_InstruementManage.IsExistGroup())
				{
					m_IsValid = false;
				}
			}

			// The bool result is discarded, so a missing or unreadable .data file still lets
			// OpenRun return true.
			this.ReadEventAndDataInfo();

			InitSampleDataCollect();

			if (null != m_AnalysisManage)
			{
				m_AnalysisManage.LoadAnalysis(m_RunDirectory, false, false);
				m_IsValid = true;
			}

			return true;
		}

		protected void InitSampleDataCollect()
		{
			//初始化 采样曲线 数据信息
			m_SampleDataCollect.m_DicMacInstantInfo = m_InstruementManage.GetAllGroupChannelInstantSize();
			// Copies per-channel instant sizes, the instant frequency and size, and the
			// continuous-sample flag from the instrument manager into the sample collection.
			float instantFreq;
			m_InstruementManage.GetInstantSampleLongTime(out instantFreq, out m_SampleDataCollect.m_InstantSize);
			m_SampleDataCollect.m_fltInstantFreq  = instantFreq;

			m_SampleDataCollect.SetIsContinueSample(m_InstruementManage.IsContinueSample());
		}

		public Group CreatePrjGroup(int type)
		{
			// Returns null when the run has no analysis manager.
			if (null == m_AnalysisManage)
			{
				return null;
			}

			return m_AnalysisManage.CreatePrjGroup(type);
		}

		#endregion

		#region [---私有功能函数---]

		/// <summary>
		/// 设置参数值
		/// </summary>
		/// <param name="node"></param>
		/// <param name="strName"></param>
		/// <param name="strValue"></param>
		protected void SetValue(XmlNode node, string strName, string strValue)
		{
			switch (strName)
			{
				// RUNNAME is matched but its value is not stored here.
				case Project.Run.RUNNAME:
					break;
				case Project.Run.SHOWNAME:
					m_ShowName = strValue; 
					break;
				case Project.Run.REBACKNAME:
					m_RebackName = strValue;
					break;
				case Project.Run.RUNSERIALNUMBER:
					m_RunSerialNumber = strValue; 
					break;
				case Project.Run.ACTIVE:
					// TryParse sets m_IsActive to false when the text is not a valid boolean.
					Boolean.TryParse(strValue, out m_IsActive);
					break;
				case "GroupChannelManage":
					// Channels are cleared before reading so a repeated GroupChannelManage element
					// replaces the channels rather than appending to them; Read creates the groups
					// that Save wrote.
					m_InstruementManage.ClearAllGroupChannel();
					m_InstruementManage.Read(node);
					break;
			}
		}
		#endregion

		/// <summary>
		/// Event和Data信息读取
		/// </summary>
		/// <param name="datapath">路径</param>
		/// <param name="_SampleDataCollect">采样数据</param>
		/// <param name="_EventCollect">事件</param>
		/// <returns>是否成功</returns>
		public static bool ReadEventAndDataInfo(string datapath, SampleDataCollect _SampleDataCollect, EventCollect _EventCollect)
		{
			//文件不存在， 直接退出
			if (false == File.Exists(datapath))
			{
				// A missing file, a missing Root node or any exception returns false.
				return false;
			}

			try
			{
				XmlNode node = Utility.GetXmlNode(datapath, "Root");
				if (node == null)
				{
					return false;
				}

				XmlNode dataNode = node.SelectSingleNode("DataCollect");
				// A missing section is skipped, so that collection keeps whatever it already held.
				if (dataNode != null)
				{
					_SampleDataCollect.Load(dataNode);
				}

				//兼容换方式列表存储数据 存在时间最大索引 引起的读取出错
				_SampleDataCollect.CheckListTimeIndexs(datapath);

				XmlNode eventNode = node.SelectSingleNode("Event");
				if (eventNode != null)
				{
					_EventCollect.Load(eventNode);
				}
			}
			catch (Exception ex)
			{
				// CheckListTimeIndexs also runs on failure, before the error is logged, so the
				// index check happens whether or not loading succeeded.
				_SampleDataCollect.CheckListTimeIndexs(datapath);
				Utility.WriteLog(ex.Message + ex.ToString(), Utility.LogLevel.Error);
				return false;
			}

			return true;
		}

		/// <summary>
		/// 保存Event&Data信息
		/// </summary>
		/// <param name="bSample"></param>
		/// <returns></returns>
		public void SaveEventAndDataInfo(bool bSample, bool bShowMessage = true)
		{
			// m_lock makes concurrent saves of the same run write the file one at a time.
			lock (m_lock)
			{
				try
				{
					XmlDocument doc = null;
					XmlNode eventNode = null;
					XmlNode dataNode = null;
					bool bIncrement = false;
					bool bNewDoc = true;

					bSample = false;
					if (bSample && m_Document != null)
					{
						doc = m_Document;
						XmlNode rootNode = m_Document.SelectSingleNode("Root");
						if (rootNode != null)
						{
							eventNode = rootNode.SelectSingleNode("Event");
							dataNode = rootNode.SelectSingleNode("DataCollect");
						}
					}

					if (eventNode != null && dataNode != null)
					{
						bNewDoc = false;
						bIncrement = true;
					}

					if (bNewDoc)
					{
						// The new document uses the same Root, Event and DataCollect names that
						// the static ReadEventAndDataInfo looks up.
						doc = new XmlDocument();
						XmlElement rootElement = doc.CreateElement("Root");
						doc.AppendChild(rootElement);

						eventNode = rootElement.OwnerDocument.CreateElement("Event");
						rootElement.AppendChild(eventNode);
						dataNode = rootElement.OwnerDocument.CreateElement("DataCollect");
						rootElement.AppendChild(dataNode);

						if (bSample)
						{
							m_Document = doc;
							m_EventCollect.m_nLastSaveIndex = 0;
							m_SampleDataCollect.m_nLastSaveIndex = 0;
							bIncrement = true;
						}
					}

					if (eventNode != null)
					{
						m_EventCollect.Save(eventNode, bIncrement);
					}

					if (dataNode != null)
					{
						m_SampleDataCollect.Save(dataNode, bIncrement);
					}

					if (doc != null)
					{
						//文件输出目录
						string datapath = m_RunDirectory + m_RunName + ".data";
						// Overwrites the same path that the parameterless ReadEventAndDataInfo
						// reads back.
						doc.Save(datapath);
					}
				}
				catch (Exception e)
				{
					// Errors are logged, and shown in a message box only when bShowMessage is set;
					// they are not rethrown, so callers get no failure signal.
					Utility.WriteLog(e.Message + e.ToString(), Utility.LogLevel.Error);
					if (bShowMessage)
					{
						DHMsgBox.Show(e.Message, MessageBoxIcon.Error, "");
					}
				}
			}
		}


		public bool CheckChangeAndSave(bool bSample)
		{
			int nEventCount = 0;
			int nSampleCount = 0;
			nSampleCount = m_SampleDataCollect.GetSampleDataRangeCount();
			nEventCount = m_EventCollect.GetSampleEventCount();
			// Compares against the counts recorded at the last save. For example, with 3 events
			// and 5 ranges recorded, a fourth event makes 4 differ from 3, so saving goes ahead;
			// if nothing changed, the method returns false without writing.
			if (m_CheckEventCount == nEventCount
				&& m_CheckNoDataCount == nSampleCount)
			{
				return false;
			}

			var now = DateTime.Now;
			if (Math.Abs(now.ToBinary() - m_LastSaveParamTime) < 1L)
			{
				return false;
			}

			// Passes false so periodic checks never open a message box. Because the save swallows
			// its own errors, the counts and time below are recorded even when writing failed.
			this.SaveEventAndDataInfo(bSample, false);

			m_CheckEventCount = nEventCount;
			m_CheckNoDataCount = nSampleCount;
			m_LastSaveParamTime = DateTime.Now.ToBinary();

			return true;
		}

		/// <summary>
		/// 读取Event和Data部分的信息
		/// </summary>
		protected void ReadEventAndDataInfo()
		{
			ReadEventAndDataInfo(m_RunDirectory + m_RunName + ".data", m_SampleDataCollect, m_EventCollect);
		}

		/// <summary>
		/// 对时间解析模块进行更新， 用于比如时间分析界面时间周期调节 以此重新分析
		/// </summary>
		public void ReplaceSouceSignal(ILookupSignal look)
		{
			// Hands the new signal lookup to the analysis manager so the time analyses can be
			// analysed again against it.
			m_AnalysisManage.ReplaceSourceSignal(look);
		}	
		// 当需要把另一个时间分析给拷贝过来并且 替换信号源的情况下 使用该函数处理
		public void CloneAnalysisRepalceSourceSignal(ITimeAnalysisQuery sourceTimeAnalysis, Analysis desAnalysis)
		{
			// This run is passed as the ILookupSignal together with its own time analysis, so
			// signals cloned from another run resolve against this run's data for drawing.
			ITimeAnalysisQuery timeAnalysis = this.GetTimeAnalysis();
			//当Run切换的时候 源数据是另一个Run的 信号就要求 ILookSignal为现在处理的Run 否则无法绘图显示
			desAnalysis.ReplaceSourceSignalAfterCloneOtherRun(sourceTimeAnalysis.GetSrcSignalNames(), desAnalysis.GetAllDesSignals(), this,
				sourceTimeAnalysis, timeAnalysis);
		}
	}
}
