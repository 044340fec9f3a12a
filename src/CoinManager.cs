/*
 * Animates a coin reward flying from a screen point to the balance display, using a fixed pool of
 * coin objects made in Awake. AddCoin waits 0.3 s, then Animate builds one sequence per coin that
 * pops, pauses, travels and shrinks. Each coin that lands raises the shown balance. Start and end
 * sounds share one AudioSource.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Unity.Mathematics;


public class CoinManager : MonoBehaviour
{
    #region members and refrences
    static CoinManager _Instance;
    public static CoinManager instance
    {
        get
        {
            if (!_Instance)
                return _Instance = FindObjectOfType<CoinManager>();

            return _Instance;
        }
    }

    [Header("Refrences")]
    [SerializeField] GameObject coinPrefab;
    [SerializeField] Transform destination;

    [Space]
    [Header("Animation Setting")]
    [SerializeField, Range(0.5f, 0.9f)] private float minTravelDuration;
    [SerializeField, Range(0.9f, 1.5f)] private float maxTravelDuration;
    [SerializeField, Range(0.5f, 0.9f)] float minCoinScale;
    [SerializeField, Range(0.9f, 2f)] float maxCoinScale;
    [SerializeField] float spread;
    [SerializeField] Ease ease;

    [Space]
    [Header("Available Coin")]
    [SerializeField] private int maxCoin;

    [Space]
    [Header("Audio Setting")]
    [SerializeField] AudioClip startCoins;
    [SerializeField] AudioClip endCoins;

    AudioSource coinSound;



    /// <summary>
    /// Pool of maxCoin inactive coins, reused by every animation and never grown after
    /// PrepareCoins.
    /// </summary>
    List<GameObject> _coins = new List<GameObject>();
    #endregion

    #region Unity methods
    void Awake()
    {
        coinSound = GetComponent<AudioSource>();
        PrepareCoins();

    }
    #endregion

    #region Coin
    public void PrepareCoins()
    {
        for (int i = 0; i < maxCoin; i++)
        {
            GameObject coin = Instantiate(coinPrefab, transform);
            coin.SetActive(false);
            _coins.Add(coin);
        }
    }

    private void Animate(int lastAmount, int newAmount, Vector3 collectedPos)
    {
        // Raises the sequence capacity while the per-coin sequences are created, then sets it back
        // to 50 once they exist.
        DOTween.SetTweensCapacity(200, 200);

        int recivedAmount = newAmount - lastAmount;
        // Each landing coin adds add to the running total. For example, receiving 250 with a pool
        // of 20 gives add 12, so 20 coins add 240 and the final callback adds 250 % 20 = 10,
        // ending at 250. Receiving no more than the pool gives add 1, with one coin per unit.
        int add = recivedAmount > maxCoin ? recivedAmount / maxCoin : 1;

        int numCoins = math.min(recivedAmount, _coins.Count);


        Sequence coinsSequence = DOTween.Sequence();

        for (var i = 0; i < numCoins; i++)
        {
            GameObject coin = _coins[i];
            // Coins start scattered sideways by up to spread around the collection point.
            coin.transform.position = collectedPos + new Vector3(UnityEngine.Random.Range(-spread, spread), 0f, 0f);
            coin.SetActive(true);
            // A pooled coin ends its last flight at half scale.
            coin.transform.localScale = Vector3.one;

            Vector3 endScale = Vector3.one;
            Sequence seq = DOTween.Sequence();

            seq.Append(coin.transform.DOScale(coin.transform.localScale * UnityEngine.Random.Range(minCoinScale, maxCoinScale), .1f));

            seq.AppendInterval(0.2f);

            float duration = UnityEngine.Random.Range(minTravelDuration, maxTravelDuration);
            seq.Append(coin.transform.DOMove(destination.position, duration).SetEase(ease)).Join(coin.transform.DOScale(endScale * .5f, duration));

            // Only the first pooled coin switches the clip to the end sound, once it lands.
            if (i == 0)
                seq.AppendCallback(() =>
                {
                    coinSound.clip = endCoins;
                    coinSound.Play();
                });

            seq.AppendCallback(() =>
            {
                coin.SetActive(false);
                lastAmount += add;
                MainMenuManager.Instance.balance.ExtendBalance(lastAmount);
            });

            // Join runs all coin sequences in parallel, so the whole sequence lasts as long as the
            // slowest coin.
            coinsSequence.Join(seq);
        }

        if (recivedAmount > maxCoin)
        {
            // Appended after the joined coins, so the remainder lands after every coin has
            // arrived.
            coinsSequence.AppendCallback(() =>
            {
                lastAmount += recivedAmount % maxCoin;
                MainMenuManager.Instance.balance.ExtendBalance(lastAmount);
            });
        }

        coinsSequence.Play();

        // The start sound plays as soon as the animation begins; the first coin later replaces it
        // with the end sound.
        coinSound.clip = startCoins;
        coinSound.Play();

        DOTween.SetTweensCapacity(200, 50);
    }

    /// <summary>
    /// lastAmount is the balance before the reward and amount is the balance after it; Animate
    /// takes their difference.
    /// </summary>
    public void AddCoin(int lastAmount, int amount, Vector3 collectedPos)
    {
        Sequence masterSeq = DOTween.Sequence();


        masterSeq.AppendInterval(0.3f);


        masterSeq.AppendCallback(() =>
        {


            Animate(lastAmount, amount, collectedPos);
        });

        masterSeq.Play();
    }
    #endregion
}
