/*
 * Shows one row of the recharge ranking: the rank number and player name, a medal sprite for ranks
 * up to 3, and a background on odd ranks.
 */
using UnityEngine;

public class RechargeRankItem : MonoBehaviour
{
    public UILabel labelRank;
    public UILabel labelPlayerName;
    public UISprite TopIcon;
    public GameObject back;

    private void Awake()
    {
        if (labelRank == null || labelPlayerName == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeRankItem component not bind!");
            }
        }
    }

    public void SetRankInfo(int rank, string name)
    {
        labelRank.text = rank.ToString();
        labelPlayerName.text = name;

        if (rank <=3)
        {
            TopIcon.gameObject.SetActive(true);
            // The sprite name embeds the rank, so rank 2 gives ico_ranking_No2. Ranks of 0 or
            // below also pass the check above.
            TopIcon.spriteName = string.Format("ico_ranking_No{0}", rank);
        }
        else
        {
            TopIcon.gameObject.SetActive(false);
        }
        // The background shows on ranks 1, 3, 5…, which gives alternating row shading.
        back.SetActive(rank%2 == 1);
    }
}
