/*
 * Enemy stat asset made from the Create menu; enemyScript copies its health, damage, speeds, score
 * and drop lists at Awake, pairing dropChances with dropInventory by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "Data", menuName = "Enemy", order = 3)]
public class enemyClass : ScriptableObject
{
    public int enemyIndex;
    public string enemyName;
    public int damage;
    public float maxHealth;
    public float speed;
    public float rotSpeed;
    public int scoreValue;
    public GameObject weaponType;
    public GameObject enemyPrefab;
    public List<GameObject> dropInventory;
    public List<float> dropChances;
}
