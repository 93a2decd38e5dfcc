using UnityEngine;

public class PlayerEquipment_Element : MonoBehaviour {
	public GameObject armor;

	public void DisableArmor () {
		armor.SetActive (false);
	}
}
