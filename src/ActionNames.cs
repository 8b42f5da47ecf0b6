/*
 * Animator state names and matching bool parameter names for the game mode 1 player, kept as
 * shared static strings; the lift-up pair repeats the prepare values.
 */
using UnityEngine;

public class ActionNames
{
    public static string sGameMode1_PlayerIdle = "Idle";
    public static string sGameMode1_PlayerIdleParam = "isIdle";
    public static string sGameMode1_PlayerPrepare = "Prepare";
    public static string sGameMode1_PlayerPrepareParam = "isPrepare";
    public static string sGameMode1_PlayerLiftUp = "Prepare";
    public static string sGameMode1_PlayerLiftUpParam = "isPrepare";
    public static string sGameMode1_PlayerSwing = "SwingEnd";
    public static string sGameMode1_PlayerSwingParam = "isSwingEnd";
}
