/*
 * Base timed effect. Update adds elapsed time up to the duration, GetPercent reports progress from
 * 0 to 1, and subclasses override the type and GetValue.
 */
using UnityEngine;

public class Powerup
{
    public enum PowerupType
    {
        None,       
        TimeScale,
    }

    private float m_fDuration = 0.0f;
    private float m_fCurrentTime = 0.0f;

    public Powerup(float duration)
    {
        m_fDuration = duration;
        m_fCurrentTime = 0.0f;
    }

    virtual public PowerupType m_type
    {
        get
        {
            return PowerupType.None;
        }
    }

    public float GetPercent()
    {
        return m_fCurrentTime / m_fDuration;
    }

    public void Update(float dt)
    {
        m_fCurrentTime += dt;
        // The cap keeps GetPercent at exactly 1 once the effect has finished.
        if(m_fCurrentTime > m_fDuration)
        {
            m_fCurrentTime = m_fDuration;
        }
    }

    virtual public float GetValue()
    {
        return 0.0f;
    }

}
