public class SpecialSkill {
	public enum SkillType { ENRAGE, TERROR }

	public const float TERROR_DURATION = 4.0f;
}
