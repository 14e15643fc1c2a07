using UnityEngine;

public class QuestBtn : MonoBehaviour
{
    public void PanelExit() { }
}
