/*
 * Shows an in-match hint frame each time LudoClient finishes applying data, with a roll or move
 * prompt chosen by the client state, and alerts the onboarding flow when it exists.
 */
using UnityEngine;
using RTLTMPro;

public class Tutorial : MonoBehaviour
{
    public enum guideType
    {
        movePeice,
        throwDice,
        kill,
        firstTimethrowDice,
        firstTimemovePeice
    }

    static Tutorial _Instance;
    /// <summary>
    /// Found in the scene on first access and cached after that.
    /// </summary>
    public static Tutorial Instance
    {
        get
        {
            if (!_Instance)
                return _Instance = FindAnyObjectByType<Tutorial>();

            return _Instance;
        }
    }

    [SerializeField] RTLTextMeshPro announcer;
    [SerializeField] GameObject frame;


    private void Awake()
    {
        LudoClient.instance.onFinishApplyingData += StartGuiding;
    }

    /// <summary>
    /// States other than rolling and selecting still show the frame but leave the previous text.
    /// </summary>
    public void StartGuiding(LudoClient.State state)
    {        
        frame.SetActive(true);

        if (OnBoarding.instance != null)
        {
            OnBoarding.instance.ManitorTutorial();
        }

        switch (state)
        {
            case LudoClient.State.roling:
                announcer.text = ("تاس بریزید");                
                break;
            case LudoClient.State.selecting:
                announcer.text = ("حرکت کنید");
                
                break;
        }        
    }

    public void StopGuiding()
    {
        frame.SetActive(false);
    }
}
