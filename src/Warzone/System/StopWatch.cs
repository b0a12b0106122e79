/*
 * Counts elapsed time frame by frame for a set duration, with optional repeating or one-shot
 * interval events. Each start method resets all state first. UpdateTime must then be called every
 * frame: it adds Time.deltaTime, raises OnIntervalReached when an interval has passed and raises
 * OnTimeIsUp once when the total is reached.
 */
using System;
using UnityEngine;

namespace Warzone.System
{
    public class Stopwatch
    {
        public float TotalRunningTime;
        public float TimePastSinceStart;
        public bool Running;

        private bool TimeUpEventAlreadySent;

        private float IntervalTime;
        private float IntervalTimeCount;
        private bool SingleInterval;

        public bool TimeIsUp { get { return TimePastSinceStart >= TotalRunningTime; } }

        public event Action OnTimeIsUp = () => { };
        public event Action OnIntervalReached = () => { };

        public void Start(float time)
        {
            Reset();

            TotalRunningTime = time;
            Running = true;
        }

        public void StartWithIntervals(float time, float intervalTime)
        {
            Reset();

            IntervalTime = intervalTime;
            TotalRunningTime = time;

            // A total under 0.01 means run without end, so only interval events fire.
            if (TotalRunningTime < .01f)
            {
                TotalRunningTime = Mathf.Infinity;
            }
            Running = true;
        }

        public void StartWithSingleInerval(float time, float intervalTime)
        {
            Reset();
            IntervalTime = intervalTime;
            SingleInterval = true;
            TotalRunningTime = time;

            // Here only an exact 0 is treated as endless.
            if (TotalRunningTime == 0)
            {
                TotalRunningTime = Mathf.Infinity;
            }
            Running = true;
        }

        private void Reset()
        {
            TimeUpEventAlreadySent = false;
            TimePastSinceStart = 0;
            // An infinite interval means plain Start raises no interval events.
            IntervalTime = Mathf.Infinity;
            IntervalTimeCount = 0;
            SingleInterval = false;
        }

        public void Stop()
        {
            Running = false;
        }

        public void UpdateTime()
        {
            if (!Running)
            {
                return;
            }

            TimePastSinceStart += Time.deltaTime;
            // Clamping stops elapsed time at the total, so TimeIsUp turns true on the frame the
            // total is reached.
            TimePastSinceStart = Mathf.Min(TotalRunningTime, TimePastSinceStart);

            // With interval 2: at 2.1 elapsed, 2.1 - 0 ≥ 2 fires and the count moves to 2, so the
            // next fire comes at 4 or later; one call fires at most once.
            if (TimePastSinceStart - IntervalTimeCount >= IntervalTime)
            {
                if (SingleInterval)
                {
                    // An infinite count keeps the difference negative from now on, so the single
                    // interval fires once.
                    IntervalTimeCount = Mathf.Infinity;
                }
                else
                {
                    IntervalTimeCount += IntervalTime;
                }
                
                OnIntervalReached();
            }

            if (TimeIsUp && !TimeUpEventAlreadySent)
            {
                TimeUpEventAlreadySent = true;
                OnTimeIsUp();
            }
        }
    }
}
