/*
 * Pickup that copies its settings and tag from a pickupClass asset, lives for the asset's
 * lifeTime, and flashes through the second half of it. Update advances lifeTimer, starts the flash
 * coroutine once past the halfway point and destroys the object after the full lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class pickupScript : MonoBehaviour
{
    //pickup attributes
    public string pickupName;

    public string pickupDesc;

    public float modifierValue;

    public bool expires;

    public Mesh pickupMesh;

    //pickup class
    public pickupClass mypickupClass;

    //pickups GameObject
    public GameObject pickupWeapon;

    //pickups tag
    public string pickupTag;

    //pickups dropChance
    public float pickupDropChance;

    //pickups lifeTime
    [SerializeField]
    private float pickupLifeTime;

    //invuln window
    [SerializeField]
    private float lifeTimer = 0.0f;
    [SerializeField]
    private Color flashColor = Color.white;
    [SerializeField]
    private float flashTime = 1.5f;
    [SerializeField]
    private float invulDeltaTime = 0.25f;

    //get the item's mesh renderer
    [SerializeField]
    public MeshRenderer toFlash;

    [SerializeField]
    private Color originalColor;

    //the one flash over the second half of the lifetime
    private Coroutine flashRoutine;

    private void Start()
    {
        
    }

    void Awake()
    {
        // Runs before the tag is set, since the tag comes from the asset.
        InitStats(mypickupClass);
        gameObject.tag = pickupTag;

        // Reads the renderer on this object itself, not its children.
        toFlash = GetComponent<MeshRenderer>();
        // Flashing lasts the second half of the lifetime, e.g. a 10 s lifeTime flashes for 5 s.
        flashTime = pickupLifeTime / 2f;
        originalColor = toFlash.material.color;
    }

    void Update()
    {
        //pickup keeps existing for x seconds
        if (lifeTimer < pickupLifeTime / 2f)
        {
            lifeTimer += 1f * Time.deltaTime;
        }

        // Flash starts once, on the first frame of this window, and runs until the lifetime ends.
        if (lifeTimer > (pickupLifeTime / 2f) && lifeTimer < pickupLifeTime)
        {
            if (flashRoutine == null)
                flashRoutine = StartCoroutine(Flash(pickupLifeTime / 2f));
            lifeTimer += 1f * Time.deltaTime;
        }

        // With lifeTime 10, the timer counts quietly to 5 s, flashes from 5 to 10 s, and the
        // object goes on the first frame past 10.
        if(lifeTimer > pickupLifeTime)
        {
            Destroy(gameObject);
        }
    }

    private void InitStats(pickupClass mypickupClass)
    {
        pickupName = mypickupClass.pickupName;
        pickupDesc = mypickupClass.pickupDesc;
        modifierValue = mypickupClass.modifierValue;
        expires = mypickupClass.expires;
        pickupWeapon = mypickupClass.pickupWeapon;
        pickupTag = mypickupClass.pickupTag;
        pickupDropChance = mypickupClass.dropChance;
        pickupLifeTime = mypickupClass.lifeTime;
    }

    /// <summary>
    /// Toggles by comparing the material's current colour with flashColor, every invulDeltaTime
    /// seconds over flashTime; 5 s at 0.25 s gives 20 toggles, then the original colour is
    /// restored.
    /// </summary>
    IEnumerator Flash(float howManySeconds)
    {
        for (float i = 0f; i < flashTime; i += invulDeltaTime)
        {
            if (toFlash.material.color != flashColor)
            {
                toFlash.material.color = flashColor;
            }
            else
            {
                toFlash.material.color = originalColor;
            }

            yield return new WaitForSeconds(invulDeltaTime);
        }

        toFlash.material.color = originalColor;
    }

}
