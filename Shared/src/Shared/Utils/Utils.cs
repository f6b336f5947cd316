/*
 * Copies a control's image to the clipboard, asking an RFScanView3D for its own image through
 * CopyImage and drawing any other control with DrawToBitmap at its current size.
 */
using System.Drawing;
using System.Windows.Forms;
using SharedControls;

namespace Shared.Utils
{
    public class Utils
    {
        public static void CopyImageToClipboard(Control control)
        {
            Bitmap bm;

            if (control as RFScanView3D != null)
            {
                RFScanView3D rs = (RFScanView3D)control;

                bm = rs.CopyImage();

                Clipboard.SetImage(bm);

                return;
            }


            bm = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bm, new Rectangle(0, 0, bm.Width, bm.Height));
            Clipboard.SetImage(bm);
        }
    }
}
