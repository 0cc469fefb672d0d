/*
 * Fills one log row with eight EventPacket fields in a fixed order, so texts needs at least eight
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

 public class StatLogDeveloper : MonoBehaviour
{
    [SerializeField] List<Text> texts;

    /// <summary>
    /// Each column is the field's ToString, with no formatting.
    /// </summary>
    public void Fill(EventPacket p)
    {
        texts[0].text = p.playerID.ToString();
        texts[1].text = p.eventID.ToString();
        texts[2].text = p.value.ToString();
        texts[3].text = p.numBullet.ToString();
        texts[4].text = p.health.ToString();
        texts[5].text = p.life.ToString();
        texts[6].text = p.armor.ToString();
        texts[7].text = p.timerCounter.ToString();
    }

    /// <summary>
    /// Uses the same layout, but the first column shows the player's profile id instead of the
    /// packet's playerID.
    /// </summary>
    public void Fill(EventPacket p, Player player)
    {
        texts[0].text = player.profile.id.ToString();
        texts[1].text = p.eventID.ToString();
        texts[2].text = p.value.ToString();
        texts[3].text = p.numBullet.ToString();
        texts[4].text = p.health.ToString();
        texts[5].text = p.life.ToString();
        texts[6].text = p.armor.ToString();
        texts[7].text = p.timerCounter.ToString();
    }

}
