// Part of the iOS stand-in: the device's one UI thread. Awaited continuations, InvokeOnMainThread and
// BeginInvokeOnMainThread run here; the device waits until it is idle before it shows the screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace iOSDevice
{
    public sealed class MainLoop : SynchronizationContext
    {
        static int requestsInFlight;
        static readonly object listening = new object();
        static IDisposable httpSubscription;

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly List<Exception> errors = new List<Exception>();
        int operations;
        int running;
        Thread thread;
        DateTime lastWork = DateTime.UtcNow;

        public static MainLoop Current { get; private set; } = new MainLoop();

        /// <summary>Errors that the app did not catch (on a phone, a crash), in the order they came.</summary>
        public List<Exception> Errors => errors;

        public bool IsRunning => thread != null;
        public bool IsUIThread => Thread.CurrentThread == thread;

        internal static MainLoop Create()
        {
            Current = new MainLoop();
            ListenToHttp();
            return Current;
        }

        /// <summary>Pumps the queue on the calling thread until Stop.</summary>
        public void Run(Action first)
        {
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            if (first != null)
            {
                Execute(first);
            }
            foreach (var work in queue.GetConsumingEnumerable())
            {
                Execute(work);
            }
        }

        /// <summary>Starts the pump on a thread of its own and returns when the first work is done.</summary>
        public void Start(Action first)
        {
            var started = new ManualResetEventSlim();
            var pump = new Thread(() => Run(() =>
            {
                try
                {
                    first();
                }
                finally
                {
                    started.Set();
                }
            }));
            pump.IsBackground = true;
            pump.Name = "UI";
            pump.Start();
            started.Wait();
        }

        public void Stop()
        {
            queue.CompleteAdding();
        }

        void Execute(Action work)
        {
            Interlocked.Increment(ref running);
            try
            {
                work();
            }
            catch (Exception error)
            {
                // A phone app ends on an uncaught exception, but here the exception is only
                // recorded and the pump goes on to the next queued work.
                Crashed(error);
            }
            finally
            {
                lastWork = DateTime.UtcNow;
                Interlocked.Decrement(ref running);
            }
        }

        /// <summary>Counts the error as a crash of the app, whichever thread it came on, and returns it.</summary>
        internal Exception Crashed(Exception error)
        {
            lock (errors)
            {
                errors.Add(error);
            }
            Console.Error.WriteLine("CRASH: " + error);
            return error;
        }

        public void Post(Action work)
        {
            // Before Run has given the loop a thread, work runs at once on the caller's thread,
            // where the base SynchronizationContext.Post would queue it to the thread pool.
            if (!IsRunning)
            {
                work();
                return;
            }
            lastWork = DateTime.UtcNow;
            // After Stop, work posted here is dropped without running and without an error.
            if (!queue.IsAddingCompleted)
            {
                queue.Add(work);
            }
        }

        public void Send(Action work)
        {
            if (!IsRunning || IsUIThread)
            {
                work();
                return;
            }
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try
                    {
                        work();
                    }
                    catch (Exception error)
                    {
                        failure = error;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (failure != null)
            {
                throw failure;
            }
        }

        public void PostAfter(TimeSpan delay, Action work)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                Post(work);
            }, null, delay, Timeout.InfiniteTimeSpan);
        }

        public override void Post(SendOrPostCallback callback, object state) => Post(() => callback(state));
        public override void Send(SendOrPostCallback callback, object state) => Send(() => callback(state));
        /// <summary>
        /// The base CreateCopy makes a new SynchronizationContext, but here every copy is this same
        /// loop, so captured continuations all come back to one queue.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;
        /// <summary>
        /// The base OperationStarted and OperationCompleted do nothing, while here they count
        /// started operations, such as unfinished async void methods, for IsIdle.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>Nothing queued or running, no async void handler unfinished, no HTTP request in flight.</summary>
        public bool IsIdle => queue.Count == 0 && Volatile.Read(ref running) == 0 && Volatile.Read(ref operations) <= 0 && Volatile.Read(ref requestsInFlight) <= 0;

        /// <summary>Waits until the app has been idle for a short quiet time, or the timeout has passed.</summary>
        public bool WaitIdle(TimeSpan timeout)
        {
            if (!IsRunning || IsUIThread)
            {
                return true;
            }
            var end = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < end)
            {
                if (IsIdle && DateTime.UtcNow - lastWork > TimeSpan.FromMilliseconds(60))
                {
                    Thread.Sleep(20);
                    if (IsIdle)
                    {
                        return true;
                    }
                }
                Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>HttpClient tells its DiagnosticListener when a request starts and stops; the device counts them.</summary>
        static void ListenToHttp()
        {
            lock (listening)
            {
                if (httpSubscription != null)
                {
                    return;
                }
                httpSubscription = DiagnosticListener.AllListeners.Subscribe(new ListenerObserver());
            }
        }

        sealed class ListenerObserver : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this, (name, request, context) => true);
                }
            }

            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                {
                    Interlocked.Increment(ref requestsInFlight);
                }
                else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref requestsInFlight);
                    Current.lastWork = DateTime.UtcNow;
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
