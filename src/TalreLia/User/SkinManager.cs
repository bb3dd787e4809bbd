using System.Collections.Generic;
using UnityEngine;

namespace TalreLia.User
{
    /// <summary>
    /// Holds the skin groups of the game and saves the id of the selected skin. With nothing saved,
    /// the skin with id 0 is selected.
    /// </summary>
    public class SkinManager : SettingsObject<SkinManager>
    {
        private const string SelectedSkinKey = "SkinManager.SelectedSkinId";

        [SerializeField] private List<SkinGroup> skinGroups = new List<SkinGroup>();

        public int SelectedSkinId
        {
            get { return PlayerPrefs.GetInt(SelectedSkinKey, 0); }
        }

        public List<SkinGroup> GetSkinGroups()
        {
            return skinGroups;
        }

        public void SelectSkin(Skin skin)
        {
            PlayerPrefs.SetInt(SelectedSkinKey, skin.Id);
        }
    }
}
