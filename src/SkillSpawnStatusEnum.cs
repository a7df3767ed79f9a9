using taldavio.Skills;

/// <summary>
/// Skill action codes that summon units: one class (val2), or three (val2 to val4).
/// </summary>
public enum SkillSpawnStatusEnum
{
	REGULAR = SkillStatus.ACTION_SUMMON,
	MULTIPLE = SkillStatus.ACTION_SUMMON_RANDOM_3,
}
