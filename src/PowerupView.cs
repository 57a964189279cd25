/*
 * Tracks the powerup meter and queue during play. Each EarnPowerupJuice adds a tenth to the meter,
 * and a full meter empties and queues a ten-second TimeDilation. NextPowerup takes the next queued
 * powerup only after the active one has finished. Step runs only while blocks are spawning: it
 * eases the meter image toward its value, advances the active powerup and sets the icon fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerupView : MonoBehaviour
{
    public GameController m_gameController;
    public Image m_powerupJuice;
    public Text m_powerupCountText;
    public Image m_powerupImage;

    public Powerup m_currentPowerup;
    float m_fCurrentPower = 0.0f;
    

    Queue<Powerup> m_powerups = new Queue<Powerup>();

    public void EarnPowerupJuice()
    {
        // Ten calls fill the meter; the tenth resets it to zero and queues the powerup.
        m_fCurrentPower += 0.1f;
        if(m_fCurrentPower >= 1.0f)
        {
            m_fCurrentPower = 0.0f;
            this.AddPowerup(new TimeDilation(10.0f));
        }
    }

    public void Reset()
    {
        this.ResetPowerupJuice();
                
        m_powerups.Clear();
        m_currentPowerup = null;
        m_powerupCountText.text = m_powerups.Count.ToString();
    }

    public void ResetPowerupJuice()
    {
        m_fCurrentPower = 0.0f;
    }


    public int GetPowerupCount()
    {
        return m_powerups.Count;
    }

    public void AddPowerup(Powerup newPowerup)
    {
        m_powerups.Enqueue(newPowerup);
        m_powerupCountText.text = m_powerups.Count.ToString();        
    }

    public void NextPowerup()
    {
        // An active powerup that has not finished blocks the swap, so queued ones keep waiting.
        if (m_currentPowerup != null && m_currentPowerup.GetPercent() < 1.0f)
        {
            return;
        }
        
        if (m_powerups.Count > 0)
        {
            m_gameController.m_AudioManager.Play(AudioManager.AudioTrigger.TimeDilation);
            m_currentPowerup = m_powerups.Dequeue();
        }
        else
        {
            m_currentPowerup = null;
        }
        m_powerupCountText.text = m_powerups.Count.ToString();
    }

    public Powerup GetActivePowerup()
    {
        return m_currentPowerup;
    }

    public void Step(float deltaTime)
    {
        if (!m_gameController.m_bBlocksSpawning)
        {
            return;
        }
        float lerpSpeed = 5.0f;
        // The meter image drains twice as fast as it fills; for example, after a reset to zero it
        // eases down at rate 10 rather than 5.
        if(m_powerupJuice.fillAmount > m_fCurrentPower)
        {
            lerpSpeed = 10.0f;
        }
        m_powerupJuice.fillAmount = Mathf.Lerp(m_powerupJuice.fillAmount, m_fCurrentPower, Time.deltaTime *lerpSpeed);

        // The icon shrinks as the active powerup runs. It shows full when one is waiting in the
        // queue and empty when none is left.
        if (m_currentPowerup != null && m_currentPowerup.GetPercent() < 1.0f) 
        {
            m_currentPowerup.Update(deltaTime);
            m_powerupImage.fillAmount = 1.0f -  m_currentPowerup.GetPercent();
        }
        else if(m_powerups.Count > 0)
        {
            m_powerupImage.fillAmount = 1.0f;
        }
        else
        {
            m_powerupImage.fillAmount = 0.0f;
        }
    }
}
