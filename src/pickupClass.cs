/*
 * Pickup settings asset; pickupScript copies these at Awake, and lifeTime sets both how long a
 * pickup lasts and when it starts flashing.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "Data", menuName = "Pickup", order = 3)]
public class pickupClass : ScriptableObject
{
    public string pickupName;
    public string pickupDesc;
    public float modifierValue;
    public bool expires;
    public Mesh pickupMesh;
    public GameObject pickupWeapon;
    public string pickupTag;

    public float dropChance;
    public float lifeTime;
}
