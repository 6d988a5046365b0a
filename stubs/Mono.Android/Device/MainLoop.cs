// Part of the Android stand-in's device: the one UI thread (a phone's main Looper). Every lifecycle
// call, event, RunOnUiThread and `await` continuation of the app runs on it, through the
// SynchronizationContext installed there. The device waits for the app to be idle: nothing queued or
// running, no async void method (event handler) unfinished, no HTTP request in flight.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace DroidDevice
{
    internal static class MainLoop
    {
        static BlockingCollection<Action> queue;

        static Thread thread;

        static volatile bool running;

        static UiSynchronizationContext context;

        internal static bool IsOnUiThread => Thread.CurrentThread == thread;

        internal static bool IsStarted => thread != null;

        internal static void Start()
        {
            HttpWatch.Listen();
            queue = new BlockingCollection<Action>();
            context = new UiSynchronizationContext(queue);
            var ready = new ManualResetEventSlim();
            var loopContext = context;
            thread = new Thread(() => Loop(queue, loopContext, ready)) { IsBackground = true, Name = "UI thread" };
            thread.Start();
            ready.Wait();
        }

        internal static void Stop()
        {
            queue?.CompleteAdding();
            thread?.Join(5000);
            thread = null;
        }

        static void Loop(BlockingCollection<Action> actions, UiSynchronizationContext loopContext, ManualResetEventSlim ready)
        {
            SynchronizationContext.SetSynchronizationContext(loopContext);
            ready.Set();
            foreach (var action in actions.GetConsumingEnumerable())
            {
                running = true;
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    Device.AppCrashed(exception);
                }
                finally
                {
                    running = false;
                }
            }
        }

        internal static void Post(Action action) => Post(queue, action);

        /// <summary>Work for a loop that has been stopped (the app's process ended) is dropped.</summary>
        static void Post(BlockingCollection<Action> actions, Action action)
        {
            try
            {
                actions?.Add(action);
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>Runs the action on the UI thread and waits for it; the device's own errors come back to the caller.</summary>
        internal static T Invoke<T>(Func<T> function)
        {
            if (IsOnUiThread)
            {
                return function();
            }
            if (thread == null)
            {
                throw new DeviceException("The device is not started.");
            }
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (DeviceException exception)
                    {
                        error = exception;
                    }
                    catch (Exception exception)
                    {
                        Device.AppCrashed(exception);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (error != null)
            {
                throw new DeviceException(error.Message);
            }
            return result;
        }

        internal static void Invoke(Action action) => Invoke(() =>
        {
            action();
            return 0;
        });

        /// <summary>
        /// Waits until nothing is queued or running, no async void method is unfinished and no HTTP
        /// request is in flight; then, for at most TimerWait, until the timers set since
        /// timersBefore (null: none) have run out (the app's click debounce is such a timer: a tap
        /// made before it runs out is ignored, as a too-quick second tap on a phone).
        /// </summary>
        internal static bool WaitIdle(TimeSpan timeout, HashSet<object> timersBefore)
        {
            if (thread == null || IsOnUiThread)
            {
                return true;
            }
            var watch = Stopwatch.StartNew();
            int quietChecks = 0;
            TimeSpan quietSince = TimeSpan.Zero;
            var started = new HashSet<object>();
            int timersOutChecks = 0;
            while (watch.Elapsed < timeout)
            {
                bool idle = queue.Count == 0 && !running && context.Operations == 0 && HttpWatch.InFlight == 0;
                quietChecks = idle ? quietChecks + 1 : 0;
                if (quietChecks == 1)
                {
                    quietSince = watch.Elapsed;
                    started = SetTimers();
                    started.ExceptWith(timersBefore ?? started);
                }
                timersOutChecks = idle && !started.Overlaps(SetTimers()) ? timersOutChecks + 1 : 0;
                if (quietChecks >= 3 && (timersOutChecks >= 3 || watch.Elapsed - quietSince > TimerWait))
                {
                    return true;
                }
                Thread.Sleep(10);
            }
            return false;
        }

        internal static readonly TimeSpan TimerWait = TimeSpan.FromSeconds(2);

        static readonly Type TimerQueue = typeof(Timer).Assembly.GetType("System.Threading.TimerQueue");

        /// <summary>The timers of the process that are set and not yet run out, read from the runtime's timer queues as a debugger reads them.</summary>
        internal static HashSet<object> SetTimers()
        {
            var timers = new HashSet<object>();
            foreach (object timerQueue in (Array)TimerQueue.GetProperty("Instances", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
            {
                using (((Lock)TimerQueue.GetProperty("SharedLock", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(timerQueue)).EnterScope())
                {
                    timers.UnionWith((IEnumerable<object>)TimerQueue.GetMethod("GetTimersForDebugger", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(timerQueue, null));
                }
            }
            return timers;
        }

        /// <summary>Continuations go back to the loop that was running when they began, and are dropped once it has stopped.</summary>
        class UiSynchronizationContext : SynchronizationContext
        {
            readonly BlockingCollection<Action> actions;

            public UiSynchronizationContext(BlockingCollection<Action> actions)
            {
                this.actions = actions;
            }

            public override void Post(SendOrPostCallback callback, object state) => MainLoop.Post(actions, () => callback(state));

            public override void Send(SendOrPostCallback callback, object state) => Invoke(() => callback(state));

            int operations;

            /// <summary>The async void methods (and delayed posts) begun on this loop and not yet finished.</summary>
            internal int Operations => Volatile.Read(ref operations);

            public override void OperationStarted() => Interlocked.Increment(ref operations);

            public override void OperationCompleted() => Interlocked.Decrement(ref operations);

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>Counts the HTTP requests in flight, from the events HttpClient reports.</summary>
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int inFlight;

        static IDisposable subscription;

        internal static int InFlight => Volatile.Read(ref inFlight);

        internal static void Listen()
        {
            if (subscription == null)
            {
                subscription = DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
            }
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref inFlight);
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref inFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }

    /// <summary>A command the device can't carry out (no such view, no dialog open...).</summary>
    public class DeviceException : Exception
    {
        public DeviceException(string message) : base(message)
        {
        }
    }
}
