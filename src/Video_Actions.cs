/*
 * Runs a short recording sequence. StartVideo places player1Canvas and the camera at their first
 * positions and resets the timer. PlayVideo, allowed once, starts the timer countdown and a 5 s
 * camera move to pos[1]. SwitchPlayers, called from outside this class, slides the canvas through
 * positions 1 to 3 and lines players[0] up vertically with players[4].
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Video_Actions : MonoBehaviour
{
    public List<PlayerUI> players;
    public Video_TimerScript video_TimerScript;
    bool alreadyPlay = false;
    public Transform player1Canvas;
    public List<Transform> player1Positions;
    [Header("Camera")]
    public Camera cam;
    public List<Transform> pos;
    void Start()
    {

    }
    void Update()
    {
        if (Input.GetKey(KeyCode.Space))
        {
            StartVideo();
        }
        // Holding S calls PlayVideo every frame, and alreadyPlay turns every call after the first
        // into a no-op.
        if (Input.GetKey(KeyCode.S))
        {
            PlayVideo();
        }
    }
    [ContextMenu("Start")]
public void StartVideo()
    {
        player1Canvas.DOMove(player1Positions[0].position, 0);
        StartPos();
        video_TimerScript.StartVideo();
    }
    [ContextMenu("Play video")]
    public void PlayVideo()
    {
        if (alreadyPlay)
            return;
        // Nothing in this class clears the flag.
        alreadyPlay = true;
        video_TimerScript.PlayVideo();
        StartCoroutine(coroutineAmin());
    }
    private IEnumerator coroutineAmin()
    {
        PlayCam();
        yield return new WaitForSeconds(2f);

    }
    public void SwitchPlayers()
    {
        Transform firstChild = players[0].transform;
        Transform secondChild = players[4].transform;
        player1Canvas.DOMove(player1Positions[1].position, 0.5f).OnComplete(() =>
        {
            // The target Y is read from players[4] when this callback runs, while the canvas
            // carries on to its next position.
            firstChild.DOMoveY(secondChild.position.y, 0.5f);
            player1Canvas.DOMove(player1Positions[2].position, 0.5f).OnComplete(() =>
            {
                player1Canvas.DOMove(player1Positions[3].position, 0.5f);
            });
        });
    }
    public void StartPos()
    {
        // Position is set in local space but rotation in world space.
        cam.transform.localPosition = pos[0].localPosition;
        cam.transform.rotation = pos[0].rotation;
    }
    public void PlayCam()
    {
        // The move and the rotation run side by side over the same 5 s.
        cam.transform.DOLocalMove(pos[1].localPosition, 5).OnComplete(() =>
        {

        });
        cam.transform.DORotateQuaternion(pos[1].rotation, 5);
    }
}
