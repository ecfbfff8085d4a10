/*
 * Loads a chart layout from XML into line controllers and writes it back out. The setters must be
 * called before SetLayOutXML. That method returns silently without the middle data or line list,
 * and it uses the manage controller and the chart without null checks. SetLayOutXML reads the
 * MiddleData element, then builds, configures and positions one controller per LineController
 * element and appends it to the shared list. GetLayOutXML writes the same elements in the same
 * order. When asked, it also adds a LayOutData child that RenewDataBuffer reads back on load.
 */
using System.Collections.Generic;
using System.Xml;
using DisplayCommon;

namespace Display
{
	public class LayOut
	{
		protected const string LstCursorValue = @"lstCursorValue";
		protected MiddleData m_MiddleData;
		/// <summary>
		/// SetLayOutXML appends to this list and does not clear it, so any controllers already in
		/// it are kept and renumbered with the new ones.
		/// </summary>
		protected List<BaseLineController> m_lstSingleLineController;
		protected BaseManageMoreLineController m_ManageLineControl;
		protected StyleParamter m_StyleParam;
        protected Chat m_chat;

        public void SetChart(Chat chat)
        {
            m_chat = chat;
        }

		public void SetStyleParam( StyleParamter param )
		{
            m_StyleParam = param;
		}
        public void SetManageMoreLineController( BaseManageMoreLineController ManageLineControl)
        {
            m_ManageLineControl = ManageLineControl;
        }
        public void SetMiddleData(MiddleData middle)
        {
            m_MiddleData = middle;
        }
        public void SetLineController(List<BaseLineController> lstController)
        {
            m_lstSingleLineController = lstController;
        }
		public LayOut()
		{
		}

        /// <summary>
        /// Factory hook for subclasses. Each load or save creates one instance and reuses it for
        /// every line.
        /// </summary>
        protected virtual LayOutDataForWord CreateLayOutDataForWord()
        {
            return new LayOutDataForWord();
        }

