/*
 * Logs, once at Start, details for each display: its number counted from 1, its native colour and
 * depth buffer pointers, its rendering and system sizes, and whether an sRGB blit is required.
 * Each display's block sits between dashed separator lines.
 */
using UnityEngine;

public class SystemScreenInfo : MonoBehaviour
{
    void Start()
    {
        GetAllScreens();
    }

    public void GetAllScreens()
    {
        int i = 1;
        foreach (Display d in Display.displays)
        {
            Debug.Log("- - - - - - - - - - - - - - -");
            Debug.Log($"display num - {i++}");
            // Buffer pointers are printed as 64-bit integers.
            Debug.Log($"colorBuffer - {d.colorBuffer.GetNativeRenderBufferPtr().ToInt64()}");
            Debug.Log($"depthBuffer - {d.depthBuffer.GetNativeRenderBufferPtr().ToInt64()}");
            Debug.Log($"renderingHeight - {d.renderingHeight}");
            Debug.Log($"renderingWidth - {d.renderingWidth}");
            Debug.Log($"requiresSrgbBlitToBackbuffer - {d.requiresSrgbBlitToBackbuffer}");
            Debug.Log($"systemWidth - {d.systemWidth}");
            Debug.Log($"systemHeight - {d.systemHeight}");
            Debug.Log($"- - - - - - - - - - - - - - -");
        }
    }
}
