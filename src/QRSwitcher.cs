/*
 * Shows one player at a time, either a QR code or the linked name and avatar, and lets the
 * keyboard page through the list. StartSwitch keeps the shared list and draws the first entry.
 * Arrow keys or A/D change the index and run a slide-out, redraw, slide-in sequence timed by the
 * durations QRAnimationContainer returns. The shown player's updateDRADELORProfile event is
 * subscribed so an avatar downloaded by QRSpawner redraws it, and StopSwitch removes that
 * subscription. QR images are encoded with ZXing into one reused 256×256 texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.QrCode;

public class QRSwitcher : MonoBehaviour
{
    //GENERATE QR ON IMAGE
    [SerializeField] private QRSpawner qrSpawner;
    [SerializeField] private GameObject container;
    [SerializeField] private QRAnimationContainer animationContainer;

    [SerializeField] private Text idText;
    [SerializeField] private Text successText;
    [SerializeField] private RawImage imageQRcode;

    private Texture2D _storeEncodedTexture;

    private List<Player> players;

    private int index;

    private Player selectedPlayer;

    private void Awake()
    {
        // One texture is reused for every code; GenerateQR encodes at its width and height.
        _storeEncodedTexture = new Texture2D(256, 256); 
    }

    public void StartSwitch(List<Player> players) 
    {
        // The list is kept even when empty; Update then returns early because the count is zero.
        this.players = players;
        if (players.Count == 0)
            return;

        this.players = players;
        index = 0;

        GenerateForPlayer(players[index]);
    }

    public void StopSwitch()
    {
        if (selectedPlayer != null)
        {
            selectedPlayer.profile.updateDRADELORProfile -= UpdateAvatar;
        }
        selectedPlayer = null;
    }

    private void Update()
    {
        if (players == null)
            return;

        if (players.Count == 0)
            return;

        if(Input.GetKeyDown(KeyCode.LeftArrow))
        {
            Prev();
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            Next();
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            Next();
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            Prev();
        }
    }

    private void Next()
    {
        // Stops at the last entry instead of wrapping; Prev stops at zero in the same way.
        if (index >= players.Count-1)
            return;

        // The index changes now, but the coroutine reads players[index] only after the exit slide,
        // so it draws whatever the index holds at that moment.
        index++;

        StartCoroutine(Next_Animation());
    }

    private IEnumerator Next_Animation()
    {
        // Exits to the left, redraws, then enters from the right through Right_Center_Animation's
        // snap.
        yield return new WaitForSeconds(animationContainer.Left_Animation());
        GenerateForPlayer(players[index]);
        yield return new WaitForSeconds(animationContainer.Right_Center_Animation());
    }

    private void Prev()
    {
        if (index == 0)
            return;

        index--;
        
        StartCoroutine(Prev_Animation());
    }

    private IEnumerator Prev_Animation()
    {
        yield return new WaitForSeconds(animationContainer.Right_Animation());
        GenerateForPlayer(players[index]);
        yield return new WaitForSeconds(animationContainer.Left_Center_Animation());
    }

    /// <summary>
    /// If no id matches, the index keeps its value and the current player is redrawn after the
    /// animation.
    /// </summary>
    public void TakePlayer(Player player)
    {
        for (int i = 0; i < players.Count; i++)
        {
            if (player.id == players[i].id)
            {
                index = i;
                break;
            }
        }

        StartCoroutine(OnPlayer_Animation());
    }

    private IEnumerator OnPlayer_Animation()
    {
        yield return new WaitForSeconds(animationContainer.Left_Animation());
        GenerateForPlayer(players[index]);
        yield return new WaitForSeconds(animationContainer.Right_Center_Animation());
    }

    /// <summary>
    /// Moves the single subscription to the new player, so only the shown player's profile updates
    /// call UpdateAvatar.
    /// </summary>
    private void AddListener(Player player)
    {
        if (selectedPlayer != null)
        {
            selectedPlayer.profile.updateDRADELORProfile -= UpdateAvatar;
        }

        selectedPlayer = player;
        player.profile.updateDRADELORProfile += UpdateAvatar;
    }

    private void UpdateAvatar()
    {
        GenerateForPlayer(selectedPlayer);
    }

    private void GenerateForPlayer(Player player)
    {
        AddListener(player);

        successText.gameObject.SetActive(false);
        // A welteVelID of -1 takes the QR path; any other value shows the player's name, plus the
        // avatar once one has been stored.
        if (player.profile.welteVelID == -1)
        {
            string link = WebManager.GetRequestForQR(player); ;

            GenerateQR(link);

            idText.text = player.profile.id.ToString();


            return;
        }
        else
        {
            idText.text = player.profile.id.ToString();
            successText.gameObject.SetActive(true);
            successText.text = player.profile.name;

            // A linked player without an avatar yet keeps the QR code until updateDRADELORProfile fires
            // after the download.
            if(player.profile.avatar != null)
            {
                imageQRcode.texture = player.profile.avatar;
            }
            else
            {
                string link = WebManager.GetRequestForQR(player); ;

                GenerateQR(link);
            }


            return;
        }
    }

    /// <summary>
    /// SetPixels32 needs width × height colours, so the encoder is given the texture's own size;
    /// Apply uploads the pixels before the image shows them.
    /// </summary>
    public void GenerateQR(string link)
    {
        var encoded = Encode(link, _storeEncodedTexture.width, _storeEncodedTexture.height);
        _storeEncodedTexture.SetPixels32(encoded);
        _storeEncodedTexture.Apply();
        imageQRcode.texture = _storeEncodedTexture;
    }

    public void GenerateAvatar(Texture avatar)
    {

    }

    private Color32[] Encode(string text, int width, int height)
    {
        // ZXing's writer renders the QR code straight into a Color32 array of the requested size.
        var barcodeWriter = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        return barcodeWriter.Write(text);
    }


}
