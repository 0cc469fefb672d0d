/*
 * Links local players to accounts scanned through a QR-based server session. CreateNewSession
 * copies the player list, builds a random session key and asks the server to start it. Once the
 * server answers for the key that is still current, a coroutine polls for scanned players. Each
 * poll locks further polls until its reply is parsed, the matched players are renamed, reported as
 * accepted and given their avatars one by one; then it unlocks. StopSession locks, stops the loop
 * and clears the key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;

public class QRSpawner : MonoBehaviour
{
    [System.Serializable]
    class QRAnswerPlayers
    {
        public List<QRPlayer> players;
    }

    [System.Serializable]
    class QRPlayer
    {
        public int idplayer;
        public int idplayer_global;
        public string name_player;
    }

    private List<Player> playersToConnect;
    /// <summary>
    /// Starts locked so no poll runs before the server confirms the session; while a request is
    /// pending it stays locked, so only one poll is in flight.
    /// </summary>
    private bool isLockServer = true;

    private Coroutine cycleRequests;

    private string activeSession;

    public void CreateNewSession(List<Player> players)
    {
        playersToConnect = new List<Player>(players);

        byte[] sessionBytes = new byte[32];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(sessionBytes);
        }
        // Thirty-two random bytes are Base64-encoded and passed through WebManager.CreateMD5 to
        // form the session key.
        string session = WebManager.CreateMD5(Convert.ToBase64String(sessionBytes));
        activeSession = session;

        string clubID = ForumClub.ID_CLUB.ToString();
        string clubName = ForumClub.CLUB_NAME;


        WebManager.StartNewSession(session, clubID, clubName, (msg) =>
        {
            // A reply that arrives after StopSession or a newer CreateNewSession is dropped, so it
            // cannot start a second loop.
            if (activeSession != session)
                return;
            isLockServer = false;
            cycleRequests = StartCoroutine(CycleRequests());
        });
    }

    IEnumerator CycleRequests()
    {
        while (true)
        {
            // Yields each frame; while locked the loop only waits, so a new poll starts only after
            // the previous reply has been fully handled.
            yield return null;
            if (!isLockServer)
            {
                GetPlayers();
            }
            else
            {
                yield return null;
            }
        }
    }

    private void GetPlayers()
    {
        isLockServer = true;
        WebManager.GetQRPlayers((msg) =>
        {
            ParseRequest(msg, () =>
            {
                isLockServer = false;
            });
        });
    }

    public void StopSession()
    {
        isLockServer = true;

        if (cycleRequests != null)
            StopCoroutine(cycleRequests);

        cycleRequests = null;
        activeSession = null;

        WebManager.StopQRSession();
    }

    /// <summary>
    /// Every exit invokes callback, including a null reply, invalid JSON or an empty list, because
    /// GetPlayers relies on it to clear isLockServer; an exit without it would stop polling.
    /// </summary>
    public void ParseRequest(string req, System.Action callback)
    {
        if (req == null || req == "null")
        {
            callback?.Invoke();
            return;
        }

        QRAnswerPlayers players;
        try
        {
            players = JsonUtility.FromJson<QRAnswerPlayers>(req);
        }
        catch (ArgumentException)
        {
            callback?.Invoke();
            return;
        }

        if (players == null)
        {
            callback?.Invoke();
            return;
        }

        if (players.players == null)
        {
            callback?.Invoke();
            return;
        }

        if (players.players.Count == 0)
        {
            callback?.Invoke();
            return;
        }

        List<Player> playersForSetQR = new List<Player>();

        // Players are matched by local id against idplayer; a player appearing twice in the reply
        // is added and accepted twice.
        for (int i = 0; i < playersToConnect.Count; i++)
        {
            for (int j = 0; j < players.players.Count; j++)
            {
                if (playersToConnect[i].id == players.players[j].idplayer)
                {
                    playersForSetQR.Add(playersToConnect[i]);
                    AcceptPlayer(playersToConnect[i], players.players[j]);
                }
            }
        }

        AcceptPlayersQR(playersForSetQR, callback);
    }

    private void AcceptPlayer(Player player, QRPlayer qrPlayer)
    {
        player.profile.name = qrPlayer.name_player;
        player.profile.welteVelID = qrPlayer.idplayer_global;
    }

    private void AcceptPlayersQR(List<Player> players, System.Action callback)
    {
        WebManager.AcceptQRCodePlayer(players, (msg) =>
        {
            GetAvatarImagesRecursive(0, players, callback);
        });
    }


    /// <summary>
    /// Downloads avatars one at a time, with each reply starting the next index, and runs callback
    /// once index equals the count; with two players that happens after the second reply, and with
    /// none it happens at once. A null texture is skipped without breaking the chain.
    /// </summary>
    private void GetAvatarImagesRecursive(int index, List<Player> players, System.Action callback)
    {
        if (index == players.Count)
        {
            callback?.Invoke();
            return;
        }

        WebManager.GetPlayerAvatar(players[index].profile.welteVelID, (tex) =>
        {
            if (tex != null)
            {
                players[index].profile.avatar = tex;
                // Raising the profile event lets QRSwitcher redraw this player if it is the one
                // being shown.
                players[index].profile.updateDRADELORProfile?.Invoke();
            }

            GetAvatarImagesRecursive(++index, players, callback);
        });
    }
}
