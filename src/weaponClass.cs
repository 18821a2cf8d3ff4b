/*
 * Asset holding one weapon's settings, made from the editor's Create menu under Weapon; it stores
 * data only.
 */
using UnityEngine;


[System.Serializable]
[CreateAssetMenu(fileName = "Data", menuName = "Weapon", order = 2)]
public class weaponClass : ScriptableObject
{
    public int weaponIndex;
    public string weaponName;
    public int weaponDamage;
    public string weaponType;
    public GameObject weaponGameObject;
    public float timeBetweenShooting;
    public float spread;
    public float range;
    public float reloadTime;
    public float timeBetweenShots;
    public float speed;
    public int magazineSize;
    public int bulletsPerTap;
    /// <summary>
    /// SerializeField adds nothing on a public field, since Unity serializes public fields anyway.
    /// </summary>
    [SerializeField]
    public bool allowButtonHold;
    public GameObject weaponBulletType;
    public AudioClip weaponSound;
    public float bulletLife;
    
}
