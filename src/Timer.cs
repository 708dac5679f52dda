using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    /// <summary>
    /// A timer on the game clock. The queue asks it each update whether it is due and fires it.
    /// </summary>
    public abstract class TimerBase
    {
        /// <summary>
        /// True when the timer has run for the last time and leaves the queue.
        /// </summary>
        internal abstract bool Update(GameTime gameTime);
    }

    /// <summary>
    /// Runs its handler once the delay has passed, then every period if the period is not zero.
    /// A timer made without a game time starts counting at the first update after it is posted,
    /// so a zero delay and period run it on that update.
    /// </summary>
    public class Timer : TimerBase
    {
        private TimeSpan? _start;
        private TimeSpan _delay;
        private TimeSpan _period;
        private TimerHandler _handler;

        public Timer(TimeSpan delay, TimeSpan period, TimerHandler handler)
        {
            _delay = delay;
            _period = period;
            _handler = handler;
        }

        public Timer(GameTime gameTime, TimeSpan length, TimerHandler handler)
            : this(length, TimeSpan.Zero, handler)
        {
            _start = gameTime.TotalGameTime;
        }

        /// <summary>
        /// How far the timer is through its delay, from 0 to 1.
        /// </summary>
        public float Progress(TimeSpan now)
        {
            if (_start == null || _delay <= TimeSpan.Zero)
            {
                return _start == null ? 0 : 1;
            }
            return MathHelper.Clamp((float)((now - _start.Value).TotalSeconds / _delay.TotalSeconds), 0, 1);
        }

        internal override bool Update(GameTime gameTime)
        {
            var now = gameTime.TotalGameTime;
            if (_start == null)
            {
                _start = now;
            }
            if (now - _start.Value < _delay)
            {
                return false;
            }
            bool last = _period <= TimeSpan.Zero;
            if (!last)
            {
                _start = _start.Value + _period;
                _delay = TimeSpan.Zero;
            }
            Fire(gameTime);
            return last;
        }

        protected virtual void Fire(GameTime gameTime)
        {
            _handler(gameTime);
        }
    }

    /// <summary>
    /// A one-shot timer whose handler gets the context it was posted with.
    /// </summary>
    public class ContextTimer : Timer
    {
        private ContextTimerHandler _contextHandler;
        private object _context;

        public ContextTimer(GameTime gameTime, TimeSpan length, ContextTimerHandler handler, object context)
            : base(gameTime, length, null)
        {
            _contextHandler = handler;
            _context = context;
        }

        protected override void Fire(GameTime gameTime)
        {
            _contextHandler(gameTime, _context);
        }
    }

    /// <summary>
    /// A timer whose length is made a little uneven, up to a tenth either way, so timers posted
    /// together do not all fire on the same frame.
    /// </summary>
    public class ChainTimer : Timer
    {
        private ChainTimer(TimeSpan length, TimerHandler handler)
            : base(length, TimeSpan.Zero, handler)
        { }

        public static void Post(TimerQueue queue, TimeSpan length, TimerHandler handler)
        {
            var fuzz = Helpers.RandomInRange(0.9f, 1.1f);
            queue.Post(new ChainTimer(TimeSpan.FromTicks((long)(length.Ticks * fuzz)), handler));
        }
    }

    /// <summary>
    /// The game's timers. Due timers run in the order they were posted; a handler may post or
    /// cancel timers, and timers it posts wait for the next update.
    /// </summary>
    public class TimerQueue
    {
        private List<TimerBase> _timers = new List<TimerBase>();

        public void Post(TimerBase timer)
        {
            _timers.Add(timer);
        }

        public void Cancel(TimerBase timer)
        {
            _timers.Remove(timer);
        }

        public void Update(GameTime gameTime)
        {
            foreach (var timer in _timers.ToArray())
            {
                // A timer cancelled by an earlier handler in this update does not run.
                if (_timers.Contains(timer) && timer.Update(gameTime))
                {
                    _timers.Remove(timer);
                }
            }
        }
    }
}
