using UnityEngine;

public class GameCanvas : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        // Registers itself during Awake so other scripts can reach the canvas through Stax.
        Stax.Get().m_GameCanvas = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

}
