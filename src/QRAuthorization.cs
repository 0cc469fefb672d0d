/*
 * Toggles QR authorisation after WebManager refreshes the connection state. With internet, a call
 * stops a running authorisation. Otherwise, when the club is logged in, it shows the spawner
 * object, opens a server session for Gameplay.playersList and starts the QR carousel on the same
 * list. The static flag records whether authorisation is running.
 */
using UnityEngine;
using UnityEngine.UI;


public class QRAuthorization : MonoBehaviour
{
    [SerializeField] private GameObject qrSpawnerGO;
    [SerializeField] private QRSwitcher qrSwither;
    [SerializeField] private QRSpawner QRspawner;

    public static bool IsAuthorisationActive;


    public void StartQRAuthorisation()
    {
        WebManager.UpdateInternetConnection(() =>
        {
            // Without internet the call does nothing and the flag keeps its value.
            if (WebManager.haveInternetConnection)
            {
                if (IsAuthorisationActive)
                {
                    StopQRAuthorisation();
                }
                else
                {

                    if (ForumClub.isLogin)
                    {
                        qrSpawnerGO.SetActive(true);
                        QRspawner.CreateNewSession(Gameplay.playersList);
                        qrSwither.StartSwitch(Gameplay.playersList);

                        IsAuthorisationActive = true;
                    }
                }
            }
        });
    }




    public void StopQRAuthorisation()
    {
        qrSpawnerGO.SetActive(false);
        QRspawner.StopSession();
        qrSwither.StopSwitch();

        IsAuthorisationActive = false;
    }
}
