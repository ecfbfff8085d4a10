namespace ViewControl
{
    /// <summary>
    /// Ԃ̍AeOtBbhЂƂ̃Nu
    /// </summary>
    class AmpChat : Display.Chat
    {
        public AmpGlobal m_StaticGlobal;

        /// <summary>
        /// ݂̕\̈̕`揈
        /// </summary>
        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
            // Only fills the panel background; the curves are drawn by the hosted control.
            graph.Clear(base.m_CurrentStyle.ClrChartPanel);
        }

        /// <summary>
        /// izނVύXꂽƂɗĂ΂֐
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();

            // Style changes reach the main panel only when the parent is an AmpControl.
            AmpControl control = this.m_Parent as AmpControl;
            if (control != null)
            {
                control.MainPanel.SetStyleParam(this.m_CurrentStyle);
            }
        }

        /// <summary>
        /// [Uŝڕ`邩Ŏw蕪s\ڕɂ邩̐ݒ
        /// </summary>
        /// <param name="point">`悷̈̍ʒu</param>
        /// <param name="pKdcRViewGraph">`悷܂Find[UĂ邩</param>
        public override bool LButtonDown(System.Drawing.Point point, System.IntPtr pWnd)
        {
            // Each mouse and key handler returns false, so this chart does not handle the event.
            return false;
        }

        /// <summary>
        /// EDOE
        /// </summary>
        /// <param name="point">`悷̈̍ʒu</param>
        /// <param name="pKdcRViewGraph">`悷܂Find[UĂ邩</param>
        /// <returns>֘A[Uꍇ݂true</returns>
        public override bool RButtonDown(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// ̓EObN[ED
        /// </summary>
        public override bool RButtonUp(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// _bNED܂͏L̃}[NEBhEPOӏN_bNA ̃Nb@łݒ肳ĂŗLʂ̏Ŏsł
        /// </summary>
        /// <param name="point">_Bid̈[ID</param>
        /// <returns>傫򂫊܂Ree</returns>
        public override bool LButtonDblClk(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// ̓}EX[Bid̈[IDū紛Af
        /// </summary>
        /// <param name="point">}EX̍</param>
        /// <returns>׋̋svɏg</returns>
        public override bool MouseMove(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// ̓}EXzC[
        /// </summary>
        public override bool MouseWheel(long detal, System.IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// ̓EObN[Uid̈[IDū紛Af
        /// </summary>
        public override bool LButtonUp(System.Drawing.Point point, System.IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// L[Ē
        /// </summary>
        public override bool KeyDown(System.Windows.Forms.Keys key, System.IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Lbt͗ޏ䂹葱gݏo
        /// </summary>
        public override bool KeyUp(System.Windows.Forms.Keys key, System.IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Ԃ̋1ɁA[UR}Ő݊r[l̑Xɂ
        /// OtJ[\쎞ɕύX鑮ύX
        /// OtJ[\엶EFȊOύXꍇɂĂ΂֐
        /// </summary>
        ///<param name="cmd">R}h</param>
        public override void SyncReceiveOperateID(Display.Command cmd)
        {
        }

        /// <summary>
        /// ʎQƌi:^Xēdv̂̍Đ蓙̏j
        /// Ԃւ́A[U͉݊RgXL[͂܂̓}EX{^㏸ŌĂ
        /// </summary>
        /// <param name="cmd"></param>
        public override bool ReceiveOperateID(Display.Command cmd)
        {
            bool flag = false;
            switch (cmd.m_OperateID)
            {
                //ynGCuNXg擾
                case (int)Display.OperateID.SetStaticGlobal:
                    flag = true;
                    break;
            }
            return flag;
        }

        /// <summary>
        /// Ԃ̋1ɌĂiUSBڑ̂ꍇĂ΂ꍇAMainWindowtrXNp̂߂ɗj
        /// </summary>
        public override bool Query(Display.QueryCommand querycmd)
        {
            //[UtH[pQ[gQƂ炻̃f[^\

            //KJpꍇl
            return false;
        }

        /// <summary>
        /// V݊r[l̑X
        /// </summary>
        public override void CloseChat()
        {

        }

        /// <summary>
        /// Ԃ̌ŗLۑAeOlۑ̂œ̓vWFNgŝ
        /// </summary>
        /// <param name="node">ۑm[h</param>
        /// <param name="replaceInfo">ɏdɏ㏑</param>
        /// <param name="bSaveData">f[^ۑ邩t@O</param>
        /// <param name="bWordSave">ψʎ͌z[ߏoł悤ɂ邩</param>
        public override void SaveLayOut(System.Xml.XmlElement node, Display.ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        /// <summary>
        /// Ԃ̌ŗLǍ
        /// </summary>
        /// <param name="node">Ǎm[h</param>
        public override void LoadLayOut(System.Xml.XmlNode node, Algorithm.IFindSignal findsignal = null, Algorithm.ISignalInfoQuery query = null)
        {

        }

        /// <summary>
        /// Ԃ̌ŗLf[^
        /// </summary>
        /// <param name="strPath">t@C</param>
        /// <returns>true:eh_t@CpX̐ƂꍇA:eȂꍇ̓tHg_painWordlj</returns>
        public override bool SaveWordData(string strPath)
        {
            // Word export and import are not supported; both always return false.
            return false;
        }

        /// <summary>
        /// Ԃ̌ŗLǍ
        /// </summary>
        /// <param name="strPath">t@C</param>
        /// <returns>true:eh_t@CpX</returns>
        public override bool LoadWordData(string strPath)
        {
            return false;
        }
    }
}
