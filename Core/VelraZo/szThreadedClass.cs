using System.Threading;
using Core;

namespace VelraZo
{
    /// <summary>
    /// While Enabled is on, a background thread raises OnRun again and again with a short sleep
    /// between calls; turning it off lets the thread end after its current call.
    /// </summary>
    public class szThreadedClass
    {
        public event OnRun OnRun;

        private volatile bool enabled;
        private Thread thread;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (value == enabled)
                {
                    return;
                }

                enabled = value;
                if (value)
                {
                    thread = new Thread(Run);
                    thread.Name = GetType().Name;
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
        }

        private void Run()
        {
            while (enabled)
            {
                if (OnRun != null)
                {
                    OnRun(this);
                }

                Thread.Sleep(10);
            }
        }
    }
}
