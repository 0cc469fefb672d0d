/*
 * Keeps the club name, page, phone and logo in static fields so any code can read them through the
 * static properties. Start loads the text values from PlayerPrefs and the logo from a PNG in the
 * Club folder under the application data path, then raises onSync so listeners can refresh. Every
 * setter persists at once: text values go to PlayerPrefs, and the logo is re-encoded and written,
 * or its file is deleted when the logo is set to null.
 */
using UnityEngine;

using System;
using System.IO;
using Saver;

namespace FinalStatistic
{
    public class FinalStatisticSettings : MonoBehaviour
    {
        /// <summary>
        /// Raised at the end of each Start, after both loads have filled the static fields.
        /// </summary>
        public static Action onSync;

        static Texture2D m_ClubLogo;
        const string CLUB_LOGO_DIR = "Club";
        const string CLUB_LOGO_FILE_NAME = "Logo.png";
        static string m_ClubLogoPath;

        const string CLUB_NAME_KEY = "CLUB_NAME_KEY";
        static string m_ClubName;

        static string m_ClubPage;
        const string CLUB_PAGE_KEY = "CLUB_PAGE_KEY";

        static string m_ClubPhone;
        const string CLUB_PHONE_KEY = "CLUB_PHONE_KEY";

        void Start()
        {
            LoadKeyData();
            LoadDirData();

            onSync?.Invoke();
        }

        public static Texture2D ClubLogo
        {
            get
            {
                return m_ClubLogo;
            }

            set
            {
                m_ClubLogo = value;
                // Saving happens on every assignment, including when the same texture is assigned
                // again.
                SaveClubImage();
            }
        }

        public static string ClubLogoPath
        {
            get
            {
                return m_ClubLogoPath;
            }

            // Set only inside this class after the logo file is read, written or deleted. An empty
            // string means no file was found or it was removed. It stays null if the Club folder
            // was missing at load.
            private set
            {
                m_ClubLogoPath = value;
            }
        }

        public static string ClubName { get => m_ClubName; 
            set
            {
                m_ClubName = value;
                PlayerPrefs.SetString(CLUB_NAME_KEY, m_ClubName);
            } 
        }

        public static string ClubPage
        {
            get => m_ClubPage;
            set
            {
                m_ClubPage = value;
                PlayerPrefs.SetString(CLUB_PAGE_KEY, m_ClubPage);
            }
        }

        public static string ClubPhone
        {
            get => m_ClubPhone;
            set
            {
                m_ClubPhone = value;
                PlayerPrefs.SetString(CLUB_PHONE_KEY, m_ClubPhone);
            }
        }

        private void LoadKeyData()
        {
            // Keys that are not present leave their static field unchanged, which is null unless
            // it was assigned earlier.
            if (PlayerPrefs.HasKey(CLUB_NAME_KEY))
            {
                m_ClubName = PlayerPrefs.GetString(CLUB_NAME_KEY);
            }

            if (PlayerPrefs.HasKey(CLUB_PAGE_KEY))
            {
                m_ClubPage = PlayerPrefs.GetString(CLUB_PAGE_KEY);
            }

            if (PlayerPrefs.HasKey(CLUB_PHONE_KEY))
            {
                m_ClubPhone = PlayerPrefs.GetString(CLUB_PHONE_KEY);
            }
        }

        private void LoadDirData()
        {
            string clubDir = Path.Combine(Saver.Saver.ApplicationDataPath, CLUB_LOGO_DIR);
            // When the Club folder does not exist, neither the logo nor ClubLogoPath is touched.
            if (Directory.Exists(clubDir))
            {
                string clubLogoPath = Path.Combine(clubDir, CLUB_LOGO_FILE_NAME);
                if (File.Exists(clubLogoPath))
                {
                    byte[] fileData = File.ReadAllBytes(clubLogoPath);
                    // 2x2 is only a starting size; LoadImage resizes the texture to the PNG's
                    // dimensions.
                    m_ClubLogo = new Texture2D(2, 2);
                    m_ClubLogo.LoadImage(fileData);

                    ClubLogoPath = clubLogoPath;
                }
                else
                {
                    ClubLogoPath = "";
                }
            }
        }

        private static void SaveClubImage()
        {
            string clubDir = Path.Combine(Saver.Saver.ApplicationDataPath, CLUB_LOGO_DIR);
            if (Directory.Exists(clubDir) == false)
            {
                Directory.CreateDirectory(clubDir);
            }

            string clubLogoPath = Path.Combine(clubDir, CLUB_LOGO_FILE_NAME);
            if (ClubLogo != null)
            {
                byte[] fileData = ClubLogo.EncodeToPNG();
                File.WriteAllBytes(clubLogoPath, fileData);

                ClubLogoPath = clubLogoPath;
            }
            else
            {
                // Clearing the logo deletes the saved PNG. If no file exists, ClubLogoPath is left
                // as it was.
                if (File.Exists(clubLogoPath))
                {
                    File.Delete(clubLogoPath);
                    ClubLogoPath = "";
                }
            }
        }
    }
}
