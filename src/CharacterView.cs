using UnityEngine;

/// <summary>
/// The character's look: animator states, puffs and hearts, facing the side a block comes from.
/// </summary>
public class CharacterView : MonoBehaviour
{
    public CharacterGenerator CharacterGenerator;
    public Animator m_animator;
    public bool randomizeAnimations = true;
    public Vector3 LogicalVelocity;

    /// <summary>
    /// Chance per second of a random idle animation.
    /// </summary>
    const float k_idleRate = 0.2f;

    VFXController m_vfxController;

    public void Setup(Character character, VFXController vfxController)
    {
        m_vfxController = vfxController;
    }

    public void Reset()
    {
        transform.localEulerAngles = Vector3.zero;
        m_animator.SetBool("IsAlarmed", false);
        SetAsleep(false);
    }

    public void SetAsleep(bool asleep)
    {
        m_animator.SetBool("IsAsleep", asleep);
    }

    public void OnJump()
    {
        m_vfxController.SpawnJumpPuff(transform.position);
        m_animator.SetTrigger("Jump");
    }

    public void OnLand(bool perfect)
    {
        m_vfxController.SpawnLandPuff(transform.position);
        m_animator.SetTrigger(perfect ? "PerfectLand" : "Land");
    }

    /// <summary>
    /// Turns towards the block's side; a dangerous (fast) block alarms the pet.
    /// </summary>
    public void OnBlockSpawned(StackBlock block)
    {
        transform.localEulerAngles = new Vector3(0, block.IsRightHand() ? 90.0f : -90.0f, 0);
        m_animator.SetBool("IsAlarmed", block.IsDangerous());
    }

    public void OnCharacterDied()
    {
        m_vfxController.SpawnHeartExplosion(transform.position, CharacterGenerator.m_color);
        m_animator.SetTrigger("Die");
    }

    void Update()
    {
        m_animator.SetBool("IsFalling", LogicalVelocity.y < 0.0f);
        if (randomizeAnimations && Random.Range(0.0f, 1.0f) < Time.deltaTime * k_idleRate)
        {
            m_animator.SetTrigger("Idle");
        }
    }
}
