/*
 * Play states from Intro at zero through Pause at four.
 */
using UnityEngine;

public enum PlayState
{
    Intro,
    GamePlay,
    Result,
    Win,
    Pause
}
