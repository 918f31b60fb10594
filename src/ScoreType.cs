using UnityEngine;

/// <summary>
/// NULL is 0, so Tutorial is 1; T, the last member, is 11.
/// </summary>
public enum ScoreType
{
    NULL,
    Tutorial,
    Normal,
    TimeMinus, //시간 패널티 있는 경우
    TimePlus,  //시간 제한 보상있는 경우
	TargetGearAttack, //커맨더 기어 격추
	PVP,      //PVP플레이.

	RTT, //랭크전 + 50iv + PostiveTime + PositiveGearTime
	NRTm, //조건 달성시 + 150iv + NegativeTime + NegativeGearTime
	NRTp,
	RT_N, //랭크전으로 조건 달성했을시
	T,//50iv +  PostiveTime + PositiveGearTime
	



}
