using System;

namespace Shared.Utils
{


    /// <summary>
    /// EventReport argument class for both Progress and State event types.
    /// </summary>
    public class EventReportArgs : EventArgs
    {
        /// <summary>
        /// Progress or State event type
        /// </summary>
        public EventReport.EventType EventType;


        /// <summary>
        /// State event argument used to pass a new state number
        /// </summary>
        public int State;


        /// <summary>
        /// Progress event argument used to pass maximum progress value 
        /// </summary>
        public int MaxValue;

        /// <summary>
        /// Progress event argument used to pass minimum progress value 
        /// </summary>
        public int MinValue;

        /// <summary>
        /// Progress event argument used to pass the current progress value 
        /// </summary>
        public int Progress;


        /// <summary>
        /// Constructor for the State EventReport event argument
        /// </summary>
        /// <param name="state">New state number</param>
        public EventReportArgs(int state)
        {
            // The progress fields stay 0 for a state event, so handlers should check EventType
            // before reading any field.
            EventType = EventReport.EventType.State;
            State = state;
        }

        /// <summary>
        /// Constructor for the Progress EventReport event argument
        /// </summary>
        /// <param name="min">Minimum value progress</param>
        /// <param name="max">Maximum value of progress</param>
        /// <param name="value">Current progress within set min,max values</param>
        public EventReportArgs(int min, int max, int value)
        {
            // State stays 0 for a progress event. The value is meant to lie between min and max,
            // but no check is made here.
            EventType = EventReport.EventType.Progress;
            MinValue = min;
            MaxValue = max;
            Progress = value;
        }
    }


    /// <summary>
    /// EventReport instance class
    /// </summary>
    public class EventReport
    {
        /// <summary>
        /// EventReport external owner
        /// </summary>
        private object _owner;

        /// <summary>
        /// EventReport constructor
        /// </summary>
        /// <param name="owner">new owner of the instance</param>
        public EventReport(object owner)
        {
            // This owner, not the EventReport, is passed as the sender to every handler.
            _owner = owner;
        }


        /// <summary>
        /// EventReport Handler event
        /// </summary>
        /// 
        /// <param name="sender">Event sender</param>
        /// <param name="e">new EventReportArgs instance</param>
        /// 
        public delegate void EventsReportHandler(object sender, EventReportArgs e);

        /// <summary>
        /// Event EventReport is of type EventsReportHandler
        /// </summary>
        public event EventsReportHandler Handler;


        /// <summary>
        /// EventReport OnReportEvent is the main callback function to use when an EventsReportHandler is
        /// needed.
        /// </summary>
        /// <param name="e"></param>
        public void OnReportEvent(EventReportArgs e)
        {
            // Raising with no subscribers does nothing. Handlers run synchronously on the caller's
            // thread, so a UI handler raised from a worker thread must marshal to the UI thread
            // itself.
            Handler?.Invoke(_owner, e);
        }


        /// <summary>
        /// EventType enumeration
        /// </summary>
        public enum EventType
        {
            /// <summary>
            /// State event type
            /// </summary>
            State,

            /// <summary>
            /// Progress event type
            /// </summary>
            Progress,
            Status = State
        };
    }
}
