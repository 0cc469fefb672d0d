/*
 * Loops an Image fill: a coroutine raises it by 0.1 every given number of seconds and wraps it to
 * 0 once it reaches 1. Init clamps the value to 0..1 before showing it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BataryAnimation : MonoBehaviour
{
	[SerializeField]
	private Image fill;

	/// <summary>
	/// Kept between cycles, so a restarted cycle resumes from the last fill.
	/// </summary>
	private float value = 0;

	private Coroutine cycleCorutine;

	public void CycleFilling(float time)
	{
		cycleCorutine = StartCoroutine(cycleFill(time));
	}

	public void StopCycle()
	{
		if(cycleCorutine == null)
		{
			return;
		}

		StopCoroutine(cycleCorutine);
	}

	private IEnumerator cycleFill(float time)
	{
		while(true)
		{
			if(value >= 1)
			{
				value = 0;
			}

			Init();

			yield return new WaitForSeconds(time);
			value += 0.1f;
		}
	}

	private void Init()
	{
		if(value > 1)
		{
			value = 1;
		}

		if(value < 0)
		{
			value = 0;
		}

		fill.fillAmount = value;
	}
}
