/*
 * Bullet that expires after timeAlive seconds, damages an enemyTag object it touches, and
 * disappears on hitting an enemy or a wall.
 */
using UnityEngine;

public class bulletScript : MonoBehaviour
{
    //bullet rigidbody
    private Rigidbody rb;
    public float speed;
    public float timeAlive;
    public float newTimer;
    public float bulletDamage;
    

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Copied in Start, not Awake, so a timeAlive assigned right after Instantiate is the one
        // counted down.
        newTimer = timeAlive;
    }

    void Update()
    {
        if (newTimer <= 0)
        {
            Destroy(gameObject);
        }
        else
            newTimer -= 1f * Time.deltaTime;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "enemyTag")
        {
            enemyScript enemy = other.gameObject.GetComponent<enemyScript>();

            enemy.takeDamage(bulletDamage);
            Destroy(gameObject);
        }
        else if (other.gameObject.tag == "wall")
        {
            Destroy(gameObject);
        }
    }
}
