/*
 * Produces the animation frame for a single controller from one modal shape. GetData walks a frame
 * counter from 0 to 24 and then wraps it back to 0. Each frame turns the measured shapes into
 * per-node displacements and adds them as positions. It then works out a position for each
 * interpolation expression from those displacements. Reset puts the counter back to frame 0.
 */
using ObdeVio;
using PelviFen;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Presentation;
using System;
using System.Collections.Generic;

namespace MilaRix
{
    public class ShapeDataHandler
    {
        /// <summary>
        /// Frames 0 to 24 give 25 steps, which matches the divisor of 25 in ShapeHelper's cosine.
        /// </summary>
        const int MaxIndex = 24;

        Mesh3DControllerObserver m_Controller;
        int m_DataIndex = 0;
        List<InterpolationPoint> m_Interpolations;
        ModalSingleShape m_ModalSingleShape;
        ModalShape m_FileInfo;

        public ShapeDataHandler(ModalSingleShape p, ModalShape fileInfo, Mesh3DControllerObserver controller)
        {
            if (p == null) { throw new ArgumentNullException("ModalSingleShape can not be null!"); }
            if (controller == null) { throw new ArgumentNullException("controller can not be null!"); }
            if (fileInfo == null) { throw new ArgumentNullException("fileInfo can not be null!"); }
            m_ModalSingleShape = p;
            m_Controller = controller;
            m_FileInfo = fileInfo;
            // The expressions are fetched once here, so a later change on the controller is not
            // seen by this handler.
            m_Interpolations = controller.GetInterpolationExpressions(true);
        }

        /// <summary>
        /// Returns the current frame and then advances the counter: the calls after frame 24 return
        /// 24, then 0.
        /// </summary>
        public AnimationData GetData()
        {
            var d = GetData(m_DataIndex);
            m_DataIndex++;
            if (m_DataIndex > MaxIndex) { m_DataIndex = 0; }
            return d;
        }

        public void Reset()
        {
            m_DataIndex = 0;
        }

        /// <summary>
        /// Measured nodes go in first, flagged false. Interpolated nodes follow, flagged true, and
        /// their values come from exprePars, which holds the measured node number and X, Y, Z.
        /// </summary>
        private AnimationData GetData(int index)
        {
            double xValue = 0.0;
            double yValue = 0.0;
            double zValue = 0.0;
            var d = new AnimationData();
            var nodeData = GetNodeData(index);
            var exprePars = new List<Tuple<int, double, double, double>>();
            foreach (var nd in nodeData)
            {
                d.AnimationPositions.Add(new AnimationPosition(false, nd.TestNo.ToString(), nd.Coord, nd.X, nd.Y, nd.Z));
                exprePars.Add(new Tuple<int, double, double, double>(nd.TestNo, nd.X, nd.Y, nd.Z));
            }
            foreach (var ip in m_Interpolations)
            {
                // The values are reset for each expression, so an axis with a blank expression
                // stays 0 and does not carry over the previous node's value.
                xValue = yValue = zValue = 0.0;
                if (!string.IsNullOrWhiteSpace(ip.ExpressionX))
                {
                    xValue = Utility.GetExpressionData('X', ip.ExpressionX, exprePars);
                }
                if (!string.IsNullOrWhiteSpace(ip.ExpressionY))
                {
                    yValue = Utility.GetExpressionData('Y', ip.ExpressionY, exprePars);
                }
                if (!string.IsNullOrWhiteSpace(ip.ExpressionZ))
                {
                    zValue = Utility.GetExpressionData('Z', ip.ExpressionZ, exprePars);
                }
                d.AnimationPositions.Add(new AnimationPosition(true, ip.NodeId, ip.Coord, xValue, yValue, zValue));
            }
            return d;
        }

        /// <summary>
        /// Shapes with the same node number and coordinate system are merged by adding their
        /// components. For example, node 5 measured once on X as 0.2 and once on Y as -0.1 becomes
        /// a single entry with X=0.2, Y=-0.1, Z=0.
        /// </summary>
        private List<NodeData> GetNodeData(int index)
        {
            List<NodeData> listFunc = new List<NodeData>();
            if (m_ModalSingleShape != null && m_ModalSingleShape.MeaShapes != null)
            {
                for (int i = 0; i < m_ModalSingleShape.MeaShapes.Count; i++)
                {
                    NodeData nd = ShapeHelper.CreateNodeData(m_ModalSingleShape.MeaShapes[i], index);
                    NodeData r = listFunc.Find(F => F.TestNo == nd.TestNo && F.Coord == nd.Coord);
                    if (r == null)
                    {
                        listFunc.Add(nd);
                    }
                    else
                    {
                        r.X += nd.X;
                        r.Y += nd.Y;
                        r.Z += nd.Z;
                    }
                }
            }
            return listFunc;
        }
    }
}
