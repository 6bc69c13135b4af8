/*
 * Base for quest components; it holds the QuestBeginer assigned through setQuestBeginer.
 */
using UnityEngine;

public class Quest : MonoBehaviour
{

    //-------------
    protected QuestBeginer questBeginer;

    //-------------
    public void setQuestBeginer(QuestBeginer questBeginer_in)
    {
        questBeginer = questBeginer_in;
    }
}
