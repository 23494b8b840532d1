/*
 * Describes one reward and applies it to the player. ClaimReward dispatches on reward_type to
 * PlayerInventory, the menu, ads or a persistent purchase, refreshes the GUI, and then stores the
 * claimed flag under a key that LoadState must have built first. Persistent rewards live in the
 * static s_persistent_rewards array of ObscuredInt values and are mirrored to CloudPrefsWrapper
 * with the marker value 273; LoadPersistentRewardsState rebuilds the array from those keys.
 * Rewards are parsed from a JSON list or from comma-separated "condition-amount-TYPE" text, and
 * are written back as JSON.
 */
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.Wrappers;
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

[Serializable]
public class Reward
{
    public RewardType reward_type = RewardType.RT_NONE;
    
    public int reward;
    /// <summary>
    /// Appended to the save state name, so each condition gets its own claimed key.
    /// </summary>
    public int condition;
	
    private bool m_claimed;
    /// <summary>
    /// Stays null until LoadState runs, and while it is null the claimed flag is never persisted.
    /// </summary>
    private string m_claimed_save_state_name;

    /// <summary>
    /// Indexed by (int)RewardType, so every RewardType value must stay below RT_COUNT.
    /// </summary>
    [NonSerialized]
	public static ObscuredInt[] s_persistent_rewards = new ObscuredInt[(int)RewardType.RT_COUNT];

