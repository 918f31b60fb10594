/*
 * The Fuel, Gold, Jewel order differs from MoneyKind, so their values don't line up.
 */
using UnityEngine;

public enum ExchangeUnitKind
{
    Fuel,
    Gold,
    Jewel
}
