/*
 * Shows and hides a stats panel by switching its GameObject on and off, while its paging methods
 * here report a single page that is both first and last.
 */
using UnityEngine;

public class FinalStats : MonoBehaviour
{
	/// <summary>
	/// The base version ignores game, tookFirst and fastShow and only activates the object.
	/// </summary>
	public virtual void Show(Game game, bool tookFirst, bool fastShow = false)
	{
		gameObject.SetActive(true);
	}
	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
	public virtual bool Next()
	{
		return true;
	}
	public virtual bool Prev()
	{
		return true;
	}
	public virtual bool IsLast()
	{
		return true;
	}
	public virtual bool IsFirst()
	{
		return true;
	}
};
