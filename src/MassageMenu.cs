/*
 * Fills the news tab. ShowNews awaits the news list, then destroys the previous entries and
 * instantiates one Massage per item, tracking each in _liveMassages so ResetMassages can remove
 * them. Old entries stay visible until the new list has arrived.
 */
using System.Collections.Generic;
using UnityEngine;

public class MassageMenu : MonoBehaviour
{
    [SerializeField] private Massage massage = null;
    [SerializeField] private Transform massagePlaceHolder = null;

    public TabGroup tabGroup;

    public void OnEnable()
    {
        tabGroup.Show();
    }

    public async void ShowNews()
    {
        var news = await MultiplayerManager.Instance.GetNews();
        ResetMassages();
        foreach (var newMassage in news)
        {
            var msg = Instantiate(massage, massagePlaceHolder);
            msg.init(newMassage.date, newMassage.title, newMassage.text);
            _liveMassages.Add(msg);
        }
    }

    private List<Massage> _liveMassages = new List<Massage>();

    public void ResetMassages()
    {
        foreach (var item in _liveMassages)
        {
            Destroy(item.gameObject);
        }
        _liveMassages.Clear();
    }

}
