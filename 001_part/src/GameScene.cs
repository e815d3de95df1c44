/*
 * Lists the game's scenes, with None first and Intro marked obsolete.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public enum GameScene
{
    /// <summary>
    /// As the zero value, None is what an unset GameScene field holds.
    /// </summary>
    None,
    StartCuisine,
    StartWashHands,
    StartRewindChrono,
    [Obsolete] Intro,
    Donate,
    ResultatBanane,
    ResultatRoll,
    Timer,
    EndDoor,
    EndWin,
    Title
}
