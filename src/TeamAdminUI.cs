/*
 * Admin-screen view of one team, looked up by teamID in Gameplay.teams. It subscribes to that
 * Team's callbacks and mirrors them into a list of player widgets, a name field and an avatar
 * image. An added player gets a widget instantiated from the prefab, a switched player's existing
 * widget is re-parented between team views, and a deleted player's widget is destroyed. Name edits
 * flow both ways, with each side unsubscribing for a moment so an update does not bounce back.
 * After each membership change, the hide-team button shows only while the team is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamAdminUI : HideTeamAdmin {

    [HideInInspector] public Color32 teamColor;

    [Space]
    [SerializeField] public Transform playerContainer;
    [Space]
    [SerializeField] private PlayerUIAdmin PlayerUIPrefab;

    [SerializeField] private DropableListExtensions dropableList;

    public int teamID;

    [SerializeField] private RawImage teamAvatar;
    [SerializeField] private Button hideTeamButton;
    [SerializeField] private InputField nameField;
    [SerializeField] private Text playersCountText;
    [SerializeField] private ImageWindowsPicker imageWindowsPicker;

    public int PlayersCount {
        get {
            return dropableList.players.Count;
        }
    }

    void Start() {
        hideTeamButton.onClick.AddListener(HideTeam);
        
        teamColor = SpawnerSettings.TEAM_COLORS_STATIC[teamID];
        nameField.onValueChanged.AddListener(ChangeName);
        InitializeTeam(Gameplay.teams[teamID]);
    }

    private void HideTeam() {
        TeamAdminHidder.HideTeam(teamID);
    }

    /// <summary>
    /// Each call adds another set of handlers to the team. Start calls it once for the team at
    /// teamID.
    /// </summary>
    public void InitializeTeam(Team team) {
        this.team = team;

        this.team.onNameUpdate += OnNameChanged;
        this.team.onAvatarUpdate += OnAvatarUpdate;
        this.team.onPlayerAdd += OnAddPlayer;
        this.team.onPlayerDelete += OnPlayerDeleted;
        this.team.onPlayerSwitchedTo += OnPlayerSwitchedTo;
        this.team.onPlayerSwitchedFrom += OnPlayerSwitchedFrom;

        imageWindowsPicker.onImageChanged += AfterAvatarImagePick;
    }

    void AfterAvatarImagePick() {
        team.avatar = imageWindowsPicker.Texture;
    }

    void ChangeName(string name) {
        // Detaching OnNameChanged while the name is set stops the team's callback from rewriting
        // the field the user is typing in.
        team.onNameUpdate -= OnNameChanged;
        team.name = name;
        team.onNameUpdate += OnNameChanged;
    }

    void OnNameChanged() {
        // The listener is removed first because setting text raises onValueChanged, which would
        // call ChangeName and set the name again.
        nameField.onValueChanged.RemoveListener(ChangeName);
        nameField.text = team.name;
        nameField.onValueChanged.AddListener(ChangeName);
    }

    void OnAvatarUpdate() {
        teamAvatar.texture = team.avatar;
    }

    void OnPlayerAdded(Player player) {
        if (player.playerUIAdmin == null) {
            return;
        }

        player.playerUIAdmin.transform.SetParent(playerContainer);
        dropableList.AddPlayer(player.playerUIAdmin);
        player.playerUIAdmin.ShowInfo(true);
    }

    public void InitializeDropableList() {
        dropableList.Initialize();
    }

    void OnAddPlayer(Player player) {
        // The new widget becomes the player's playerUIAdmin. The switch and delete handlers in any
        // team view later use that reference to move or destroy it.
        PlayerUIAdmin admin = Instantiate(PlayerUIPrefab, playerContainer);
        admin.Initialize(teamColor, ref player);
        player.playerUIAdmin = admin;

        dropableList.AddPlayer(player.playerUIAdmin);
        player.playerUIAdmin.ShowInfo(true);

        CheckPlayersCount();
    }

    void OnPlayerSwitchedTo(Player player) {
        // A player with no widget is skipped.
        if (player.playerUIAdmin == null) {
            return;
        }

        dropableList.AddPlayer(player.playerUIAdmin);

        player.playerUIAdmin.transform.SetParent(playerContainer);
        player.playerUIAdmin.ShowInfo(true);

        CheckPlayersCount();

        TeamAdminHidder.CheckTeams();
    }

    void OnPlayerSwitchedFrom(Player player) {
        // The widget is only taken out of this list, not destroyed, because the destination team's
        // OnPlayerSwitchedTo re-parents it.
        dropableList.DeletePlayer(player.playerUIAdmin);
        dropableList.ShowLastPlayerInfo();
        CheckPlayersCount();
    }

    void OnPlayerDeleted(Player player) {
        dropableList.DeletePlayer(player.playerUIAdmin);

        if (player.playerUIAdmin != null) {
            Destroy(player.playerUIAdmin.gameObject);
        }

        dropableList.ShowLastPlayerInfo();
        CheckPlayersCount();
    }

    private void CheckPlayersCount() {
        // The hide button shows only for an empty team. Gaining a player also clears the inherited
        // teamHide flag.
        hideTeamButton.gameObject.SetActive(team.havePlayers == false);

        if (team.havePlayers) {
            teamHide = false;
        }
    }
}
