/*
 * An empty component: its Start and Update methods have no body.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameScrollLogSpawner : MonoBehaviour
{
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}
