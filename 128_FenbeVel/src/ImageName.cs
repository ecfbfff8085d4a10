namespace FenbeVel
{
    /// <summary>
    /// 界面图片名称，由 ImageNameDefine.GetImageName 映射为文件名
    /// </summary>
    public enum ImageName
    {
        Startup,
        BigLogo,
        Logo,
        ProjectFile,
        TestFile,
        DHParamFile,
        ExcelFile,
    }
}
