/*
 * Tracks one DXF section and routes its pairs. The first code 2 value becomes Name, a 0/POLYLINE
 * opens a PolyfaceMesh, and a 0/SEQEND releases that mesh into the host's Elements. Every other
 * pair goes to the open mesh, and pairs that arrive outside a mesh return false, which DXFReader
 * ignores.
 */
using System;

namespace JalneTec.Wpf3D.Core
{
    internal class Section
    {
        private DXFReader host;
        public string Name { get; set; }
        private PolyfaceMesh currentPolyfaceMesh;
        public Section(DXFReader host)
        {
            this.host = host;
        }
        public bool ParseNewPair()
        {
            if (this.host == null)
            {
                Console.WriteLine("ERROR: HOST DXFREADER IS NULL");
                return false;
            }
            if (2 == this.host.CurrentCode && string.IsNullOrEmpty(this.Name))
            {
                this.Name = host.CurrentValue;
                return true;
            }
            // Every POLYLINE is parsed as a polyface mesh. A second one before SEQEND is rejected
            // and the first stays open.
            if (this.host.CurrentCode == 0 && this.host.CurrentValue.Equals("POLYLINE"))
            {
                if (this.currentPolyfaceMesh == null)
                {
                    this.currentPolyfaceMesh = new PolyfaceMesh(this.host);
                    return true;
                }
                else { Console.WriteLine("ERROR: m_current_polyface_mesh HAS NOT BEEN RELEASED!"); return false; }
            }
            // A SEQEND with no open mesh is only logged and returns false.
            if (this.host.CurrentCode == 0 && this.host.CurrentValue.Equals("SEQEND"))
            {
                if (this.currentPolyfaceMesh != null)
                {
                    this.currentPolyfaceMesh.Release();
                    this.currentPolyfaceMesh = null;
                    return true;
                }
                else { Console.WriteLine("NO m_current_polyface_mesh TODO RELEASE!"); return false; }
            }
            if (this.currentPolyfaceMesh != null)
            {
                return this.currentPolyfaceMesh.ParseNewPair();
            }
            return false;
        }
        public void Release()
        {

        }

    }
}
