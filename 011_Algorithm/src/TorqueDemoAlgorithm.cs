/*
 * Turns one source signal into a derived torque signal in "Nm" and, when storage is on, writes it
 * to a ".torque" file. LinkSourceSignal or CreateSignal builds the destination signal and stamps
 * the current m_TorqueParam into its attribute and header. PrepareAlgModule pushes those
 * parameters into m_Torque. On each data update, processed source blocks pass through m_Torque
 * into the signal buffer, then to file via the save-data algorithm's m_DataOperator, then through
 * jump-data handling. Changing a parameter resets all files, and the file starts with a header
 * block that is written on create and stop and read back on open.
 */
using System;

using System.Collections.Generic;


using System.Runtime.InteropServices;

using System.Xml;

namespace Algorithm

{
    /// <summary>

    /// 扭转算法

    /// </summary>

    public class TorqueDemoAlgorithm : DHAlgorithm

    {

        /// <summary>
        /// Single parameter set: cloned into each destination signal's attribute, copied into its
        /// header, and fed to m_Torque by PrepareAlgModule.
        /// </summary>
        public TorqueDemoParam m_TorqueParam;

        /// <summary>
        /// Calculation object that is configured in PrepareAlgModule and applied to each data block
        /// in UpdateDataSource.
        /// </summary>
        Torque m_Torque;



        public TorqueDemoAlgorithm()

            : base()

        {

            // Reserves a 4 * 1024 = 4096 byte head region; SaveFileHeader writes FileHeadInfo and
            // the signal header into it, starting at offset 0.
            this.m_DataOperator.SetFileHeadSize(4 * 1024);



            // Declares signal type 1003, the same value CreateSignal switches on.
            this.m_ExistSignalTypes.Add(1003);

            this.m_Torque = new Torque();





            this.m_FileSuffix = ".torque";



            m_AlgorithmType = DemoMathDefine.TORQUE_ALGORITHM;



            // A fresh GUID gives each new instance its own file name; LoadDHAlgorithm and Clone
            // overwrite it with the saved or source name.
            this.m_FileName = Guid.NewGuid().ToString();



            this.m_TorqueParam = new TorqueDemoParam();

        }



        /// <summary>

        /// 关联源信号

        /// </summary>

        /// <param name="sourceSignal">源信号</param>

        public List<Signal> LinkSourceSignal(Signal sourceSignal)

        {

            // A null source returns null before any existing state is torn down.
            if (sourceSignal == null)

                return null;



            // Order matters: old links are dropped, then the source is attached and the
            // destination created, and only then PrepareAlgModule pushes the parameters into
            // m_Torque.
            this.DelAlgorithm();

            this.AddSourceSignal(sourceSignal);



            this.CreateTorgueSignal(sourceSignal);



            this.PrepareAlgModule(false,true);



            // A file is created only offline; CreateOrOpenFile would also return at once when
            // online.
            if (!this.m_IsOnLineStatus)

            {

                this.SetAlgSignalStatus(AlgorithmSignalWorkStatus.SignalNeedSave);

                this.CreateOrOpenFile(m_AlgDir, true);

            }



            return this.m_DesSignals;

        }



        /// <summary>

        /// 创建扭转算法的目标信号

        /// </summary>

        /// <param name="signalSource"></param>

        public Signal CreateTorgueSignal(Signal signalSource)

        {

            // When called from CreateSignal with null, the signal keeps its default name and is
            // not initialised from a source.
            TorqueDemoSignal distortion = new TorqueDemoSignal();



            if (signalSource != null)

            {

                // For a source named "Ch1" the result is named "Ch1_Torque".
                string strName = signalSource.GetName() + "_Torque";

                distortion.ChangeSignalName(strName);



                distortion.InitSignal(signalSource);

            }



            distortion.SetUnit("Nm");



            // The attribute and header get a snapshot of m_TorqueParam as it is at this moment, so
            // set parameters before creating the signal.
            this.InitAttriAndHeader(distortion);

            this.InitSignal(distortion);

            this.AddDesSignal(distortion);



            return distortion;

        }



        public override Signal CreateSignal(int type)

