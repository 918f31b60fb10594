/*
 * The Gold, Jewel, Fuel order differs from ExchangeUnitKind's values.
 */
using UnityEngine;

public enum MoneyKind
{
    Gold,
    Jewel,
    Fuel
}
