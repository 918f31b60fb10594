/*
 * Sets the text language from the device language on Awake, then after one second asks
 * PermissionTest to check permissions.
 */
using UnityEngine;
using System.Collections;
using DuelX;
using Brasavel;

using P2T;
using P2;

public class Logo : MonoBehaviour
{
    PermissionTest permission;

    void Awake()
    {
        TextLanguage.Init(Application.systemLanguage);
    }

    void Start()
    {
        StartCoroutine(LogoTime());

        permission = GetComponent<PermissionTest>();
    }

    IEnumerator LogoTime()
    {
        yield return new WaitForSeconds(1.0f);

        permission.CheckPermissions();
    }
}
