/*
 * Checks one player against the current special scenario's rules and sends corrections:
 * weapon-race weapon, zombie or survivor role, vampire infection type, preset and team. The three
 * checks run in a fixed chain. Each check whose scenario type is not active passes straight on,
 * and each correction continues the chain only when its asynchronous request calls back, so the
 * final callback comes after any correction's request has returned.
 */
using UnityEngine;
using UpdaterUI.ScenarioBundle;

public class SpecialScenariosChecker : MonoBehaviour
{
    [SerializeField] private SpecialScenariosHandler specialScenariosHandler;
    [SerializeField] private GameSettings gameSettings;

    public void CheckForSpecialScenarios(Player player, System.Action callback)
    {
        // The callbacks are nested so the weapon race, zombie and vampire checks run strictly one
        // after another.
        CheckWeaponRace(player, () => { CheckZombieMode(player, () => { CheckVampiresMode(player, () => { callback?.Invoke(); }); }); });
    }

    private void CheckWeaponRace(Player player, System.Action callback)
    {
        if (gameSettings.currentScenario.specialScenarioOptions.scenarioType != SpecialScenarioOptions.SpecialScenarioType.weapon_race)
        {
            callback?.Invoke();
            return;
        }

        // Preset for the weapon the player should hold; it is sent only when the current weapon
        // number differs.
        PresetConfiguration config = gameSettings.currentScenario.specialScenarioOptions.weaponRaceOptions.GetPresetByNumber(player.scenarioStatistic.weapon_race_weaponShouldBe);
        if (player.scenarioStatistic.weapon_race_weaponNum != player.scenarioStatistic.weapon_race_weaponShouldBe)
        {
            Debug.Log($"У игрока {player.profile.id} не верное оружие в гонке вооружений");
            specialScenariosHandler.WeaponRace_SetNewWeapon(player, config, player.scenarioStatistic.weapon_race_weaponShouldBe, callback);
        }
        else
        {
            callback?.Invoke();
        }
    }

    private void CheckZombieMode(Player player, System.Action callback)
    {
        if (gameSettings.currentScenario.specialScenarioOptions.scenarioType != SpecialScenarioOptions.SpecialScenarioType.zombieMode)
        {
            callback?.Invoke();
            return;
        }
        // Players meant to be zombies are made zombies if they are not already; all others are
        // made survivors if they are not already.
        if (player.scenarioStatistic.zombie_mode_shouldBeZombie == true)
        {
            if (player.scenarioStatistic.zombie_mode_isZombie == false)
            {
                SpecialScenariosHandler.instance.SetZombieTo(player, gameSettings.currentScenario, callback);
            }
            else
            {
                callback?.Invoke();
            }
        }
        else
        {
            if (player.scenarioStatistic.zombie_mode_isSurvival == false)
            {
                SpecialScenariosHandler.instance.SetSurvivalTo(player, gameSettings.currentScenario, callback);
            }
            else
            {
                callback?.Invoke();
            }
        }
    }

    /// <summary>
    /// Fixes at most one thing per call, in priority order: infection type, then preset, then team.
    /// Each correction returns right after starting its request.
    /// </summary>
    private void CheckVampiresMode(Player player, System.Action callback)
    {
        if (gameSettings.currentScenario.specialScenarioOptions.scenarioType != SpecialScenarioOptions.SpecialScenarioType.vampiresMode)
        {
            callback?.Invoke();
            return;
        }

        if (player.scenarioStatistic.vampires_mode_infectionType != player.scenarioStatistic.vampires_mode_infectionType_shouldBe)
        {
            Debug.Log($"Тип инфекции у игрока {player.profile.id} не верный");
            SpecialScenariosHandler.instance.SetVampireMode(player, player.scenarioStatistic.vampires_mode_infectionType_shouldBe, callback);
            return;
        }

        // A zero configComplete triggers sending the vampire preset.
        if (player.scenarioStatistic.vampires_mode_configComplete == 0)
        {
            Debug.Log($"Игроку {player.profile.id} не применился нужный конфиг");
            specialScenariosHandler.SetVampirePreset(player, gameSettings.currentScenario, () => {
                // If the preset reported completion, the player is sent a stop round and then a
                // start at time 0. configComplete is zeroed in the meantime and restored only if
                // both replies are OK, so a failed restart makes the next check resend the preset.
                if (player.scenarioStatistic.vampires_mode_configComplete != 0)
                {
                    int configComplete = player.scenarioStatistic.vampires_mode_configComplete;
                    player.scenarioStatistic.vampires_mode_configComplete = 0;
                    Handler.instance.StopRound(player, (Base msg) =>
                    {
                        if (msg == Base.OK)
                        {
                            Handler.instance.StartGame(player, 0, (Base startMsg) =>
                            {
                                if (startMsg == Base.OK)
                                {
                                    player.scenarioStatistic.vampires_mode_configComplete = configComplete;
                                }
                                callback?.Invoke();
                            }, Priority.Hight);
                        }
                        else
                        {
                            callback?.Invoke();
                        }
                    }, Priority.Hight);
                }
                else
                {
                    callback?.Invoke();
                }
            });
            return;
        }

        // The team is changed only when the infection type is already right and the player's last
        // statistics packet was empty.
        if (player.team != player.scenarioStatistic.vampires_mode_teamShouldBe &&
            player.statsCheck.lastEmptyPacket && 
            player.scenarioStatistic.vampires_mode_infectionType == player.scenarioStatistic.vampires_mode_infectionType_shouldBe)
        {
            Debug.Log($"У игрока {player.profile.id} не верная команда и его последний пакет статистики был пустой - пробуем изменить");
            Team.ChangeTeam(player, player.scenarioStatistic.vampires_mode_teamShouldBe, (Base msg) =>
            {
                if (msg == Base.OK)
                {
                    Debug.Log($"Игроку {player.profile.id} применилась нужная команда");
                    // On success the player gets a sound; in either case the chain continues.
                    HeadbandHandler.instance.PlaySound(player, 85);
                }
                else
                {
                    Debug.Log($"Игроку {player.profile.id} НЕ применилась нужная команда");
                }
                callback?.Invoke();
                return;
            });
            return;
        }

        callback?.Invoke();
    }
}
