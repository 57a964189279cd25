/*
 * A spawned effect that tints its particle systems and destroys itself Lifetime seconds after
 * Start, unless it is marked as a template to copy from.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
	public bool IsTemplate;
	public float Lifetime = 3;
	public ParticleSystem[] ParticleSystemsToColor;

	private float spawnTime;

	public void SetColor(Color color)
	{
		foreach (var ps in ParticleSystemsToColor)
		{
			ParticleSystem.MainModule main = ps.main;
			main.startColor = color;
		}
	}

	private void Start()
	{
		spawnTime = Time.time;
	}

	private void Update()
	{
		if( !IsTemplate )
		{
			if( Time.time > spawnTime + Lifetime )
			{
				Destroy(this.gameObject);
			}
		}
	}


}
