// Stand-in of the Silverlight runtime (System.Windows.Threading): one UI thread that the host pumps.
// Posted work, timers and async completions (through the SynchronizationContext) run there; time
// moves only when the host waits. Not Silverlight's code.
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private static Dispatcher _current;
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly List<DispatcherTimer> _timers = new List<DispatcherTimer>();
        private int _pendingOperations;

        /// <summary>
        /// The UI thread's dispatcher; the host makes a new one for each run.
        /// </summary>
        internal static Dispatcher Current
        {
            get { return _current ?? (_current = new Dispatcher()); }
            set { _current = value; }
        }

        internal TimeSpan Now { get; private set; }

        public void BeginInvoke(Action a)
        {
            lock (_queue)
            {
                _queue.Enqueue(a);
                Monitor.PulseAll(_queue);
            }
        }

        internal void AddTimer(DispatcherTimer timer)
        {
            if (!_timers.Contains(timer))
            {
                _timers.Add(timer);
            }
        }

        internal void OperationStarted()
        {
            Interlocked.Increment(ref _pendingOperations);
        }

        internal void OperationCompleted()
        {
            lock (_queue)
            {
                _pendingOperations--;
                Monitor.PulseAll(_queue);
            }
        }

        /// <summary>
        /// Runs posted work until none is queued and no async operation is still under way.
        /// </summary>
        internal void Drain()
        {
            DateTime giveUp = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                Action next = null;
                lock (_queue)
                {
                    if (_queue.Count > 0)
                    {
                        next = _queue.Dequeue();
                    }
                    else if (_pendingOperations <= 0 || DateTime.UtcNow > giveUp)
                    {
                        return;
                    }
                    else
                    {
                        Monitor.Wait(_queue, 100);
                    }
                }
                if (next != null)
                {
                    Invoke(next);
                }
            }
        }

        /// <summary>
        /// Moves the clock on, firing each timer as it falls due.
        /// </summary>
        internal void Advance(TimeSpan span)
        {
            TimeSpan deadline = Now + span;
            Drain();
            while (true)
            {
                DispatcherTimer due = null;
                foreach (DispatcherTimer t in _timers)
                {
                    if (t.IsEnabled && t.Due <= deadline && (due == null || t.Due < due.Due))
                    {
                        due = t;
                    }
                }
                if (due == null)
                {
                    break;
                }
                Now = due.Due;
                due.Due = Now + due.Step;
                Invoke(due.RaiseTick);
                Drain();
            }
            Now = deadline;
        }

        /// <summary>
        /// Runs a handler; what escapes it goes to Application.UnhandledException.
        /// </summary>
        internal static void Invoke(Action a)
        {
            try
            {
                a();
            }
            catch (Exception ex)
            {
                if (!Application.ReportUnhandled(ex))
                {
                    throw;
                }
            }
        }
    }

    public class DispatcherTimer
    {
        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get; private set; }
        internal TimeSpan Due { get; set; }

        internal TimeSpan Step
        {
            get { return Interval > TimeSpan.Zero ? Interval : TimeSpan.FromMilliseconds(1); }
        }

        public event EventHandler Tick;

        public void Start()
        {
            Dispatcher d = Dispatcher.Current;
            Due = d.Now + Step;
            IsEnabled = true;
            d.AddTimer(this);
        }

        public void Stop()
        {
            IsEnabled = false;
        }

        internal void RaiseTick()
        {
            if (Tick != null)
            {
                Tick(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Sends async completions (WebClient's) to the UI thread and counts the operations under way.
    /// </summary>
    internal class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher _dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _dispatcher.BeginInvoke(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            d(state);
        }

        public override void OperationStarted()
        {
            _dispatcher.OperationStarted();
        }

        public override void OperationCompleted()
        {
            _dispatcher.OperationCompleted();
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
