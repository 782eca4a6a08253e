/*
 * A mutable set of combat stats with in-place arithmetic. Init reads the base stats from JSON and
 * resets the rate fields. Add, Sub, Multi and Divid change the eight stats hp, attack, armor,
 * motion, hit, dodge, critical and tenacity, and return this so calls can be chained. They leave
 * hpMax_, the rate fields and attackCD_ alone. Clone gives an independent copy, so arithmetic can
 * run without changing the source.
 */
using MiniJson;
using UnityEngine;

public class BattleInfo
{
    public int hp_; //血量
    public int hpMax_;
    public int attack_; //攻击力
    public int armor_; //护甲
    public int motion_; //敏捷
    public int hit_;//命中
    public int dodge_;//闪避
    public int critical_;//暴击
    public int tenacity_;//韧性
    
    private const string ATTACK_NAME = "attack";
    private const string ARMOR_NAME = "armor";
    private const string MOTION_NAME = "motion";
    private const string HP_NAME = "hp";
    private const string CRIT_NAME = "crit";
    private const string TENACITY_NAME = "tenacity";
    private const string DODGE_NAME = "dodge";
    private const string HIT_NAME = "hit";
    private const string HPMAX_NAME = "hpMax";

    /// <summary>
    /// These rate fields are set by Init to 1, 1 and 0, and no arithmetic method scales them.
    /// </summary>
    public int hurtReduceRate_;//伤害比例
    public int criRatio_; //暴击额外转换比例
    public int skillProRate_; //技能提升
    public int attackCD_;

    public override string ToString()
    {
        string ret = "hp = " + hp_ + " / " + hpMax_ + "\n";
        ret += "attack = " + attack_ + "\n";
        ret += "armor_ = " + armor_ + "\n";
        ret += "motion_ = " + motion_ + "\n";
        ret += "hit_ = " + hit_ + "\n";
        ret += "dodge_ = " + dodge_ + "\n";
        ret += "critical_ = " + critical_ + "\n";
        ret += "tenacity_ = " + tenacity_ + "\n";
        ret += "hurtReduceRate_ = " + hurtReduceRate_ + "\n";
        ret += "criRatio_ = " + criRatio_ + "\n";
        ret += "skillProRate_ = " + skillProRate_ + "\n";

        return ret;
    }

    public void Init(JsonValue jsonData)
    {
        hp_ = jsonData.Get(HP_NAME).GetInt();
        // hpMax_ copies hp_ only when Get returns null for the hpMax key; otherwise the stored
        // value is read.
        if (jsonData.Get(HPMAX_NAME) == null)
        {
            hpMax_ = hp_;
        }
        else
        {
            hpMax_ = jsonData.Get(HPMAX_NAME).GetInt();
        }
        
        armor_ = jsonData.Get(ARMOR_NAME).GetInt(); ;
        attack_ = jsonData.Get(ATTACK_NAME).GetInt(); ;
        motion_ = jsonData.Get(MOTION_NAME).GetInt(); ;
        hit_ = jsonData.Get(HIT_NAME).GetInt(); ;
        critical_ = jsonData.Get(CRIT_NAME).GetInt(); ;
        dodge_ = jsonData.Get(DODGE_NAME).GetInt(); ;
        tenacity_ = jsonData.Get(TENACITY_NAME).GetInt(); ;

        // The rates are reset on every Init, so values from an earlier use of the object are
        // replaced.
        skillProRate_ = 1;
        hurtReduceRate_ = 1;
        criRatio_ = 0;
    }

    public bool CheckAlive()
    {
        // Only a strictly negative hp counts as dead; hp 0 still returns true.
        if (hp_ < 0)
        {
            Debug.Log(this + "dead ");
            return false;
        }

        return true;
    }

    public int[] GetProps()
    {
        // The order is hp, hpMax, armor, attack, motion, hit, dodge, critical, tenacity, which
        // differs from the field order; readers index by this position.
        int[] props = { hp_, hpMax_, armor_, attack_, motion_, hit_, dodge_, critical_, tenacity_};
        return props;
    }

    //加法
    public BattleInfo Add(BattleInfo info)
    {
        // hpMax_ is not adjusted, so hp_ can end above hpMax_ after adding a bonus.
        hp_ += info.hp_;
        attack_ += info.attack_;
        armor_ += info.armor_;
        motion_ += info.motion_;
        hit_ += info.hit_;
        dodge_ += info.dodge_;
        critical_ += info.critical_;
        tenacity_ += info.tenacity_;

        return this;
    }

