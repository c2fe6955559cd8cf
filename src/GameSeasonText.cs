/*
 * Writes consecutive season numbers, starting at the given season, into its text array.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSeasonText : MonoBehaviour
{
	[SerializeField]
	private Text[] m_TextArray;

	public void SetSeason(int season)
	{
		for (int i = 0; i < m_TextArray.Length; i++)
		{
			m_TextArray[i].text = (season + i).ToString();
		}
	}
}
