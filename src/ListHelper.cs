/*
 * Shuffles a list in place with Unity's random generator; lists of zero or one item are left as
 * they are.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListHelper
{
    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // Range leaves out its int maximum, so i + 1 lets j equal i.
            int j = Random.Range(0, i + 1);
            T swap = list[i];
            list[i] = list[j];
            list[j] = swap;
        }
    }
}
