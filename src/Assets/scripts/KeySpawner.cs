/*
 * Outside infinite mode, places one randomly chosen key prefab at one randomly chosen location
 * once at Start.
 */
using UnityEngine;

public class KeySpawner : MonoBehaviour
{

    public GameObject[] key;
    public Transform[] keyLocations;

    // Start is called before the first frame update
    void Start()
    {
        // Start runs after scene Awakes, so GameManager.gManager is already set here.
        if (!GameManager.gManager.isInfiniteMode)
        {
            int spawnPointIndex = Random.Range(0, keyLocations.Length);
            Transform spawnPoint = keyLocations[spawnPointIndex];

            int keyIndex = Random.Range(0, key.Length);

            Instantiate(key[keyIndex], spawnPoint.transform.position, spawnPoint.transform.rotation);
        }
        
    }
}
