// Stand-in for the phone's UI thread: one thread that runs BeginInvokeOnMainThread work, timers and
// the app's async continuations, and tells when the app has gone idle.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace SpsDevice
{
    public sealed class MainLoop : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private int _queued, _operations, _timers;
        private long _lastWork;

        public MainLoop()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == _thread;

        public void Post(Action action)
        {
            Interlocked.Increment(ref _queued);
            _queue.Add(action);
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        /// <summary>Runs the function on the main thread and returns its result (or throws its exception).</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsMainThread)
                return func();
            T result = default;
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        public override SynchronizationContext CreateCopy() => this;

        // async void methods (event handlers, Command lambdas) count as work until they finish.
        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Interlocked.Increment(ref _timers);
            Timer timer = null;
            timer = new Timer(_ => Post(() =>
            {
                var again = false;
                try { again = callback(); }
                finally
                {
                    if (again)
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else
                    {
                        timer.Dispose();
                        Interlocked.Decrement(ref _timers);
                    }
                }
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Waits until no work is queued or running (work that waits for an answer from the user
        /// counts as idle) and nothing has run for a short while; false when maxMs passed first.
        /// </summary>
        public bool WaitIdle(int maxMs = 60000)
        {
            var start = Environment.TickCount64;
            while (Environment.TickCount64 - start < maxMs)
            {
                if (Volatile.Read(ref _queued) == 0 && Volatile.Read(ref _timers) == 0
                    && (Volatile.Read(ref _operations) <= 0 || Phone.Asking)
                    && Environment.TickCount64 - Volatile.Read(ref _lastWork) >= 150)
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { Phone.Print("Unhandled exception: " + e); }
                finally
                {
                    Volatile.Write(ref _lastWork, Environment.TickCount64);
                    Interlocked.Decrement(ref _queued);
                }
            }
        }
    }
}
