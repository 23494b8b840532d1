using UnityEngine;
using System;

/// <summary>
/// One reward on screen: its amount, its icon, the condition to reach, whether the progress
/// reaches it and whether it was claimed. GuiRewardItem is the same widget on the shop items.
/// </summary>
[Serializable]
public class GuiReward : MonoBehaviour
{
	public UILabel amount_label;
	public UILabel condition_label;
	public UITexture icon_ui_texture;
	/// <summary>
	/// The photo of the challenger a challenge reward comes from.
	/// </summary>
	public UITexture challenger_ui_texture;
	public GameObject reached_root;
	public GameObject claimed_root;

	protected Reward m_reward;

	/// <summary>
	/// Null empties the widget and hides it on the next UpdateGui.
	/// </summary>
	public virtual void SetReward(Reward _reward)
	{
		m_reward = _reward;
	}

	public virtual Reward GetReward()
	{
		return m_reward;
	}

	/// <summary>
	/// _score_position: the condition is a leaderboard position, reached at or below it; otherwise
	/// a progress, reached at or above it.
	/// </summary>
	public virtual void UpdateGui(int _progress, bool _score_position)
	{
		UpdateGui();
		if (m_reward == null)
			return;
		bool reached = _score_position ? (_progress > 0 && _progress <= m_reward.condition) : _progress >= m_reward.condition;
		if (reached_root)
			reached_root.SetActive(reached);
	}

	public virtual void UpdateGui()
	{
		gameObject.SetActive(m_reward != null);
		if (m_reward == null)
			return;
		if (amount_label)
			amount_label.text = m_reward.reward.ToString();
		if (condition_label)
			condition_label.text = m_reward.condition.ToString();
		if (icon_ui_texture && GuiEvents.s_instance)
			icon_ui_texture.mainTexture = GuiEvents.s_instance.GetRewardIcon((int)m_reward.reward_type);
		if (claimed_root)
			claimed_root.SetActive(m_reward.IsClaimed());
	}
}
