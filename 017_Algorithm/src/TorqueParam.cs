/*
 * Holds the four numeric torque settings and copies, compares and persists them as XML child
 * values named after the fields.
 */
namespace Algorithm
{
    using ObdeVio;
    using System;
    using System.Xml;

    public class TorqueParam : ICloneable
    {
        public float fltElasticity;
        public float fltInsideDia;
        public float fltOutsideDia;
        public float fltPosion;

        /// <summary>
        /// 参数是否相同
        /// </summary>
        public bool IsSameParam(TorqueParam param)
        {
            // Compares with exact float equality, and a null argument counts as different.
            return param != null
                && fltElasticity == param.fltElasticity
                && fltInsideDia == param.fltInsideDia
                && fltOutsideDia == param.fltOutsideDia
                && fltPosion == param.fltPosion;
        }

        public object Clone()
        {
            TorqueParam param = new TorqueParam();
            param.fltOutsideDia = this.fltOutsideDia;
            param.fltElasticity = this.fltElasticity;
            param.fltPosion = this.fltPosion;
            param.fltInsideDia = this.fltInsideDia;
            return param;
        }

        /// <summary>
        /// Reads into locals that start at 0, then assigns all four fields together after the
        /// reads.
        /// </summary>
        public void LoadParamNode(XmlNode node)
        {
            float outsideDia = 0f;
            float insideDia = 0f;
            float elasticity = 0f;
            float posion = 0f;
            ExtFun.GetValue(node, "fltOutsideDia", ref outsideDia);
            ExtFun.GetValue(node, "fltInsideDia", ref insideDia);
            ExtFun.GetValue(node, "fltElasticity", ref elasticity);
            ExtFun.GetValue(node, "fltPosion", ref posion);
            this.fltOutsideDia = outsideDia;
            this.fltElasticity = elasticity;
            this.fltPosion = posion;
            this.fltInsideDia = insideDia;
            return;
        }

        /// <summary>
        /// Writes the same child names that LoadParamNode reads.
        /// </summary>
        public void SaveParamNode(XmlElement node)
        {
            ExtFun.AddChild(node, "fltOutsideDia", this.fltOutsideDia);
            ExtFun.AddChild(node, "fltInsideDia", this.fltInsideDia);
            ExtFun.AddChild(node, "fltElasticity", this.fltElasticity);
            ExtFun.AddChild(node, "fltPosion", this.fltPosion);
            return;
        }
    }
}