        {

            Signal signal = null;

            switch (type)

            {

                // Only type 1003 is built; every other type returns null.
                case 1003:

                    {

                        signal = this.CreateTorgueSignal(null);



                        break;

                    }

                default:

                    {

                        break;

                    }

            }



            return signal;

        }



        /// <summary>

        /// 初始化信号属性以及信号的文件头信息

        /// </summary>

        /// <param name="signal">信号</param>

        protected override void InitAttriAndHeader(Signal signal)

        {

            // The base runs first; non-torque signals or missing attribute or header end the
            // method silently.
            base.InitAttriAndHeader(signal);



            if (signal == null)

                return;



            TorqueDemoSignal torque = signal as TorqueDemoSignal;

            if (torque == null)

                return;



            TorqueDemoAttri distorionAttri = torque.GetDistortionAttri();

            TorqueDemoHeader distortionHeader = torque.GetDistortionHeader();



            if (distorionAttri == null || distortionHeader == null)

                return;



            // The attribute gets a clone rather than the shared m_TorqueParam instance.
            distorionAttri.m_TorqueParam = m_TorqueParam.Clone();



            distortionHeader.m_InsideDia = m_TorqueParam.m_InsideDia;

            distortionHeader.m_OutsideDia = m_TorqueParam.m_OutsideDia;

            distortionHeader.m_Posion = m_TorqueParam.m_Posion;

            distortionHeader.m_Elasticity = m_TorqueParam.m_Elasticity;

        }





        /// <summary>

        /// 设置外直径

        /// </summary>

        /// <param name="outsideDia"></param>

        public void SetOutsideDia(float outsideDia)

        {

            // Exact float comparison: setting 50.0 when the value is already 50.0 does nothing,
            // while any different value updates the parameter and resets the files of all
            // parameter signals.
            if (m_TorqueParam.m_OutsideDia != outsideDia)

            {

                m_TorqueParam.m_OutsideDia = outsideDia;

                this.AllParamSignalFileReset();

            }

        }



        /// <summary>

        /// 设置内直径

        /// </summary>

        /// <param name="insideDia"></param>

        public void SetInsideDia(float insideDia)

        {

            if (m_TorqueParam.m_InsideDia != insideDia)

            {

                m_TorqueParam.m_InsideDia = insideDia;

                this.AllParamSignalFileReset();

            }

        }



        /// <summary>

        /// 设置弹性模量

        /// </summary>

        /// <param name="elasticity"></param>

        public void SetElasticity(float elasticity)

        {

            if (m_TorqueParam.m_Elasticity != elasticity)

            {

                m_TorqueParam.m_Elasticity = elasticity;

                this.AllParamSignalFileReset();

            }

        }



        /// <summary>

        /// 设置泊松比

        /// </summary>

        /// <param name="posion"></param>

        public void SetPosion(float posion)

        {

            if (m_TorqueParam.m_Posion != posion)

            {

                m_TorqueParam.m_Posion = posion;

                this.AllParamSignalFileReset();

            }

        }

        

        /// <summary>

        /// 保存相关算法的信息--算法自身定义的保存信息

        /// </summary>

        /// <param name="node"></param>

        public override void SaveAlgorithm(XmlElement node)

        {

            // Element names and order here match what LoadDHAlgorithm reads back.
            ExtFunction.AddChild(node, "FileSuffix", m_FileSuffix);

            ExtFunction.AddChild(node, "FileName", m_FileName);



            XmlElement element = node.OwnerDocument.CreateElement("TorqueDemoParam");

            this.m_TorqueParam.SaveParamNode(element);

            node.AppendChild(element);



            base.SaveAlgorithm(node);

        }



        /// <summary>

        /// 加载相关算法的信息--算法自身定义的加载信息

        /// </summary>

        /// <param name="node"></param>

        public override void LoadDHAlgorithm(XmlNode node, string directory, bool isNew,bool isOnLine)

        {

            ExtFunction.GetValue(node, "FileSuffix", ref m_FileSuffix);

            ExtFunction.GetValue(node, "FileName", ref m_FileName);



            // Without a TorqueDemoParam node, the current parameters, defaults for a new instance,
            // stay as they are.
            XmlNode xml = node.SelectSingleNode("TorqueDemoParam");

            if (xml != null)

            {

                m_TorqueParam.LoadParamNode(xml);

            }



            base.LoadDHAlgorithm(node, directory, isNew,isOnLine);

        }



