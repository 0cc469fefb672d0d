/*
 * Animates a configuration screen for recording. StartVideo places bands, tags and the camera in
 * their start poses. PlayVideo flies the bands and tags in, moves the camera along camPositions
 * over about 4 s, and starts a coroutine. That coroutine repeatedly sets random values on the
 * integer, localized and string stepper parameters, so their displays keep changing.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Parameters;
using TMPro;
using UnityEngine;

public class Configuration_Aminations_For_video : MonoBehaviour
{
    public List<Transform> bands;
    public List<Transform> tags;
    public List<Transform> startTags;
    public List<InputFieldIntParameter> ifp;
    public List<LocalizedStringStepper> lfp;
    public List<StringStepperParameter> sfp;
    public Transform cam;
    public List<Transform> camPositions;
    void Start()
    {

    }
    /// <summary>
    /// There is no alreadyPlay guard, so every press of R calls PlayVideo again and starts
    /// another randomizing coroutine.
    /// </summary>
    void Update()
    {
        // Holding Space resets the pose every frame, while GetKeyDown makes R act once per press.
        if (Input.GetKey(KeyCode.Space))
        {
            StartVideo();
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            PlayVideo();
        }
    }
    private void StartVideo()
    {
        for (int i = 0; i < bands.Count; i++)
        {
            // Bands are staggered further back by index: band 0 at Z -5000 and band 1 at -6000.
            // PlayVideo brings them all to 0.
            bands[i].DOMoveZ(-5000 - 1000 * i, 0);
        }
        for (int i = 0; i < tags.Count; i++)
        {
            // Tags are offset in local X by 2250, 2500 and so on. PlayVideo then moves each one to
            // the world X of startTags[i], so startTags needs as many entries as tags.
            tags[i].DOLocalMoveX(2000 + (i + 1) * 250, 0);
        }
        cam.DOMove(camPositions[0].position,0);
        cam.DORotateQuaternion(camPositions[0].rotation,0);
    }
    private void PlayVideo()
    {
        // About 4 s is split evenly over the camera segments: with five positions each segment
        // takes 1 s. With a single position the division gives infinity, but GoCamera returns at
        // once and never uses it.
        GoCamera(1, 4f / (camPositions.Count - 1));
        for (int i = 0; i < bands.Count; i++)
        {
            // Durations grow with index: 0.8 s, 0.9 s, 1.0 s and so on.
            bands[i].DOMoveZ(0f, 0.8f + 1 * 0.1f * i);
        }
        for (int i = 0; i < tags.Count; i++)
        {
            tags[i].DOMoveX(startTags[i].position.x, 0.8f + 1 * 0.1f * i);
        }
        StartCoroutine(RandomizeParametersRoutine());
    }
    private IEnumerator RandomizeParametersRoutine()
    {
        int[] is1 = new int[ifp.Count];
        int[] is2 = new int[ifp.Count];
        for (int i = 0; i < ifp.Count; i++)
        {
            is1[i] = ifp[i].Value;
            is2[i] = ifp[i].Value;
        }
        // There are 25 rounds, with a 0.2 s wait after every assignment. For example, 3 + 2 + 2
        // parameters give 1.4 s per round and about 35 s in total.
        for (int j = 0; j < 25; j++)
        {
            for (int i = 0; i < ifp.Count; i++)
            {
                // The int overload excludes the upper bound, so MaxValue itself is never drawn.
                // The stepper draws below give indices 0 to TermsCount - 1.
                ifp[i].Value = Random.RandomRange(ifp[i].MinValue, ifp[i].MaxValue);
                yield return new WaitForSeconds(0.2f);
            }
            for (int i = 0; i < lfp.Count; i++)
            {
                lfp[i].Value = Random.RandomRange(0, lfp[i].TermsCount);
                yield return new WaitForSeconds(0.2f);
            }
            for (int i = 0; i < sfp.Count; i++)
            {
                sfp[i].Value = Random.RandomRange(0, sfp[i].TermsCount);
                yield return new WaitForSeconds(0.2f);
            }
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
}
