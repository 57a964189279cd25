/*
 * A pooled block that swings from its spawn angle toward zero. Setup takes the block's side and
 * time-to-centre from a spawn timing, or picks them at random without one. Step turns the block in
 * proportion to the time left. The first touch by the character decides the outcome: a good
 * landing is reported to the GameController, and a bad one plays the defeat visual. Reset makes
 * the rotation positive again, so the next Setup can flip it.
 */
using UnityEngine;

public class StackBlock : MonoBehaviour, IPoolObject
{
    public StackBlockVisual StackBlockVisual;

    public float m_fTimeToCenter { get; private set; }
    public bool wasTouched { get; private set; }
    public MeshRenderer mesh;
    public bool m_bIsFake { get; private set; }

    public float SpawnRotation = 45.0f;
    public Vector3 DefaultSpawnPosition = new Vector3(0.0f, 0.0f, 10.0f);
    float MinTime = 1.0f;
    float MaxTime = 2.0f;
    float m_fStartTimeToCenter = 1.0f;

    GameController m_gameController;

    public static ObjectPool<StackBlock> StackBlockPool = new ObjectPool<StackBlock>();

    public void Setup(TimingData.SpawnTiming spawnTiming, float startHeight, GameController gameController)
    {
        m_gameController = gameController;
        bool isRightHand = false;
        if (spawnTiming != null)
        {
            isRightHand = spawnTiming.RigthHandSpawn;
        }
        else if (Random.Range(0, 100) > 50)
        {
            // Reached only without a timing: Random.Range(0, 100) gives 0 to 99, so 49 of the 100
            // values flip the block.
            this.SpawnRotation *= -1.0f;
        }

        // A negative rotation marks a right-hand block, which is how IsRightHand reads it.
        if(isRightHand)
        {
            this.SpawnRotation *= -1.0f;
        }

        gameObject.transform.localPosition = DefaultSpawnPosition + new Vector3(0, startHeight, 0); 
        gameObject.transform.eulerAngles = new Vector3(0, SpawnRotation, 0);

        if(spawnTiming != null)
        {   
            this.m_fTimeToCenter = spawnTiming.TimeToCenter;
        }
        else
        {
            this.m_fTimeToCenter = Random.Range(this.MinTime, this.MaxTime);
        }

        // The starting time is kept so that Step can turn the remaining time into a fraction of
        // the spawn angle.
        this.m_fStartTimeToCenter = this.m_fTimeToCenter;             
        this.StackBlockVisual.OnSpawn();
    }

    public void Reset()
    {
        wasTouched = false;
        SpawnRotation = Mathf.Abs(SpawnRotation);
        gameObject.SetActive(false);
        this.StackBlockVisual.OnSpawn();
    }   

    public bool IsRightHand()
    {
        return SpawnRotation < 0.0f;
    }

    public bool IsDangerous()
    {
        // With the default times of 1 and 2 the threshold is 3 / 2.33, about 1.29 s. Only blocks
        // given less time than that to reach centre count as dangerous.
        if(this.m_fStartTimeToCenter < (MaxTime + MinTime) / 2.33f)
        {
            return true;
        }
        return false;
    }

    public void OnCharacterTouched(bool goodLanding)
    {
        if (wasTouched)
        {
            return;
        }

        wasTouched = true;
        if(goodLanding)
        {   
            bool perfectLand = false;
            // Less than a millisecond left counts as perfect, since Step clamps the countdown to
            // zero.
            if (m_fTimeToCenter < 0.001f)
            {
                perfectLand = true;
            }            
            this.StackBlockVisual.OnLand(goodLanding, perfectLand);
            m_gameController.OnLand(perfectLand, this);
        }
        else
        {
            this.StackBlockVisual.OnDefeat();
        }
    }

    public void OnPerfectSet()
    {
        this.StackBlockVisual.OnPerfectSet();
    }

    public void Step(float deltaTime)
    {
        // A touched real block freezes where it was hit, while a fake one keeps turning.
        if(!wasTouched || m_bIsFake)
        { 
            if(m_fTimeToCenter > 0.0f)
            {
                m_fTimeToCenter -= deltaTime;
                if(m_fTimeToCenter < 0.0f)
                {
                    m_fTimeToCenter = 0.0f;
                }
            }
            else if(m_bIsFake)
            {
                // Past zero, a fake block keeps counting down, so the negative percent swings it
                // through centre to the other side.
                m_fTimeToCenter -= Time.deltaTime;
            }

            // For example, a 45-degree spawn angle with 0.5 s left of 1.0 s gives 22.5 degrees.
            float percent = m_fTimeToCenter / m_fStartTimeToCenter;
            float rotation = percent * this.SpawnRotation;
            gameObject.transform.localEulerAngles = new Vector3(0.0f, rotation, 0.0f);
        }
    }
}
