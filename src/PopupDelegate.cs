/*
 * Callback signatures that carry plane info, strings, a ranking list with a ranking int, ints,
 * bools, string-keyed dictionaries and game objects; two of them return IEnumerator so they can
 * run as coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using P31RestKit;
public delegate void EventPlaneInfoResult(PlaneInfo planeinfo);
public delegate void EventResultStringValue(string value);
public delegate void RankingList(List<Ranker> list,int myRanking);
public delegate void EventSetIntValue(int value);

public delegate void EventBoolResult(bool success);
public delegate void EventRequestResult(Dictionary<string,object> json);
public delegate void EventGameObjectResult(GameObject obj);
public delegate IEnumerator EventResultBoolCoroutine(bool success);
public delegate IEnumerator EventResultMapCheckCoroutine(bool success, BackgroundKind mapKind);
public delegate void EventCall();
