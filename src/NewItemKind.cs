/*
 * Item kinds are not ordered by amount; Workmanship100 is zero.
 */
using UnityEngine;

public enum NewItemKind
{
    Workmanship100,
    Exp70,
    Exp100,
    Workmanship50,
    Exp50,
    Workmanship70,
    Exp200,
    Workmanship200,
    AssembleItem
}
