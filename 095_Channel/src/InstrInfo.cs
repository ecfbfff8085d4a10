using System.Collections.Generic;


namespace Channel
{
    class InstrInfo
    {
        public string m_strDefaultName;
        public bool m_bRebackdata;//是否重传数据： 7740 ，5188 需重传数据
        public int m_MaxCasePerIP;   //7650 =50 5360 =500 // 5153  =1
        public bool m_bControlInstr;  //7740 为前端机时为True
        public bool m_bBridgeFeedBack; //网线是否连接反馈 Tcp 连接模式 //桥接方式： True : 桥接方式 fALSE 点对点方式
        public bool m_bMove; // 7740 编址时可以移动
        public bool m_bEditMacID;
        public bool m_bShowExtTrigKeepTime; //外触发相关属性和功能 True :支持外触发相关功能 FAlSE: 只支持外触发
      
        public bool m_bUseIniVltRange;//是否是是初始化板卡电压值 = TRUE//5332 保存设置时不需要初始化电压
        public string m_strImageName;
        /// <summary>
        /// These dictionaries are never created here and stay null until assigned elsewhere.
        /// </summary>
        public Dictionary<int, string> m_DicName;
        public Dictionary<int, bool> m_DicMove;
        public Dictionary<int, bool> m_DicEditID;
        public Dictionary<int, bool> m_DicBackData;

        public InstrInfo()
        {
            m_bBridgeFeedBack = true;
            // Defaults to one case per IP and bridge feedback on; every other flag starts false.
            m_MaxCasePerIP = 1;
        }

    }
}
