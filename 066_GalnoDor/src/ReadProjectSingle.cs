/*
 * Builds a flat list of signal nodes limited to the serial numbers passed to the constructor, and
 * returns them in the order of that selection. When the inherited online status is set, live
 * signals from the online query are gathered first. Then come the signals of each used run of the
 * project, and last the project-level entries. Each gathered signal must be in the selection and
 * pass the search filter. Each one is also recorded in the inherited _SignalInfosBeforeFilter
 * list. The final pass picks, for every selected serial, the first gathered node carrying it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using DisplayCommon;
using ObdeVio;

namespace GalnoDor
{
    public class ReadProjectSingle: ReadProject
    {
        /// <summary>
        /// The selection may be null or empty; GetTreeData then returns an empty collection without
        /// querying anything.
        /// </summary>
        public ReadProjectSingle(string[] curselect)
        {
            this.curselect = curselect;
        }

        private string[] curselect = new string[] {};

        public override System.Collections.ObjectModel.ObservableCollection<TreeItemData> GetTreeData(int[] signaType)
        {
            System.Collections.ObjectModel.ObservableCollection<TreeItemData> resultList =
                new System.Collections.ObjectModel.ObservableCollection<TreeItemData>();

            // Returning here skips both queries, so nothing is added to _SignalInfosBeforeFilter
            // for an empty selection.
            if (curselect == null || curselect.Length == 0)
            {
                return resultList;
            }

            List<TreeItemData> templist = new List<TreeItemData>();
            // Live nodes are gathered before project nodes. When a serial exists in both, the
            // lookup below stops at the first match, so the live node is the one returned.
            if (m_IsOnlineStatus)
            {
                GetOnline(templist, signaType);
            }

            GetProject(templist, signaType);

            if (curselect != null && curselect.Length > 0)
            {
                // Output order follows the selection, not the query order. For the selection
                // {"B","A"} the result is B's node then A's. A serial with no gathered node is
                // skipped. A serial listed twice yields the same node twice.
                foreach (string str in curselect)
                {
                    TreeItemData itemdata = null;
                    foreach (TreeItemData data in templist)
                    {
                        if (data.NodeValue is SignalInfo)
                        {
                            SignalInfo info = data.NodeValue as SignalInfo;
                            if (info.SerialNumber == str)
                            {
                                itemdata = data;
                                break;
                            }
                        }
                    }

                    if (itemdata != null)
                    {
                        resultList.Add(itemdata);
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// Trace.Assert reports the null project through the trace listeners; the null check after
        /// it still returns without adding anything.
        /// </summary>
        private void GetProject(List<TreeItemData> RootList, int[] signaType)
        {
            Trace.Assert(m_iProject != null, "Check to determine if the m_iProject is null before calling the method");
            if (m_iProject == null)
            {
                return;
            }

            List<RunInfo> ri = m_iProject.GetRunInfo();
            if (ri == null)
            {
                return;
            }

            for (int i = 0; i < ri.Count; i++)
            {
                if (this.IsUse(ri[i]))
                {
                    this.AddAnalysisNodes(m_iProject, false, ri[i].RunSerialNumber, ri[i].Name, RootList, signaType);
                }
            }
            // The fixed key "PrjRunSerialNumber" fetches entries attached to the project rather
            // than to a run. Its suffix is empty, so those names end in "()".
            this.AddAnalysisNodes(m_iProject, false, "PrjRunSerialNumber", "", RootList, signaType);
        }

        /// <summary>
        /// Filtering here is only by the selection and IsTheSearchSignal. The tree builders also
        /// apply CheckIsShow, but this method does not. A null analysis list or null signal list is
        /// skipped rather than failing.
        /// </summary>
        private void AddAnalysisNodes(IOnLineQuery iQuery, bool isOnline, string runSerialNum, string signalSuffix,
                                     List<TreeItemData> RootList, int[] signaType)
        {
            List<AnalysisInfo> analysisInfo = iQuery.GetAnalysisInfo(runSerialNum);
            if (analysisInfo == null)
            {
                return;
            }

            for (int i = 0; i < analysisInfo.Count; i++)
            {
                List<SignalInfo> temp = iQuery.GetSignalInfo(runSerialNum, analysisInfo[i].MethodType);
                if (temp==null)
                {
                    continue;
                }

                for (int j = 0; j < temp.Count; j++)
                {

                    if (!curselect.Contains(temp[j].SerialNumber))
                    {
                        continue;
                    }

                    if (!IsTheSearchSignal(temp[j]))
                    {
                        continue;
                    }

                    _SignalInfosBeforeFilter.Add(temp[j]);
                    TreeItemData signalData = new TreeItemData();
                    signalData.IsOnLine = isOnline;
                    signalData.NodeType = TreeItemType.SignalInfo;
                    signalData.NodeValue = temp[j];
                    // The suffix is the run name, or the live-data text. For example, display
                    // string "X" in run "Run1" becomes "X(Run1)".
                    signalData.Name = GetSignalDiplayStr(temp[j])
                                          + "(" + signalSuffix + ")";
                    signalData.Unit = temp[j].Unit;
                    signalData.ChannelName = temp[j].ChannelName;
                    signalData.SampleFreq = ObdeVio.ExtFun.FreqFormat(temp[j].SampleFreq);
                    signalData.GuidKey = temp[j].SerialNumber;
                    signalData.StrRunSerialNumber = runSerialNum;
                    RootList.Add(signalData);
                }
            }
        }

        /// <summary>
        /// Live signals are fetched with the fixed key "OnLineRunSerialNumber" and are labelled
        /// with a localized suffix.
        /// </summary>
        private void GetOnline(List<TreeItemData> RootList, int[] signaType)
        {
            Trace.Assert(m_onLineQuery != null, "Check to determine if the m_onLineQuery is null before calling the method");
            if (m_onLineQuery == null)
            {
                return;
            }

            this.AddAnalysisNodes(m_onLineQuery, true, "OnLineRunSerialNumber", MultiLanguage.GetText(158), RootList, signaType);
        }
    }
}
