/*
 * Shows the first starCount stars and hides the rest; starCount must not exceed the array length.
 */
using UnityEngine;

public class StarScoreGUI : MonoBehaviour
{
	public GameObject[] star;				// 별 3개

	public void SetStarScore(int starCount)
	{
		for(int i = 0; i < starCount; i++)
		{
			star[i].SetActive(true);
		}
		
		if(starCount < star.Length)
		{
			for(int j = starCount; j < star.Length;j++)
			{
				star[j].SetActive(false);
			}
		}
	}	
}
