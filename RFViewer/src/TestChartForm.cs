/*
 * Draws a test line chart of the first probe's results in Data. OnPaint rebuilds the plot area
 * from the client size on every paint, and ResizeRedraw makes resizing repaint. It turns each
 * sample into a world point, maps it to pixels with Point2D, and joins neighbouring points with
 * blue lines. The world window is fixed at x 0..100000 and y -50..50.
 */
using Shared;
using System.Drawing;
using System.Windows.Forms;

namespace RFViewer
{
    public class TestChartForm : Form
    {
        public ScanResults Data;
        private Rectangle _plotArea;
        /// <summary>
        /// Never assigned, so it is 0.
        /// </summary>
        private readonly float xMin;
        private System.ComponentModel.IContainer components = null;
        private readonly float xMax = 100000;
        private readonly float yMin = -50;
        private readonly float yMax = 50;
        private readonly int _offset = 30;

        public TestChartForm()
        {
            InitializeComponent();
            SetStyle(ControlStyles.ResizeRedraw, true);
        }
     
        protected override void OnPaint(PaintEventArgs e)
        {
            // Data must be set before the first paint, and Data[0] must be a SingleProbeValues.
            // Otherwise this method throws NullReferenceException.
            Text = Data.Description;
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            // The frame leaves a 35-pixel margin. The plot area is then inset a further 30 pixels,
            // so an 800x450 client gives a plot area at (65,65) of size 670x320.
            Rectangle rect1 = new Rectangle(35, 35, this.ClientRectangle.Width - 70, this.ClientRectangle.Height - 70);

            graphics.DrawRectangle(Pens.LightCoral, rect1);


            this._plotArea = new Rectangle(rect1.Location, rect1.Size);
            this._plotArea.Inflate(-_offset, -_offset);

            graphics.DrawRectangle(Pens.Black, _plotArea);

            PointF[] pts = new PointF[((Data[0] as SingleProbeValues).Results.Data.Length)];

            for (int i = 0; i < (Data[0] as SingleProbeValues).Results.Data.Length; ++i)
            {
                // X is the sample index times 100, and Y is the value plus 107. A sample of -100
                // gives y 7, and any sample at index above 1000 falls past xMax.
                double f = (Data[0] as SingleProbeValues).Results.Data[i] + 107;
                pts[i] = new PointF((float)i * 100, (float)f);
            }
            for (int i = 1; i < (Data[0] as SingleProbeValues).Results.Data.Length; ++i)
            {
                graphics.DrawLine(Pens.Blue, Point2D(pts[i - 1]), Point2D(pts[i]));
            }
        }
        private PointF Point2D(PointF ptF)
        {
            PointF dest = new PointF();
            // Points outside the window become NaN, and NaN carries through to the pixel
            // coordinates.
            if (ptF.X < this.xMin | ptF.X > this.xMax |
                ptF.Y < this.yMin | ptF.Y > this.yMax)
            {
                ptF.X = float.NaN;
                ptF.Y = float.NaN;
            }
            // In the 670x320 area at (65,65), x 50000 maps to 65 + 50000*670/100000 = 400. Y 0
            // maps to 385 - 50*320/100 = 225, because Y grows downward.
            dest.X = this._plotArea.X + (ptF.X - this.xMin) *
                                     this._plotArea.Width / (this.xMax - this.xMin);
            dest.Y = this._plotArea.Bottom - (ptF.Y - this.yMin) *
                                        this._plotArea.Height / (this.yMax - this.yMin);
            return dest;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TestChartForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Name = "TestChartForm";
            this.Text = "TestChartForm";
            this.ResumeLayout(false);
        }
    }
}
