/*
 * Drives strain correction coefficients between the device and WinForms grids. Each hardware call
 * is wrapped in the same sequence: show a tip, stop sampling, switch the selected channels to a
 * strain scope, read or write full-scale coefficients, force a scope sample, hide the tip. Reading
 * builds one grid column per scope, and writing sends back the ticked columns and rows. A separate
 * pair of methods fits calibration points per channel, shows the reciprocal of a fitted
 * coefficient, and later writes it multiplied by the stored coefficient. Grid layout, the "√" tick
 * marks and the cell Tags link these methods together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Channel;
using System.Windows.Forms;
using ObdeVio;
using Algorithm;

namespace DORVAREN.Demarcate.StrainValue
{
    /// <summary>
    /// 应变帮助类
    /// </summary>
    internal sealed class StrainValueReviseCoffieHelper:ReviseCoffieHelper
    {
        /// <summary>
        /// 应变单位
        /// </summary>
        private const string UNIT_NAME = "με";
        /// <summary>
        /// 读取配置参数,读取应变设定量程
        /// </summary>
        /// <param name="lstChannels"></param>
        /// <returns></returns>
        private List<string> ReadChannelScope(ref List<HardChannel> lstChannels)
        {
            // The caller's list is replaced with the usable channels, which is why it is passed by
            // ref. Scopes come only from the channel matching the first selected channel, so
            // SelectedChannels needs at least one entry.
            lstChannels = DemarcateEnv.Instance.UsefullChannels();
            List<HardChannel> targets = lstChannels.FindAll(e => ( e.m_nMachineID == SelectedChannels[0].m_nMachineID  && e.m_nMacChnID == SelectedChannels[0].m_nMacChnID) );
           
            if (targets.Count < 1)
            {
                // An empty list means the first selected channel is not among the usable channels;
                // callers treat this as having no scopes.
                return new List<string>() ;
            }

            // These strain parameter values are used as column headers and combobox text, and are
            // passed back to ModifyParam as the scope.
            List<string> scopes = DemarcateEnv.Instance.GetParamSelectValue(targets[0], FineTuneName.STRAIN);
            return scopes;
        }

        /// <summary>
        /// 绑定修正值网格
        /// </summary>
        /// <param name="grid"></param>
        public override void BindChannelCoffieGrid(DataGridView grid) 
        {
            // Column 0 holds the signal name and is read-only. Columns 1 to n each hold one scope,
            // in the order of the scopes list.
            grid.Columns.Clear();
            grid.Columns.Add(CreateTextColumn(MultiLanguage.GetText(LangKey.SELECT), 80));
            grid.Columns[grid.Columns.Count - 1].ReadOnly = true;
            List<HardChannel> hardChannels = null;
            List<string> scopes = ReadChannelScope(ref hardChannels);
            if (null == scopes || scopes.Count < 1)
            {
                // Returning here leaves only the name column and no rows, before sampling is ever
                // stopped.
                return;
            }
          
            foreach (string scope in scopes)
            {
                // The header is the scope text plus the unit, for example "1000με".
                // WriteChannelCoffieGrid strips the unit and the tick to get the scope back, so
                // the two formats must match.
                grid.Columns.Add(CreateTextColumn(scope + UNIT_NAME, 100));
            }

            // Rows follow SelectedChannels order, so row index chnIdx lines up with
            // SelectedChannels[chnIdx] in the loop below. Each row's Tag carries its HardChannel.
            foreach (Channel_Key channel in SelectedChannels)
            {
                HardChannel target = hardChannels.Find(x => (x.m_nMachineID == channel.m_nMachineID && x.m_nMacChnID == channel.m_nMacChnID));
                Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(target);
                grid.Rows.Add(new object[] { signal.GetName() });
                grid.Rows[grid.Rows.Count - 1].Tag = target;
            }
            DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(LangKey.READ_REVISE_COEFF), false);
            // Sampling stays stopped while ranges are switched and is restarted by
            // ForceScopeSample after all scopes are read.
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            
            for(int i = 0;i < scopes.Count;i ++)
            { 
                string scope = scopes[i];
                // All selected channels are switched to this scope first, so the coefficients read
                // next belong to this column's range.
                DemarcateEnv.Instance.HardWare.ModifyParam(SelectedChannels, FineTuneName.STRAIN, scope, false, true);
                List<Channel_Key_Value> readCoffie = new List<Channel_Key_Value>() ;
                foreach (Channel_Key chnKey in SelectedChannels)
                {
                    HardChannel target = hardChannels.Find(x => (x.m_nMachineID == chnKey.m_nMachineID && x.m_nMacChnID == chnKey.m_nMacChnID));
                    if (null != target)
                    {
                        Channel_Key_Value chnValue = new Channel_Key_Value(target);
                        // m_bStatus is loaded with the channel's acquisition gain index before the
                        // read request.
                        chnValue.m_bStatus = target.m_AcquisitionInfo.m_nAcqGainIndex;
                        readCoffie.Add(chnValue);
                    }
                }

                // After this call, the m_fltValue of each object in readCoffie is what the grid
                // shows for this scope.
                DemarcateEnv.Instance.HardWare.GetAcqFullCoief(readCoffie);
                for(int chnIdx = 0;chnIdx < SelectedChannels.Count;chnIdx ++)
                {
                    Channel_Key_Value readValue = readCoffie.Find(x => ( x.m_nMachineID == SelectedChannels[chnIdx].m_nMachineID && x.m_nMacChnID == SelectedChannels[chnIdx].m_nMacChnID ));
                    // A channel with no read value shows "--" and gets a null Tag;
                    // WriteChannelCoffieGrid then skips that cell.
                    string coffieVal = (null == readValue ? "--" : readValue.m_fltValue.ToString());
                    grid.Rows[chnIdx].Cells[i+1].Value = coffieVal;
                    // The read object itself is kept in the Tag so a later write reuses the same
                    // channel key with an edited value.
                    grid.Rows[chnIdx].Cells[i+1].Tag = readValue;
                }
            }
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();
            DemarcateEnv.Instance.SysMainController.HideTip();
        }

        /// <summary>
        /// 将grid中的测量量程的所有修正值下载到仪器
        /// </summary>
        /// <param name="grid"></param>
        public override void WriteChannelCoffieGrid(DataGridView grid) 
        {
            DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(LangKey.WRITE_REVISE_COEFF), false);
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            // Only columns whose header contains "√" are written. Column 0 is skipped because it
            // holds names.
            for (int column = 1; column < grid.Columns.Count; column++)
            {
                DataGridViewColumn columnToChange = grid.Columns[column];
                if (columnToChange.HeaderText.IndexOf("√") != -1)
                {
                    List<Channel_Key_Value> modifiedCurColumn = new List<Channel_Key_Value>() ;
                    foreach (DataGridViewRow row in grid.Rows)
                    {
                        string checkBoxVal = row.Cells[0].Value as string;
                        // A row takes part when its first cell's text contains "√".
                        if (checkBoxVal.IndexOf("√") != -1)
                        {
                            Channel_Key_Value readValue = row.Cells[column].Tag as Channel_Key_Value;
                            if (null == readValue)
                            {
                                continue;
                            }
                            try
                            {
                                // The edited cell text becomes the new value for the object kept
                                // in the Tag.
                                readValue.m_fltValue = Convert.ToSingle(row.Cells[column].Value);
                            }
                            catch (Exception)
                            {
                                // Text that cannot be converted to a number is written as 1.
                                readValue.m_fltValue = 1;
                            }
                            modifiedCurColumn.Add(readValue);
                        }
                    }

                    // For example, the header "√1000με" gives the scope "1000".
                    string modifiedScope = columnToChange.HeaderText.Replace("√",string.Empty).Replace(UNIT_NAME,string.Empty);
                    // The channels are switched to that column's scope before its coefficients are
                    // written, so each column goes to its own range.
                    DemarcateEnv.Instance.HardWare.ModifyParam(SelectedChannels, FineTuneName.STRAIN, modifiedScope, false, true);
                    DemarcateEnv.Instance.HardWare.ChangeAcqFullCoief(modifiedCurColumn);
                }
            }
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();
            DemarcateEnv.Instance.SysMainController.HideTip();
        }

         /// <summary>
        /// 绑定量测量程控件
        /// </summary>
        /// <param name="combobox"></param>
        /// <param name="dataGrid"></param>
        public override void BindChannel(ComboBox combobox,DataGridView dataGrid) 
        {
            combobox.Items.Clear();
            dataGrid.Rows.Clear();
            List<HardChannel> hardChannels = null;
            // Only the ref output, the usable channel list, is needed here; the returned scopes
            // are ignored.
            ReadChannelScope(ref hardChannels);

            foreach(Channel_Key channel in SelectedChannels)
            {
                HardChannel target = hardChannels.Find(x => ( x.m_nMachineID == channel.m_nMachineID && x.m_nMacChnID == channel.m_nMacChnID) );
                Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(target);
                dataGrid.Rows.Add(new object[] { signal.GetName()});
                dataGrid.Rows[dataGrid.Rows.Count - 1].Tag = target;
            }
            // The template's scope strings are parsed from the semicolon text form, and its
            // standard values are parsed as ints. errMessage and hasError are filled but not
            // checked here.
            DecmarcateTemplateHelper<StrainRangeValue,int> helper = new DecmarcateTemplateHelper<StrainRangeValue,int>() ;
            helper.ScopeConverter = StrainRangeValueConverter.ToStrainValueRange;
            helper.StandardConverter = Convert.ToInt32;
            bool hasError = false;
            string errMessage = string.Empty ;
            List<MeasureRange<StrainRangeValue,int>> template = helper.ReadTemplate(m_instrumentId, DecmarcateItemName, ref errMessage, ref hasError);
            foreach (MeasureRange<StrainRangeValue, int> range in template)
            {
                // Combobox items are plain ScopeVal numbers; BindDecmarcateCoffieGrid turns the
                // selected one back into an int and also uses it as a dictionary key.
                combobox.Items.Add( range.Scope.ScopeVal.ToString() );
            }

            if (combobox.Items.Count > 0)
            {
                // The first scope is selected so the later SelectedIndex lookups have an item.
                combobox.SelectedIndex = 0;
            }
        } 

        /// <summary>
        /// 绑定最优修正值网格
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="decmarcateGrid"></param>
        /// <param name="scopeList"></param>
        /// <param name="chnReviseCoffie"></param>
        public override void BindDecmarcateCoffieGrid(DataGridView grid, DataGridView decmarcateGrid, ComboBox scopeList,Dictionary<string,List<Channel_Key_Value>> chnReviseCoffie) 
        {
            // The selected scope string is used two ways: as an int to filter calibration rows,
            // and as the key into chnReviseCoffie.
            string sScope = scopeList.Items[scopeList.SelectedIndex] as string;
            int iScope = Convert.ToInt32(sScope);
            List<Channel_Key_Value> scopedCfg = null;
            // If no stored coefficients exist for this scope, scopedCfg stays null and fitted
            // cells get no Tag.
            if (chnReviseCoffie.ContainsKey(sScope))
            {
                scopedCfg = chnReviseCoffie[sScope]; 
            }

            DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(LangKey.CALC_OPTIMUM_CORRECT_VALUE), false);
            foreach(DataGridViewRow row in grid.Rows)
            {
                HardChannel hardChannel = row.Tag as HardChannel;
                if (null == hardChannel)
                {
                    continue;
                }
                // Points are collected as (cell 2, cell 3) and (cell 7, cell 8) pairs from
                // calibration rows of this channel and scope.
                List<double> x = new List<double>();
                List<double> y = new List<double>();
                //求出所有该通道已经更改的所有测量点
                foreach (DataGridViewRow decmarcateRow in decmarcateGrid.Rows)
                {
                    Channel_Key valuedKey = decmarcateRow.Tag as Channel_Key;
                    if (null != valuedKey && hardChannel.m_nMachineID == valuedKey.m_nMachineID && hardChannel.m_nMacChnID == valuedKey.m_nMacChnID)
                    {
                        int scope = Convert.ToInt32(decmarcateRow.Cells[1].Value);
                        // Rows whose scope in cell 1 differs from the selected scope do not take
                        // part in this channel's fit.
                        if (iScope != scope)
                        {
                            continue;
                        }
                        int start = Convert.ToInt32(decmarcateRow.Cells[2].Value);
                        // Cell 2 is added even when cell 3 is empty. In that case x outgrows y and
                        // the whole channel is left unfitted by the count check below.
                        x.Add(start);
                        string s1 = decmarcateRow.Cells[3].Value as string;
                        if (!string.IsNullOrEmpty(s1))
                        {
                            int end = Convert.ToInt32(s1);
                            y.Add(end);
                            string s2 = decmarcateRow.Cells[7].Value as string;
                            if (!string.IsNullOrEmpty(s2))
                            {
                                 int mid = Convert.ToInt32(s2);
                                 x.Add(mid);
                                 string s3 = decmarcateRow.Cells[8].Value as string;
                                 if (!string.IsNullOrEmpty(s3))
                                 {
                                     int end2 = Convert.ToInt32(s3);
                                     y.Add(end2);
                                 }
                            }
                        }
                    }
                }

                // A fit needs at least one point and matched x and y counts.
                if (y.Count > 0 && x.Count == y.Count)
                { 
                    //拟合方式确定测量数据 
                    Polynomial polynomial = new Polynomial(1, x.ToArray(), y.ToArray(), x.Count);
                    // The cell shows the reciprocal of fitted coefficient index 1 to six decimals;
                    // for example, 0.98 gives 1.020408.
                    double actualZeroCoffie = polynomial.m_coefficient[1];
                    row.Cells[1].Value = string.Format("{0:F6}", (1 / actualZeroCoffie));
                    if (null != scopedCfg && scopedCfg.Count > 0)
                    {
                        Channel_Key_Value cfg = scopedCfg.Find(item => (item.m_nMachineID == hardChannel.m_nMachineID && item.m_nMacChnID == hardChannel.m_nMacChnID));
                        // The Tag holds this channel's stored coefficient for the scope, or null
                        // if none matches; the write step multiplies by it.
                        row.Cells[1].Tag = cfg;
                    }
                }
            }
            DemarcateEnv.Instance.SysMainController.HideTip();
        }

        public override void WriteDecmarcateCoffieGrid(DataGridView grid, ComboBox scopeList)
        {
            // Without a selected scope nothing is written and sampling is left running.
            if (scopeList.SelectedIndex < 0)
            {
                return;
            }
            string sScope = scopeList.Items[scopeList.SelectedIndex] as string;
            DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(LangKey.WRITE_REVISE_COEFF), false);
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            // The selected channels are switched to the chosen scope before any coefficient is
            // written.
            DemarcateEnv.Instance.HardWare.ModifyParam(SelectedChannels, FineTuneName.STRAIN, sScope, false, true);
            List<Channel_Key_Value> writeBuf = new List<Channel_Key_Value>();
            for (int row = 0; row < grid.Rows.Count; row++)
            {
                string checkBoxVal = grid.Rows[row].Cells[0].Value as string;
                // Here a row counts as ticked only when its first cell starts with "√".
                if (checkBoxVal.StartsWith("√"))
                {
                    // Rows with no fitted value are skipped.
                    if (string.IsNullOrEmpty(Convert.ToString(grid.Rows[row].Cells[1].Value)))
                    {
                        continue;
                    }
                    float val = Convert.ToSingle( grid.Rows[row].Cells[1].Value);
                    Channel_Key_Value readValue = grid.Rows[row].Cells[1].Tag as Channel_Key_Value;
                    if (null == readValue)
                    {
                        HardChannel hardChannel = grid.Rows[row].Tag as HardChannel;
                        // With no stored coefficient, the fitted value itself is written for this
                        // channel.
                        readValue = new Channel_Key_Value(hardChannel);
                        readValue.m_fltValue = val;
                    }
                    else
                    {
                        // The fitted factor scales the stored coefficient; for example, 1.020408 ×
                        // 1.1 gives 1.122449.
                        readValue.m_fltValue = val* readValue.m_fltValue;
                    }

                    if (readValue.m_fltValue > 1.3)
                    {
                        // Results above 1.3 are reset to 1; for example, 1.25 × 1.1 = 1.375
                        // becomes 1.
                        readValue.m_fltValue = 1;
                    }
                    writeBuf.Add(readValue);
                }
            }
            // The device is written only if at least one selected row has a value.
            if (writeBuf.Count > 0)
            {
                DemarcateEnv.Instance.HardWare.ChangeAcqFullCoief(writeBuf);
            }
            // Sampling restarts even when nothing was written.
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();
            DemarcateEnv.Instance.SysMainController.HideTip();
        }
    }
}
