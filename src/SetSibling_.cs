/*
 * On Start, moves the container's third child (index 2) to the first position, so the container
 * needs at least three children.
 */
using UnityEngine;

public class SetSibling_ : MonoBehaviour
{
    [SerializeField]
    private Transform container;
    void Start()
    {
        Test();
    }
    public void Test()
    {
        container.GetChild(2).transform.SetSiblingIndex(0);
    }
}
