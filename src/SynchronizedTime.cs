/*
 * Keeps a clock in Unix-epoch seconds that starts from the device's UTC time on Awake and advances
 * with Unity's Time.time, while a coroutine polls a web timestamp until it reads a positive
 * integer. On success it stores that value in LastSuccessSyncExternalTime, sets IsTimeSynced,
 * seeds PlayerData's last-save sync time if none exists, and lets GameController continue.
 * CurrentTime itself stays based on the device clock read in Awake. Regaining focus, or calling
 * SynchTimeRightNow, stops the running poll and starts a new one.
 */
using UnityEngine;
using System.Collections;

public class SynchronizedTime : MonoBehaviour
{
    public bool AllowOfflineWork = false;
    public double LastSuccessSyncExternalTime = 0;
    private bool m_IsTimeSynced = false;

    public bool IsTimeSynced
    {
        get { return m_IsTimeSynced; }
        private set { m_IsTimeSynced = value; }
    }

    private double startInternalTime;
    private double startExternalTime;
    private static SynchronizedTime instance = null;

    public double CurrentTime
    {
        get
        {
			// With Awake at Time.time 2 and a start value of 1000, Time.time 12 gives 1010.
			return Time.time - startInternalTime + startExternalTime;
        }
    }

    public double GetSyncTime
    {
        get
        {
            return LastSuccessSyncExternalTime;
        }
    }
    
    void Awake()
    {
        startInternalTime = Time.time;
        instance = this;

        // The cast drops fractional seconds.
        startExternalTime = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
        IsTimeSynced = false;
        
        StartCoroutine(TimeSyncer());
    }

    private IEnumerator TimeSyncer()
    {
        while (true)
        {
            WWW request = new WWW("http://api.timeservice.example/timestamp.php");
            yield return request;
            int serverTime = 0;
            // On empty or non-numeric text serverTime stays 0, which takes the unsynced branch.
            int.TryParse(request.text, out serverTime);

            if (serverTime > 0)
            {
                SetSynchTime(serverTime);
                IsTimeSynced = true;
                // A first session counts from its first synced time on.
                if (PlayerData.GetSyncTimeOfLastSave <= 0)
                    PlayerData.GetSyncTimeOfLastSave = serverTime;
            }
            else
            {
                IsTimeSynced = false;
            }
            Debug.logger.logEnabled = true;
            Debug.Log("SYNC: " + LastSuccessSyncExternalTime + " IsTimeSynced = " + IsTimeSynced);
            // Failures retry once a second; a success breaks the loop, so no further polling
            // happens until focus returns.
            if (!IsTimeSynced)
            {
                yield return new WaitForSeconds(1);
                continue;
            }

            if (null != GameController.Instance)
            {
                GameController.Instance.GameContinue();
            }

            break;
        }
    }

    public void SetSynchTime(double time)
    {
        LastSuccessSyncExternalTime = time;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // On focus loss the poll is stopped and not restarted.
        StopAllCoroutines();

        if (hasFocus)
        {
            IsTimeSynced = false;
            StartCoroutine(TimeSyncer());
        }
    }

    public static void SynchTimeRightNow()
    {
        // Needs Awake to have run; it acts on the last instance awakened.
        instance.OnApplicationFocus(true);
    }
}
