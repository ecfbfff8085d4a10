/*
 * Holds a condition's status code, name and directory as plain public members, and runs Perform,
 * defined in another part of this partial class, during construction.
 */
using System.Windows;
using Algorithm;
using Channel;


namespace Project
{
	public partial class Conditioning
	{
		public Conditioning()
		{       
			// Perform runs inside the constructor, before a caller can set SectionType or
			// ConditiionName through the properties.
			Perform();
		}
		//类型
		protected int m_nType;

        /*! 类型(见下表)
         * 0 最初始状态
         * 1 类型正常
         * 2 条件文件设置有问题
         * 3 硬件设备问题
         * 4 MCX024设备问题
         * 5 CAN卡设备问题
         * 6 编码器卡设备问题
         * 7 条件计算还没完成
         * 8 前面条件初始化没完成
         * 9 保密狗不正确
         * 10 保密狗超出权限的通道数
         * 11 保密狗项目权限不够
         * 12 当前正在采集中,针对条件变化的通道进行提示
         * 13 etcanst5043设备问题
         * 14 etcanst5043需要升级固件
         */
		public int SectionType
		{
			get
			{
				return m_nType;
			}
			// No range check is made, so any int is stored, including values outside the 0 to 14
			// codes listed above.
			set
			{
				m_nType = value;
			}
		}
		//条件名称
		protected string m_strConditionName;

		public string ConditiionName
		{
			get
			{
				return m_strConditionName;
			}
			set
			{
				m_strConditionName = value;
			}
		}

		public string m_strConditionDir;

        /*! 初始化条件 */
		private bool OpenCondition(string strCondtionPath)
		{          
			return false;
		}

		private bool SaveCondition()
		{
			return true;
		}
    }
}
