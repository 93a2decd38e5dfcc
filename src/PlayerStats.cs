using UnityEngine;

public class PlayerStats : MonoBehaviour {
	public int health = 100;
	public float specialAttack_Chance;
	public GameObject[] specialSkillCounters; // counter prefabs indexed by SpecialSkill.SkillType
}
