/*
 * Turns one model's stored mode-shape data into animation frames for a 3D mesh controller. The
 * constructor checks its three arguments and calls UpdateData once; that call fetches the
 * controller's interpolation expressions and loads this model's keys and per-key data from the
 * file info. Each GetData() call builds the frame for the current index and then advances that
 * index cyclically. A frame holds the measured node positions from GetNodeData, merged by test
 * number and coordinate, plus one position per interpolation point computed from those nodes.
 * Reset() restarts the cycle at frame 0.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;


namespace ModalAnalysis
{
    public class ShapeDataHandler
    {
        /// <summary>
        /// Inclusive upper bound of the frame index, so GetData() cycles through 25 frames (0 to
        /// 24).
        /// </summary>
        private const int MaxIndex = 24;
        /// <summary>
        /// Same order as m_PfKeys enumeration, so m_Keys[i] pairs with m_ScfcData[i]; it stays null
        /// when UpdateData does not load, and GetNodeData then returns no nodes.
        /// </summary>
        private string[] m_Keys;
        private JalneTec.Wpf3D.Presentation.Mesh3DControllerObserver m_Controller;
        private int m_DataIndex;
        private List<ObdeVio.InterpolationPoint> m_Interpolations;
        private ZalneBex.ModelParam m_ModelParam;
        private ZalneBex.ModelParamFileInfo m_FileInfo;
        /// <summary>
        /// Starts empty but is replaced by whatever ParamFile.GetKeys returns, which may be null.
        /// </summary>
        private Dictionary<string, int> m_PfKeys = new Dictionary<string, int>();
        private List<ZalneBex.ModeScfcPhase> m_ScfcData = new List<ZalneBex.ModeScfcPhase>();

        /// <summary>
        /// 加载指定路径的参数文件与形状数据文件，结合数据附属信息创建操作用的控制器
        /// </summary>
        /// <param name="modelParam"></param>
        /// <param name="fileInfo"></param>
        /// <param name="controller"></param>
        public ShapeDataHandler(ZalneBex.ModelParam modelParam, ZalneBex.ModelParamFileInfo fileInfo, JalneTec.Wpf3D.Presentation.Mesh3DControllerObserver controller)
        {
            if (modelParam == null)
            {
                throw new System.ArgumentNullException("modelParam can not be null!");
            }

            if (controller == null)
            {
                throw new System.ArgumentNullException("controller can not be null!");
            }

            if (fileInfo == null)
            {
                throw new System.ArgumentNullException("fileInfo can not be null!");
            }

            m_ModelParam = modelParam;
            m_Controller = controller;
            m_FileInfo = fileInfo;
            // The only call to UpdateData, so data is read once and later changes to the file info
            // are not seen.
            UpdateData();
        }

        /// <summary>
        /// 获取指定的振型数据
        /// </summary>
        /// <returns></returns>
        public JalneTec.Wpf3D.Core.AnimationData GetData()
        {
            // The frame is built for the current index before it advances; e.g. index 24 returns
            // frame 24, becomes 25, exceeds MaxIndex and wraps to 0.
            var result = GetData(m_DataIndex);
            m_DataIndex++;
            if (m_DataIndex > MaxIndex)
            {
                m_DataIndex = 0;
            }
            return result;
        }

        /// <summary>
        /// 将下一次位置数据的获取重置到第一个位置上
        /// </summary>
        public void Reset()
        {
            m_DataIndex = 0;
        }

        /// <summary>
        /// 通过机型的位置数据
        /// </summary>
        private void UpdateData()
        {
            if (m_ModelParam == null||m_FileInfo== null)
            {
                return;
            }
            
            // 获取3DModel里的插值坐标节点表达式
            m_Interpolations = m_Controller.GetInterpolationExpressions(true); 
            // 当前机型下的编号从0开始排列（包含传感器位置）
            ZalneBex.ModelParam param = m_FileInfo.Params.FirstOrDefault(F => F.Model == m_ModelParam.Model);
            // When no entry matches the model, index is negative and nothing is loaded.
            int index = m_FileInfo.Params.IndexOf(param);

            if (index > -1)
            {
                m_PfKeys = ParamFile.GetKeys(m_FileInfo);

                // The check treats ModeScfcPhase as consecutive blocks of m_PfKeys.Count entries
                // per model; e.g. 3 keys with the model at index 2 needs at least 9 entries.
                if (m_PfKeys != null && m_FileInfo.ModeScfcPhase != null
                        && m_FileInfo.ModeScfcPhase.Count >= (index + 1) * m_PfKeys.Count)
                {
                    // 当前机型的SCFC数据，
                    m_ScfcData = ParamFile.GetScfcData(m_FileInfo, m_PfKeys.Count, index);
                    // 当前机型形状文件中测点Key信息，用以区分每个测点的数字，
                    m_Keys = m_PfKeys.Keys.ToArray();
                }
            }
        }

        /// <summary>
        /// 获取指定索引的形状动画位置数据
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private JalneTec.Wpf3D.Core.AnimationData GetData(int index)
        {
            double xData = 0.0;
            double yData = 0.0;
            double zData = 0.0;
            JalneTec.Wpf3D.Core.AnimationData animationData = new JalneTec.Wpf3D.Core.AnimationData();
            // 测点数据
            List<NodeData> nodes = GetNodeData(index);
            // Tuple list of (TestNo, X, Y, Z) passed to every expression evaluation below.
            List<Tuple<int, double, double, double>> exNodes = new List<Tuple<int, double, double, double>>();
            foreach (NodeData node in nodes)
            {
                // Measured nodes are added with false and interpolated points with true.
                animationData.AnimationPositions.Add(new JalneTec.Wpf3D.Core.AnimationPosition(false, node.TestNo.ToString(), node.Coord, node.X, node.Y, node.Z));
                exNodes.Add(new Tuple<int, double, double, double>(node.TestNo, node.X, node.Y, node.Z));
            }
            // 换插值点坐标
            foreach (ObdeVio.InterpolationPoint item in m_Interpolations)
            {
                // Cleared for each point so an axis with a blank expression gets 0, not the
                // previous point's value.
                xData = yData = zData = 0.0;
                if (!string.IsNullOrWhiteSpace(item.ExpressionX))
                {
                    xData = ObdeVio.Utility.GetExpressionData('X', item.ExpressionX, exNodes);
                }
                if (!string.IsNullOrWhiteSpace(item.ExpressionY))
                {
                    yData = ObdeVio.Utility.GetExpressionData('Y', item.ExpressionY, exNodes);
                }
                if (!string.IsNullOrWhiteSpace(item.ExpressionZ))
                {
                    zData = ObdeVio.Utility.GetExpressionData('Z', item.ExpressionZ, exNodes);
                }
                animationData.AnimationPositions.Add(new JalneTec.Wpf3D.Core.AnimationPosition(true, item.NodeId, item.Coord, xData, yData, zData));
            }
            return animationData;
        }

        /// <summary>
        /// 获取每一个节点的均值
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private List<NodeData> GetNodeData(int index)
        {
            List<NodeData> result = new List<NodeData>();
            // Any count mismatch yields an empty list, so the frame then carries only
            // interpolation points computed from no nodes.
            if (m_ScfcData != null && m_Keys != null && m_ScfcData.Count == m_PfKeys.Count)
            {
                for (int i = 0; i < m_Keys.Count(); i++)
                {
                    string key = m_Keys[i];
                    // Every key must have at least two characters: the last two are the coordinate
                    // name and the rest is the prefix; e.g. a 5-character key splits into chars
                    // 0–2 and 3–4.
                    string coord = key.Substring(key.Length - 2, 2);
                    NodeData item = ParamFile.CreateNodeData(m_ScfcData[i], key.Substring(0, key.Length - 2), coord, m_PfKeys[key], index);
                    // Keys that resolve to the same TestNo and Coord are merged by summing X, Y
                    // and Z, not by averaging.
                    NodeData exItem = result.Find(F => F.TestNo == item.TestNo && F.Coord == item.Coord);//现有数据中查找坐标名一致的项
                    if (exItem == null)//没有的话添加
                    {
                        result.Add(item);
                    }
                    else//有的话相加
                    {
                        exItem.X += item.X;
                        exItem.Y += item.Y;
                        exItem.Z += item.Z;
                    }
                }
            }
            return result;
        }
    }//class ShapeDataHandler
}
