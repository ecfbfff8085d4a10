/*
 * Builds a stock-wave analysis group. CreateDHAlgorithm creates and registers a StockAlgorithm
 * configured from stockParam, then a MovingAlgorithm, and returns only the moving one. The
 * parameters are kept in a child element named StockWaveGroup. SaveGroup writes that element and
 * LoadGroup reads it back before the base group data.
 */
using System;

using System.Xml;
namespace Algorithm
{
    public class StockWaveGroup : Group
    {
        /// <summary>
        /// This class never creates the field. LoadGroup, SaveGroup and CreateStockAlgorithm use
        /// whatever object has been assigned to it.
        /// </summary>
        public StockWaveParam stockParam;

        /// <summary>
        /// typeIndex is ignored. Each call adds both algorithms to the group, the stock one first.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int typeIndex)
        {
            CreateStockAlgorithm();
            return CreateMoveAlgorithm();
        }
        public StockAlgorithm CreateStockAlgorithm()
        {
            StockAlgorithm pStock = new StockAlgorithm();
            pStock.SetParam(stockParam);

            InitialAlgorithm(pStock);
            AddAlgorithm(pStock);

            return pStock;
        }

        public MovingAlgorithm CreateMoveAlgorithm()
        {
            MovingAlgorithm pMove = new MovingAlgorithm();

            InitialAlgorithm(pMove);
            AddAlgorithm(pMove);
            return pMove;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, Boolean bNew, Boolean bOnLine)
        {
            // If the child element is missing, stockParam keeps its current values.
            XmlNode stockNode = node.SelectSingleNode("StockWaveGroup");
            if (stockNode != null)
            {
                stockParam.LoadSignalParam(stockNode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            XmlElement stockNode = node.OwnerDocument.CreateElement("StockWaveGroup");
            stockParam.SaveSignalParam(stockNode);
            node.AppendChild(stockNode);
            base.SaveGroup(node);
        }
    }
}
