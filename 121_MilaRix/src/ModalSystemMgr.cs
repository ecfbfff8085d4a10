using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ObdeVio;
using PelviFen;

namespace MilaRix
{
    /// <summary>
    /// Process-wide holder of the modal managers and of the single DrataZo native wrapper used
    /// through Instance.
    /// </summary>
    public class ModalSystemMgr
    {
        private static ModalSystemMgr _Instance;

        private SpiritModuleMgr m_SpiritModuleMgr;
        private PurityChannelMgr m_TuneChannelMgr;
        private IdentifyModuleCfg m_IdentifyModuleCfg;
        private TuneModuleCfgMgr m_TuneModuleCfgMgr;
        private DrataZo m_DrataZo;

        public static ModalSystemMgr Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ModalSystemMgr();
                }
                return _Instance;
            }
        }

        public SpiritModuleMgr SpiritModuleMgr
        {
            get
            {
                return m_SpiritModuleMgr;
            }
        }

        public PurityChannelMgr PurityChannelMgr
        {
            get
            {
                return m_TuneChannelMgr;
            }
        }

        public IdentifyModuleCfg IdentifyModuleCfg
        {
            get
            {
                return m_IdentifyModuleCfg;
            }
        }

        public TuneModuleCfgMgr TuneModuleCfgMgr
        {
            get
            {
                return m_TuneModuleCfgMgr;
            }
        }

        public DrataZo DrataZo
        {
            get
            {
                return m_DrataZo;
            }
        }
        /// <summary>
        /// The constructor is public, so instances other than Instance can exist, and each
        /// allocates its own native handle.
        /// </summary>
        public ModalSystemMgr()
        {
            m_SpiritModuleMgr = new SpiritModuleMgr();
            m_TuneChannelMgr = new PurityChannelMgr();
            m_TuneModuleCfgMgr = new TuneModuleCfgMgr();
            m_IdentifyModuleCfg = new IdentifyModuleCfg();
            m_DrataZo = new DrataZo();

        }

        /// <summary>
        /// Only DrataZo holds a native resource. The other managers keep managed data only.
        /// </summary>
        public void Dispose()
        {
            m_DrataZo.Dispose();
        }

        public void SaveLayOut()
        {
        }

        /// <summary>
        /// 激振设置: the excitation set-up the tuning sweep reads, made from a saved modal shape, the position of
        /// its main mode and the number of exciters. The native handle is initialised on the shape's modes (each
        /// complex shape taken in the phase of its largest point, the measure nodes ascending), and its best
        /// exciter plan becomes the one excitation project, the largest force the main one. False, the set-up
        /// unchanged, when the handle refuses the modes or the number of exciters.
        /// </summary>
        public bool SetSpiritModule(ModalShape shape, int mainModel, int exciterNum)
        {
            List<ModalSingleShape> modes = shape.ModalSingleShapes;
            List<int> nodes = modes[0].MeaShapes.Select(s => s.MeaNodeID).OrderBy(n => n).ToList();
            float[] shapes = new float[modes.Count * nodes.Count];
            for (int m = 0; m < modes.Count; m++)
            {
                var top = modes[m].MeaShapes.OrderByDescending(s => s.Shape.re * s.Shape.re + s.Shape.im * s.Shape.im).First().Shape;
                for (int r = 0; r < nodes.Count; r++)
                {
                    var v = modes[m].MeaShapes.Find(s => s.MeaNodeID == nodes[r]).Shape;
                    shapes[m * nodes.Count + r] = (float)((v.re * top.re + v.im * top.im) / Math.Sqrt(top.re * top.re + top.im * top.im));
                }
            }
            float[] freq = modes.Select(s => (float)s.Frequency).ToArray();
            if (!m_DrataZo.Init(exciterNum, nodes.Count, modes.Count, mainModel, shapes, freq, modes.Select(s => (float)s.DampingRatio).ToArray()))
            {
                return false;
            }
            int[] arrangement = new int[exciterNum];
            float[] ratio = new float[exciterNum], purity = new float[1];
            m_DrataZo.GetExciterPlan(1, exciterNum, arrangement, ratio, purity);
            SpiritProject project = new SpiritProject();
            project.SetPurity(purity[0]);
            for (int e = 0; e < exciterNum; e++)
            {
                project.SpiritCfgItems.Add(new SpiritCfg(project.GetProjectIndex(), e, nodes[arrangement[e]], ratio[e]));
            }
            m_SpiritModuleMgr.SetModalShape(shape);
            m_SpiritModuleMgr.SetAllMeaNode(nodes);
            m_SpiritModuleMgr.SetMainModel(mainModel);
            m_SpiritModuleMgr.SetMainFreq(freq[mainModel]);
            m_SpiritModuleMgr.SetExciterNum(exciterNum);
            m_SpiritModuleMgr.SetResponseNum(nodes.Count);
            m_SpiritModuleMgr.SetSpiritProject(new List<SpiritProject> { project });
            m_SpiritModuleMgr.SetSpiritCfgIdx(Array.IndexOf(ratio, ratio.OrderByDescending(v => Math.Abs(v)).First()));
            return true;
        }

    }
}
