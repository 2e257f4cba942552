/*
 * Creates one persistent GameObject carrying this controller and a SynchronizedTime, and exposes
 * it as the static ITimeController Instance, so Init must run before Instance, Save or the timer
 * methods are used. Timers live in PlayerData.PlayerTimersDataWrapper; CreateTimer stamps them
 * from the synchronized CurrentTime, and each frame Update stops those whose end time has passed,
 * raising TimerStatusChangedEvent for each and then OnUpdateEvent once. Save records the last
 * server sync time rather than CurrentTime.
 */
using System;
using UnityEngine;

public class TimeController : MonoBehaviour, ITimeController
{
    public event Action<TimerObject> TimerStatusChangedEvent;
    public event Action OnUpdateEvent;
        
    public static ITimeController Instance { get; private set; }

    private SynchronizedTime syncTime = null;
    private static bool isInit;
    public static void Init()
    {
        // Repeat calls return early, so only one controller object is created.
        if (isInit)
            return;

        GameObject go = new GameObject("TimeController");
        Instance = go.AddComponent<TimeController>();
        TimeController tc = (TimeController)Instance;
        tc.syncTime = go.AddComponent<SynchronizedTime>();
        DontDestroyOnLoad(go);

        isInit = true;
    }

    public static void Save()
    {
        PlayerData.PlayerTimersDataWrapper.SaveTime = Instance.GetSychTime();
    }

    public static double GetTimeLastSave()
    {
        return PlayerData.PlayerTimersDataWrapper.SaveTime;
    }

    private void Update()
    {
        for (int i = 0; i < PlayerData.PlayerTimersDataWrapper.GetCountOfTimers; i++)
        {
            TimerObject timer = PlayerData.PlayerTimersDataWrapper.GetTimer(i);

            if (timer.IsDone) continue;
            if (timer.IsPause) continue;

            // If the clock reads earlier than the timer's start, both ends shift by the gap so the
            // duration is kept: start 1000, end 1060 at clock 990 become start 990, end 1050.
            if (syncTime.CurrentTime < timer.TimeStart)
            {
                timer.TimeEnd += syncTime.CurrentTime - timer.TimeStart;
                timer.TimeStart = syncTime.CurrentTime;
            }

            // A timer expires only once its end is strictly earlier than the clock.
            if (timer.TimeEnd >= syncTime.CurrentTime)
                continue;

            timer.Stop(syncTime.CurrentTime);

            if (null != TimerStatusChangedEvent)
                TimerStatusChangedEvent(timer);
        }
              

        if (null != OnUpdateEvent)
            OnUpdateEvent();
    }

    private void FixedUpdate()
    {
        // Advances by the fixed step once PlayerData is ready and a sync time was stored.
        if (PlayerData.IsInited && PlayerData.GetSyncTimeOfLastSave > 0)
            PlayerData.GetSyncTimeOfLastSave += Time.fixedDeltaTime;
    }

    T ITimeController.CreateTimer<T>(TypeTimer typeTimer, double duration, params object[] args)
    {
        T timer = new T();
        // The timer starts now and ends duration seconds later, both on CurrentTime.
        timer.Initialize(typeTimer, syncTime.CurrentTime, syncTime.CurrentTime + duration, args);

        PlayerData.PlayerTimersDataWrapper.AddTimer(timer);
        return timer;
    }
        
    TimerObject ITimeController.GetTimer(TypeTimer typeTimer)
    {
        return PlayerData.PlayerTimersDataWrapper.GetTimer(typeTimer);
    }

    void ITimeController.DestroyTimer(TimerObject timer)
    {
        PlayerData.PlayerTimersDataWrapper.RemoveTimer(timer);
    }

    TimerObject[] ITimeController.GetAllTimers()
    {
        return PlayerData.PlayerTimersDataWrapper.GetAllTimer();
    }
    
    TimeSpan ITimeController.GetTimeLeft(TimerObject timer, double currentTime)
    {
        // A paused timer reports the time left at its pause; seconds round up, so end 1060 at
        // clock 1050.2 gives 9.8, shown as 10 seconds.
        return !timer.IsPause ? new TimeSpan(0, 0, Mathf.CeilToInt((float)(timer.TimeEnd - currentTime))) : new TimeSpan(0, 0, Mathf.CeilToInt((float)(timer.TimeEnd - timer.PauseTime)));
    }
    
    double ITimeController.GetCurrentTime()
    {
        return syncTime.CurrentTime;
    }

    double ITimeController.GetSychTime()
    {
        return syncTime.GetSyncTime;
    }
    
    void ITimeController.HardSetSyncTime(double time)
    {
        syncTime.SetSynchTime(time);
    }

    private ITimeController timeControllerImplementation;
}
