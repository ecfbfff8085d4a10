/*
 * A WPF window that lists fatigue materials in a data grid and previews the selected material's
 * stress-life curve (SN, MPa) and strain-life curve (EN, με) on the prevSNLine and prevENLine
 * charts. Init fills the bound collection through MaterialManager. Selection changes, curve
 * imports and accepted edits all lead to ShowSnLine and ShowEnLine, which draw stored points when
 * they exist and otherwise a curve computed from the material's parameters. Edits are saved with
 * MataerialCfg.SaveMaterial when a box loses focus and deletions go through DelMaterial; either
 * one sets m_IsModifyParam, so closing the window makes the main controller stop sampling and
 * reload the material file. SetParam must run before such a close and before EventChangedStyle,
 * because both rely on what it stores; SecondRebackParam is a plain holder of trigger and rebound
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using ParamCommonControl.Setup.FatigueMaterialSetup;
using FenbeVel;
using Common;
using Display;

namespace ParamCommonControl
{
    /// <summary>
    /// MaterialWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MaterialWindow : Window, IDisposable
    {
        private const string ImportFilter = "Txt文件(*.txt)|*.txt|Excel文件(*.xlsx)|*.xlsx";
        /// <summary>
        /// Selectors passed to MaterialManager.LoadXYInfo: SN fetches a material's stress-life
        /// points and EN its strain-life points.
        /// </summary>
        private const int SN = 0;
        private const int EN = 1;


        /// <summary>
        /// Bound to the grid as its ItemsSource. Init clears and refills it instead of replacing
        /// it, so the grid keeps the same instance, and its order decides the display numbers set
        /// by AutoGenergeID.
        /// </summary>
        private ObservableCollection<MaterialEntity> AllMaterials = new ObservableCollection<MaterialEntity>();
        /// <summary>
        /// Created again on every Init call; used to load the list, import curve files and compute
        /// the fallback EN points.
        /// </summary>
        private MaterialManager m_MaterialManager;
        /// <summary>
        /// 判断是否修改参数  
        /// </summary>
        private bool m_IsModifyParam;
        /// <summary>
        /// 主控制器
        /// </summary>
        private IMainController m_IMainController;
        /// <summary>
        /// 图形风格
        /// </summary>
        private StyleParamter m_ChartStyleParamter;


        //构造初始化
        public MaterialWindow()
        {
            InitializeComponent();
            m_IsModifyParam = false;
            this.MouseLeftButtonDown += MaterialWindow_MouseLeftButtonDown;
            Closed += MaterialWindow_Closed;                                                //关闭窗体事件
            // InitChat empties both charts before Init loads the list and may select the first
            // row. SetParam is not called here, so the controller and the chart style stay null
            // until the owner calls it.
            InitChat();
            Init();
        }

        /// <summary>
        /// 关闭窗体事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaterialWindow_Closed(object sender, EventArgs e)
        {
            // The main controller is contacted only if a save or delete happened while the window
            // was open; in that case SetParam must already have set m_IMainController.
            if (m_IsModifyParam == false)
            {
                return;
            }
            m_IMainController.StopSample(false);                                            //参数更改，停止采集
            m_IMainController.UpdateMaterialFile();                                         //参数更改则刷新material文件
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="maincontroller"></param>
        public void SetParam(IMainController maincontroller)
        {
            m_IMainController = maincontroller;                                             //主控制器
            // The colour overrides below apply to the object returned by Clone. ShowSnLine,
            // ShowEnLine and EventChangedStyle then push it to both previews.
            m_ChartStyleParamter = m_IMainController.GetChartStyle().GetStyle().Clone();    //图形控件风格
            m_ChartStyleParamter.ClrChartPanel = System.Drawing.Color.White;
            m_ChartStyleParamter.ClrXAxis = System.Drawing.Color.Black;
            m_ChartStyleParamter.ClrYAxis = System.Drawing.Color.Black;
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Detaches the grid and the drag handler, then disposes both preview controls. The
            // Closed handler stays attached, and the previews must not be used afterwards.
            datagrid.ItemsSource = null;
            this.MouseLeftButtonDown -= MaterialWindow_MouseLeftButtonDown;
            prevSNLine.Dispose();
            prevENLine.Dispose();
        }

        /// <summary>
        /// 初始化全部材料
        /// </summary>
        public void Init()
        {
            m_MaterialManager = new MaterialManager();
            AllMaterials.Clear();
            // InitAllMaterial fills the collection in place and returns a flag. The first row is
            // selected only when the flag is true, and that selection raises
            // datagrid_SelectionChanged, which draws both curves.
            bool res = m_MaterialManager.InitAllMaterial(AllMaterials);
            datagrid.ItemsSource = AllMaterials;
            if (res == true)
            {
                datagrid.SelectedItem = datagrid.Items[0];
            }
            //自动生成编号
            AutoGenergeID();
        }

        /// <summary>
        /// 添加材料
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMaterialAdd_Click(object sender, RoutedEventArgs e)
        {
            // The menu items act as buttons, so each handler first clears its item's checked
            // state.
            miAdd.IsChecked = false;
            // Nothing is saved here. The entry is written only by a later focus-loss handler, once
            // CheckParam accepts it.
            MaterialEntity entity = new MaterialEntity(new Algorithm.MaterialInfo());//添加的属于新建，没有ID，参数都为默认参数
            AllMaterials.Add(entity);
            AutoGenergeID();
        }

        /// <summary>
        /// 删除材料
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMaterialDelete_Click(object sender, RoutedEventArgs e)
        {
            miDelete.IsChecked = false;
            MaterialEntity delItem = datagrid.SelectedItem as MaterialEntity;
            if (delItem == null)
            {
                //请选择要删除的材料
                DHMsgBox.Show(30930, DHMsgBoxIcon.Information);
                return;
            }
            if (delItem.IsInside)
            {
                //内置材料不能删除
                DHMsgBox.Show(30935, DHMsgBoxIcon.Information);
                return;
            }
            // On confirmation the record is removed from the configuration, then from the list,
            // and the display numbers are rebuilt.
            if (DHMsgBox.Show(30924, DHMsgBoxIcon.Question))
            {
                m_IsModifyParam = true;
                Algorithm.MataerialCfg.DelMaterial(delItem.MaterialInfo);
                AllMaterials.Remove(delItem);
                AutoGenergeID();
            }
            // This runs whether or not the user confirmed, so the selection always jumps back to
            // the first row. When the list is empty, both charts are cleared instead.
            if (AllMaterials.Count > 0)
            {
                datagrid.SelectedItem = AllMaterials[0];
            }
            else
            {
                InitChat();
            }

        }

        /// <summary>
        /// 自动生成编号
        /// </summary>
        private void AutoGenergeID()
        {
            if (AllMaterials == null)
            {
                return;
            }
            // Numbers restart at 1 in collection order on every call, so items numbered 1, 2, 3
            // become 1, 2 after the middle one is deleted. MaterialID, the stored identity, is not
            // touched.
            int num = 1;
            foreach (MaterialEntity item in AllMaterials)
            {
                item.ID = num++;
            }
        }

        /// <summary>
        /// DELETE 键也能删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void datagrid_PreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Marking the event handled while CanExecute stays false stops the grid from removing
            // the row by itself. Instead miDelete is checked, and btnMaterialDelete_Click unchecks
            // it again.
            if (e.Command == DataGrid.DeleteCommand)
            {
                miDelete.IsChecked = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            if (DHMsgBox.Show(30922, DHMsgBoxIcon.Question))
            {
                // Unhooking the selection handler first stops selection changes raised during
                // closing from redrawing the charts.
                datagrid.SelectionChanged -= datagrid_SelectionChanged;
                (sender as MenuItem).IsChecked = false;
                this.Close();
            }
            else
            {
                (sender as MenuItem).IsChecked = false;
            }
        }

        /// <summary>
        /// 选中的datagrid发生变化 <para />
        /// 显示波形图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void datagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, for example after the list is emptied, leaves both charts as they
            // are.
            if (datagrid.SelectedItem == null)
            {
                return;
            }
            MaterialEntity item = datagrid.SelectedItem as MaterialEntity;
            ShowSnLine(item);
            ShowEnLine(item);
        }


        /// <summary>
        /// 导入SN
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMaterialSN_Click(object sender, RoutedEventArgs e)
        {
            miSN.IsChecked = false;
            MaterialEntity item = datagrid.SelectedItem as MaterialEntity;
            if (item == null)
            {
                DHMsgBox.Show(30930, DHMsgBoxIcon.Information);
                return;
            }
            OpenFileDialog oDia = new OpenFileDialog();
            oDia.Filter = ObdeVio.MultiLanguage.GetText(30934);
            oDia.Title = ObdeVio.MultiLanguage.GetText(30927);
            if (oDia.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                bool res;
                string filepath = oDia.FileName;
                // Any path that contains ".txt" goes to the text importer; every other path, such
                // as an .xlsx file, goes to the Excel importer.
                if (filepath.Contains(".txt"))
                {
                    res = m_MaterialManager.ImportTxtSn(filepath, item);
                }
                else
                {
                    res = m_MaterialManager.ImportExcelSn(filepath, item);
                }
                if (res)
                {
                    DHMsgBox.Show(30931, DHMsgBoxIcon.Information);
                }
                else
                {
                    DHMsgBox.Show(30932, DHMsgBoxIcon.Information);
                }
            }
            // The curve is redrawn even when the dialog was cancelled or the import failed.
            ShowSnLine(item);
        }

        /// <summary>
        /// 导入EN
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMaterialEN_Click(object sender, RoutedEventArgs e)
        {
            miEN.IsChecked = false;
            MaterialEntity item = datagrid.SelectedItem as MaterialEntity;
            if (item == null)
            {
                //请选择要编辑的材料
                DHMsgBox.Show(30930, DHMsgBoxIcon.Information);
                return;
            }
            OpenFileDialog oDia = new OpenFileDialog();
            oDia.Filter = ObdeVio.MultiLanguage.GetText(30934);
            oDia.Title = ObdeVio.MultiLanguage.GetText(30928);
            if (oDia.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                bool res;
                string filepath = oDia.FileName;
                if (filepath.Contains(".txt"))
                {
                    res = m_MaterialManager.ImportTxtEn(filepath, item);
                }
                else
                {
                    res = m_MaterialManager.ImportExcelEn(filepath, item);
                }
                if (res)
                {
                    DHMsgBox.Show(30931, DHMsgBoxIcon.Information);
                }
                else
                {
                    DHMsgBox.Show(30932, DHMsgBoxIcon.Information);
                }
            }
            // As with SN, the EN curve is redrawn whatever the dialog or import result was.
            ShowEnLine(item);
        }

        /// <summary>
        /// 显示SN曲线
        /// </summary>
        private void ShowSnLine(MaterialEntity item)
        {
            prevSNLine.SetGroup(null);                                  //清空老曲线
            // A new signal is built on every call. The chart receives it only through SetSignal
            // below, or receives null when there is nothing to draw.
            Algorithm.Signal sn = new Algorithm.Signal();               //SN曲线，实例化Sn
            sn.GetAttri().m_StateValid = 0;                             //消息状态失效
            sn.SetColor(System.Drawing.Color.Red.ToArgb());             //设置颜色
            sn.SetXUnit(ObdeVio.MultiLanguage.GetText(30986));         //设置X轴单位
            sn.SetUnit("MPa");
            sn.SetDataBuffer(new Algorithm.DataBuffer(1));              //立即模式
            sn.SetAutoGetScale(true);
            sn.Reset();
            // Stored points take priority. The curve computed from parameters is used only when
            // the material has no SN points.
            List<KeyValuePair<float, float>> tempsn = m_MaterialManager.LoadXYInfo(item, SN);
            if (tempsn.Count != 0)
            {
                float[] alfa = new float[tempsn.Count];                 //点数数组解耦为单个数据
                float[] time = new float[tempsn.Count];
                sn.SetMaxScreenSize(tempsn.Count);                      //设置最大屏幕点数为曲线个数
                for (int i = 0; i < tempsn.Count; i++)
                {
                    alfa[i] = tempsn[i].Key;
                    time[i] = tempsn[i].Value;
                }
                // Values are passed in the slot where the fallback branch passes stress, and keys
                // in the slot where it passes cycle counts.
                sn.SaveBlockDataToBuffer(0, tempsn.Count, time, alfa, false, false);
                prevSNLine.SetSignal(sn);

                //参数问询
                Command itemm = new Command(178, 0, false);
                #region  canshu wenxun
                // These commands are sent after SetSignal, so they act on the signal just
                // attached; line index 0 is that single curve.
                this.prevSNLine.commonPreview.GetChat().ReceiveOperateID(itemm);            
                #endregion
                itemm = new Command(111);                              //XY同时对数显示
                itemm.m_wParam = SCALE_TYPE.BOTH_LOGARITHM;
                itemm.m_nLineIndex = 0;
                this.prevSNLine.commonPreview.GetChat().ReceiveOperateID(itemm);

            }
            else if(! CheckParam(item))                                  //如果是有效材料
            {
                float plotSN;                                            //SN绘图用变量
                if (item.ResistDraw < 1400)                              //RM取700和0.5倍近限的较小值
                {
                    double reMFenceParm = 0.5 * item.ResistDraw;        //计算RM
                    plotSN = float.Parse(reMFenceParm.ToString());
                }
                else
                {
                    plotSN = 1400 / 2;                                  //若近限比较大,则RM等于1400的0.5倍
                }
                // Three knots: 0.9·ResistDraw at 10^3 cycles, then the plateau at 10^6, held flat
                // to 10^12. For example, ResistDraw 1000 gives (10^3, 900), (10^6, 500), (10^12,
                // 500), and ResistDraw 1600 gives 1440 followed by a plateau of 700.
                float[] time = new float[3] { float.Parse(Math.Pow(10, 3).ToString()), float.Parse(Math.Pow(10, 6).ToString()), float.Parse(Math.Pow(10, 12).ToString()) };
                float[] alfa = new float[3] { float.Parse((0.9 * item.ResistDraw).ToString()), plotSN, plotSN };
                // Stress goes in the first data slot and cycle counts in the second.
                sn.SaveBlockDataToBuffer(0, 3, alfa, time, false, false);
                prevSNLine.SetSignal(sn);

                //参数询问
                Command item3 = new Command(178, 0, false);
                prevSNLine.commonPreview.GetChat().ReceiveOperateID(item3);
                //调整坐标系
                item3 = new Command(103, 0, 1);
                prevSNLine.commonPreview.GetChat().ReceiveOperateID(item3);
                item3 = new Command(111);                               //XY同时对数显示
                item3.m_wParam = SCALE_TYPE.BOTH_LOGARITHM;
                item3.m_nLineIndex = 0;
                prevSNLine.commonPreview.GetChat().ReceiveOperateID(item3);

            }
            else
            {
                // With no stored points and invalid parameters, the SN chart is left empty.
                prevSNLine.SetSignal(null);
            }
            // The style is applied only after SetParam has supplied it; until then the preview
            // keeps its default look.
            if (m_ChartStyleParamter != null)
            {
                prevSNLine.commonPreview.BackColor = m_ChartStyleParamter.ClrContainerPanel;
                prevSNLine.commonPreview.GetChat().SetStyleParam(m_ChartStyleParamter);
                prevSNLine.commonPreview.GetChat().ReSetStyleParam();
            }
        }


        /// <summary>
        /// 显示EN曲线
        /// </summary>
        private void ShowEnLine(MaterialEntity item)
        {
            prevENLine.SetGroup(null);                                  //清空老曲线
            Algorithm.Signal en = new Algorithm.Signal();               //EN曲线
            en.GetAttri().m_StateValid = 0;
            en.SetColor(System.Drawing.Color.Red.ToArgb());
            en.SetXUnit(ObdeVio.MultiLanguage.GetText(30986));
            en.SetUnit("με");
            en.SetDataBuffer(new Algorithm.DataBuffer(1));
            en.SetAutoGetScale(true);
            en.Reset();
            List<KeyValuePair<float, float>> tempen = m_MaterialManager.LoadXYInfo(item, EN);
            if (tempen.Count != 0)
            {
                float[] alfa = null;
                float[] cycle = null;
                // ConvertToTrendData fills alfa and cycle from the pairs. The save uses
                // tempen.Count as the point count, so both arrays must hold at least that many
                // values.
                m_MaterialManager.ConvertToTrendData(2, tempen, out alfa, out cycle);
                en.SaveBlockDataToBuffer(0, tempen.Count, cycle, alfa, false, false);
                prevENLine.SetSignal(en);

                //参数询问
                Command item3 = new Command(178, 0, false);
                this.prevENLine.commonPreview.GetChat().ReceiveOperateID(item3);
                //调整坐标系
                item3 = new Command(111);                               //XY同时对数显示
                item3.m_wParam = SCALE_TYPE.BOTH_LOGARITHM;
                item3.m_nLineIndex = 0;
                prevENLine.commonPreview.GetChat().ReceiveOperateID(item3);

            }
            else if (!CheckParam(item))//如果是有效材料
            {
                #region logc/logn算法
                // Despite their names, both arrays hold raw cycle counts and strains, not
                // logarithms; the log display comes from the axis command sent later.
                float[] logc = new float[106];                      //时间数据(对数后) 
                float[] logn = new float[106];                      //应变数据(对数后)
                float time = 0;                                     //时间（未对数之前）
                //1~10^5之间均匀采集100个点
                for (int i = 0; i < 100; i++)
                {
                    // The first 100 cycle counts are 10^(0.06·i) for i = 0..99, so 1, about 1.148,
                    // and up to 10^5.94 ≈ 870,964, evenly spaced on a log axis.
                    time = float.Parse(Math.Pow(10, i * 0.06).ToString());
                    logc[i] = time;
                }
                // The value starts at 10^6 and is multiplied before it is stored, so slots
                // 100..105 get 10^7 through 10^12 and 10^6 itself is not stored.
                time = 1000000;
                //10^5~10^12之间均匀采集6个点
                for (int i = 0; i < 6; i++)
                {
                    time *= 10;
                    logc[100 + i] = time;
                }
                //传入曲线时间数据，查找这些曲线时间点对应的应变值，并赋给logn
                m_MaterialManager.CalcEpsilona(logc, item, ref logn);
                for (int i = 0; i < logn.Length; i++)
                {
                    // tempen is empty in this branch, so after the loop it holds 106 pairs, which
                    // matches both arrays.
                    tempen.Add(new KeyValuePair<float, float>(logc[i], logn[i]));
                }
                // Strain goes in the first slot and cycles in the second, the same order the SN
                // fallback uses for stress and cycles.
                en.SaveBlockDataToBuffer(0, tempen.Count, logn, logc, false, false);
                prevENLine.SetSignal(en);   //画图
                //设置X轴Y轴是否按对数进行显示
                //参数询问
                Command item3 = new Command(178, 0, false);
                this.prevENLine.commonPreview.GetChat().ReceiveOperateID(item3);
                //调整坐标系
                item3 = new Command(103, 0, 1);
                prevENLine.commonPreview.GetChat().ReceiveOperateID(item3);
                item3 = new Command(111);                               //XY同时对数显示
                item3.m_wParam = SCALE_TYPE.BOTH_LOGARITHM;
                item3.m_nLineIndex = 0;
                prevENLine.commonPreview.GetChat().ReceiveOperateID(item3);

                #endregion
            }
            else
            {
                prevENLine.SetSignal(null);
            }
            if (m_ChartStyleParamter != null)
            {
                prevENLine.commonPreview.BackColor = m_ChartStyleParamter.ClrContainerPanel;
                prevENLine.commonPreview.GetChat().SetStyleParam(m_ChartStyleParamter);
                prevENLine.commonPreview.GetChat().ReSetStyleParam();
            }
        }

        /// <summary>
        /// 初始化(清空)chat
        /// </summary>
        public void InitChat()
        {
            // Called from the constructor and after the last material is deleted; clears both the
            // group and the signal of each preview.
            prevSNLine.SetGroup(null);
            prevSNLine.SetSignal(null);
            prevENLine.SetGroup(null);
            prevENLine.SetSignal(null);
        }


        /// <summary>
        /// 检查参数(泊松比，近限，弹性模量)合法性
        /// </summary>
        /// <returns>若不合法返回true</returns>
        private bool CheckParam(MaterialEntity material)
        {
            // True means incomplete: the name is empty or null, or any of the ten listed
            // parameters equals zero. Only zero counts as missing, so negative values pass. The
            // placeholder name text is not checked here; the focus-loss handlers test it first.
            bool res =
                material.MaterialName == "" || material.MaterialName == null ||
                material.Posion.Equals(0) ||
                material.ResistDraw.Equals(0) ||
                material.Elasticity.Equals(0) ||
                material.LoopIntensityC.Equals(0) ||
                material.FatigueIntensityC.Equals(0) ||
                material.LoopIndurateE.Equals(0) ||
                material.FatigueIntensityE.Equals(0) ||
                material.FatigueExtendE.Equals(0) ||
                material.FatigueExtendC.Equals(0) ||
                material.GapSpringE.Equals(0);
            return res;
        }


        /// <summary>
        /// 参数：选中内容，选中指定内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumericBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            NumericBox box = sender as NumericBox;
            // When the text contains a minus sign, selection starts after the first character, so
            // a leading sign stays unselected. Select clamps the length to the end of the text.
            if (box.Text != "")
            {
                if (box.Text.Contains("-"))
                {
                    box.Select(1, box.Text.Length);
                }
                else
                {
                    box.SelectAll();
                }
            }
        }

        /// <summary>
        /// 窗体鼠标左击发生，拖动窗体事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaterialWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The rectangle covers the whole window, so a left press anywhere that reaches this
            // handler starts a window drag.
            Rect title = new Rect(0, 0, Width, Height);
            if (title.Contains(e.GetPosition(this)))
            {
                DragMove();
            }
        }

        /// <summary>
        /// 获取一个最大的材料ID
        /// </summary>
        /// <returns>材料ID</returns>
        private int GetNewMaterialId()
        {
            // Returns one more than the largest MaterialID. For IDs 3, 7 and -2 it returns 8, and
            // for an empty list it returns 1, since negative IDs never beat the starting 0.
            int iMaxId = 0;
            foreach (MaterialEntity item in AllMaterials)
            {
                if (item.MaterialID > iMaxId)
                {
                    iMaxId = item.MaterialID;
                }
            }
            return ++iMaxId;
        }

        /// <summary>
        /// 失去焦点 <para />
        /// 判断材料仅存在于内存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumericBox_LostFocus(object sender, RoutedEventArgs e)
        {
            MaterialEntity materialEntity = datagrid.SelectedItem as MaterialEntity;
            // Committing the row first pushes the edited cell into the entity, so the name test
            // and CheckParam below see the new value.
            datagrid.CommitEdit(DataGridEditingUnit.Row, true);
            datagrid.Items.Refresh();
            // A name that still equals the localized placeholder text blocks saving, whatever the
            // numbers are.
            if (materialEntity.MaterialName == ObdeVio.MultiLanguage.GetText(30926))
            {
                DHMsgBox.Show(30933, DHMsgBoxIcon.Information);
                return;
            }
            if (!CheckParam(materialEntity))                //如果是有效材料
            {
                // -2 is treated as unassigned and is replaced before SaveMaterial runs.
                if (materialEntity.MaterialID == -2)
                {
                    materialEntity.MaterialID = GetNewMaterialId();
                }
                // The entry is saved only when it reports a change, and the flag is cleared first
                // so later focus changes don't save it again. Invalid entries stay in memory only,
                // and no message is shown.
                if (materialEntity.IsModifyParam)
                {
                    materialEntity.IsModifyParam = false;
                    Algorithm.MataerialCfg.SaveMaterial(materialEntity.MaterialInfo);
                    ShowSnLine(materialEntity);
                    ShowEnLine(materialEntity);
                    // This flag makes MaterialWindow_Closed notify the main controller.
                    m_IsModifyParam = true;
                }
            }
        }



        /// <summary>
        /// 材料名称--失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumericBox_MaterialNamesLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box.Text == ObdeVio.MultiLanguage.GetText(30926))
            {
                //请输入材料名称
                DHMsgBox.Show(30933, DHMsgBoxIcon.Information);
                return;
            }
            MaterialEntity item = datagrid.SelectedItem as MaterialEntity;
            // The duplicate check runs before the edit is committed. On a clash the box is reset
            // to the placeholder text, which the next focus loss reports as a missing name.
            bool isExist = Algorithm.MataerialCfg.CheckMaterialNameExists(item.MaterialID, box.Text);
            if (isExist)
            {
                //材料名称已存在，请输入其他名称
                DHMsgBox.Show(30923, DHMsgBoxIcon.Information);
                box.Text = ObdeVio.MultiLanguage.GetText(30926);
                return;
            }
            datagrid.CommitEdit(DataGridEditingUnit.Row, true);
            datagrid.Items.Refresh();
            // From here on the steps match NumericBox_LostFocus, except that an incomplete
            // material also gets a message.
            if (!CheckParam(item))                          //如果是有效材料
            {
                if (item.MaterialID == -2)
                {
                    item.MaterialID = GetNewMaterialId();
                }
                if (item.IsModifyParam)
                {
                    item.IsModifyParam = false;
                    Algorithm.MataerialCfg.SaveMaterial(item.MaterialInfo);
                    ShowSnLine(item);
                    ShowEnLine(item);
                    m_IsModifyParam = true;
                }
            }
            else
            {
                //材料参数填写不完整
                DHMsgBox.Show(30929, DHMsgBoxIcon.Information);
            }
        }

        /// <summary>
        /// 本窗体相关控件风格发生变化（复用PARM窗体的功能）
        /// </summary>
        public void EventChangedStyle()
        {
            // Unlike ShowSnLine and ShowEnLine, this does not check m_ChartStyleParamter for null,
            // so SetParam must have run first.
            prevSNLine.commonPreview.BackColor = m_ChartStyleParamter.ClrContainerPanel;
            prevSNLine.commonPreview.GetChat().SetStyleParam(m_ChartStyleParamter);
            prevSNLine.commonPreview.GetChat().ReSetStyleParam();

            prevENLine.commonPreview.BackColor = m_ChartStyleParamter.ClrContainerPanel;
            prevENLine.commonPreview.GetChat().SetStyleParam(m_ChartStyleParamter);
            prevENLine.commonPreview.GetChat().ReSetStyleParam();
        }

    }


    /// <summary>
    /// 与二次回弹有关的参数,直接复用AnalysisTime::ParaForTimeDomainAnalysis
    /// </summary>
    public class SecondRebackParam
    {
        /// <summary>
        /// Starts as an empty list in the constructor; the trigger channel is kept apart in
        /// m_TrigSignal, which starts null.
        /// </summary>
        public List<Algorithm.Signal> m_AllTimeSignals;
        public Algorithm.Signal m_TrigSignal;			    //触发道
	    public float m_TrigLevel;					        //触发电平
	    public bool m_IsPositive;					        //触发极性,true正触发,false负触发
	    public float m_DelayTime;					        //延时时间,单位毫秒
	    public float m_RebackTime;					        //回弹宽度,单位毫秒
	    public bool m_IsSetRebackParam;				        //是否设置过回弹参数,或参数是否有效

        /// <summary>
        /// Defaults: no trigger signal, zero level, delay and rebound width, negative polarity, and
        /// m_IsSetRebackParam false, so a new instance reports its parameters as not set.
        /// </summary>
        public SecondRebackParam()
        {
            m_AllTimeSignals = new List<Algorithm.Signal>();
            m_TrigSignal = null;
            m_TrigLevel = 0;
            m_IsPositive = false;
            m_DelayTime = 0;
            m_RebackTime = 0;
            m_IsSetRebackParam = false;
        }
    }


}
