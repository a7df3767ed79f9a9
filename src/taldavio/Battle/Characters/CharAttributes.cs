using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using taldavio.Battle;
using taldavio.Battle.Actions;
using Sfs2X.Requests;
using taldavio.Battle.Characters;
using taldavio.Battle.Interfaces;

namespace taldavio.Battle.Characters
{
    public class CharAttributes
    {
        private float speed;	// Determines how often this unit gets a turn in battle
        private int baseMovementRange; // how many "tiles" the character can move in battle
        private int maxAttackRange;	// Specifies how far away this unit can attack
        private int hp;
        private int maxhp;
        private int att;
        private int def;
        private int magAtt;
        private int magDef;
        private float aim;
        private float dodge;
        private float crit;
        private int learning;
        private float luck;
        private int level = 1;
        private int skill;
        private int exp;
        
        public ICharacter c;
        public Dictionary<int, CharStatusList> statuses;
        public int power;
        public decimal jumpHeight;
        public int movePriority;
        private int sizeInTiles;

        public CharAttributes(float speed, int movementRange, int maxAttackRange, int hp, int maxhp, float aim, float dodge,
                                int def, int magAtt, int magDef, int att, int learning, float luck, float crit, int skill,
                                    int exp, decimal jumpHeight = 1.5m, int level = 1, int movePriority = 0)
        {
            this.speed = speed;
            this.baseMovementRange = movementRange;
            this.maxAttackRange = maxAttackRange;
            this.hp = hp;
            this.maxhp = maxhp;
            // Units give aim, dodge and crit in percent (90 for 90%); they are kept as fractions.
            this.aim = aim / 100f;
            this.dodge = dodge / 100f;
            this.def = def;
            this.magAtt = magAtt;
            this.magDef = magDef;
            this.att = att;
            this.learning = learning;
            this.luck = luck;
            this.crit = crit / 100f;
            this.skill = skill;
            this.exp = exp;
            this.jumpHeight = jumpHeight;
            this.level = level;
            this.movePriority = movePriority;
            sizeInTiles = 1;
        }

        public CharAttributes(CharAttributes clone)
        {
            speed = clone.speed;
            baseMovementRange = clone.baseMovementRange;
            maxAttackRange = clone.maxAttackRange;
            hp = clone.hp;
            maxhp = clone.maxhp;
            aim = clone.aim;
            dodge = clone.dodge;
            def = clone.def;
            magAtt = clone.magAtt;
            magDef = clone.magDef;
            att = clone.att;
            learning = clone.learning;
            luck = clone.luck;
            crit = clone.crit;
            skill = clone.skill;
            exp = clone.exp;
            jumpHeight = clone.jumpHeight;
            level = clone.level;
            movePriority = clone.movePriority;
            sizeInTiles = clone.sizeInTiles;
        }

        /// <summary>
        /// Level grows with the square root of exp scaled by the rank modifier, e.g. rankMod 100
        /// and exp 400 give sqrt(4)*20 = 40. The cast truncates, and any result of 0 is raised to 1
        /// so a unit never reports level 0.
        /// </summary>
        public static int getCalculatedLevel(int exp, int rank)
        {
            float rankMod = Database.classDB.GetRankMod(rank, 1);
            int lvl = (int) (Mathf.Sqrt(exp / rankMod)*20);
            if(lvl == 0)
                lvl = 1;
            return lvl;
        }

        /// <summary>
        /// Inverse of getCalculatedLevel for the following level, e.g. lvl 40 and rankMod 100 give
        /// (41/20)^2*100 = 420.25 exp. The result is a float and is not rounded.
        /// </summary>
        public static float GetExpNeededForNext(int lvl, int rank)
        {
            lvl++;
            float rankMod = Database.classDB.GetRankMod(rank, 1);
            float expNeeded = Mathf.Pow(lvl / 20.0f, 2)* rankMod;
            return expNeeded;
        }

