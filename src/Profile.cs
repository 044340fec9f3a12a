/*
 * Shows the player's profile from MultiplayerManager's playerData: the equipped ring, middle and
 * dice skins, the name, wins and losses. It also lets the player rename themselves. The edit
 * button first switches the name field from view phase to input phase, and a second press submits.
 * A changed, valid name is sent through UpdateDisplayName behind the loading overlay, and server
 * errors go to ErrorHandler. Disabling the panel destroys the spawned dice and returns the field
 * to view phase.
 */
using System;
using TMPro;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class Profile : MonoBehaviour
{
    [SerializeField] private Image ring, middle;
    [SerializeField] private Transform dicePlaceHolder;
    private GameObject dice;


    [SerializeField] private TMP_InputField displayName;
    [SerializeField] private RTLTextMeshPro editButtonText;
    [SerializeField] private RTLTextMeshPro wins;
    [SerializeField] private RTLTextMeshPro losses;

    editState editState;
    private void OnEnable()
    {
        Loading.Instance.ActiveLoading(true);
        ring.sprite = MultiplayerManager.Instance.skins.GetRing(MultiplayerManager.Instance.playerData.active_RingId);
        middle.sprite = MultiplayerManager.Instance.skins.GetMiddle(MultiplayerManager.Instance.playerData.active_MiddleId);
        GameObject diceGO = MultiplayerManager.Instance.skins.GetDice(MultiplayerManager.Instance.playerData.active_DiceId);
        dice = Instantiate(diceGO, dicePlaceHolder);
        dice.SetActive(true);
        // Each OnEnable spawns a fresh copy of the active dice skin, and OnDisable destroys it, so
        // the shown dice follows the current skin.
        dice.transform.localScale = new Vector3(2500, 2500, 2500);


        displayName.text = MultiplayerManager.Instance.playerData.displayName;
        wins.text = MultiplayerManager.Instance.playerData.wins.ToString();
        losses.text = MultiplayerManager.Instance.playerData.loses.ToString();

        editState = editState.viewPhase;
        Loading.Instance.ActiveLoading(false);

    }

    public async void OnEditNameClick()
    {
        if (editState == editState.incputPhase)
        {
            // An unchanged name closes editing without a server call. A name that fails validation
            // leaves the field in input phase with no message.
            if (displayName.text == MultiplayerManager.Instance.playerData.displayName)
            {
                ManageEditing(false);
                return;
            }

            if (ValidateString(displayName.text, 3, 20))
            {

                try
                {
                    Loading.Instance.ActiveLoading(true);
                    await MultiplayerManager.Instance.UpdateDisplayName(new UpdateNameRequest() { displayName = displayName.text });
                    Loading.Instance.ActiveLoading(false);
                    ManageEditing(false);
                }
                catch (ServerException e)
                {
                    Loading.Instance.ActiveLoading(false);
                    ErrorHandler.Instance.ShowError(e);
                }
            }

        }
        else
        {
            ManageEditing(true);
        }
    }

    bool ValidateString(string s, int minlenght, int maxlenght)
    {
        s = s.Trim();
        // Length is checked on the trimmed text, and both bounds count as valid. For example, "
        // ab  " trims to 2 characters and fails a minimum of 3.
        return s.Length > maxlenght || s.Length < minlenght ? false : true;
    }

    void ManageEditing(bool isEditing)
    {
        displayName.interactable = isEditing;
        editButtonText.text = isEditing ? "تایید" : "ویرایش";
        editState = isEditing ? editState.incputPhase : editState.viewPhase;

    }



    private void OnDisable()
    {
        Destroy(dice);
        ManageEditing(false);
    }




}

[Serializable]
public class UpdateNameRequest
{
    public string displayName;
}

[Serializable]
public class UpdateNameResult
{
    public bool success;
    public string message;
    public string data;
}
