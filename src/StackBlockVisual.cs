using UnityEngine;

/// <summary>
/// The block's look on spawn, landing, defeat and perfect set, as animator triggers.
/// </summary>
public class StackBlockVisual : MonoBehaviour
{
    public Animator m_animator;

    public void OnSpawn()
    {
        m_animator.SetTrigger("Spawn");
    }

    public void OnLand(bool good, bool perfect)
    {
        m_animator.SetTrigger(perfect ? "PerfectLand" : "Land");
    }

    public void OnDefeat()
    {
        m_animator.SetTrigger("Defeat");
    }

    public void OnPerfectSet()
    {
        m_animator.SetTrigger("PerfectSet");
    }
}
