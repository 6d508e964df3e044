/*
 * Handles the back key with a fixed stack of up to 30 handlers. Screens push with AddAction and
 * pop with RemoveAction, and each release of the Escape key invokes the top handler. With an empty
 * stack it offers to quit instead.
 */
using UnityEngine;

public class EscapeKey : MonoSingleton<EscapeKey>
{
    private const int maxCount = 30;

    public bool isStop = false;

    private int Count;

    private EventDelegate[] list = new EventDelegate[maxCount];

    public void AddAction(EventDelegate _event)
    {
        // Handlers beyond 30 are dropped without notice.
        if (Count >= maxCount)
        {
            return;
        }
        list[Count] = _event;
        Count++;
    }

    public void AllRemove()
    {
        for (int i = 0; i < list.Length; i++)
        {
            list[i] = null;
        }
        Count = 0;
    }

    public void RemoveAction()
    {
        if (Count <= 0)
        {
            return;
        }
        Count--;
        list[Count] = null;
    }

    public void EndGame()
    {
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

    public void PrevAction()
    {
        if (Count <= 0)
        {
            if (MonoSave<UData_Info>.main.IsRemoveAds())
            {
                MonoSingleton<LB_ConfirmPopup>.instance.GetItem().Show(LoadTextData.Get_UI(87), new EventDelegate(this.EndGame), null, 42, 17, null);
            }
            else
            {
                MonoSingleton<Endpopup>.instance.Open();
            }
        }
        else
        {
            SoundManager.instance.PlayOneShot(68);
            // The top handler is invoked but not popped; it stays on top until RemoveAction is
            // called.
            this.list[Count - 1].Invoke();
        }
    }

    private void Update()
    {
        // isStop blocks only the key; PrevAction can still be called directly.
        if (isStop)
        {
            return;
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            PrevAction();
        }
    }
}
