/*
 * Holds a list of per-map world-record times as an asset and answers lookups by a zero-based map
 * index. Each stored mapID is treated as one-based. If no entry matches, both lookups return 0.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "WorldRecordData", menuName = "WorldRecordData", order = 2)]
public class WorldRecordData : ScriptableObject
{
    public List<MapWorldRecordData> worldRecordData;

    public float GetWorldRecordDataOfMap(int mapID)
    {
        foreach (var data in worldRecordData)
        {
            // A stored mapID of 3 matches a query for mapID 2.
            if (data.mapID - 1 == mapID)
            {
                return data.worldRecord;
            }
        }
        return 0;
    }

    public float GetPercentageOfPersonalRecord(int mapID, float time)
    {
        MapWorldRecordData worldRecordData = null;
        foreach (var data in this.worldRecordData)
        {
            if (data.mapID - 1 == mapID)
            {
                worldRecordData = data;
                break;
            }
        }
        if (worldRecordData == null)
        {
            Debug.LogWarning("MapID: " + mapID + " world record not found");
            return 0; 
        }

        var worldRecord = worldRecordData.worldRecord;
        // At the world-record time the power is 1, so the method returns 0. At twice the record,
        // 2^1.65 ≈ 3.138 gives 100 / 3.138 ≈ 31.87, so it returns ≈ 68.13. Times faster than the
        // record give negative results.
        var percentage = 100f / Mathf.Pow(time / worldRecord, 1.65f);

        if (time <= 0)
        {
            return 0;
        }
        else
        {
            return 100 - percentage;
        }
    }
}
