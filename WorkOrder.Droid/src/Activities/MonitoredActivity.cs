/*
 * Exposes the activity's start, stop and destroy lifecycle callbacks as events, so other objects
 * can react without subclassing. Each event is raised after the base implementation runs, and
 * nothing happens when no handler is subscribed.
 */
using System;
using Android.App;

namespace WorkOrder.Droid.Activities
{
    public class MonitoredActivity : Activity
    {
        public event EventHandler Destroying;
        public event EventHandler Stopping;
        public event EventHandler Starting;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (Destroying != null)
            {
                Destroying(this, EventArgs.Empty);
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (Stopping != null)
            {
                Stopping(this, EventArgs.Empty);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (Starting != null)
            {
                Starting(this, EventArgs.Empty);
            }
        }
    }
}
