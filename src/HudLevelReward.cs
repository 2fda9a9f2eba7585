using UnityEngine;

/// <summary>
/// Level-end reward notice: Activate credits the orbs to the run and shows "+N" for showTime
/// seconds. The object is inactive while idle; Level waits for that before starting the next
/// stage.
/// </summary>
public class HudLevelReward : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh textReward;

	[SerializeField]
	private float showTime = 2f;

	private float m_ShowTimer;

	private void Start()
	{
		// Placed active in the scene; stays hidden until the first reward.
		if (m_ShowTimer <= 0f)
		{
			gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		if (Game.Instance == null || Game.Paused)
		{
			return;
		}

		m_ShowTimer -= Time.deltaTime;
		if (m_ShowTimer <= 0f)
		{
			gameObject.SetActive(false);
		}
	}

	public void Activate(float orbs)
	{
		Game.PlayerManager.IncreaseOrbs(orbs);
		Game.SoundManager.PlayOrbsIncrease();

		textReward.text = "+" + ((int)orbs).ToString();
		textReward.Commit();

		m_ShowTimer = showTime;
		gameObject.SetActive(true);
		// The collected reward starts the level-change boost; the next stage waits for this notice to close.
		Game.Level.SetLevelChangeEffect();
	}
}
