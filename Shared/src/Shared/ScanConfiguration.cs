/*
 * Holds the data for one scan (a frequency, a reference antenna choice and the raw result values)
 * and the event arguments used to report scan progress and per-cell results.
 */
using System;

namespace Shared
{
    public class ScanConfiguration
    {
        public long Frequency;      // Hertz   //  frequency used for this configuration
        public Daq.ReferenceAntenna ReferenceAntenna = Daq.ReferenceAntenna.RFAntennaAutoSelect;
        public UInt16[] ScanResult;  // 16X24 matrix (MIN/MAX/AVG of 128 samples) //  ushort[384]
    }

    #region Scan events
    public class ScanEventArgs : EventArgs
    {
        public enum ScanEventType
        {
            ScanProgress,
            ScanBegin,
            ScanCompleted,
            ScanResultsCleared,
            ScanResultsUpdated,
            /// <summary>
            /// The members from here on are aliases sharing the numeric values of the first five;
            /// for example, Failed equals ScanBegin and Logger equals ScanProgress, so a handler
            /// cannot tell an alias from the member it shares a value with.
            /// </summary>
            Completed = ScanCompleted,
            ResultAdded = ScanResultsUpdated,
            ResultsCleared = ScanResultsCleared,
            StateUpdate = ScanResultsUpdated,
            Logger = ScanProgress,
            ScanError = ScanResultsCleared,
            Results = ScanResultsUpdated,
            Message = ScanResultsCleared,
            Failed = ScanBegin,
            ResultsComplete = ScanProgress
        }
        public ScanEventType EventType { get; set; }
        public int Row { get; set; }                        // row in the current table
        public int Column { get; set; }                     // column in the current table
        public double Value { get; set; }                   // ScanParameter.Value
        public CellProperties.CellState State { get; set; } // ScanParameter.State
    }
    #endregion
}
