/*
 * Stages a keyboard-driven animation of team columns, player cards, avatars and a camera with
 * DOTween. StartVideo snaps everything to its start pose with zero-duration tweens, and PlayVideo
 * then animates it into place. PlayVideo runs only once per component lifetime because of the
 * alreadyPlay flag. PlayVideoRoutine times the later steps, including two players moving between
 * team containers through SwitchPlayerToTeam. GoCamera walks the camera through camPos, starting
 * each step when the previous rotation finishes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class AdminMenu_Video_Actions : MonoBehaviour
{
    public AdminMenu_Video_Interface AdminMenu_Video_Interface;
    /// <summary>
    /// PlayVideo sets this and nothing here clears it, so only reloading the scene allows another
    /// run. This matters because Update calls PlayVideo on every frame that R is held.
    /// </summary>
    bool alreadyPlay = false;
    public List<Color32> colors;
    public List<PlayerUIAdmin> players;
    public Transform playerCanvas;
    public List<Transform> canvasPositions;
    public List<Transform> teamPos;
    public List<Transform> teams;
    public List<Transform> playerContainers;
    public List<CanvasGroup> avatars1;
    public List<CanvasGroup> avatars2;
    public CanvasGroup name1;
    public CanvasGroup name2;
    public List<Transform> teamNames;
    [Header("Camera")]
    public Transform cam;
    public List<Transform> camPos;
    public Transform parentTomove;
    void Update()
    {
        // GetKey is true on every frame the key is held, so holding Space reapplies the start pose
        // each frame.
        if (Input.GetKey(KeyCode.Space))
        {
            StartVideo();
        }
        if (Input.GetKey(KeyCode.R))
        {
            PlayVideo();
        }

        if (Input.GetKey(KeyCode.RightShift))
        {
            // Reloads the current scene, which rebuilds this component and so resets alreadyPlay.
            Application.LoadLevel(Application.loadedLevel);
        }
    }
    [ContextMenu("Start")]
public void StartVideo()
    {
        for(int i = 0; i < teams.Count; i++)
        {
            teams[i].DOMoveX(10000,0);
        }
        for(int i = 0; i < teamNames.Count; i++)
        {
            teamNames[i].DOMoveZ(-1500,0);
        }
        for (int i = 0; i < players.Count; i++)
        {
            players[i].transform.DOMoveZ(-1500,0);
        }
        // name2 starts pushed back in local Z and returns to 0 only at the very end of
        // PlayVideoRoutine.
        name2.transform.DOLocalMoveZ(-3000,0);
        cam.DOMove(camPos[0].position,0);
        cam.DORotateQuaternion(camPos[0].rotation,0);
        // avatars1 start fully visible and avatars2 start invisible, so the routine can crossfade
        // between them.
        for(int i = 0; i < avatars1.Count; i++)
        {
            avatars1[i].DOFade(1,0);
        }
        for (int i = 0; i < avatars2.Count; i++)
        {
            avatars2[i].DOFade(0, 0);
        }
    }
    [ContextMenu("Play video")]
    public void PlayVideo()
    {
        if (alreadyPlay)
            return;
        alreadyPlay = true;
        GoCamera(1, 1);
        for (int i = 0; i < teams.Count; i++)
        {
            // Team arrivals are staggered by index: team 0 takes 0.8 s and team 1 takes 1.1 s.
            // teamPos must have at least as many entries as teams.
            teams[i].DOMoveX(teamPos[i].position.x, 0.5f + (i + 1) * 0.3f);
        }
        StartCoroutine(PlayVideoRoutine());
    }
    private IEnumerator PlayVideoRoutine()
    {
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < players.Count; i++)
        {
            players[i].transform.DOMoveZ(0f, 0.5f + (i + 1) * 0.1f);
        }
        for (int i = 0; i < teamNames.Count; i++)
        {
            teamNames[i].DOMoveZ(-0f, 0.5f + (i + 1) * 0.1f);
        }
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < avatars1.Count; i++)
        {
            // Entry 5 is left out here and crossfaded on its own at the end of the routine.
            if (i != 5)
                avatars1[i].DOFade(0, 0.4f);
        }
        for (int i = 0; i < avatars2.Count; i++)
        {
            if (i != 5)
                avatars2[i].DOFade(1, 0.4f);
        }
        // The players list needs at least six entries. Players 1 and 5 hide their info now and
        // show it again when they start moving.
        players[5].HideInfo();
        players[4].HideInfo();
        players[1].HideInfo();
        players[2].HideInfo();
        yield return new WaitForSeconds(0.5f);
        players[1].ShowInfo(true);
        // Player 1 goes to team 1 and then hides players 3 and 4. Player 5 starts 0.5 s later,
        // goes to team 0 and hides players 0 and 2.
        SwitchPlayerToTeam(players[1], 1, 0.8f, new int[] { 3, 4},-150);
        yield return new WaitForSeconds(0.5f);
        players[5].ShowInfo(true);
        SwitchPlayerToTeam(players[5], 0, 1f, new int[] { 0, 2 },-150);
        // With duration 1 a switch lasts about 1/3 + 1 + 1/3 ≈ 1.67 s, so this 2 s wait lets
        // player 5 land before the final fades.
        yield return new WaitForSeconds(2f);
        avatars1[5].DOFade(0, 0.6f);
        avatars2[5].DOFade(1, 0.6f);
        name1.DOFade(0, 0.2f);
        name2.transform.DOLocalMoveZ(0, 0.5f);
    }
    private void SwitchPlayerToTeam(PlayerUIAdmin player, int team, float duration,int[] toHide,float moveY)
    {
        // The player is taken out of its team container for the flight and put into
        // playerContainers[team] only after it lands.
        player.transform.SetParent(parentTomove);
        // The move has three stages: forward to Z -150 over duration/3, then X to the team column
        // while Y shifts by moveY over duration, then back to Z 0 over duration/3. For example,
        // 0.8 gives about 0.27 + 0.8 + 0.27 s.
        player.transform.DOMoveZ(-150f, duration/3).OnComplete(() =>
        {
            player.transform.DOMoveY(player.transform.position.y+moveY, duration);
            player.transform.DOMoveX(teamPos[team].position.x, duration).OnComplete(() =>
            {
                player.transform.DOMoveZ(0f, duration/3).OnComplete(() =>
                {
                    // Colour, parent and hiding change only after the final Z tween completes.
                    // SetParent keeps the world position by default.
                    player.teamColor = colors[team];
                    player.transform.SetParent(playerContainers[team]);
                    for (int i = 0; i < toHide.Length; i++)
                    {
                        players[toHide[i]].HideInfo();
                    }
                    player.ShowInfo(true);
                });
            });
        });
    }
    private void GoCamera(int index, float time)
    {
        // This ends the recursion. For example, with three camPos entries and time 1, the camera
        // visits index 1 and then index 2, about 2 s in total.
        if (index >= camPos.Count)
        {
            return;
        }
        cam.DOMove(camPos[index].position, time);
        cam.DORotateQuaternion(camPos[index].rotation, time).OnComplete(() =>
        {
            GoCamera(++index, time);
        });
    }
}
