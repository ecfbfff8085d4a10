/*
 * Its static constructor computes, once, the folder for stored parameters as "ValrolorParam" under
 * ObdeVio.Utility.ParamDir, and creates that folder if it is missing before any caller reads the
 * field.
 */
namespace MilaRix
{
    class ValrolorGlobal
    {
        const string ValrolorParamSaveRootFolderName = "ValrolorParam";
        /// <summary>
        /// 通用Moog参数存放的根文件夹
        /// </summary>
        public readonly static string ValrolorParamSaveRootFolder;

        static ValrolorGlobal()
        {
            ValrolorParamSaveRootFolder = System.IO.Path.Combine(ObdeVio.Utility.ParamDir, ValrolorParamSaveRootFolderName);
            if (!System.IO.Directory.Exists(ValrolorParamSaveRootFolder))
            {
                System.IO.Directory.CreateDirectory(ValrolorParamSaveRootFolder);
            }
        }
    }
}