        /// <summary>

        /// 克隆算法，内部要自定义克隆属性--************并不需要管理信号，算法传递的是克隆的引用*************

        /// </summary>

        /// <param name="cloneParentGroup"></param>

        /// <param name="passParam"></param>

        /// <param name="directory"></param>

        /// <param name="isNew"></param>

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passParam, string directory, bool isNew)

        {

            // The copy gets cloned parameters but the same file name and suffix. PrepareAlgModule
            // must run before CreateOrOpenFile so m_Torque is configured and the signal setup is
            // done when the file in the given directory is opened.
            TorqueDemoAlgorithm torqueAlgorithm = base.Clone(cloneParentGroup,passParam, directory, isNew) as TorqueDemoAlgorithm;



            torqueAlgorithm.m_TorqueParam = this.m_TorqueParam.Clone();

            torqueAlgorithm.m_FileName = m_FileName;

            torqueAlgorithm.m_FileSuffix = this.m_FileSuffix;



            torqueAlgorithm.PrepareAlgModule(false, true);



            torqueAlgorithm.CreateOrOpenFile(directory, isNew);



            return torqueAlgorithm;

        }



        /// <summary>

        /// 启动采集--准备前的基础工作

        /// </summary>

        public override void PrepareSample(Sample_Info sampleInfo)

