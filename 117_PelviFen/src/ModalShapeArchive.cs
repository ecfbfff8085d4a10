using System;
using System.IO;
using System.Xml.Serialization;
using ObdeVio;

namespace PelviFen
{
    /// <summary>
    /// 振型文件(.dhmp)的读写：ModalShape 以XML保存在其Path处
    /// </summary>
    public static class ModalShapeArchive
    {
        public static bool Write(ModalShape shape)
        {
            try
            {
                using (FileStream fs = new FileStream(shape.Path, FileMode.Create, FileAccess.Write))
                {
                    new XmlSerializer(typeof(ModalShape)).Serialize(fs, shape);
                }
                return true;
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 读取失败返回null；Path取文件所在位置
        /// </summary>
        public static ModalShape Read(string path)
        {
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    ModalShape shape = new XmlSerializer(typeof(ModalShape)).Deserialize(fs) as ModalShape;
                    if (shape != null)
                        shape.Path = path;
                    return shape;
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace);
                return null;
            }
        }
    }
}