	/// <summary>
	/// Plane model types only open the player contact shop page, and RT_NONE grants nothing. XP and
	/// ammo types save right away, and persistent types go through BuyPersistantReward.
	/// </summary>
	public virtual void ClaimReward()
	{
        switch(reward_type)
        {
        case RewardType.RT_COINS:
            PlayerInventory.AddCoins(reward);
            break;
        case RewardType.RT_GEMS:
            PlayerInventory.AddGems(reward);
            break;
        case RewardType.RT_XP:
            PlayerInventory.AddXPDirectly(reward);
            PlayerInventory.SaveXP();
            break;
        case RewardType.RT_ENERGY:
            PlayerInventory.AddEnergy(reward);
            break;
        case RewardType.RT_ENERGY_MAX:
            PlayerInventory.AddMaxEnergy(reward);
            break;
	    case RewardType.RT_PLANE_REAL_MODEL_1:
	    case RewardType.RT_PLANE_REAL_MODEL_2:
	    case RewardType.RT_PLANE_REAL_MODEL_3:
	        GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SHOP_EVENT_PLAYER_CONTACT);
	        break;
	    case RewardType.RT_FULL_GAME:
	        BuyPersistantReward();
			GuiMainMenu.s_full_game_was_unlocked = true;
	        break;
	    case RewardType.RT_AMMO_SUPER_CANNON:
	        PlayerInventory.s_instance.AddAmmo(eSpecialWeaponType.SW_SUPER_CANNON, reward);
            PlayerInventory.s_instance.SaveState();
	        break;
        case RewardType.RT_AMMO_TAIL_GUNNER:
            PlayerInventory.s_instance.AddAmmo(eSpecialWeaponType.SW_TAIL_GUNNER, reward);
            PlayerInventory.s_instance.SaveState();
            break;
        case RewardType.RT_AMMO_SHIELD:
            PlayerInventory.s_instance.AddAmmo(eSpecialWeaponType.SW_SHIELD, reward);
            PlayerInventory.s_instance.SaveState();
            break;
        case RewardType.RT_AMMO_TIMEWARP:
            PlayerInventory.s_instance.AddAmmo(eSpecialWeaponType.SW_TIMEWARP, reward);
            PlayerInventory.s_instance.SaveState();
            break;
	    case RewardType.RT_PLANE_P38:
	    case RewardType.RT_PLANE_CORSAIR:
	    case RewardType.RT_PLANE_B17:
	    case RewardType.RT_PLANE_MUSTANG:
	    case RewardType.RT_PLANE_P40_TIGER_SHARK:
	    case RewardType.RT_PLANE_SPITFIRE:
	    case RewardType.RT_PLANE_YAK:
	        BuyPersistantReward();
	        break;
	    case RewardType.RT_DOUBLE_COINS:
	        BuyPersistantReward();
	        break;
	    case RewardType.RT_NO_ADS:
	        AdsUtils.HideAds();
            BuyPersistantReward();
	        break;
        }
	    // The GUI is refreshed for every type except RT_NONE; the shop refreshes only while its
	    // object is active.
	    if (reward_type != RewardType.RT_NONE)
	    {
	        if (GuiMainMenu.s_instance)
	            GuiMainMenu.s_instance.UpdateGui();
	        if (GuiShop.s_instance != null && GuiShop.s_instance.gameObject.active)
	            GuiShop.s_instance.UpdateGui();
	        GuiHud.UpdateGui();
            GuiHud.PlaneSelectionUpdateGui();
	    }
        // If LoadState never ran, m_claimed is not set here and IsClaimed keeps returning its
        // previous value.
        if (!string.IsNullOrEmpty(m_claimed_save_state_name))
	    {
	        m_claimed = true;
	        SaveState();
	    }
        Achievements.UpdateAchNotifNumber();
    }

    public virtual void LoadState(string _state_name)
	{
        // For example, state "ach_5" with condition 10 gives the pref key
        // "ach_claimed_reward_ach_5_10", which reads as false when it is absent.
        m_claimed_save_state_name = _state_name + "_" + condition;
		m_claimed = CloudPrefsWrapper.GetBool("ach_claimed_reward" + "_" + m_claimed_save_state_name, false);
    }

    public virtual void SaveState()
    {
        if(!string.IsNullOrEmpty(m_claimed_save_state_name))
            CloudPrefsWrapper.SetBool("ach_claimed_reward" + "_" + m_claimed_save_state_name, m_claimed);
    }
	
	public virtual bool IsClaimed()
	{
		return m_claimed;
	}

    public virtual void BuyPersistantReward()
    {
        // Sets the type's slot to 1 and stores 273 under the enum name, for example key
        // "RT_NO_ADS", then writes the prefs to the device.
        s_persistent_rewards[(int) reward_type] = 1;
        CloudPrefsWrapper.SetInt(reward_type.ToString(), 273);
        CloudPrefsWrapper.SaveItemsOnDevice();
    }

	/// <summary>
	/// Does the same as BuyPersistantReward for RT_FULL_GAME without needing a Reward instance.
	/// </summary>
	public static void FullGameUnlock()
	{
		s_persistent_rewards[(int) RewardType.RT_FULL_GAME] = 1;
        CloudPrefsWrapper.SetInt(RewardType.RT_FULL_GAME.ToString(), 273);
		CloudPrefsWrapper.SaveItemsOnDevice();
	}

    /// <summary>
    /// Expects a JSON array of objects with Reward_Type, Reward and Condition. Any exception, such
    /// as a missing key or a non-object entry, is logged and the rewards parsed before it are
    /// returned. Input that is not an array gives an empty list.
    /// </summary>
    public static List<Reward> DeserializeRewards(string rewardsList)
    {
        var rewards = new List<Reward>();
        try
        {
            var rewardsDb = LanvoraJSON.jsonDecode(rewardsList) as List<object>;
            if (rewardsDb != null)
            {
                for (int i = 0; i < rewardsDb.Count; i++)
                {
                    var dbObject = (rewardsDb[i] as Dictionary<string, object>);
                    var reward = new Reward();
                    reward.reward_type = LanvoraJSON.parseEnum<RewardType>(dbObject["Reward_Type"].ToString());
                    reward.reward = Convert.ToInt32(dbObject["Reward"]);
                    reward.condition = Convert.ToInt32(dbObject["Condition"]);

                    rewards.Add(reward);
                }
            }

            return rewards;
        }
        catch (System.Exception e)
        {
            Logger.LogException(e);
            return rewards;
        }
    }

    /// <summary>
    /// Mirrors DeserializeRewards, writing the type as its enum name so parseEnum can read it back.
    /// </summary>
    public static string SerializeRewards(Reward[] rewardsList)
    {
        var rewardsDb = new List<DBObject>();
        for (int i = 0; i < rewardsList.Length; i++)
        {
            DBObject obj = new DBObject();
            obj["Reward_Type"] = rewardsList[i].reward_type.ToString();
            obj["Reward"] = rewardsList[i].reward;
            obj["Condition"] = rewardsList[i].condition;

            rewardsDb.Add(obj);
        }

        return LanvoraJSON.jsonEncode(rewardsDb.ToArray());
    }

    public static Reward[] CreateRewardsFromString(string _data)
    {
        if (string.IsNullOrEmpty(_data))
        {
            return null;
        }
        
        // For example, "5-100-COINS,0-3-GEMS" returns one reward, because the second entry has
        // condition 0. Empty input, or input where every entry is rejected, returns null rather
        // than an empty array.
        string[] rewards = _data.Split(","[0]);
        if (rewards != null)
            if (rewards.Length > 0)
            {
                List<Reward> r = new List<Reward>();
                for(int i = 0; i < rewards.Length; i++)
                {
                    Reward reward = CreateFromString(rewards[i]);
                    if (reward != null)
                        r.Add(reward);
                }
                if (r.Count > 0)
                {
                    return r.ToArray();
                }
            }
        return null;
    }

    static private Reward CreateFromString(string _data)
    {
        Reward reward = null;
        // Needs exactly three parts, so a negative number, which adds another "-", is rejected.
        string[] data = _data.Split("-"[0]);
        if (data != null)
            if (data.Length == 3)
            {
                RewardType rtype = RewardType.RT_NONE;
                int condition = 0;
                // TryParse leaves 0 on failure, and the later check requires both numbers to be
                // above 0, so unparsable numbers reject the entry.
                int.TryParse(data[0], out condition);
                int reward_num = 0;
                int.TryParse(data[1], out reward_num);
                string rew_type = data[2];
                // TYPE gets an "RT_" prefix and must match an enum name exactly, case included;
                // for example, "COINS" works but "coins" does not.
                if(Enum.IsDefined(typeof(RewardType), "RT_" + rew_type))
                    rtype = (RewardType)Enum.Parse(typeof(RewardType), "RT_" + rew_type);
                if (rtype != RewardType.RT_NONE)
                {
                    if (reward_num > 0 && condition > 0)
                    {
                        reward = new Reward();
                        reward.reward_type = rtype;
                        reward.reward = reward_num;
                        reward.condition = condition;
                    }
                }
            }
        if (reward == null)
            Debug.Log("Reward Wrong Format: " + _data);
        return reward;
    }

    public static void LoadPersistentRewardsState()
    {
        for (int i = 0; i < (int)RewardType.RT_COUNT; i++)
        {
            RewardType rt = (RewardType) i;
            // Only the exact value 273 counts as owned; any other value, or a missing key (read as
            // 0), clears the slot.
            s_persistent_rewards[i] = CloudPrefsWrapper.GetInt(rt.ToString(), 0) != 273 ? 0 : 1;
        }
    }

	/// <summary>
	/// Reads only the in-memory array, so LoadPersistentRewardsState must run first for saved
	/// rewards to count.
	/// </summary>
	public static bool HasPersistentReward(RewardType _reward_type)
	{
		// A type value of RT_COUNT or more throws IndexOutOfRangeException.
		return s_persistent_rewards[(int) _reward_type] != 0;
	}

    // DEBUG
    public static void ClearFullGameUnlockDEBUG()
    {
        // Clears the in-memory flag and deletes the key; no SaveItemsOnDevice call follows here.
        s_persistent_rewards[(int)RewardType.RT_FULL_GAME] = 0;
        CloudPrefsWrapper.DeleteKey(RewardType.RT_FULL_GAME.ToString());
    }
}
