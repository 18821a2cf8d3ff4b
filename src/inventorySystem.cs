/*
 * Asset made from the Inventory/List menu holding a name and random-colour flag; nested
 * serializable InventoryItem describes one item's icon, physics body, mesh, prefab, uniqueness and
 * destroy-on-use flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Inventory/List", order = 1)]
public class inventorySystem : ScriptableObject 
{
	public string objectName = "New ScriptableObject";
	public bool colorIsRandom = false;
 
	[Serializable]
    public class InventoryItem 
	{
		public string name = "New Item";
		public Texture2D itemIcon = null;
		public Rigidbody itemObject = null;
        public Mesh mesh = null;
        public GameObject gameObject = null;
        public bool isUnique = false;
        public bool destroyOnUse = false;
    }
}
