/*
 * An asset holding the list of jewel types, with linear lookups by id or by name. An unknown id
 * falls back to the first entry (null when the list is empty) and to index 0. An unknown name
 * returns null.
 */
using UnityEngine;
using System;

[Serializable]
public class JewelTypeCollection : ScriptableObject {
	public JewelType[] jewels;

	#region Data handling methods
	public JewelType GetJewelType (string id){
		for (int i = 0; i < jewels.Length; i++){
			if (jewels[i].id == id)
				return jewels[i];
		}
		return jewels.Length > 0 ? jewels[0] : null;
	}
	public JewelType GetJewelTypeByName (string name){
		for (int i = 0; i < jewels.Length; i++){
			if (jewels[i].name == name)
				return jewels[i];
		}
		return null;
	}
	public int GetJewelTypeIndex(string id) {
		for (int i = 0; i < jewels.Length; i++) {
			if(jewels[i].id == id)
				return i;
		}
		
		return 0;
	}
	public string[] GetJewelTypeNames() {
		string[] names = new string[jewels.Length];
		for (int i = 0; i < jewels.Length; i++) {
			names[i] = jewels[i].name;
		}
		return names;
	}
	#endregion
}
