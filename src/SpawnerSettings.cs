/*
 * Holds inspector-set team colours and avatar textures behind static accessors that read the
 * instance set in Awake, so Awake must have run before any of them is used.
 */
using UnityEngine;

public class SpawnerSettings : MonoBehaviour {
    public static SpawnerSettings instance;

    #region Team_Colors
    [Header("All team colors by index")]
    public Color32[] TEAM_COLORS;

    [Header("Default teams colors")]
    [SerializeField] Color32[] DEFAULT_TEAM_COLORS;

    public static Color32[] TEAM_COLORS_STATIC {
        get {
            return instance.TEAM_COLORS;
        }
    }
    #endregion

    #region Avatars
    [Header("Players default avatars")]
    public Texture[] DEFAULT_AVATARS = null;

    public static Texture[] DEFAULT_AVATARS_STATIC {
        get {
            return instance.DEFAULT_AVATARS;
        }
    }

    static int indexAvatar = 0;

    /// <summary>
    /// The shared index is advanced before reading, so with 3 avatars the calls return 1, 2, 0, 1;
    /// the array must not be empty.
    /// </summary>
    public static Texture GetDefaultAvatar() {
        indexAvatar++;
        if (indexAvatar >= DEFAULT_AVATARS_STATIC.Length) {
            indexAvatar = 0;
        }
        return DEFAULT_AVATARS_STATIC[indexAvatar];
    }

    [Header("Teams default avatars")]
    public Texture[] DEFAULT_AVATARS_TEAM = null;

    public static Texture[] DEFAULT_AVATARS_STATIC_TEAM {
        get {
            return instance.DEFAULT_AVATARS_TEAM;
        }
    }

    public static Texture GetDefaultAvatarTeam(int index) {
        // This overwrites the index that GetDefaultAvatar shares, so its next call continues from
        // index + 1. An index past the end returns the first team avatar.
        indexAvatar = index;
        if (DEFAULT_AVATARS_STATIC_TEAM.Length == 0) {
            return null;
        }
        if (index >= DEFAULT_AVATARS_STATIC_TEAM.Length) {
            indexAvatar = 0;
        }
        return DEFAULT_AVATARS_STATIC_TEAM[indexAvatar];
    }
    #endregion
    private void Awake() {
        if (instance != null) {
            Destroy(instance);
        }
        instance = this;
    }
}
