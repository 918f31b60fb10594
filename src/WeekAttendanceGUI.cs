/*
 * Records today's weekly attendance, grants that day's reward and shows check marks. ShowGUI reads
 * the "WeekAttendance" list of date strings from the given dictionary. If today is not listed and
 * fewer than seven entries exist, it appends today, saves the reserialized dictionary on the
 * profile, grants the reward for the new entry's position and animates its check with CheckEvent.
 * Otherwise it checks every recorded day without a reward. Close destroys the popup.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class WeekAttendanceGUI : MonoBehaviour 
{
    public UILabel _title;
    public GameObject[] _checkIcon;

    public void ShowGUI(Dictionary<string, object> json)
    {
		_title.text = TextLanguage.GetText("WeekAtt");

        // Time of day is dropped so it compares equal to entries parsed back from a stored
        // date-only value at midnight.
        DateTime date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

        List<object> list = json["WeekAttendance"] as List<object>;
        bool isDuplicated = false;

        if (list.Count > 0)
        {
            for (int n = 0; n < list.Count; n++)
            {
                // Entries are written with date.ToString() and read back with DateTime.Parse, so
                // both use the current culture's format.
                if (DateTime.Parse(list[n].ToString()) == date)
                {
                    isDuplicated = true;
                }
            }
        }

        // After seven recorded days nothing more is added, so the list holds one week at most.
        if (!isDuplicated && list.Count < 7)
        {
            list.Add(date.ToString());
            json["WeekAttendance"] = list;

            Brasavel.Profile.instance.WeekAttendance = Brasavel.MsJson.Serialize(json);

            // index is the count after the append. On the third day, for example, two earlier
            // checks light at once and case 2 grants two Exp200 items.
            int index = list.Count;
            for (int n = 0; n < list.Count - 1; n++)
            {
                _checkIcon[n].SetActive(true);
            }

            switch (index - 1)
            {
                case 0: 
                    MoneySystem.instance.AddMoney(MoneyKind.Gold, 200);
                    break;

                case 1:
                    FuelSystem.instance.AddPlayCount(10);
                    break;

                case 2:
                    ItemManager.instance.AddItemCount(NewItemKind.Exp200, 2);
                    break;

                case 3:
                    ItemManager.instance.AddItemCount(NewItemKind.Workmanship200, 3);
                    break;

                case 4:
                    MoneySystem.instance.AddMoney(MoneyKind.Jewel, 20);
                    break;

                case 5:
                    MoneySystem.instance.AddMoney(MoneyKind.Gold, 2000);
                    break;

                case 6:
                    // The seventh day's reward is a copy of one randomly chosen plane among UIDs 1
                    // to 110 whose gear class is P.
                    List<PlaneInfo> planes = new List<PlaneInfo>();

                    //  {1~110)
                    for (int planeUID = 1; planeUID < 111; planeUID++)
                    {
                        if (PlaneManager.instance.GetPlaneInfo(planeUID).gearClass == GearClass.P)
                        {
                            planes.Add(PlaneManager.instance.GetPlaneInfo(planeUID));
                        }
                    }

                    PlaneInventory.instance.AddPlane(new PlaneInfo(planes[UnityEngine.Random.Range(0, planes.Count)]));                     
                    break;          
            }

            // The new day's check is shown only through the animation, not by the loop above.
            StartCoroutine(CheckEvent(index - 1));
        }
        else
        {
            for (int n = 0; n < list.Count; n++)
            {
                _checkIcon[n].SetActive(true);
            }
        }
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// After a 0.5 s delay, the check starts at three times its size and shrinks 6 units a second,
    /// taking about a third of a second. The scale is then snapped to 1 because the last step can
    /// undershoot.
    /// </summary>
    IEnumerator CheckEvent(int index)
    {
        yield return new WaitForSeconds(0.5f);

        _checkIcon[index].SetActive(true);
        Transform trans = _checkIcon[index].transform;
        trans.localScale = Vector3.one * 3;

        while (trans.localScale.x > 1)
        {
            trans.localScale -= Vector3.one * Time.deltaTime * 6;
            yield return null;
        }

        trans.localScale = Vector3.one;
    }
}
