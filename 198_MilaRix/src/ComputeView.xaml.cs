/*
 * Window that solves load forces for each target and condition from reference spectra and transfer
 * functions, then republishes the solved loads together with directly measured spectra as load
 * results. SetParam swaps in the caller's TPAManagerParam and builds one grid row per target and
 * condition with its "frame-direction" route names. btnCompute_Click packs each condition's data
 * into interleaved float arrays, calls DradaVia.tpa_GetLoadForce, writes the solved spectra into
 * m_GuanXiResult, then calls SetDataToAnalysis and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// ComputeView.xaml 的交互逻辑
    /// </summary>
    public partial class ComputeView : Window
    {
        private TPAManagerParam m_TPAManagerParam;
        public ObservableCollection<TargetComputeName> TargetComputeNames;
        public ComputeView()
        {
            InitializeComponent();
            m_TPAManagerParam=new TPAManagerParam();
            TargetComputeNames=new ObservableCollection<TargetComputeName>();
            // DataContext points at the window itself so XAML bindings resolve against its public
            // members.
            this.DataContext = this;
        }

        public void SetParam(TPAManagerParam _TPAManagerParam)
        {
            m_TPAManagerParam = _TPAManagerParam;
            foreach (var headparam in m_TPAManagerParam.m_Headparam)
            {
                foreach (var headLisGongKuangParam in headparam.m_ListHeadGongKuangs)
                {   
                    ObservableCollection<RoutaeDetail> routaeNames=new ObservableCollection<RoutaeDetail>();
                    TargetComputeName targetCompute=new TargetComputeName();
                    // Each target and condition pair becomes one row named "target(condition)".
                    targetCompute.Name = headparam.m_targetHeadName + "(" + headLisGongKuangParam.m_HeadGongKuangName + ")";
                    var listroute = GetRouteName(headLisGongKuangParam.m_ListHeadFrame);
                    foreach (var routeName in listroute)
                    {
                        RoutaeDetail detail=new RoutaeDetail();
                        detail.RouteName = routeName;
                        routaeNames.Add(detail);
                    }
                    targetCompute.RoutaeDetail = routaeNames;
                    TargetComputeNames.Add(targetCompute);
                }
            }
            computeDatagrid.ItemsSource = TargetComputeNames;
        }

        /// <summary>
        /// 获取路径名称
        /// </summary>
        private List<string> GetRouteName(List<HeadListFrame> m_HeadListFrame)
        {
            // Route names are "frame-direction", collected in first-seen order from both the frame
            // name and the direction frame name; rows with an empty or null direction and repeated
            // names are skipped.
            List<string> allroutename = new List<string>();
            foreach (var listframe in m_HeadListFrame)
            {
                if (listframe.m_HeadFrameName != null)
                {
                    foreach (var wpfparam in listframe.m_datagridParam)
                    {
                        string allname = listframe.m_HeadFrameName + "-" + wpfparam.Direction;
                        if (!string.IsNullOrEmpty(wpfparam.Direction) && !allroutename.Contains(allname))
                            allroutename.Add(allname);
                    }
                }
                if (listframe.m_DirectionHeadFrameName != null)
                {
                    foreach (var wpfparam in listframe.m_datagridParam)
                    {
                        string allname = listframe.m_DirectionHeadFrameName + "-" + wpfparam.Direction;
                        if (wpfparam.Direction!=string.Empty &&wpfparam.Direction!=null && !allroutename.Contains(allname))
                            allroutename.Add(allname);
                    }
                }
            }
            return allroutename;
        }

        private void btnChange_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void btnCompute_Click(object sender, RoutedEventArgs e)
        {
            // Because of &&, after the first failing call no later condition is passed to the
            // native routine.
            bool calcFlag = true;
            foreach (var headParams in m_TPAManagerParam.m_Headparam)
            {
                foreach (var headListGongKuangParam in headParams.m_ListHeadGongKuangs)
                {
                    //对工况逐个计算
                    
                    if(headListGongKuangParam.m_GuanXiDataParam.Count>0)
                    {
                    // Line count from the first reference signal; a block of 2048 gives 2048 /
                    // 2.56 + 1 = 801.
                    int numberofLoad = (int)((headListGongKuangParam.m_GuanXiDataParam[0].m_RefSignal.GetAnalysisBlockSize() / 2.56) + 1);
                
                  
                    // Each reference row holds 2 × numberofLoad floats as interleaved re/im pairs,
                    // and rows are placed at i × 2 × numberofLoad.
                    float[] pdpLoad=new float[2*headListGongKuangParam.m_GuanXiDataParam.Count * numberofLoad];
                    // Transfer functions are stored reference-major: reference i, load j starts at
                    // (i × loads + j) × 2 × numberofLoad, with the load count taken from the first
                    // reference.
                    float[] pdpFuncX= new float[2*numberofLoad * headListGongKuangParam.m_GuanXiDataParam[0].m_lstGuanXiData.Count * headListGongKuangParam.m_GuanXiDataParam.Count];
                        for (int i = 0; i < headListGongKuangParam.m_GuanXiDataParam.Count; ++i)
                    {
                        // The signal's float data is copied as is into row i; its length decides
                        // how much of the row is filled.
                        var rpdLoad = m_TPAManagerParam.GetSignalFloatData(headListGongKuangParam.m_GuanXiDataParam[i].m_RefSignal);
                        for (int j = 0; j < rpdLoad.Length; j++)
                        {
                            pdpLoad[(i) * 2 * numberofLoad + j] = rpdLoad[j];
                        }
                        // The offset uses this reference's own count l2, while the array was sized
                        // from the first reference's count.
                        int l2 = headListGongKuangParam.m_GuanXiDataParam[i].m_lstGuanXiData.Count;
                            for (int j = 0; j < l2; j++)
                        {
                            var rpdFuncX = headListGongKuangParam.m_GuanXiDataParam[i].m_lstGuanXiData[j].m_pdH;
                            float[] rpdFuncXs = FComplexToFloat(rpdFuncX);
                            for (int k = 0; k < rpdFuncXs.Length; k++)
                            {
                                // Each transfer function row holds 2 × numberofLoad interleaved
                                // floats.
                                pdpFuncX[i * l2 * 2 * numberofLoad + j * 2 * numberofLoad + k] = rpdFuncXs[k];
                            }
                        }
                    }
                    //将数据复制进数组

                    float[] pdLoadForce = new float[numberofLoad * headListGongKuangParam.m_GuanXiDataParam[0].m_lstGuanXiData.Count*2];

                    // Arguments are reference count, load count and line count; pdLoadForce
                    // receives one interleaved row per load.
                    calcFlag = calcFlag && DradaVia.tpa_GetLoadForce(headListGongKuangParam.m_GuanXiDataParam.Count,
                                                                    headListGongKuangParam.m_GuanXiDataParam[0].
                                                                        m_lstGuanXiData.Count,
                                                                    numberofLoad, pdpLoad, pdpFuncX, pdLoadForce);

                    //将结果复制回压入结果中
                        for (int i = 0; i < headListGongKuangParam.m_GuanXiDataParam[0].m_lstGuanXiData.Count; ++i)
                        {
                            // This copy runs whatever calcFlag is; when the native call was
                            // skipped pdLoadForce still holds zeros, and so do the stored results.
                            fcomplex[] result = new fcomplex[numberofLoad];
                            for (int j = 0; j < numberofLoad; ++j)
                            {
                                result[j].re = pdLoadForce[i * 2 * numberofLoad + 2 * j];
                                result[j].im = pdLoadForce[i * 2 * numberofLoad + 2 * j + 1];
                            }
                            // m_GuanXiResult is indexed by load position, so it needs one entry
                            // per transfer function of the first reference.
                            headListGongKuangParam.m_GuanXiResult[i].ResultData = result;
                        }
                    }
                }
            }
            if (calcFlag )
            {
                MessageBox.Show(MultiLanguage.GetText( 50034));
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(50035));
            }
            // Results are published and the window closes whether or not the calculation
            // succeeded.
            SetDataToAnalysis();
            Close();
        }

        private float[] FComplexToFloat(fcomplex[] fcdata)
        {
            // Interleaves re and im: n complex values become 2n floats.
            float[] fd = new float[fcdata.Length*2];
            for (int i = 0; i < fcdata.Length; i++)
            {
                fd[2*i] = fcdata[i].re;
                fd[2*i + 1] = fcdata[i].im;
            }
            return fd;
        }
        /// <summary>
        /// 创建文本文件并写入一个空行
        /// </summary>
        public void WriteTXT(string path)
        {
            // FileMode.Create creates or truncates the file, leaving a single line terminator.
            FileStream fs = new FileStream(path, FileMode.Create);
            StreamWriter m_streamWriter= new StreamWriter(fs);
            m_streamWriter.WriteLine();
            m_streamWriter.Flush();
            m_streamWriter.Close();
            fs.Close();
        }

        /// <summary>
        /// 将计算结果传递到施加模块中
        /// </summary>
        private void SetDataToAnalysis()
        {
            // The list is rebuilt from scratch; count gives every entry a running index across all
            // targets and conditions.
            m_TPAManagerParam.m_lstLoadComputeResulst.Clear();
            int count = 0;
            foreach (var headparam in m_TPAManagerParam.m_Headparam)
            {
                string targetname=headparam.m_targetHeadName;
                foreach (var guanxiparam in headparam.m_ListHeadGongKuangs)
                {
                    foreach (var guanxiresult in guanxiparam.m_GuanXiResult)
                    {
                        // Solved loads are published with the frequency and line count stored in
                        // their result.
                        int index = count;
                        float sampleFreq = guanxiresult.Frequency;
                        int nspline = guanxiresult.SpecLines;
                        string computename = guanxiresult.LoadName;
                        fcomplex[] fcom = guanxiresult.ResultData;
                        count++;
                        LoadComputeResulst resulst = new LoadComputeResulst(index, targetname, guanxiparam.m_HeadGongKuangName, guanxiresult.FrameName, computename, nspline, sampleFreq, fcom);
                        m_TPAManagerParam.m_lstLoadComputeResulst.Add(resulst);
                    }
                    string gongKuangName = guanxiparam.m_HeadGongKuangName;
                    foreach (var headListFrame in guanxiparam.m_ListHeadFrame)
                    {
                        
                        string directionheadname = headListFrame.m_DirectionHeadFrameName;
                        // Frames with a direction frame name contribute their measured signals
                        // directly, with lines from block size / 2.56 + 1 and data from
                        // GetComplexData.
                        if (directionheadname != null)
                        {
                            foreach (var wpfparam in headListFrame.m_datagridParam)
                            {
                                int index = count;
                                float sampleFreq = wpfparam.Signal.GetSampleFreq();
                                int nspline = (int)((wpfparam.Signal.GetAnalysisBlockSize()/2.56)+1);
                                string computename = wpfparam.LoadName;
                                Algorithm.fcomplex[] fcom = m_TPAManagerParam.GetComplexData(wpfparam.Signal);
                                count++;
                                LoadComputeResulst resulst = new LoadComputeResulst(index, targetname,
                                                                                gongKuangName, directionheadname,
                                                                                computename, nspline, sampleFreq,fcom);
                                m_TPAManagerParam.m_lstLoadComputeResulst.Add(resulst);
                            }
                        }
                    }
                    
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes without computing or publishing anything.
            Close();
        }
    }
}
