/*
 * Closable error popup that shows a message and removes itself when its close button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorBox : MonoBehaviour
{
    [SerializeField]
    GameObject ErrorUiBox;
    [SerializeField]
    Text ErrorText;
    [SerializeField]
    private Button closeErrorBox;

    // Start is called before the first frame update
    void Start()
    {
        closeErrorBox.onClick.AddListener(() =>
        {
            Destroy(this.gameObject);
            // Destroy is deferred to the end of the frame, so the parent is still reachable here
            // after the call above.
            this.transform.parent.GetComponent<ErrorBoxContainer>().IsErrorWindow();
        });
    }

    void OnDestroy()
    {
        closeErrorBox.onClick.RemoveAllListeners();
    }

    public void InitError(string message)
    {
        ErrorText.text = message;
    }
}
