using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Player controller: reads input each frame, applies physics movement and rotation each fixed
/// step, and owns the guns mounted on the hardpoints.
/// </summary>
public class playerMove : MonoBehaviour
{
    private bool canTakeDamage;
    void Start()
    {
        
    }

    public Rigidbody rb;
    [SerializeField]
    private float playerSpeed = 5f;
    [SerializeField]
    private float controllerDeadzone = 0.1f;
    [SerializeField]
    private float gamepadRotateSmoothing = 1000f;
    [SerializeField]
    public bool isGamepad;
    public bool isSprinting;
    public float maxStamina;
    public float curStamina = 99;
    public float sprintModifier = 1;
    public int inventoryIndexer = 0;

    public GameObject[] gunInventory;
    public string[] gunInventoryNames;

    private Vector2 movement;
    private Vector2 aim;

    public bool shoot;
    public bool rightBumperBool;
    public bool leftBumperBool;
    public int buttonConsume;
    public float consumeTime;
    public bool rightBumperHeld;
    public bool leftBumperHeld;
    public bool isConsuming;
    public float timer;
    public bool autoConsuming;
    public bool autoConsumeButton;
    public bool pauseButton;
    public static bool gamePaused;


    public Transform[] hardpoints;


    public PlayerControls playerControls;
    public PlayerInput playerInput;

    public int currentLevel;
    public GameObject activeCamera;
    public int maxWeapons;
    public int activeguns = 0;
    public static int playerCurHealth;
    public int maxHealth;
    public static float attackSpeedModifier;
    public static float moveSpeedModifier;
    public static float playerHealthModifier;
    [SerializeField]
    private float invulDeltaTime;
    public float flashTime;
    public Color originalColor;
    public MeshRenderer toFlash;
    public Color flashColor;
    public float flashSpeed;



    private void Awake()
    {
        // Inventory arrays are sized from hardpoints, so index i in gunInventory,
        // gunInventoryNames and hardpoints always refers to the same slot.
        gunInventory = new GameObject[hardpoints.Length];
        gunInventoryNames = new string[hardpoints.Length];
        canTakeDamage = true;
        // Health is static, so every playerMove instance shares one value and the last one to wake
        // resets it.
        playerCurHealth = maxHealth;
        activeguns = 0;
        attackSpeedModifier = 1f;
        rb = GetComponent<Rigidbody>();
        playerControls = new PlayerControls();
        playerInput = GetComponent<PlayerInput>();
        shoot = false;
        maxWeapons = hardpoints.Length;

        // Freezing Y position and X/Z rotation keeps the player flat on the arena floor while
        // impulses and collisions push it.
        rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
        toFlash = GetComponent<MeshRenderer>();
        originalColor = toFlash.material.color;
    }
    void OnEnable()
    {
        playerControls.Enable();
    }

    void OnDisable()
    {
        playerControls.Disable();
    }
    void Update()
    {
        HandleInput();
        
        // Destroying the object also stops any running InvulFrames coroutine.
        if(playerCurHealth <= 0)
        {
            Debug.Log("you died");
            Destroy(gameObject);
        }

    }
    private void FixedUpdate()
    {
        HandleMovement();
        HandleRotation();
        HandleSprinting();

    }

