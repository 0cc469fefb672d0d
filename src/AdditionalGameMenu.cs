/*
 * Rotates a set of overlay panels: control point panels, score and kills leaderboards, a weapon
 * race leaderboard and a vampires mode panel. Each create method instantiates a prefab into the
 * container, initializes it, appends it to elements and slides it in with Show. Each delete method
 * destroys the panel and removes it, and AfterDeleteElement keeps currentIndexElement pointing at
 * the panel on screen. CreateByScenario stores the scenario and rebuilds the leaderboard panels
 * from its settings. Every 5 seconds Update calls ShowNextElement, which skips panels that
 * ShouldShow rejects; Show tweens the old panel out and the new one in with DOTween.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UpdaterUI.ScenarioBundle;

public class AdditionalGameMenu : MonoBehaviour
{
    [SerializeField]
    private Transform container;
    /// <summary>
    /// Sets the rotation order. currentIndexElement indexes into this list, so every removal in
    /// this class goes through AfterDeleteElement.
    /// </summary>
    public List<AdditionalGameMenuElement> elements = new List<AdditionalGameMenuElement>();

    /// <summary>
    /// Only the localPosition of the three markers is read. showPosition is the on-screen slot,
    /// incoming panels start at hidePosition_2, and outgoing panels slide to hidePosition_1.
    /// </summary>
    [SerializeField]
    private RectTransform showPosition;
    [SerializeField]
    private RectTransform hidePosition_1;
    [SerializeField]
    private RectTransform hidePosition_2;

    [Header("Prefabs")]
    [SerializeField]
    private ControlPointGameMenu controlPointPrefab;
    [SerializeField]
    private LeadershipScore leadershipScorePrefab;
    [SerializeField]
    private LeadershipKills leadershipKillsPrefab;
    [SerializeField]
    private LeadershipWeaponRace leadershipWeaponRacePrefab;
    [SerializeField]
    private VampiresModeGameMenu vampiresModeGameMenuPrefab;

    /// <summary>
    /// -1 means no panel is on screen. Removals reset it to -1 or shift it, because list indices
    /// shift.
    /// </summary>
    private int currentIndexElement = -1;

    /// <summary>
    /// Set by CreateByScenario and read by ShouldShow to decide whether the score and kills panels
    /// join the rotation.
    /// </summary>
    private Scenario currentScenario;

    public void CreateControlPoint(ControlPointGame point)
    {
        ControlPointGameMenu newPoint = Instantiate(controlPointPrefab, container);
        newPoint.Init(point);
        newPoint.transform.localPosition = hidePosition_1.localPosition;
        elements.Add(newPoint);
        // The new panel is shown right away, so it replaces whatever panel was on screen.
        Show(elements.Count - 1);
    }


    public void DeleteControlPoint(ControlPointGame point)
    {
        for (int i = 0; i < elements.Count; i++)
        {
            if (elements[i] is ControlPointGameMenu)
            {
                // Matches by ControlPointGame reference and stops at the first match.
                if (((ControlPointGameMenu)elements[i]).pointUI.currentPoint == point)
                {
                    Destroy(((ControlPointGameMenu)elements[i]).gameObject);
                    elements.RemoveAt(i);
                    AfterDeleteElement(i);
                    break;
                }
            }
        }
    }


    public void CreateLeaderShipScore()
    {
        // Deleting first means a repeated call replaces the score panel instead of adding a second
        // one. The other Create methods follow the same pattern.
        DeleteLeadershipScore();
        LeadershipScore leadershipScore = Instantiate(leadershipScorePrefab, container);
        leadershipScore.Init();
        // Show overwrites this position: it moves the panel to hidePosition_2 before tweening it
        // in.
        leadershipScore.transform.localPosition = showPosition.localPosition;
        elements.Add(leadershipScore);
        Show(elements.Count - 1);
    }
    
    public void DeleteLeadershipScore()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            if (elements[i] is LeadershipScore)
            {
                Destroy(((LeadershipScore)elements[i]).gameObject);
                // RemoveAt shifts later panels down by one, so AfterDeleteElement needs the
                // removed index to keep currentIndexElement aligned.
                elements.RemoveAt(i);
                AfterDeleteElement(i);
            }
        }
    }


    public void CreateLeaderShipKills()
    {
        DeleteLeadershipKills();
        LeadershipKills leadershipKills = Instantiate(leadershipKillsPrefab, container);
        leadershipKills.Init();
        leadershipKills.transform.localPosition = showPosition.localPosition;
        elements.Add(leadershipKills);
        Show(elements.Count - 1);
    }

    public void DeleteLeadershipKills()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            if (elements[i] is LeadershipKills)
            {
                Destroy(((LeadershipKills)elements[i]).gameObject);
                elements.RemoveAt(i);
                AfterDeleteElement(i);
            }
        }
    }


    public void CreateLeadershipWeaponRace()
    {
        DeleteLeadershipWeaponRace();
        LeadershipWeaponRace leadershipWeaponRace = Instantiate(leadershipWeaponRacePrefab, container);
        leadershipWeaponRace.Init();
        leadershipWeaponRace.transform.localPosition = showPosition.localPosition;
        elements.Add(leadershipWeaponRace);
        Show(elements.Count - 1);
    }

    public void DeleteLeadershipWeaponRace()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            if (elements[i] is LeadershipWeaponRace)
            {
                Destroy(((LeadershipWeaponRace)elements[i]).gameObject);
                elements.RemoveAt(i);
                AfterDeleteElement(i);
            }
        }
    }

    public void CreateVampiresMode()
    {
        DeleteVampiresMode();
        VampiresModeGameMenu vampiresModeGameMenu = Instantiate(vampiresModeGameMenuPrefab, container);
        vampiresModeGameMenu.Init();
        vampiresModeGameMenu.transform.localPosition = showPosition.localPosition;
        elements.Add(vampiresModeGameMenu);
        Show(elements.Count - 1);
    }

    public void DeleteVampiresMode()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            if (elements[i] is VampiresModeGameMenu)
            {
                Destroy(((VampiresModeGameMenu)elements[i]).gameObject);
                elements.RemoveAt(i);
                AfterDeleteElement(i);
            }
        }
    }


    private void HideAll()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            // Snaps each panel into place without a tween and clears the index, so the next Show
            // has no outgoing panel to slide out.
            elements[i].transform.localPosition = hidePosition_1.localPosition;
        }
        currentIndexElement = -1;
    }


    public void CreateByScenario(Scenario scenario)
    {
        currentScenario = scenario;
        // Each Create call appends a panel and shows it, so the last panel created ends up on
        // screen. Example: a timed weapon race creates the score panel, which is shown, then the
        // weapon race panel, which slides the score panel out.
        HideAll();
        if (scenario.endingGame.time || scenario.endingGame.score != 0)
        {
            CreateLeaderShipScore();
        }
        else
        {
            DeleteLeadershipScore();
        }
        // Any non-zero kills target creates the kills panel, and a target of zero removes it.
        if (scenario.endingGame.kills != 0)
        {
            CreateLeaderShipKills();
        }
        else
        {
            DeleteLeadershipKills();
        }
        if (scenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.weapon_race)
        {
            CreateLeadershipWeaponRace();
        }
        else
        {
            DeleteLeadershipWeaponRace();
        }
        if (scenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.vampiresMode)
        {
            CreateVampiresMode();
        }
        else
        {
            DeleteVampiresMode();
        }
    }



    private float counter;

    void Update()
    {
        // Frame time accumulates until it reaches 5 seconds, then resets, and the rotation
        // advances one step.
        counter += Time.deltaTime;
        if (counter >= 5)
        {
            counter = 0;
            ShowNextElement();
        }
    }

    /// <summary>
    /// Set when the search wraps back to index 0. If the end is reached again while it is set, the
    /// flag is cleared and the tick ends, so a search where nothing qualifies stops after one full
    /// pass.
    /// </summary>
    private bool isSecondCycle;
    private void ShowNextElement(int NextIndex = -1)
    {
        if (elements.Count == 0)
        {
            return;
        }
        // By default the search starts after the current panel. The recursive call passes an
        // explicit start index instead.
        int nextIndex = currentIndexElement + 1;
        if (NextIndex != -1)
        {
            nextIndex = NextIndex;
        }

        // Example: with 3 panels and panel 2 on screen, nextIndex is 3. The first time, this wraps
        // to 0 and sets the flag. If it is reached again with the flag set, the current panel
        // stays for another interval.
        if (nextIndex >= elements.Count)
        {
            if (isSecondCycle)
            {
                isSecondCycle = false;
                return;
            }
            else
            {
                nextIndex = 0;
                isSecondCycle = true;
            }
        }
        if (ShouldShow(nextIndex))
        {
            Show(nextIndex);
        }
        else
        {
            // A rejected panel is skipped by recursing to the next index. Any exception during
            // that search simply ends this tick.
            try
            {
                ShowNextElement(nextIndex + 1);
            }
            catch (Exception)
            {
                return;
            }
        }
    }


    private bool ShouldShow(int index)
    {
        // Only control point, score and kills panels can return true. Weapon race and vampires
        // panels always return false, so the rotation never brings them back.
        if (elements[index].type == AdditionalGameMenuElement.type_of_gameMenuElement.controlPoint)
        {
            return true;
        }
        else if (elements[index].type == AdditionalGameMenuElement.type_of_gameMenuElement.leadershipScore)
        {
            // Same condition CreateByScenario uses to create this panel.
            if (currentScenario.endingGame.time || currentScenario.endingGame.score != 0)
            {
                return true;
            }
            return false;
        }
        else if (elements[index].type == AdditionalGameMenuElement.type_of_gameMenuElement.leadershipKills)
        {
            // Here the kills target must be positive, whereas CreateByScenario creates the panel
            // for any non-zero value.
            if (currentScenario.endingGame.kills > 0)
            {
                return true;
            }
            return false;
        }
        else return false;

    }


    private void Show(int index)
    {
        // Calling Show on the panel already on screen does nothing, so that panel does not replay
        // its slide-in.
        if (currentIndexElement == index)
        {
            return;
        }

        // The range check covers -1, which means no panel is on screen.
        if (currentIndexElement < elements.Count && currentIndexElement >= 0)
        {
            elements[currentIndexElement].transform.DOLocalMove(hidePosition_1.localPosition, 1f);
        }
        // Example: with panel 1 on screen, Show(2) tweens panel 1 to hidePosition_1 over 1 second,
        // jumps panel 2 to hidePosition_2, and tweens it to showPosition.
        elements[index].transform.localPosition = hidePosition_2.localPosition;
        elements[index].transform.DOLocalMove(showPosition.localPosition, 1f);
        currentIndexElement = index;
    }

    /// <summary>
    /// Keeps currentIndexElement on the panel on screen when an earlier slot is removed.
    /// </summary>
    private void AfterDeleteElement(int index)
    {
        // Removing the panel on screen sets the index to -1. Example: with panel 3 on screen,
        // removing index 1 moves the index to 2.
        if (index == currentIndexElement)
            currentIndexElement = -1;
        else if (index < currentIndexElement)
            currentIndexElement--;
    }
}
