/*
 * One lobby tutorial, set in the inspector: its steps in order (LobbyTutorial.TutorialDatas).
 */

[System.Serializable]
public class TutorialArr
{
    public TutorialType[] Item;
}
