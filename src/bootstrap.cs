/*
 * Drives the startup scene. Start initializes and loads the main game, and then a coroutine waits
 * for GameSparks, sets up Google Play and logs in before switching to the Main scene. Update fills
 * the loading bar over a five-second timeout and loads Main anyway if the timeout expires.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameSparks.Core;

public class bootstrap : MonoBehaviour
{
    public Image m_loadingFill;
    public Stax mainGame;
    private bool bLoginStarted;
    private bool bIsLoaded;
    private float fTimeout;

    void Awake()
    {
        GS.GameSparksAvailable += GsServiceHandler;
    }

    void OnDestroy()
    {
        GS.GameSparksAvailable -= GsServiceHandler;
    }

    private void Start()
    {
        mainGame.Initialize();
        mainGame.LoadContent();      
        StartCoroutine(waitForGS());
    }

    IEnumerator waitForGS()
    {
        // Set before the first yield, which runs inside Start, so Update sees the timeout from its
        // first frame.
        fTimeout = 5f;
        bLoginStarted = true;

        Debug.LogError("gs login start");
        yield return new WaitUntil(() => GS.Available);
        Debug.LogError("gs login end");
        mainGame.m_authenticator.InitGooglePlay(() =>
        {
            mainGame.Login(LoadGame);
        });
    }
    void GsServiceHandler(bool available)
    {
        if (!available)
        {
            Debug.LogError("gs service connection lost");
        }
        else
        {
            Debug.LogError("gs service connection found");
        }
    }

    void LoadGame(bool loginSuccess)
    {
        m_loadingFill.fillAmount = 1;
        // Both the login callback and the timeout call this method, so the flag keeps Main from
        // loading twice.
        if (!bIsLoaded)
        {
            bIsLoaded = true;
            SceneManager.LoadScene("Main");
        }
    }

    void Update()
    {
        if (fTimeout > 0 && !bIsLoaded)
        {
            fTimeout -= Time.deltaTime;

            // The fill tracks elapsed time: with 3 seconds left, the bar stands at 1 - 3/5 = 0.4.
            float fAmount = 1 - (fTimeout / 5);
            m_loadingFill.fillAmount = fAmount;
            if (fTimeout <= 0)
            {
                LoadGame(false);
            }
        }
    }
}
