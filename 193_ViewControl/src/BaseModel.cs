/*
 * Holds the shared state of a signal view model: the signal, a SignalInfo built from it and tagged
 * with a run serial number, decimal-place settings and preview info. The constructor fills these
 * fields, then calls RegisterEvent and the virtual Init hook. SetDigitalCount and SetPreviewInfo
 * store their value and raise m_IsForce, and derived classes implement RefreshTableData.
 * SaveLayOut writes the signal's identity as XML children, and the static LoadLayOut reads it back
 * and resolves the Signal again through an IFindSignal.
 */
using System;
using Algorithm;
using System.Xml;
using System.Runtime.CompilerServices;
using ObdeVio;

namespace ViewControl
{
    abstract class BaseModel
    {
        /// <summary>
        /// Public names for the outer layout element and for one model's element; the four
        /// constants below name the children inside one model element.
        /// </summary>
        public const string XML_BASEMODELS = "BaseModels";
        public const string XML_BASEMODEL = "BaseModel";

        const string XML_SIGNALNAME = "SignalName";
        const string XML_SIGNALTYPE = "SignalType";
        const string XML_SIGNALSERIALNUM = "SignalSerialNum";
        const string XML_RUNSERIALNUM = "RunSerialNum";

        protected ModelType m_ModelType;

        // 信号
        protected Signal m_Signal;
        // 信号信息
        protected SignalInfo m_SignalInfo;
        // 小数位
        protected int m_DigitalCount = 3;
        // X默认小数位
        protected int m_XDigitalCount = 3;
        protected PreviewInfo m_PreviewInfo;

        // 强制刷新
        protected bool m_IsForce;

        public abstract void RefreshTableData();

        /// <summary>
        /// Init runs at the end of this constructor, so an override executes before any derived
        /// constructor body; in ListData, m_XData and m_YData are still null during Init.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseModel(Signal signal, string runSerial, int digitalCount, PreviewInfo previewInfo)
        {
            m_ModelType = ModelType.Non;

            {
                // 信号
                m_Signal = signal;

                // 信号信息
                SignalInfo info = new SignalInfo(signal);

                info.RunSerialNumber = runSerial;

                m_SignalInfo = info;

                m_PreviewInfo = previewInfo;
            }

            // 小数位
            {
                m_DigitalCount = digitalCount;
            }

            // Replaces the default of 3 with the X precision the signal reports.
            m_XDigitalCount = Signal.GetXDigitalCount(signal);

            // 注册事件
            UnRegisterEvent();
            RegisterEvent();

            // 器构建・补充
            Init();
        }

        #region DataPoolEvents

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterEvent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnRegisterEvent()
        {
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Init()
        {
        }

        // 设置小数位
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDigitalCount(int digitalCount)
        {
            // Only stores the value and raises m_IsForce; no table data is rebuilt here.
            m_DigitalCount = digitalCount;

            m_IsForce = true;
        }

        // 设置预览信息
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPreviewInfo(PreviewInfo previewInfo)
        {
            m_PreviewInfo = previewInfo;

            m_IsForce = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SignalInfo GetSignalInfo()
        {
            return m_SignalInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Signal GetSignal()
        {
            return m_Signal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModelType GetModelType()
        {
            return m_ModelType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            UnRegisterEvent();
        }

        #region SaveLoadLayOut

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveLayOut(XmlElement element)
        {
            // The name is written, but LoadLayOut never reads it back; it resolves the signal from
            // type, serial number and run serial number only.
            element.AddChild(XML_SIGNALNAME, m_SignalInfo.Name);
            element.AddChild(XML_SIGNALTYPE, m_SignalInfo.SignalType);

            element.AddChild(XML_SIGNALSERIALNUM, m_SignalInfo.SerialNumber);

            element.AddChild(XML_RUNSERIALNUM, m_SignalInfo.RunSerialNumber);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadLayOut(XmlNode node, IFindSignal findsignal, out Signal signal, out string runSerial)
        {
            // Locals must be initialized before they can be passed by ref to GetValue.
            int type = new Int32();
            string serialNumber = "";
            string rSerialNumber = "";

            node.GetValue(XML_SIGNALTYPE, ref type);
            node.GetValue(XML_SIGNALSERIALNUM, ref serialNumber);
            node.GetValue(XML_RUNSERIALNUM, ref rSerialNumber);

            // runSerial is returned beside the signal, matching the runSerial parameter of the
            // constructor.
            signal = findsignal.FindSignal(rSerialNumber, type, serialNumber);
            runSerial = rSerialNumber;
        }

        #endregion
    }
}
