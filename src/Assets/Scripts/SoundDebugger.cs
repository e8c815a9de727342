/*
 * Whenever this object is enabled, in the editor as well as in play, logs the full hierarchy path
 * of each SoundPlayer beneath it, inactive ones included, that has neither an assigned clip nor a
 * clip name.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SoundDebugger : MonoBehaviour 
{
    void OnEnable()
    {
        Debug.Log("--------------Sound Debugging Begin----------------");

        SoundPlayer[] spArr = transform.GetComponentsInChildren<SoundPlayer>(true);
        for(int i = 0; i < spArr.Length; ++i)
        {
            SoundPlayer sp = spArr[i];
            if(sp.m_audioClip == null)
            {
                if(sp.m_audioClipName == null || sp.m_audioClipName.Equals(string.Empty))
                {
                    string fullPath = sp.transform.name;
                    Transform ptrans = sp.transform;
                    // Walks up to the scene root and prefixes each parent's name; a player named
                    // Btn under UI is logged as UI/Btn.
                    while(ptrans.parent != null)
                    {
                        ptrans = ptrans.parent;
                        fullPath = ptrans.name + "/" + fullPath;
                    }

                    Debug.Log(fullPath);
                }
            }
        }
    }
}
