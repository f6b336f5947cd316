/*
 * Shows the wait cursor for the span of a using block, then brings back the cursor that was
 * current when it was created.
 */
using System;
using System.Windows.Forms;

namespace Shared.Utils
{
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor;

        public WaitCursor()
        {
            _previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = _previousCursor;
        }
    }
}
