/*
 * Places one copy of the player prefab at a random X/Z point within the set bounds, at height
 * zero, when the scene starts.
 */
using UnityEngine;

public class spawnPlayers : MonoBehaviour
{
    public GameObject playerPrefab;
    public GameObject cameraPrefab;
    public float minX;
    public float maxX;
    public float minZ;
    public float maxZ;
    void Start()
    {
        Vector3 randomSpawnLocation = new Vector3(Random.Range(minX, maxX), 0f, Random.Range(minZ,maxZ));
        GameObject newPlayer = Instantiate(playerPrefab, randomSpawnLocation, Quaternion.identity);
        
        // From here on, playerPrefab refers to the spawned instance.
        playerPrefab = newPlayer;
    }

}
