/*
 * Only holds inspector-set references to the Russian, English and effect default sound assets.
 */
using UnityEngine;

public class SoundPicker : MonoBehaviour
{
    [SerializeField] private DefaultRusSound rusSounds;
    [SerializeField] private DefaultEngSound engSounds;
    [SerializeField] private DefaultEffectSound effectSounds;
}
