/*
 * Saves and restores the layout of a 3D chart view as XML, and passes sampling events on to its
 * line controllers. SaveLayOut writes one "MiddleData" element with view-wide settings, then one
 * "LineController" element for each entry in controls. LoadLayOut reads the same element names
 * back, gets each line's signal from findSignal (or rebuilds it from the stored fields when
 * isForWord is set), adds a controller through AddController, and refreshes once at the end. The
 * m_HorizonSlice* fields and m_StatInfo act as shared scratch space for each line in both
 * directions. Word data and ShowData act only on controls[0], and the mouse and keyboard overrides
 * return false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using DHMedia;
using Display;
using DisplayCommon;

namespace ViewControl
{
    internal partial class ThreeDChatView : Chat
    {
        /// <summary>
        /// Writes view settings and every line's signal reference, axis ranges and slice state
        /// under node, using element names that LoadLayOut reads back.
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false,
            bool bWordSave = false)
        {
            // With no controller list nothing is written, not even MiddleData.
            if (controls == null) { return; }
            String strline = "";
            // The speed-signal reference is written only when a speed signal is set and at least
            // one line exists; otherwise "SS" stays the empty string, which LoadLayOut does not
            // resolve.
            if (speedSignal != null && controls.Count > 0)
            {
                // The three comma-separated parts are the active run serial number, the signal
                // type and the associated signal's serial number. LoadLayOut splits them on ','
                // and needs exactly three parts.
                strline = String.Format("{0},{1},{2}", replaceInfo.ActiveRunSerialNumber,
                                        speedSignal.GetSignalType(),
                                        speedSignal.AssicateSignal.GetSerialNumber());
            }
            XmlElement child = node.OwnerDocument.CreateElement("MiddleData");
            ObdeVio.ExtFun.AddChild(child, "TotalLine", controls.Count);
            ObdeVio.ExtFun.AddChild(child, "DisplayType", (int)m_DisplayType);
            ObdeVio.ExtFun.AddChild(child, "IsHorizonSlice", m_IsHorizonSlice);
            ObdeVio.ExtFun.AddChild(child, "IsVerticalSlice", m_IsVerticalSlice);
            ObdeVio.ExtFun.AddChild(child, "LL", (int)m_nZType);
            ObdeVio.ExtFun.AddChild(child, "XAxisType", (int)m_xAxisType);

            ObdeVio.ExtFun.AddChild(child, "DBType", m_dBType);
            ObdeVio.ExtFun.AddChild(child, "DBReference", m_dBReference);

            ObdeVio.ExtFun.AddChild(child, "RG", rainbow);

            ObdeVio.ExtFun.AddChild(child, "DT", (int)axisStyle);
            ObdeVio.ExtFun.AddChild(child, "LC", lineCount);
            ObdeVio.ExtFun.AddChild(child, "MLC", maxLineCount);
            ObdeVio.ExtFun.AddChild(child, "XL", xDotLen);
            ObdeVio.ExtFun.AddChild(child, "YL", yDotLen);
            ObdeVio.ExtFun.AddChild(child, "ZL", zDotLen);

            // Colours are stored as ARGB integers and restored with Color.FromArgb.
            ObdeVio.ExtFun.AddChild(child, "ClrChartPanel", m_CurrentStyle.ClrChartPanel.ToArgb());
            ObdeVio.ExtFun.AddChild(child, "ClrCoord", m_CurrentStyle.ClrCoord.ToArgb());
            ObdeVio.ExtFun.AddChild(child, "TS", time);
            ObdeVio.ExtFun.AddChild(child, "SC", slicing);
            ObdeVio.ExtFun.AddChild(child, "SS", strline);
            ObdeVio.ExtFun.AddChild(child, "PosAfter", m_nPosAfter);
            node.AppendChild(child);

            // Each LineController is appended straight under node as a sibling of MiddleData,
            // which is where LoadLayOut's SelectNodes("LineController") looks for it.
            for (int i = 0; i < controls.Count; i++)
            {
                XmlElement linechild = node.OwnerDocument.CreateElement("LineController");
                XmlElement linecontrol = node.OwnerDocument.CreateElement("AxisDataCondition");
                XmlAttribute axistype = node.OwnerDocument.CreateAttribute("AxisType");
                axistype.Value = "Y";
                linecontrol.Attributes.Append(axistype);
                ObdeVio.ExtFun.AddChild(linecontrol, "SignalType", controls[i].ChatSignal.GetSignalType());
                // For online lines, when replaceInfo asks for it, the saved reference points to
                // the associated signal under replaceInfo.ActiveRunSerialNumber. Without an
                // associated signal it falls back to the line's own serial and run numbers, the
                // same as the else branch.
                if (replaceInfo.NeedSaveAssicateSignalInfo == true && controls[i].RunSerialNumber.Contains("OnLineRunSerialNumber"))
                {
                    Signal signal = controls[i].ChatSignal.AssicateSignal;
                    if (signal != null)
                    {
                        ObdeVio.ExtFun.AddChild(linecontrol, "SerialNumber",
                                                     signal.GetSerialNumber());
                        ObdeVio.ExtFun.AddChild(linecontrol, "RunSerialNumber", replaceInfo.ActiveRunSerialNumber);
                    }
                    else
                    {
                        ObdeVio.ExtFun.AddChild(linecontrol, "SerialNumber",
                         controls[i].ChatSignal.GetSerialNumber());
                        ObdeVio.ExtFun.AddChild(linecontrol, "RunSerialNumber", controls[i].RunSerialNumber);
                    }
                }
                else
                {
                    ObdeVio.ExtFun.AddChild(linecontrol, "SerialNumber", controls[i].ChatSignal.GetSerialNumber());
                    ObdeVio.ExtFun.AddChild(linecontrol, "RunSerialNumber", controls[i].RunSerialNumber);
                }
                ObdeVio.ExtFun.AddChild(linecontrol, "SignalUnit", controls[i].ChatSignal.GetUnit());
                ObdeVio.ExtFun.AddChild(linecontrol, "SignalName", controls[i].ChatSignal.GetName());
                ObdeVio.ExtFun.AddChild(linecontrol, "Overlap", controls[i].Overlap);
                ObdeVio.ExtFun.AddChild(linecontrol, "SampleFreq", controls[i].ChatSignal.GetSampleFreq());
                ObdeVio.ExtFun.AddChild(linecontrol, "AnalysisBlockSize", controls[i].ChatSignal.GetAnalysisBlockSize());
                ObdeVio.ExtFun.AddChild(linecontrol, "IsAutoZAxis", controls[i].IsAutoZAxis);
                ObdeVio.ExtFun.AddChild(linecontrol, "IsInputZ", controls[i].IsInputZ);
                ObdeVio.ExtFun.AddChild(linecontrol, "XSelectIndex", controls[i].XSelectIndex);
                ObdeVio.ExtFun.AddChild(linecontrol, "YSelectIndex", controls[i].YSelectIndex);
                ObdeVio.ExtFun.AddChild(linecontrol, "ManualMinX", controls[i].ManualMinX);
                ObdeVio.ExtFun.AddChild(linecontrol, "ManualMaxX", controls[i].ManualMaxX);
                ObdeVio.ExtFun.AddChild(linecontrol, "ManualMinZ", controls[i].ManualMinZ);
                ObdeVio.ExtFun.AddChild(linecontrol, "ManualMaxZ", controls[i].ManualMaxZ);
                ObdeVio.ExtFun.AddChild(linecontrol, "ManualMinY", controls[i].ManualMinY);
                ObdeVio.ExtFun.AddChild(linecontrol, "ManualMaxY", controls[i].ManualMaxY);
                // GetHorizonSliceParam fills the view's own slice fields by ref, so those fields
                // are overwritten for each line. After the loop they hold the last line's values.
                controls[i].GetHorizonSliceParam(ref m_HorizonSliceXMin, ref m_HorizonSliceXMax, ref m_HorizonSliceYMin,
                                       ref m_HorizonSliceYMax, ref m_HorizonSliceCursorPos, ref m_StatInfo);
                ObdeVio.ExtFun.AddChild(linecontrol, "HorizonSliceXMin", m_HorizonSliceXMin);
                ObdeVio.ExtFun.AddChild(linecontrol, "HorizonSliceXMax", m_HorizonSliceXMax);
                ObdeVio.ExtFun.AddChild(linecontrol, "HorizonSliceYMin", m_HorizonSliceYMin);
                ObdeVio.ExtFun.AddChild(linecontrol, "HorizonSliceYMax", m_HorizonSliceYMax);
                // The cursor position writes itself into the same AxisDataCondition element, and
                // LoadLayOut calls Load on that same element.
                m_HorizonSliceCursorPos.Save(linecontrol);
                ObdeVio.ExtFun.AddChild(linecontrol, "StatInfo", m_StatInfo);
                linechild.AppendChild(linecontrol);

                XmlElement layouttatachchild = node.OwnerDocument.CreateElement("LayOutData");
                ObdeVio.ExtFun.AddChild(layouttatachchild, "LineSourceDataY", 0);
                // The upper and lower values are read back as uv/lv and passed to AddController.
                ObdeVio.ExtFun.AddChild(layouttatachchild, "UV", controls[i].UpValue);
                ObdeVio.ExtFun.AddChild(layouttatachchild, "LV", controls[i].LowValue);
                linechild.AppendChild(layouttatachchild);
                node.AppendChild(linechild);
            }
        }

        /// <summary>
        /// Rebuilds the view from XML written by SaveLayOut: it restores the view settings and the
        /// speed signal, then adds one controller for each LineController whose signal can be
        /// found.
        /// </summary>
        public override void LoadLayOut(XmlNode chatnode, Algorithm.IFindSignal findSignal = null, Algorithm.ISignalInfoQuery siQuery = null)
        {
            // Outside Word mode a signal lookup and a controller list are required. In Word mode
            // the signals are rebuilt from stored fields, so findSignal may be null.
            if (isForWord == false)
            {
                if (findSignal == null) { return; }
                if (controls == null) { return; }
            }
            int signaltype = -1;
            int overlape = 0;
            int analysisBlockTime = 0;
            float uv = 0;
            float lv = 0;
            float faverage = 0;
            String strline = "";
            String runserialnumber = "";
            String unit = "";
            String signalname = "";
            String serialnumber = "";
            String[] tagsignals;
            XmlNode nodeLayOut;
            int displaytype = 0;

            nodeLayOut = chatnode["MiddleData"];
            // axistype is a temporary reused for both the "LL" and "XAxisType" enum values.
            int axistype = 0;
            ObdeVio.ExtFun.GetValue(nodeLayOut, "LL", ref axistype);
            m_nZType = (AXIS_Y_TYPE)axistype;
            ObdeVio.ExtFun.GetValue(nodeLayOut, "XAxisType", ref axistype);
            m_xAxisType = (AXISSHOW_X_TYPE)axistype;
            ObdeVio.ExtFun.GetValue(nodeLayOut, "DBType", ref m_dBType);
            ObdeVio.ExtFun.GetValue(nodeLayOut, "DBReference", ref m_dBReference);

            int newdisplaytype = 0;
            ObdeVio.ExtFun.GetValue(nodeLayOut, "DisplayType", ref newdisplaytype);
            m_DisplayType = (DisplayType)newdisplaytype;

            ObdeVio.ExtFun.GetValue(nodeLayOut, "IsHorizonSlice", ref m_IsHorizonSlice);
            ObdeVio.ExtFun.GetValue(nodeLayOut, "IsVerticalSlice", ref m_IsVerticalSlice);
            ObdeVio.ExtFun.GetValue(nodeLayOut, "RG", ref rainbow);
            ObdeVio.ExtFun.GetValue(nodeLayOut, "TS", ref time);
            ObdeVio.ExtFun.GetValue(nodeLayOut, "SC", ref slicing);
            ObdeVio.ExtFun.GetValue(nodeLayOut, "SS", ref strline);
            tagsignals = strline.Split(',');
            if (tagsignals != null)
            {
                // Only a string with exactly three parts resolves the speed signal. An empty "SS"
                // splits into one empty part, so speedSignal is left as it was. A non-numeric type
                // part makes Convert.ToInt32 throw a FormatException.
                if (tagsignals.Length == 3 && findSignal != null)
                {
                    speedSignal = findSignal.FindSignal(tagsignals[0], Convert.ToInt32(tagsignals[1]), tagsignals[2]);
                }
            }

            // displaytype is a temporary reused for the axis style and then for both ARGB colours.
            ObdeVio.ExtFun.GetValue(nodeLayOut, "DT", ref displaytype);
            axisStyle = (ObdeVio.AxisStyle)displaytype;
            ObdeVio.ExtFun.GetValue(nodeLayOut, "LC", ref lineCount);
            ObdeVio.ExtFun.GetValue(nodeLayOut, "MLC", ref maxLineCount);
            ObdeVio.ExtFun.GetValue(nodeLayOut, "XL", ref xDotLen);
            ObdeVio.ExtFun.GetValue(nodeLayOut, "YL", ref yDotLen);
            ObdeVio.ExtFun.GetValue(nodeLayOut, "ZL", ref zDotLen);

            ObdeVio.ExtFun.GetValue(nodeLayOut, "ClrChartPanel", ref displaytype);
            m_CurrentStyle.ClrChartPanel = Color.FromArgb(displaytype);
            ObdeVio.ExtFun.GetValue(nodeLayOut, "ClrCoord", ref displaytype);
            m_CurrentStyle.ClrCoord = Color.FromArgb(displaytype);
            ObdeVio.ExtFun.GetValue(nodeLayOut, "PosAfter", ref m_nPosAfter);

            // Lines are restored in document order, which matches the order in which SaveLayOut
            // wrote controls.
            foreach (XmlNode nodechild in chatnode.SelectNodes("LineController"))
            {
                XmlNode subnodechild = nodechild["AxisDataCondition"];
                ObdeVio.ExtFun.GetValue(subnodechild, "SerialNumber", ref serialnumber);
                ObdeVio.ExtFun.GetValue(subnodechild, "SignalType", ref signaltype);
                ObdeVio.ExtFun.GetValue(subnodechild, "SignalUnit", ref unit);
                ObdeVio.ExtFun.GetValue(subnodechild, "SignalName", ref signalname);
                ObdeVio.ExtFun.GetValue(subnodechild, "Overlap", ref overlape);
                ObdeVio.ExtFun.GetValue(subnodechild, "SampleFreq", ref faverage);
                ObdeVio.ExtFun.GetValue(subnodechild, "AnalysisBlockSize", ref analysisBlockTime);
                ObdeVio.ExtFun.GetValue(subnodechild, "RunSerialNumber", ref runserialnumber);
                // These per-line settings go into view fields, so each LineController overwrites
                // the values read for the previous one.
                ObdeVio.ExtFun.GetValue(subnodechild, "IsAutoZAxis", ref m_isAutoZ);
                ObdeVio.ExtFun.GetValue(subnodechild, "IsInputZ", ref m_isInputZ);
                ObdeVio.ExtFun.GetValue(subnodechild, "XSelectIndex", ref m_xselectcount);
                ObdeVio.ExtFun.GetValue(subnodechild, "YSelectIndex", ref m_yselectindex);
                ObdeVio.ExtFun.GetValue(subnodechild, "ManualMinX", ref m_manualMinX);
                ObdeVio.ExtFun.GetValue(subnodechild, "ManualMaxX", ref m_manualMaxX);
                ObdeVio.ExtFun.GetValue(subnodechild, "ManualMinZ", ref m_manualMinZ);
                ObdeVio.ExtFun.GetValue(subnodechild, "ManualMaxZ", ref m_manualMaxZ);
                ObdeVio.ExtFun.GetValue(subnodechild, "ManualMinY", ref m_manualMinY);
                ObdeVio.ExtFun.GetValue(subnodechild, "ManualMaxY", ref m_manualMaxY);
                ObdeVio.ExtFun.GetValue(subnodechild, "HorizonSliceXMin", ref m_HorizonSliceXMin);
                ObdeVio.ExtFun.GetValue(subnodechild, "HorizonSliceXMax", ref m_HorizonSliceXMax);
                ObdeVio.ExtFun.GetValue(subnodechild, "HorizonSliceYMin", ref m_HorizonSliceYMin);
                ObdeVio.ExtFun.GetValue(subnodechild, "HorizonSliceYMax", ref m_HorizonSliceYMax);
                // The cursor position is read from the same AxisDataCondition element it was saved
                // to.
                m_HorizonSliceCursorPos.Load(subnodechild);
                ObdeVio.ExtFun.GetValue(subnodechild, "StatInfo", ref m_StatInfo);
                nodeLayOut = nodechild["LayOutData"];
                ObdeVio.ExtFun.GetValue(nodeLayOut, "UV", ref uv);
                ObdeVio.ExtFun.GetValue(nodeLayOut, "LV", ref lv);
                Signal signal = null;
                // In Word mode no lookup is done: a standalone Signal is built from the saved
                // type, unit, serial number, sample frequency, block size and name.
                if (isForWord)
                {
                    signal = new Signal();
                    signal.SetSignalType(signaltype);
                    signal.SetUnit(unit);
                    signal.SetSerialNumber(serialnumber);
                    signal.SetSampleFreq(faverage, 1);
                    signal.SetAnalysisBlockSize(analysisBlockTime);
                    signal.ChangeSignalName(signalname);
                }
                else
                {
                    // Otherwise the signal is looked up by run serial number, type and serial
                    // number, the same triple that was saved.
                    signal = findSignal.FindSignal(runserialnumber, signaltype, serialnumber);
                }
                // A line whose signal cannot be resolved is skipped without error, so the loaded
                // view can have fewer lines than were saved.
                if (signal == null)
                {
                    continue;
                }
                // The new controller gets the slice parameters just read into the view's scratch
                // fields, which restores each line's own slice state.
                ThreeDChat l = AddController(runserialnumber, overlape, signal, uv, lv);
                l.SetHorizonSliceParam(m_HorizonSliceXMin, m_HorizonSliceXMax, m_HorizonSliceYMin,
                                       m_HorizonSliceYMax, m_HorizonSliceCursorPos, m_StatInfo);
            }
            // The view is refreshed once, after all lines have been added.
            RefrehControl();
        }

        /// <summary>
        /// Only the first controller's data is saved, so at least one controller must exist or the
        /// indexer throws. The result is always true.
        /// </summary>
        public override bool SaveWordData(string strPath)
        {
            this.controls[0].SaveDataForWord(strPath);
            return true;
        }

        /// <summary>
        /// Mirrors SaveWordData: loads only into controls[0] and needs at least one controller.
        /// </summary>
        public override bool LoadWordData(string strPath)
        {
            this.controls[0].LoadDataForWord(strPath);
            return true;
        }

        /// <summary>
        /// Returns true and has no other effect.
        /// </summary>
        private bool ChangeChatDataState()
        {
            return true;
        }

        /// <summary>
        /// Reports the first controller's ShowData result, so it also needs a non-empty controller
        /// list.
        /// </summary>
        public bool ShowData()
        {
            return this.controls[0].ShowData();
        }
        #region  控件响应鼠标键盘事件
        /// <summary>
        /// Each controller is reset with the sampling flag before its analysis parameters are
        /// updated. Every controller goes through both steps, and the method returns true.
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            foreach (ThreeDChat c in this.controls)
            {
                c.ResetChatData(sampleinfo.m_IsSampling);
                c.UpdateAnalysisParam();
            }
            return true;
        }

        public override bool EndSample()
        {
            // For analysis charts, values are set from the current position before the base class
            // finishes the sample.
            if (m_isAnalysisChat)
            {
                SetValueByPos();
            }
            return base.EndSample();
        }

        /// <summary>
        /// The pointer and key overrides in this region return false without changing any state.
        /// </summary>
        public override bool MouseMove(Point point, IntPtr hwnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDown(Point point, IntPtr hwnd)
        {
            return false;
        }

        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }
        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }
        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }
        #endregion
    }
}