        /// <summary>
        /// Returns the unmodified stored stat by name, with no auras or passives applied. Float
        /// stats come back scaled by 100 and truncated, e.g. aim 0.755 gives 75. Any unrecognised
        /// name returns -10.
        /// </summary>
        public int GetRawAttribute(string s)
        {
            if (s == "Att")
            {
                return att;
            }
            else if (s == "Def")
            {
                return def;
            }
            else if (s == "Skill")
            {
                return skill;
            }
            else if (s == "MagDef")
            {
                return magDef;
            }
            else if (s == "Aim")
            {
                return (int)(aim*100);
            }
            else if (s == "Dodge")
            {
                return (int)(dodge * 100);
            }
            else if (s == "Crit")
            {
                return (int)(crit * 100);
            }
            return (-10);
        }

        /// <summary>
        /// Effective skill with stat id 7. The steps run in this order: aura percent, then passive
        /// percent, then inverted aura, then flat passive, then share passive. Reordering changes
        /// the rounding and which value the percentages apply to.
        /// </summary>
        public int Skill
        {
            get
            {
                int temp = skill;
      
                // Temporary stat adjust from auras
                temp = Mathf.RoundToInt(temp * (1+PassiveManager.getAuraStatBoost(c as Character, 7) / 100.0f));
                
                temp = Mathf.RoundToInt(temp * PassiveManager.getPassiveStatAdjustPct(c as Character, 7));
                
                // Works from the raw skill, not the adjusted temp, and is added only when
                // positive.
                int invertedBoost = (int)(skill * (PassiveManager.getInvertedAuraBoost(c as Character, 7) / 100.0f));
                if (invertedBoost > 0)
                {
                    temp += invertedBoost;
                }
                
                temp += PassiveManager.getPassiveStatAdjustAmount(c as Character, 7);

                // Temporary stat adjust from THIS CHARACTER sharing passives
                temp += PassiveManager.getStatBoostFromSharePassive(c as Character, 7);

                return temp;

            }

        }

        public int getExp()
        {
            return exp;
        }

        /// <summary>
        /// Clamps at 0, so damage larger than the remaining hp never leaves hp negative.
        /// </summary>
        public void takeDamage(int dmg)
        {
            this.hp -= dmg;

            if (this.hp<0)
            {
                this.hp=0;
            }
        }

        // ########################################################
        // ########  ATTRIBUTE GETTERS AND SETTERS  ###############
        // ########################################################

        public float Speed
        {
            get { return speed; }
        }

        /// <summary>
        /// Ignores the stored maxAttackRange and reads the range of the unit's attack skill
        /// instead. A negative skill range is floored at 0 before the flat passive for stat id 9 is
        /// added. Requires c to be set.
        /// </summary>
        public int MaxAttackRange
        {
            get
            {
                int temp = Mathf.Max(PassiveManager.getSkillMaxRange(c, c.getAttackSkill()), 0);
                
                temp += PassiveManager.getPassiveStatAdjustAmount(c as Character, 9);

                return temp;                
            }
        }

        /// <summary>
        /// Always 0 here.
        /// </summary>
        public int MinAttackRange
        {
            get 
            {
                return 0;
            }
        }

        /// <summary>
        /// Base range plus the flat passive for stat id 8, clamped to 0..10. Statuses 54 and 69
        /// force 0 regardless of bonuses. Requires statuses to be non-null.
        /// </summary>
        public int MovementRange
        {
            get 
            {
                int temp = baseMovementRange;

                temp += PassiveManager.getPassiveStatAdjustAmount(c as Character, 8);

                if (statuses.ContainsKey(54))
                {
                    return 0;
                }
                else if (statuses.ContainsKey(69)) //STUNNED
                {
                    return 0;
                }
                else
                {
                    return Mathf.Clamp(temp, 0, 10);
                }
            }
        }

