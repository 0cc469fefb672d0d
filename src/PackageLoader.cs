/*
 * Fetches pending events from every known device in one handler request and routes each returned
 * packet to the player or control point whose ID it carries. GetMultiEvent gathers player
 * headbands first, then additional devices, and invokes its callback once the handler answers,
 * whether or not the result was OK. Duplicate checks use two lists: packets, compared by HaveThis,
 * and eventTimes, filled by CheckEqual.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PackageLoader : MonoBehaviour {
    [SerializeField] Handler handler;
    [SerializeField] PackageManager packageManager;
    [SerializeField] PackageDistribution packageDistribution;

    int loadIndex;

    List<EventTime> eventTimes = new List<EventTime>();
    List<EventPacket> packets = new List<EventPacket>();

    #region private
    public void GetMultiEvent(Action callback) {
        // With no player list the request is skipped and the caller is still released.
        if(Gameplay.playersList == null) {
            callback?.Invoke();
            return;
        }
        List<Device> devices = new List<Device>();
        for(int i = 0; i < Gameplay.playersList.Count; i++) {
            devices.Add(Gameplay.playersList[i].headband);
        }
        for(int i = 0; i < Gameplay.additionallist.Count; i++) {
            devices.Add(Gameplay.additionallist[i]);
        }
        // Packets are distributed only on Base.OK, in the order returned; the callback runs after
        // them in every case.
        handler.getEvents(devices, (Base msg, List<EventPacket> packs) => {
            if (msg == Base.OK) {
                foreach (EventPacket pack in packs) {
                    DistributePacket(pack);
                }
            }
            callback?.Invoke();
        });
    }

    private void CheckPacket(EventPacket pack) {
        // Packets with event ID 240 or in the isEmpty range are not checked.
        if(pack.eventID == 240 || pack.isEmpty) {
            return;
        }
        if(HaveThis(pack)) {
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            Debug.LogError($"{pack.playerID}!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! failed Packet !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        }
    }

    /// <summary>
    /// Matches on all fields except numBullet; the first match returns true.
    /// </summary>
    private bool HaveThis(EventPacket pack) {
        EventPacket packet = pack;
        foreach (EventPacket p in packets) {
            if (packet.playerID == p.playerID &&
            packet.eventID == p.eventID &&
            packet.value == p.value &&
            packet.health == p.health &&
            packet.life == p.life &&
            packet.armor == p.armor &&
            packet.timerCounter == p.timerCounter) {
                return true;
            }
        }
        return false;
    }

    void DistributePacket(EventPacket packet) {
        // The counter is incremented for every packet, including those that match no player or
        // device.
        DevLog.instance.eventsCounter++;
        Player player = Gameplay.GetPlayerByID(packet.playerID);
        if (player != null) {
            packageDistribution.PacketTypeSwitch(packet, player);
        } else {
            // IDs that match no player fall back to the additional devices; only ControlPoint
            // devices are dispatched, and other device types are dropped.
            AdditionalDevice device = Gameplay.GetDeviceByID(packet.playerID);
            if(device != null) {
                if(device is ControlPoint){
                    ControlPoint cp = (ControlPoint)device;
                    packageDistribution.PacketTypeSwitch(packet, cp);
                }
            }
            
        }
    }

    /// <summary>
    /// Returns false and logs when an identical event was already recorded; otherwise it stores the
    /// event, so the first occurrence returns true and later repeats return false.
    /// </summary>
    private bool CheckEqual(EventPacket packet, Player player) {
        EventTime eventTime = new EventTime() {
            PlayerUID = player.UID,
            eventID = packet.eventID,
            value = packet.value,
            numBullet = packet.numBullet,
            health = packet.health,
            life = packet.life,
            armor = packet.armor,
            timerCounter = packet.timerCounter
        };
        if (EventContains(eventTime)) {
            Debug.LogError($"Event {packet.eventID} already exist: {player.UID.ToString("X")} at time {packet.timerCounter}");
            return false;
        } else {
            eventTimes.Add(eventTime);
            return true;
        }
    }

    /// <summary>
    /// Linear search, so the cost grows with every event stored in eventTimes.
    /// </summary>
    private bool EventContains(EventTime eventTime) {
        foreach (EventTime e in eventTimes) {
            if (e.IsEqual(eventTime)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keyed by the player's UID, not the packet's byte ID; IsEqual compares every field, including
    /// numBullet.
    /// </summary>
    private struct EventTime {
        public uint PlayerUID;
        public byte eventID;
        public ushort value;
        public ushort numBullet;
        public ushort health;
        public byte life;
        public byte armor;
        public ushort timerCounter;


        public bool IsEqual(EventTime eventTime) {
            return eventTime.timerCounter == this.timerCounter &&
                eventTime.PlayerUID == this.PlayerUID &&
                eventTime.eventID == this.eventID &&
                eventTime.value == this.value &&
                eventTime.numBullet == this.numBullet &&
                eventTime.health == this.health &&
                eventTime.life == this.life &&
                eventTime.armor == this.armor;
        }
    }
    #endregion
}
