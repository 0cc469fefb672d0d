/*
 * Data shape of the game export, filled by ExportGameOnWelteVel and passed to WebManager.SendGame.
 * The nested serializable classes hold the game summary, one record per player, the teams and the
 * events. Players are copied from a Player by PlayerExport.Set, and events are produced by
 * EventConverter. EventType supplies the integer codes stored in Event.type.
 */
using System;

////// A serialized class that meets the requirements of the server structure of the weltevel
[Serializable]
public class GameToExport
{
    public int version;
    public string login;
    public string hash;
    public string hash_game;

    public GameInfo game_info;

    public PlayerExport[] players;

    public Team[] teams;

    public Event[] events;

    [System.Serializable]
    public class GameInfo
    {
        public string name;
        public string poligon;
        public int date_start_game;
        public int duration_of_the_game;
        public int winning_team_ID;
        public int winning_player_ID;
    }

    [System.Serializable]
    public class PlayerExport
    {
        public string name;
        public int id_in_stat;
        public int id_global;
        public int id_team;
        public int weapon_code;
        public int kills;
        public int death;
        public int hits;
        public int injureds;
        public int count_shots;
        public int cp1;
        public int cp2;
        public bool lastCP;
        public int animations;
        public int refill_clips;
        public int refill_lifes;
        public float accuracy;
        public float average_life;
        public float aopp;
        public float hopp;
        public float vft;

        /// <summary>
        /// Copies the profile name, ids, team and statistics from the player. countReviveGame goes
        /// into animations. weapon_code, cp1, cp2 and vft are fixed at 0, and average_life at 1.
        /// lastCP is never set here, so it stays false.
        /// </summary>
        public void Set(Player player)
        {
            this.name = player.profile.name;
            this.id_in_stat = player.id;
            this.id_global = player.profile.welteVelID;
            this.id_team = player.team;
            this.weapon_code = 0;
            this.kills = player.statistic.kills;
            this.death = player.statistic.deaths;
            this.hits = player.statistic.hits;
            this.injureds = player.statistic.injury;
            this.count_shots = player.statistic.shots;
            this.cp1 = 0;
            this.cp2 = 0;
            this.animations = player.advancedStatistic.countReviveGame;
            this.refill_clips = player.advancedStatistic.countRefillClipsGame;
            this.refill_lifes = player.advancedStatistic.countRefillLifesGame;
            // The statistic's accuracy is cast to float whatever its source type.
            this.accuracy = (float) player.statistic.accuracy;
            this.average_life = 1f;
            this.aopp = player.statistic.aopp;
            this.hopp = player.statistic.hopp;
            this.vft = 0f;
        }
    }

    [System.Serializable]
    public class Team
    {
        public int id_in_stat;
        public int id_global;
        public string name;
    }


    /// <summary>
    /// The integer values are what the export sends: DAMAGE 0, KILL 1 and REVIVE 200.
    /// </summary>
    public enum EventType
    {
        KILL = 1,
        DAMAGE = 0,
        REVIVE = 200
    }

    [System.Serializable]
    public class Event
    {
        public int type;
        public int idplayer;
        public int idkiller;
        public int damage;
        public int dtevent;
        public int value1;
        public int value2;
        public int value3;

        /// <summary>
        /// Returns false and leaves every field unchanged when the converter rejects the packet. On
        /// success it copies all eight fields. value2 and value3 are never set by the converter, so
        /// they arrive as 0.
        /// </summary>
        public bool Set(EventPacket packet)
        {
            var convertedPacket = EventConverter.Convert(packet);
            if (convertedPacket is null)
                return false;

            this.type = convertedPacket.type;
            this.idplayer = convertedPacket.idplayer;
            this.idkiller = convertedPacket.idkiller;
            this.damage = convertedPacket.damage;
            this.dtevent = convertedPacket.dtevent;
            this.value1 = convertedPacket.value1;
            this.value2 = convertedPacket.value2;
            this.value3 = convertedPacket.value3;

            return true;
        }
    }


}
