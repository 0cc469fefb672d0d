/*
 * Keeps one player's row in a scoreboard or HUD in step with that player's data: health and armor
 * bars, score counters, profile fields, team color and alive or dead look. Init binds the Player
 * and subscribes handlers to its events, and from then on each event refreshes only the widgets it
 * concerns. Injury events and dead status only raise flags; Update polls those flags every frame
 * and starts DOTween sequences, whose final callbacks clear the "already playing" flags so the
 * next cycle can begin. OnDestroy removes the same subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using SRF;

public class PlayerUI : MonoBehaviour
{
	[HideInInspector]
    public Player player;

	[Header("Health and Armor bars")]
	[SerializeField]
	private HealthBar healthBar;

	[SerializeField]
	private HealthBar armorBar;
	
	[SerializeField]
	private StatsValue health;
	
	[SerializeField]
	private StatsValue healthMax;

	[SerializeField]
	private StatsValue armor;
	
	[SerializeField]
	private StatsValue armorMax;

	[Header("Player information")]
	[SerializeField]
	private StatsValue nameText;
	
	[SerializeField]
	private StatsValue id;
	
	[SerializeField]
	private StatsValue uid;
	
	[SerializeField]
	private Image vipIcon;
	
	[SerializeField]
	private RawImage avatarImage;

	[Header("Score")]
	[SerializeField]
	private StatsValue kills;

	[SerializeField]
	private StatsValue deaths;
	
	[SerializeField]
	private StatsValue score;

	[Header("To Recolor after teamChange")]
	[SerializeField]
	private List<Image> imagesToRecolor;

	[SerializeField]
	private List<Text> textToRecolor;

	[Header("Death and Alive status")]
	[SerializeField]
	private CanvasGroup canvasGroup;

	[SerializeField]
	private PlayerStatus playerStatus;

	[SerializeField]
	private float deathAlpha = 0.3f;

	[Header("Dead line player status")]
	[SerializeField]
	private bool isDeadLine = false;

	[SerializeField]
	private Image deadLineImage;

	/// <summary>
	/// Makes this row match the scale of the given StyleStatistic's transform.
	/// </summary>
	private void UpdatePlayerScale(StyleStatistic newScale)
	{
		transform.localScale = newScale.transform.localScale;
	}

	/// <summary>
	/// player must be assigned first because AddActions and Recolor both read it; no values are
	/// drawn here, so widgets stay blank until an event fires or Sync runs.
	/// </summary>
	public void Init(Player player)
	{
		this.player = player;
		AddActions();
		UpdateTeamUI();
	}

	/// <summary>
	/// The admin argument is not read; this simply runs a full refresh.
	/// </summary>
	public void Sync(PlayerUIAdmin admin)
	{
		UpdatePlayerUI();
	}

	/// <summary>
	/// Refreshes only the numeric widgets, not name, IDs, avatar or VIP; every widget is optional
	/// and skipped when unassigned.
	/// </summary>
	public void UpdatePlayerStatistic()
	{
		if (healthBar)
		{
			healthBar.Set(
				player.info.currentHealth,
				player.info.maxHealth
				);
		}

		if (armorBar)
		{
			armorBar.Set(
				player.info.currentArmor,
				player.info.maxArmor
				);
		}

		if (health)
		{
			health.Set(player.info.currentHealth);
		}

		if (healthMax)
		{
			healthMax.Set(player.info.maxHealth);
		}
		
		if (kills)
		{
			kills.Set(player.statistic.kills);
		}

		if (deaths)
		{
			deaths.Set(player.statistic.deaths);
		}
		
		if (score)
		{
			score.Set(player.statistic.score);
		}

		CheckForDead();
	}

	/// <summary>
	/// Restores a row that still looks dead once health is back above zero; for example, a revived
	/// player at 50 health whose canvas alpha is still 0.3 gets UpdateStatusUI. At 0 health, or
	/// when already at full alpha outside dead-line mode, nothing is redrawn.
	/// </summary>
	private void CheckForDead()
	{
		if (player.info.currentHealth > 0)
		{
			if(isDeadLine || canvasGroup.alpha != 1)
			{
				UpdateStatusUI();
			}
		}
	}

	public void UpdatePlayerUI()
	{
		// Any exception is logged and swallowed, so a failure here does not reach the code raising
		// the player or profile event.
		try
		{
			if (healthBar)
			{
				healthBar.Set(
					player.info.currentHealth,
					player.info.maxHealth
					);
			}

			if (armorBar)
			{
				armorBar.Set(
					player.info.currentArmor,
					player.info.maxArmor
					);
			}

			if (health)
			{
				health.Set(player.info.currentHealth);
			}

			if (healthMax)
			{
				healthMax.Set(player.info.maxHealth);
			}
			
			if (kills)
			{
				kills.Set(player.statistic.kills);
			}

			if (deaths)
			{
				deaths.Set(player.statistic.deaths);
			}
			
			if (score)
			{
				score.Set(player.statistic.score);
			}

			if (nameText)
			{
				nameText.Set(player.profile.name);
			}
			
			if (id)
			{
				id.Set(player.profile.id);
			}
			
			if (uid)
			{
				uid.Set(player.UID);
			}

			UpdateAvatar();
			UpdateVipIcon();
		}
		catch (System.Exception e)
		{
			Debug.LogError("Hello, it's Exception" + e.Message);
		}
	}

	private void UpdateTeamUI()
	{
		Recolor();
	}

	/// <summary>
	/// Dead dims the row to deathAlpha and, in dead-line mode, requests the looping dead-line
	/// animation. Game restores full alpha and stops it. Any other status besides CONNECTION_LOST
	/// and NULL only stops the animation and leaves alpha as it is. CONNECTION_LOST and NULL change
	/// nothing.
	/// </summary>
	private void UpdateStatusUI()
	{
		if (player.status == Status.Dead)
		{
			playerStatus.SetStatus(Status.Dead);
			playerStatus.SetAlpha(1f);
			canvasGroup.alpha = deathAlpha;

			if (isDeadLine)
			{
				deadLineImage.gameObject.SetActive(true);
				StartDeadAnimation();
			}
			else
			{
				deadLineImage.gameObject.SetActive(false);
			}
			canvasGroup.alpha = deathAlpha;
		}
		else if (player.status == Status.Game)
		{
			if (isDeadLine)
			{
				StopDeadAnimation();
				deadLineImage.gameObject.SetActive(false);
			}
			else
			{
				deadLineImage.gameObject.SetActive(false);
			}
			playerStatus.SetStatus(Status.Game);
			playerStatus.SetAlpha(1f);
			canvasGroup.alpha = 1f;
		}
		else if (player.status != Status.CONNECTION_LOST &&
			player.status != Status.NULL
			)
		{
			if (isDeadLine)
			{
				StopDeadAnimation();
				deadLineImage.gameObject.SetActive(false);
			}
			else
			{
				deadLineImage.gameObject.SetActive(false);
			}
		}
	}

	private void Recolor()
	{
		// The team number indexes the static color table directly.
		Color32 color = SpawnerSettings.TEAM_COLORS_STATIC[player.team];

		foreach (var image in imagesToRecolor)
		{
			if (image != null)
			{
				Color32 newColor = color;
				// Keeps each image's own transparency while replacing the hue: a float alpha of
				// 0.5 becomes byte 127 after truncation.
				newColor.a = (byte)(image.color.a * 255);
				image.color = newColor;
			}
		}

		foreach (var text in textToRecolor)
		{
			if (text != null)
			{
				Color32 newColor = color;
				newColor.a = (byte)(text.color.a * 255);
				text.color = newColor;
				text.color = color;
			}
		}
		playerStatus.color = color;
	}

	/// <summary>
	/// The request flag is set by StartDeadAnimation and cleared by StopDeadAnimation; the "already
	/// playing" flag stays true while a tween sequence runs, and Update starts a new cycle only
	/// when it is false.
	/// </summary>
	private bool shouldDeadLineAnimationPlay = false;
	private bool deadLineAnimationAlreadyPlay = false;

	/// <summary>
	/// Chooses which variant plays next; StartDeadAnimation resets it so the first cycle is always
	/// variant 1.
	/// </summary>
	private bool lastDeadLineAnim;

	private void StopDeadAnimation()
	{
		shouldDeadLineAnimationPlay = false;
	}

	private void StartDeadAnimation()
	{
		shouldDeadLineAnimationPlay = true;
		lastDeadLineAnim = false;
	}

	/// <summary>
	/// Plays one variant, flips the selector, then cancels further cycles once health is non-zero.
	/// A dead player therefore alternates variant 1, variant 2, variant 1 and so on, one per
	/// completed sequence.
	/// </summary>
	private void DeadLineAnimation()
	{
		if(!lastDeadLineAnim)
		{
			dead_line_animation_1();
		}
		else
		{
			dead_line_animation_2();
		}

		lastDeadLineAnim = !lastDeadLineAnim;

		if (player.info.currentHealth != 0)
			StopDeadAnimation();
	}

	private void dead_line_animation_1()
	{
		if (deadLineImage)
		{
			deadLineAnimationAlreadyPlay = true;
			// Kills any running tweens on the image so callbacks from an older sequence cannot
			// overlap this one.
			deadLineImage.DOKill();

			deadLineImage.fillOrigin = 0;
			// Fades out over 0.5 s, then resets to an empty, opaque line and fills it from origin
			// 0 over 3 s, about 3.5 s per cycle.
			deadLineImage.DOFade(0f, 0.5f).OnComplete(() =>
			{
				deadLineImage.DOFillAmount(0f, 0f);
				deadLineImage.DOFade(1f, 0f);

				deadLineImage.DOFillAmount(1f, 3f).OnComplete(() =>
				{
					deadLineAnimationAlreadyPlay = false;
				});
			});
		}
	}

	private void dead_line_animation_2()
	{
		if (deadLineImage)
		{
			deadLineAnimationAlreadyPlay = true;
			deadLineImage.DOKill();
			// Makes the line opaque at once, drains it toward origin 1 over 3 s, then refills from
			// origin 0 over 3 s: about 6 s per cycle.
			deadLineImage.DOFade(1f, 0f);

			deadLineImage.fillOrigin = 1;
			deadLineImage.DOFillAmount(0f, 3f).OnComplete(() =>
			{
				deadLineImage.fillOrigin = 0;

				deadLineImage.DOFillAmount(1f, 3f).OnComplete(() =>
				{
					deadLineAnimationAlreadyPlay = false;
				});
			});
		}
	}

	Coroutine damageAnimationCoroutine;
	/// <summary>
	/// Set by the onInjure handler; Update starts one flash when none is running. A hit during a
	/// flash makes the next Update clear the request, so hits do not queue extra flashes.
	/// </summary>
	bool shouldDamageAnimationPlay = false;
	bool damageAnimationAlreadyPlay = false;

	private void damage_animation()
	{
		shouldDamageAnimationPlay = true;
	}

	void Update()
	{
		if (shouldDamageAnimationPlay)
		{
			if(!damageAnimationAlreadyPlay)
			{
				damageAnimationAlreadyPlay = true;
				DamageAnimation();
			}
			else
			{
				shouldDamageAnimationPlay = false;
			}
		}

		if(shouldDeadLineAnimationPlay)
		{
			if(!deadLineAnimationAlreadyPlay)
				DeadLineAnimation();
		}
	}

	/// <summary>
	/// Blinks the row: down to deathAlpha, up to 1, down again, 0.5 s per step. A dead player stays
	/// dimmed after 1.5 s, a living one returns to 1 after 2 s. Both paths clear the flags and call
	/// UpdateStatusUI, which reapplies the alpha the current status calls for.
	/// </summary>
	private void DamageAnimation()
	{
		canvasGroup.DOKill();
		canvasGroup.DOFade(deathAlpha, 0.5f).OnComplete(() =>
		{
			canvasGroup.DOFade(1f, 0.5f).OnComplete(() =>
			{
				canvasGroup.DOFade(deathAlpha, 0.5f).OnComplete(() =>
				{
					if (player.isDead)
					{
						damageAnimationAlreadyPlay = false;
						shouldDamageAnimationPlay = false;
						UpdateStatusUI();
					}
					else
					{
						canvasGroup.DOFade(1f, 0.5f).OnComplete(() =>
						{
							damageAnimationAlreadyPlay = false;
							shouldDamageAnimationPlay = false;
							UpdateStatusUI();
						});
					}
				});
			});
		});
	}

	private void UpdateAvatar()
	{
		// A null avatar leaves the previous texture on screen.
		if (avatarImage && player.profile.avatar != null)
		{
			avatarImage.texture = player.profile.avatar;
		}
	}

	private void UpdateVipIcon()
	{
		if (vipIcon)
		{
			vipIcon.gameObject.SetActive(player.profile.VIP);
		}
	}

	/// <summary>
	/// Must stay in step with RemoveActions, handler for handler; calling Init twice would
	/// subscribe each handler twice.
	/// </summary>
	private void AddActions()
	{
		player.OnPlayerInfoUpdate += UpdatePlayerUI;
		player.onUpdateStatus += UpdateStatusUI;
		player.statistic.onInjure += damage_animation;
		player.onTeamUpdate += UpdateTeamUI;
		player.statUpdate += UpdatePlayerStatistic;

		player.profile.updateAvatar += UpdateAvatar;
		player.profile.updateVip += UpdateVipIcon;
		player.profile.updateProfile += UpdatePlayerUI;
	}

	private void RemoveActions()
	{
		player.OnPlayerInfoUpdate -= UpdatePlayerUI;
		player.onUpdateStatus -= UpdateStatusUI;
		player.statistic.onInjure -= damage_animation;
		player.onTeamUpdate -= UpdateTeamUI;
		player.statUpdate -= UpdatePlayerStatistic;

		player.profile.updateAvatar -= UpdateAvatar;
		player.profile.updateVip -= UpdateVipIcon;
		player.profile.updateProfile -= UpdatePlayerUI;
	}

	/// <summary>
	/// Detaches every handler so player and profile events stop calling into a destroyed row.
	/// </summary>
	private void OnDestroy()
	{
		RemoveActions();
	}
}
