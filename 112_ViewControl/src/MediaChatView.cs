/*
 * Shows one video-like frame per attached signal, side by side, inside a chart panel, and keeps
 * those entries in the ordered list `videoes` of MediaChat objects. Commands from
 * `ReceiveOperateID` add or remove entries, move every entry to an anchor time, or save each
 * entry's image. Adding an entry subscribes this view to that signal's status, close and delete
 * events, and those events remove it again. `DrawAllLine` paints the current frames at most about
 * 24 times a second. `SaveLayOut` and `LoadLayOut` store the entry list as XML and rebuild it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;
using ObdeVio;
using FenbeVel;
using Algorithm;
using Display;
using WelviRex;
namespace ViewControl
{
    class MediaChatView : Chat
    {
        /// <summary>
        /// Window handle given at construction; it is passed to ViewUtil.SetSignalOff when a signal
        /// turns off.
        /// </summary>
        IntPtr m_pWnd;
        public event Action<int> FPSChanged;

        const int minChartWidth = 320;
        const int minChartHeight = 240;
        /// <summary>
        /// Per-entry slot size used by AutoSize; UpdateRect recomputes it and never lets it fall
        /// below the 320 x 240 minimum.
        /// </summary>
        int singleChartWidth;
        int singleChartHeight;
        /// <summary>
        /// List order is both the left-to-right drawing order and the order of LineController nodes
        /// in a saved layout.
        /// </summary>
        List<MediaChat> videoes;
        /// <summary>
        /// Time of the last completed paint, used to throttle DrawAllLine.
        /// </summary>
        DateTime drawnTime;

        public MediaChatView(IntPtr hWnd)
        {
            videoes = new List<MediaChat>();
            drawnTime = DateTime.Now;
            singleChartWidth = minChartWidth;
            singleChartHeight = minChartHeight;
            m_pWnd = hWnd;
        }
        /// <summary>
        /// 获取播放图片
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
            if (graph == null) return;
            //控制帧率在24以下
            if ((DateTime.Now - drawnTime) < TimeSpan.FromTicks(416666))
                return;
            graph.Clear(m_CurrentStyle.ClrChartPanel);
            if (videoes.Count == 0)
                return;
            PointF pos = new PointF(0, 0);
            // The parent width is split evenly, for example 960 wide with 3 entries gives 320-wide
            // slots at x = 0, 320 and 640.
            SizeF imageSize = new SizeF(m_Parent.Width / videoes.Count, m_Parent.Height);
            foreach (var v in videoes)
            {
                RectangleF view;
                Bitmap image = v.GetImage();
                // A missing frame ends the pass, so entries after it are not drawn this time.
                if (image == null)
                    break;

                view = new RectangleF(pos, imageSize);
                // With proportional display the frame keeps its aspect ratio and is centered in
                // its slot; otherwise it is stretched to fill the slot.
                if (Video.IsProportional)
                    view = ZoomFit(image.Width, image.Height, view);
                graph.DrawImage(image, view);

                if (!string.IsNullOrEmpty(v.DeviceName))
                {
                    // Font size is one twenty-fourth of the drawn height, so a 240-pixel-high
                    // frame gets a size of 10.
                    graph.DrawString(v.DeviceName,
                        new Font("Microsoft YaHei", view.Height / 24f),
                        Brushes.White,
                        new PointF(view.X, view.Y));
                }
                // The bitmap from GetImage is disposed here once drawn, so this view owns each
                // frame it fetches.
                image.Dispose();
                image = null;
                pos.X += imageSize.Width;
            }
            // Updated only after a non-empty pass, so an empty list does not restart the throttle.
            drawnTime = DateTime.Now;
        }

        public override bool ReceiveOperateID(Command cmd)
        {
            if (cmd.m_OperateID == OPERATE_ID.OPERATE_SET_YELLOWPOS)
            {
                AnchorPointEventArgs args = cmd.m_wParam as AnchorPointEventArgs;
                if (args != null)
                {
                    // The anchor position moves every entry to that time before a single repaint.
                    foreach (MediaChat mc in videoes)
                        mc.UpdateTime(args.m_pos);
                    RefreshChartView();
                }

            }
            else if (cmd.m_OperateID == (int)XMsgCmd.CMD_SELECT_DEL_ONE)
            {
                // m_lParam carries the run serial number stored with the new entry.
                Signal signal = cmd.m_wParam as Signal;
                if (signal != null)
                    AddController(signal, cmd.m_lParam as string);
            }
            else if (cmd.m_OperateID == (int)XMsgCmd.CMD_SELECT_DEL_ONE_AND_ALL)
            {
                Signal signal = cmd.m_wParam as Signal;
                if (signal != null)
                    DeleteController(signal);
            }
            else if (cmd.m_OperateID == OPERATE_ID.OPERATE_SAVE)
                SaveImages();
            // Returns false in every case.
            return false;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        public override bool Query(QueryCommand cmd)
        {
            // The signal query reports each entry's signal together with its run serial number in
            // m_wParam; query ID 3 sets m_wParam to true; every query returns true.
            switch (cmd.m_OperateID)
            {
                case QUERY_ID.OPERATE_QUERY_SIGNAL:
                    {
                        List<SignalInfo> sis = new List<SignalInfo>();
                        videoes.ForEach(delegate(MediaChat F)
                            {
                                sis.Add(new SignalInfo(F.ChatSignal)
                                {
                                    RunSerialNumber = F.RunSerialNumber
                                });
                            }
                        );
                        cmd.m_wParam = sis;
                        break;
                    }
                case 3:
                    cmd.m_wParam = true;
                    break;
                default:
                    break;
            }
            return true;
        }

        public override void CloseChat()
        {
            // Only unhooks the signal events; the entries stay in the list.
            foreach (var v in videoes)
                UnRegisterSignal(v.ChatSignal);
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            foreach (var v in videoes)
            {
                // Each entry receives the style that base.ReSetStyleParam has just set.
                v.SetStyle(m_CurrentStyle);
            }
        }

        //保存布局
        public override void SaveLayOut(
            XmlElement node,
            ReplaceOnlineSignalInfo replaceInfo,
            bool bSaveData = false,
            bool bWordSave = false)
        {
            if (videoes == null)
                return;
            XmlElement eLineController = null;
            XmlElement signalElement = null;
            // Layout shape: a MiddleData node with the entry count, then one LineController per
            // entry holding an AxisDataCondition with SignalType, SerialNumber and
            // RunSerialNumber, which LoadLayOut reads back.
            XmlElement eData = node.OwnerDocument.CreateElement("MiddleData");
            ObdeVio.ExtFun.AddChild(eData, "TotalLine", videoes.Count);
            node.AppendChild(eData);

            for (int i = 0; i < videoes.Count; i++)
            {
                eLineController = node.OwnerDocument.CreateElement("LineController");
                signalElement =
                    node.OwnerDocument.CreateElement("AxisDataCondition");

                XmlAttribute axisType = node.OwnerDocument.CreateAttribute("AxisType");
                axisType.Value = "Y";
                signalElement.Attributes.Append(axisType);

                //保存曲线使用的数据
                ObdeVio.ExtFun.AddChild(signalElement, "SignalType",
                                (videoes[i]).ChatSignal.GetSignalType());

                //保存该曲线名称
                if (replaceInfo != null && replaceInfo.NeedSaveAssicateSignalInfo &&
                    videoes[i].RunSerialNumber == "OnLineRunSerialNumber" &&
                    (videoes[i]).ChatSignal.AssicateSignal != null)
                {
                    ObdeVio.ExtFun.AddChild(signalElement, "SerialNumber",
                                      (videoes[i]).ChatSignal
                                        .AssicateSignal.GetSerialNumber());
                    ObdeVio.ExtFun.AddChild(signalElement, "RunSerialNumber",
                                    replaceInfo.ActiveRunSerialNumber);
                }
                else
                {
                    ObdeVio.ExtFun.AddChild(signalElement, "SerialNumber",
                                    (videoes[i]).ChatSignal
                                        .GetSerialNumber());
                    ObdeVio.ExtFun.AddChild(signalElement, "RunSerialNumber",
                                    videoes[i].RunSerialNumber);
                }

                eLineController.AppendChild(signalElement);
                node.AppendChild(eLineController);
            }
        }

        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            // Without a signal finder nothing is restored.
            if (findsignal == null || videoes == null)
                return;
            string findStr = "";
            int type = -1;
            string serial = "";
            string runSerial = "";

            foreach (XmlNode n in node.SelectNodes("LineController"))
            {
                var sigNode = n.SelectSingleNode("AxisDataCondition");

                sigNode.GetValue("SignalType", ref type);
                sigNode.GetValue("SignalName", ref findStr);

                sigNode.GetValue("SerialNumber", ref serial);
                sigNode.GetValue("RunSerialNumber", ref runSerial);

                // A node whose signal cannot be found is skipped, so the rebuilt list can be
                // shorter than the saved one.
                Signal signal = findsignal.FindSignal(runSerial, type, serial);

                if (signal != null)
                    AddController(signal, runSerial);
            }
        }
        /// <summary>
        /// 该方法在改视图类内不需要实现
        /// </summary>
        public override bool SaveWordData(string strPath)
        {
            return false;
        }
        /// <summary>
        /// 该方法在改视图类内不需要实现
        /// </summary>
        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// The mouse and key handlers all return false; this view handles no input.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd) { return false; }

        public override bool RButtonDown(Point point, IntPtr pWnd) { return false; }

        public override bool LButtonDblClk(Point point, IntPtr pWnd) { return false; }

        public override bool MouseMove(Point point, IntPtr pWnd) { return false; }

        public override bool MouseWheel(long detal, IntPtr pWnd) { return false; }

        public override bool LButtonUp(Point point, IntPtr pWnd) { return false; }

        public override bool RButtonUp(Point point, IntPtr pWnd) { return false; }

        public override bool KeyDown(Keys key, IntPtr pWnd) { return false; }

        public override bool KeyUp(Keys key, IntPtr pWnd) { return false; }

        public void RefreshChartView()
        {
            if (m_Parent != null)
                m_Parent.Invalidate();
        }

        /// <summary>
        /// Sizes the parent to fit all slots, for example 3 entries with 320-wide slots give a 960
        /// x 240 parent and a minimum width of 960. With no entries the width is one slot and the
        /// minimum width is 0.
        /// </summary>
        public void AutoSize()
        {
            if (m_Parent == null) return;
            m_Parent.Width = videoes.Count == 0 ? singleChartWidth : singleChartWidth * videoes.Count;
            m_Parent.Height = singleChartHeight;
            var baseCtl = m_Parent as BaseControl;
            if (baseCtl == null) return;
            baseCtl.ControlMoveProcesser.MinWidth = minChartWidth * videoes.Count;
            baseCtl.ControlMoveProcesser.MinHeight = minChartHeight;
        }

        /// <summary>
        /// Recomputes slot size from the parent's current size but does not resize the parent, so
        /// the new slot size only takes effect on a later AutoSize. Each call subscribes once, so a
        /// signal added twice is subscribed twice.
        /// </summary>
        bool AddController(Signal signal, string runSN)
        {
            MediaChat mc = new MediaChat(signal,this);
            mc.RunSerialNumber = runSN;
            videoes.Add(mc);
            UpdateRect();
            RegisterSignal(signal);
            return false;
        }

        /// <summary>
        /// Unsubscribes before searching, then removes the first entry whose signal has the same
        /// serial number and releases it; if none matches, only the unsubscription happens.
        /// </summary>
        bool DeleteController(Signal signal)
        {
            UnRegisterSignal(signal);
            MediaChat mc = videoes.Find(delegate(MediaChat F) { return F.ChatSignal.GetSerialNumber() == signal.GetSerialNumber(); });

            if (mc == null) return false;

            mc.Release();

            videoes.Remove(mc);
            UpdateRect();
            // When the list becomes empty, UpdateRect returns early, so AutoSize keeps the
            // previous slot size.
            AutoSize();
            return false;
        }

        void RegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                // A status change goes to SignalOff; both close and delete remove the entry
                // through SignalDeleted.
                signal.EventStatusChanged += SignalOff;
                signal.EventSignalClosed += SignalDeleted;
                signal.EventDelSignal += SignalDeleted;
            }
        }

        void UnRegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                signal.EventStatusChanged -= SignalOff;
                signal.EventSignalClosed -= SignalDeleted;
                signal.EventDelSignal -= SignalDeleted;
            }
        }

        void SignalDeleted(object sender, SignalEventArgs e)
        {
            DeleteController(e.datachangesignal);
        }

        void SignalOff(object sender, SignalEventArgs e)
        {
            // The call always passes the first entry's run serial number, whichever signal raised
            // the event.
            if (!e.datachangesignal.IsSignalStatusON())
                ViewUtil.SetSignalOff(videoes[0].RunSerialNumber, e.datachangesignal, m_pWnd);
        }

        /// <summary>
        /// Shrinks an image to fit the slot while keeping its aspect ratio, and never enlarges it.
        /// For example, 400 x 800 in a 320 x 240 slot becomes 320 x 640 and then 120 x 240, placed
        /// 100 pixels in from the slot's left edge.
        /// </summary>
        private RectangleF ZoomFit(int width, int height, RectangleF original)
        {
            float destWidth, destHeight;
            destWidth = width;
            destHeight = height;
            if (width > (int)original.Width)
            {
                destWidth = original.Width;
                destHeight = height * (original.Width / width);
            }
            if (destHeight > (int)original.Height)
            {
                destWidth *= original.Height / destHeight;
                destHeight = original.Height;
            }
            var destPos = new PointF(
                original.Location.X + ((original.Width - destWidth) / 2),
                original.Location.Y + ((original.Height - destHeight) / 2)
                );
            return new RectangleF(destPos, new SizeF(destWidth, destHeight));
        }

        void UpdateRect()
        {
            if (videoes.Count == 0)
                return;
            // Example: a 1000 x 200 parent with 2 entries gives 500-wide slots, and the height is
            // raised to 240.
            singleChartHeight = m_Parent.Height;
            if (singleChartHeight < minChartHeight)
                singleChartHeight = minChartHeight;

            singleChartWidth = m_Parent.Width / videoes.Count;
            if (singleChartWidth < minChartWidth)
                singleChartWidth = minChartWidth;
        }

        void SaveImages()
        {
            foreach(MediaChat mc in videoes)
            {
                // Copied into m so that each callback saves its own entry.
                var m=mc;
                // SaveFile is called once per entry, and its callback writes that entry's image to
                // the chosen file name.
                FenbeVel.WpfUtil.SaveFile((int) FileID.picture, ObdeVio.ValteRio.Desktop, filename=>m.Save(filename),
                                     (int) ErrorCode.ERR_SAVE, true);
            }
        }

        public void OnOneChartFPSChanged(int fps)
        {
            // Forwards one entry's frame rate to subscribers; the null check covers the case with
            // no handler attached.
            if (FPSChanged != null)
                FPSChanged(fps);
        }
    }
}
