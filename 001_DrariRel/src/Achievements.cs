/*
 * Tracks which achievements have been unlocked this session and reports them through
 * Platform.Social. Start registers the single instance that the static calls use, so Unlock needs
 * Start to have run first. Unlock ignores a name it has already seen; otherwise it adds the name
 * to the list, sets its progress to 1, shows two debug messages and plays a sound at the camera.
 * SetProgress only forwards partial progress and does not touch the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DrariRel;

public class Achievements : MonoBehaviour
{
    /// <summary>
    /// The string values, not the field names, are what reach the platform, so friendPickedYouUp
    /// sends "friendPickup".
    /// </summary>
    public const string beatCaveBoss = "beatCaveBoss";
    public const string beatRobotBoss = "beatRobotBoss";
    public const string beatWaterBoss = "beatWaterBoss";
    public const string beatGutsBoss = "beatGutsBoss";
    public const string beatFinalBoss = "beatFinalBoss";
    public const string beatBossNoHead = "beatBossNoHead";
    public const string beatGameNoHead = "beatGameNoHead";
    public const string beatGameNoGun = "beatGameNoGun";
    public const string beatGameNoBackpack = "beatGameNoBackpack";
    public const string hundredChickenLegs = "hundredChickenLegs";
    public const string friendPickedYouUp = "friendPickup";
    public const string comboLevelLow = "comboLevelLow";
    public const string comboLevelMid = "comboLevelMid";
    public const string comboLevelHigh = "comboLevelHigh";
    public const string comboLevelHigher = "comboLevelHigher";
    public const string comboLevelInsane = "comboLevelInsane";
    public const string comboLevelNice = "comboLevelNice";
    private List<string> achievements = new List<string>();
    private static Achievements inst;
    private void Start()
    {
        inst = this;
        LoadUnlockedAchievements();
    }

    private void Update()
    {
        
    }
    private void LoadUnlockedAchievements()
    {
    }
    public static void SetProgress(string achievementName, float progress)
    {
        Platform.Social.SetAchievementProgress(achievementName, progress);
    }
    public static void Unlock(string achievementName)
    {
        // Because of this Contains check, a second Unlock for the same name does nothing, so the
        // message and sound are not repeated.
        if (inst.achievements.Contains(achievementName))
        {
            return;
        }
        inst.achievements.Add(achievementName);
        Platform.Social.SetAchievementProgress(achievementName, 1f);
        DebugInfo.Say(TextBank.Get("achievement_unlocked"));
        DebugInfo.Say("'" + achievementName + "'");
        SFXBrain.Play("ui/achievement", CameraBrain.INST, "", 0f, "", 0f);
    }
}
