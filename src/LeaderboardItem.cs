/*
 * One leaderboard row, where init copies rank, name and score into the texts and resolves the
 * piece ring and middle sprites through the shared skin catalog.
 */
using DG.Tweening;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardItem : MonoBehaviour
{
    [SerializeField] private RTLTextMeshPro rank = null;
    [SerializeField] private RTLTextMeshPro userName = null;
    [SerializeField] private RTLTextMeshPro score = null;
    [SerializeField] private Image ring = null;
    [SerializeField] private Image middle = null;

    string userId;

    public void init(LeaderboardItemData data)
    {
        userId = data.userId;
        rank.text = data.rank.ToString();
        userName.text = data.displayName;
        score.text = data.score.ToString();

        // The skin ids are taken straight from the record, and the catalog turns them into
        // sprites.
        ring.sprite = MultiplayerManager.Instance.skins.GetRing(data.pieceRingSkin);
        middle.sprite = MultiplayerManager.Instance.skins.GetMiddle(data.pieceMiddleSkin);
    }

    public void OnClick()
    {
    }
}
