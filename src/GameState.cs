/*
 * Eleven game states; Account is zero and so the default value.
 */
using UnityEngine;

public enum GameState
{
    Account,
    Main,
    Play,
    Info,
    Shop,
    Rank,
    PVP,
    Option,
    Gamble,
    ScenarioMap,
    PlayReady

}
