/*
 * Singleton screen that lists skin groups as tabs and the chosen group's skins as items,
 * rebuilding both from SkinManager each time it is shown. Init hides the detail dialog, creates
 * one item per group and opens the first group. Clicking a group calls CreateSkinItems, which
 * marks the active tab, rebuilds the skin list, scrolls to the selected skin and updates the
 * gauge. Clicking an available skin selects it through SkinManager and refreshes every item. An
 * unavailable skin, or a long press, opens SkinSelectorDialog instead. The color properties expose
 * inspector-set colors.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TalreLia.UI;

namespace TalreLia.User.UI
{
    public class SkinSelector : SingletonMonoBehaviour<SkinSelector>
    {
        public Color SelectedColor
        {
            get { return selectedColor; }
        }

        public Color UnselectedColor
        {
            get { return unselectedColor; }
        }

        public Color AvailableColor
        {
            get { return availableColor; }
        }

        public Color UnavailableColor
        {
            get { return unavailableColor; }
        }

        [Header("Skin Groups")]
        [SerializeField] private RectTransform skinGroupsContent;
        [SerializeField] private GameObject skinGroupItemprefab;

        [Header("Skins")]
        [SerializeField] private RectTransform skinsContent;
        [SerializeField] private GameObject skinItemPrefab;
        [SerializeField] private ScrollRect scroll;

        [SerializeField] private Gauge skinsGauge;

        [Header("Dialog")]
        [SerializeField] private SkinSelectorDialog dialog;

        [SerializeField] private Text achievementText;

        [SerializeField] private Color selectedColor = Color.green;

        [SerializeField] private Color unselectedColor = Color.white;

        [SerializeField] private Color availableColor = Color.white;

        [SerializeField] private Color unavailableColor = Color.black;

        [Header("Event System")]
        [SerializeField] private int dragThreshold = 15;

        private List<SkinGroup> skinGroups;
        /// <summary>
        /// The group whose skins are listed now. A null value forces the next CreateSkinItems call
        /// to rebuild.
        /// </summary>
        private SkinGroup currentSkinGroup;

        private List<SkinGroupItem> skinGroupItems;
        private List<SkinItem> skinItems;

        protected override void AwakeValidly()
        {
            InputUtility.CreateEventSystem(dragThreshold);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            Init();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Init()
        {
            // Dialog
            if (dialog)
            {
                dialog.Hide();
            }

            // Skins
            skinGroups = SkinManager.Instance.GetSkinGroups();
            // With no groups nothing is built, and any items from an earlier showing are left in
            // place.
            if (skinGroups.Count == 0)
            {
                return;
            }
            // Cleared so that CreateSkinItems does not skip when the first group was also the one
            // shown last time.
            currentSkinGroup = null;

            CreateSkinGroupItems();
            CreateSkinItems(skinGroups[0]);
        }

        public void DestroyItems()
        {
            currentSkinGroup = null;
            DestroyAllChildren(skinGroupsContent);
            DestroyAllChildren(skinsContent);
        }

        private void CreateSkinGroupItems()
        {
            // Clear
            DestroyAllChildren(skinGroupsContent);

            // Create
            skinGroupItems = new List<SkinGroupItem>();
            foreach (var skinGroup in skinGroups)
            {
                // Instantiate
                var go = Object.Instantiate<GameObject>(skinGroupItemprefab);
                var item = go.GetComponent<SkinGroupItem>();

                item.SetSkinGroup(skinGroup);
                item.transform.SetParent(skinGroupsContent, false);

                // Add
                skinGroupItems.Add(item);
            }
        }

        private void CreateSkinItems(SkinGroup group)
        {
            // Skip if already selected
            if (currentSkinGroup == group)
            {
                return;
            }

            // Select
            currentSkinGroup = group;
            foreach (var item in skinGroupItems)
            {
                item.SetSelected(item.SkinGroup == currentSkinGroup);
            }

            // Clear
            DestroyAllChildren(skinsContent);

            // Create
            skinItems = new List<SkinItem>();
            Skin selectedSkin = null;
            foreach (var skin in group.Skins)
            {
                // Instantiate
                var go = Object.Instantiate<GameObject>(skinItemPrefab);
                var item = go.GetComponent<SkinItem>();

                item.SetSkin(skin);
                item.transform.SetParent(skinsContent, false);

                // Add
                skinItems.Add(item);

                // Check
                if (skin.IsSelected)
                {
                    selectedSkin = skin;
                }
            }

            // Scroll position
            if (scroll != null && selectedSkin != null && group.Skins.Count > 1)
            {
                // Scrolls to the selected skin's share of the list. For example, index 2 of 5
                // skins gives 2 / 4 = 0.5.
                int index = group.Skins.IndexOf(selectedSkin);
                float normalized = (float)index / (group.Skins.Count - 1);

                Vector2 pos;
                if (scroll.horizontal)
                {
                    pos = new Vector2(normalized, 0f);
                }
                else
                {
                    // Vertical ScrollRect positions run from 1 at the top to 0 at the bottom, so
                    // the value is flipped.
                    pos = new Vector2(0f, 1f - normalized);
                }
                scroll.normalizedPosition = pos;
            }

            // Gauge
            if (skinsGauge != null)
            {
                skinsGauge.SetRatio(group.GetAvailableRatio());
                skinsGauge.SetLabel(group.GetAvailableRatioText());
            }
        }

        private void DestroyAllChildren(Transform parent)
        {
            int childCount = parent.childCount;
            // Destroy takes effect at the end of the frame, so childCount does not shrink while
            // this loop runs.
            for (int i = childCount - 1; i >= 0; i--)
            {
                var child = parent.GetChild(i);

                Object.Destroy(child.gameObject);
            }
        }

        #region UI Events
        public void OnClickReturnButton()
        {
            Hide();
        }

        public void OnClickSkinGroup(SkinGroup group)
        {
            CreateSkinItems(group);
        }

        public void OnClickSkin(Skin skin)
        {
            // An available skin is selected at once, and every item refreshes to show the new
            // selection. Otherwise the dialog opens, if one is assigned.
            if (skin.IsAvailable())
            {
                SkinManager.Instance.SelectSkin(skin);
                foreach (var item in skinItems)
                {
                    item.Refresh();
                }
            }
            else if (dialog)
            {
                dialog.Show(skin);
            }

            // Achievement text
            if (achievementText)
            {
                achievementText.text = skin.GetAchievementText();
            }
        }

        public void OnLongPressSkin(Skin skin)
        {
            if (dialog)
            {
                dialog.Show(skin);
            }
        }
        #endregion
    }
}
