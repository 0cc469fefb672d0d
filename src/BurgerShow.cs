/*
 * Slides a set of UI objects between a shared hidden position and individual shown positions with
 * tweens. A button toggles between the two states, and Start always begins hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class BurgerShow: MonoBehaviour
{
    [SerializeField]
    private float timeToShow = 0.5f;
    [SerializeField]
    private List<Transform> positionsToShow;
    [SerializeField]
    private List<RectTransform> objectsToShow;
    [SerializeField]
    private RectTransform positionToHide;
    [SerializeField]
    private Button buttonToShow;

    private bool isShow = true;
    

    void Start()
    {
        // Every object needs its own target position; if there are too few, the panel is neither
        // hidden nor wired to the button.
        if (positionsToShow.Count < objectsToShow.Count)
        {
            Debug.LogError("Burger show error (too many objects!)");
            return;
        }

        Hide();
        buttonToShow.onClick.AddListener(Click);
    }

    private void Click()
    {
        if (isShow)
        {
            Hide();
            return;
        }

        Show();
    }

    public void Show()
    {
        isShow = true;

        // Objects take positions in reverse order: with 3 positions and 2 objects, object 0 goes
        // to position 2 and object 1 to position 1.
        for (int i = 0, j = positionsToShow.Count-1; i < objectsToShow.Count; i++, j--)
        {
            objectsToShow[i].transform.DOLocalMove(positionsToShow[j].transform.localPosition, timeToShow);
        }
    }

    public void Hide()
    {
        isShow = false;

        for (int i = 0; i < objectsToShow.Count; i++)
        {
            objectsToShow[i].transform.DOLocalMove(positionToHide.localPosition, timeToShow);
        }
    }
}
