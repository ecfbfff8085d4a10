/*
 * Turns a modal parameter file into node displacements for animation, into a shape set for mode
 * management, and into a reduced file with modes removed. Each mode's measured data is a block in
 * the flat ModeScfcPhase list, one entry per key from GetKeys, and GetScfcData cuts out one block.
 * CreateNodeData and CalData turn one entry and a frame number into a displacement on one axis.
 * ReorganizeFile removes blocks for modes that have no parameter row, then recomputes MAC, MSF and
 * MOV. The static IsNotMeasurePressure flag changes both the phase rounding in CalData and the
 * force type written by ToModalShape.
 */
using ZalneBex;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    /// <summary>
    /// Param文件工具类
    /// </summary>
    public static class ParamFile
    {
        /// <summary>
        /// 是否未测量压力
        /// </summary>
        public static bool IsNotMeasurePressure;

    
        /// <summary>
        /// 读取指定振型的参数信息
        /// </summary>
        /// <param name="paramInfo">参数信息</param>
        /// <param name="columnWidth">每个振型的数据个数</param>
        /// <param name="index">振型索引</param>
        /// <returns></returns>
        public static List<ModeScfcPhase> GetScfcData(ModelParamFileInfo paramInfo, int columnWidth, int index)
        {
            List<ModeScfcPhase> result = null;
            // Returns null when the list is too short for the whole requested block; for example,
            // columnWidth 6 and index 2 need at least 18 entries.
            if (paramInfo != null && paramInfo.ModeScfcPhase != null && paramInfo.ModeScfcPhase.Count >= (index + 1) * columnWidth)
            {
                // With columnWidth 6 and index 2 this takes entries 12 to 17.
                result = paramInfo.ModeScfcPhase.GetRange(index * columnWidth, columnWidth);
            }
            return result;
        }

       /// <summary>
       /// 获取振型坐标
       /// </summary>
       /// <param name="paramInfo">参数信息</param>
       /// <returns></returns>
        public static Dictionary<string, int> GetKeys(ModelParamFileInfo paramInfo)
        {
            Dictionary<string, int> keys = new Dictionary<string, int>();
            // Pairs FitData[i] with Coord[i], so Coord must be at least as long as FitData; a
            // repeated FitData key makes Dictionary.Add throw.
            for (int i = 0; i < paramInfo.FitData.Count; i++)
            {
                keys.Add(paramInfo.FitData[i], paramInfo.Coord[i]);
            }
            return keys;
        }

        /// <summary>
        /// 根据参数集创建节点数据
        /// </summary>
        /// <param name="complex">参数集</param>
        /// <param name="testNumber">测点名称</param>
        /// <param name="direction">测点方向</param>
        /// <param name="coord">测点坐标</param>
        /// <param name="time">时间</param>
        /// <returns></returns>
        public static NodeData CreateNodeData(ModeScfcPhase complex, string testNumber, string direction, int coord, float time)
        {
            // Fields that are not set below keep their default of zero, so each call fills at most
            // one axis.
            NodeData nd = new NodeData();
            //坐标系
            nd.Coord = (CoordSystem)coord;
            //测点名称
            nd.TestNo = testNumber.ToInt();
            //数据
            var d = CalData(complex, time);
            // A direction ending in "-" flips the sign of the value.
            if (direction.EndsWith("-"))
            {
                d *= -1;
            }
            // Only the first character picks the axis, and an empty direction throws here. R, Θ
            // and φ/Φ reuse X, Y and Z in that order. A letter that matches no branch leaves all
            // three axes at zero.
            direction = direction.Substring(0, 1).ToUpper();
            //x坐标
            if (direction == "X")
            {
                nd.X = d;
            }
            else if (direction == "Y") //y坐标
            {
                nd.Y = d;
            }
            else if (direction == "Z") //z坐标
            {
                nd.Z = d;
            }
            else if (direction == "R") //x坐标球坐标
            {
                nd.X = d;
            }
            else if (direction == "Θ") //y坐标球坐标
            {
                nd.Y = d;
            }
            else if (direction == "φ" || direction == "Φ") //z坐标球坐标
            {
                nd.Z = d;
            }
            return nd;
        }

        /// <summary>
        /// 计算数据
        /// </summary>
        /// <param name="data">参数集</param>
        /// <param name="ft">时间</param>
        /// <returns></returns>
        private static double CalData(ModeScfcPhase data, float ft)
        {
           
            // When the IsCalPhase setting is 0, the stored phase is rounded to +90 or -90 degrees.
            // Any other value keeps the measured phase.
            int isCalPhase = AppCfg.Setting["IsCalPhase"].ToInt();
            double phase = data.ScfcPhase;
            if (isCalPhase == 0)
            {
                if (IsNotMeasurePressure)
                {
                    // A negative phase is moved up by 360; for example, -30 becomes 330, which
                    // falls in [270,360) and gives 90. A phase of 120 gives -90.
                    phase += (data.ScfcPhase < 0 ? 360 : 0);
                    if ((phase >= 0 && phase < 90) || (phase >= 270 && phase < 360))
                    {
                        phase = 90;
                    }
                    else
                    {
                        phase = -90;
                    }
                }
                else
                {
                    // In this branch a phase of exactly 0 gives -90.
                    if (phase > 0)
                    {
                        phase = 90;
                    }
                    else
                    {
                        phase = -90;
                    }
                }
            }

            // The time argument is the frame number, and 25 frames make one cycle. For example,
            // magnitude 2, phase -90 and frame 5 give 2·cos(72° − 90°) ≈ 1.90.
            return data.ScfcMag * Math.Cos(2 * Math.PI * ft / 25 + (phase * Math.PI / 180));
        }

        /// <summary>
        /// 转为振型管理所用的振型文件：每个振型一个ModalSingleShape，其测点振型取该振型的卓形图数据，
        /// 键如"12X+"拆为测点号12与方向"X+"
        /// </summary>
        /// <param name="paramInfo">参数信息</param>
        /// <returns></returns>
        public static PelviFen.ModalShape ToModalShape(ModelParamFileInfo paramInfo)
        {
            PelviFen.ModalShape shape = new PelviFen.ModalShape() { ShapeName = paramInfo.Name, Path = paramInfo.Path };
            Dictionary<string, int> keys = GetKeys(paramInfo);
            string[] names = keys.Keys.ToArray();
            // The force type is stored as the enum's string form and is chosen by
            // IsNotMeasurePressure.
            string forceType = (IsNotMeasurePressure ? PelviFen.ForceType.NOMEASURE_FORCE : PelviFen.ForceType.MEASUER_FORCE).ToString();
            for (int i = 0; i < paramInfo.Params.Count; i++)
            {
                PelviFen.ModalSingleShape single = new PelviFen.ModalSingleShape() { Frequency = paramInfo.Params[i].Frequency, DampingRatio = paramInfo.Params[i].DampingRatio, MeaShapes = new List<PelviFen.ModalMeaShape>() };
                // The block width is the key count. When the file is too short for mode i, scfc is
                // null and the mode is still added with no measured shapes.
                List<ModeScfcPhase> scfc = GetScfcData(paramInfo, names.Length, i);
                for (int k = 0; scfc != null && k < names.Length; k++)
                {
                    string key = names[k];
                    int coord = keys[key];
                    // The key's last two characters are the direction, and the rest is the node
                    // number. The direction is stored as its position in the list of directions
                    // for that coordinate system.
                    single.MeaShapes.Add(new PelviFen.ModalMeaShape()
                    {
                        MeaNodeID = key.Substring(0, key.Length - 2).ToInt(),
                        Coordinate = coord,
                        Direction = Algorithm.ModalParam.GetDirList(coord).IndexOf(key.Substring(key.Length - 2, 2)),
                        ForceType = forceType,
                        ScfcMag = scfc[k].ScfcMag,
                        ScfcPhase = scfc[k].ScfcPhase
                    });
                }
                shape.AddShape(single);
            }
            return shape;
        }

        /// <summary>
        /// 整理模型信息
        /// </summary>
        /// <param name="paramFileInfo"></param>
        public static void ReorganizeFile(ModelParamFileInfo paramFileInfo)
        {
            List<int> indexs = new List<int>();
            // Collects each mode number from 1 to Nm that no Params entry claims.
            for (int i = 1; i <= paramFileInfo.Nm; i++)
            {
                if (paramFileInfo.Params.Count(F => F.Model == i) == 0)
                {
                    indexs.Add(i);
                }
            }

            if (indexs.Count == 0)
            {
                return;
            }

            // Each earlier removal moves later blocks down by one, so the offset subtracts i+1.
            // With Noo 3 and missing modes 2 and 4, the first pass removes entries 3 to 5, and the
            // second removes entries starting at 6, which is where mode 4's block has moved.
            for (int i = 0; i < indexs.Count; i++)
            {
                foreach (ItemKeyValue kvp in paramFileInfo.Vec)
                {
                    List<Algorithm.dcomplex> values = kvp.Value.ToList();
                    values.RemoveRange((indexs[i] - (i + 1)) * paramFileInfo.Noo, paramFileInfo.Noo);
                    kvp.Value = values.ToArray();
                }
                paramFileInfo.ModeScfcPhase.RemoveRange((indexs[i] - (i + 1)) * paramFileInfo.Noo, paramFileInfo.Noo);
            }

            // Renumbers the remaining parameters 1..Count so that they match the compacted block
            // order.
            for (int i = 1; i <= paramFileInfo.Params.Count; i++)
            {
                paramFileInfo.Params[i - 1].Model = i;
            }

            double[] freq = paramFileInfo.Params.Select(F => F.Frequency).ToArray();
            double[] damp = paramFileInfo.Params.Select(F => F.DampingRatio).ToArray();
            List<Algorithm.dcomplex> vectors = new List<Algorithm.dcomplex>();
            // Joins every Vec value end to end, which gives the flat vector array passed to the
            // MAC, MSF and MOV routines.
            foreach (ItemKeyValue kvp in paramFileInfo.Vec)
            {
                vectors.AddRange(kvp.Value);
            }
            paramFileInfo.Nm = paramFileInfo.Nm - indexs.Count;
            
            // The array packs Noo, an unused 0 and the new mode count. The success flag returned
            // here is discarded.
            IdentifyByPOLYLSCF2(paramFileInfo,paramFileInfo.Nii,  new int[] { paramFileInfo.Noo, 0, paramFileInfo.Nm }, vectors.ToArray(), freq, damp);
            vectors = null;
        }

        static bool IdentifyByPOLYLSCF2(ModelParamFileInfo modelParam, int nii, int[] a2, Algorithm.dcomplex[] vectors,
                                       double[] freq, double[] damp)
        {
            bool ret = false;
            try
            {

                modelParam.Nii = nii;
                modelParam.Nm = a2[2];
                modelParam.Noo = a2[0];
                double[] mac;
                // Each routine is given the mode count and Noo, and each result is copied into a
                // new array on the file info.
                Algorithm.Polylscf.DH_MAC(a2[2], a2[0], vectors, out mac);
                int len = mac.Length;
                modelParam.Mac = new double[len];
                Array.Copy(mac, modelParam.Mac, len);
                mac = null;

                double[] msf;
                Algorithm.Polylscf.DH_MSF(a2[2], a2[0], vectors, out msf);
                len = msf.Length;
                modelParam.Msf = new double[len];
                Array.Copy(msf, modelParam.Msf, len);
                msf = null;

                double[] mov;
                // The MOV routine gets type 2 when Noo is greater than 3, and type 0 otherwise.
                int inFType = a2[0] > 3 ? 2 : 0;
                Algorithm.Polylscf.DH_MOV(a2[2], a2[0], inFType, vectors, freq, damp, out mov);
                len = mov.Length;
                modelParam.Mov = new double[len];
                Array.Copy(mov, modelParam.Mov, len);
                mov = null;
                // Params is replaced by new entries that carry only the mode number, frequency and
                // damping ratio.
                modelParam.Params.Clear();
                for (int i = 0; i < freq.Length; i++)
                {
                    ModelParam param = new ModelParam();
                    param.Model = i + 1;
                    param.Frequency = freq[i];
                    param.DampingRatio = damp[i];
                    modelParam.Params.Add(param);
                }

                ret = true;
            }
            catch
            {
                // If a routine throws, any fields already assigned before the throw keep their new
                // values.
                ret = false;
            }

            return ret;

        }
    }
    /// <summary>
    /// 模型参数聊天
    /// </summary>
    public partial class ModelParamView : UserControl, IParamControl
    {
        /// <summary>
        /// Must be assigned before any of the click or selection handlers below run, because each
        /// of them calls into it.
        /// </summary>
        public MainPanel m_MainPanel;

        public ModelParamView()
        {
            InitializeComponent();
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        /// <summary>
        /// These IParamControl members do nothing in this view.
        /// </summary>
        public void SetChat(Display.Chat chat, CommonControl control)
        {

        }
        public void ResetParam()
        {

        }
        public void SetViewSync(bool bSync)
        {

        }
        public void AddChildControl(UserControl control)
        {

        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void DisposeControl()
        {

        }
        /// <summary>
        /// 设置变形倍率
        /// </summary>
        private void btnAmplitude_Click(object sender, RoutedEventArgs e)
        {
            m_MainPanel.btnAmplitude_Click();
        }
        /// <summary>
        /// 截图
        /// </summary>
        private void Screenshot_Click(object sender, RoutedEventArgs e)
        {
            m_MainPanel.Screenshot_Click();
        }
        /// <summary>
        /// 保存Avi
        /// </summary>
        private void AVI_Click(object sender, RoutedEventArgs e)
        {
             m_MainPanel.AVI_Click((CheckBox)sender);
        }
        /// <summary>
        /// 选中参数改变
        /// </summary>
        private void dgrdSourceParams_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies the grid's current selection into a new collection before passing it to the
            // main panel.
            var models =new System.Collections.ObjectModel.ObservableCollection<ZalneBex.ModelParam>();
            foreach(ZalneBex.ModelParam model in this.dgrdSourceParams.SelectedItems)
            {
                models.Add(model);
            }
            m_MainPanel.dgrdSourceParams_SelectionChanged(models);
           
        }
    }
}
