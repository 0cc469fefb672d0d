/*
 * Shows a status icon. SetStatus swaps in the sprite that StatusSprites maps to the status,
 * skipping Dead when shouldSetDeadStatus is false. SetAlpha changes only the image's alpha and
 * keeps its RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatus : MonoBehaviour
{
    [SerializeField]
    private Image imageStatus;
    public Color32 color
    {
        set 
        { 
            imageStatus.color = value; 
        }
    }
    public Status currentStatus;
    public bool shouldSetDeadStatus = true;
    public void SetStatus(Status stat)
    {
        if(stat == Status.Dead && !shouldSetDeadStatus)
        {
            return;
        }
        
        imageStatus.sprite = StatusSprites.GetStatusSprite(stat);
    }

    public void SetAlpha(float val)
    {
        // Returns early when the alpha already matches, which avoids a redundant color write.
        if (imageStatus.color.a == val)
            return;

        imageStatus.color = new Color(imageStatus.color.r,imageStatus.color.g,imageStatus.color.b, val);
    }
}
