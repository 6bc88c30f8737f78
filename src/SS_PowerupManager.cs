/*
 * Defines the six powerup kinds, a saved Powerup record and a lazily created manager that builds
 * one record for each kind. Each Powerup reads its purchase flag, level, level stat and count from
 * PlayerPrefs in its constructor. It writes every change straight back, under keys built from the
 * type's enum number. The manager's list follows the enum order, so an enum value cast to int
 * indexes it. StorePosition gives a separate display order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each value serves as the manager's list index and as the number inside the PlayerPrefs keys, so
/// renumbering would detach saved data. eNONE gets no record.
/// </summary>
public enum POWERUP_TYPES{
	eTURBO,
	eSHIELD,
	eMAGNET,
	eSECOND_LIFE,
	eMACHETE,
	eUZI_AMMO,
	eNONE
}

/// <summary>
/// Each setter saves its new value to PlayerPrefs at once, so the object and the saved data stay
/// equal.
/// </summary>
public class Powerup
{
	private bool m_bConsumable;
	private bool m_bPurchased;
	private string m_strName;
	private string m_strInfoLabel;
	private int m_iCost;
	private int m_iCountIncreaseAmount;
	private POWERUP_TYPES m_eType;
	private int m_iLevel;
	private int m_iStartingLevelStat;
	private int m_iLevelStatReward;
	private int m_iCount;
	private int m_iStorePosition;
	private int m_iHUDPosition;
	

	/// <summary>
	/// Upgrade price by current level: level 0 costs 2500 and level 4 costs 15000.
	/// </summary>
	private int[] m_arrUpgradeCosts = new int[]{2500, 5000, 7500, 10000, 15000};

	/// <summary>
	/// The starting level stat is used only when no stat is saved, which the stored default of -1
	/// shows. A saved value always wins.
	/// </summary>
	public Powerup(POWERUP_TYPES p_eType, string p_strDisplayName, string p_strInfoLabel, int p_iCost, bool p_bConsumable = false, int p_iStartingLevelStat = 3)
	{
		m_bConsumable = p_bConsumable;

		m_eType = p_eType;
		m_strName = p_strDisplayName;
		m_strInfoLabel = p_strInfoLabel;
		m_iCost = p_iCost;

		if(!m_bConsumable)
		{
			// Only non-consumables keep a purchased flag, and any nonzero stored value counts as
			// bought.
			m_bPurchased = PlayerPrefs.GetInt("powerup" + "_" + ((int)p_eType).ToString(), 0) == 0 ? false : true;
		}
		else
		{
			m_bPurchased = false;
		}

		// For eSHIELD (1) the keys are powerup_1_level, powerup_1_level_stat and powerup_1_count.
		// Other methods build the same strings from "powerup" + "_".
		m_iLevel = PlayerPrefs.GetInt("powerup_" + ((int)m_eType).ToString() + "_level", 0);

		m_iLevelStatReward = PlayerPrefs.GetInt("powerup_" + ((int)m_eType).ToString() + "_level_stat", -1);

		m_iCount = PlayerPrefs.GetInt("powerup_" + ((int)m_eType).ToString() + "_count", 0);

		if(m_iLevelStatReward == -1)
		{
			m_iLevelStatReward = p_iStartingLevelStat;
		}
	}

	public void PurchasePowerup()
	{
		if(!m_bConsumable)
		{
			PlayerPrefs.SetInt("powerup" + "_" + ((int)m_eType).ToString(), 1);
			m_bPurchased = true;
		}
		else
		{
			// Each consumable purchase adds CountIncreaseAmount. The manager sets this to 1, so
			// two purchases from zero give a count of 2.
			m_iCount += CountIncreaseAmount;
			PlayerPrefs.SetInt("powerup" + "_" + ((int)m_eType).ToString() + "_count", m_iCount);
		}
	}

	public int GetCount()
	{
		return m_iCount;
	}

	public void IncreaseCount(int p_iAmount)
	{
		m_iCount += p_iAmount;
		PlayerPrefs.SetInt("powerup" + "_" + ((int)m_eType).ToString() + "_count", m_iCount);
	}

	public POWERUP_TYPES GetPowerupType()
	{
		return m_eType;
	}

	public bool IsConsumable()
	{
		return m_bConsumable;
	}

	public void UseConsumable()
	{
		// The count is held at zero or above, so using one at zero still saves 0.
		m_iCount-=1;
		if(m_iCount < 0)
		{
			m_iCount = 0;
		}
		PlayerPrefs.SetInt("powerup" + "_" + ((int)m_eType).ToString() + "_count", m_iCount);
	}

	public bool IsPurchased()
	{
		return m_bPurchased;
	}

	public int GetCost()
	{
		return m_iCost;
	}

	public string GetDisplayName()
	{
		return m_strName;
	}

	public string GetInfoLabel()
	{
		return m_strInfoLabel;
	}

	/// <summary>
	/// Each upgrade adds one level and 2 to the stat. A shield that starts at 7 goes to 9, then 11.
	/// </summary>
	public void Upgrade()
	{
		m_iLevel += 1;
		PlayerPrefs.SetInt("powerup_" + ((int)m_eType).ToString() + "_level", m_iLevel);

		m_iLevelStatReward += 2;
		PlayerPrefs.SetInt("powerup_" + ((int)m_eType).ToString() + "_level_stat", m_iLevelStatReward);
	}

	public int GetLevel()
	{
		return m_iLevel;
	}

	public int GetMaxLevel()
	{
		return 5;
	}

	/// <summary>
	/// The table is indexed by the current level, so this gives the price of the next upgrade. It
	/// returns 0 once the level reaches 5, the table length and GetMaxLevel.
	/// </summary>
	public int GetUpgradeCost()
	{
		if(m_iLevel < m_arrUpgradeCosts.Length)
		{
			return m_arrUpgradeCosts[m_iLevel];
		}
		return 0;
	}

	public int GetLevelStatReward()
	{
		return m_iLevelStatReward;
	}

	public int StorePosition
	{
		get { return m_iStorePosition; }
		set {m_iStorePosition = value;}
	}

	public int CountIncreaseAmount
	{
		get { return m_iCountIncreaseAmount; }
		set {m_iCountIncreaseAmount = value;}
	}
}

/// <summary>
/// Builds its powerups once, on the first Instance call. Saved PlayerPrefs values are read at that
/// moment.
/// </summary>
public class SS_PowerupManager 
{
	private static SS_PowerupManager m_pInstance = null;

	/// <summary>
	/// Both arrays follow the enum order: index i holds the name and info label for enum value i.
	/// Revive has an empty info label.
	/// </summary>
	private string[] m_arrPowerupLabels = new string[]{"Turbo", "Shield", "Magnet", "Revive", "Machete", "Uzi"};
	private string[] m_arrPowerupInfoLabels = new string[]{"Seconds", "Seconds", "Seconds", "", "Seconds", "Seconds"};

	public static SS_PowerupManager Instance()
	{
		if(m_pInstance == null)
		{
			m_pInstance = new SS_PowerupManager();
		}
		return m_pInstance;
	}

	private List<Powerup> m_lPowerups;

	private SS_PowerupManager()
	{
		m_lPowerups = new List<Powerup>();
		// All six are consumables that cost 500. The last argument is the starting level stat.
		// Turbo leaves it out, so it gets the default of 3.
		Powerup powerup = new Powerup(POWERUP_TYPES.eTURBO, m_arrPowerupLabels[0], m_arrPowerupInfoLabels[0], 500,true);
		powerup.StorePosition = 2;
		powerup.CountIncreaseAmount = 1;
		m_lPowerups.Add(powerup);
		powerup = new Powerup(POWERUP_TYPES.eSHIELD, m_arrPowerupLabels[1], m_arrPowerupInfoLabels[1], 500,true, 7);
		powerup.StorePosition = 3;
		powerup.CountIncreaseAmount = 1;
		m_lPowerups.Add(powerup);
		powerup = new Powerup(POWERUP_TYPES.eMAGNET, m_arrPowerupLabels[2], m_arrPowerupInfoLabels[2], 500,true, 7);
		powerup.StorePosition = 4;
		powerup.CountIncreaseAmount = 1;
		m_lPowerups.Add(powerup);
		powerup = new Powerup(POWERUP_TYPES.eSECOND_LIFE, m_arrPowerupLabels[3], m_arrPowerupInfoLabels[3], 500,true, 3);
		powerup.StorePosition = 5;
		powerup.CountIncreaseAmount = 1;
		m_lPowerups.Add(powerup);
		powerup = new Powerup(POWERUP_TYPES.eMACHETE, m_arrPowerupLabels[4], m_arrPowerupInfoLabels[4], 500,true, 10);
		// Store order differs from list order: Machete (0) and Uzi (1) come first, then Turbo (2)
		// through Revive (5).
		powerup.StorePosition = 0;
		powerup.CountIncreaseAmount = 1;
		m_lPowerups.Add(powerup);
		powerup = new Powerup(POWERUP_TYPES.eUZI_AMMO, m_arrPowerupLabels[5], m_arrPowerupInfoLabels[5], 500,true, 10);
		powerup.StorePosition = 1;
		powerup.CountIncreaseAmount = 1;
		m_lPowerups.Add(powerup);
	}

	public int GetNumberOfPowerups()
	{
		return m_lPowerups.Count;
	}

	public Powerup GetPowerup(int p_iType)
	{
		// Index 6 and above, including eNONE, return null.
		if(p_iType < m_lPowerups.Count)
		{
			return m_lPowerups[p_iType];
		}
		return null;
	}
}
