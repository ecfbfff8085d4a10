/*
 * Builds the list of algorithm activity factories offered for an analysis. A hard-coded table
 * holds three named groups, and each entry in a group carries a display text, a GUID string, a
 * math-type code and an analysis-only flag. GetFactories fills GroupItem values with AlgorithmItem
 * entries and asks each entry's IsVisible whether it may appear. For each entry that passes, it
 * creates an AlgorithmActivityFactory tied to the caller's analysis. The table is rebuilt and its
 * texts looked up on every call, so nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using FlowDesigner;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// A named bucket of entries. Because it is a struct, a default value leaves m_lstAlgorithmItem
    /// null, so Init must run before Add or Add throws NullReferenceException. Copies of one value
    /// share the same list reference.
    /// </summary>
    struct GroupItem
    {
        public String m_GroupName;
        public List<AlgorithmItem> m_lstAlgorithmItem;

        public void Init()
        {
            m_lstAlgorithmItem = new List<AlgorithmItem>();
        }

        public void Add(AlgorithmItem item)
        {
            m_lstAlgorithmItem.Add(item);
        }
    }
    /// <summary>
    /// One table row. m_AlgorithmGuid keeps the string exactly as written, in mixed letter case. It
    /// is converted through ExtFun.ToGuid only for the permission check and is passed on unchanged
    /// as the factory's MathGuid.
    /// </summary>
    struct AlgorithmItem
    {
        public String m_AlgorithmName;
        public String m_AlgorithmGuid;
        public String m_MathType;
        /// <summary>
        /// When true, the entry may appear only while the caller reports the analysis state (see
        /// IsVisible); when false, only the permission check applies.
        /// </summary>
        public Boolean m_IsOnlyeAllowInAnalysis;

        public AlgorithmItem(String algorithmName, String algorithmGuid, String mathType, Boolean isOnlyeAllowInAnalysis = false)
        {
            m_MathType = mathType;
            m_AlgorithmName = algorithmName;
            m_AlgorithmGuid = algorithmGuid;
            m_IsOnlyeAllowInAnalysis = isOnlyeAllowInAnalysis;
        }

        /// <summary>
        /// Two-step test. If AuthQuery.Validate rejects the converted GUID, the result is false
        /// whatever the flag says. If it accepts, an entry with m_IsOnlyeAllowInAnalysis set is
        /// shown only when isCurrentStatusAnalysis is true. Example, with validation passing: the
        /// flagged row with math type "15" is visible for true and hidden for false, while the
        /// unflagged row "6" is visible for both.
        /// </summary>
        public Boolean IsVisible(Boolean isCurrentStatusAnalysis)
        {
            Boolean isVisible = false;

            if (AuthQuery.Validate(ExtFun.ToGuid(this.m_AlgorithmGuid)))
            {
                isVisible = true;

                if (m_IsOnlyeAllowInAnalysis)
                {
                    if (!isCurrentStatusAnalysis)
                    {
                        isVisible = false;
                    }
                }
            }

            return isVisible;
        }
    }
    public class ActivityFactoryProvider
    {
        /// <summary>
        /// Always returns exactly three groups, in the order they are added below, with the
        /// surviving entries kept in table order. A null analysis throws at the first visibility
        /// check, because analysis.IsOnLine is read for the first entry of the first group.
        /// </summary>
        public List<ActivityFactoryGroup> GetFactories(AnalysisMath analysis)
        {
            List<ActivityFactoryGroup> ret = new List<ActivityFactoryGroup>();

            //所有支持的项目类型
            List<GroupItem> lstSupportCommandGuid = new List<GroupItem>();

            //数据
            GroupItem stu;
            // stu is reused for every group. Each new GroupItem() followed by Init gives the next
            // group its own fresh list, so the copy already stored in lstSupportCommandGuid is not
            // affected by later Add calls.
            stu = new GroupItem();
            stu.Init();
            stu.m_GroupName = MultiLanguage.GetText(27981);
            // Each row passes a display text id, the GUID string, the math-type code and the
            // analysis-only flag. The display text is resolved here, while the row is being built.
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5201), "942a9bbe-f7c0-42a9-8d77-5816520dacc9", "6", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5219), "26417d6a-d5a6-4370-9450-0315b8998609", "7", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5203), "849a6689-ab0c-4591-9d91-fb4a2d8de139", "0", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5206), "978afc74-92c2-4cca-a305-5408aeae3479", "9", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5444), "3ce1b318-f70d-4ebd-a6c1-eb86828a5a79", "8_2", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5445), "8ea05bdf-3226-40a3-a3fa-2da57ff84810", "8_1", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5441), "729595d6-2974-41a4-9410-4a02dd3928f2", "8_3", true));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5225), "38b2e9c7-2b46-4ada-858d-5e0f0a1378c9", "1_1", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5226), "b559db6b-5162-4ab5-865b-3e4395be3171", "1_2", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5227), "d7b8c8d3-f742-4a43-adc9-8be826f4bb39", "2_1", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5228), "a1dec928-dcdc-46c0-a693-2be6706d3cc2", "2_2", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5207), "5ac96e7e-f5df-4c16-b46c-52eb229bc7b9", "3", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(1741), "aaa0656e-7747-4239-b851-2f1bd6b95ae9", "10", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5373), "4b0ced28-42bb-4824-9489-3d83972bfbe8", "17", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5371), "ACEE4D87-BE12-40E8-A999-4FCFDF2AB469", "15", true));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5372), "3B810AA7-D7CD-4CAE-A58C-8D155FF8C0DA", "16", true));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(32201), "ea0751f6-783c-4c4d-ac87-f62e5c23124a", "25", true));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(38701), "EFB2BFBF-7C85-444A-866E-D3ED45351758", "33", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(33006), "7AC7062E-3838-4309-AEEC-2896ED33CD49", "28", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(40901), "EFCE44C9-334E-4AEA-A39A-3CFF69F27A39", "35", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(33910), "49AF2DD6-D6D0-4A3F-9D93-177577ED98C0", "30", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(32905), "11B39D8A-9BD3-4E0B-A14E-528D968F9174", "27", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(51081), "505AD53C-88C0-46FF-8A3A-5C345F70D185", "39", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(51261), "E4FFDD2A-E622-4B96-81F8-B6A6E4B63A1E", "40", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(52281), "5237C1B1-991F-46AF-ABCC-AC6E52EB3B3B", "45", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(52756), "43D430A0-2552-4910-A1F9-AC8166C5A7D8", "47", true));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(53351), "2E2E556D-C22B-4DB4-A987-1207CD6727E7", "49", false));
            // The list stores a copy of stu, and that copy points at this group's list.
            lstSupportCommandGuid.Add(stu);

            // Second group; it follows the same reset, Init and Add pattern, so its rows cannot
            // leak into the first group's list.
            stu = new GroupItem();
            stu.Init();
            stu.m_GroupName = MultiLanguage.GetText(27982);
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5202), "722274ec-9710-4d5a-a888-ca660cbe3669", "4", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(1180), "9ac8e871-2ff3-471f-ae33-eb1d0657e89f", "4_1", true));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(30004), "b3179a18-fec8-4a4b-b4dd-d9ab6e03741b", "23", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5221), "5b7da958-4493-438e-95c5-05fa1c227159", "5", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(1744), "0ea92cae-fd54-4019-8afd-1e27f9e1d1b9", "13", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(1742), "39033cd2-74ff-4ebd-a3fb-934e979ceb39", "11", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5375), "f57e3280-1754-4a01-8086-24800202c7ea", "20", true));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5370), "f3da880b-e423-4b00-92b1-df38abf5e279", "14", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(32851), "141F120C-C589-4925-8CCF-673026685AB8", "26", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(33101), "2CB1A0E4-4E57-47D9-8EFA-98FB67AD9315", "29", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(36701), "95843B40-1386-4BD0-AFDA-CD9E7998E2CF", "31", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(36802), "03F82952-EA80-4D4D-9183-82753960432D", "32", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(41104), "2C88B472-8983-4935-A96B-A81B64C0697D", "37_1", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(41105), "AC5E0CC0-A279-4C9D-90A9-3C2E29911C03", "37_2", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(52051), "70B21C30-B89E-41EA-8D26-EEB68299970E", "43_1", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(52054), "061B7A29-2CA0-46A9-BD9F-AB0F7C232CBA", "43_2", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(52214), "E5E2DD8C-CEFA-49E8-A641-E9601BE4CE2A", "44", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(52481), "0F57008E-5825-4DB5-A475-C107684EC9BF", "46", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(53201), "49E05B93-5F00-4BBB-9D1E-80EAED59FA83", "50", false));
            lstSupportCommandGuid.Add(stu);

            // Third and last group; its single flagged row is the first one.
            stu = new GroupItem();
            stu.Init();
            stu.m_GroupName = MultiLanguage.GetText(27983);
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5246), "720fb6fa-d941-4faa-ac32-db12f026fa29", "12", true));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(24000), "1fe89102-016a-43c7-977a-e8c4d2a0fa1f", "21", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5374), "24175ee7-f1fc-4dbb-803d-618c50a64165", "18", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(5376), "b043e718-d213-491c-a4d2-608feecf8ad1", "19", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(26200), "03DB4828-F0A2-45AC-945F-68BAAA006835", "22", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(30101), "f99714b4-bcc3-4a03-aec0-d27aacca7730", "24", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(39007), "3C28075D-3B54-446F-8374-6BA67050FDA4", "34", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(50701), "B6A8AEFA-A99D-40AC-9D9A-9CA4AAB09B8C", "38", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(51851), "DBD7B14E-D7A7-4E9D-9596-FB48B949BCDA", "41", false));
            stu.Add(new AlgorithmItem(MultiLanguage.GetText(51853), "B2A06D59-835D-438F-9A75-AECAB1AA3AB1", "42", false));
            lstSupportCommandGuid.Add(stu);

#region 根据权限决定显示内容

            // foreach hands out copies of each GroupItem, but the entry lists are the same
            // objects, so reading them here sees every row added above.
            foreach (GroupItem itemGroup in lstSupportCommandGuid)
            {
                ActivityFactoryGroup factorys = new ActivityFactoryGroup();
                // The group name is copied as the text resolved during this call.
                factorys.Name = itemGroup.m_GroupName;

                // A group is still emitted when none of its entries pass, so the caller can
                // receive an ActivityFactoryGroup whose ActivityFactories list is empty.
                foreach (AlgorithmItem itemAlg in itemGroup.m_lstAlgorithmItem)
                {
                    // The argument is the inverse of IsOnLine: an analysis that is not online
                    // counts as the analysis state. Flagged rows therefore appear only when
                    // analysis.IsOnLine is false, and unflagged rows depend only on the permission
                    // check.
                    if (itemAlg.IsVisible(!analysis.IsOnLine))
                    {

                        // Each visible entry gets its own new factory. Every factory is given the
                        // same analysis value that was passed into GetFactories.
                        AlgorithmActivityFactory factory = new AlgorithmActivityFactory();
                        factory.Analysis = analysis;
                        factory.ActivityName = itemAlg.m_AlgorithmName;
                        // MathType and MathGuid are copied verbatim from the row, so the code
                        // string and the GUID letter case reach the factory exactly as written in
                        // the table.
                        factory.MathType = itemAlg.m_MathType;
                        factory.MathGuid = itemAlg.m_AlgorithmGuid;
                        factorys.ActivityFactories.Add(factory);
                    }
                }

                // Groups are appended in table order whether or not they gained any factories.
                ret.Add(factorys);
            }
#endregion
            return ret;
        }
    }
}
