/// <summary>
/// Holds per-player state for weapon race, zombie mode and vampires mode as plain public fields
/// with no logic; every field starts at zero or false except zombie_mode_configComplete, which
/// starts true.
/// </summary>
public class SpecialScenarioStatistic
{
	public int weapon_race_weaponNum;

	public int weapon_race_killsNum;

	public int weapon_race_weaponShouldBe;

	public int weapon_race_weapon_type;

	public bool zombie_mode_isZombie;

	public bool zombie_mode_shouldBeZombie;

	public bool zombie_mode_isSurvival;

	public byte zombie_mode_survivalTeam;

	public int zombie_mode_infectionType;

	public int zombie_mode_infectionType_shouldBe;

	public int vampires_mode_teamShouldBe;

	public int vampires_mode_startTeam;

	public int vampires_mode_infectionType;

	public int vampires_mode_infectionType_shouldBe;

	public int vampires_mode_configComplete;

	public bool zombie_mode_configComplete = true;
}
