/*
 * Produces one animation frame at a time for a single mode of a modal parameter file. The
 * constructor finds the mode's position by its Model number and stores that mode's data block and
 * key list. GetNodeData turns each key into a displacement on one axis and merges keys that share
 * the same node and coordinate system. GetData then evaluates each interpolated node's expressions
 * against those merged values. The public GetData moves through frames 0 to 24 and wraps, and
 * Reset returns it to frame 0.
 */
using ZalneBex;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Presentation;

namespace ViewControl
{
    /// <summary>
    /// 形状数据
    /// </summary>
    public class ShapeDataHandler
    {
        /// <summary>
        /// 最大索引，25帧为一个周期
        /// </summary>
        private const int MaxIndex = 24;

        /// <summary>
        /// Initially empty, so GetNodeData returns no nodes until UpdateData has loaded a matching
        /// mode.
        /// </summary>
        private Dictionary<string, int> m_PfKeys = new Dictionary<string, int>();//振型坐标
        private List<ModeScfcPhase> m_ScfcData = new List<ModeScfcPhase>();//节点数据

        /// <summary>
        /// Keys in the same order as m_ScfcData, so key i goes with data entry i.
        /// </summary>
        private string[] m_Keys;

        private Mesh3DControllerObserver m_Controller;

        /// <summary>
        /// 动画数据列表的索引
        /// </summary>
        private int m_DataIndex;

        /// <summary>
        /// 位置和大小数据
        /// </summary>
        private List<InterpolationPoint> m_Interpolations;

        /// <summary>
        /// 模型参数
        /// </summary>
        private ModelParam m_ModelParam;

        /// <summary>
        /// 模型参数文件信息
        /// </summary>
        private ModelParamFileInfo m_FileInfo;

        /// <summary>
        /// 初始化
        /// </summary>
        public ShapeDataHandler(ModelParam modelParam,ModelParamFileInfo fileInfo,Mesh3DControllerObserver controller)
        {
            if (modelParam == null)
            {
                throw new ArgumentNullException("modelParam can not be null!");
            }

            if (controller == null)
            {
                throw new ArgumentNullException("controller can not be null!");
            }

            if (fileInfo == null)
            {
                throw new ArgumentNullException("fileInfo can not be null!");
            }

            m_ModelParam = modelParam;
            m_Controller = controller;
            m_FileInfo = fileInfo;
            // Loads the interpolation expressions and the data for this mode once. Later changes
            // to the file info are not picked up.
            UpdateData();
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public AnimationData GetData()
        {
            // Returns the current frame, then advances the counter; after frame 24 it wraps back
            // to 0.
            var r = GetData(m_DataIndex);
            m_DataIndex++;
            if (m_DataIndex > MaxIndex)
            {
                m_DataIndex = 0;
            }

            return r;
        }

        /// <summary>
        /// 重置索引
        /// </summary>
        public void Reset()
        {
            m_DataIndex = 0;
        }

        /// <summary>
        /// 更新跟随数据
        /// </summary>
        private void UpdateData()
        {
            if (m_ModelParam == null || m_FileInfo == null)
            {
                return;
            }

            // Interpolation expressions are always loaded, so frames still contain interpolated
            // nodes when no mode data is found.
            m_Interpolations = m_Controller.GetInterpolationExpressions(true);
            var v = m_FileInfo.Params.FirstOrDefault(F => F.Model == m_ModelParam.Model);
            // curModel is the block index of the first parameter whose Model matches. It can
            // differ from Model − 1 when the numbering has gaps.
            int curModel = m_FileInfo.Params.IndexOf(v);
            //如果找到对应振型则进行数据计算获取数据
            if (curModel > -1)
            {
                m_PfKeys = ParamFile.GetKeys(m_FileInfo);
                // The length check repeats the one in GetScfcData, so m_Keys stays null unless a
                // full block is present.
                if (m_PfKeys != null && m_FileInfo.ModeScfcPhase != null && m_FileInfo.ModeScfcPhase.Count >= (curModel+1) * (m_PfKeys.Count))
                {
                    m_ScfcData = ParamFile.GetScfcData(m_FileInfo, m_PfKeys.Count,curModel);
                    m_Keys = m_PfKeys.Keys.ToArray();
                }
            }
        }

        /// <summary>
        /// 获取索引
        /// </summary>
        /// <returns></returns>
        private AnimationData GetData(int index)
        {
            double x = 0, y = 0, z = 0;
            var animationData = new AnimationData();
            var datas = this.GetNodeData(index);
            foreach (var d in datas)
            {
                // Measured nodes are added first, flagged false, and identified by the node number
                // as text.
                animationData.AnimationPositions.Add(new AnimationPosition(false, d.TestNo.ToString(), d.Coord, d.X, d.Y, d.Z));
            }

            // The expressions are evaluated against (node number, X, Y, Z) tuples built from the
            // merged node list.
            var datas2 = datas.Select(C => new Tuple<int, double, double, double>(C.TestNo, C.X, C.Y, C.Z)).ToList();
            foreach (var v in m_Interpolations)
            {
                // An axis whose expression is blank stays at 0 for that node.
                x = 0; y = 0; z = 0;
                if (!string.IsNullOrWhiteSpace(v.ExpressionX))
                {
                    x = ObdeVio.Utility.GetExpressionData('X', v.ExpressionX, datas2);
                }
                if (!string.IsNullOrWhiteSpace(v.ExpressionY))
                {
                    y = ObdeVio.Utility.GetExpressionData('Y', v.ExpressionY, datas2);
                }
                if (!string.IsNullOrWhiteSpace(v.ExpressionZ))
                {
                    z = ObdeVio.Utility.GetExpressionData('Z', v.ExpressionZ, datas2);
                }
                animationData.AnimationPositions.Add(new AnimationPosition(true, v.NodeId, v.Coord, x, y, z));
            }

            return animationData;
        }

        /// <summary>
        /// 获取实际数据
        /// </summary>
        /// <param name="index">当前索引</param>
        /// <returns></returns>
        private List<NodeData> GetNodeData(int index)
        {
            var result = new List<NodeData>();
            NodeData nd;
            // Nothing is produced unless the data block and the key set have the same length.
            if (m_Keys != null && m_ScfcData != null && m_ScfcData.Count == m_PfKeys.Count)
            {
                for (int i = 0; i < m_Keys.Length; i++)
                {
                    var testNo = m_Keys[i];
                    var dir = testNo.Substring(testNo.Length - 2, 2);
                    // The frame number is passed as the time argument, so the displacement follows
                    // the 25-frame cycle in CalData.
                    nd = ParamFile.CreateNodeData(m_ScfcData[i], testNo.Substring(0, testNo.Length - 2), dir, m_PfKeys[testNo], index);
                    // Keys such as "12X+" and "12Y+" become one node with both X and Y set. A
                    // repeated axis for the same node is summed.
                    var t = result.Find(F => F.TestNo == nd.TestNo && F.Coord == nd.Coord);
                    if (t == null)
                    {
                        result.Add(nd);
                    }
                    else
                    {
                        t.X += nd.X;
                        t.Y += nd.Y;
                        t.Z += nd.Z;
                    }
                }
            }

            return result;
        }
    }
}
