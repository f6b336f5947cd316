/*
 * Runs a subclass's Execute on a dedicated thread that can be restarted: Start clears KeepRunning,
 * polls every 100 ms until the previous thread has finished, then builds a fresh thread and sets
 * KeepRunning back to true before starting it.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Shared
{
    public abstract class BaseThread
    {
        private Thread _thread;
        public bool KeepRunning;

        protected BaseThread()
        {
            KeepRunning = false;
            _thread = new Thread(Execute);
        }

        public async Task WaitNotAlive()
        {
            KeepRunning = false;

            while (IsAlive)
            {
                await Task.Delay(100);
            }
        }

        public async void Start()
        {
            await WaitNotAlive();
            // A Thread object cannot be started twice, so each Start creates a new one.
            _thread = new Thread(Execute);
            KeepRunning = true;
            _thread.Start();
        }

        public void Join()
        {
            _thread.Join();
        }

        public bool IsAlive => _thread.IsAlive;

        public abstract void Execute();
    }
}
