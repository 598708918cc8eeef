// Stand-in for the Timers add-on's Timer: calls back every interval seconds of game time, a set number of times.
using System;

namespace Timers
{
    public class Timer
    {
        private readonly float interval;
        private readonly uint repeats;
        private readonly Action callback;
        private uint fired;
        private float elapsed;
        private bool paused;
        internal bool Cleared;

        public Timer(float interval, uint repeats, Action callback)
        {
            this.interval = interval;
            this.repeats = repeats;
            this.callback = callback;
        }

        internal bool Done
        {
            get { return fired >= repeats; }
        }

        /// <summary>
        /// Seconds until the last repeat; 0 once all repeats have run.
        /// </summary>
        public float RemainingTime()
        {
            if (Done)
            {
                return 0f;
            }
            return Math.Max(0f, (repeats - fired) * interval - elapsed);
        }

        public void SetPaused(bool paused)
        {
            this.paused = paused;
        }

        /// <summary>
        /// True while paused, and also once all repeats have run.
        /// </summary>
        public bool IsPaused()
        {
            return paused || Done;
        }

        public void MustBeCleared()
        {
            Cleared = true;
        }

        internal void Step(float dt)
        {
            if (paused || Cleared || Done)
            {
                return;
            }
            elapsed += dt;
            while (elapsed >= interval && !Done && !paused && !Cleared)
            {
                elapsed -= interval;
                fired++;
                callback?.Invoke();
            }
        }
    }
}
