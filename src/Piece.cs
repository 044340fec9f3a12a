/*
 * Controls one board piece's look. Init records its player and piece index, applies ring and
 * middle skins unless the multiplayer manager is in its offline main menu state, and tints it with
 * the player's colour. While a piece can be chosen, a looping DOTween pulse of the glow sprite
 * highlights it; Selectable starts the pulse and DeSelectable ends it.
 */
using DG.Tweening;
using UnityEngine;

public class Piece : MonoBehaviour
{
    [SerializeField] private SpriteRenderer ringImage;
    [SerializeField] private SpriteRenderer middleImage;
    [SerializeField] private SpriteRenderer Glow;
    [SerializeField] private SpriteRenderer Shadow;
    [SerializeField] private float GlowTransformDuration;
    [SerializeField] private Colors Colors;
    [SerializeField] private ParticleSystem effect;
    [SerializeField] public PieceEffects effects;
    Vector2 GlowOriginalSize;
    bool isGlowActive;
    Sequence glow;

    public Vector2 position
    {
        get => transform.position;
        set => transform.position = value;
    }

    [HideInInspector]
    public Transform location { get; set; }
    bool isUI;
    public SpriteRenderer playerColor;

    [HideInInspector]
    public int playerIndex, pieceIndex;

    private void Start()
    {
        // The glow's scene scale is stored once and used as the rest size the pulse grows from and
        // returns to.
        GlowOriginalSize = Glow.transform.localScale;
    }
    public void Init(int playerIndex, int pieceIndex, int ring_id, int middle_id)
    {
        this.playerIndex = playerIndex;
        this.pieceIndex = pieceIndex;
        if (MultiplayerManager.Instance.state != MultiplayerManager.State.MainMenuOfline)
        {
            ringImage.sprite = MultiplayerManager.Instance.skins.GetRing(ring_id);
            middleImage.sprite = MultiplayerManager.Instance.skins.GetMiddle(middle_id);
        }
        playerColor.color = Colors.GetNormalColor(playerIndex);
        effect.startColor = Colors.GetNormalColor(playerIndex);
    }
    public void ActivePiece()
    {
        Shadow.enabled = false;
        // The particle effect plays on activation only when isUI is set.
        if (isUI)
        {
            effect.Play();
        }
    }
    public void DeActivrPiece()
    {
        Shadow.enabled = true;
    }
    public void Selectable()
    {
        isGlowActive = true;

        Glow.enabled = true;
        // Killing any running pulse first keeps repeated Selectable calls from stacking loops.
        glow?.Kill();
        glow = DOTween.Sequence();
        glow.Append(Glow.transform.DOScale(GlowOriginalSize * 1.1f, GlowTransformDuration));
        glow.Append(Glow.transform.DOScale(GlowOriginalSize, GlowTransformDuration));
        // DeSelectable only clears the flag and hides the sprite. This end-of-cycle check is what
        // kills the endless loop and restores the scale, within at most two GlowTransformDuration
        // periods.
        glow.AppendCallback(() =>
        {
            if (!isGlowActive)
            {
                glow.Kill();
                Glow.transform.localScale = GlowOriginalSize;
            }
        });
        glow.SetLoops(-1);
    }
    public void DeSelectable()
    {
        isGlowActive = false;
        Glow.enabled = false;
    }

    public void SelectRing(int id)
    {
        ringImage.sprite = MultiplayerManager.Instance.skins.GetRing(id);
    }
    public void SelectMiddle(int id)
    {
        middleImage.sprite = MultiplayerManager.Instance.skins.GetMiddle(id);
    }
    public void PlaySpownEffect()
    {
        effect.Play();
    }

}
