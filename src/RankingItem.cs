/*
 * Shows one ranking row: the rank, the score with thousands separators and the user name. The rank
 * stays public so RankingManager can copy it into tied rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingItem : MonoBehaviour 
{
    public int rank;

    [SerializeField]
	Text rankText;
    [SerializeField]
    Text scoreText;
    [SerializeField]
    Text nameText;


    public void SetInfo(int rank , JALNEDOR.RankingDto data)
	{
        this.rank = rank;
		rankText.text = this.rank.ToString();

		scoreText.text = data.score.ToString("N0");
		nameText.text = data.user_name;
	}

}
