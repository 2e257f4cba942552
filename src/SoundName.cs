using System;

/// <summary>
/// A sound picked in the Inspector: the name of its clip under Resources.
/// </summary>
[Serializable]
public struct SoundName
{
    public string Name;

    public static implicit operator string(SoundName soundName)
    {
        return soundName.Name;
    }
}
