/*
 * Serves spawn timings from a list of sequences loaded from a JSON resource. GetNextSpawn takes
 * the current sequence's next entry and, when that sequence is used up, moves on to the next one.
 * Running past the last sequence reshuffles all of them and rewinds each to its start.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class LevelData
{
    int m_currentSequence;

    public List<TimingData> m_sequences = new List<TimingData>();

    public TimingData.SpawnTiming GetNextSpawn()
    {
        TimingData.SpawnTiming spawnTiming = null;

        TimingData sequence = GetCurrentSequence();
        if (sequence != null)
        {
            spawnTiming = sequence.GetNextTiming();
        }

        if(spawnTiming == null)
        {
            // A used-up sequence returns null, so the index moves on and the recursion returns the
            // first entry of the following sequence.
            m_currentSequence++;
            return GetNextSpawn();
        }
        return spawnTiming;
    }

    public int GetSequenceNumber()
    {
        return m_currentSequence + 1;
    }

    public void SkipToSequence(int sequence)
    {
        m_currentSequence = sequence;
    }

    public TimingData GetCurrentSequence()
    {
        if(m_currentSequence >= m_sequences.Count)
        {
            m_currentSequence = 0;
            ListHelper.Shuffle(m_sequences);
            foreach(TimingData sequence in m_sequences)
            {
                sequence.Reset();
            }
        }
        return m_sequences[m_currentSequence];
    }



    public static LevelData Load(string filePath)
    {
        TextAsset file = Resources.Load<TextAsset>(filePath);
        return JsonConvert.DeserializeObject<LevelData>(file.text);
    }
}
