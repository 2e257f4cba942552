/*
 * Keeps a reusable set of merge cloud objects: Init must run first to register the instance and
 * prebuild three inactive ones, GetMergeCloud hands out the last pooled object (building one if
 * the pool is empty), and each object comes back through the CloudShowedAction callback set when
 * it was created.
 */
using System.Collections.Generic;
using UnityEngine;

public class MergeCloudObjectsPool : MonoBehaviour
{
    /// <summary>
    /// Set by Init; GetMergeCloud throws NullReferenceException before that.
    /// </summary>
    static MergeCloudObjectsPool current;

    [SerializeField] Transform mergeCloudObjectsParent;
    [SerializeField] GameObject mergeCloudObjectPrefab;

    readonly List<MergeCloudObjectScript> poolMergeCloudObjects = new List<MergeCloudObjectScript>();
    readonly List<MergeCloudObjectScript> activeMergeCloudObjects = new List<MergeCloudObjectScript>();

    public void Init()
    {
        current = this;

        for (int i = 0; i < 3; i++)
        {
            CreateMergeCloudObject();
        }
    }

    public static MergeCloudObjectScript GetMergeCloud()
    {
        return current.GetMergeCloudObject();
    }

    void CreateMergeCloudObject()
    {
        var MergeCloudObject = Instantiate(mergeCloudObjectPrefab, mergeCloudObjectsParent).GetComponent<MergeCloudObjectScript>();
        MergeCloudObject.Init();
        MergeCloudObject.CloudShowedAction = MergeCloudObjectShowedHandler;
        MergeCloudObject.gameObject.SetActive(false);
        poolMergeCloudObjects.Add(MergeCloudObject);
    }

    MergeCloudObjectScript GetMergeCloudObject()
    {
        if (poolMergeCloudObjects.Count == 0)
        {
            CreateMergeCloudObject();
        }
        // Takes from the end so RemoveAt does not shift the list; the check above guarantees at
        // least one entry.
        var MergeCloudObject = poolMergeCloudObjects[poolMergeCloudObjects.Count - 1];
        poolMergeCloudObjects.RemoveAt(poolMergeCloudObjects.Count - 1);
        MergeCloudObject.gameObject.SetActive(true);
        activeMergeCloudObjects.Add(MergeCloudObject);
        return MergeCloudObject;
    }

    void MergeCloudObjectShowedHandler(MergeCloudObjectScript mergeCloud)
    {
        // Deactivated before going back to the pool, so pooled objects stay hidden until handed
        // out again.
        mergeCloud.gameObject.SetActive(false);
        activeMergeCloudObjects.Remove(mergeCloud);
        poolMergeCloudObjects.Add(mergeCloud);
    }
}
