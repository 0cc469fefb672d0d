/*
 * A component with only an empty constructor and no behaviour.
 */
using UnityEngine;

public class TestSpawnLog : MonoBehaviour
{
    public TestSpawnLog()
    {
    }
}
