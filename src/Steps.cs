/*
 * Highlights one board square. StepInside marks it occupied and shows a bright effect and a faint
 * player colour. StepOutSide clears the mark, fades the effect out over one second and hides the
 * colour.
 */
using DG.Tweening;
using UnityEngine;

public class Steps : MonoBehaviour
{
    [SerializeField] bool HasStep;
    [SerializeField] SpriteRenderer Effect;
    [SerializeField] SpriteRenderer color;
    [SerializeField] Colors Colors;
    public void StepOutSide()
    {
        HasStep = false;
        DeActiveEffect(1);
        DeActiveColor();
    }

    public void StepInside(int PlayerIndex)
    {
        HasStep = true;
        ActiveEffect(PlayerIndex);
        ActiveColor(PlayerIndex);
    }



    public void ActiveEffect(int playerIndex)
    {

        // A fade still running from the last leave would disable the effect under this player.
        Effect.DOKill();
        Effect.enabled = true;
        Effect.color = Colors.GetBrightrColor(playerIndex);
    }
    public void DeActiveEffect(float fadeDuration)
    {
        // The effect is disabled only after the fade ends, and stays at alpha zero until
        // ActiveEffect sets a new colour.
        Effect.DOFade(0, fadeDuration).OnComplete(() =>
        {
            Effect.enabled = false;
        });
    }

    public void ActiveColor(int playerIndex)
    {

        color.enabled = true;
        var c = Colors.GetNormalColor(playerIndex);
        // The square tint keeps the player's normal colour at 30% opacity.
        c.a = .3f;
        color.color = c;
    }
    public void DeActiveColor()
    {
        color.enabled = false;
    }

    public bool IsAnyOneInside()
    {
        return HasStep;
    }


}
