/*
 * Holds a wave type and four float settings. It reads them from a "StockWaveParam" child of a
 * given XML node, writes them as a new child of one, and copies them. Load and save use the same
 * child names, so a saved element can be read back.
 */
using System;
using System.Xml;

namespace Algorithm
{
    public class StockWaveParam
    {
        public StockWaveType StockWaveType;
        public float UpOffset;
        public float DownOffset;
        public float Acceleration;
        public float PluaseWidth;

        public void LoadSignalParam(XmlNode node)
        {
            if (node == null) return;

            var element = node.SelectSingleNode("StockWaveParam");
            if (true)
            {
                string value = string.Empty;
                ObdeVio.ExtFun.GetValue(element, "StockWaveType", ref value);
                // Text that is not a defined name of the enum falls back to HalfSinPluse and is
                // never passed to ToEnum.
                if (!Enum.IsDefined(this.StockWaveType.GetType(), value))
                {
                    this.StockWaveType = StockWaveType.HalfSinPluse;
                }
                else
                {
                    this.StockWaveType = ObdeVio.ExtFun.ToEnum<StockWaveType>(value);
                }

                ObdeVio.ExtFun.GetValue(element, "UpOffset", ref this.UpOffset);
                ObdeVio.ExtFun.GetValue(element, "DownOffset", ref this.DownOffset);
                ObdeVio.ExtFun.GetValue(element, "Acceleration", ref this.Acceleration);
                ObdeVio.ExtFun.GetValue(element, "PluaseWidth", ref this.PluaseWidth);

            }
        }
        public void SaveSignalParam(XmlElement node)
        {
            if (node == null) return;
            // The element is created by the node's own document so that it can be appended to that
            // node.
            var element = node.OwnerDocument.CreateElement("StockWaveParam");
            node.AppendChild(element);
            if (true)
            {
                ObdeVio.ExtFun.AddChild(element, "StockWaveType", this.StockWaveType);
                ObdeVio.ExtFun.AddChild(element, "UpOffset", this.UpOffset);
                ObdeVio.ExtFun.AddChild(element, "DownOffset", this.DownOffset);
                ObdeVio.ExtFun.AddChild(element, "Acceleration", this.Acceleration);
                ObdeVio.ExtFun.AddChild(element, "PluaseWidth", this.PluaseWidth);
            }

        }
        public StockWaveParam Clone()
        {
            // A memberwise copy is independent here because all fields are an enum or floats.
            return (StockWaveParam)this.MemberwiseClone();
        }
}
}
