/*
 * Contract for timers keyed by TypeTimer: create, find, destroy and list them, compute time left
 * against a given current time, and read or force sync time.
 */
using System;

public interface ITimeController
{
    event Action OnUpdateEvent;

    T CreateTimer<T>(TypeTimer typeTimer, double duration, params object[] args) where T : TimerObject, new();
    TimerObject GetTimer(TypeTimer typeTimer);
    void DestroyTimer(TimerObject timer);
    TimerObject[] GetAllTimers();
    TimeSpan GetTimeLeft(TimerObject timer, double currentTime);
    double GetCurrentTime();
    double GetSychTime();
    void HardSetSyncTime(double time);
}
