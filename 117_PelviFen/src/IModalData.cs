using System.Collections.Generic;
using Algorithm;


namespace PelviFen
{
    /// <summary>
    /// Each ForceType keeps its own current selection, so calls for one type do not affect the
    /// other.
    /// </summary>
    public interface IModalData
    {
        string GetCurSelModalDataName(ForceType type);
        ModalData ChangeCurSelModalDataName(ForceType type, string selName);
        ModalData GetCurSelModalData(ForceType type);

        //获取所有的数据
        List<string> GetAllModalData(ForceType type);

        /// <summary>
        /// 删除当前模型
        /// </summary>
        void DelCurSelModalData(ForceType type);

        /// <summary>
        /// 创建一个默认模态模型，在NEW的操作中使用
        /// </summary>
        ModalData CreateDefaultModalData(ForceType type);

        /// <summary>
        /// 打开ModalData,在Open的操作中使用
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        bool OpenModalData(string path, out ModalData data);
        /// <summary>
        /// 保存当前模态模型的
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool SaveToCurSelModalData(ForceType type, string path);

        /// <summary>
        /// 保存OpenModalData(string path)之后的，注意现在没有对应的保存函数
        /// </summary>
        /// <returns></returns>
        ModalData SaveCurSelModalData( ForceType type);
        /// <summary>
        /// Saves the current selection under the given name.
        /// </summary>
        ModalData SaveCurSelModalData(ForceType type, string name);
     
        /// <summary>
        /// 恢复数据
        /// </summary>
        /// <param name="type"></param>
        ModalData RevertCurSelModalData( ForceType type);

        /// <summary>
        /// Renames the current selection of the given type.
        /// </summary>
        void RenameCurSelModalData(ForceType type, string name);

    }
}
