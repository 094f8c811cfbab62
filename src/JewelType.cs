/*
 * A serializable jewel description whose identity is the hidden id string alone. Equals,
 * GetHashCode, == and != all compare only id, so two instances with the same id count as the same
 * jewel whatever their names or sprites.
 */
using UnityEngine;

[System.Serializable]
public class JewelType {
	public string name;
	public string shape;
	public Sprite jewelSprite;
	public Sprite jewelGameSprite;
	public Sprite jewelSlotSprite;
	public Sprite jewelGuideSprite;

	[HideInInspector]public string id;
	public override bool Equals (object obj)
	{			
		return !((obj == null) || (!(obj.GetType() == typeof(JewelType))))
                && (((JewelType)obj).id == id);
	}
	
	public override int GetHashCode() {
		return id.GetHashCode();
	}
	
	public static bool operator ==(JewelType first, JewelType second) {
		return (first.id == second.id);
	}
	
	public static bool operator !=(JewelType first, JewelType second) {
		return (first.id != second.id);
	}
}
