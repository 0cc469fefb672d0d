/*
 * Reveals interface panels in a fixed timeline. StartAnim pushes every transform back to local Z
 * -2000 at once. PlayAnim then starts a coroutine that springs them forward with elastic easing,
 * flashes an additional-functions panel with rotating arrows, and replaces the start button with
 * buttonsToShow. PlayAnim has no guard, so each call starts another timeline.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AdminMenu_Video_Interface : MonoBehaviour
{
    public List<Transform> transforms;
    public Transform whiteAdditional;
    public Transform additionalFunc;
    public List<Transform> rotateArrows;
    public Transform startButton;
    public List<GameObject> buttonsToShow;
    public void StartAnim()
    {
        for (int i = 0; i < transforms.Count; i++)
        {
            // Only these transforms are reset, so the other objects keep whatever state a previous
            // run left them in.
            transforms[i].DOLocalMoveZ(-2000, 0);
        }
    }
    public void PlayAnim()
    {
        StartCoroutine(PlayAnimRoutine());
    }
    private IEnumerator PlayAnimRoutine()
    {
        yield return new WaitForSeconds(1.5f);
        // transforms needs at least five entries. Pairs of waits simply add, so the third panel
        // starts 3.5 s after the first pair.
        transforms[0].DOLocalMoveZ(0, 1.5f).SetEase(Ease.OutElastic);
        transforms[1].DOLocalMoveZ(0, 2).SetEase(Ease.OutElastic);
        yield return new WaitForSeconds(2f);
        yield return new WaitForSeconds(1.5f);
        transforms[2].DOLocalMoveZ(0, 2).SetEase(Ease.OutElastic);
        yield return new WaitForSeconds(2f);
        yield return new WaitForSeconds(1.5f);
        transforms[3].DOLocalMoveZ(0, 1.5f).SetEase(Ease.OutElastic);
        transforms[4].DOLocalMoveZ(0, 2).SetEase(Ease.OutElastic);
        yield return new WaitForSeconds(1.5f);
        // A 9.5 s pause follows the last panels before the additional panel appears.
        yield return new WaitForSeconds(8f);
        whiteAdditional.gameObject.SetActive(true);
        additionalFunc.gameObject.SetActive(true);
        // The panel comes forward to world Z -70 and goes back to 0 after the arrows turn, before
        // it is deactivated.
        additionalFunc.DOMoveZ(-70, 1);
        yield return new WaitForSeconds(1);
        for (int i = 0; i < rotateArrows.Count; i++)
        {
            // DORotate targets an absolute angle, so arrows already at Z 180 do not turn on a
            // later run.
            rotateArrows[i].DORotate(new Vector3(0, 0, 180), 1.5f);
        }
        yield return new WaitForSeconds(1.7f);
        additionalFunc.DOMoveZ(0, 1);
        yield return new WaitForSeconds(1);
        whiteAdditional.gameObject.SetActive(false);
        additionalFunc.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        startButton.DOMoveZ(-70, 1);
        // The first button is placed at Z -70 before it is activated, so it can slide back to 0 at
        // the end.
        buttonsToShow[0].transform.DOMoveZ(-70,0);
        yield return new WaitForSeconds(1);
        startButton.gameObject.SetActive(false);
        for(int i = 0; i < buttonsToShow.Count; i++)
        {
            buttonsToShow[i].SetActive(true);
        }
        yield return new WaitForSeconds(0.5f);
        buttonsToShow[0].transform.DOMoveZ(0,1);
    }
}
