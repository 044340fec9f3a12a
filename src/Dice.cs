/*
 * Shows per-seat dice and the roll result. InitDice instantiates each seat's dice skin by id into
 * its placeholder, storing null for -1, and UpdateDice picks which seat's die is current. DoRoll
 * turns the current die to the result face from diceResults and, unless forced, shakes it before
 * calling back. The scale methods enlarge the current die while waiting for a roll and shrink it
 * again when selecting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LanlaVex;

public class Dice : MonoBehaviour
{
    public static Dice _instance;

    [SerializeField]
    private Vector3[] diceResults;

    [SerializeField]
    private Button roll;

    [SerializeField]
    private float rollingDuraion =0.5f;
    private int currentDiceIndex = -1;

    public List<GameObject> dices;

    public List<Transform> dicePlaceHolder;

    //----------------------------------------------//
    public static Dice instance
    {
        get { 
            if(!_instance)
            _instance = FindAnyObjectByType<Dice>();
            return _instance;
        }
    }

    //----------------------------------------------//

    public void InitDice(List<int> diceId)
    {
        for(int i = 0; i < diceId.Count; i++)
        {
            GameObject instance;
            if (diceId[i] != -1)
            {
                instance = Instantiate(MultiplayerManager.Instance.skins.dices.Find(p => p.id == diceId[i]).content, dicePlaceHolder[i]);
                instance.SetActive(true);
                dices.Add(instance);
            }
            else
            {
                dices.Add(null);
            }
        }
    }

    public void UpdateDice(int index)
    {
        // Ignored for the current seat or a seat with no die, so currentDiceIndex only ever points
        // at a real die.
        if (index == currentDiceIndex || dices[index]==null)
            return;
        currentDiceIndex = index;
    }

    public void RequestRoll()
    {
        LudoClient.instance.RequestRoll();
    }

    public void DoRoll(int dice, Action onComplated, bool forced)
    {
        // A result of 0 or less neither shows a face nor calls onComplated.
        if(dice > 0)
        {
            Show(dice);
            if (!forced)
            {
                BoardSoundEffectManager.PlayeEffect("dice");
                dices[currentDiceIndex].transform.DOShakeRotation(rollingDuraion, 200).OnComplete(() => onComplated());
            }
            else
            onComplated();
        }
    }

    public void DisableButton()
    {
        roll.gameObject.SetActive(false);
    }

    public void EnableButton()
    {
        roll.gameObject.SetActive(true);
    }

    public void WaitForRollState()
    {
        for(int i = 0; i < dices.Count; i++)
        {

            if (dices[i] != null)
            {
                if (i==currentDiceIndex)
                {
                    // The current die grows to 40 to show whose roll it is; the others return to
                    // 30.
                    dices[i].transform.DOScale(new Vector3(40, 40, 40), 0.2f);
                }
                else
                {
                    dices[i].transform.DOScale(new Vector3(30, 30, 30), 0.2f);
                }

            }
        }
    }

    public void SelectingState()
    {
        if (currentDiceIndex == -1)
            return;
        dices[currentDiceIndex].transform.DOScale(new Vector3(30, 30, 30), 0.2f);
    }

    public void Show(int dice)
    {
        // Faces map as diceResults[dice-1], so a 6 uses the sixth rotation; this needs a current
        // die already chosen by UpdateDice.
        if(dice > 0)
        dices[currentDiceIndex].transform.rotation = Quaternion.Euler(diceResults[dice-1]);
    }
}