        /// <summary>
        /// Effective attack with stat id 2. Unlike Def and MagicDef, the flat passive is added here
        /// before the inverted aura.
        /// </summary>
        public int Att
        {
            get
            {
                int temp = att;
          
                // Temporary stat adjust from auras
                temp = Mathf.RoundToInt(temp * (1+PassiveManager.getAuraStatBoost(c as Character, 2) / 100.0f));
                // The passive percent is a multiplier, not a percent value, so 1 leaves the stat
                // unchanged.
                temp = Mathf.RoundToInt(temp * PassiveManager.getPassiveStatAdjustPct(c as Character, 2));
                temp += PassiveManager.getPassiveStatAdjustAmount(c as Character, 2);

                // This intentionally only affects the reductions, so 10% aura will give 110% but only 90% if there is a 10% slow aura, as opposed to 100%
                int invertedBoost = (int)(att * (PassiveManager.getInvertedAuraBoost(c as Character, 2) / 100.0f));
                if (invertedBoost > 0)
                {
                    temp += invertedBoost;
                }

                // Temporary stat adjust from THIS CHARACTER sharing passives
                temp += PassiveManager.getStatBoostFromSharePassive(c as Character, 2);

                return temp;
            }
        }

        /// <summary>
        /// Effective defence with stat id 5. The inverted aura is applied before the flat passive.
        /// </summary>
        public int Def
        {
            get
            {
                int temp = def;
          
                // Temporary stat adjust from auras
                temp = Mathf.RoundToInt(temp * (1+PassiveManager.getAuraStatBoost(c as Character, 5) / 100.0f));
                temp = Mathf.RoundToInt(temp * PassiveManager.getPassiveStatAdjustPct(c as Character, 5));

                // This intentionally only affects the reductions, so 10% aura will give 110% but only 90% if there is a 10% slow aura, as opposed to 100%
                int invertedBoost = (int)(def * (PassiveManager.getInvertedAuraBoost(c as Character, 5) / 100.0f));

                if (invertedBoost > 0)
                {
                    temp += invertedBoost;
                }

                temp += PassiveManager.getPassiveStatAdjustAmount(c as Character, 5);

                // Temporary stat adjust from THIS CHARACTER sharing passives
                temp += PassiveManager.getStatBoostFromSharePassive(c as Character, 5);

                return temp;
            }
        }

        /// <summary>
        /// Effective magic defence with stat id 11. It follows the same order as Def.
        /// </summary>
        public int MagicDef
        {
            get
            {
                int temp = magDef;
          
                // Temporary stat adjust from auras
                temp = Mathf.RoundToInt(temp * (1+PassiveManager.getAuraStatBoost(c as Character, 11) / 100.0f));
                temp = Mathf.RoundToInt(temp * PassiveManager.getPassiveStatAdjustPct(c as Character, 11));

                // This intentionally only affects the reductions, so 10% aura will give 110% but only 90% if there is a 10% slow aura, as opposed to 100%
                int invertedBoost = (int)(magDef * (PassiveManager.getInvertedAuraBoost(c as Character, 11) / 100.0f));

                if (invertedBoost > 0)
                {
                    temp += invertedBoost;
                }

                temp += PassiveManager.getPassiveStatAdjustAmount(c as Character, 11);
                
                // Temporary stat adjust from THIS CHARACTER sharing passives
                temp += PassiveManager.getStatBoostFromSharePassive(c as Character, 11);

                return temp;
            }
        }

        /// <summary>
        /// Effective aim with stat id 3, kept as a fraction. Flat passive amounts are read as
        /// percentage points, e.g. 5 adds 0.05, and only positive amounts are applied.
        /// </summary>
        public float Aim
        {
            get
            {
                float temp = aim;

                // Temporary stat adjust from auras
                temp *= (1 + PassiveManager.getAuraStatBoost(c as Character, 3) / 100.0f);
                
                // Assume the passive that adjusts stats has a result of 1 or more for increases and lower for debuffs
                temp *= PassiveManager.getPassiveStatAdjustPct(c as Character, 3);
                
                // This intentionally only affects the reductions, so 10% aura will give 110% but only 90% if there is a 10% slow aura, as opposed to 100%
                float invertedBoost = (aim * (PassiveManager.getInvertedAuraBoost(c as Character, 3) / 100.0f));
          
                if (invertedBoost > 0.0f)
                {
                    temp += invertedBoost;
                }
               
                int passiveBoost = PassiveManager.getPassiveStatAdjustAmount(c as Character, 3);
                if (passiveBoost > 0)
                    temp += (passiveBoost * 0.01f);

                return temp;
            }
        }

