/*
 * Edits four links through input fields, keeps each in PlayerPrefs and publishes it to a static
 * WebManager field. Each link property setter does the whole job: an empty string becomes null,
 * the WebManager field is updated, and the PlayerPrefs key is deleted for null or set otherwise.
 * Start wires the end-edit handlers and then restores saved links into both the properties and the
 * fields.
 */
using Parameters;
using SRDebugger.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Settings.MainSettings
{
    public class WebLinkSettings : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private InputField gameLinkField;
        [SerializeField]
        private InputField clubLinkField;
        [SerializeField]
        private InputField linkQRSession;
        [SerializeField]
        private InputField avatarLinkField;


        /// <summary>
        /// Backing values. Once set through a property, a link is either null or non-empty, never
        /// the empty string.
        /// </summary>
        private string m_gameLink;
        private string m_clubLink;
        private string m_qrLink;
        private string m_avatarLink;

        #region Link keys

        /// <summary>
        /// These strings are the PlayerPrefs keys, so changing one leaves values saved under the
        /// old key unread.
        /// </summary>
        private const string GAME_LINK_KEY = "WEB_GAME_LINK_KEY";
        private const string CLUB_LINK_KEY = "WEB_CLUB_LINK_KEY";
        private const string QR_KINK_KEY = "WEB_QR_LINK_KEY";
        private const string AVATAR_LINK_KEY = "WEB_AVATAR_KINK_KEY";

        #endregion

        #endregion

        #region MonoBehavior

        private void Start()
        {
            // Listeners go first. Writing InputField.text in LoadKeyData does not raise onEndEdit,
            // so restoring does not echo back through the handlers.
            AddListeners();
            LoadKeyData();
        }

        #endregion

        #region Properties
        public string gameLink
        {
            get
            {
                return m_gameLink;
            }
            private set
            {
                m_gameLink = value;

                // A cleared field yields "", which is stored as null, so WebManager sees no link
                // and the key is removed.
                if (m_gameLink == "")
                {
                    m_gameLink = null;
                }
                else
                {
                    m_gameLink = value;
                }

                // WebManager is updated on every set, including null, so clearing the field clears
                // the published link too.
                WebManager.LINK_GAME_EXPORT = m_gameLink;

                if (m_gameLink == null)
                {
                    // Deleting the key rather than saving "" means LoadKeyData later finds no key
                    // and leaves the link unset.
                    PlayerPrefs.DeleteKey(GAME_LINK_KEY);
                }
                else
                {
                    PlayerPrefs.SetString(GAME_LINK_KEY, m_gameLink);
                }
            }
        }

        /// <summary>
        /// Follows the same normalization and persistence rules as gameLink, publishing to
        /// WebManager.LINK_POST under CLUB_LINK_KEY.
        /// </summary>
        public string clubLink
        {
            get
            {
                return m_clubLink;
            }
            private set
            {
                m_clubLink = value;

                if (m_clubLink == "")
                {
                    m_clubLink = null;
                }
                else
                {
                    m_clubLink = value;
                }

                WebManager.LINK_POST = m_clubLink;

                if (m_clubLink == null)
                {
                    PlayerPrefs.DeleteKey(CLUB_LINK_KEY);
                }
                else
                {
                    PlayerPrefs.SetString(CLUB_LINK_KEY, m_clubLink);
                }
            }
        }

        /// <summary>
        /// Follows the same rules again, publishing to WebManager.LINK_QR_SESSION under
        /// QR_KINK_KEY.
        /// </summary>
        public string qrLink
        {
            get
            {
                return m_qrLink;
            }
            private set
            {
                m_qrLink = value;

                if (m_qrLink == "")
                {
                    m_qrLink = null;
                }
                else
                {
                    m_qrLink = value;
                }

                WebManager.LINK_QR_SESSION = m_qrLink;

                if (m_qrLink == null)
                {
                    PlayerPrefs.DeleteKey(QR_KINK_KEY);
                }
                else
                {
                    PlayerPrefs.SetString(QR_KINK_KEY, m_qrLink);
                }
            }
        }

        /// <summary>
        /// Follows the same rules again, publishing to WebManager.AVATAR_LINK under
        /// AVATAR_LINK_KEY.
        /// </summary>
        public string avatarLink
        {
            get
            {
                return m_avatarLink;
            }
            private set
            {
                m_avatarLink = value;

                if (m_avatarLink == "")
                {
                    m_avatarLink = null;
                }
                else
                {
                    m_avatarLink = value;
                }

                WebManager.AVATAR_LINK = m_avatarLink;

                if (m_avatarLink == null)
                {
                    PlayerPrefs.DeleteKey(AVATAR_LINK_KEY);
                }
                else
                {
                    PlayerPrefs.SetString(AVATAR_LINK_KEY, m_avatarLink);
                }
            }
        }
        #endregion

        #region Methods

        private void LoadKeyData()
        {
            // A link is restored only when its key exists. Otherwise neither the property nor
            // WebManager is touched, so that WebManager field keeps whatever value it already had.
            if (PlayerPrefs.HasKey(GAME_LINK_KEY))
            {
                // Assigning through the property republishes to WebManager and rewrites the same
                // key with the same string.
                gameLink = PlayerPrefs.GetString(GAME_LINK_KEY);
                gameLinkField.text = gameLink;
            }
            if (PlayerPrefs.HasKey(CLUB_LINK_KEY))
            {
                clubLink = PlayerPrefs.GetString(CLUB_LINK_KEY);
                clubLinkField.text = clubLink;
            }
            if (PlayerPrefs.HasKey(QR_KINK_KEY))
            {
                qrLink = PlayerPrefs.GetString(QR_KINK_KEY);
                linkQRSession.text = qrLink;
            }
            if (PlayerPrefs.HasKey(AVATAR_LINK_KEY))
            {
                avatarLink = PlayerPrefs.GetString(AVATAR_LINK_KEY);
                avatarLinkField.text = avatarLink;
            }
        }

        /// <summary>
        /// onEndEdit fires when editing finishes, so a link is stored once per edit rather than on
        /// each keystroke.
        /// </summary>
        private void AddListeners()
        {
            gameLinkField.onEndEdit.AddListener(OnGameFieldEnd);
            clubLinkField.onEndEdit.AddListener(OnClubFieldEnd);
            linkQRSession.onEndEdit.AddListener(OnQRFieldEnd);
            avatarLinkField.onEndEdit.AddListener(OnAvatarFieldEnd);
        }

        private void OnGameFieldEnd(string value)
        {
            // Forwards the finished text, possibly empty, to the property, which handles
            // normalization and saving.
            gameLink = value;
        }

        private void OnClubFieldEnd(string value)
        {
            clubLink = value;
        }

        private void OnQRFieldEnd(string value)
        {
            qrLink = value;
        }

        private void OnAvatarFieldEnd(string value)
        {
            avatarLink = value;
        }

        #endregion
    }

}
