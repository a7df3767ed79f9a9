/*
 * Component that stores the QuestStruct passed to Setup in a public field for other code to read.
 */
using UnityEngine;

public class QuestIndicators : MonoBehaviour
{
    public QuestStruct questInfo;

    public void Setup(QuestStruct qs,Vector3 pos)
    {
        questInfo = qs;
    }
}
