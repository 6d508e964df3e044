/*
 * Persistent link to the Facebook services. SetGemLog logs every gem gain and spend as an app
 * event, spends as negative amounts. IsPresentChecking asks the gift inbox whether a gift waits and
 * calls back only when one does, so the settings popup shows its gift button then. GetPresent
 * claims the waiting gifts, pays the gems they hold and calls back when done.
 */
using System.Collections.Generic;
using UnityEngine;
using FacebookServices;

public class FB_Manager : MonoBehaviour
{
    public static FB_Manager instance;

    /// <summary>
    /// The first instance survives scene loads; any later copy destroys its own object, so instance
    /// always points at the first.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void SetGemLog(GemLogType _type, int _amount)
    {
        AppEvents.LogEvent("Gem", new Dictionary<string, object> { { "Type", _type.ToString() }, { "Gem", _amount } });
    }

    public void IsPresentChecking(EventDelegate _onGift)
    {
        GiftInbox.CountGifts(count =>
        {
            if (count > 0 && _onGift != null)
                _onGift();
        });
    }

    public void GetPresent(EventDelegate _onDone)
    {
        GiftInbox.ClaimGifts(gems =>
        {
            if (gems > 0) MonoSave<UData_Info>.main.GainGem(gems, GemLogType.Gain_FaceBook);
            if (_onDone != null)
                _onDone();
        });
    }
}
