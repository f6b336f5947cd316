/*
 * Models one grid cell with its position, selection flag, on/dim/off state and a value carrying
 * frequency and brush color. CellPropertiesChanged fires whenever Selected, Value or State is
 * assigned, so a listener can redraw the cell. The event arguments carry no cell data, so handlers
 * read the sender's properties. SetValueAndState writes both fields and raises one event rather
 * than two.
 */
using System;
using System.Drawing;

namespace Shared
{
    public class CellPropertiesChangedEventArgs : EventArgs
    {
        public int TEST { get; set; }
    }

    public class CellProperties 
    {
        public enum CellState { OFF = 0, DIM = 1, ON = 2 };

        public class CellValues
        {
            public double Value { get; set; }
            public double Frequency { get; set; }
            public Color BrushColor { get; set; }
        };

        public int Row { get; set; }
        public int Col { get; set; }
        private bool _selected;
        private CellValues _value;
        private CellState _state;

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                OnCellPropertiesChanged(new CellPropertiesChangedEventArgs());
            }
        }

        public CellValues Value
        {
            get => _value;
            set
            {
                _value = value;
                OnCellPropertiesChanged(new CellPropertiesChangedEventArgs());
            }
        }

        public CellState State
        {
            get => _state;
            set
            {
                _state = value;
                OnCellPropertiesChanged(new CellPropertiesChangedEventArgs());
            }
        }
        /// <summary>
        /// Assigns the backing fields directly so that listeners see a single notification with
        /// both changes already applied.
        /// </summary>
        public void SetValueAndState(CellValues value, CellState state)
        {
            _value = value;
            _state = state;
            OnCellPropertiesChanged(new CellPropertiesChangedEventArgs());
        }

        public CellProperties(int row, int col, bool selected)
        {
            Row = row;
            Col = col;
            // This goes through the Value property, but no handler can have subscribed during
            // construction, so the base OnCellPropertiesChanged finds a null event and does
            // nothing. State and Selected are written to their fields directly.
            Value = null;
            _state = CellState.OFF;
            _selected = selected;
        }

        public CellProperties(int row, int col, bool selected, CellValues value)
        {
            Row = row;
            Col = col;
            Value = value;
            _state = CellState.OFF;
            _selected = selected;
        }

        // The event to handle updating the cell's brush color
        public event EventHandler CellPropertiesChanged;

        // Called to change the color of the cell programatically
        public virtual void OnCellPropertiesChanged(CellPropertiesChangedEventArgs e)
        {
            // The null-conditional call skips raising when there are no subscribers.
            CellPropertiesChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the change event without modifying any property, forcing listeners to refresh the
        /// cell's appearance.
        /// </summary>
        public void UpdateColor()
        {
            OnCellPropertiesChanged(new CellPropertiesChangedEventArgs());

        }
    }
}
