/*
 * Builds the full paths of the program's configuration files and helper executables, plus the
 * user's desktop and documents folders. The static constructor fills every field from
 * Utility.CfgDir, Utility.ImportsDir or Utility.BaseDir, so those directories must be set before
 * any ValteRio member is first read. The sensor and material files sit in a subfolder named by
 * MultiLanguage.LanguageType. They follow the language in effect at that moment, and the readonly
 * fields keep that path even if the language changes later.
 */
using System;
using System.IO;


namespace ObdeVio
{
    public struct ValteRio
    {
        #region RevitPath
        //用户桌面  
        public static string Desktop;
        //台式机上的目录是客户端上显示在用户桌面上的文件和文件夹  
        public static string DesktopDirectory;
        //"我的文档" 文件夹  
        public static string MyDocuments;

        #endregion

        #region ValteRio

        //菜单配置文件 Menu.xml文件目录  
        public static readonly string MenuFilePath;
        //布局文件 LayOut_xx.xml文件目录  
        public static readonly string LayoutFilePath;
        //测量界面布局          
        public static readonly string LayoutFilePath_Measure;
        //参数配置文件   
        public static readonly string ParamProperty;
        //数学方法配置文件       
        public static readonly string MathMethodProperty;
        //传感器配置文件  
        public static readonly string SensorFilePath;
        //灰度资料软件系统参数文件  
        public static readonly string HardWareCfgPath;
        //材料配置文件 
        public static readonly string MaterialFilePath;
        //通道配置，（用于优化通道显示）module\data\config
        public static readonly string CustomChnFilePath;
        //自定义硬件配置文件         
        public static readonly string HardwareFilePath;
        //遥控器文件
        public static readonly string XiaWeiJiAppFilePath;
        //任务管理文件
        public static readonly string TaskAppFilePath;

        #endregion

        /// <summary>
        /// Runs once, before the first use of any static member. If a directory value is null,
        /// Path.Combine throws, and every later access to ValteRio then fails with
        /// TypeInitializationException.
        /// </summary>
        static ValteRio()
        {
            Desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            DesktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

            MathMethodProperty = Path.Combine(Utility.CfgDir, "math_Property.xml");
            ParamProperty = Path.Combine(Utility.CfgDir, "Param_Proprety.xml");

            // SpecialFolder.Personal is the same enum value as SpecialFolder.MyDocuments.
            MyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            #region 本地提供的目录

            SensorFilePath = Path.Combine(Utility.CfgDir, MultiLanguage.LanguageType, "Sensor.xml");
            HardWareCfgPath = Path.Combine(Utility.CfgDir, "HardWareCfg.ini");
            MaterialFilePath = Path.Combine(Utility.CfgDir, MultiLanguage.LanguageType, "Material.xml");

            #endregion

            #region 自定义录制文件 
            CustomChnFilePath = Path.Combine(Utility.CfgDir, "CustomChn.xml");
            #region 自定义硬件配置文件                      
            // This path is built from ImportsDir, not CfgDir like the other configuration files.
            HardwareFilePath = Path.Combine(Utility.ImportsDir, "hardware.xml");
            #endregion

            #endregion
            
            #region 菜单配置
            MenuFilePath = Path.Combine(Utility.CfgDir, "menu.xml");

            //测量功能下的布局
            LayoutFilePath_Measure = Path.Combine(Utility.CfgDir, "LayOut_Measure.xml");
            LayoutFilePath = Path.Combine(Utility.CfgDir, "LayOut.xml");
            #endregion
            #region 软件文件

            // Both executables are expected beside the program in BaseDir, and nothing here checks
            // that they exist.
            XiaWeiJiAppFilePath = Path.Combine(Utility.BaseDir, "5927DownSoftManage.exe");
            TaskAppFilePath = Path.Combine(Utility.BaseDir, "DHTaskManage.exe");
            #endregion
        }

    }
}
