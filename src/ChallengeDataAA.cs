/*
 * Holds a challenge level's first sequence and how many sequences it spans.
 */
using UnityEngine;

public class ChallengeDataAA 
{
	public int startingSequence;
	public int totalSequences = 1;
}
