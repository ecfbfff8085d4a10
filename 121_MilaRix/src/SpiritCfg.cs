/*
 * One exciter's entry in an excitation project: project index, exciter index, node id and force
 * ratio, with IsMain starting false until SpiritModuleMgr marks the main exciter.
 */
using PelviFen;

namespace MilaRix
{
    /// <summary>
    /// 包含GPD和Pure的公用类
    /// </summary>
    public class SpiritCfg
    {
        public SpiritCfg(int proIndex, int spiritIndex, int nodeId, float ratio)
        {
            this.ProjectIndex = proIndex;
            this.SpiritIndex = spiritIndex;
            this.MeaNodeID = nodeId;
            this.Ratio = ratio;
            this.IsMain = false;
        }

        public bool IsMain { get; set; }

        public int ProjectIndex { get; set; }

        public int SpiritIndex { get; set; }

        public int MeaNodeID { get; set; }

        public float Ratio { get; set; }

        /// <summary>
        /// Every member is a bool, int or float, so this shallow copy is fully independent;
        /// TuneInfo.SetSpiritCfg relies on that.
        /// </summary>
        public SpiritCfg Clone()
        {
            return (SpiritCfg)this.MemberwiseClone();
        }
    }
}
