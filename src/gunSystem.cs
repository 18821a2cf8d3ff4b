using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

public class gunSystem : MonoBehaviour
{
    //store this gun trigger
    public ParticleSystem gunFlash;

    //store gun owner
    public GameObject gunOwner;

    //bullets left in the magazine
    [SerializeField]
    private int bulletsLeft;

    //bullets shot in the magazine
    [SerializeField]
    private int bulletsShot;

    //atkSpeed
    public float atkSpeedModifier = 1;

    private PlayerControls playerControls;
    private PlayerInput playerInput;
    public GameObject bulletType;

    private Rigidbody bullet;
    private Rigidbody rb;

    #region weapon scriptable object
    //weapon attributes

    //store weapon class and attributes in this gun object
    public weaponClass weaponClass;

    [SerializeField]
    private int weaponIndex;

    [SerializeField]
    public string weaponName;

    [SerializeField]
    public int weaponDamage;

    [SerializeField]
    public string weaponType;

    [SerializeField]
    private GameObject weaponGameObject;

    //time between shots
    [SerializeField]
    private float timeBetweenShooting;

    //spread of weapon
    [SerializeField]
    private float spread;

    //range of weapon
    [SerializeField]
    private float range;

    //reload Time
    [SerializeField]
    private float reloadTime;

    //timer between
    [SerializeField]
    private float timeBetweenShots;

    //bullet speed
    [SerializeField]
    private float speed;

    //magazine size
    [SerializeField]
    private int magazineSize;

    //number of bullets to shot per mouse press
    [SerializeField]
    private int bulletsPerTap;

    //allow holding down
    [SerializeField]
    private bool allowButtonHold;

    //gun SFX
    public AudioClip weaponSound;

    //bullet life
    public float bulletLife;
    #endregion

    //flags for gun actions
    [SerializeField]
    private bool shooting;
    [SerializeField]
    private bool readyToShoot;
    [SerializeField]
    private bool reloading;

    //reference attackpoint (center of screen)
    public Transform attackPoint;

    //track raycast hit
    public RaycastHit rayHit;

    //track targets
    public LayerMask whatIsEnemy;

    //fire delay is base of 1
    public float fireDelay;

    private void Awake()
    {
        //get components
        gunFlash = gameObject.GetComponentInChildren<ParticleSystem>();

        //new controls
        playerControls = new PlayerControls();

        //refer to component playerinput
        playerInput = GetComponent<PlayerInput>();

        rb = GetComponent<Rigidbody>();

        //init as ready to shoot
        readyToShoot = true;

        // GetComponentInParent checks this object first, so this is the gun's own transform.
        attackPoint = GetComponentInParent<Transform>();

        // bulletsLeft is not filled here, so a new gun starts at its serialized count, and at 0 it
        // reloads before it can fire.
        InitGun(weaponClass);
    }

    public void InitGun(weaponClass _weaponClass)
    {
        weaponName = _weaponClass.weaponName;
        weaponType = _weaponClass.weaponType;
        weaponDamage = _weaponClass.weaponDamage;
        weaponGameObject = _weaponClass.weaponGameObject;
        bulletType = _weaponClass.weaponBulletType;
        timeBetweenShooting = _weaponClass.timeBetweenShooting;
        timeBetweenShots = _weaponClass.timeBetweenShots;
        speed = _weaponClass.speed;
        reloadTime = _weaponClass.reloadTime;
        magazineSize = _weaponClass.magazineSize;
        bulletsPerTap = _weaponClass.bulletsPerTap;
        allowButtonHold = _weaponClass.allowButtonHold;
        weaponSound = _weaponClass.weaponSound;
        bulletLife = _weaponClass.bulletLife;
    }

    private void Update()
    {
        // Copied from the player every frame so pickups changing the static modifier take effect
        // at once.
        atkSpeedModifier = playerMove.attackSpeedModifier;
        MyInput();

        //reload if no bullets left
        if (bulletsLeft <= 0 && !reloading)
        {
            reloading = true;
            Invoke("Reload", reloadTime);
        }
    }

    //handles input actions/rules for shooting
    private void MyInput()
    {
        playerMove player = gunOwner.GetComponent<playerMove>();

        shooting = player.shoot;

        if (readyToShoot && shooting && bulletsLeft > 0)
        {
            Shoot();
        }
    }

    //actual shooting events
    private void Shoot()
    {
        //emit fire particle event
        ParticleEmit(gunFlash);

        // Both branches together always stop the current sound and play the shot once, so rapid
        // fire cuts off the previous clip.
        if (!sfxManager.soundManager.Audio.isPlaying)
        {
            sfxManager.soundManager.Audio.PlayOneShot(weaponSound);
        }
        
        if(sfxManager.soundManager.Audio.isPlaying)
        {
            sfxManager.soundManager.Audio.Stop();
            sfxManager.soundManager.Audio.PlayOneShot(weaponSound);
        }
        
        
        //set gun up for next shot and decrement bullets left
        readyToShoot = false;
        bulletsLeft--;

        //reset in this time
        Invoke("ResetShot", timeBetweenShooting * atkSpeedModifier * fireDelay);

        //instantiate bullet at attackpoint pos and rot
        GameObject bulletObject = Instantiate(bulletType, attackPoint.position, attackPoint.rotation);
        //update one instance of the bulletscript to access bullet attributes
        bulletScript bulletScript = bulletObject.GetComponent<bulletScript>();

        // These must be set before the bullet's Start runs, which is after this method returns.
        bulletScript.bulletDamage = weaponDamage;
        bulletScript.speed = speed;
        bulletScript.timeAlive = bulletLife;

        //get bullet rigidbody
        Rigidbody bulletRigidbody = bulletObject.GetComponent<Rigidbody>();

        //add force to this rigidbody throughout aim direction
        bulletRigidbody.AddForce(attackPoint.forward * speed, ForceMode.Impulse);
    }

    //set ready to shoot flag to true
    private void ResetShot()
    {
        readyToShoot = true;
    }

    //reload from reload timer
    private void Reload()
    {
        reloading = true;
        Invoke("ReloadFinished", reloadTime);
    }

    //finish setting reload state to false after as per speed
    // max bullets left to magazine size
    private void ReloadFinished()
    {
        reloading = false;
        bulletsLeft = magazineSize;
    }

    //particle replay fix
    //(play, stop, stop, play, play)
    void ParticleEmit(ParticleSystem particle)
    {
        if (!particle.isPlaying)
            particle.Play();

        if (particle.isPlaying)
            particle.Stop();

        if (particle.isPlaying)
            particle.Stop();

        if (!particle.isPlaying)
            particle.Play();

        particle.Play();
    }
}
