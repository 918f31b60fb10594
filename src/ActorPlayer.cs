/*
 * Numbered actor identifiers that start at one, so the default value zero names no member; PVP1 to
 * PVP5 follow Unknown.
 */
using UnityEngine;

public enum ActorPlayer
{
    Dumbo =1,
    Mickey,    
    Edward,
    TweenFairy1,
    TweenFairy2,
    DragonSlayer,
    BlueSkyRanger,
    SilenceStoker,
    Mantis,
    WhiteWolf,
    RedMeteor,
    Chef,
    WideHammer,
    AmiensLoll,
    WizardIvanSmirnoff,
    Cerberus1,
    Cerberus2,
    Cerberus3,
    BlueGhost,
    GrimReaper,
    HermesBird,
    Unknown,
	PVP1,
    PVP2,
    PVP3,
    PVP4,
    PVP5

}
