using System.Xml;
using Display;
using Xunit;

namespace Tests.DisplayTests
{
    public class ConditionTests
    {
        private static Condition Sample()
        {
            Condition condition = new Condition();
            condition.m_YSignalType = 11;
            condition.m_YDataType = 1;
            condition.m_bGrid = true;
            condition.m_bStatItem[2] = true;
            condition.m_Cursor.ChangeCursorType(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
            condition.m_Scale.ChangeYCoordValue(-5, 5);
            condition.m_CycleMachine.m_nOrderUp = 8;
            return condition;
        }

        [Fact]
        public void SaveAndLoadKeepTheLineSettings()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("Line");
            doc.AppendChild(node);
            Sample().Save(node);

            Condition loaded = new Condition();
            loaded.Load(node, 2);
            Assert.Equal(11, loaded.m_YSignalType);
            Assert.Equal(1, loaded.m_YDataType);
            Assert.True(loaded.m_bGrid);
            Assert.True(loaded.m_bStatItem[2]);
            Assert.False(loaded.m_bStatItem[1]);
            Assert.Equal(CURSOR_TYPE.CURSOR_TYPE_DOUBLE, loaded.m_Cursor.GetCursorType());
            Assert.Equal(5.0, loaded.m_Scale.m_dbSingleCoordMaxY);
            Assert.Equal(8, loaded.m_CycleMachine.m_nOrderUp);
        }

        [Fact]
        public void CloneOwnsItsCursorScaleAndStatItems()
        {
            Condition source = Sample();
            Condition clone = source.Clone();
            clone.m_Cursor.ChangeCursorType(CURSOR_TYPE.CURSOR_TYPE_NONE);
            clone.m_Scale.m_dbSingleCoordMaxY = 9;
            clone.m_bStatItem[2] = false;
            clone.m_CycleMachine.m_nOrderUp = 1;
            Assert.Equal(CURSOR_TYPE.CURSOR_TYPE_DOUBLE, source.m_Cursor.GetCursorType());
            Assert.Equal(5.0, source.m_Scale.m_dbSingleCoordMaxY);
            Assert.True(source.m_bStatItem[2]);
            Assert.Equal(8, source.m_CycleMachine.m_nOrderUp);
        }

        [Fact]
        public void CopyDataFallsBackToTheLastSupportedCursor()
        {
            Condition source = Sample();
            source.m_YSignalType = 1;
            source.m_YDataType = 0;
            source.m_Cursor.ChangeCursorType(CURSOR_TYPE.CURSOR_TYPE_FOUR);
            Condition target = new Condition();
            target.CopyData(source);
            Assert.Equal(CURSOR_TYPE.CURSOR_TYPE_FOUR, target.m_Cursor.GetCursorType());

            source.m_YSignalType = 13;
            target.CopyData(source);
            Assert.Equal(CURSOR_TYPE.CURSOR_TYPE_SINGLE, target.m_Cursor.GetCursorType());
        }

        [Fact]
        public void DeltaReadingDependsOnSignalAndDataType()
        {
            Condition condition = new Condition();
            condition.m_YSignalType = 8;
            Assert.False(condition.IsCanUseDelta());
            condition.m_YSignalType = 63;
            condition.m_YDataType = 1;
            Assert.True(condition.IsCanUseDelta());
            condition.m_YSignalType = 100;
            Assert.False(condition.IsCanUseDelta());
        }
    }
}
