using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the capsules on screen: shows saved capsules from a pool, reports an opened capsule by its
/// index and takes a capsule back into the pool once it has faded out.
/// </summary>
public class CapsuleController : MonoBehaviour
{
    public event Action<int> CapsuleOpenedEvent;

    [SerializeField] private Transform capsulesParent;
    [SerializeField] private GameObject capsulePrefab;
    [SerializeField] private float timeHidingOpenedCapsule = 0.2f;

    private readonly List<Capsule> poolCapsules = new List<Capsule>();
    // The newest capsule is at index 0.
    private readonly List<Capsule> activeCapsules = new List<Capsule>();

    public void Init()
    {
        // A region holds at most this many objects, so the pool rarely has to grow.
        for (var i = 0; i < Constants.MaxNumberOfObjectsInRegion; i++) CreateCapsule();
    }

    public void SendCapsule(int index, Vector3 localPos, bool withAnim)
    {
        var capsule = GetCapsule();
        // Capsule drops its open handlers after each open; a capsule hidden unopened still has ours.
        capsule.CapsuleOpenedEvent -= CapsuleOpenedHandler;
        capsule.CapsuleOpenedEvent += CapsuleOpenedHandler;
        capsule.Show(index, localPos, withAnim);
    }

    public void HideCapsules(float timeHiding)
    {
        foreach (var capsule in activeCapsules.ToArray())
        {
            activeCapsules.Remove(capsule);
            capsule.HideCapsule(timeHiding);
        }
    }

    public List<Capsule> GetActiveCapsules()
    {
        return activeCapsules.ToList();
    }

    /// <summary>
    /// A random capsule that has landed, or null when there is none.
    /// </summary>
    public Capsule GetRandomCapsule()
    {
        var capsules = activeCapsules.Where(x => !x.IsFalling).ToArray();
        if (capsules.Length == 0)
            return null;

        return capsules[UnityEngine.Random.Range(0, capsules.Length)];
    }

    /// <summary>
    /// Opens the capsule as a tap would; a capsule that was already opened opens nothing.
    /// </summary>
    public void OpenCapsule(Capsule capsule)
    {
        capsule.OnPointerClick(null);
    }

    private void CapsuleOpenedHandler(Capsule capsule)
    {
        activeCapsules.Remove(capsule);
        capsule.HideCapsule(timeHidingOpenedCapsule);

        if (CapsuleOpenedEvent != null)
            CapsuleOpenedEvent(capsule.GetIndexCapsule);
    }

    private void CreateCapsule()
    {
        var g = Instantiate(capsulePrefab, capsulesParent);
        var capsule = g.GetComponent<Capsule>();
        capsule.Init();
        capsule.CapsuleHidEvent += ReturnCapsuleToPool;

        g.SetActive(false);
        poolCapsules.Add(capsule);
    }

    private Capsule GetCapsule()
    {
        if (poolCapsules.Count == 0) CreateCapsule();
        var capsule = poolCapsules[poolCapsules.Count - 1];
        poolCapsules.RemoveAt(poolCapsules.Count - 1);
        capsule.gameObject.SetActive(true);
        activeCapsules.Insert(0, capsule);
        return capsule;
    }

    private void ReturnCapsuleToPool(Capsule capsule)
    {
        activeCapsules.Remove(capsule);
        if (poolCapsules.Contains(capsule))
            return;

        capsule.transform.SetParent(capsulesParent);
        capsule.gameObject.SetActive(false);
        poolCapsules.Add(capsule);
    }
}
