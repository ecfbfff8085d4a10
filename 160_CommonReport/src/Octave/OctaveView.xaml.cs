/*
 * Lists time-domain sources from the active run together with their weighted and unweighted
 * derived signals and their spectra, and lets the user tick which to export. SetParam rebuilds the
 * list and accepts it only when the grouping is complete. FillData then renders the ticked items'
 * charts as JPEG files in a temp folder and fills the export parameter lists with aligned entries.
 * The select-all box and the items stay in sync through PropertyChanged. SetParam must run before
 * FillData, because it stores the chart that FillData draws with.
 */
namespace CommonReport.Octave
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Windows.Controls;
    using System.ComponentModel;
    

    /// <summary>
    /// OctaveView.xaml 的交互逻辑
    /// </summary>
    public partial class OctaveView : UserControl, IReport
    {
        /// <summary>
        /// 原始波信号的个数
        /// </summary>
        public const int SourceSignalCount = 4;

        /// <summary>
        /// Wpf信号列表
        /// </summary>
        private ObservableCollection<WpfSignal> m_WpfSignals;

        /// <summary>
        /// 用于创建图片的Chart
        /// </summary>
        private PreviewControl.CommonChart m_CommonChart;

        /// <summary>
        /// 图片的临时存储文件夹
        /// </summary>
        private string m_BitmapTempFolder;        

        /// <summary>
        /// 构造
        /// </summary>
        public OctaveView()
        {
            this.InitializeComponent();

            // 初始化图片文件夹
            InitImageTempDirectory();

            // 初始化信号列表
            this.m_WpfSignals = new ObservableCollection<WpfSignal>();
            // Binding to the observable collection lets the list box follow the Clear and Add
            // calls made in SetParam.
            this.listBoxSignal.ItemsSource = this.m_WpfSignals;
            // Only the select-all box is wired here; each item's PropertyChanged is hooked when
            // SetParam adds it.
            this.ckAll.Click += new System.Windows.RoutedEventHandler(ckAll_Click);
        }

        /// <summary>
        /// 全选事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckAll_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            bool isChecked = this.ckAll.IsChecked.Value;
            foreach (WpfSignal signal in this.m_WpfSignals)
            {
                // The item handler is detached while setting the value so it does not recompute
                // and overwrite ckAll for every item. It is reattached right after, so each item
                // stays subscribed once.
                signal.PropertyChanged -= item_PropertyChanged;
                signal.IsChecked = isChecked;
                signal.PropertyChanged += item_PropertyChanged;
            }
        }

        /// <summary>
        /// 初始化保存图片的文件夹
        /// </summary>
        private void InitImageTempDirectory()
        {
            // 创建图片的临时文件夹
            string tempPath = Path.GetTempPath();
            // A separator is appended only if GetTempPath lacks one, so the concatenation below
            // yields a valid folder path.
            if (!tempPath.EndsWith("\\"))
            {
                tempPath += "\\";
            }
            string bitmapTempFolder = tempPath + "OctaveReport\\";
            if (!Directory.Exists(bitmapTempFolder))
            {
                // The folder is created once and reused; FillData deletes files in it only by
                // name, just before rewriting them.
                Directory.CreateDirectory(bitmapTempFolder);
            }
            this.m_BitmapTempFolder = bitmapTempFolder;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="iProject"></param>
        /// <param name="commonChart"></param>
        /// <param name="dataPreview"></param>
        public void SetParam(Algorithm.IProject iProject, PreviewControl.CommonChart commonChart, PreviewControl.DataPreview dataPreview)
        {
            // The chart is stored before any check, so FillData has it even when SetParam ends
            // early with an empty list.
            this.m_CommonChart = commonChart;

            // Clearing first means every early return below leaves the list empty rather than
            // holding signals from a previous call.
            ClearSignals();

            Algorithm.IRun iRun = iProject.GetActiveIRun();
            if (iRun == null)
            {
                return;
            }

            List<int> sIndexList = new List<int>() { 100 };
            List<Algorithm.Signal> sList = new List<Algorithm.Signal>();
            // Signals found for index 100 are grouped by source below; the second search, with 11
            // and 12, fills fftList.
            iRun.FindSignal(sIndexList, ref sList, true, false);

            sIndexList.Clear();
            sIndexList.Add(11);
            sIndexList.Add(12);
            List<Algorithm.Signal> fftList = new List<Algorithm.Signal>();
            iRun.FindSignal(sIndexList, ref fftList, true, false);

            Dictionary<Algorithm.Signal, List<Algorithm.Signal>> soundDic = new Dictionary<Algorithm.Signal, List<Algorithm.Signal>>();
            foreach (Algorithm.Signal soundSignal in sList)
            {
                // 获取声像、加权声像的源
                List<Algorithm.Signal> tmpSourceSignals = soundSignal.GetSourceSignals();
                // Only signals derived from exactly one source are grouped; all others are
                // skipped.
                if (tmpSourceSignals.Count != 1)
                {
                    continue;
                }
                Algorithm.Signal sourceSignal = tmpSourceSignals[0];

                if (soundDic.ContainsKey(sourceSignal))
                {
                    soundDic[sourceSignal].Add(soundSignal);
                }
                else
                {
                    soundDic.Add(sourceSignal, new List<Algorithm.Signal>() { soundSignal });
                }
            }
            // Exactly three sources (SourceSignalCount - 1) must have grouped signals; any other
            // count leaves the list empty.
            if (soundDic.Count != SourceSignalCount - 1)
            {
                return;
            }

            // 从声像信号中，分离声像和加权声像
            List<Algorithm.Signal> jiaquanList = new List<Algorithm.Signal>();
            List<Algorithm.Signal> notJiaQuanList = new List<Algorithm.Signal>();
            foreach (Algorithm.Signal oneSource in soundDic.Keys)
            {
                List<Algorithm.Signal> tmpVoiceList = soundDic[oneSource];
                Algorithm.Signal jiaQuanSoundSignal = null;
                Algorithm.Signal notJiaquanSoundSignal = null;

                // 查找加权声像、不加权声像
                foreach (Algorithm.Signal oneVoiceSignal in tmpVoiceList)
                {
                    object wightTypeObject = null;
                    // Signals without a WeightType parameter are ignored. WEIGHT_TYPE_NONE marks
                    // the unweighted signal and any other value marks the weighted one.
                    if (oneVoiceSignal.GetParamValue("WeightType", null, out wightTypeObject))
                    {
                        if ((Algorithm.WEIGHT_TYPE)wightTypeObject == Algorithm.WEIGHT_TYPE.WEIGHT_TYPE_NONE)
                        {
                            notJiaquanSoundSignal = oneVoiceSignal;
                        }
                        else
                        {
                            jiaQuanSoundSignal = oneVoiceSignal;
                        }

                        if (jiaQuanSoundSignal != null && notJiaquanSoundSignal != null)
                        {
                            // The search stops once both kinds are found; until then, a later
                            // signal of the same kind replaces an earlier one.
                            break;
                        }
                    }
                }

                // 加权声像或不加权声像不存在时，认为是不完整的
                if (jiaQuanSoundSignal != null && notJiaquanSoundSignal != null)
                {
                    jiaquanList.Add(jiaQuanSoundSignal);
                    notJiaQuanList.Add(notJiaquanSoundSignal);
                }
            }
            // jiaquanList gains one entry per complete source, so equal counts mean every source
            // has both signals. Since both lists follow the dictionary's key order, they also line
            // up by index with tmpSourceList.
            if (jiaquanList.Count != soundDic.Count)
            {
                return;
            }

            // 信号的个数不完整的话，直接返回
            List<Algorithm.Signal> tmpSourceList = soundDic.Keys.ToList();

            // One spectrum per source; a later spectrum for the same source replaces an earlier
            // one.
            Dictionary<Algorithm.Signal, Algorithm.Signal> fftDic = new Dictionary<Algorithm.Signal, Algorithm.Signal>();
            foreach (Algorithm.Signal oneFFTSignal in fftList)
            {
                List<Algorithm.Signal> tmpSources = oneFFTSignal.GetSourceSignals();
                if (tmpSources.Count != 1)
                {
                    continue;
                }
                Algorithm.Signal sourceSignal = tmpSources[0];

                fftDic[sourceSignal] = oneFFTSignal;
            }
            // Four distinct sources need a spectrum, one more than the sources that have grouped
            // signals.
            if (fftDic.Count != SourceSignalCount)
            {
                return;
            }            

            // 判断声音时域信号的个数是否完整
            List<Algorithm.Signal> fftSourceList = fftDic.Keys.ToList();
            List<Algorithm.Signal> tmpDiffList = new List<Algorithm.Signal>();
            foreach (Algorithm.Signal soundSignal in fftSourceList)
            {
                if (!tmpSourceList.Contains(soundSignal))
                {
                    tmpDiffList.Add(soundSignal);
                }
            }
            // With 3 grouped sources and 4 spectrum sources, exactly one spectrum source must lie
            // outside the groups. That means every grouped source also has a spectrum, and
            // tmpDiffList[0] below exists.
            if (tmpDiffList.Count != (SourceSignalCount - soundDic.Count))
            {
                return;
            }

            WpfSignal tmpWpfSignal = null;
            for (int i = 0; i < tmpSourceList.Count; i++)
            {
                // Index i combines the source, weighted, unweighted and spectrum signals, relying
                // on the shared key order checked above.
                tmpWpfSignal = new WpfSignal(tmpSourceList[i], jiaquanList[i], notJiaQuanList[i], fftDic[tmpSourceList[i]]);
                tmpWpfSignal.PropertyChanged += item_PropertyChanged;
                m_WpfSignals.Add(tmpWpfSignal);
            }

            if (m_WpfSignals.Count > 0)
            {
                // Checking the first item raises PropertyChanged, and item_PropertyChanged then
                // clears ckAll because the other items are still unchecked.
                m_WpfSignals[0].IsChecked = true;
            }

            // 添加不生成声像的信号
            tmpWpfSignal = new WpfSignal(tmpDiffList[0], null, null, fftDic[tmpDiffList[0]]);
            tmpWpfSignal.PropertyChanged += item_PropertyChanged;
            // The item added here is the single source without grouped signals. It stays unchecked
            // and, with both sound signals null, reports IsNotCreateSound.
            m_WpfSignals.Add(tmpWpfSignal);
        }

        /// <summary>
        /// Recomputes ckAll from every item on each IsChecked change. It is true only when no item
        /// is unchecked, so an empty list also yields true.
        /// </summary>
        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            if (propertyName == "IsChecked")
            {
                bool isAllChecked = true;
                foreach (WpfSignal item in this.m_WpfSignals)
                {
                    if (!item.IsChecked)
                    {
                        isAllChecked = false;
                        break;
                    }
                }
                this.ckAll.IsChecked = isAllChecked;
            }
        }

        /// <summary>
        /// 清除列表里面的信号
        /// </summary>
        private void ClearSignals()
        {
            for (int i = 0; i < this.m_WpfSignals.Count; i++)
            {
                WpfSignal item = this.m_WpfSignals[i];
                // Handlers are detached before Clear so the removed items no longer drive ckAll.
                item.PropertyChanged -= item_PropertyChanged;
            }
            this.m_WpfSignals.Clear();
        }

        /// <summary>
        /// 填充报告的输出项
        /// </summary>
        /// <returns></returns>
        public bool FillData(ExportDataPlugin.ExportUserSelTmpParam param)
        {
            // All output lists are emptied first so repeated calls do not accumulate entries from
            // earlier exports.
            param.m_IsContainNotCreateSoundSource = false;
            param.m_lstFenleNiaSource.Clear();
            param.m_lstJiaQuan.Clear();
            param.m_lstNotJiaQuan.Clear();
            param.m_lstFenleNiaFFT.Clear();

            param.m_lstJiaQuanPath.Clear();
            param.m_lstNotJiaQuanPath.Clear();
            param.m_lstFFTImagePath.Clear();

            // 筛选出设置成输出的信号
            List<WpfSignal> tmpWpfSignals = this.m_WpfSignals.Where(s => s.IsChecked).ToList();
            if (tmpWpfSignals.Count == 0)
            {
                // With nothing checked, the method returns false and the param lists stay empty.
                return false;
            }

            // 设置通用的Chart大小
            this.m_CommonChart.Width = 614;
            // Every image is rendered from the shared chart at a fixed 614 x 485.
            this.m_CommonChart.Height = 485;

            // 判断是否有不生成声像的波形
            foreach (WpfSignal item in tmpWpfSignals)
            {
                if (item.IsNotCreateSound)
                {
                    // The flag is set as soon as any checked item has no sound signals.
                    param.m_IsContainNotCreateSoundSource = true;
                    break;
                }
            }

            // 筛选信号的文件名称，不做判空处理
            foreach (WpfSignal item in tmpWpfSignals)
            {
                // Each list receives one entry per checked item, in the same order, so index i
                // refers to the same source everywhere; the sound entries are null for the
                // unmatched source.
                param.m_lstFenleNiaSource.Add(item.m_SourceSignal);
                param.m_lstJiaQuan.Add(item.m_SoundJiaQuanSignal);
                param.m_lstNotJiaQuan.Add(item.m_SoundNotJiaQuanSignal);
                param.m_lstFenleNiaFFT.Add(item.m_FFTSignal);

                string tmpFFTImagePath = Path.Combine(this.m_BitmapTempFolder, item.m_FFTSignal.GetName() + ".jpg");
                if (File.Exists(tmpFFTImagePath))
                {
                    // Any earlier image with this name is removed before a new one is rendered.
                    File.Delete(tmpFFTImagePath);
                }

                if (item.IsNotCreateSound)
                {
                    // Empty paths keep the two sound path lists the same length as the signal
                    // lists when no sound images exist.
                    param.m_lstJiaQuanPath.Add("");
                    param.m_lstNotJiaQuanPath.Add("");

                    // For the unmatched source only the spectrum is drawn, on a linear Y axis with
                    // both axes fixed: Y from 0 to 80 and X from 0 to 1100.
                    CreateChartBitmap(this.m_CommonChart, item.m_FFTSignal, Display.AXIS_Y_TYPE.AXIS_YTYPE_LIN, tmpFFTImagePath,
                        Display.SCALE_TYPE.SCALE_TYPE_FIXED, 0.0, 80.0, Display.SCALE_TYPE.SCALE_TYPE_FIXED, 0.0, 1100.0);
                    param.m_lstFFTImagePath.Add(tmpFFTImagePath);
                }
                else
                {
                    Algorithm.Signal tmpJiaQuanSnd = item.m_SoundJiaQuanSignal;
                    string tmpSignalName = Path.Combine(this.m_BitmapTempFolder, tmpJiaQuanSnd.GetName() + "_JiaQuan.jpg");
                    if (File.Exists(tmpSignalName))
                    {
                        File.Delete(tmpSignalName);
                    }
                    CreateChartBitmap(this.m_CommonChart, tmpJiaQuanSnd, Display.AXIS_Y_TYPE.AXIS_YTYPE_LIN, tmpSignalName,
                            Display.SCALE_TYPE.SCALE_TYPE_AUTO, 0.0, 0.0, Display.SCALE_TYPE.SCALE_TYPE_DEFAULT, 0.0, 0.0);
                    param.m_lstJiaQuanPath.Add(tmpSignalName);

                    Algorithm.Signal tmpNotJiaQuanSnd = item.m_SoundNotJiaQuanSignal;
                    string tmpNotJiaQuanSignalName = Path.Combine(this.m_BitmapTempFolder, tmpNotJiaQuanSnd.GetName() + "_NotJiaQuan.jpg");
                    if (File.Exists(tmpNotJiaQuanSignalName))
                    {
                        File.Delete(tmpNotJiaQuanSignalName);
                    }
                    CreateChartBitmap(this.m_CommonChart, tmpNotJiaQuanSnd, Display.AXIS_Y_TYPE.AXIS_YTYPE_LIN, tmpNotJiaQuanSignalName,
                        Display.SCALE_TYPE.SCALE_TYPE_AUTO, 0.0, 0.0, Display.SCALE_TYPE.SCALE_TYPE_DEFAULT, 0.0, 0.0);
                    param.m_lstNotJiaQuanPath.Add(tmpNotJiaQuanSignalName);

                    // For matched sources the spectrum uses AXIS_YTYPE_OCTAVE with automatic Y
                    // scaling instead of the fixed ranges used for the unmatched source.
                    CreateChartBitmap(this.m_CommonChart, item.m_FFTSignal, Display.AXIS_Y_TYPE.AXIS_YTYPE_OCTAVE, tmpFFTImagePath,
                        Display.SCALE_TYPE.SCALE_TYPE_AUTO, 0.0, 0.0, Display.SCALE_TYPE.SCALE_TYPE_DEFAULT, 0.0, 0.0);
                    param.m_lstFFTImagePath.Add(tmpFFTImagePath);
                }
            }

            return true;
        }

        /// <summary>
        /// 根据信号创建Chart图片
        /// </summary>
        /// <param name="commonChart"></param>
        /// <param name="signal"></param>
        /// <param name="filePath"></param>
        private void CreateChartBitmap(PreviewControl.CommonChart commonChart, Algorithm.Signal signal, Display.AXIS_Y_TYPE yAxisType, string filePath,
            Display.SCALE_TYPE yScaleType = Display.SCALE_TYPE.SCALE_TYPE_AUTO, double yMin = 0.0, double yMax = 0.0,
            Display.SCALE_TYPE xScaleType = Display.SCALE_TYPE.SCALE_TYPE_DEFAULT, double xMin = 0.0, double xMax = 0.0)
        {
            // The shared chart is emptied so each saved image holds only the one signal added
            // next.
            commonChart.DelAllLine();
            commonChart.AddOrDelLine(signal, new PreviewControl.CursorInfo()
            {
                cursortype = (int)Display.CURSOR_TYPE.CURSOR_TYPE_NONE
            }, false, ""); // 当前添加的线条应该是唯一的

            // 根据设置的坐标轴类型画图
            ViewControl.ExtFun.SendCmd(commonChart.GetChat(), 111, yScaleType, null);
            // The limits are sent only for SCALE_TYPE_FIXED. With the defaults of automatic Y and
            // default X scaling, yMin, yMax, xMin and xMax are not used.
            if (yScaleType == Display.SCALE_TYPE.SCALE_TYPE_FIXED)
            {
                ViewControl.ExtFun.SendCmd(m_CommonChart.GetChat(), 137, yMin, yMax);
            }
            ViewControl.ExtFun.SendCmd(commonChart.GetChat(), 112, xScaleType, null);
            if (xScaleType == Display.SCALE_TYPE.SCALE_TYPE_FIXED)
            {
                ViewControl.ExtFun.SendCmd(m_CommonChart.GetChat(), 118, xMin, xMax);
            }

            // 设置坐标轴类型
            ViewControl.ExtFun.SendCmd(commonChart.GetChat(), 104, (int)yAxisType, null);

            // 设置网络显示的类型
            List<int> xScaleTypeList = new List<int>();
            // Codes 13 and 0 are each sent with command 129 and true before saving.
            xScaleTypeList.Add(13);
            xScaleTypeList.Add(0);
            foreach (int item in xScaleTypeList)
            {
                ViewControl.ExtFun.SendCmd(commonChart.GetChat(), 129, item, true);
            }

            // Saving comes last so the image reflects every setting applied above.
            commonChart.ExportImage.Save(filePath);
        }
        
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Dispose only detaches the item handlers and empties the list; the temp images and
            // the chart are left as they are.
            ClearSignals();
        }
        
        /// <summary>
        /// 提示IReport接口，返回当前UI
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            return this;
        }
    }
}
