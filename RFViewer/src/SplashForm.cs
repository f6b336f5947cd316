/*
 * Shows a borderless splash image with a hand-drawn progress bar on its own STA background thread
 * while the instrument and DAQ managers load, and lets the main thread close it. ShowSplashScreen
 * starts the thread. ShowSplash creates and shows the form, clears WaitPlease under locker, loads
 * the managers (their progress events drive the bar), then runs the thread's message loop.
 * CloseSplash spins until WaitPlease is false, then re-enters itself on the splash thread through
 * Invoke and closes the form there. The static form, thread and flag fields are the state the two
 * threads share.
 */
using Shared;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace RFViewer
{
    public class SplashForm : Form
    {

        #region private members
        private static SplashForm _splashForm = null;
        private static Thread _splashThread = null;
        private IContainer components = null;
        private PictureBox ProgressBar_pictureBox;
        #endregion
        public static object locker = new object();
        /// <summary>
        /// Starts true, and ShowSplash sets it false once the form is visible. CloseSplash polls it
        /// under locker so it never touches the form before the form exists.
        /// </summary>
        public static bool WaitPlease = true;
        public int ProgressBarMinimum { get; set; }
        public int ProgressBarMaximum { get; set; }
        public int ProgressBarValue { get; set; }
        public string ProgressBarText { get; set; }
        #region Constructor

        /// <summary>
        /// The constructor is private, so ShowSplash creates the only instance. The bar starts at 0
        /// out of 0..100 with no text.
        /// </summary>
        private SplashForm()
        {
            InitializeComponent();
            ProgressBarMinimum = 0;
            ProgressBarMaximum = 100;
            ProgressBarValue = 0;
            ProgressBarText = "";
        }
        #endregion
        #region private methods
        /// <summary>
        /// Returns at once if a form already exists. The thread is a background thread, so it does
        /// not keep the process alive. It is STA because WinForms windows need that apartment.
        /// </summary>
        public static void ShowSplashScreen()
        {
            if (_splashForm != null)
                return;
            _splashThread = new Thread(new ThreadStart(SplashForm.ShowSplash))
            {
                IsBackground = true
            };
            _splashThread.SetApartmentState(ApartmentState.STA);
            _splashThread.Start();
        }

        public static void ShowSplash()
        {
            // Make sure it's only launched once.
            if (_splashForm == null)
                _splashForm = new SplashForm();
            _splashForm.TopMost = true;
            _splashForm.Show();
            lock (locker)
            {
                WaitPlease = false;
            }

            // Loading runs on the splash thread before its message loop starts. The handlers call
            // Refresh, which repaints immediately instead of queuing a paint.
            _splashForm.LoadManagers();

            try
            {
                // Runs the loop for the form that is already shown. It returns when CloseSplash
                // closes the form.
                Application.Run(_splashForm);
            }
            catch (Exception e)
            {
                Trace.Log("Error !!! " + e.Message, Trace.TraceLevel.info, true);
            }
        }

        /// <summary>
        /// START resets the value and sets the maximum to Code*2, and END clears the value and
        /// text. Any other text sets the value to Code. For example, START with Code 5 gives a
        /// maximum of 10, and a later Code 3 fills 30% of the bar.
        /// </summary>
        private void OnInstrumentManagreLoadingProgressEvent(object sender, EventArgs e)
        {
            InstrumentManagerEventArgs args = (InstrumentManagerEventArgs)e;

            if (args.Text.ToUpper() == "START")
            {
                ProgressBarValue = 0;
                ProgressBarMinimum = 0;
                ProgressBarMaximum = args.Code * 2;
                ProgressBarText = "Searching for instruments...";
            }
            else if (args.Text.ToUpper() == "END")
            {
                ProgressBarValue = 0;

                ProgressBarText = "";
            }
            else
            {
                ProgressBarValue = args.Code;
                ProgressBarText = "Searching for instruments...(" + args.Text + ")";
            }

            ProgressBar_pictureBox.Refresh();
        }
        private void OnDaqManagreLoadingProgressEvent(object sender, EventArgs e)
        {
            DaqManagerEventArgs args = (DaqManagerEventArgs)e;

            if (args.Text.ToUpper() == "START")
            {
                ProgressBarValue = 0;
                ProgressBarMinimum = 0;
                // Unlike the instrument handler, this adds to the current maximum. An instrument
                // maximum of 10 plus a DAQ START with Code 4 gives 18.
                ProgressBarMaximum += (args.Code * 2);
                ProgressBarText = "Searching for scanner...";
            }
            else if (args.Text.ToUpper() == "END")
            {
                ProgressBarValue = 0;

                ProgressBarText = "";
            }
            else
            {
                ProgressBarValue = args.Code;
                ProgressBarText = "Searching for scanner... (" + args.Text + ")";
            }

            ProgressBar_pictureBox.Refresh();
        }

        private void ProgressBar_pictureBox_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.Clear(ProgressBar_pictureBox.BackColor);
            // The fill is (value - min) / (max - min) of the box width, truncated. With value 3,
            // min 0, max 10 and width 566, that is 169.8, drawn as 169.
            int currentBarWidth = (int)((float)(ProgressBarValue - ProgressBarMinimum) / (float)(ProgressBarMaximum - ProgressBarMinimum) * ProgressBar_pictureBox.ClientSize.Width);
            e.Graphics.FillRectangle(Brushes.DarkOrange, 0, 0, currentBarWidth, ProgressBar_pictureBox.ClientSize.Height);
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString(ProgressBarText, this.Font, Brushes.Black, ProgressBar_pictureBox.ClientRectangle, sf);
            }


        }

        /// <summary>
        /// Instruments load before the DAQ, so the DAQ START adds to the maximum the instrument
        /// START set rather than being overwritten by it.
        /// </summary>
        public void LoadManagers()
        {
            List<string> instrumentExcludeList = new List<string>();
            ApplicationPreferences.Get(ApplicationPreferences.InstrumentExcludeList, ref instrumentExcludeList);

            Trace.Log("Create Instrument Manager",  Trace.TraceLevel.info, true);

            InstrumentManager.GetInstrumentManager(new EventHandler(OnInstrumentManagreLoadingProgressEvent),instrumentExcludeList);

            Trace.Log("Instrument Manager Created", Trace.TraceLevel.info, true);

            Trace.Log("Create Controller Manager", Trace.TraceLevel.info, true);

            DaqManager.GetDaqManager(new EventHandler(OnDaqManagreLoadingProgressEvent));

            Trace.Log("Controller Manager Created", Trace.TraceLevel.info, true);
        }

        private delegate void CloseSplashHandler(SplashTypeOfMessage typeOfMessage,string message,bool itWasRinvoked);

        /// <summary>
        /// External callers pass false and wait in the spin loop. The Invoke call passes true so
        /// the re-entered call skips the loop. Invoke is synchronous, so the caller returns only
        /// after the form has closed.
        /// </summary>
        public static void CloseSplash(SplashTypeOfMessage typeOfMessage,string message,bool itWasrinvoked)
        {
            CloseSplashHandler d = new CloseSplashHandler(CloseSplash);
            bool splashShown = false;
            while (!splashShown && !itWasrinvoked)
            {
                lock (locker)
                {
                    if (WaitPlease == false)
                    {
                        splashShown = true;
                    }
                }
            }
            // After a close, _splashThread is null, so later calls do nothing. _splashForm stays
            // set, which makes later ShowSplashScreen calls return early.
            if (_splashForm != null && _splashThread != null)
            {
                if (_splashForm.InvokeRequired)
                    _splashForm.Invoke(d, typeOfMessage,message,true);
                else
                {
                    switch (typeOfMessage)
                    {
                        case SplashTypeOfMessage.Success:
                            break;
                        case SplashTypeOfMessage.Warning:
                            break;
                        case SplashTypeOfMessage.Error:
                            // Only Error shows a message box, before the splash closes. Success
                            // and Warning just close it.
                            MessageBox.Show("Error");
                            break;
                    }
                    _splashForm.Close();
                    _splashThread = null;
                }
            }
        }

        #endregion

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SplashForm));
            this.ProgressBar_pictureBox = new PictureBox();
            ((ISupportInitialize)(this.ProgressBar_pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // ProgressBar_pictureBox
            // 
            this.ProgressBar_pictureBox.Location = new Point(0, 366);
            this.ProgressBar_pictureBox.Name = "ProgressBar_pictureBox";
            this.ProgressBar_pictureBox.Size = new Size(566, 18);
            this.ProgressBar_pictureBox.TabIndex = 2;
            this.ProgressBar_pictureBox.TabStop = false;
            this.ProgressBar_pictureBox.Paint += new PaintEventHandler(this.ProgressBar_pictureBox_Paint);
            // 
            // SplashForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(566, 384);
            this.Controls.Add(this.ProgressBar_pictureBox);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(2);
            this.Name = "SplashForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "TALTARIA TECHNOLOGIES";
            this.TopMost = true;
            ((ISupportInitialize)(this.ProgressBar_pictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
