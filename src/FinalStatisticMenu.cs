/*
 * Drives the final statistics screen as a sequence of pages, each of which may also page
 * internally. NextMenu and PrevMenu first ask the current page to step. Only when the page reports
 * that it reached its end is it hidden and the neighbouring page shown, from its first item going
 * forward or its last going back. The buttons are enabled from the combined position, and the
 * global window state is switched on show and hide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinalStatisticMenu : MonoBehaviour
{
    List<Player> players;

    public List<Player> Players
    {
        get
        {
            return players;
        }
    }

    [Header("This canvas menu")]
    [SerializeField] private CanvasGroup finalStatCanvas;

    [Header("Statistic menues")]
    [SerializeField] private List<FinalStats> menues;

    [SerializeField] FinalStatisticClubInfo clubInfo;

    int menuIndex = 0;

    [Header("prev and next buttons")]
    [SerializeField] private Button prevButton;

    [Header("prev and next buttons")]
    [SerializeField] private Button nextButton;

    private void Start()
    {
        prevButton.onClick.AddListener(PrevMenu);
        nextButton.onClick.AddListener(NextMenuClick);
    }

    private void NextMenuClick()
    {
        NextMenu(false);
    }

    public bool IsCurrentLast()
    {
        // True only on the last item of the last page.
        return menues[menuIndex].IsLast() && menuIndex == menues.Count - 1;
    }

    public void NextMenu(bool fastShow = false)
    {
        prevButton.interactable = true;

        if (menues[menuIndex].Next())
        {
            menues[menuIndex].Hide();
            // The next button is disabled at the last item of the last page, and that is what
            // keeps button clicks from reaching this step beyond the list.
            menuIndex++;
            menues[menuIndex].Show(GameCycle.CurrentGame, true, fastShow);
        }

        if (menues[menuIndex].IsLast() && menuIndex == menues.Count - 1)
        {
            nextButton.interactable = false;
        }
        else
        {
            nextButton.interactable = true;
        }
    }

    public void PrevMenu()
    {
        nextButton.interactable = true;

        if (menues[menuIndex].Prev())
        {
            menues[menuIndex].Hide();
            menuIndex--;
            // Going back shows the previous page starting from its last item, and never with fast
            // display.
            menues[menuIndex].Show(GameCycle.CurrentGame, false, false);
        }

        if(menues[menuIndex].IsFirst() && menuIndex == 0)
        {
            prevButton.interactable = false;
        }
        else
        {
            prevButton.interactable = true;
        }
    }

    public void ShowFinalStatistic(List<Player> players)
    {
        // A copy is kept, so later changes to the caller's list do not affect Players.
        this.players = new List<Player>(players);
        MenuPanelSwitcher.window = WindowOpen.FinalStatistic;
        finalStatCanvas.AlphaAndRaycastAndInteractiveToggle(true);
        StartPosition();
    }

    public void StartPosition()
    {
        foreach (var item in menues)
        {
            item.Hide();
        }

        prevButton.interactable = false;
        nextButton.interactable = true;
        menuIndex = 0;
        // Every start reopens the first page at its first item and refills the club info.
        menues[menuIndex].Show(GameCycle.CurrentGame, true, false);

        clubInfo.Fill();
    }

    public void HideFinalStatistic()
    {
        players = null;
        finalStatCanvas.AlphaAndRaycastAndInteractiveToggle(false);
        MenuPanelSwitcher.window = WindowOpen.AdminMenu;
    }
}
