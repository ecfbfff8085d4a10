using System.IO;
using JalneTec.Wpf3D.Core;
using Xunit;

namespace Tests.JalneTec.Wpf3D.CoreTests
{
    public class DxfFileDllTests
    {
        [Fact]
        public void Readdxf12_ReadsTheNodesAndLinesOfADxfR12File()
        {
            // Two LINEs sharing the corner (1,0,0) and an open 3-vertex POLYLINE from (1,0,0) up to (1,2,3).
            string file = Path.Combine(Path.GetTempPath(), "dxf12test.dxf");
            File.WriteAllText(file, string.Join("\n",
                "0", "SECTION", "2", "HEADER", "9", "$ACADVER", "1", "AC1009", "0", "ENDSEC",
                "0", "SECTION", "2", "ENTITIES",
                "0", "LINE", "8", "A", "10", "0.0", "20", "0.0", "30", "0.0", "11", "1.0", "21", "0.0", "31", "0.0",
                "0", "LINE", "8", "A", "10", "1.0", "20", "0.0", "30", "0.0", "11", "1.0", "21", "2.0", "31", "0.0",
                "0", "POLYLINE", "8", "B", "66", "1", "70", "0",
                "0", "VERTEX", "8", "B", "10", "1.0", "20", "0.0", "30", "0.0",
                "0", "VERTEX", "8", "B", "10", "1.0", "20", "2.0", "30", "3.0",
                "0", "VERTEX", "8", "B", "10", "1.0", "20", "2.0", "30", "0.0",
                "0", "SEQEND", "0", "ENDSEC", "0", "EOF", ""));
            DxfFileDll dxf = new DxfFileDll();
            dxf.SetFileName(file);
            Assert.True(dxf.Readdxf12());
            File.Delete(file);

            Assert.Equal(4, dxf.GetTotalNodes());
            Assert.Equal(4, dxf.GetTotalLine());
            Assert.Equal(2, dxf.GetTotalPart());
            bool ok = false;
            Assert.Equal(3.0, dxf.GetNodeParamIndexData(3, 2, ref ok));
            Assert.True(ok);
            // Line 2 is the polyline's first segment, from node 2 (1,0,0) to node 4 (1,2,3); node numbers are 1-based.
            Assert.Equal(2, dxf.GetLineParamIndexData(2, 0, ref ok));
            Assert.Equal(4, dxf.GetLineParamIndexData(2, 1, ref ok));
            dxf.GetLineParamIndexData(4, 0, ref ok);
            Assert.False(ok);
        }
    }
}
