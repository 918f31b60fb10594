/*
 * SNS fuel states: Enable is zero, Wait one, Lock two.
 */
using UnityEngine;

public enum SNSFuelState
{
    Enable,
    Wait,
    Lock
}
