/*
 * Styles the center of the game menu from the active scenario. StyleGameMenuManager passes the
 * admin menu's scenario to StyleGameMenuCenter. A scenario with a special type, any ending
 * condition or any additional device is treated as special. Special scenarios switch the timer to
 * the additional style and start a loop in Update that cross-fades the scenario name and the
 * timer. GMStyle_Timer_UI applies captured GMStyle_Timer layouts by type, and ImageData and
 * GridLayotGroupData copy settings to and from serializable fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UpdaterUI.ScenarioBundle;

public class StyleGameMenuCenter : MonoBehaviour {

    [SerializeField] private CanvasGroup additionalCenterContainer;
    [SerializeField] private CanvasGroup timer;
    [SerializeField] private CanvasGroup scenarioName;
    [SerializeField] private TimerUI gameTimer;
    [SerializeField] private GMStyle_Timer_UI timer_style;

    [SerializeField] private float timeToFadeName = 5f;
    [SerializeField] private float timeToFadeTime = 15f;

    /// <summary>
    /// Set only for special scenarios. While it is false Update never starts a fade, and CheckFade
    /// makes both elements fully visible when a fade sequence finishes.
    /// </summary>
    private bool shouldFadeTimeName = true;

    private bool timeToFadeCurrent;
    /// <summary>
    /// Starts at 0, so the first Update after fading is enabled starts a fade at once.
    /// </summary>
    private float timeToFade;
    /// <summary>
    /// Keeps growing while fading is off and resets only when a fade starts, so turning fading back
    /// on after a long gap fires immediately.
    /// </summary>
    private float counter;
    
    public void SyncViewByScenario(Scenario scenario) {
        bool isSpecial = false;

        // kills counts as an ending condition whenever it is nonzero, and AdditionalAdder.instance
        // must exist when this runs.
        if (scenario.specialScenarioOptions.scenarioType != SpecialScenarioOptions.SpecialScenarioType.notSpecial ||
            scenario.endingGame.baseDestroy ||
            scenario.endingGame.time ||
            scenario.endingGame.kills != 0 ||
            scenario.endingGame.bomb ||
            scenario.endingGame.bombDefused ||
            scenario.endingGame.CP ||
            AdditionalAdder.instance.allAdditinalDevices.Count > 0) {
            isSpecial = true;
        }

        SetViewTimer(isSpecial);
    }

    private void SetViewTimer(bool isSpecial) {
        // Special view: the additional container takes the timer's place, and the loop begins with
        // only the scenario name visible.
        if (isSpecial) {
            shouldFadeTimeName = true;
            timer_style.SetStyle(GMStyle_Timer.timer_gameMenu_styles.additional_style);
            additionalCenterContainer.alpha = 1;
            timer.alpha = 0;
            scenarioName.alpha = 1;
        } else {
            shouldFadeTimeName = false;
            timer_style.SetStyle(GMStyle_Timer.timer_gameMenu_styles.default_style);
            additionalCenterContainer.alpha = 0;
            timer.alpha = 1;
            scenarioName.alpha = 1;
        }
    }

    private void Update() {
        counter += Time.deltaTime;
        if (shouldFadeTimeName && counter > timeToFade) {
            counter = 0;
            FadeTimeName();
        }
    }

    private void FadeTimeName() {
        // The toggle flips on every call, even when the swap below is skipped. With the default
        // values the wait after the first call is 15 s, after the second 5 s, and so on.
        timeToFadeCurrent = !timeToFadeCurrent;
        if (timeToFadeCurrent) {
            timeToFade = timeToFadeTime;
        }
        else {
            timeToFade = timeToFadeName;
        }

        // Exactly zero means the name is showing: it fades out over 1 s, then the timer fades in
        // over 1 s.
        if (timer.alpha == 0) {
            scenarioName.DOFade(0, 1).OnComplete(() => {
                timer.DOFade(1, 1).OnComplete(() => {
                    CheckFade();
                });
            });
        }
        else {
            // Проверка на то что время меньше 2 минут
            if (gameTimer.Value <= 120) {
                // At or below 120 the timer stays on screen and no swap back to the name happens
                // on this call.
                CheckFade();
                return;
            }

            // Otherwise the timer fades out and the name fades back in, each over 1 s.
            timer.DOFade(0, 1).OnComplete(() => {
                scenarioName.DOFade(1, 1).OnComplete(() => {
                    CheckFade();
                });
            });
        }
    }

    private void CheckFade() {
        // If the view was switched to default during the fade, both elements are restored to full
        // opacity.
        if (!shouldFadeTimeName) {
            timer.alpha = 1;
            scenarioName.alpha = 1;
        }
    }
}

[System.Serializable]
public class GMStyle_Timer {
    public timer_gameMenu_styles type_style;
    public ImageData background_timer = new ImageData();
    public bool showBackground = true;
    public RectTransformData rt = new RectTransformData();
    public RectTransformData timer_rt = new RectTransformData();
    public RectTransformData bigTimer_rt = new RectTransformData();
    public enum timer_gameMenu_styles {
        default_style,
        additional_style
    }
}

public class GMStyle_Timer_UI : MonoBehaviour {
    [SerializeField] private Image background_timer;
    [SerializeField] private RectTransform rt;
    [SerializeField] private RectTransform timer_rt;
    [SerializeField] private RectTransform bigTimer_rt;
    public List<GMStyle_Timer> styles;

    public void SetStyle(GMStyle_Timer.timer_gameMenu_styles typeStyle) {
        GMStyle_Timer chosenStyle = null;
        for (int i = 0; i < styles.Count; i++) {
            // The loop has no break, so when several entries share a type the last one wins.
            if (styles[i].type_style == typeStyle) {
                chosenStyle = styles[i];
            }
        }
        // A missing type logs an error and leaves the current layout unchanged.
        if (chosenStyle == null) {
            Debug.LogError("Нет нужного стиля в styles");
            return;
        }
        chosenStyle.background_timer.PushToImage(background_timer);
        chosenStyle.rt.PushToTransform(rt);
        chosenStyle.timer_rt.PushToTransform(timer_rt);
        chosenStyle.bigTimer_rt.PushToTransform(bigTimer_rt);
        background_timer.gameObject.SetActive(chosenStyle.showBackground);
    }

    [ContextMenu("PushToArray")]
    public void PushToArray() {
        // Captures the current layout as a new entry; its type_style stays at default_style, the
        // first enum value, until changed in the inspector.
        GMStyle_Timer styleTimer = new GMStyle_Timer();
        styleTimer.background_timer.PullFromImage(background_timer);
        styleTimer.rt.PullFromTransform(rt);
        styleTimer.timer_rt.PullFromTransform(timer_rt);
        styleTimer.bigTimer_rt.PullFromTransform(bigTimer_rt);
        styles.Add(styleTimer);
    }

    [ContextMenu("Set Style")]
    public void SetStyle() { 
        // Applies the first entry regardless of its type, so styles must not be empty.
        GMStyle_Timer styleTimer = styles[0];
        styleTimer.background_timer.PushToImage(background_timer);
        styleTimer.rt.PushToTransform(rt);
        styleTimer.timer_rt.PushToTransform(timer_rt);
        styleTimer.bigTimer_rt.PushToTransform(bigTimer_rt);
        background_timer.gameObject.SetActive(styleTimer.showBackground);
    }
}

public class StyleGameMenuManager : MonoBehaviour {

    [SerializeField] private AdminMenuManager adminMenuManager;
    [SerializeField] private StyleGameMenuCenter styleGameMenuCenter;

    public void SyncViewByScenario() {
        styleGameMenuCenter.SyncViewByScenario(adminMenuManager.currentScenario);
    }
}

[System.Serializable]
public class ImageData : RectTransformData {
    public Sprite sprite;
    public Color color;


    public void PullFromImage(Image image) {
        sprite = image.sprite;
        color = image.color;
        PullFromTransform(image.rectTransform);
    }
    public void PushToImage(Image image) {
        image.sprite = sprite;
        image.color = color;
        PushToTransform(image.rectTransform);
    }
}

[System.Serializable]
public class GridLayotGroupData {
    /// <summary>
    /// comment is not read or written by PullFrom or PushTo.
    /// </summary>
    public string comment;
    public int constraintCount;
    public GridLayoutGroup.Constraint constraint;
    public Vector2 spacing;
    public GridLayoutGroup.Corner startCorner;
    public GridLayoutGroup.Axis startAxis;
    public Vector2 cellSize;
    public RectOffset padding;

    public void PullFrom(GridLayoutGroup grid) {
        constraintCount = grid.constraintCount;
        constraint = grid.constraint;
        spacing = grid.spacing;
        startCorner = grid.startCorner;
        startAxis = grid.startAxis;
        cellSize = grid.cellSize;
        padding = grid.padding;
    }

    public void PushTo(GridLayoutGroup grid) {
        grid.constraintCount = constraintCount;
        grid.constraint = constraint;
        grid.spacing = spacing;
        grid.startCorner = startCorner;
        grid.startAxis = startAxis;
        grid.cellSize = cellSize;
        grid.padding = padding;
    }
}
