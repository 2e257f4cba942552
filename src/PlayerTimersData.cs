/*
 * Serializable save time and list of timers, with space reserved for ten.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerTimersData
{
    public double SaveTime { get; set; }
    public List<TimerObject> Timers = new List<TimerObject>(10);
}
