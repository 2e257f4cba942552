/*
 * Serializable record of one cat: id, region, position, and a unique id that defaults to -1.
 */
using UnityEngine;
using System;

[Serializable]
public class CatItem
{
    public int Id;
    public int IdRegion;
    public MyVector3 Position;
    public int UniqueId = -1;
    public bool IsShowedLight = true;
}
