/*
 * Updates the tutorial nodes: nodes below m_tutorialCount show their completion mark and stay
 * grayed and unclickable until the previous node is complete.
 */
using UnityEngine;

public class Sprite_TutorialRoot : MonoBehaviour 
{
    public int                  m_tutorialCount = 6;

    public void Setup(PlayerData playerData)
    {
        bool prevComplete   = true;
        // Always visits six nodes, so children TutorialNode_0 to TutorialNode_5 must exist. Node 0
        // is never locked because prevComplete starts true; with bits 0 and 1 set, nodes 0 to 2
        // are open and nodes 3 to 5 are gray.
        for(int i = 0; i < 6; ++i)
        {
            Transform trans     = transform.Find("TutorialNode_" + i);
            bool complete       = playerData.HasFlag((PlayerData.Flags)(1 << i));

            if(i < m_tutorialCount)
            {
                trans.Find("Complete").gameObject.SetActive(complete);
                if(!prevComplete)
                {
                    trans.gameObject.AdjustColor(UITools.grayColor);
                    trans.GetComponent<BoxCollider2D>().enabled = false;
                }

                
            }
            else
            {
                trans.Find("Complete").gameObject.SetActive(false);
            }

            prevComplete    = complete;
        }
    }
}
