/*
 * Animates a final statistics screen for recording. StartVideo hides the achievements, cards,
 * canvases and statistic groups, and resets the hexagon statistic. PlayVideo moves the camera over
 * about 10 s and grows the player card. When the card is full size, it fades in the achievements,
 * types the text and fades the statistics. Three seconds later the player card gives way to the
 * hex card, and a chain of fades reveals the diagram, statistic and column layers in turn.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FinalStatistic_Animation_for_video : MonoBehaviour
{
    public List<TW_MultiStrings_All> matrixText;
    public List<CanvasGroup> achives;
    public Transform playerCard;
    public Transform hexCard;
    public EffectiveDiagramm hex_diagrams;
    public HexagonStatistic hex_statistic;
    public CanvasGroup hex_diagrams_canvas;
    public CanvasGroup hex_statistic_canvas;
    public CanvasGroup hex_cols_canvas;
    public List<CanvasGroup> statisticToShow;
    public Transform cam;
    public List<Transform> camPositions;
    void Update()
    {
        // Holding Space reapplies the hidden start state every frame, while R triggers once per
        // press.
        if (Input.GetKey(KeyCode.Space))
        {
            StartVideo();
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            PlayVideo();
        }
    }
    private void GoCamera(int index, float time)
    {
        if (index >= camPositions.Count)
        {
            return;
        }
        cam.DOMove(camPositions[index].position, time);
        cam.DORotateQuaternion(camPositions[index].rotation, time).OnComplete(() =>
        {
            GoCamera(++index, time);
        });
    }
    private void StartVideo()
    {
        for (int i = 0; i < achives.Count; i++)
        {
            achives[i].DOFade(0, 0);
        }
        playerCard.DOScale(0, 0);
        hexCard.DOScale(0, 0);
        // The hex statistic has its own reset, called here so its later Animate_for_video starts
        // from that state.
        hex_statistic.Animate_for_video_start();
        hex_diagrams_canvas.DOFade(0, 0);
        hex_statistic_canvas.DOFade(0, 0);
        hex_cols_canvas.DOFade(0, 0);
        cam.DOMove(camPositions[0].position,0);
        cam.DORotateQuaternion(camPositions[0].rotation,0);
        for (int i = 0; i < statisticToShow.Count; i++)
        {
            statisticToShow[i].DOFade(0, 0);
        }
    }
    private void PlayVideo()
    {
        // About 10 s is divided evenly among the camera segments after the first position.
        GoCamera(1, 10f / (camPositions.Count - 1));
        // Everything else waits for this 1 s scale-up to complete.
        playerCard.DOScale(1, 1).OnComplete(() =>
        {
            for (int i = 0; i < achives.Count; i++)
            {
                achives[i].DOFade(1, 3);
            }
            for (int i = 0; i < matrixText.Count; i++)
            {
                // The speed of 0.3 s per symbol is set before each typewriter starts.
                matrixText[i].TimeToWriteSymbol = 0.3f;
                matrixText[i].StartTypewriter();
            }
            for (int i = 0; i < statisticToShow.Count; i++)
            {
                // All fades start together but last longer by index (0.4 s, 0.8 s, 1.2 s), so
                // later groups finish later.
                statisticToShow[i].DOFade(1, 0.4f * (i + 1));
            }
            StartCoroutine(ShowHexCardRoutine());
        });
    }
    private IEnumerator ShowHexCardRoutine()
    {
        yield return new WaitForSeconds(3);
        // This callback chain takes about 2 s: the player card shrinks, the hex card grows, the
        // diagram canvas fades in and its animation starts, then the statistic canvas fades in and
        // its animation starts along with the column fade.
        playerCard.DOScale(0, 0.5f).OnComplete(() =>
        {
            hexCard.DOScale(1, .5f).OnComplete(() =>
            {
                hex_diagrams_canvas.DOFade(1, .5f).OnComplete(() =>
                {
                    hex_diagrams.Animate_for_Video();
                    hex_statistic_canvas.DOFade(1, .5f).OnComplete(() =>
                    {
                        hex_statistic.Animate_for_video();
                        hex_cols_canvas.DOFade(1, .5f);
                    });
                });
            });
        });
    }
}
