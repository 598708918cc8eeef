// Stand-in for the Timers add-on's TimersManager: keeps one timer per owner and steps them on game time.
using System.Collections.Generic;

namespace Timers
{
    public static class TimersManager
    {
        private class Entry
        {
            public object Owner;
            public Timer Timer;
            public bool Removed;
        }

        private static readonly List<Entry> entries = new List<Entry>();

        /// <summary>
        /// Starts the timer for that owner; it replaces the owner's earlier timer.
        /// </summary>
        public static void SetTimer(object owner, Timer timer)
        {
            foreach (var e in entries)
            {
                if (ReferenceEquals(e.Owner, owner))
                {
                    e.Removed = true;
                }
            }
            entries.RemoveAll(e => e.Removed);
            if (timer != null)
            {
                entries.Add(new Entry { Owner = owner, Timer = timer });
            }
        }

        internal static void Step(float dt)
        {
            foreach (var e in entries.ToArray())
            {
                if (!e.Removed)
                {
                    e.Timer.Step(dt);
                }
            }
            entries.RemoveAll(e => e.Removed || e.Timer.Cleared || e.Timer.Done);
        }

        internal static void Reset()
        {
            foreach (var e in entries)
            {
                e.Removed = true;
            }
            entries.Clear();
        }
    }
}
