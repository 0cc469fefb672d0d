using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Crutches
{
    public class Crutch_caret_inputField : MonoBehaviour
    {
        [SerializeField]
        UnityEngine.UI.InputField inputField;
        // Start is called before the first frame update
        IEnumerator Start()
        {
            // Waits until the end of the first frame, so the caret is set after the field's own
            // setup.
            yield return new WaitForEndOfFrame();
            // Puts the caret after the first character.
            inputField.caretPosition = 1;
        }
    }
}
