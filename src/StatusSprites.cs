/*
 * Singleton lookup from Status to Sprite, using two inspector arrays paired by index.
 * GetStatusSprite returns the image at the first index whose status matches, or null when none
 * matches. images must be at least as long as statuses.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusSprites : MonoBehaviour
{
    public static StatusSprites instance;

    [Header("Status[i] == images[i]")]
    public Status[] statuses;
    public Sprite[] images;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }

    public static Sprite GetStatusSprite(Status status)
    {
        for (int i = 0; i < instance.statuses.Length; i++)
        {
            if (instance.statuses[i] == status)
            {
                return instance.images[i];
            }
        }
        return null;
    }
}
