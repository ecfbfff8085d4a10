/*
 * Declares two abstract bases that add nothing to XmlParameter; derived settings classes, such as
 * the filter template parameters, override its XML node reading and writing.
 */
using DH.Xml;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 标定模块扩展参数配置抽象类，继承自XmlParameter

    /// 用于标定配置文件DecmarcateTemplateConfig.xml的读写  
    /// </summary>
    abstract public class ExtendTemplateParameter : XmlParameter
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ExtendTemplateParameter()
        { 
        }
    }

    /// <summary>
    /// 通道参数抽象类
    /// </summary>
    abstract public class ADemarcateDeviceParameter : XmlParameter
    { 
        public ADemarcateDeviceParameter()
        {   
        }
    } 
}
