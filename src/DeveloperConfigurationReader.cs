/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeveloperConfigurationReader : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        
    }
}