        {

            // The base is prepared first; then fast saving is opened on the algorithm that owns
            // the data file, mapping sampleInfo.m_NumberOfBytesToMap bytes.
            base.PrepareSample(sampleInfo);



            TorqueDemoAlgorithm raw = this.GetSaveDataAlgorithm(false) as TorqueDemoAlgorithm;

            if (raw != null)

            {

                raw.m_DataOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);

            }

        }



        /// <summary>

        /// 停止采集--采集结束之后最开始执行的方法

        /// </summary>

        public override void StopSample()

        {

            // Before the base stops, the header is rewritten with flag 1 (it was written with 0 at
            // creation) and the file length is adjusted.
            TorqueDemoAlgorithm raw = this.GetSaveDataAlgorithm(false) as TorqueDemoAlgorithm;

            if (raw != null)

            {

                raw.SaveFileHeader(1);

                raw.m_DataOperator.ModifyFileLength();

            }



            base.StopSample();

        }



        /// <summary>

        /// 数据更新时候的处理--不处理不赋值

        /// </summary>

        /// <param name="sender"></param>

        /// <param name="args"></param>

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)

        {

            // Any exception ends the update silently, and no data-changed events are fired.
            try

            {

                // Nothing is done unless a source signal exists and the status check passes.
                if (!this.IsExistSourceSignal() || !IsExistStatusOn())

                    return;

                

                TorqueDemoSignal torque = this.DesSignals[0] as TorqueDemoSignal;

                Signal sourceSignal = this.SourceSignals[0];

                if (torque == null)

                    return;



                List<DATAPOS> lstDataPos;

                float[] lstbuffer = null;

                bool bContinue;

                int nIndex = 0;

                // lstbuffer receives the processed blocks back to back, lstDataPos describes each
                // block's start position and count, and nIndex identifies the instant.
                bool bResult = m_ProcessData.GetProcessData(sourceSignal, ref lstbuffer, 0, out nIndex, out lstDataPos, out bContinue, false);

                if (!bResult)

                    return;



                // The end position is the last block's start plus its count; for example, a last
                // block at 2000 holding 500 values gives 2500.
                long totalCount = lstDataPos[lstDataPos.Count -1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;

                m_ProcessData.SetPosCount(nIndex, totalCount);



                // offset walks through lstbuffer block by block; for counts 500 and 300 the blocks
                // start at offsets 0 and 500.
                int offset = 0;

                for (int i = 0; i < lstDataPos.Count; i++)

                {

                    long lDataPos = lstDataPos[i].nTotalDataPos;

                    int nCount = (int)lstDataPos[i].nPerDataCount;



                    // m_Torque works on the slice starting at offset, and that same array slice is
                    // then buffered, saved and scanned for jumps, so they all see what GetResult
                    // leaves there.
                    m_Torque.GetResult(lstbuffer, nCount, offset);



                    torque.SaveSerialDataToBuffer(nIndex, lDataPos, nCount, lstbuffer, offset, false);

                    

                    // The default end position is start plus count; when storing, the value
                    // returned by SaveData is used instead.
                    long lPosCount = lDataPos + nCount;

                    if (torque.IsStoreData())

                    {

                        lPosCount = this.SaveData(nIndex, lDataPos, nCount, lstbuffer, offset);

                    }



                    // The running count is updated only when online.
                    if (this.m_IsOnLineStatus)

                    {

                        this.SetCount(lPosCount);

                    }



                    DealJumpData(torque, nIndex, lDataPos, nCount, lstbuffer, offset);



                    offset += nCount;

                }



                // Change events fire once, after all blocks are processed, for every destination
                // signal.
                foreach (Signal sign in this.m_DesSignals)

                {

                    sign.FireDataChangedEvent(false);

                }

            }

            catch (Exception)

            {



            }

        }



        /// <summary>

        /// 根据不同数据更新时候的准备处理--不准备不复位不赋值

        /// </summary>

        protected override void PrepareAlgModule(bool isDelFileData, bool isResetSignal)

        {

            base.PrepareAlgModule(isDelFileData, isResetSignal);



            // File data is cleared only on request, but the parameters are pushed into m_Torque on
            // every call so edits made through the setters take effect.
            if (isDelFileData)

            {

                this.m_DataOperator.ClearData();

            }



            if (this.m_Torque != null && this.m_TorqueParam != null)

            {

                this.m_Torque.SetParam(m_TorqueParam.m_Elasticity, m_TorqueParam.m_Posion, m_TorqueParam.m_OutsideDia, m_TorqueParam.m_InsideDia);

            }

        }



        #region -------------------------------------文件操作----------------------------------------



        public long SaveData(int instantIndex, long dataPos, int perChnCount, float[] buffer, int offset)

        {

            // Writing goes through the algorithm that owns the data file; if there is none, the
            // start position comes back unchanged.
            TorqueDemoAlgorithm saveDataAlgorithm = this.GetSaveDataAlgorithm(false) as TorqueDemoAlgorithm;



            if (saveDataAlgorithm == null)

                return dataPos;



            return saveDataAlgorithm.m_DataOperator.SaveSerialData(instantIndex, dataPos, perChnCount, buffer, offset);

        }



        /// <summary>

        /// 跳变数据处理

        /// </summary>

        /// <param name="signal"></param>

        /// <param name="nInstantIndex"></param>

        /// <param name="pos"></param>

        /// <param name="dataCount"></param>

        /// <param name="lstBuffer"></param>

        /// <param name="offset"></param>

        protected void DealJumpData(Signal signal, int nInstantIndex, long pos, int dataCount, float[] lstBuffer, int offset)

        {



            // Jump data is picked using the signal's sample frequency; a null or empty result
            // leaves both the buffer and the file untouched.
            JUMPDATA[] jumpData = signal.GetJumpData().PickJumpData(nInstantIndex, pos, dataCount, lstBuffer, offset, signal.GetSampleFreq());

            if (jumpData != null)

            {

                if (jumpData.Length == 0)

                    return;



                signal.SaveJumpDataToBuffer(jumpData);



                // Jumps always reach the signal buffer, but reach the file only when the signal
                // stores data.
                if (!signal.IsStoreData())

                    return;



                SaveJumpData(jumpData);

            }

        }



        /// <summary>

        /// 保存跳变信息到文件

        /// </summary>

        /// <param name="lstJumpData"></param>

        protected void SaveJumpData(JUMPDATA[] lstJumpData)

        {

            TorqueDemoAlgorithm saveDataAlgorithm = this.GetSaveDataAlgorithm(false) as TorqueDemoAlgorithm;



            if (saveDataAlgorithm == null)

                return;



            // Written through the file owner's operator, as in SaveData.
            saveDataAlgorithm.m_DataOperator.SaveJumpData(lstJumpData, 0);



        }



        public override void CloseFile()

        {

            // The base closes first, then this algorithm's own data file.
            base.CloseFile();



            if (this.m_DataOperator != null)

            {

                this.m_DataOperator.CloseFile();

            }

        }



        public override void DelAllFile()

        {

            // Here the data file is deleted before the base cleanup, the reverse of CloseFile's
            // order.
            if (this.m_DataOperator != null)

            {

                this.m_DataOperator.DelFile();

            }



            base.DelAllFile();

        }





        protected override void CreateOrOpenFile(string directory, bool isCreate)

        {       

            // A file exists only offline, with a torque destination signal that stores data.
            if (this.m_IsOnLineStatus)

                return;



            if (this.DesSignals.Count == 0)

                return;



            TorqueDemoSignal torque = this.DesSignals[0] as TorqueDemoSignal;



            if (torque == null)

                return;

            if (!torque.IsStoreData())

                return;



            // The signal is given the operator so it can reach the file data, and the operator is
            // configured before the file is opened.
            torque.SetDataOperator(this.m_DataOperator);



            m_DataOperator.SetParam(m_SampleDataCollect, 4, this.GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);



            m_DataOperator.OpenFile(directory, m_FileName, m_FileSuffix, isCreate, true, true);



            // A new file gets a fresh header with flag 0; an existing file's header is read back
            // into the signal.
            if (isCreate)

            {

                SaveFileHeader(0);

            }

            else

            {

                ReadFileHeader();

            }

        }



        protected override void SaveFileHeader(int isCorectSaveFlag)

        {

            if (m_DataOperator == null)

                return;



            if (this.DesSignals.Count == 0)

                return;



            TorqueDemoSignal torque = this.DesSignals[0] as TorqueDemoSignal;



            if (torque == null)

                return;



            if (torque.IsStoreData())

            {

                FileHeadInfo headInfo = new FileHeadInfo();

                // Layout: FileHeadInfo bytes at offset 0, immediately followed by the marshalled
                // signal header, whose size comes from Marshal.SizeOf of the header type.
                headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(torque.GetHeaderType()), isCorectSaveFlag);

                byte[] bInfo = ObjectBytesMutualConvert.ObjectToBytes(headInfo);

                byte[] bHead = ObjectBytesMutualConvert.ObjectToBytes(torque.GetHeader());



                this.m_DataOperator.WriteHeadData(0, bInfo, 0, bInfo.Length);

                this.m_DataOperator.WriteHeadData(bInfo.Length, bHead, 0, bHead.Length);



                return;

            }

        }

        /// <summary>

        /// 读取文件头

        /// </summary>

        private void ReadFileHeader()

        {

            if (m_DataOperator == null)

                return;



            if (this.DesSignals.Count == 0)

                return;



            TorqueDemoSignal torque = this.DesSignals[0] as TorqueDemoSignal;

            if (torque == null)

                return;



            byte[] bHeadInfo;



            if (torque.IsStoreData())

            {

                FileHeadInfo headInfo = new FileHeadInfo();

                // Mirrors SaveFileHeader: FileHeadInfo is read first at its marshalled size, then
                // checked, and then the signal header is read from just after it.
                bHeadInfo = new byte[Marshal.SizeOf(typeof(FileHeadInfo))];

                m_DataOperator.ReadHeadData(bHeadInfo, 0, bHeadInfo.Length);

                headInfo = ObjectBytesMutualConvert.BytesToObject(bHeadInfo, 0, bHeadInfo.Length, headInfo.GetType()) as FileHeadInfo;

                if (headInfo == null)

                    return;



                // If the flag check fails, the signal keeps its current header.
                if (!headInfo.IsFlagCorrect())

                    return;



                bHeadInfo = new byte[headInfo.GetSignalHeaderSize()];

                m_DataOperator.ReadHeadData(bHeadInfo, headInfo.GetHeadInfoSize(), bHeadInfo.Length);



                SignalHeader signalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bHeadInfo, 0, bHeadInfo.Length, torque.GetHeaderType());

                torque.SetHeader(signalHeader);



                return;

            }



        }





        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool isSaveFile)

        {

            // True creates the file in m_AlgDir, still subject to CreateOrOpenFile's checks; false
            // deletes the data file.
            if (isSaveFile)

            {

                this.CreateOrOpenFile(this.m_AlgDir, true);

            }

            else

            {

                this.m_DataOperator.DelFile();

            }



        }

        #endregion



    }

}
