/*
 * Adds a StockWaveParam to the base SignalAttri. Loading and saving pass the same XML node to the
 * parameter first and then to the base class. Cloning gives the copy its own parameter object.
 */
using System.Xml;

namespace Algorithm
{
    public class StockWaveAttri : SignalAttri
    {
        public StockWaveParam stockWaveParam;

        public StockWaveAttri()
        {
            stockWaveParam = new StockWaveParam();
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            // A null node leaves both the parameter and the base attributes unchanged. Nothing is
            // read.
            if (node == null) return;
            if (stockWaveParam != null)
                stockWaveParam.LoadSignalParam(node);
            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            // A null node writes nothing, neither the parameter nor the base attributes.
            if (node == null)
                return;
            if (stockWaveParam != null)
                stockWaveParam.SaveSignalParam(node);
            base.SaveSignalAttri(node);
        }

        public override SignalAttri Clone()
        {
            // MemberwiseClone is shallow, so stockWaveParam is copied separately to give the
            // clone its own parameter object.
            StockWaveAttri copy = (StockWaveAttri)this.MemberwiseClone();
            if (stockWaveParam != null)
                copy.stockWaveParam = stockWaveParam.Clone();
            return copy;
        }
    }
}
