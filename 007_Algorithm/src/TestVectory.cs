/*
 * Wraps a digital output control from the Automation.BDaq library to drive and read a port of a
 * device chosen by its description, and supplies the analysis class that creates batch value
 * groups. TestVectory selects the device in its constructor and reports through GetIsInitSuccess
 * whether that worked; SetPortVal and ReadFromYHDevice assume it did. AnalysisBatchvalCal builds
 * groups only for group type 0.
 */
using System;
using System.Windows;
using Automation.BDaq;
using ObdeVio;

namespace Algorithm
{
    public class TestVectory
    {
        #region 变量定义
        private InstantDoCtrl instantDoCtrl1;
        #endregion
        public TestVectory(string info)
        {
            Init(info);
        }
        private bool isSuccess;
        public bool GetIsInitSuccess()
        {
            return isSuccess;
        }
        /// <summary>
        /// Succeeds only when a supported device's Description exactly equals the given text; with
        /// no devices or empty text it shows a message box and logs, but when no device matches it
        /// just leaves isSuccess false.
        /// </summary>
        public void Init(string dirverInfo)
        {
            isSuccess = false;
            instantDoCtrl1 = new InstantDoCtrl();

            if (instantDoCtrl1.SupportedDevices.Count <= 0 || string.IsNullOrEmpty(dirverInfo))
            {
                MessageBox.Show("设备初始化失败,请检查后继续!");
                Utility.WriteLog("研华USB-4711A设备初始化失败！", Utility.LogLevel.Error);
                return;
            }

            foreach (DeviceTreeNode device in instantDoCtrl1.SupportedDevices)
            {
                if (dirverInfo.Equals(device.Description))
                {
                    StaticDOForm(dirverInfo);
                    isSuccess = true;
                    break;
                }
            }
        }
        public void StaticDOForm(int deviceNumber)
        {
            instantDoCtrl1.SelectedDevice = new DeviceInformation(deviceNumber);
        }
        public void StaticDOForm(string deviceDis)
        {
            instantDoCtrl1.SelectedDevice = new DeviceInformation(deviceDis);
        }

        /// <summary>
        /// A stat of 0 writes 0 to port 0 whatever PortNum is; a stat of 1 with PortNum 0 to 7
        /// writes a byte with only that bit set, e.g. PortNum 3 writes 8, which clears the other
        /// seven bits. Any other input returns false without writing.
        /// </summary>
        public bool SetPortVal(int PortNum, int stat)
        {
            bool bIsSuccess = false;
            if (stat == 0)
            {
                bIsSuccess = BioFailed(instantDoCtrl1.Write(0, 0));
                return bIsSuccess;
            }
            else if (stat == 1 && PortNum < 8 && PortNum >= 0)
            {
                int strVal = (int)Math.Pow(2, PortNum);
                bIsSuccess = BioFailed(instantDoCtrl1.Write(0, (byte)strVal));
            }
            return bIsSuccess;
        }
        public bool ReadFromYHDevice(int port, out float fdata)
        {
            bool bIsSuccess = false;
            byte data;
            bIsSuccess = BioFailed(instantDoCtrl1.Read(port, out data));
            fdata = data;
            return bIsSuccess;
        }
        /// <summary>
        /// Returns false for codes from ErrorHandleNotValid up to but not including Success and
        /// true otherwise, so callers read true as success.
        /// </summary>
        private static bool BioFailed(ErrorCode err)
        {
            if (err < ErrorCode.Success && err >= ErrorCode.ErrorHandleNotValid)
            {
                return false;
            }
            return true;
        }
    }

    public class AnalysisBatchvalCal : Analysis
    {
        #region 构造函数
        public AnalysisBatchvalCal()
        {
            m_AnalysisMethodType = "A8D46CB1-424F-454A-B01A-3EE34A6ABAE2";
        }
        #endregion

        #region 重载的方法
        public override string GetFileName()
        {
            return "AnalysisBatchvalCal";
        }
        /// <summary>
        /// Group type 0 is the only one handled; any other type returns null.
        /// </summary>
        public override Group CreateGroup(int groupType)
        {
            Group group = null;
            switch (groupType)
            {
                case 0:
                    group = CreateNewGroup<BatchvalCalGroup>();
                    break;
            }
            return group;
        }
        #endregion

        #region 创建组和通道
        /// <summary>
        /// T needs a public parameterless constructor for Activator; the group is passed to
        /// InitGroup before AddGroup registers it.
        /// </summary>
        public T CreateNewGroup<T>() where T : Group
        {
            T group = Activator.CreateInstance<T>();
            InitGroup(group);
            AddGroup(group);
            return group;
        }

        #endregion
    }
}
