/*
 * Spawns one-shot effects by cloning template Effects at a world position, unrotated and parented
 * to this object. Setup deactivates the template root so the templates themselves stay hidden.
 */
using UnityEngine;

public class VFXController : MonoBehaviour
{
    public Transform TemplateObjectRoot;
    public Effect JumpPuffTemplate;
    public Effect LandPuffTemplate;
    public Effect HeartExplosionTemplate;
    public Effect FoodExplosionTemplate;
    public Effect CandyExplosionTemplate;

    public void Setup()
    {
        TemplateObjectRoot.gameObject.SetActive(false);
    }

    public void SpawnJumpPuff(Vector3 spawnPos)
    {
        SpawnEffect(JumpPuffTemplate, spawnPos);
    }

    public void SpawnLandPuff(Vector3 spawnPos)
    {
        SpawnEffect(LandPuffTemplate, spawnPos);
    }

    public void SpawnHeartExplosion(Vector3 spawnPos, Color color)
    {
        // Only the heart explosion is recoloured after it spawns.
        Effect heart = SpawnEffect(HeartExplosionTemplate, spawnPos);
        heart.SetColor(color);
    }

    public void SpawnFoodExplosion(Vector3 spawnPos)
    {
        SpawnEffect(FoodExplosionTemplate, spawnPos);
    }

    public void SpawnCandyExplosion(int candyCount, Vector3 spawnPos)
    {
        SpawnEffect(CandyExplosionTemplate, spawnPos);
    }    

    /// <summary>
    /// Each clone is flagged as no longer a template. A lifetime is applied only when one above
    /// zero is passed, and none of the callers here pass one.
    /// </summary>
    Effect SpawnEffect(Effect effect, Vector3 spawnPos, float lifetime = 0.0f)
    {
        Effect instantiation = Instantiate(effect, spawnPos, Quaternion.identity, this.transform);
        instantiation.IsTemplate = false;
        if (lifetime > 0.0f)
        {
            instantiation.Lifetime = lifetime;
        }

        return instantiation;
    }
}
