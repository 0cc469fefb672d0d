/*
 * Holds a game scenario as serializable groups of settings: general settings, score values, end
 * conditions and special mode options. A Scenario is saved and deleted under its UID written in
 * hexadecimal as the file name, inside the Scenarios folder. The copy constructor and the Clone
 * methods decide how much copies share. The copy constructor clones each group, while
 * Scenario.Clone is memberwise and keeps the same group objects.
 */
using System;
using System.Collections.Generic;
using Saver;
using UnityEngine.SceneManagement;

namespace UpdaterUI.ScenarioBundle
{
    [Serializable]
    public class Scenario
    {
        public static readonly string LOAD_FOLDER = "Scenarios";
        public GeneralSettingsScenario generalSettings;

        public ScoreSettingsScenario scoreSettings;

        public EndingGameSettings endingGame;
        public SpecialScenarioOptions specialScenarioOptions;
        public bool isAdminScenario = false;

        /// <summary>
        /// specialScenario is false only for notSpecial. specialScenarioID is the enum's position,
        /// from 0 for notSpecial to 3 for vampiresMode.
        /// </summary>
        public bool specialScenario => specialScenarioOptions.scenarioType != SpecialScenarioOptions.SpecialScenarioType.notSpecial;
        public int specialScenarioID => (int) specialScenarioOptions.scenarioType;
        public Action onUpdate;
        /// <summary>
        /// Copies the four settings groups through their own Clone methods. isAdminScenario and
        /// onUpdate are not copied and keep their defaults, false and null.
        /// </summary>
        public Scenario(Scenario scen)
        {
            generalSettings = (GeneralSettingsScenario)scen.generalSettings.Clone();
            scoreSettings = (ScoreSettingsScenario)scen.scoreSettings.Clone();
            endingGame = (EndingGameSettings) scen.endingGame.Clone();
            specialScenarioOptions = scen.specialScenarioOptions.Clone();
        }
        
        /// <summary>
        /// This is a shallow copy: the result refers to the same settings objects, so editing a
        /// group through it changes this scenario too.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public void SaveConfig()
        {
            // A UID of 255 is saved under the name "FF". DeleteScenario builds the same name, so
            // it finds the file only if the UID is unchanged.
            Saver.Saver.Save_New(generalSettings.UID.ToString("X"), LOAD_FOLDER, this, "json");
        }

        public void DeleteScenario()
        {
            Saver.Saver.Delete_New(generalSettings.UID.ToString("X"), LOAD_FOLDER, null);
        }
    }

    [Serializable]
    public class GeneralSettingsScenario
    {
        public enum GameMode
        {
            single,
            team
        }

        public string scenarioName;
        public int teamCount;
        /// <summary>
        /// Four team name slots exist by default, whatever value teamCount holds.
        /// </summary>
        public string[] teamNames = new string[4];
        public int scenarioID = -1;
        public long UID;
        public int friendlyFire;
        public GameMode gameMode;
        
        public uint roundTime;
        public uint startDelay;
        public long presetUID = -1;
        public long createDate;
        public bool applyOnWarmup;

        public DateTime GetDate()
        {
            // createDate counts seconds since the Unix epoch in UTC; for example, 86400 gives
            // exactly one day after the epoch.
            var baseDay = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return baseDay.AddSeconds(createDate);
        }

        /// <summary>
        /// Memberwise copy with its own teamNames array, so renaming a team in one copy leaves the
        /// other.
        /// </summary>
        public object Clone()
        {
            GeneralSettingsScenario clone = (GeneralSettingsScenario)MemberwiseClone();
            clone.teamNames = (string[])teamNames.Clone();
            return clone;
        }
    }

    [Serializable]
    public class ScoreSettingsScenario
    {
        public int hit;
        public int kill;
        public int hitMate;
        public int killMate;
        public int injury;
        public int death;
        public int revive;
        public int hitCP;
        public int holdCP;
        public int bombPlant;
        public int bombDefuse;
        public int multiKill;

        public int infectPlayer;
        public int firstInfected;
        public int lastInfected;
        
        public object Clone()
        {
            // Every field is an int, so the memberwise copy shares nothing with the original.
            return MemberwiseClone();
        }
    }

    [Serializable]
    public class EndingGameSettings
    {
        public bool time;
        public bool CP;
        public bool bomb;
        public bool bombDefused;
        public bool allEnemesKilled;
        public int score;
        public bool baseDestroy;
        public uint deathPlayerID;
        public int kills;
        public bool vipKill;
        
        
        public object Clone()
        {
            // Every field is a value type, so the memberwise copy is independent of the original.
            return MemberwiseClone();
        }
    }
    [Serializable]
    public class SpecialScenarioOptions
    {
        public enum SpecialScenarioType
        {
            notSpecial,
            weapon_race,
            zombieMode,
            vampiresMode
        }
        
        public SpecialScenarioType scenarioType;
        
        public WeaponRaceOptions weaponRaceOptions = new WeaponRaceOptions();
        public ZombieModeOptions zombieModeOptions = new ZombieModeOptions();
        public VampiresModeOptions vampiresModeOptions = new VampiresModeOptions();
        
        [Serializable]
        public class WeaponRaceOptions
        {
            public List<long> weapon_race_presets_by_uid = new List<long>();
            public List<int> weapon_race_special_kills = new List<int>();

            public PresetConfiguration GetPresetByNumber(int number)
            {
                // An index past the end returns null instead of throwing; for example, asking for
                // 3 with three presets stored returns null.
                if (number >= weapon_race_presets_by_uid.Count)
                    return null;

                // Presets are stored only by UID and resolved to configurations when requested.
                return PresetConfigurationSpawner.GetPresetByUID(weapon_race_presets_by_uid[number]);
            }

            public WeaponRaceOptions Clone()
            {
                // New lists are built so that the copy's kill and preset lists can change without
                // touching this object's lists.
                return new WeaponRaceOptions()
                {
                    weapon_race_special_kills = new List<int>(weapon_race_special_kills),
                    weapon_race_presets_by_uid = new List<long>(weapon_race_presets_by_uid)
                };
            }
        }

        [Serializable]
        public class ZombieModeOptions
        {
            public long playerPresetUID;
            public long zombiePresetUID;
            public int infectionType;
            public int infectedOnStart;
            public int mode;
            
            public int infectedAfterDeath;
            
            public ZombieModeOptions Clone()
            {
                // A memberwise copy is complete here because every field is a value type.
                return (ZombieModeOptions) MemberwiseClone();
            }
        }

        [Serializable]
        public class VampiresModeOptions
        {
            public int infectionType;
            public int health;
            public long kingOfVampiresPreset;
            

            public VampiresModeOptions Clone()
            {
                // All fields are numbers, so the memberwise copy shares nothing with the original.
                return (VampiresModeOptions) MemberwiseClone();
            }
        }
        
        public SpecialScenarioOptions Clone()
        {
            // Each nested options object is cloned, so a copied scenario's special options are
            // independent of this one.
            return new SpecialScenarioOptions()
            {
                weaponRaceOptions = weaponRaceOptions.Clone(), 
                zombieModeOptions = zombieModeOptions.Clone(), 
                vampiresModeOptions = vampiresModeOptions.Clone(), 
                scenarioType = scenarioType
            };
        }
    }
}
