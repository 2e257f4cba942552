/*
 * Pools spark effects: Init prebuilds twenty inactive sparks and then registers the instance,
 * GetSpark hands one out with a random scale, and each spark returns itself through KillMeAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SparkObjectPool : MonoBehaviour
{
    static SparkObjectPool instance;

    [SerializeField] Transform sparkParent;
    [SerializeField] GameObject sparkPrefab;

    readonly List<Spark> poolSparks = new List<Spark>();
    readonly List<Spark> activeSparks = new List<Spark>();

    public void Init()
    {
        for (int i = 0; i < 20; i++)
        {
            CreateSpark();
        }
        // Set only after prewarming, so GetSpark fails until Init has finished.
        instance = this;
    }

    void CreateSpark()
    {

        Spark spark = Instantiate(sparkPrefab, sparkParent).GetComponent<Spark>();
        spark.Init();
        spark.gameObject.SetActive(false);
        spark.KillMeAction = KillSpark;
        poolSparks.Add(spark);
    }

    public static Spark GetSpark()
    {
        // Returns null until the MergeScale improvement is bought, so callers must handle a
        // missing spark.
        if (!PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.MergeScale).IsBoughtForUsing)
        {
            return null;
        }
        if (instance.poolSparks.Count == 0)
        {
            instance.CreateSpark();
        }
        var spark = instance.poolSparks[instance.poolSparks.Count - 1];
        instance.poolSparks.RemoveAt(instance.poolSparks.Count - 1);
        spark.gameObject.SetActive(true);
        instance.activeSparks.Add(spark);
        // Float overload, so the uniform scale falls anywhere from 1 to 1.5.
        spark.transform.localScale = Vector3.one * UnityEngine.Random.Range(1, 1.5f);
        return spark;
    }

    void KillSpark(Spark spark)
    {
        spark.gameObject.SetActive(false);
        activeSparks.Remove(spark);
        poolSparks.Add(spark);
    }
}
