/*
 * Nine item kinds, from WorkmanshipItem at zero to AssembleItem at eight.
 */
using UnityEngine;

public enum ItemKind
{
    WorkmanshipItem,
    ImportItem,
    ExpItem,
    HPItem,
    SPItem,
    ShieldItem,
    AttackSkillItem,
    DefenceSkillItem,
    AssembleItem
}
