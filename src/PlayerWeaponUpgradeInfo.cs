/*
 * Holds one weapon upgrade's display data and price, and switches its own object and its weapon
 * objects on or off. InitUpgrade hides this object and both object lists, but ActivateUpgrade and
 * DeactivateUpgrade touch only this object and weapon_gos, so weapon_2_gos stays as InitUpgrade
 * left it. Speed and fire-rate ratios reach bullets through broadcast messages. The price is read
 * through a cached value that SetPrice can override and Deserialize can load from game data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VelvoNia.Helpers;
using VelvoNia.Objects;

[Serializable]
public class PlayerWeaponUpgradeInfo : MonoBehaviour
{
    public GameObject[] weapon_gos;
    public GameObject[] weapon_2_gos;

    public string item_name;
    public string description;
    public string locked_description;
    public Texture item_texture;
    public int price;

    public CurrencyType currency_type = CurrencyType.CT_COINS;

    public bool locked;
    public float unlock_progress;

    /// <summary>
    /// A value of -1 means nothing is cached yet, so GetPrice copies price in.
    /// </summary>
    private int m_calculated_price = -1;

    public virtual void InitUpgrade()
    {
        gameObject.SetActive(false);
        for (int i = 0; i < weapon_gos.Length; i++)
        {
            weapon_gos[i].SetActive(false);
        }
        for (int i_2 = 0; i_2 < weapon_2_gos.Length; i_2++)
        {
            weapon_2_gos[i_2].SetActive(false);
        }
    }

    public virtual void ActivateUpgrade()
    {
        gameObject.SetActive(true);
        for (int i = 0; i < weapon_gos.Length; i++)
        {
            weapon_gos[i].SetActive(true);
        }
    }

    public virtual void DeactivateUpgrade()
    {
        gameObject.SetActive(false);
        for (int i = 0; i < weapon_gos.Length; i++)
        {
            weapon_gos[i].SetActive(false);
        }
    }

    public virtual void SetBulletsSpeedRatio(float _bullets_speed_ratio)
    {
        // Sends to this object and its children, then to each weapon object's tree;
        // DontRequireReceiver lets objects without an OnSetBulletsSpeedRatio handler be skipped
        // without error.
        gameObject.BroadcastMessage("OnSetBulletsSpeedRatio", _bullets_speed_ratio, SendMessageOptions.DontRequireReceiver);
        for (int i = 0; i < weapon_gos.Length; i++)
        {
            weapon_gos[i].BroadcastMessage("OnSetBulletsSpeedRatio", _bullets_speed_ratio, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void SetBulletsFirerateRatio(float _bullets_firerate_ratio)
    {
        gameObject.BroadcastMessage("OnSetBulletsFirerateRatio", _bullets_firerate_ratio, SendMessageOptions.DontRequireReceiver);
        for (int i = 0; i < weapon_gos.Length; i++)
        {
            weapon_gos[i].BroadcastMessage("OnSetBulletsFirerateRatio", _bullets_firerate_ratio, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual int GetPrice()
    {
        // Once a value is cached, later changes to price, such as those from Deserialize, are not
        // returned until SetPrice(-1) clears the cache.
        if (m_calculated_price == -1)
            m_calculated_price = price;
        return m_calculated_price;
    }

    public virtual void SetPrice(int _new_price)
    {
        m_calculated_price = _new_price;
    }

    public virtual CurrencyType GetCurrencyType()
    {
        return currency_type;
    }

    public virtual void Deserialize(GameDataItem _game_data_item, int _ix)
    {
        try
        {
            Dictionary<string, object> values = _game_data_item.Values;
            // Keys carry the index, so _ix 2 reads price_2 and currency_2; if the price key is
            // absent, neither price nor currency changes.
            string _key = "price_" + _ix.ToString();
            if (values.ContainsKey(_key))
            {
                price = Convert.ToInt32(values[_key]);
                currency_type = CurrencyType.CT_COINS;

                _key = "currency_" + _ix.ToString();
                if (values.ContainsKey(_key))
                {
                    currency_type = LanvoraJSON.parseEnum<CurrencyType>(values[_key].ToString());
                }
            }
        }
        catch (Exception e)
        {
            // Any failure is logged and swallowed; price may already be updated if the currency
            // parse throws.
            VelvoNia.Helpers.Logger.LogException(e);
        }
    }
}
