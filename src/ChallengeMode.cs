/*
 * Loads a challenge set from a JSON text asset named by its number under challenges. It also reads
 * a level's saved star count from PlayerPrefs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class ChallengeMode
{
	public string challegeName = "Mastery";

	public List<ChallengeDataAA> levels = new List<ChallengeDataAA>();

	public static ChallengeMode Load( int challengeLevel )
	{
		string filePath = "challenges/" + challengeLevel;

		TextAsset levelText = Resources.Load<TextAsset>(filePath);
		return JsonConvert.DeserializeObject<ChallengeMode>(levelText.text);
	}

	public int GetStarCount( int levelIndex )
	{
		return PlayerPrefs.GetInt( "challenge_" + challegeName + "_" + levelIndex, 0 );
	}
}
