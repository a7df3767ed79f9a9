/*
 * Describes skills as read-only data, the actions they carry and the numeric codes for those
 * actions. A Skill holds its range, cooldown, a target bit mask tested by isUsedOn, one main
 * SkillAction and a set of extra ones. A SkillAction holds a SkillStatus code, a percentage, area
 * settings, five generic values and whether it applies to self or target. The constructors set
 * every field once, and they store the set and list passed in as the same objects.
 */
using System.Collections.Generic;

namespace taldavio.Skills
{
  public class Skill
  {
    /// <summary>
    /// These are bit flags combined in usedOn, so 1 | 4 = 5 means enemies and self.
    /// </summary>
    public const int USED_ON_ENEMIES = 1;
    public const int USED_ON_ALLIES = 2;
    public const int USED_ON_SELF = 4;
    /// <summary>
    /// USED_ON_TILES has the same value 8 as PROPERTIES_AOE, but the two belong to different
    /// fields: usedOn and properties.
    /// </summary>
    public const int USED_ON_TILES = 8;
    public const int TARGET_ENEMY = USED_ON_ENEMIES;
    /// <summary>
    /// Property of a skill that hits an area.
    /// </summary>
    public const int PROPERTIES_AOE = 8;

    /// <summary>
    /// Skill action codes of skills aimed at a tile rather than a unit: a lasting effect on a tile,
    /// a summon next to the user, a cone and a line aimed by the tile picked.
    /// </summary>
    public const int ECH_SKILL_TYPE_TILE = SkillStatus.ACTION_PERSISTENT_TILE_EFFECT;
    public const int ECH_SKILL_TYPE_ADJACENT_TILE = SkillStatus.ACTION_SUMMON;
    public const int ECH_SKILL_TYPE_TILE_DIRECTION_TARGETED = SkillStatus.ACTION_CONE_DAMAGE;
    public const int ECH_SKILL_TYPE_ADJACENT_TILE_DIRECTION_TARGETED = SkillStatus.ACTION_LINE_DAMAGE;

    public readonly int skillID;

    public readonly int minRange;
    private readonly int maxRange;

    public readonly string skillName;

    public readonly SkillAction action;

    public readonly HashSet<SkillAction> additionalActions;

    public readonly int cooldownTurns;

    public readonly string actionEffect;

    public readonly int usedOn;

    public readonly string iconName;

    public readonly int attackNumber;

    public readonly string description;
    public readonly string nmyDescription;
    public readonly bool autoPlayGetHit;

    public readonly int cpuSkillType;

    /// <summary>
    /// properties holds codes such as PROPERTIES_AOE. The list stays the caller's object, so later
    /// changes made through it show here.
    /// </summary>
    public readonly List<int> properties;
    public readonly decimal maxHeightDiff;

    /// <summary>
    /// Each argument is stored unchanged. No range or null check is made, so a minRange above
    /// maxRange or a null action is kept as given.
    /// </summary>
    public Skill(int skillID, int minRange, int maxRange, string skillName, SkillAction action, HashSet<SkillAction> additionalActions, int cooldownTurns, string actionEffect, int usedOn, string iconName, int attackNumber, string description, string nmyDescription, bool autoPlayGetHit, int cpuSkillType, List<int> properties, decimal maxHeightDiff)
    {
      this.skillID = skillID;
      this.minRange = minRange;
      this.maxRange = maxRange;
      this.skillName = skillName;
      this.action = action;
      this.additionalActions = additionalActions;
      this.cooldownTurns = cooldownTurns;
      this.actionEffect = actionEffect;
      this.usedOn = usedOn;
      this.iconName = iconName;
      this.attackNumber = attackNumber;
      this.description = description;
      this.nmyDescription = nmyDescription;
      this.autoPlayGetHit = autoPlayGetHit;
      this.cpuSkillType = cpuSkillType;
      this.properties = properties;
      this.maxHeightDiff = maxHeightDiff;
    }

    public bool isUsedOn(int useType)
    {
      // The result is true only when every bit of useType is set. With usedOn 3, isUsedOn(1) and
      // isUsedOn(3) are true, but isUsedOn(5) is false because bit 4 is missing. Passing 0 is
      // always true.
      return (usedOn & useType) == (useType);
    }

    public int getMaxRange()
    {
      return maxRange;
    }

    public bool isSelfTargetable()
    {
      // USED_ON_SELF is not consulted. A skill with usedOn 2 and minRange 0 qualifies, while one
      // with only usedOn 4 does not.
      return isUsedOn(USED_ON_ALLIES) && this.minRange == 0;
    }
  }

  public class SkillAction
  {
    /// <summary>
    /// appliedOn takes one of these two values to say whom the action lands on.
    /// </summary>
    public const int APPLY_ON_SELF = 0;
    public const int APPLY_ON_TARGET = 1;

    /// <summary>
    /// This holds one of the SkillStatus codes.
    /// </summary>
    public readonly int skillStatus;

    public readonly float pct;

    public readonly bool aoe_self;
    public readonly bool aoe_target;
    public readonly int aoe_size;

    public readonly int val1;
    public readonly int val2;
    public readonly int val3;
    public readonly int val4;
    public readonly int val5;

    public readonly int appliedOn;

