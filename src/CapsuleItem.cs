using System;

[Serializable]
public struct CapsuleItem
{
    public int Index;
    /// <summary>
    /// Null until the capsule gets a place in the zone.
    /// </summary>
    public MyVector3 Position;
}
