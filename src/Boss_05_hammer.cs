using UnityEngine;

public class Boss_05_hammer : ActiveObject_enemy {
	[HideInInspector]public bool isUsingSpecialAbility;
}
