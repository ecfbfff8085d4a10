/*
 * Runs generalized Prony frequency-domain modal identification on ResourceData through the PRONYFD
 * routines and gathers the results in DesData. CalData must run first: it resets DesData, checks
 * input sizes, allocates the outputs, sets parameters including the frequency-offset options and
 * the reference channel, solves, and copies out frequency and damping. ShapeNormed then fills the
 * reference and full shape arrays and the fitted frequency responses from PRONYFD, and normalizes
 * the shapes with ShapeToNormed. It uses the Freq values from CalData without reading them again.
 */
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// 广义Prony频域识别法
    /// </summary>
    public class PronyFD:RecognizeMethod
    {
        /// <summary>
        /// 计算广义Prony频域识别法
        /// </summary>
        /// <returns></returns>
        public override DestinationData CalData()
        {
            // 重置目标参数
            this.DesData.Reset();
            // 校验源信号的正确性
            if (!ValidateCalData)
            {
                // Invalid input returns the freshly reset DesData without allocating its output
                // arrays.
                return this.DesData;
            }
            // 初始化求解变量
            InitDesData();
            // 返回结果
            int state = 0;
            
            // 设置参数
            PRONYFD.SetParams(ref state, 
                              this.ResourceData.FitNum,                                          // 拟合点数                  
                              this.ResourceData.DataCount,                                       // 数据点数
                              this.ResourceData.OrderCount,                                      // 阶次数
                              this.ResourceData.FreqResolution,                                  // 频域分辨率                                          
                              this.ResourceData.IsFreqOffset,                                                                          
                              this.ResourceData.FreqOffsetCount,                                 // 频偏系数                                         
                              this.ResourceData.RefNo);                                          // 参考通道序号
            // A state of 0 counts as failure. A new DestinationData is returned in place of
            // DesData, so the caller gets a different instance from the one ShapeNormed fills.
            if (state == 0)  // 参数设置失败
            {
                return new DestinationData();
            }

            // 求解固有频率和模态阻尼
            PRONYFD.CalFreqDamp(this.ResourceData.FRFre,
                                this.ResourceData.FRFim,
                                this.ResourceData.Xdata,
                                this.ResourceData.ChooseFreq);

            // 获取固有频率和模态阻尼
            PRONYFD.GetFreqDamp(ref state, this.DesData.Freq, this.DesData.Damp, this.ResourceData.ChooseFreq);
            // CalFreqDamp reports no state, so success is judged only from GetFreqDamp. It
            // receives ResourceData.ChooseFreq, not the DesData.ChooseFreq that InitDesData
            // allocates.
            if (state == 0)  // 参数设置失败
            {
                return new DestinationData();
            }

            // On success Freq and Damp each hold OrderCount values.
            return this.DesData;
        }

        /// <summary>
        /// 归一化模态振型到单位模态质量或单位模态刚度
        /// </summary>
        /// <returns></returns>
        public override DestinationData ShapeNormed()
        {
            // 获取基座导纳矩阵的实部和虚部
            PRONYFD.GetShape(this.DesData.RefZxre, this.DesData.RefZxim, this.DesData.Zxre, this.DesData.Zxim);

            // 获取拟合的频响函数
            PRONYFD.GetFitFRFre(this.DesData.FitFRFre);
            // GetShape, called before these, fills RefZxre/RefZxim with OrderCount values and
            // Zxre/Zxim with OrderCount × FitNum values. The fitted FRF arrays read here are
            // DataCount × FitNum long.
            PRONYFD.GetFitFRFim(this.DesData.FitFRFim);
            PRONYFD.GetFitFRFamp(this.DesData.FitFRFamp);
            PRONYFD.GetFitFRFphase(this.DesData.FitFRFphase);
            
            // 归一化振型
            ShapeToNormed.ShapeNormed(this.ResourceData.NormWary,
                                      this.ResourceData.FitNum,
                                      this.ResourceData.OrderCount,
                                      this.ResourceData.RefNo,
                                      this.DesData.Zxre,
                                      this.DesData.Zxim,
                                      this.DesData.Freq,
                                      this.DesData.NormVibRe,
                                      this.DesData.NormVibIm,
                                      this.DesData.Mass,
                                      this.DesData.Rigid);
            // Freq here is whatever CalData last copied out, since this method does not read it
            // again before normalizing.
            return this.DesData;
        }

        /// <summary>
        /// 计算需要验证的数值
        /// </summary>
        protected override bool ValidateCalData
        {
            // FactCount and StartFreq are not checked here, and PRONYFD.SetParams does not take
            // them. Xdata must be non-empty, and both FRF arrays must hold exactly FitNum ×
            // DataCount values; for example, 2 fit points and 512 data points need 1024 each.
            get
            {
                // 源信号
                return this.ResourceData.FitNum > 0                                                 // 拟合点数
                    && this.ResourceData.DataCount > 0                                              // 数据点数
                    && this.ResourceData.OrderCount > 0                                             // 模态阶数
                    && this.ResourceData.FreqResolution > 0                                         // 频域分辨率
                    && this.ResourceData.FRFre != null
                    && this.ResourceData.FRFre.Length == this.ResourceData.FitNum * this.ResourceData.DataCount
                    && this.ResourceData.FRFim != null
                    && this.ResourceData.FRFim.Length == this.ResourceData.FitNum * this.ResourceData.DataCount
                    && this.ResourceData.Xdata != null
                    && this.ResourceData.Xdata.Length > 0;
            }
        }

        /// <summary>
		/// 初始化传出间标值
		/// </summary>
        private void InitDesData()
        {
           // The per-mode arrays, including RefZxre and RefZxim, hold one value for each of the
           // OrderCount modes.
           this.DesData.Freq = new double[this.ResourceData.OrderCount];                                               // 固有频率
           this.DesData.Damp = new double[this.ResourceData.OrderCount];                                               // 模态阻尼
           this.DesData.Mass = new double[this.ResourceData.OrderCount];                                               // 模态质量
           this.DesData.Rigid = new double[this.ResourceData.OrderCount];                                              // 模态刚度
           this.DesData.RefZxre = new double[this.ResourceData.OrderCount];                                            // 基座阻抗矩阵实部
           this.DesData.RefZxim = new double[this.ResourceData.OrderCount];                                            // 基座阻抗矩阵虚部
           this.DesData.ChooseFreq = new double[this.ResourceData.OrderCount];

           // The shape arrays hold one value per mode and fit point; for example, 3 modes and 2
           // fit points give 6.
           int nValueCount  = this.ResourceData.OrderCount * this.ResourceData.FitNum;                                      
           this.DesData.Zxre = new double[nValueCount];                                                                // 系统阻抗矩阵实部
           this.DesData.Zxim = new double[nValueCount];                                                                // 系统阻抗矩阵虚部
           this.DesData.NormVibRe = new double[nValueCount];                                                           // 归一化振型实部
           this.DesData.NormVibIm = new double[nValueCount];                                                           // 归一化振型虚部

           // The fitted FRFs are sized by DataCount, not FactCount; for example, 512 data points
           // and 2 fit points give 1024.
           nValueCount  = this.ResourceData.DataCount * this.ResourceData.FitNum;
           this.DesData.FitFRFim = new double[nValueCount];                                                            //拟合的频响函数虚部
           this.DesData.FitFRFre = new double[nValueCount];                                                            //拟合的频响函数实部
           this.DesData.FitFRFamp = new double[nValueCount];                                                           //拟合的频响函数幅值
           this.DesData.FitFRFphase = new double[nValueCount];                                                         //拟合的频响函数相位
        }
    }
}
