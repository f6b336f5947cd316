using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace RFViewer.Tests
{
    /// <summary>
    /// Runs the program the way a user starts it (Program.Main on its own STA thread) and plays
    /// the user's part on its windows: finds forms, clicks buttons, closes the program.
    /// </summary>
    internal sealed class ProgramHarness : IDisposable
    {
        private readonly Thread _thread;

        public MainForm Main { get; }

        public ProgramHarness(params string[] answers)
        {
            _thread = new Thread(() =>
            {
                // Mono posts every await continuation to one control made on the first UI thread
                // of the process, which ends with the first program run; rebind it to this one.
                var control = new Control();
                control.CreateControl();
                typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, control);
                typeof(MainForm).Assembly.EntryPoint.Invoke(null, null);
            });
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.IsBackground = true;
            _thread.Start();
            Main = WaitFor(() => OpenForms.OfType<MainForm>().FirstOrDefault(f => f.Visible), 60000);
            // A start asks only what its state calls for (no download question once a
            // configuration is stored), so an answer whose question does not come is skipped.
            foreach (string answer in answers)
            {
                try { Click(answer, 8000); }
                catch (TimeoutException) { }
            }
        }

        public static Form[] OpenForms
        {
            get
            {
                try { return Application.OpenForms.Cast<Form>().ToArray(); }
                catch (InvalidOperationException) { return new Form[0]; }
            }
        }

        public static T WaitFor<T>(Func<T> probe, int milliseconds = 20000) where T : class
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                T value = probe();
                if (value != null)
                {
                    return value;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("Timed out waiting for " + typeof(T).Name);
        }

        /// <summary>Waits for a visible button with this text on any open window and clicks it.</summary>
        public static void Click(string buttonText, int milliseconds = 20000)
        {
            Button button = WaitFor(() => OpenForms.Where(f => f.Visible).SelectMany(f => Buttons(f))
                .FirstOrDefault(b => b.Visible && b.Enabled && b.Text.Replace("&", "") == buttonText), milliseconds);
            button.BeginInvoke(new Action(button.PerformClick));
            Thread.Sleep(300);
        }

        private static Button[] Buttons(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => Buttons(c).Prepend(c as Button)).Where(b => b != null).ToArray();
        }

        /// <summary>Runs an action on the UI thread and waits for it.</summary>
        public void Ui(Action action)
        {
            Main.Invoke(action);
        }

        public T Ui<T>(Func<T> function)
        {
            return (T)Main.Invoke(function);
        }

        public void Dispose()
        {
            // Dialogs still open are dismissed first, as a user would before closing the program.
            for (int i = 0; i < 20 && _thread.IsAlive; i++)
            {
                // Save prompts are answered No; other dialogs are closed.
                foreach (Form form in OpenForms.Where(f => f != Main && f.Visible && !f.IsMdiChild))
                {
                    Button no = Buttons(form).FirstOrDefault(b => b.Text.Replace("&", "") == "No");
                    form.BeginInvoke(no != null ? new Action(no.PerformClick) : form.Close);
                }
                if (!Main.IsDisposed)
                {
                    Main.BeginInvoke(new Action(Main.Close));
                }
                _thread.Join(1000);
            }
        }
    }
}
