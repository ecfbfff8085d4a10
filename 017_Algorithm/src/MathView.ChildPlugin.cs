/*
 * Routes an incoming child-plugin identifier to a UI action in the math view, and routes toolbar
 * command names to existing button handlers. ShowChildPlugin first looks the identifier up in a
 * table of menu entries, each paired with its toolbar button and popup, and hands the three to
 * ClickMenuItem. If that table has no match, it looks the identifier up in a second table of image
 * buttons and passes the button's Tag and ImageSource to AddSignalMessage. It returns false when
 * neither table matches. ProcessToolButton maps three command names onto the delete, move-up and
 * move-down mouse handlers and reports whether the name was recognised.
 */
using FenbeVel;
using PreviewControl;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Algorithm
{
    /// <summary>
    /// MathView.xaml 的交互逻辑
    /// </summary>
    public partial class MathView : AnalysisMainForm, AnalysisChildPlugin
    {
        #region AnalysisChildPlugin 成员

        /// <summary>
        /// 根据子插件的Guid，展开对应的菜单或添加对应的算法
        /// </summary>
        /// <param name="childGuid"></param>
        /// <returns></returns>
        public bool ShowChildPlugin(string childGuid)
        {
            // These three locals are filled together by the first switch and are checked together
            // afterwards, so a match is acted on only when all three are set.
            MenuItem menuItem = null;
            DHMathButton currentmenuitem = null;
            Popup popup = null;
            DHImageButton element = null;
            // A C# string switch compares exactly and is case-sensitive, so an identifier must
            // arrive in the same letter case as its case label. For example, the lowercase form of
            // "E5E2DD8C-CEFA-49E8-A641-E9601BE4CE2A" matches neither switch, and the method
            // returns false.
            switch (childGuid)
            {
                // The cases that set btnFFT with popFFT form one group. The btnFilter/popIIR,
                // btnInte/popInte, btnFreqInte/popFreqInte, btnAmpl/popAmpl and
                // btnTorque/popTorque cases form the other groups, and each menu item is paired
                // with the button and popup of its group.
                case "5b7da958-4493-438e-95c5-05fa1c227159":
                    menuItem = itemoctave;
                    currentmenuitem = btnFFT;
                    popup = popFFT;
                    break;
                case "b3179a18-fec8-4a4b-b4dd-d9ab6e03741b":
                    menuItem = itemFourier;
                    currentmenuitem = btnFFT;
                    popup = popFFT;
                    break;
                case "3ce1b318-f70d-4ebd-a6c1-eb86828a5a79":
                    menuItem = itemiirFilter;
                    currentmenuitem = btnFilter;
                    popup = popIIR;
                    break;
                case "8ea05bdf-3226-40a3-a3fa-2da57ff84810":
                    menuItem = itemfirFilter;
                    currentmenuitem = btnFilter;
                    popup = popIIR;
                    break;
                case "38b2e9c7-2b46-4ada-858d-5e0f0a1378c9":
                    menuItem = itemoneIntergrate;
                    currentmenuitem = btnInte;
                    popup = popInte;
                    break;
                // This identifier and AC5E0CC0-…, 061B7A29-… and 70B21C30-… all select
                // itemtwoFreqIntergrate with btnFreqInte and popFreqInte, so all four lead to the
                // same ClickMenuItem call.
                case "E5E2DD8C-CEFA-49E8-A641-E9601BE4CE2A":
                    menuItem = itemtwoFreqIntergrate;
                    currentmenuitem = btnFreqInte;
                    popup = popFreqInte;
                    break;
                case "26417d6a-d5a6-4370-9450-0315b8998609":
                    menuItem = menuitemrain;
                    currentmenuitem = btnAmpl;
                    popup = popAmpl;
                    break;
                case "24175ee7-f1fc-4dbb-803d-618c50a64165":
                    menuItem = menuitemTorque;
                    currentmenuitem = btnTorque;
                    popup = popTorque;
                    break;
                case "942a9bbe-f7c0-42a9-8d77-5816520dacc9":
                    menuItem = menuitemampl;
                    currentmenuitem = btnAmpl;
                    popup = popAmpl;
                    break;
                case "b043e718-d213-491c-a4d2-608feecf8ad1":
                    menuItem = menuitemShaftPower;
                    currentmenuitem = btnTorque;
                    popup = popTorque;
                    break;
                case "d7b8c8d3-f742-4a43-adc9-8be826f4bb39":
                    menuItem = itemoneCoef;
                    currentmenuitem = btnInte;
                    popup = popInte;
                    break;
                case "a1dec928-dcdc-46c0-a693-2be6706d3cc2":
                    menuItem = itemtwoCoef;
                    currentmenuitem = btnInte;
                    popup = popInte;
                    break;
                case "b559db6b-5162-4ab5-865b-3e4395be3171":
                    menuItem = itemtwoIntergrate;
                    currentmenuitem = btnInte;
                    popup = popInte;
                    break;
                case "729595d6-2974-41a4-9410-4a02dd3928f2":
                    menuItem = itemAverageFilter;
                    currentmenuitem = btnFilter;
                    popup = popIIR;
                    break;
                case "9ac8e871-2ff3-471f-ae33-eb1d0657e89f":
                    menuItem = largeFFt;
                    currentmenuitem = btnFFT;
                    popup = popFFT;
                    break;
                case "722274ec-9710-4d5a-a888-ca660cbe3669":
                    menuItem = itemfft;
                    currentmenuitem = btnFFT;
                    popup = popFFT;
                    break;
                case "AC5E0CC0-A279-4C9D-90A9-3C2E29911C03":
                    menuItem = itemtwoFreqIntergrate;
                    currentmenuitem = btnFreqInte;
                    popup = popFreqInte;
                    break;
                case "2C88B472-8983-4935-A96B-A81B64C0697D":
                    // This case is the only one in the btnFreqInte/popFreqInte group that selects
                    // itemoneFreqIntergrate rather than itemtwoFreqIntergrate.
                    menuItem = itemoneFreqIntergrate;
                    currentmenuitem = btnFreqInte;
                    popup = popFreqInte;
                    break;
                case "061B7A29-2CA0-46A9-BD9F-AB0F7C232CBA":
                    menuItem = itemtwoFreqIntergrate;
                    currentmenuitem = btnFreqInte;
                    popup = popFreqInte;
                    break;
                case "70B21C30-B89E-41EA-8D26-EEB68299970E":
                    menuItem = itemtwoFreqIntergrate;
                    currentmenuitem = btnFreqInte;
                    popup = popFreqInte;
                    break;
                // When no case matches, all three locals stay null, the guard below fails, and
                // control moves on to the second table.
                default:
                    break;
            }

            // All three are non-null only when a case matched and the named fields themselves hold
            // elements. Otherwise the identifier is tried against the second table, which uses a
            // different set of identifiers.
            if (menuItem != null && currentmenuitem != null && popup != null)
            {
                // The menu item is handed over together with the toolbar button and popup that
                // host it. Returning true right after stops the identifier from also being checked
                // against the second table.
                ClickMenuItem(menuItem, currentmenuitem, popup);
                return true;
            }

            // The second table is reached only for identifiers that the first table did not
            // handle. Each identifier here maps to one image button, and no popup or menu item is
            // involved.
            switch (childGuid)
            {
                // Each case assigns only element. The button's Tag and ImageSource are read below,
                // so a button added here needs a string Tag for the cast in the AddSignalMessage
                // call to succeed.
                case "849a6689-ab0c-4591-9d91-fb4a2d8de139":
                    element = btnVir;
                    break;
                case "978afc74-92c2-4cca-a305-5408aeae3479":
                    element = btnStatistic;
                    break;
                case "5ac96e7e-f5df-4c16-b46c-52eb229bc7b9":
                    element = btnStrain;
                    break;
                case "aaa0656e-7747-4239-b851-2f1bd6b95ae9":
                    element = btnCorrelation;
                    break;
                case "39033cd2-74ff-4ebd-a3fb-934e979ceb39":
                    element = btnFall;
                    break;
                case "720fb6fa-d941-4faa-ac32-db12f026fa29":
                    element = btnFourCursor;
                    break;
                case "0ea92cae-fd54-4019-8afd-1e27f9e1d1b9":
                    element = btnSwept;
                    break;
                case "f3da880b-e423-4b00-92b1-df38abf5e279":
                    element = btnSrs;
                    break;
                case "ACEE4D87-BE12-40E8-A999-4FCFDF2AB469":
                    element = btnImpersonate;
                    break;
                case "3B810AA7-D7CD-4CAE-A58C-8D155FF8C0DA":
                    element = btnHeatFlow;
                    break;
                case "4b0ced28-42bb-4824-9489-3d83972bfbe8":
                    element = btnDistortion;
                    break;
                case "f57e3280-1754-4a01-8086-24800202c7ea":
                    element = btnReSample;
                    break;
                case "1fe89102-016a-43c7-977a-e8c4d2a0fa1f":
                    element = btnRemainStress;
                    break;
                case "03DB4828-F0A2-45AC-945F-68BAAA006835":
                    element = btnStressCompsition;
                    break;
                case "f99714b4-bcc3-4a03-aec0-d27aacca7730":
                    element = btnThreeDirection;
                    break;
                case "ea0751f6-783c-4c4d-ac87-f62e5c23124a":
                    element = btnCycleCounter;
                    break;
                case "141F120C-C589-4925-8CCF-673026685AB8":
                    element = btnStatusLine;
                    break;
                case "11B39D8A-9BD3-4E0B-A14E-528D968F9174":
                    element = btnPulse;
                    break;
                case "7AC7062E-3838-4309-AEEC-2896ED33CD49":
                    element = btnOverLimit;
                    break;
                case "2CB1A0E4-4E57-47D9-8EFA-98FB67AD9315":
                    element = btnPeakValue;
                    break;
                case "49AF2DD6-D6D0-4A3F-9D93-177577ED98C0":
                    element = btnAlarm;
                    break;
                case "95843B40-1386-4BD0-AFDA-CD9E7998E2CF":
                    element = btnSweepFreq;
                    break;
                case "03F82952-EA80-4D4D-9183-82753960432D":
                    element = btnHP;
                    break;
                case "EFB2BFBF-7C85-444A-866E-D3ED45351758":
                    element = btnSimulateSpeed;
                    break;
                case "3C28075D-3B54-446F-8374-6BA67050FDA4":
                    element = btnEnvelope;
                    break;
                case "8C7F2D0F-254D-4E5B-BEEA-6F3145ACC2BE":
                    element = btnMoveAveFilter;
                    break;
                case "EFCE44C9-334E-4AEA-A39A-3CFF69F27A39":
                    element = btnYBData;
                    break;
                case "B6A8AEFA-A99D-40AC-9D9A-9CA4AAB09B8C":
                    element = btnAETimeSet;
                    break;
                case "505AD53C-88C0-46FF-8A3A-5C345F70D185":
                    element = btnSmoothFilter;
                    break;
                case "E4FFDD2A-E622-4B96-81F8-B6A6E4B63A1E":
                    element = btnSpeedAndMileage;
                    break;
                case "DBD7B14E-D7A7-4E9D-9596-FB48B949BCDA":
                    element = btnPulseShaftPower;
                    break;
                case "B2A06D59-835D-438F-9A75-AECAB1AA3AB1":
                    element = btnShaftPowerDiv;
                    break;
                case "5237C1B1-991F-46AF-ABCC-AC6E52EB3B3B":
                    element = btnShearWaveSpeed;
                    break;
                case "43D430A0-2552-4910-A1F9-AC8166C5A7D8":
                    element = btnFreqDatasClear;
                    break;
                case "49E05B93-5F00-4BBB-9D1E-80EAED59FA83":
                    element = btnPenYouQi;
                    break;
                case "2E2E556D-C22B-4DB4-A987-1207CD6727E7":
                    element = btnFallFilter;
                    break;
                // No match leaves element null, and the method then falls through to return false.
                default:
                    break;
            }

            // Here element is null only when the second switch found no match, or the matched
            // field is itself null.
            if (element != null)
            {
                // The Tag is cast directly to string. A non-string Tag throws
                // InvalidCastException, while a null Tag is passed on as null. The button's image
                // is sent along with the Tag.
                AddSignalMessage((string)element.Tag, element.ImageSource);
                return true;
            }

            // Returning false tells the caller that neither table recognised the identifier.
            return false;
        }

        #endregion

        #region AnalysisMainForm 成员

        /// <summary>
        /// Maps a toolbar command name to the matching button's left-mouse-down handler, so a
        /// toolbar click acts the same as clicking the button in the view. It returns true for the
        /// three known names and false for any other name, including null.
        /// </summary>
        public bool ProcessToolButton(string cmdId)
        {
            switch (cmdId)
            {
                case "MathSetupDelFunc":
                    // The handler is called directly, with its own button as sender and null event
                    // arguments. This only works as long as the handler does not read the event
                    // arguments.
                    btnDelete_MouseLeftButtonDown(btnDelete, null);
                    break;
                case "MathSetupUpFunc":
                    // The sender passed is btnMoveUp, so a handler that inspects its sender sees
                    // the same object it would see on a real click.
                    btnMoveUp_MouseLeftButtonDown(btnMoveUp, null);
                    break;
                case "MathSetupDownFunc":
                    // This mirrors the move-up case, using btnMoveDown as sender and null
                    // arguments.
                    btnMoveDown_MouseLeftButtonDown(btnMoveDown, null);
                    break;
                default:
                    // An unknown command returns here without calling any handler. The three known
                    // cases break out of the switch and reach the return true below.
                    return false;
            }
            return true;
        }

        #endregion
    }
}
