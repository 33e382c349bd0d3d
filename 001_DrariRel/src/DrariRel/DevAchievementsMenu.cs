/*
 * Builds a developer debug menu in Awake. For each configured achievement group and each stat, it
 * creates a hidden sibling menu object and adds an item to this object's menu that opens it. Items
 * in an achievement submenu unlock one achievement each, and items in a stat submenu set a stat to
 * one preset value each. A further hidden menu lists global stat totals and refreshes its titles
 * each time it is shown. Every generated submenu gets a "back" item to this object's menu, and
 * this menu gets one to parentMenu.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DrariRel
{
    /// <summary>
    /// RequireComponent guarantees the DittoMenuBrain that GetComponent returns as the back target
    /// of every generated submenu.
    /// </summary>
    [DefaultExecutionOrder(10)]
    [RequireComponent(typeof(DittoMenuBrain))]
    public class DevAchievementsMenu : MonoBehaviour
    {
        /// <summary>
        /// Target of the back item added to this object's own menu.
        /// </summary>
        [SerializeField] DittoMenuBrain parentMenu = null;
        /// <summary>
        /// Inspector-configured; each entry becomes one submenu and one opening item here.
        /// </summary>
        [SerializeField] List<AchievementGroupMenu> groups = new List<AchievementGroupMenu>();
        [SerializeField] List<StatInfo> stats = new List<StatInfo>();

        /// <summary>
        /// Maps each display label to the IkkStats identifier passed to GameStats.Val. Keys must be
        /// unique, because a duplicate makes the initializer's Add throw when the component is
        /// constructed. Keys are also stored as item instructions and looked up again, so labels
        /// and lookup keys are the same strings.
        /// </summary>
        Dictionary<string, int> globalStats = new Dictionary<string, int>
        {
            {"kills",           IkkStats.kills },
            {"bullets Fired",   IkkStats.bulletsFired },
            {"bullet Hits",     IkkStats.bulletHits },
            {"head bops",       IkkStats.headbops },
            {"cats Bopped",     IkkStats.catsBopped },
            {"levels Beat",       IkkStats.levelsBeat },
            {"enemies Hurt",    IkkStats.enemiesHurt },
            {"ghosts",          IkkStats.ghosts },
            {"chicken Legs",    IkkStats.chickenLegs }
        };

        /// <summary>
        /// Filled by AddGlobalStatMenu in dictionary enumeration order and retitled by
        /// UpdateGlobalStatTexts.
        /// </summary>
        List<DittoMenuItem> globalStatItems = new List<DittoMenuItem>();

        /// <summary>
        /// Items are added as components on this object in this sequence, so the back item comes
        /// after every submenu-opening item.
        /// </summary>
        void Awake()
        {
            AddAchievementsMenus();
            AddStatsMenus();
            
            AddGlobalStatMenu();
            
            AddBackButton(gameObject, parentMenu);
        }

        void AddAchievementsMenus()
        {
            // create sub menu for each achievement group
            foreach (AchievementGroupMenu group in groups)
            {
                GameObject subMenuObj = new GameObject("ACHIEVEMENTS_" + group.name);
                // Parenting to this object's parent makes each submenu a sibling of this menu
                // rather than a child of it.
                subMenuObj.transform.parent = transform.parent;

                var subMenu = subMenuObj.AddComponent<DittoMenuBrain>();
                subMenu.mainMenu = false;
                // Submenus start hidden and are reached only through the opening item added below.
                subMenu.showMenu = false;

                var menuButton = gameObject.AddComponent<DittoMenuItem>();
                menuButton.buttonType = DittoMenuItem.ButtonType.openMenu;
                menuButton.title = group.name + " achievements ->";
                menuButton.getTranslatedTitle = false;
                menuButton.menuToOpen = subMenu;

                foreach (string achievementKey in group.achievements)
                {
                    var item = subMenuObj.AddComponent<DittoMenuItem>();
                    item.buttonType = DittoMenuItem.ButtonType.other;
                    item.title = "Unlock " + achievementKey;
                    item.getTranslatedTitle = false;

                    // The foreach variable is scoped per iteration in current C#, so each lambda
                    // unlocks its own key with progress 1.
                    item.onClick += () =>
                    {
                        Platform.Social.SetAchievementProgress(achievementKey, 1);
                    };
                }

                // Back from an achievement submenu returns to this object's menu, not to
                // parentMenu.
                AddBackButton(subMenuObj, GetComponent<DittoMenuBrain>());
            }

        }

        void AddStatsMenus()
        {
            // create sub menu for each stat
            foreach (StatInfo stat in stats)
            {
                GameObject subMenuObj = new GameObject("STATS_" + stat.name);
                subMenuObj.transform.parent = transform.parent;

                var subMenu = subMenuObj.AddComponent<DittoMenuBrain>();
                subMenu.mainMenu = false;
                subMenu.showMenu = false;

                var menuButton = gameObject.AddComponent<DittoMenuItem>();
                menuButton.buttonType = DittoMenuItem.ButtonType.openMenu;
                menuButton.title = stat.name + " stat ->";
                menuButton.getTranslatedTitle = false;
                menuButton.menuToOpen = subMenu;

                foreach (int statValue in stat.values)
                {                
                    var item = subMenuObj.AddComponent<DittoMenuItem>();
                    item.buttonType = DittoMenuItem.ButtonType.other;
                    item.title = string.Format("Set: {0}", statValue);
                    item.getTranslatedTitle = false;

                    // Captures both stat and statValue per iteration, so "Set: 50" in the "score"
                    // submenu always sends score = 50.
                    item.onClick += () =>
                    {
                        // The third argument is a one-element array holding a random value from 60
                        // to 300, rounded, for example 187.6 becomes 188.
                        Platform.Social.SetStat(stat.name, statValue, new[] { Mathf.RoundToInt(Random.Range(60f, 300f)) });
                    };
                }

                AddBackButton(subMenuObj, GetComponent<DittoMenuBrain>());
            }
        }
      
        void AddGlobalStatMenu()
        {
            GameObject subMenuObj = new GameObject("GLOBAL_STATS");
            subMenuObj.transform.parent = transform.parent;

            var subMenu = subMenuObj.AddComponent<DittoMenuBrain>();
            subMenu.mainMenu = false;
            subMenu.showMenu = false;

            // Subscribing to onShow makes the totals current every time the menu opens, not only
            // at build time.
            subMenu.onShow += UpdateGlobalStatTexts;

            var menuButton = gameObject.AddComponent<DittoMenuItem>();
            menuButton.buttonType = DittoMenuItem.ButtonType.openMenu;
            menuButton.title = "view global stats ->";
            menuButton.getTranslatedTitle = false;
            menuButton.menuToOpen = subMenu;

            foreach (var kvp in globalStats)
            {
                var button = subMenuObj.AddComponent<DittoMenuItem>();
                button.buttonType = DittoMenuItem.ButtonType.other;
                button.getTranslatedTitle = false;
                // The instruction holds the dictionary key, which later serves both as the visible
                // label and as the lookup key.
                button.instruction = kvp.Key;

                globalStatItems.Add(button);
            }

            AddBackButton(subMenuObj, GetComponent<DittoMenuBrain>());

            // Called once here so titles are filled before the menu is first shown.
            UpdateGlobalStatTexts();
        }

        void UpdateGlobalStatTexts()
        {
            foreach(DittoMenuItem item in globalStatItems)
            {
                // Produces titles like "kills: 42" when GameStats.Val returns 42 for that stat.
                item.title = string.Format("{0}: {1}", item.instruction, GameStats.Val(globalStats[item.instruction]));
            }
        }

        void AddBackButton(GameObject targetObject, DittoMenuBrain targetMenu)
        {
            var backButton = targetObject.AddComponent<DittoMenuItem>();
            backButton.buttonType = DittoMenuItem.ButtonType.openMenu;
            backButton.title = "back";
            // Only the back item is translated, so "back" is passed through the localization
            // lookup as a key.
            backButton.getTranslatedTitle = true;
            backButton.menuToOpen = targetMenu;
        }

        /// <summary>
        /// Serializable so the group and stat lists can be edited in the inspector.
        /// </summary>
        [System.Serializable]
        public class AchievementGroupMenu
        {
            public string name;
            public List<string> achievements;
        }

        [System.Serializable]
        public class StatInfo
        {
            public string name;
            public List<int> values;
        }
    }
}