        /// <summary>
        /// Effective dodge with stat id 1. It follows the same steps as Aim.
        /// </summary>
        public float Dodge
        {
            get
            {
                float temp = dodge;

                // Temporary stat adjust from auras
                temp *= (1 + PassiveManager.getAuraStatBoost(c as Character, 1) / 100.0f);
                
                // Assume the passive that adjusts stats has a result of 1 or more for increases and lower for debuffs
                temp *= PassiveManager.getPassiveStatAdjustPct(c as Character, 1);
                
                // This intentionally only affects the reductions, so 10% aura will give 110% but only 90% if there is a 10% slow aura, as opposed to 100%
                float invertedBoost = (dodge * (PassiveManager.getInvertedAuraBoost(c as Character, 1) / 100.0f));
                
          
                if(invertedBoost > 0.0f)
                {
                    temp += invertedBoost;
                }

                int passiveBoost = PassiveManager.getPassiveStatAdjustAmount(c as Character, 1);
                if (passiveBoost > 0)
                    temp += (passiveBoost * 0.01f);
                
                return temp;
            }
        }

        /// <summary>
        /// Effective crit with stat id 4. It follows the same steps as Aim.
        /// </summary>
        public float Crit
        {
            get
            {
                float temp = crit;

                // Temporary stat adjust from auras
                temp *= (1 + PassiveManager.getAuraStatBoost(c as Character, 4) / 100.0f);
                
                // Assume the passive that adjusts stats has a result of 1 or more for increases and lower for debuffs
                temp *= PassiveManager.getPassiveStatAdjustPct(c as Character, 4);
                
                // This intentionally only affects the reductions, so 10% aura will give 110% but only 90% if there is a 10% slow aura, as opposed to 100%
                float invertedBoost = (crit * (PassiveManager.getInvertedAuraBoost(c as Character, 4) / 100.0f));
          
                if (invertedBoost > 0.0f)
                {
                    temp += invertedBoost;
                }

                int passiveBoost = PassiveManager.getPassiveStatAdjustAmount(c as Character, 4);
                if (passiveBoost > 0)
                    temp += (passiveBoost * 0.01f);
                
                return temp;
            }
        }

        public int HP
        {
            get { return hp; }
        }

        public int MaxHP
        {
            get { return maxhp; }
        }
        public int Learning
        {
            get { return learning; }
        }

        public float Luck
        {
            get { return luck; }
        }

        public int Level
        {
            get{ return this.level;}
        }

        /// <summary>
        /// Healing or damage by a signed amount, clamped to 0..maxhp.
        /// </summary>
        public void adjustHPattribute(int amount)
        {
            hp += amount;
            if(hp < 0)
                hp = 0;
            if(hp > maxhp)
                hp = maxhp;
        }

        /// <summary>
        /// Sets hp as given, with no clamping to 0 or maxhp.
        /// </summary>
        public void setHP(int newHP)
        {
            hp = newHP;
        }

        /// <summary>
        /// Raises current hp by the same amount, so a buff does not leave the unit looking damaged.
        /// </summary>
        public void addAdditionalMaxHP(int amount)
        {
            maxhp += amount;
            hp += amount;
        }
        
        public int getSizeInTiles()
        {
            return sizeInTiles;
        }
        
        public void setSizeInTiles(int val)
        {
            sizeInTiles = val;
        }
    }
}