    private void MoveGunSelectorRight()
    {
        // Scans upward from the current slot and stops at the first occupied slot; if none is
        // found the selector stays put.
        for(int i = inventoryIndexer; i < gunInventory.Length - 1; i++)
        {
            if(gunInventory[i + 1] != null)
            {
                inventoryIndexer = i + 1;
                break;
            }
        }
    }
    private void MoveGunSelectorLeft()
    {
        // Mirror of the rightward scan, toward slot 0.
        for(int i = inventoryIndexer; i > 0; i--)
        {
            if(gunInventory[i - 1] != null)
            {
                inventoryIndexer = i - 1;
                break;
            }
        }
    }
    private void HandleInput()
    {
        movement = playerControls.Controls.Move.ReadValue<Vector2>();
        aim = playerControls.Controls.Look.ReadValue<Vector2>();
        shoot = playerControls.Controls.Fire.IsPressed();
        bool moveRight = playerControls.Controls.RightBumper.WasPressedThisFrame();
        bool moveLeft = playerControls.Controls.LeftBumper.WasPressedThisFrame();
        isSprinting = playerControls.Controls.Sprint.IsPressed();
        rightBumperHeld = playerControls.Controls.RightBumper.IsPressed();
        leftBumperHeld = playerControls.Controls.LeftBumper.IsPressed();
        autoConsumeButton = playerControls.Controls.holdConsume.WasPressedThisFrame();
        // Counts held bumpers, 0 to 2; a value of 2 means both are held, which is the manual
        // consume gesture.
        int bumpersHeld = Convert.ToInt32(rightBumperHeld)+Convert.ToInt32(leftBumperHeld);
        pauseButton = playerControls.Controls.Pause.WasPressedThisFrame();

        if(pauseButton)
        {
            // Time.timeScale 0 stops FixedUpdate and scaled deltaTime but Update still runs, so
            // the pause toggle keeps working while paused.
            gamePaused = !gamePaused;
            if(gamePaused)
            {
                Time.timeScale = 0;
            }else if(!gamePaused)
            {
                Time.timeScale = 1;
            }
        }

        if(autoConsumeButton)// if auto consume button is pressed down then toggle auto consuming
        {
            if(autoConsuming)// if autoconsuming is true when the button is pressed then set it to false
            {
                autoConsuming = false;
            }else if(!autoConsuming)// if autoconsuming is false when the button is pressed then set it to true
            {
                autoConsuming = true;
            }
        }

        // Auto consume eats the selected gun every consumeTime seconds, then steps left so the
        // next pass finds another occupied slot.
        if(autoConsuming && gunInventory[inventoryIndexer]!= null) // if autoconsume is true and there is a gun in slot then start progress bar and consume guns
        {
            isConsuming = true;
            timer += Time.deltaTime;
            if(timer > consumeTime)
            {
                HandleConsume();
                MoveGunSelectorLeft();
                // at slot 0 there is no gun to the left, so the next one is found to the right
                if(gunInventory[inventoryIndexer] == null) MoveGunSelectorRight();
                timer = 0f;
            }
            
        }else if(bumpersHeld != 2)// if autoconsume is false or has no gun in slot and the player is not holding the consume button then reset progress bar
        {
            timer = 0f;
            isConsuming = false;
        }

        if (moveRight)
        {
            MoveGunSelectorRight();
        }

        if(moveLeft)
        {
            MoveGunSelectorLeft();
        }


        // Manual consume steps right after eating, the opposite direction to auto consume.
        if(bumpersHeld == 2 && gunInventory[inventoryIndexer]!= null && autoConsuming == false) // if the player is holding both buttons and the autoconsume is false then start progress bar to consume gun in current slot 
        {
            isConsuming = true;
            timer += Time.deltaTime;
            if(timer > consumeTime)
            {
                HandleConsume();
                MoveGunSelectorRight();
                timer = 0f;
            }
            
        }else if(bumpersHeld != 2 && autoConsuming == false)
        {
            timer = 0f;
            isConsuming = false;
        }
    }
    private void HandleConsume()
    {

        if(gunInventory[inventoryIndexer]!= null)
        {
            var scriptValue = gunInventory[inventoryIndexer].GetComponent<gunSystem>();
            // Health gained equals the gun's weaponDamage, with no cap at maxHealth.
            playerCurHealth += scriptValue.weaponDamage;
            Destroy(gunInventory[inventoryIndexer].gameObject);
            // Clearing both arrays frees the slot so SpawnGuns can refill it.
            gunInventory[inventoryIndexer] = null;
            gunInventoryNames[inventoryIndexer] = null;
            activeguns--;
        }
    }
    private void HandleMovement()
    {
        // Impulse is applied every fixed step, so speed builds until drag balances it;
        // sprintModifier scales the push per step.
        Vector3 moveDir = new Vector3(movement.x * sprintModifier, 0f, movement.y * sprintModifier);
        rb.AddForce(moveDir, ForceMode.Impulse);
    }