    //减法
    public BattleInfo Sub(BattleInfo info)
    {
        // The results may go negative; nothing clamps them.
        hp_ -= info.hp_;
        attack_ -= info.attack_;
        armor_ -= info.armor_;
        motion_ -= info.motion_;
        hit_ -= info.hit_;
        dodge_ -= info.dodge_;
        critical_ -= info.critical_;
        tenacity_ -= info.tenacity_;

        return this;
    }
    //add来自base配置表
    public BattleInfo Add(PlayerConfig config)
    {
        // Adds the PlayerConfig base* values onto the same eight stats.
        hp_ += config.baseHp_;
        attack_ += config.baseAttack_;
        armor_ += config.baseArmor_;
        motion_ += config.baseMotion_;
        hit_ += config.baseHit_;
        dodge_ += config.baseDodge_;
        critical_ += config.baseCrit_;
        tenacity_ += config.baseTenacity_;

        return this;
    }
 
    //乘法
    public BattleInfo Multi(BattleInfo info)
    {
        // Element-wise product: attack 10 times an attack of 3 gives 30. With large values an int
        // product can overflow and wrap.
        hp_ *= info.hp_;
        attack_ *= info.attack_;
        armor_ *= info.armor_;
        motion_ *= info.motion_;
        hit_ *= info.hit_;
        dodge_ *= info.dodge_;
        critical_ *= info.critical_;
        tenacity_ *= info.tenacity_;

        return this;
    }

    //除法
    public BattleInfo Divid(BattleInfo info)
    {
        // Integer division truncates toward zero, so attack 7 divided by 2 gives 3. A zero in any
        // divisor field throws DivideByZeroException partway through, leaving the earlier fields
        // already divided.
        hp_ /= info.hp_;
        attack_ /= info.attack_;
        armor_ /= info.armor_;
        motion_ /= info.motion_;
        hit_ /= info.hit_;
        dodge_ /= info.dodge_;
        critical_ /= info.critical_;
        tenacity_ /= info.tenacity_;

        return this;
    }

    //乘法 标量
    public BattleInfo Multi(int value)
    {
        // Scales every one of the eight stats by the same factor.
        hp_ *= value;
        attack_ *= value;
        armor_ *= value;
        motion_ *= value;
        hit_ *= value;
        dodge_ *= value;
        critical_ *= value;
        tenacity_ *= value;

        return this;
    }

    //加法 标量
    public BattleInfo Add(int value)
    {
        // Adds the same amount to each of the eight stats, hp_ included.
        hp_ += value;
        attack_ += value;
        armor_ += value;
        motion_ += value;
        hit_ += value;
        dodge_ += value;
        critical_ += value;
        tenacity_ += value;

        return this;
    }

    //除法 标量
    public BattleInfo Divid(int value)
    {
        // Truncating integer division of each stat; a value of 0 throws DivideByZeroException.
        hp_ /= value;
        attack_ /= value;
        armor_ /= value;
        motion_ /= value;
        hit_ /= value;
        dodge_ /= value;
        critical_ /= value;
        tenacity_ /= value;

        return this;
    }

    public BattleInfo Clone()
    {
        // Copies every field, including attackCD_, which Init never sets.
        BattleInfo battleInfo = new BattleInfo();
        battleInfo.hp_ = hp_;
        battleInfo.hpMax_ = hpMax_;
        battleInfo.armor_ = armor_;
        battleInfo.attack_ = attack_;
        battleInfo.motion_ = motion_;
        battleInfo.hit_ = hit_;
        battleInfo.dodge_ = dodge_;
        battleInfo.critical_ = critical_;
        battleInfo.tenacity_ = tenacity_;
        battleInfo.hurtReduceRate_ = hurtReduceRate_;
        battleInfo.criRatio_ = criRatio_;
        battleInfo.skillProRate_ = skillProRate_;
        battleInfo.attackCD_ = attackCD_;

        return battleInfo;
    }
    private void AddHp(int hp)
    {
        // The cap is checked first: with hp 90, max 100 and a heal of 20, the result is 100. A
        // negative hp_ is then set to 0 and the heal is dropped, so hp -5 with a heal of 10 gives
        // 0. The log shows hp before the heal is added.
        if (hp_ + hp > hpMax_)
        {
            hp_ = hpMax_;
            return;
        }
        if (!CheckAlive())
        {
            hp_ = 0;
            return;
        }
        Debug.Log("hp add " + hp_);
        hp_ += hp;
    }
}
