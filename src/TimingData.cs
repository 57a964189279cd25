/*
 * One spawn sequence loaded from a JSON resource. GetNextTiming steps a cursor through the timings
 * and returns null once it runs past the end, and Reset rewinds the cursor.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class TimingData
{
    public List<SpawnTiming> m_timings = new List<SpawnTiming>();

    /// <summary>
    /// Starts at −1 so the first GetNextTiming returns entry 0, as it does again after a Reset.
    /// </summary>
    int m_index = -1;

    public class SpawnTiming
    {
        public int blockID;
        public float TimeBeforeNextSpawn;
        public float TimeToCenter;
        public bool RigthHandSpawn;        
    }

    public static TimingData Load(string filePath)
    {
        TextAsset file = Resources.Load<TextAsset>(filePath);
        return JsonConvert.DeserializeObject<TimingData>(file.text);
    }

    public void Reset()
    {
        m_index = -1;
    }

    public SpawnTiming GetNextTiming()
    {
        m_index++;
        return GetCurrentTiming();
    }

    public SpawnTiming GetCurrentTiming()
    {
        // An empty list also gives null here, which LevelData treats as a used-up sequence.
        if(m_index < 0 || m_index >= m_timings.Count)
        {
            return null;
        }
        
        return m_timings[m_index];
    }   
}
