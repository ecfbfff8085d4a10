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

    }
}
