/*
 * Every howOftenToSpawn seconds, spawns a wave of the spawn prefab at spawner points tagged in the
 * scene, each wave two larger than the last.
 */
using UnityEngine;

public class spawnHandler : MonoBehaviour
{
    public GameObject spawn;
    private Vector3 spawnPos;
    [SerializeField]
    public float spawnrange;
    public int enemyCount;
    private bool timeToSpawn;
    private float timer;
    public float howOftenToSpawn;
    public GameObject[] spawnList;







    void Start()
    {
        // Spawner points are gathered once, at start.
        spawnList = GameObject.FindGameObjectsWithTag("enemySpawnerTag");
    }

    // Update is called once per frame
    void Update()
    {
        if(timer < howOftenToSpawn)
        {
            timer += 1f * Time.deltaTime;
        }
        
        if(timer >= howOftenToSpawn)
        {
            timer = 0f;
            // If enemyCount starts at zero, the first three waves hold 2, 4 and 6 enemies.
            enemyCount += 2;
            spawnEnemies(enemyCount);
            
        }
    }
    private void spawnEnemies(int enemyCount)
    {
        for(int i = 0; i < enemyCount; i++)
        {
            // Integer Random.Range excludes its upper bound, so each enemy picks a spawner index
            // from 0 to Length - 1.
            spawnPos = spawnList[Random.Range(0, spawnList.Length)].transform.position;
            Instantiate(spawn, spawnPos, Quaternion.identity);   
        }
    }
}
