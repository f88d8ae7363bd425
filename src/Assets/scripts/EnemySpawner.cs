/*
 * Spawns a random enemy prefab at a random spawn point, forever, every spawnRate seconds. The wait
 * comes before each spawn, so the first enemy appears spawnRate seconds after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public float spawnRate;
    public GameObject[] enemy;
    public Transform[] spawnPoints;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(TimedSpawner());
    }

    IEnumerator TimedSpawner()
    {
        while (true)
        {
            yield return new WaitForSeconds(spawnRate);

            // The integer Random.Range excludes its upper bound, so each index falls inside its
            // array.
            int spawnPointIndex = Random.Range(0, spawnPoints.Length);
            Transform spawnPoint = spawnPoints[spawnPointIndex];

            int enemyIndex = Random.Range(0, enemy.Length);

            Instantiate(enemy[enemyIndex], spawnPoint.transform.position, spawnPoint.transform.rotation);
        }

    }
}
