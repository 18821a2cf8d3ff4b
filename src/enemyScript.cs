/*
 * Enemy that takes stats from an enemyClass asset, pushes toward a randomly picked player each
 * physics step, and flashes when hit. Update destroys it once health is at or below zero, and
 * OnDestroy then adds its score to gameHandler's static total and may spawn one drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enemyScript : MonoBehaviour
{
    //enemy stats
    public float maxHealth;
    public float curHealth;
    public float moveSpeed;
    public int damage;
    
    public GameObject[] playerTargets;

    //add force to move to player -- slowly turn to player
    public Vector3 targetDirection;
    public Quaternion targetRotation;
    public float rotateSpeed;

    public enemyClass enemyClass;
    public Rigidbody rb;

    public int scoreValue;

    public float torque;

    public List<GameObject> dropInventory;
    public List<float> dropChances;

    public float flashTime;
    public Color originalColor;
    public MeshRenderer toFlash;
    public Color flashColor;
    public float flashSpeed;

    public ParticleSystem particleHit;
    public ParticleSystem particleExplode;
    public ParticleSystem particleSystem3;

    private void Awake()
    {
        toFlash = GetComponentInChildren<MeshRenderer>();
        originalColor = toFlash.material.color;

        rb = GetComponent<Rigidbody>();

        // Stats must be copied before the next line, since curHealth starts from the asset's
        // maxHealth.
        initStats(enemyClass);

        curHealth = maxHealth;

        // Needs at least one playerTag object to exist by now; players spawned later are not
        // tracked.
        playerTargets = GameObject.FindGameObjectsWithTag("playerTag");
    }

    void Update()
    {
        if (curHealth <= 0)
        {
            particleExplode.Play();
            Destroy(gameObject);
        }
    }

    private void FixedUpdate()
    {
        HandleMovement();
    }

    public void takeDamage(float damageValue)
    {
        particleHit.Play();
        curHealth -= damageValue;

        // HitFlash is this script's only coroutine, so this stops an earlier flash still running.
        StopAllCoroutines();
        StartCoroutine(HitFlash(toFlash, originalColor, flashColor, flashTime, flashSpeed));
    }

    /// <summary>
    /// Alternates colours starting with flashColor; each pass counts a frame's deltaTime plus the
    /// flashSpeed wait. Example: flashTime 0.3, flashSpeed 0.1 and 0.02 s frames reach 0.12, 0.24,
    /// 0.36, showing flash, original, flash before ending on original.
    /// </summary>
    IEnumerator HitFlash(MeshRenderer toFlash, Color originalColor, Color flashColor, float flashTime, float flashSpeed)
    {
        float flashingFor = 0f;
        Color newColor = flashColor;

        while (flashingFor < flashTime)
        {
            toFlash.material.color = newColor;
            flashingFor += Time.deltaTime;

            yield return new WaitForSeconds(flashSpeed);

            flashingFor += flashSpeed;
            if (newColor == flashColor)
            {
                newColor = originalColor;
            }
            else
            {
                newColor = flashColor;
            }
        }

        toFlash.material.color = originalColor;
    }

    /// <summary>
    /// Stat init from new enemy class
    /// </summary>
    void initStats(enemyClass _enemyClass)
    {
        maxHealth = _enemyClass.maxHealth;
        damage = _enemyClass.damage;
        moveSpeed = _enemyClass.speed;
        rotateSpeed = _enemyClass.rotSpeed;
        scoreValue = _enemyClass.scoreValue;

        dropInventory = _enemyClass.dropInventory;
        dropChances = _enemyClass.dropChances;
    }

    void HandleMovement()
    {
        //chance to angle movement towards player
        int randomTargetPicker = Random.Range(0, playerTargets.Length);
        // A player is picked at random every physics step, so with several players the heading can
        // switch.
        Vector3 direction = (playerTargets[randomTargetPicker].transform.position - transform.position).normalized;
        Quaternion rotation = Quaternion.LookRotation(direction);

        // Turning is capped at rotateSpeed degrees per second, while the force below pushes
        // straight along the direction, not the facing.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, rotateSpeed * Time.deltaTime);
        rb.AddForce(direction * moveSpeed, ForceMode.Impulse);

    }

    /// <summary>
    /// OnDestroy also runs on scene unload and quit, so score and drops are granted only to an
    /// enemy whose health ran out.
    /// </summary>
    private void OnDestroy()
    {
        if (curHealth <= 0)
            HandleDeath();
    }

    void HandleDeath()
    {
        gameHandler.totalScore += scoreValue;
        DropLoot();
    }
    
    void DropLoot()
    {
        // One roll is tested against each chance in list order and only the first higher chance
        // drops. Example: chances 0.1 and 0.5 with roll 0.3 drop the second item; dropChances
        // needs as many entries as dropInventory.
        float diceRoll = Random.value;

        for(int i = 0; i < dropInventory.Count; i++)
        {
            if (diceRoll < dropChances[i])
            {
                Debug.Log(dropInventory[i].name + " item with a drop chance of " + dropChances[i] + " but we rolled a " + diceRoll);
                Instantiate(dropInventory[i], transform.position, transform.rotation);
                return;
            }
        }
    }
}