		/// <summary>
		/// Only LineController elements saved with bSaveData true carry a LayOutData child.
		/// Elements without one leave the buffer untouched.
		/// </summary>
		protected virtual void RenewDataBuffer(XmlNode node, BaseLineController line, LayOutDataForWord _layoutData)
		{
			XmlNode WordSave = node.SelectSingleNode(@"LayOutData");
			if (WordSave != null)
			{
				_layoutData.LoadData(WordSave, line.GetOriginDataCondition().m_YAxisDataCondition);
			}
		}
		/// <summary>
		/// 布局的解析
		/// </summary>
		public virtual void SetLayOutXML(XmlNode node, Algorithm.IFindSignal findsignal 
            ,Algorithm.ISignalInfoQuery signalinfoquery)
		{
			if (m_MiddleData == null)
				return;
			if (m_lstSingleLineController == null)
				return;

			// Without a MiddleData child, nothing is loaded and the list is unchanged.
			XmlNode middle = node.SelectSingleNode(@"MiddleData");
			if (middle == null)
				return;
            m_MiddleData.Load(middle);

			BaseLineController line = null;

			LayOutDataForWord layoutData;
			Position pos = null;

			XmlNodeList listNode = node.SelectNodes("LineController");
            layoutData = this.CreateLayOutDataForWord();
			for (int i = 0; i < listNode.Count; i++)
			{
				line = this.CreateLineController(  );
				OriginDataCondition temp = line.GetOriginDataCondition();
				// A line whose origin data fails to load is skipped entirely and never added to
				// the list.
				bool bContinue = temp.Load(listNode[i], findsignal,signalinfoquery);
				if (!bContinue)
					continue;

                // This needs the total line count from the middle data loaded above, so the middle
                // data must be loaded first.
                line.GetCondition().Load(listNode[i],m_MiddleData.m_nTotalLine);
				line.GetLineArea().Load(listNode[i]);
                line.GetGraphAttribute().Load(listNode[i]);
                line.SetStyle(m_StyleParam);

				m_lstSingleLineController.Add(line);

				// Takes a snapshot of the position before the manager initializes and updates it.
				// The snapshot is then reapplied as the show position, depending on the Y data
				// type.
				pos = line.GetLineCoordData().m_Position.Clone();
				m_ManageLineControl.InitSingleLineController(line);
				m_ManageLineControl.UpdatePosition(line);

				switch (line.GetCondition().m_YDataType)
				{
					case 1:
                        // Type 1 clamps the snapshot to the block's maximum show size before
                        // applying it.
                        pos.CheckAndChangeShowInfo(line.GetLineCoordData().m_Position.BlockMaxShowSize);
                        line.GetLineCoordData().m_Position.UseShowPosition(pos);
						break;
					case 0:
						if ( temp.m_YAxisDataCondition.m_bContinueSample == false )
						{
                            line.GetLineCoordData().m_Position.UseShowPosition( pos );
						}
						else
						{
                            line.GetLineCoordData().m_Position.UseShowPosition( pos );
						}
						if (m_chat.m_bSampling)
						{
							int DataBufSize = 0;
							long StartPos = 0;

							// While sampling, the start position moves to the one returned when a
							// next screen is needed. The buffer size is not used.
							if ( temp.CheckNeedNextScreen(out DataBufSize,out StartPos) )
							{
								temp.SetStartPos( StartPos );
							}
						}
						break;
					case 2:
                        line.GetLineCoordData().m_Position.UseShowPosition(pos);
						break;
				}

                // windows输出波形时
                if (m_ManageLineControl is SerialManageMoreLineController)
                {
                    ((SerialManageMoreLineController)m_ManageLineControl).AddOutSignal(line);
                }
				RenewDataBuffer(listNode[i], line, layoutData);
			}

			// Recounts every line in the list, including pre-existing ones. For example, two
			// existing lines plus three loaded give a total of 5 and indices 0 to 4.
			m_MiddleData.m_nTotalLine = m_lstSingleLineController.Count;
			for (int i = 0; i < m_lstSingleLineController.Count; i++)
			{
				line = m_lstSingleLineController[i];
                line.SetLineIndex(i);
			}
            // Notifies the chart once, after all lines are in place.
            Command command = new Command(139);
            m_chat.ReceiveOperateID(command);
		}
		protected virtual BaseLineController CreateLineController()
		{
			return new BaseLineController();
		}
		/// <summary>
		/// bWordSave is passed only to the origin data save. bSaveData controls whether each line
		/// gets a LayOutData child.
		/// </summary>
		public virtual void GetLayOutXML(XmlElement node,ReplaceOnlineSignalInfo replaceInfo,bool bSaveData,bool bWordSave)
		{
			if (m_MiddleData == null)
				return;
			if (m_lstSingleLineController == null)
				return;

			LayOutDataForWord layoutData = this.CreateLayOutDataForWord();

            XmlElement nodeSave = node.OwnerDocument.CreateElement("MiddleData");
            m_MiddleData.Save(nodeSave);
            node.AppendChild(nodeSave);

			XmlElement lineNode;
			for (int i = 0; i < m_lstSingleLineController.Count; i++)
			{
				lineNode = node.OwnerDocument.CreateElement("LineController");
				node.AppendChild(lineNode);

                // 保存主控件用
                m_lstSingleLineController[i].GetCondition().Save(lineNode);
				m_lstSingleLineController[i].GetOriginDataCondition().Save(lineNode, replaceInfo,bWordSave);
                m_lstSingleLineController[i].GetLineArea().Save(lineNode);
                m_lstSingleLineController[i].GetGraphAttribute().Save(lineNode);

				if (bSaveData == true)
				{
					XmlElement wordSave = lineNode.OwnerDocument.CreateElement("LayOutData");

					// The shared layoutData object has every field overwritten for each line
					// before Save, so each LayOutData element reflects only its own line.
					layoutData.m_LineCoordData = m_lstSingleLineController[i].GetLineCoordData();
					layoutData.m_CoordDataOffer = m_lstSingleLineController[i].GetCoordDataOffer();
					layoutData.m_OriginData = m_lstSingleLineController[i].GetOriginDataCondition();
					layoutData.m_SignalType = m_lstSingleLineController[i].GetCondition().m_YSignalType;
					layoutData.m_Condition = m_lstSingleLineController[i].GetCondition();
					layoutData.Save(wordSave);

					lineNode.AppendChild(wordSave);
				}
			}
		}
	}
}
