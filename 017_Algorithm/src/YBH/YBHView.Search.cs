/*
 * Handles keyword search over the algorithm items, bulk material replacement and the view's public
 * hooks. GetFindItems builds the match list m_lstSelect only when it is empty, and FindNext steps
 * through it with m_SelectIndex, wrapping back to the first match. Any text edit clears both, so
 * the next search rebuilds the list for the new text. The Enter key and the search button run the
 * same FindNext path.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using AnalysisInterface;
using FlowDesigner;
using FenbeVel;
using DHCompute;
using TalveDor;
using System.Windows.Resources;
using FuntionLib;

#endregion using

namespace Algorithm.YBH
{
    #region YBHView
    public partial class YBHView : UserControl, IMath, IDisposable
    {
        /// <summary>
        /// 点击材质ItemClick
        /// 替换所有材质
        /// </summary>
        /// <param name="material">材质名称</param>
        private void materialHeader_ClickItem(string material)
        {
            // The material is applied to every item. The selection-changed handler is then called
            // with null arguments so the views that depend on the current selection show the new
            // material.
            foreach (var item in m_Items)
                ChanageMaterial(material, item);
            YBHGroup_SelectionChanged(null, null);
        }

        #region 查找功能
        /// <summary>
        /// 查找下一个
        /// </summary>
        private void FindNext()
        {
            GetFindItems();
            if (m_lstSelect.Count <= 0)
                return;
            // This guards against an index that is out of range for the current match list.
            if (m_lstSelect.Count <= m_SelectIndex)
                return;

            BarsWPFEx.BarsDataGridEx.SetBarsDataGridCurrentItem(m_ChannelDataGrid, m_lstSelect[m_SelectIndex]);
            BarsWPFEx.Global.CelarSelect(m_ChannelDataGrid, m_ChannelDataGrid.CurrentColumn);
            // The index advances cyclically. With 3 matches, successive calls select items 0, 1
            // and 2, then return to 0.
            if (m_lstSelect.Count <= m_SelectIndex + 1)
                m_SelectIndex = 0;
            else
                m_SelectIndex++;
        }
        /// <summary>
        /// 获取查找结果
        /// </summary>
        private void GetFindItems()
        {
            // A non-empty list means matches for the current text are already cached. When nothing
            // matched, the list stays empty and every FindNext scans all items again.
            if (m_lstSelect.Count > 0)
                return;

            string strFind = txtSearch.Text;
            int index = 0;
            for (; index < m_Items.Count; index++)
            {
                WpfYBHAlgorithm algItem = m_Items[index];
                if (algItem.YBHAlgorithm == null)
                    continue;

                List<Signal> signals = algItem.YBHAlgorithm.SourceSignals;
                if (signals == null || signals.Count == 0)
                    continue;

                // An item matches when any of its source signals contains the text in any checked
                // field. The fields are the signal name, channel name, signal detail, material
                // name, and the Setup and Sort parameters. The first hit stops the loop.
                // string.Contains is ordinal and case-sensitive, and an empty search text matches
                // any non-empty field.
                bool isAdd = false;
                foreach (Signal item in signals)
                {
                    string strName = item.GetName();
                    if (!string.IsNullOrEmpty(strName) && strName.Contains(strFind))
                    {
                        isAdd = true;
                        break;
                    }
                    // The hardware channel name is built from the signal's instrument type,
                    // machine ID and machine channel ID.
                    string strChannel = Channel.HardChannel.GetChannelName(item.GetInstrumentType(), item.GetMachineID(), item.GetMacChnID());
                    if (!string.IsNullOrEmpty(strChannel) && strChannel.Contains(strFind))
                    {
                        isAdd = true;
                        break;
                    }
                    string strYBH = item.GetSignalDetail();
                    if (!string.IsNullOrEmpty(strYBH) && strYBH.Contains(strFind))
                    {
                        isAdd = true;
                        break;
                    }
                    string mateName = WpfYBHAlgorithm.GetMaterialName(item);
                    if (!string.IsNullOrEmpty(mateName) && mateName.Contains(strFind))
                    {
                        isAdd = true;
                        break;
                    }
                    object paramValue;
                    if (item.GetParamValue("Setup", null, out paramValue)
                        && paramValue != null
                        && ((string)paramValue).Contains(strFind))
                    {
                        isAdd = true;
                        break;
                    }
                    if (item.GetParamValue("Sort", null, out paramValue)
                        && paramValue != null
                        && ((string)paramValue).Contains(strFind))
                    {
                        isAdd = true;
                        break;
                    }
                }
                if (isAdd)
                    m_lstSelect.Add(algItem);
            }
        }
        #endregion 查找功能

        #region 事件
        /// <summary>
        /// KeyDown 事件
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">参数</param>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                FindNext();
        }
        /// <summary>
        /// 查找
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">参数</param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            FindNext();
        }
        /// <summary>
        /// TextChanged 事件
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">参数</param>
        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the cache and the index makes the next search start from the first match
            // for the new text.
            m_lstSelect.Clear();
            m_SelectIndex = 0;
        }
        #endregion 事件

        #region 公共函数接口
        /// <summary>
        /// 设置输入数据 
        /// </summary>
        public void SetInputSignal(Signal sourceSignal)
        {
        }
        /// <summary>
        /// 设置分组
        /// </summary>
        public void SetGroupParam()
        {
            // A clone, rather than the same instance, of the current group's parameters is stored
            // in the static field on YBHGroup.
            YBHGroup.m_StaticParam = m_YBHGroup.m_YBHAlgParam.Clone();
        }
        public bool IsNeedSet()
        {
            // With no snapshot or no group there is nothing to compare, so no setting is reported.
            // Otherwise a setting is needed when the group's parameters differ from m_CloneParam.
            if (m_CloneParam == null || m_YBHGroup == null)
                return false;
            return !m_CloneParam.IsSameParam(m_YBHGroup.m_YBHAlgParam);
        }

        #region 释放
        /// <summary>
        /// 释放算法控件
        /// </summary>
        public void Dispose()
        {
            // The Delete shortcut is removed from the channel grid before the event handlers are
            // detached.
            FenbeVel.WpfExtFun.RemoveShortKey(m_ChannelDataGrid, ModifierKeys.None, Key.Delete);
            RemoveEvent();
        }
        #endregion 释放
        /// <summary>
        /// 视图刷新
        /// </summary>
        public void RefreshView()
        {
            // Refreshing reloads the whole view through InitLoad rather than updating it in place.
            InitLoad();
        }
        #endregion 公共函数接口
    }
    #endregion YBHView
}
