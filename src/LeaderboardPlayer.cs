using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's row in the leaderboard: place, flag, rank, name and the value of the view (experience or
/// the week's gain). A tap opens PlayerInfoPopup with that player.
/// </summary>
public class LeaderboardPlayer : MonoBehaviour
{
    public Text Place;
    public Image Flag;
    public Image Rank;
    public NameTextField Name;
    public Text Value;
    public Image Background;

    private DataBaseManager.PlayerSnapshot player;

    /// <summary>The player's own row gets the border moved onto it.</summary>
    public void Show(int place, int value, DataBaseManager.PlayerSnapshot player, Color color, Transform border = null)
    {
        this.player = player;
        Place.text = place.ToString();
        Flag.sprite = CountryFlagsList.GetFlag(player.PlayerParams.Region);
        Rank.sprite = RankList.GetRankInfo(player.PlayerParams.Level).Icon;
        Name.text = player.PlayerParams.Name;
        Value.text = value.ToString();
        Background.color = color;
        gameObject.SetActive(true);
        if (border != null)
        {
            border.position = transform.position;
            border.gameObject.SetActive(true);
        }
    }

    public void ShowInfo()
    {
        PlayerInfoPopup.ShowStatic(player);
    }
}
