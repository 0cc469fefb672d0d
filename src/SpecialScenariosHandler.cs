/*
 * Applies the device setup that special scenario modes need to each player. It sends presets and
 * commands to the player's headband and tagger and records the outcome in
 * player.scenarioStatistic. CheckForSpecialScenariosOnStart is the entry point: weapon race starts
 * at preset 0, and zombie mode goes to SetZombieTo or SetSurvivalTo according to the stored
 * zombie_mode_shouldBeZombie flag. Each setter first writes a target ("should be") value, sends
 * asynchronously, and writes the applied value or completion flag only inside the reply callback,
 * so a pending or failed change can be told from an applied one. Vampire mode is driven by
 * separate calls to SetVampireMode, SetVampireTo and SetVampirePreset.
 */
using static LowLevel.Translator;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static NotificationsUI;
using UpdaterUI.ScenarioBundle;

public class SpecialScenariosHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the most recently awakened component replaces any earlier one.
    /// </summary>
    public static SpecialScenariosHandler instance;
    [SerializeField] private LogSpawner logSpawner;
    /// <summary>
    /// Taken from Handler.instance in Start, so SetZombieMode and SetVampireMode depend on Start
    /// having run; until then it is null.
    /// </summary>
    private ICommander commander;

    private void Awake()
    {
        if (instance != null)
        {
            // Destroy on a component removes only that component, so the earlier handler's
            // GameObject stays alive while this one takes over the static reference.
            Destroy(instance);
        }
        instance = this;
    }

    private void Start()
    {
        commander = Handler.instance.commander;
    }

    public void CheckForSpecialScenariosOnStart(Player player, Scenario currentScenario, Action callback)
    {
        // Non-special scenarios return here without invoking callback; special types other than
        // weapon race and zombie mode reach the final branch, which only calls callback.
        if (currentScenario.specialScenario == false) return;
        if (currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.weapon_race)
        {
            // weaponNum -1 marks that no weapon has been applied yet; it becomes 0 only after the
            // tagger confirms preset 0 below.
            player.scenarioStatistic.weapon_race_weaponNum = -1;
            player.scenarioStatistic.weapon_race_killsNum = 0;
            PresetConfiguration startConfiguration = currentScenario.specialScenarioOptions.weaponRaceOptions.GetPresetByNumber(0);
            WeaponRace_SetNewWeapon(player, startConfiguration, 0, callback);
        }
        else if (currentScenario.specialScenarioOptions.scenarioType == SpecialScenarioOptions.SpecialScenarioType.zombieMode)
        {
            
            // SetZombieTo and SetSurvivalTo both write this flag, so on start the player's last
            // intended side is applied again.
            if (player.scenarioStatistic.zombie_mode_shouldBeZombie == true)
            {
                SetZombieTo(player, currentScenario, callback);
            }
            else
            {
                SetSurvivalTo(player, currentScenario, callback);
            }
        }
        else
        {
            callback?.Invoke();
        }
    }


    public void WeaponRace_SetNewWeapon(Player player, PresetConfiguration weaponPreset, int weaponNumber, Action callback = null)
    {
        // With no tagger there is nothing to configure; the player is warned and callback still
        // runs.
        if (player.taggers.Count == 0)
        {
            Debug.Log($@"У игрока {player.profile.id} нет таггеров");
            NotificationManager.CreateNotification(type: NotificationsUI.NotificationType.warning, "Предупреждение", NotificationManager.NotificationTranslation.GetTranslation(9, player.profile.id));
            callback?.Invoke();
            return;
        }

        // A null preset is reported, and callback runs with nothing sent.
        if (weaponPreset == null)
        {
            NotificationManager.CreateNotification(type: NotificationsUI.NotificationType.warning, "Предупреждение", NotificationManager.NotificationTranslation.GetTranslation(10, ""));
            Debug.Log($"Пресет видимо был удалён!");
            callback?.Invoke();
            return;

        }
        // The target weapon is recorded before sending, while weapon_race_weaponNum changes only
        // on OK, so the two differ while the change is pending or after it fails.
        player.scenarioStatistic.weapon_race_weaponShouldBe = weaponNumber;
        // Only the first tagger in player.taggers is configured. The reply lambda calls this
        // method again on any non-OK result, making a retry loop bounded by headband.connection.
        TaggerHandler.instance.SetConfig(LowLevel.Translator.TaggerConfigScenario.weapon_race, player.headband, player.taggers[0], weaponPreset, (msg) =>
        {
            Debug.Log(msg);
            if (msg == Base.OK)
            {
                Debug.Log($"У игрока {player.profile.id} теперь оружие {weaponNumber}");
                // A success adds 25 to connection and each failure takes 5; starting from 25, a
                // run of failures goes 20, 15, 10, 5, 0 and stops after the fifth attempt.
                player.headband.connection += 25;
                player.scenarioStatistic.weapon_race_weaponNum = weaponNumber;
                // The kill count restarts at 0 with each confirmed weapon.
                player.scenarioStatistic.weapon_race_killsNum = 0;
                callback?.Invoke();
            }
            else
            {
                Debug.Log($@" Игроку {player.profile.id} не применилось новое оружие ");
                player.headband.connection -= 5;
                // Retries stop once the budget reaches zero or drops below it.
                if (player.headband.connection <= 0)
                {
                    callback?.Invoke();
                    return;
                }
                WeaponRace_SetNewWeapon(player, weaponPreset, weaponNumber, callback);
            }
        }, Priority.Hight);
    }


    public void SetZombieTo(Player player, Scenario scenario, Action callback)
    {
        // Both flags are written before the send, so if the reply is not OK, configComplete stays
        // false while shouldBeZombie remains true.
        player.scenarioStatistic.zombie_mode_shouldBeZombie = true;
        player.scenarioStatistic.zombie_mode_configComplete = false;

        Debug.Log($@"Игрок {player.profile.id} должен стать зомби");

        PresetConfiguration preset = PresetConfigurationSpawner.GetPresetByUID(scenario.specialScenarioOptions.zombieModeOptions.zombiePresetUID);

        if (preset == null)
        {
            Debug.Log($@"Preset is NULL");
            callback?.Invoke();
            return;
        }
        // GetPacketHeadband returns null when it cannot build a packet for this headband; the log
        // message names an undefined preset or headband version and revision as the cause.
        byte[] bytes = preset.GetPacketHeadband(player.headband, LowLevel.Translator.HeadbandConfigType.zombieComplect);
        if (bytes == null)
        {
            Debug.Log("Undefined preset or Verison and Revision");
            callback?.Invoke();
            return;
        }
        // The byte packet is widened to ints because SetPreset takes a List<int>. Indices 5 and 11
        // must exist, so a packet shorter than 12 entries throws ArgumentOutOfRangeException.
        List<int> values = new List<int>(new int[bytes.Length]);
        for (int i = 0; i < bytes.Length; i++)
        {
            values[i] = bytes[i];
        }
        values[11] = 0x55;
        // Keeps the low six bits of index 5 and forces the top two bits to 0b11, the same 3 that
        // PlayerSwitchTo receives below; for example, 0x2A becomes 0xEA.
        values[5] = (values[5] & 0b111111) | 0b11000000;

        HeadbandHandler.instance.SetPreset(player.headband, values, (msg) =>
        {
            if (msg == Base.OK)
            {
                // Team and mode flags change only on OK, so a failed send leaves the player's team
                // as it was.
                Team.PlayerSwitchTo(player, 3);
                player.scenarioStatistic.zombie_mode_isZombie = true;
                player.scenarioStatistic.zombie_mode_isSurvival = false;
                player.scenarioStatistic.zombie_mode_configComplete = true;
            }
            else if (msg == Base.UndefinedCommand)
            {
                NotificationManager.CreateNotification(type: NotificationType.error, "Неизвестная команда", NotificationManager.NotificationTranslation.GetTranslation(11, ""));
            }
            // callback runs for every reply, whether OK, UndefinedCommand or any other result.
            callback?.Invoke();
        });
    }

    public void SetSurvivalTo(Player player, Scenario scenario, Action callback)
    {
        player.scenarioStatistic.zombie_mode_shouldBeZombie = false;
        player.scenarioStatistic.zombie_mode_configComplete = false;
        Debug.Log($"Игрок {player.profile.id} должен стать выжившим");
        PresetConfiguration preset = PresetConfigurationSpawner.GetPresetByUID(scenario.specialScenarioOptions.zombieModeOptions.playerPresetUID);
        if (preset == null)
        {
            Debug.Log($@"Preset is NULL");
            callback?.Invoke();
            return;
        }
        byte[] bytes = preset.GetPacketHeadband(player.headband, LowLevel.Translator.HeadbandConfigType.zombieComplect);
        if (bytes == null)
        {
            Debug.Log("Undefined preset or Verison and Revision");
            callback?.Invoke();
            return;
        }
        List<int> values = new List<int>(new int[bytes.Length]);
        for (int i = 0; i < bytes.Length; i++)
        {
            values[i] = bytes[i];
        }
        // Same layout as SetZombieTo, with 0x53 at index 11 in place of 0x55.
        values[11] = 0x53;
        // Places survivalTeam in the top two bits of index 5. For team 1, (byte)(1 << 6) is 0x40,
        // so 0x2A becomes 0x6A. The byte cast drops bits above the eighth, so team 4 shifts to 256
        // and truncates to 0.
        values[5] = (values[5] & 0b111111) | ((byte)(player.scenarioStatistic.zombie_mode_survivalTeam << 6));

        HeadbandHandler.instance.SetPreset(player.headband, values, (msg) =>
        {
            if (msg == Base.OK)
            {

                Team.PlayerSwitchTo(player, player.scenarioStatistic.zombie_mode_survivalTeam);
                // Unlike SetZombieTo, this path notifies onTeamUpdate listeners after the switch.
                player.onTeamUpdate?.Invoke();
                player.scenarioStatistic.zombie_mode_isZombie = false;
                player.scenarioStatistic.zombie_mode_isSurvival = true;
                player.scenarioStatistic.zombie_mode_configComplete = true;
            }
            else if (msg == Base.UndefinedCommand)
            {
                NotificationManager.CreateNotification(type: NotificationType.error, "Неизвестная команда", NotificationManager.NotificationTranslation.GetTranslation(11, ""));
            }
            callback?.Invoke();
        });

    }
    public void SetZombieMode(Player player, int infectionType, Action callback)
    {
        List<int> values = new List<int>();
        values.Add(0x03);
        // -1 means resend the stored target, and any other value becomes the new target. The list
        // sent is [0x03, infectionType]; the leading 0x03 is what separates it from
        // SetVampireMode's 0x02.
        if (infectionType == -1)
        {
            infectionType = player.scenarioStatistic.zombie_mode_infectionType_shouldBe;
        }
        else
        {
            player.scenarioStatistic.zombie_mode_infectionType_shouldBe = infectionType;
        }

        player.scenarioStatistic.zombie_mode_infectionType_shouldBe = infectionType;
        values.Add(infectionType);
        Debug.Log($"Изменяем тип инфекции игроку {player.profile.id} на {infectionType}");
        this.commander.SetIndividual(player.headband, CommandInfo.ScenariosChange, values, (msg) =>
        {
            Debug.Log(msg);
            if (msg == Base.OK)
            {
                Debug.Log("Тип инфекции применился");
                player.scenarioStatistic.zombie_mode_infectionType = infectionType;
            }
            else
            {
                // On failure the applied type is reset to 0 while the target keeps its value, so
                // the two fields show the mismatch.
                Debug.Log("Тип инфекции НЕ применился");
                player.scenarioStatistic.zombie_mode_infectionType = 0;
            }
            callback?.Invoke();
        }, Priority.Hight);
    }








    public void SetVampireTo(Player player, Scenario scenario, int team, Action callback)
    {

        // The target team is recorded on every call, before any branch runs; the VIP case below
        // overwrites it.
        player.scenarioStatistic.vampires_mode_teamShouldBe = team;
        // An applied type of 0 with a nonzero target means the infection command has not taken
        // effect, since SetVampireMode resets the applied type to 0 on failure. In that state a
        // non-VIP is moved through Team.ChangeTeam.
        if (player.scenarioStatistic.vampires_mode_infectionType == 0)
        {
            if (player.scenarioStatistic.vampires_mode_infectionType_shouldBe != 0)
            {
                if (player.profile.VIP == true)
                {
                    // For a VIP this stores the current team number as the target team.
                    player.scenarioStatistic.vampires_mode_teamShouldBe = player.team;
                    callback?.Invoke();
                }
                else
                {
                    Team.ChangeTeam(player, team, (msg) =>
                    {
                        if (msg == Base.OK)
                        {
                            // The sound plays only when ChangeTeam reports OK.
                            HeadbandHandler.instance.PlaySound(player, 0x55);
                        }
                    });
                }
            }
        }
        else
        {
            // Once a type is applied, the switch depends on the scenario option. With option 0,
            // non-VIPs whose applied type matches the target and is 2 or 4 are switched. With
            // option 1, the type must be 3 or 5 and the player must be dead. VIPs are never
            // switched in this branch.
            if (scenario.specialScenarioOptions.vampiresModeOptions.infectionType == 0)
            {
                if (player.scenarioStatistic.vampires_mode_infectionType == player.scenarioStatistic.vampires_mode_infectionType_shouldBe)
                {
                    if (player.profile.VIP == false)
                    {
                        if (player.scenarioStatistic.vampires_mode_infectionType == 2 || player.scenarioStatistic.vampires_mode_infectionType == 4)
                        {
                            Team.PlayerSwitchTo(player, team);
                        }
                    }


                }
            }
            else if (scenario.specialScenarioOptions.vampiresModeOptions.infectionType == 1)
            {
                if (player.scenarioStatistic.vampires_mode_infectionType == player.scenarioStatistic.vampires_mode_infectionType_shouldBe)
                {
                    if (player.profile.VIP == false)
                    {
                        if (player.scenarioStatistic.vampires_mode_infectionType == 3 || player.scenarioStatistic.vampires_mode_infectionType == 5)
                        {
                            if (player.isDead == true)
                            {
                                Team.PlayerSwitchTo(player, team);
                            }
                        }
                    }
                }
            }

            // callback runs on this branch whether or not a switch happened.
            callback?.Invoke();
        }

    }

    /// <summary>
    /// Mirrors SetZombieMode, using the leading value 0x02 and the vampires_mode fields.
    /// </summary>
    public void SetVampireMode(Player player, int infectionType, Action callback)
    {
        List<int> values = new List<int>();
        values.Add(0x02);
        if (infectionType == -1)
        {
            infectionType = player.scenarioStatistic.vampires_mode_infectionType_shouldBe;
        }
        else
        {
            player.scenarioStatistic.vampires_mode_infectionType_shouldBe = infectionType;
        }

        player.scenarioStatistic.vampires_mode_infectionType_shouldBe = infectionType;
        values.Add(infectionType);
        Debug.Log($"Изменяем тип инфекции игроку {player.profile.id} на {infectionType}");
        this.commander.SetIndividual(player.headband, CommandInfo.ScenariosChange, values, (msg) =>
        {
            Debug.Log(msg);
            if (msg == Base.OK)
            {
                Debug.Log("Тип инфекции применился");
                player.scenarioStatistic.vampires_mode_infectionType = infectionType;
            }
            else
            {
                Debug.Log("Тип инфекции НЕ применился");
                player.scenarioStatistic.vampires_mode_infectionType = 0;
            }
            callback?.Invoke();
        }, Priority.Hight);
    }

    public void SetVampirePreset(Player player, Scenario scenario, Action callback)
    {
        // configComplete is an int here: 0 while pending or after a failure, 1 for a regular
        // player and 2 for a VIP once the headband reports OK.
        player.scenarioStatistic.vampires_mode_configComplete = 0;

        PresetConfiguration preset = null;
        // VIPs use kingOfVampiresPreset and others use the scenario's general presetUID. -1 in
        // either means no preset, which leaves preset null and ends the call below.
        if (player.profile.VIP)
        {
            if (scenario.specialScenarioOptions.vampiresModeOptions.kingOfVampiresPreset != -1)
            {
                preset = PresetConfigurationSpawner.GetPresetByUID(scenario.specialScenarioOptions.vampiresModeOptions.kingOfVampiresPreset);
            }
        }
        else
        {
            if(scenario.generalSettings.presetUID != -1)
            {
                preset = PresetConfigurationSpawner.GetPresetByUID(scenario.generalSettings.presetUID);

            }
        }

        if (preset == null)
        {
            Debug.Log($@"Preset is NULL");
            callback?.Invoke();
            return;
        }

        // A null packet ends the call before anything is sent to the headband.
        byte[] bytes = preset.GetPacketHeadband(player.headband, LowLevel.Translator.HeadbandConfigType.fullConfig);

        if (bytes == null)
        {
            Debug.Log("Undefined preset or Verison and Revision");
            callback?.Invoke();
            return;
        }



        List<int> values = new List<int>(new int[bytes.Length]);
        for (int i = 0; i < bytes.Length; i++)
        {
            values[i] = bytes[i];
        }


        // SetConfig receives the preset and TaggerConfigScenario.fullConfig. On OK, the stored
        // completion value records whether the VIP or the regular preset was applied.
        HeadbandHandler.instance.SetConfig(player.headband, preset, (msg) =>
        {
            if (msg == Base.OK)
            {
                if (player.profile.VIP == true)
                {
                    player.scenarioStatistic.vampires_mode_configComplete = 2;
                }
                else
                {
                    player.scenarioStatistic.vampires_mode_configComplete = 1;
                }
                
            }
            else if (msg == Base.UndefinedCommand)
            {
                NotificationManager.CreateNotification(type: NotificationType.error, "Неизвестная команда", NotificationManager.NotificationTranslation.GetTranslation(11, ""));
                player.scenarioStatistic.vampires_mode_configComplete = 0;
            }
            else
            {
                player.scenarioStatistic.vampires_mode_configComplete = 0;
            }
            callback?.Invoke();
        }, LowLevel.Translator.TaggerConfigScenario.fullConfig);

    }

}
