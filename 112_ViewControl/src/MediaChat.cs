namespace ViewControl
{
    internal partial class MediaChat
    {
        /// <summary>
        /// 初始化AVI文件读取库(Video for Windows)，AviReader打开文件前需要
        /// </summary>
        private void init_driver()
        {
            DHMedia.AviFil32.AVIFileInit();
        }
    }
}
