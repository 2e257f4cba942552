/// <summary>
/// Access layer over the stored timers.
/// </summary>
public class PlayerTimersDataWrapper
{
    private readonly PlayerTimersData data;

    public PlayerTimersDataWrapper(PlayerTimersData data)
    {
        this.data = data;
    }

    public double SaveTime
    {
        get { return data.SaveTime; }
        set { data.SaveTime = value; }
    }

    public int GetCountOfTimers { get { return data.Timers.Count; } }

    public TimerObject GetTimer(int index)
    {
        return data.Timers[index];
    }

    /// <summary>
    /// Null when there is no timer of that type.
    /// </summary>
    public TimerObject GetTimer(TypeTimer typeTimer)
    {
        return data.Timers.Find(x => x.GetTypeTimer == typeTimer);
    }

    public void AddTimer(TimerObject timer)
    {
        data.Timers.Add(timer);
    }

    public void RemoveTimer(TimerObject timer)
    {
        data.Timers.Remove(timer);
    }

    public TimerObject[] GetAllTimer()
    {
        return data.Timers.ToArray();
    }
}
