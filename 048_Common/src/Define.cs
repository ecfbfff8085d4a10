/*
 * Defines EventArgs subclasses that carry two boolean flags, an XmlNode or an XmlElement to event
 * handlers, plus a plain holder pairing a measure XmlElement with a layout ID and load and save
 * flags. All state sits in public fields or in properties over private fields, with no validation,
 * so any caller can read or overwrite it.
 */
using System;


namespace Common
{
    /// <summary>
    /// 新工步结束事件
    /// </summary>
    public class PrePareEventArgs : EventArgs
    {
        /// <summary>
        /// Both flags are public fields copied from the constructor arguments, so a handler can
        /// read or change them after the event is raised.
        /// </summary>
        public bool m_bContinueSample;
        public bool m_bStoreSample;

        public PrePareEventArgs(bool bContinueSample, bool bStoreSample)
        {
            m_bContinueSample = bContinueSample;
            m_bStoreSample = bStoreSample;
        }
    }

    /// <summary>
    /// 参数事件
    /// </summary>
    public class ParamEvent : EventArgs
    {
        public System.Xml.XmlNode m_node;

        public ParamEvent(System.Xml.XmlNode node)
        {
            m_node = node;
        }
    }

    /// <summary>
    /// 参数保存事件
    /// </summary>
    public class ParamSaveEvent : EventArgs
    {
        /// <summary>
        /// Typed as XmlElement, unlike ParamEvent's XmlNode, so handlers can set attributes without
        /// a cast.
        /// </summary>
        public System.Xml.XmlElement m_node;

        public ParamSaveEvent(System.Xml.XmlElement node)
        {
            m_node = node;
        }
    }


    public class MeasureLayoutForAnalysisLayout
    {
        private bool m_IsLoad;
        private System.Xml.XmlElement m_MeasureNode;
        private bool m_IsNeedSaveMeasureLayout;
        private string m_LayoutID;

        public bool IsLoad
        {
            get
            {
                return m_IsLoad;
            }
            set
            {
                m_IsLoad = value;
            }
        }

        public System.Xml.XmlElement MeasureNode
        {
            get
            {
                return m_MeasureNode;
            }
            set
            {
                m_MeasureNode = value;
            }
        }

        public bool IsNeedSaveMeasureLayout
        {
            get
            {
                return m_IsNeedSaveMeasureLayout;
            }
            set
            {
                m_IsNeedSaveMeasureLayout = value;
            }
        }

        public string LayoutID
        {
            get
            {
                return m_LayoutID;
            }
            set
            {
                m_LayoutID = value;
            }
        }

        /// <summary>
        /// Both flags start false; MeasureNode and LayoutID stay null until assigned.
        /// </summary>
        public MeasureLayoutForAnalysisLayout()
        {
            IsLoad = false;
            IsNeedSaveMeasureLayout = false;
        }
    }
}
