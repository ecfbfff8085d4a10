/*
 * A chart host that draws nothing itself: it clears its panel and passes anchor-line changes to
 * its parent PathTrack3DControl, which builds and draws the 3D sections. It also writes the view
 * model's settings and each section's X/Y signal pair to an XML layout node, and reads them back.
 * SaveLayOut writes a ViewParams element with five attributes and a Sections child, and LoadLayOut
 * reads the same names, so the two must change together. VM must be set before either layout call
 * because both dereference it without a check. The mouse, keyboard, Word-document and query
 * overrides return false without acting.
 */
namespace ViewControl
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;
    using Algorithm;
    using Display;

    /// <summary>
    /// Sits between the command and layout framework of the Display base class and the WPF control
    /// that owns it through m_Parent.
    /// </summary>
    public class PathTrack3DChat : Display.Chat
    {
        /// <summary>
        /// 刷新Chat对象。
        /// </summary>
        public override void RefreshChat()
        {
            // Only defers to the base refresh and adds nothing of its own.
            base.RefreshChat();
        }

        /// <summary>
        /// 重写了画图函数。
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
            // Only fills the panel with the style's background colour; the section geometry is
            // drawn by the parent control's chart, not on this Graphics.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        /// <summary>
        /// 响应操作命令。
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            // Only the anchor-line change command is handled, and every command returns false,
            // whether handled or not.
            switch (cmd.m_OperateID)
            {
                case (int)Command_ID.ID_VIEW_WND_ANCORLINE_CHANGED:
                    {
                        // The payload is cast with as, so a payload of another type is skipped
                        // instead of throwing.
                        Display.AnchorPointEventArgs info = cmd.m_wParam as Display.AnchorPointEventArgs;
                        if (info != null)
                        {
                            // Forwards the instant index and anchor position so the parent control
                            // re-renders at that point.
                            RefreashChart(info.m_nIntantIndex, info.m_pos);
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Synchronous commands are accepted and ignored.
        /// </summary>
        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        public override bool Query(QueryCommand querycmd)
        {
            return false;
        }

        /// <summary>
        /// 释放chat对象。
        /// </summary>
        public override void CloseChat()
        {

        }

        /// <summary>
        /// View model whose orientation, selections, visibility flags and surface items are saved
        /// and restored by the layout methods.
        /// </summary>
        public PathTrack3DViewModel VM { get; set; }

        #region 配置文件
        /// <summary>
        /// 保存数据到配置文件中。
        /// </summary>
        public override void SaveLayOut(System.Xml.XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // New nodes come from the target node's owner document, since XmlDocument only appends
            // nodes it created itself.
            XmlDocument xd = node.OwnerDocument;
            XmlElement viewParamsElement = xd.CreateElement("ViewParams");
            node.AppendChild(viewParamsElement);

            XmlAttribute xaHorizontal = xd.CreateAttribute("IsHorizontal");
            // bool.ToString writes "True" or "False", which bool.Parse in LoadLayOut reads back.
            xaHorizontal.Value = VM.IsHorizontal.ToString();
            viewParamsElement.Attributes.Append(xaHorizontal);

            XmlAttribute xaDisplayRange = xd.CreateAttribute("DisplayRange");
            // The DisplayRange attribute holds SelectedPhaseItem; LoadLayOut reads it under the
            // same attribute name.
            xaDisplayRange.Value = VM.SelectedPhaseItem;
            viewParamsElement.Attributes.Append(xaDisplayRange);

            XmlAttribute xaSectionCount = xd.CreateAttribute("SectionCount");
            // SectionCount stores SelectedSurfaceNumber, not the number of Section elements
            // written below.
            xaSectionCount.Value = VM.SelectedSurfaceNumber.ToString();
            viewParamsElement.Attributes.Append(xaSectionCount);

            {
                XmlAttribute xaCenterPath = xd.CreateAttribute("CenterCurveVisible");
                xaCenterPath.Value = VM.CenterPathVisible.ToString();
                viewParamsElement.Attributes.Append(xaCenterPath);

                // The EnvelopeCurveVisible attribute holds BadePathVisible.
                XmlAttribute xaBadePath = xd.CreateAttribute("EnvelopeCurveVisible");
                xaBadePath.Value = VM.BadePathVisible.ToString();
                viewParamsElement.Attributes.Append(xaBadePath);
            }

            {
                //保存则面的坐标系。
                XmlElement xeSurfaceItems = xd.CreateElement("Sections");
                viewParamsElement.AppendChild(xeSurfaceItems);
                // Each surface item becomes one Section child, in list order.
                SaveSectionItems(VM.SurfaceItems, ref xeSurfaceItems, replaceInfo);
            }
        }

        /// <summary>
        /// 从配置文件中读取数据。
        /// </summary>
        public override void LoadLayOut(System.Xml.XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            // A node without ViewParams leaves VM unchanged.
            XmlElement ViewParamsNode = node.SelectSingleNode("ViewParams") as XmlElement;
            if (ViewParamsNode != null)
            {
                // Each attribute is read through the indexer, so a missing attribute yields null
                // and .Value throws; bool.Parse and int.Parse throw on text they cannot read.
                VM.IsHorizontal = bool.Parse(ViewParamsNode.Attributes["IsHorizontal"].Value);
                VM.SelectedPhaseItem = ViewParamsNode.Attributes["DisplayRange"].Value;
                VM.SelectedSurfaceNumber = int.Parse(ViewParamsNode.Attributes["SectionCount"].Value);
                VM.CenterPathVisible = bool.Parse(ViewParamsNode.Attributes["CenterCurveVisible"].Value);
                VM.BadePathVisible = bool.Parse(ViewParamsNode.Attributes["EnvelopeCurveVisible"].Value);

                XmlElement SectionItems = ViewParamsNode.SelectSingleNode("Sections") as XmlElement;
                if (SectionItems != null)
                {
                    // Without a Sections element the current SurfaceItems are kept; with one, they
                    // are replaced.
                    ReadSectionItems(SectionItems, VM.SurfaceItems, findsignal);
                }
            }
        }

        /// <summary>
        /// Each item gets a Section element with X and Y children, each carrying run and signal
        /// attributes; an axis with no signal writes two empty strings.
        /// </summary>
        private void SaveSectionItems(IList<SurfaceItemViewModel> sectionItems, ref XmlElement element, ReplaceOnlineSignalInfo replaceInfo)
        {
            const string RUN = "run";
            const string SIGNAL = "signal";
            XmlDocument xd = element.OwnerDocument;
            for (int n = 0; n < sectionItems.Count; n++)
            {
                SurfaceItemViewModel item = sectionItems[n];
                XmlElement sectionItemNode = xd.CreateElement("Section");
                element.AppendChild(sectionItemNode);

                string runX = "", signalX = "";
                string runY = "", signalY = "";

                // When replaceInfo asks for associated signals and the X signal belongs to the run
                // named "OnLineRunSerialNumber" and has an associated signal, the saved pair names
                // the active run and the associated signal's serial number instead of the online
                // one; replaceInfo is read first, so it must not be null.
                if (replaceInfo.NeedSaveAssicateSignalInfo && item.X != null && item.X.RunSerialNumber == "OnLineRunSerialNumber" && item.X.SignalFromSys.AssicateSignal != null)
                {
                    runX = replaceInfo.ActiveRunSerialNumber;
                    signalX = item.X.SignalFromSys.AssicateSignal.GetSerialNumber();
                }
                else
                {
                    // Otherwise the axis's own run and signal serial numbers are stored.
                    runX = item.X == null ? "" : item.X.RunSerialNumber;
                    signalX = item.X == null ? "" : item.X.SignalFromSys.GetSerialNumber();
                }
                XmlElement xmlX = xd.CreateElement("X");
                sectionItemNode.AppendChild(xmlX);

                XmlAttribute xa = xd.CreateAttribute(RUN);
                xa.Value = runX;
                xmlX.Attributes.Append(xa);

                xa = xd.CreateAttribute(SIGNAL);
                xa.Value = signalX;
                xmlX.Attributes.Append(xa);


                // The same replacement rule is applied to the Y axis.
                if (replaceInfo.NeedSaveAssicateSignalInfo && item.Y != null && item.Y.RunSerialNumber == "OnLineRunSerialNumber" && item.Y.SignalFromSys.AssicateSignal != null)
                {
                    runY = replaceInfo.ActiveRunSerialNumber;
                    signalY = item.Y.SignalFromSys.AssicateSignal.GetSerialNumber();
                }
                else
                {
                    runY = item.Y == null ? "" : item.Y.RunSerialNumber;
                    signalY = item.Y == null ? "" : item.Y.SignalFromSys.GetSerialNumber();
                }
                XmlElement xmlY = xd.CreateElement("Y");
                sectionItemNode.AppendChild(xmlY);

                xa = xd.CreateAttribute(RUN);
                xa.Value = runY;
                xmlY.Attributes.Append(xa);

                xa = xd.CreateAttribute(SIGNAL);
                xa.Value = signalY;
                xmlY.Attributes.Append(xa);
            }
        }

        /// <summary>
        /// Rebuilds the collection from the Section children, resolving each saved run/signal pair
        /// back to a Signal through findsignal.
        /// </summary>
        private void ReadSectionItems(System.Xml.XmlElement element, System.Collections.ObjectModel.ObservableCollection<SurfaceItemViewModel> section, IFindSignal findsignal)
        {
            const string RUN = "run";
            const string SIGNAL = "signal";
            // Cleared first, so loading replaces the items instead of appending to them.
            section.Clear();
            for (int n = 0; n < element.ChildNodes.Count; n++)
            {
                // A new item is added for every child node, including non-element children and
                // sections whose signals are not found, so the collection count equals
                // ChildNodes.Count.
                SurfaceItemViewModel sectionItem = new SurfaceItemViewModel(VM);

                XmlElement sectionItemNode = element.ChildNodes[n] as XmlElement;
                if (sectionItemNode != null)
                {
                    XmlElement xmlX = sectionItemNode.SelectSingleNode("X") as XmlElement;
                    if (xmlX != null)
                    {
                        string strRun = xmlX.Attributes[RUN].Value;
                        string strSignal = xmlX.Attributes[SIGNAL].Value;
                        // Signals are looked up as full-cycle-time signals; a null result leaves X
                        // unattached. LoadLayOut's findsignal defaults to null but is dereferenced
                        // here, so any layout with an X or Y element needs a finder.
                        Signal signal = findsignal.FindSignal(strRun, SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME, strSignal);
                        if (signal != null)
                        {
                            // The X view model carries the saved run serial number.
                            SignalViewModel x = new SignalViewModel(signal) { RunSerialNumber = strRun };
                            sectionItem.AttachX(x);
                        }
                    }
                    {
                        XmlElement xmlY = sectionItemNode.SelectSingleNode("Y") as XmlElement;
                        if (xmlY != null)
                        {
                            string strRun = xmlY.Attributes[RUN].Value;
                            string strSignal = xmlY.Attributes[SIGNAL].Value;
                            Signal signal = findsignal.FindSignal(strRun, SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME, strSignal);
                            if (signal != null)
                            {
                                SignalViewModel y = new SignalViewModel(signal);
                                sectionItem.AttachY(y);
                            }
                        }
                        // IDs are 1-based from child position, so the third child gets ID 3, even
                        // when its signals were not found; a non-element child keeps the default
                        // ID.
                        sectionItem.ID = n + 1;
                    }
                }
                // Added whether or not either axis was resolved.
                section.Add(sectionItem);
            }
        }
        #endregion
        

        #region 鼠标键盘事件
        /// <summary>
        /// Input events are not used by this chart; each handler returns false.
        /// </summary>
        public override bool LButtonDown(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonDown(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyDown(Keys key, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, System.IntPtr pWnd)
        {
            return false;
        }
        #endregion


        #region 保存Word文档

        /// <summary>
        /// Word export is not supported and reports false.
        /// </summary>
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        #endregion

        #region 加载Word文档

        #region BLOCK行为--加载数据
        /// <summary>
        /// Word import is not supported and reports false.
        /// </summary>
        public override bool LoadWordData(string strPath)
        {

            return false;
        }
        #endregion

        #endregion
    
        /// <summary>
        /// The parent is cast with as; if this chat is not hosted by a PathTrack3DControl, nothing
        /// is drawn.
        /// </summary>
        private void RefreashChart(int nIntantIndex, double pos)
        {
            PathTrack3DControl way_view = (this.m_Parent as PathTrack3DControl);
            if (way_view != null)
            {
                // Render also stores the index and position, so later setting changes redraw at
                // the same point.
                way_view.Render(nIntantIndex, pos);
            }
        }
    }
}
