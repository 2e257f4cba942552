/*
 * Holds a span as start and end stamps on a time scale that the caller passes in with each call,
 * because the class reads no clock of its own. Progress is where that time falls between the two
 * stamps. While paused, progress stays fixed at the pause stamp, and Stop marks the span done.
 */
using System;
using UnityEngine;

[Serializable]
public class TimerObject
{
    private TypeTimer typeTimer;
    private bool isDone;
    private bool isPause;
    private double pauseTime;

    public TypeTimer GetTypeTimer { get { return typeTimer; } }
    public bool IsDone { get { return isDone; } }
    public bool IsPause { get { return isPause; } }
    public double PauseTime { get { return pauseTime; } }
    public double TimeStart { get; set; }
    public double TimeEnd { get; set; }

    public void Initialize(TypeTimer typeTimer, double timeStart, double timeEnd, object[] args)
    {
        this.typeTimer = typeTimer;
        TimeStart = timeStart;
        TimeEnd = timeEnd;
        isDone = false;
        isPause = false;
    }

    public void Stop(double currentTime)
    {
        isDone = true;
        isPause = false;
        TimeEnd = Math.Min(TimeEnd, currentTime);
    }

    /// <summary>
    /// Resuming shifts the start and the end by the paused time, so the time left stays as it was.
    /// </summary>
    public void SetPause(bool value, double currentTime)
    {
        // A repeated pause or resume is ignored, so pauseTime is not overwritten and the shift is
        // not applied twice.
        if (value == isPause) return;

        if (value)
        {
            pauseTime = currentTime;
        }
        else
        {
            TimeStart += currentTime - pauseTime;
            TimeEnd += currentTime - pauseTime;
        }
        isPause = value;
    }

    public void SetCurrentProgress(float progress, double currentTime)
    {
        double duration = TimeEnd - TimeStart;
        double now = isPause ? pauseTime : currentTime;
        // Example: start 0, end 10, now 7 and progress 0.2 give TimeStart 5 and TimeEnd 15, so
        // GetProgress(7) returns (7 - 5) / 10 = 0.2.
        TimeStart = now - Mathf.Clamp01(progress) * duration;
        TimeEnd = TimeStart + duration;
    }

    public float GetProgress(double currentTime)
    {
        double duration = TimeEnd - TimeStart;
        // A timer that is done, or whose span is zero or negative, reads as complete before any
        // division happens.
        if (isDone || duration <= 0) return 1f;

        double now = isPause ? pauseTime : currentTime;
        return Mathf.Clamp01((float)((now - TimeStart) / duration));
    }
}
