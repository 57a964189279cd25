/*
 * A timed powerup whose value eases from 1 to its time scale over the first tenth of its duration
 * and back to 1 over the last tenth.
 */
using UnityEngine;

public class TimeDilation : Powerup 
{
    public float m_fTimeScale = 0.8f;
    public TimeDilation(float duration) : base(duration) { }

    override public PowerupType m_type
    {
        get
        {
            return PowerupType.TimeScale;
        }
    }

    public override float GetValue()
    {
        float fPercent = GetPercent();
        // At 5% progress the value is halfway down, 0.9.
        if(fPercent < 0.1f)
        {
            return Mathf.Lerp(1.0f, m_fTimeScale, fPercent / 0.1f);
        }
        if(fPercent > 0.9f)
        {
            return Mathf.Lerp(m_fTimeScale, 1.0f, (fPercent - 0.9f) / 0.1f);
        }
        return m_fTimeScale;
    }
}
