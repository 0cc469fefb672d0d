/*
 * A MonoBehaviour with no fields or methods, referenced by GameMenuInteraction.
 */
using UnityEngine;

public class GameMenuLogSpawner : MonoBehaviour {

}
