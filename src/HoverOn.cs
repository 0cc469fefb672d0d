/*
 * Registers as a pointer enter and exit handler with the UI event system, so those events for this
 * object reach the two handler methods.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverOn : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public RectTransform hoverButton;
	void Start()
	{
		
	}
	public void OnPointerEnter(PointerEventData eventData)
	{
		
	}
	public void OnPointerExit(PointerEventData eventData)
	{
		
	}
}
