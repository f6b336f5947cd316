/*
 * Holds probe grid positions and hands them out from a list one at a time in order.
 */
namespace Shared
{
    public class ProbeLocation
    {
        public byte Row;
        public byte Col;
        public short ResolutionPoint;           // 1 based
        public short TotalResolutionPoints;     // 1 based

        public bool InterleavedScan;

        /// <summary>
        /// Starts at row 0, column 0 with a single resolution point, not interleaved.
        /// </summary>
        public ProbeLocation()
        {
            Row = 0;
            Col = 0;
            ResolutionPoint = 1;
            TotalResolutionPoints = 1;
            InterleavedScan = false;
        }

        /// <summary>
        /// Copies every field, so the new instance can be changed without affecting the source.
        /// </summary>
        public ProbeLocation(ProbeLocation probeLocation)
        {
            Row = probeLocation.Row;
            Col = probeLocation.Col;
            ResolutionPoint = probeLocation.ResolutionPoint;
            TotalResolutionPoints = probeLocation.TotalResolutionPoints;
            InterleavedScan = probeLocation.InterleavedScan;
        }
    }

    /// <summary>
    /// A List with a forward cursor. GetNext returns items in index order and null once past the
    /// end, until Reset starts over. Add and Clear do not move the cursor.
    /// </summary>
    public class ProbeLocationList : System.Collections.Generic.List<ProbeLocation>
    {
        private int _index;

        public ProbeLocationList()
        {
            _index = 0;
        }

        public void Reset() { _index = 0; }

        public ProbeLocation GetNext()
        {
            if (_index < Count)
            {
                return this[_index++];
            }

            return null;
        }
    }
}
