/*
 * WPF host for the stability table: it shows a TableView as its content and feeds it the run's
 * curve data through a StableInfo. SetParam links the StableView, the table and the StableInfo,
 * and must precede InitUI. InitUI loads the run's path, preview area and curve info, then names
 * each curve and hands the names to the StableView. When no curve info exists, switching on line
 * use in the view shows a message instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using Display;
using Algorithm;
using System.Windows.Forms;
using RunGongliLine;
using System.IO;
using FenbeVel;
using System.Windows;

namespace ViewControl
{
    public class StableControl : WpfControl
    {
        private TableView m_TableView = new TableView();

        private StableView m_StableView;

        private StableInfo m_StableInfo = new StableInfo();

        /// <summary>
        /// Set by InitUI from StableInfo.GetLineCurveInfo, and returned to StableView whenever line
        /// use changes.
        /// </summary>
        private bool m_IsExistXianKuangInfo = false;

        public StableControl()
        {
            // The table created with the field is the control's only content.
            base.Content = this.m_TableView;
        }

        public void SetParam(StableView _StableView)
        {
            this.m_StableView = _StableView;
            // Subscribed here and removed in CloseChat.
            _StableView.UseLineChangeEvent += StableView_UseLineChangeEvent;
            m_StableView.SetParam(m_TableView);

            m_TableView.SetParam(this.m_MainController, this.m_StableView, this.m_StableInfo);
        }

        private bool StableView_UseLineChangeEvent()
        {
            // Shows message 3704 when no curve info exists and line use is on, then tells the view
            // whether curve info exists.
            CheckXianKuang();
            return m_IsExistXianKuangInfo;
        }

        private void CheckXianKuang()
        {
            if (!m_IsExistXianKuangInfo)
            {
                bool bShow = m_StableView.IsUseLine();
                if (bShow)
                {
                    DHMsgBox.Show(3704, DHMsgBoxIcon.Information);
                }
            }
        }

        public Algorithm.IProject GetProject()
        {
            return this.m_Project;
        }

        public TableView GetTableView()
        {
            return this.m_TableView;
        }

        private bool GetRunProjectPathName(out string strPath, out string strName)
        {
            // Returns the active run's name and the folder of its run path with a trailing
            // backslash. An empty name or path, or a missing folder, returns false, and InitUI
            // then skips setting them.
            strPath = "";
            strName = "";
            RunInfo runInfo = m_MainController.GetIProject().GetActiveRunInfo();
            strName = runInfo.Name;
            if (strName == null || strName == string.Empty)
            {
                return false;
            }

            strPath = runInfo.RunPath;
            if (strPath == null || strPath == string.Empty)
            {
                return false;
            }

            strPath = Path.GetDirectoryName(strPath);
            if (!Directory.Exists(strPath))
            {
                return false;
            }

            if (!strPath.EndsWith("\\"))
                strPath += "\\";

            return true;
        }

        private bool SetStableLineList(ref List<LineInfo> lstLine)
        {
            // Names each curve by its radius in list order: radius 0 gives text 3703 plus a
            // running count, and other radii give R plus the radius. Repeats get suffixes, so
            // radii 300, 0, 300, 300 give R300_1, text 3703 with 1, R300_2 and R300_3; the first
            // R300 is renamed when the second appears. Returns false only when the curve list is
            // null or empty.
            List<CurveInfo> lstCurveInfo = this.m_StableInfo.m_lstCurveInfo;
            if (lstCurveInfo != null && lstCurveInfo.Count > 0)
            {
                List<double> radius = lstCurveInfo.Select(s => s.dbRadius).ToList();

                int zhiCount = 0;
                Dictionary<double, int> dicCount = new Dictionary<double, int>();
                if (radius != null && radius.Count > 0)
                {
                    for (int i = 0; i < radius.Count; i++)
                    {
                        double tempRadius = radius[i];

                        string name = "";
                        if (tempRadius == 0)
                        {
                            zhiCount++;
                            name = MultiLanguage.GetText(3703) + zhiCount.ToString();
                        }
                        else
                        {
                            string tempWan = "R" + tempRadius.ToString();
                            if (dicCount.ContainsKey(tempRadius))
                            {
                                bool isHaveFirst = false;
                                int firstIndex = 0;
                                for (int j = 0; j < lstLine.Count; j++)
                                {
                                    string tempName = lstLine[j].LinName;
                                    if (tempName == tempWan)
                                    {
                                        firstIndex = j;
                                        isHaveFirst = true;
                                        break;
                                    }
                                }
                                if (isHaveFirst)
                                {
                                    lstLine[firstIndex].LinName = tempWan + "_1";
                                }

                                int cureentCount = dicCount[tempRadius] + 1;
                                name = tempWan + "_" + cureentCount.ToString();

                                dicCount[tempRadius] = cureentCount;
                            }
                            else
                            {
                                dicCount.Add(tempRadius, 1);
                                name = tempWan;
                            }
                        }


                        LineInfo lineInfo = new LineInfo();
                        lineInfo.LineIndex = i;
                        lineInfo.LinName = name;
                        lstLine.Add(lineInfo);
                    }
                }

                return true;
            }
            return false;
        }

        public void InitUI()
        {
            this.m_StableInfo.SetInterfaceParam(this.m_IsAnalysis, this.m_MainController);
            string strPath = "";
            string strName = "";
            if (GetRunProjectPathName(out strPath, out strName))
            {
                this.m_StableInfo.SetRunProjectPathName(strPath, strName);
            }
            // The preview area is set on StableInfo before the curve info is read.
            GetDataPriviewArea();//获取浏览区域
            m_IsExistXianKuangInfo = this.m_StableInfo.GetLineCurveInfo();

            List<LineInfo> lstLine = new List<LineInfo>();

            if (m_IsExistXianKuangInfo)
            {
                SetStableLineList(ref lstLine);
            }
            else
            {
                CheckXianKuang();
            }

            // The view gets the list even when it is empty.
            this.m_StableView.SetXianKunang(lstLine);
        }
        public override void ChangeSelectLine(Algorithm.SignalInfo signainfo)
        {
            base.DelOrAndLine(signainfo);
        }

        public override void CloseChat()
        {
            base.CloseChat();
            // Releases the table, then detaches from the view's event when the view was set.
            this.m_TableView.Dispose();
            if (m_StableView != null)
            {
                m_StableView.UseLineChangeEvent -= StableView_UseLineChangeEvent;
            }

        }

        public void SetStyleParam(StyleParamter obj)
        {
            // The table receives its own copy of the style.
            this.m_TableView.SetStyleParam(obj.Clone());
        }

        public void GetDataPriviewArea()
        {
            // Reads the current preview time range and passes it to StableInfo through
            // SetTimeArea.
            Algorithm.PreviewInfo preViewInfo = m_DataPreView.GetTimeArea();
            SetTimeArea(preViewInfo);
        }

        public override void SetTimeArea(PreviewInfo info)
        {
            // Forwards the instant index, start and end time, and yellow line position to
            // StableInfo.
            if (this.m_StableInfo != null)
            {
                this.m_StableInfo.SetPreviewArea(info.InstantIndex, info.StartTime, info.EndTime, info.YellowLinePos);
            }
        }

        /// <summary>
        /// Anchor points are ignored by this view.
        /// </summary>
        public override void SetAnchorPoint(int nIntantIndex, double dbPoint)
        {

        }

        public Algorithm.Signal GetSiganl(SignalInfo info)
        {
            Algorithm.Signal signal = null;
            // Returns null when no signal query is set; otherwise returns whatever the query finds
            // for the run serial number, type and serial number.
            if (m_SignalQuery != null)
            {
                signal = m_SignalQuery.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
            }
            return signal;
        }
    }
}
