/*
 * Holds the shared game state that the player, enemies, key and spawners read through the static
 * gManager. Each frame it shows the hit overlay for the current health, and on zero health or a
 * win it starts a coroutine that shows a random death or victory screen, stops all sound and loads
 * a scene four seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; the rest of the game reaches the state through this.
    /// </summary>
    public static GameManager gManager;
    public bool isInfiniteMode;

    public bool isInverted;
    public bool isAlive;
    public bool foundKey;
    public GameObject[] heathHitUi;
    public GameObject[] deathUi;
    public GameObject[] victoryUi;
    public int totalEnemies;
    public int enemiesKilled;
    public int playerHp;
    public string currentScene;
    public string nextScene;

    private void Awake()
    {
        if (gManager == null)
        {
            gManager = GetComponent<GameManager>();
        }

        isInverted = false;
        // Keeps the sound engine's inversion parameter in step with isInverted at scene start.
        AkSoundEngine.SetRTPCValue("inversion_state", 0);
        foundKey = false;
        playerHp = 3;
        enemiesKilled = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (isAlive)
        {
            // With 3 health nothing shows; at 2 element 2 shows, at 1 element 1, at 0 element 0
            // plus death, so heathHitUi needs three entries. Clearing isAlive makes the death
            // branch run once.
            switch (playerHp)
            {
                case 2:
                    heathHitUi[playerHp].SetActive(true);
                    break;
                case 1:
                    heathHitUi[playerHp].SetActive(true);
                    break;
                case 0:
                    isAlive = false;
                    heathHitUi[0].SetActive(true);
                    StartCoroutine("ReloadScene");
                    break;
            }
        }

        if (isInfiniteMode && enemiesKilled >= totalEnemies)
        {
            StartCoroutine("Victory");
            // Clearing the mode flag keeps Victory from being started again on later frames.
            isInfiniteMode = false;
        }

        // A picked-up key wins only outside infinite mode; clearing foundKey makes it fire once.
        if (foundKey && !isInfiniteMode)
        {
            isAlive = false;
            StartCoroutine("Victory");
            foundKey = false;
            
        }
                
    }

    IEnumerator ReloadScene()
    {
        int index = Random.Range(0, deathUi.Length);
        deathUi[index].SetActive(true);
        AkSoundEngine.PostEvent("stop_all", gameObject);

        // Real-time wait, so the delay holds even if time scale is changed.
        yield return new WaitForSecondsRealtime(4f);
        SceneManager.LoadScene(currentScene);
    }
    IEnumerator Victory()
    {
        int index = Random.Range(0, victoryUi.Length);
        victoryUi[index].SetActive(true);
        AkSoundEngine.PostEvent("stop_all", gameObject);

        yield return new WaitForSecondsRealtime(4f);
        SceneManager.LoadScene(nextScene);
    }
}