    /// <summary>
    /// The argument order differs from the field order, with aoe_size last after appliedOn.
    /// </summary>
    public SkillAction(int skillStatus, float pct, bool aoe_self, bool aoe_target, int val1, int val2, int val3, int val4, int val5, int appliedOn, int aoe_size)
    {
      this.skillStatus = skillStatus;
      this.pct = pct;
      this.aoe_self = aoe_self;
      this.aoe_target = aoe_target;
      this.val1 = val1;
      this.val2 = val2;
      this.val3 = val3;
      this.val4 = val4;
      this.val5 = val5;
      this.appliedOn = appliedOn;
      this.aoe_size = aoe_size;
    }

  }

  public class SkillStatus
  {
    /// <summary>
    /// These codes are shared with Skill's ECH_SKILL_TYPE constants. The values are not contiguous:
    /// 10 to 32 and 75 are absent, and 78 to 83 are declared after 87.
    /// </summary>
    public const int ACTION_HEAL = 1;
    public const int ACTION_WEAPON_DAMAGE = 2;
    public const int ACTION_WEAPON_DAMAGE_TO_TEAM = 3;
    public const int ACTION_REFRESH = 4;
    public const int ACTION_HASTE = 5;
    public const int PASSIVE_STUN = 6;
    public const int ACTION_PASSIVE_POISON = 7;
    public const int ACTION_ADD_PASSIVE = 8;
    public const int PASSIVE_STAT_PCT = 9;
    public const int ACTION_PASSIVE_PROTECT = 33;
    public const int ACTION_LINE_DAMAGE = 34;
    public const int PASSIVE_ADJUST_STAT_AMOUNT = 35;
    public const int PASSIVE_AURA_STAT_BOOST_PCT = 36;
    public const int PASSIVE_CHEAT_DEATH = 37;
    public const int PASSIVE_PROPERTY_MODIFIER = 38;
    public const int PASSIVE_SET_SKILL_MAX_RANGE = 39;
    public const int PASSIVE_ADD_HP = 40;
    public const int PASSIVE_INVERTED_AURA = 41;
    public const int PASSIVE_ADDON_ATTACK_SKILL_ACTION = 42;
    public const int PASSIVE_GLANCING = 43;
    public const int PASSIVE_SILENCE = 44;
    public const int PASSIVE_BERSERK = 45;
    public const int ACTION_STEAL_COINS = 46;
    public const int PASSIVE_ADDITIONAL_ATTACK = 47;
    public const int ACTION_CROSS_DAMAGE = 48;
    public const int ACTION_FREEZE = 49;
    public const int PASSIVE_FREEZE = 50;
    public const int ACTION_DAMAGE_BASED_ON_MAX_HEALTH = 51;
    public const int ACTION_DAMAGE_BASED_ON_REMAINING_HEALTH = 52;
    public const int PASSIVE_NO_DODGE = 53;
    public const int PASSIVE_DISABLE_MOVEMENT = 54;
    public const int ACTION_DIAGONAL_LINE_DAMAGE = 55;
    public const int ACTION_MULTILANE_DAMAGE = 56;
    public const int ACTION_SUMMON = 57;
    public const int ACTION_CONE_DAMAGE = 58;
    public const int ACTION_CHAR_OUTSIDE_CONE_DAMAGE = 59;
    public const int PASSIVE_ATTACK_RANGE_ADJUST = 60;
    public const int ACTION_SUMMON_RANDOM_3 = 61;
    public const int PASSIVE_SUMMON_EXPIRATION = 62;
    public const int PASSIVE_ON_FIRE = 63;
    public const int PASSIVE_SMOKE = 64;
    public const int PASSIVE_FIXED_ROTATION = 65;
    public const int PASSIVE_CARDINAL_FACING = 66;
    public const int PASSIVE_DISABLE_IMMUNITY = 67;
    public const int ACTION_PERSISTENT_TILE_EFFECT = 68;
    public const int PASSIVE_DISABLE_MOVEMENT_ROOT = 69;
    public const int ACTION_PERSISTENT_TILE_EFFECT_POISON_CLOUD = 70;

    public const int PASSIVE_PRINCESS_EFFECT = 71;
    public const int PASSIVE_GUNSLINGER_EFFECT = 72;

    public const int ACTION_TAUNTED = 73;
    public const int PASSIVE_TAUNT_EFFECT = 74;

    public const int PASSIVE_REFLECT_PROJ = 76;

    public const int ACTION_BANISH = 77;

    public const int ACTION_DRAIN_ATTACK = 84;

    public const int ADDACTION_ON_TYPE = 85;

    public const int PASSIVE_STAT_SHARE_AURA = 86;

    public const int PASSIVE_HEAL_DISABLE = 87;


    /// <summary>
    /// These six codes fill the gap between 77 and 84.
    /// </summary>
    public const int PASSIVE_ANTI_MAGIC_EFFECT = 78;
    public const int PASSIVE_SHARPEYE_EFFECT = 79;
    public const int PASSIVE_REFLECT_EFFECT = 80;
    public const int PASSIVE_CORRUPTED_EFFECT = 81;
    public const int PASSIVE_BERSERKER_EFFECT = 82;
    public const int PASSIVE_REGENERATOR_EFFECT = 83;
  }
}
