/*
 * Keeps a static reference to the latest instance so other code can toggle the second-screen
 * object and the pair of server-only objects through static calls, which need Awake to have run
 * first.
 */
using UnityEngine;

public class AdminAdditionalFunctionsAbility : MonoBehaviour
{
    public static AdminAdditionalFunctionsAbility instance;

    [SerializeField]
    private GameObject idRadiobase;

    [SerializeField]
    private GameObject secondScreen;

    [SerializeField]
    private GameObject QRConnect;

    [SerializeField]
    private GameObject unLinkAll;

    private void Awake()
    {
        if(instance != null)
        {
            Destroy(instance);
        }

        instance = this;
    }

    public static void ShowSecondScreen(bool flag)
    {
        instance.secondScreen.SetActive(flag);
    }

    public static void ShowServerFunctionality(bool flag)
    {
        instance.QRConnect.SetActive(flag);
        instance.unLinkAll.SetActive(flag);
    }

}
