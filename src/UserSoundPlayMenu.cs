/*
 * Slides the user sound menu in and out with tweens. Hiding moves it above the hide marker and
 * deactivates it when the tween ends, and showing reactivates it first so the slide is visible.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Прилинкован к группе разогрева
/// </summary>
public class UserSoundPlayMenu : MonoBehaviour
{
	[SerializeField]
	private RectTransform UserSoundMenu;
	[SerializeField]
	private RectTransform positionHide;
	[SerializeField]
	private RectTransform positionShow;

	[SerializeField]
	private float timeToShow = 1f;

	private void Start()
	{
		// Activated first so the initial hide tween runs and then deactivates it.
		UserSoundMenu.gameObject.SetActive(true);
		HideMenu();	
	}
	public void ShowMenu()
	{
		UserSoundMenu.gameObject.SetActive(true);
		UserSoundMenu.DOLocalMove(positionShow.localPosition, timeToShow);
	}
	public void HideMenu()
	{
        // The hide target is raised by the menu's own height above the hide marker.
        Vector2 pos = new Vector2( positionHide.localPosition.x, positionHide.localPosition.y + UserSoundMenu.rect.height );

        UserSoundMenu.DOLocalMove(pos , timeToShow).OnComplete(() => {
			UserSoundMenu.gameObject.SetActive(false);
		});
	}

}