    private void HandleRotation()
    {
        // With the aim stick inside the deadzone on both axes, the player faces the direction of
        // movement instead.
        if (Mathf.Abs(aim.x) > controllerDeadzone || Mathf.Abs(aim.y) > controllerDeadzone) // checking if the right stick is being used
        {
            Vector3 playerDirection = Vector3.right * aim.x + Vector3.forward * aim.y; // setting a player direction vector from the aim input values

            if (playerDirection.sqrMagnitude > 0.0f) // checking if that player direction vector has data in it
            {
                Quaternion newRotation = Quaternion.LookRotation(playerDirection, Vector3.up); // setting a new quaternion variable to look in the direction of the player direction and up of a vector 3 verticle
                // RotateTowards caps the turn at gamepadRotateSmoothing degrees per second, e.g.
                // 1000 * 0.02 = 20 degrees per fixed step.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, newRotation, gamepadRotateSmoothing * Time.deltaTime); // rotating to new rotation by smoothing value times time
            }
        }
        else
        {
            Vector3 aimDirection = Vector3.right * movement.x + Vector3.forward * movement.y; // vectir 3 with values from x and y moevement
            if (aimDirection.sqrMagnitude > 0.0f) // checking if that aim direction has data in it
            {
                Quaternion newRotation = Quaternion.LookRotation(aimDirection, Vector3.up); // currently the same as above, but having it here is useful for when different values are assigned to the movement vector.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, newRotation, gamepadRotateSmoothing * Time.deltaTime);
            }
        }

    }
    private void HandleSprinting()
    {
        if (isSprinting && curStamina > 0)
        {
            // Sprinting sets the modifier to 1.5, raising the push in HandleMovement by half.
            sprintModifier = 1.5f;
            // Stamina drains at 10 per second while sprinting and refills at the same rate; it can
            // overshoot either bound by one step.
            curStamina -= 10 * Time.deltaTime;
        }
        else if (curStamina < maxStamina)
        {
            sprintModifier = 1f;
            curStamina += 10 * Time.deltaTime;
        }
    }
    private void SpawnGuns(GameObject gunToSpawn)
    {
        // spawn a gun in the first empty slot
        for(int j = 0; j < gunInventory.Length; j++)
        {
            if(gunInventory[j] == null)
            {
                // Parenting to the hardpoint makes the gun follow the player's position and
                // rotation.
                GameObject gun = Instantiate(gunToSpawn, hardpoints[j].transform);
                Debug.Log("adding new gun of type: " + gun + " in slot " + j);
               
                gunInventory[j] = gun;
                var weaponScript = gun.GetComponent<gunSystem>();
                // Random fireDelay per gun between 1.1 and 1.9 staggers shots across mounted guns.
                weaponScript.fireDelay = UnityEngine.Random.Range(1.1f, 1.9f);
                weaponScript.gunOwner = gameObject;
                gunInventoryNames[j] = weaponScript.weaponName;
                activeguns++;
                break;
            

            }
        
        }

    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "pickupTag")
        {
            
            var itemScript = other.gameObject.GetComponent<pickupScript>(); 
            // Each pickup shrinks the modifier by a fraction of its current value, e.g. 1 with 0.1
            // gives 0.9, then 0.81, so it never reaches zero for fractions below 1.
            attackSpeedModifier -= (attackSpeedModifier * itemScript.modifierValue);
            Destroy(other.gameObject);
            Debug.Log("picked up a "+ itemScript.pickupName + "with a description of " + itemScript.pickupDesc);
        }

        if(other.gameObject.tag == "weaponPickupTag" && activeguns < hardpoints.Length)
        {
            var itemScript = other.gameObject.GetComponent<pickupScript>();
            SpawnGuns(itemScript.pickupWeapon);
            Destroy(other.gameObject);
            Debug.Log("picked up a "+ itemScript.pickupName + "with a description of " + itemScript.pickupDesc);
        }
        // activeguns counts mounted guns, so this branch takes a pickup only when every slot is full.
        else if(other.gameObject.tag == "weaponPickupTag" && activeguns >= maxWeapons)
        {
            var itemScript = other.gameObject.GetComponent<pickupScript>();
            Destroy(other.gameObject);
            Debug.Log("picked up a "+ itemScript.pickupName + "with a description of " + itemScript.pickupDesc + " but my inventory is full");
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "enemyTag") 
        {
            var enemyScriptReference = collision.gameObject.GetComponent<enemyScript>();
            
            TakeDamage(enemyScriptReference.damage);
        }
    }
    private void TakeDamage(int damageToTake)
    {
        if(canTakeDamage)
        {
            // The coroutine blocks damage until it finishes, so only the first hit in each window
            // counts.
            StartCoroutine(InvulFrames(flashTime));
            playerCurHealth -= damageToTake;
        }
        
    }

    private IEnumerator InvulFrames(float howManySeconds)
    {
        canTakeDamage = false;
        // Toggles colour every invulDeltaTime until flashTime has passed; e.g. 1 second at 0.1
        // gives 10 toggles.
        for(float i = 0; i < flashTime; i += invulDeltaTime)
        {
            // Layer 6 is held for the whole window and restored to 0 at the end.
            this.gameObject.layer = 6;
            if(toFlash.material.color != flashColor)
            {
                toFlash.material.color = flashColor;
            }
            else
            {
                toFlash.material.color = originalColor;
            }    
                
            yield return new WaitForSeconds(invulDeltaTime);
        }
        
        this.gameObject.layer = 0;
        // Restores the colour since an odd number of toggles would leave the flash colour on.
        toFlash.material.color = originalColor;
        canTakeDamage = true;



    }

    
    
    
    
}
